// Stand-in for Android's Android.App (Mono.Android), which can't be had off a device: only the
// members the game calls. The desktop window stands in for the activity's screen.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
  public enum Result
  {
    Canceled = 0,
    FirstUser = 1,
    Ok = -1
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActivityAttribute : Attribute
  {
    public string Label { get; set; }
    public bool MainLauncher { get; set; }
    public string Icon { get; set; }
    public string Theme { get; set; }
    public bool AlwaysRetainTaskState { get; set; }
    public LaunchMode LaunchMode { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
  }

  public class Activity
  {
    public IWindowManager WindowManager { get; } = new DesktopWindowManager();

    /// <summary>
    /// What the system does to create an activity: it calls OnCreate with the saved state.
    /// </summary>
    public void PerformCreate(Bundle savedInstanceState)
    {
      OnCreate(savedInstanceState);
    }

    /// <summary>
    /// As Android's lifecycle callbacks do for the CurrentActivity plugin, a created activity
    /// becomes the current one.
    /// </summary>
    protected virtual void OnCreate(Bundle savedInstanceState)
    {
      Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
    }

    protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
    }

    public void SetContentView(View view)
    {
    }

    /// <summary>
    /// No other app is here to take the intent, so it is written to standard output.
    /// </summary>
    public void StartActivity(Intent intent)
    {
      Console.WriteLine(intent.Action + " " + intent.Data);
    }
  }
}
