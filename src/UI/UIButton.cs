/*
 * A clickable button drawn from a two-frame sprite sheet. The left frame shows the enabled look
 * and the frame to its right shows the disabled look, each the size of the button's base size. The
 * Enable and Disable overrides keep CurrentStateFrame in step with the enabled state. Because of
 * this, PlugIn and PlugOut on the base class also switch the frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.UI
{
  public class UIButton : UIActiveElement
  {
    private readonly Rectangle _enabledStateFrame;
    private readonly Rectangle _disabledStateFrame;
    private readonly Texture2D _sheet;

    private Rectangle _currentStateFrame;

    public Texture2D Sheet
    {
      get
      {
        return _sheet;
      }
    }

    public Rectangle CurrentStateFrame
    {
      get
      {
        return _currentStateFrame;
      }
    }

    public UIButton(
      System.Action action,
      Texture2D texture,
      Point baseOffset,
      Point baseSize,
      ScreenHelpers.Alignment horizontalAlignment,
      ScreenHelpers.Alignment verticalAlignment) :
      base("UIButton",
            action,
            baseOffset,
            baseSize,
            horizontalAlignment,
            verticalAlignment)
    {
      if (texture == null)
      {
        throw new System.ArgumentNullException("texture");
      }

      _sheet = texture;

      // For a 200x80 button the enabled frame is (0,0,200,80) and the disabled frame is
      // (200,0,200,80).
      _enabledStateFrame = new Rectangle(
        0, 0, BaseSize.X, BaseSize.Y);
      _disabledStateFrame =  new Rectangle(
        BaseSize.X, 0, BaseSize.X, BaseSize.Y);

      // The base constructor always sets the element enabled, so this always picks the enabled
      // frame.
      if (IsEnabled)
      {
        _currentStateFrame = _enabledStateFrame;
      }
      else
      {
        _currentStateFrame = _disabledStateFrame;
      }

      // The layer depth is moved a small step from the value set by the base element, which
      // changes where the button falls in the depth-sorted draw.
      Layer -= 0.00001f;
    }

    public override void Enable()
    {
      // The early return leaves the frame untouched when the state would not change.
      if (IsEnabled)
      {
        return;
      }

      base.Enable();
      _currentStateFrame = _enabledStateFrame;
    }

    public override void Disable()
    {
      if (!IsEnabled)
      {
        return;
      }

      base.Disable();
      _currentStateFrame = _disabledStateFrame;
    }
  }
}
