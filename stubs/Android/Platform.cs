// Stand-in for the rest of Mono.Android that the game names (Android.Net, Android.OS,
// Android.Views, Android.Util, Android.Runtime, Android.Widget). The display is this machine's
// screen, as MonoGame's desktop build reports it.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Android.Net
{
  public class Uri
  {
    private readonly string _uriString;

    private Uri(string uriString)
    {
      _uriString = uriString;
    }

    public static Uri Parse(string uriString)
    {
      return new Uri(uriString);
    }

    public override string ToString()
    {
      return _uriString;
    }
  }
}

namespace Android.OS
{
  public class Bundle
  {
  }
}

namespace Android.Views
{
  public class View
  {
  }

  public interface IWindowManager
  {
    Display DefaultDisplay { get; }
  }

  public class Display
  {
    public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
    {
      DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;

      outMetrics.WidthPixels = mode.Width;
      outMetrics.HeightPixels = mode.Height;
    }
  }

  internal class DesktopWindowManager : IWindowManager
  {
    public Display DefaultDisplay { get; } = new Display();
  }
}

namespace Android.Util
{
  public class DisplayMetrics
  {
    public int WidthPixels { get; set; }
    public int HeightPixels { get; set; }
  }
}

namespace Android.Runtime
{
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
  public sealed class GeneratedEnumAttribute : Attribute
  {
  }

  public static class ResourceIdManager
  {
    /// <summary>
    /// Android rewrites resource ids of libraries here; the game has none.
    /// </summary>
    public static void UpdateIdValues()
    {
    }
  }
}

namespace Android.Widget
{
}
