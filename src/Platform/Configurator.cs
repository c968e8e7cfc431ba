/*
 * Sets the game to full screen in either landscape direction, with a back buffer matching the
 * device display's pixel size, and applies the change at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Android.Util;

namespace InfinityWarclicker.Platform
{
  public class Configurator
  {
    public void ConfigureGraphics(ref GraphicsDeviceManager graphics)
    {
      graphics.IsFullScreen = true;
      graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

      DisplayMetrics metrics = new DisplayMetrics();

      // Game.Activity is the hosting Android activity; the pixel size is read from its default
      // display.
      Game.Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

      graphics.PreferredBackBufferWidth = metrics.WidthPixels;
      graphics.PreferredBackBufferHeight = metrics.HeightPixels;
      graphics.ApplyChanges();
    }
  }
}
