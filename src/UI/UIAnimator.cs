/*
 * Places an Animation on screen as a UI element and advances it by elapsed game time. The
 * animation is required at construction and never replaced. Playback only advances when the owner
 * calls Update each frame, and Start or Restart are needed to begin playback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.GamePlay.Graphics;

namespace InfinityWarclicker.UI
{
  public class UIAnimator : UIElement
  {
    private Animation _currentAnimation;

    public Animation CurrentAnimation
    {
      get
      {
        return _currentAnimation;
      }
    }

    public UIAnimator(
      Animation animation,
      Point baseOffsets,
      ScreenHelpers.Alignment horizontalAlignment,
      ScreenHelpers.Alignment verticalAlignment) :
      base("UIAnimator",
            baseOffsets,
            new Point(),
            horizontalAlignment,
            verticalAlignment)
    {
      if (animation == null)
      {
        throw new System.ArgumentNullException("animation");
      }

      _currentAnimation = animation;
    }

    public void Start()
    {
      if (_currentAnimation != null)
      {
        _currentAnimation.Start();
      }
    }

    public void Restart()
    {
      if (_currentAnimation != null)
      {
        // Rewind runs before Start, so Restart does not resume from the current position as a
        // plain Start might.
        _currentAnimation.Rewind();
        _currentAnimation.Start();
      }
    }

    /// <summary>
    /// The whole elapsed time is passed in milliseconds, so frame times of a second or more keep
    /// their whole seconds.
    /// </summary>
    public void Update(GameTime gameTime)
    {
      // The cast truncates the fraction: a 16.7 ms frame is passed as 16.
      _currentAnimation.Play((int)gameTime.ElapsedGameTime.TotalMilliseconds);
    }
  }
}
