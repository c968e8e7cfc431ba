// Stand-in for Android's Android.Content and Android.Content.PM (Mono.Android): only the members
// the game calls.
using System;

namespace Android.Content
{
  public class Intent
  {
    public const string ActionView = "android.intent.action.VIEW";

    /// <summary>
    /// Read-only in this stub, unlike Mono.Android's Intent, where Action can also be set.
    /// </summary>
    public string Action { get; }
    public Android.Net.Uri Data { get; }

    public Intent(string action, Android.Net.Uri uri)
    {
      Action = action;
      Data = uri;
    }
  }
}

namespace Android.Content.PM
{
  public enum LaunchMode
  {
    Multiple,
    SingleTop,
    SingleTask,
    SingleInstance
  }

  public enum ScreenOrientation
  {
    Unspecified = -1,
    Landscape = 0,
    Portrait = 1
  }

  [Flags]
  public enum ConfigChanges
  {
    Keyboard = 0x10,
    KeyboardHidden = 0x20,
    Orientation = 0x80,
    ScreenLayout = 0x100,
    ScreenSize = 0x400
  }
}
