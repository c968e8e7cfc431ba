/*
 * A toggle drawn from a two-frame sheet, with the unchecked look on the left and the checked look
 * on the right, each of base size. Change is the only way to alter IsChecked, and it switches the
 * flag and the shown frame together. The enabled state and the frame are independent here, because
 * this class does not override Enable or Disable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.UI
{
  public class UICheckBox : UIActiveElement
  {
    private Rectangle _uncheckedStateFrame;
    private Rectangle _checkedStateFrame;
    private Texture2D _sheet;

    private Rectangle _currentStateFrame;
    private bool _isChecked;

    public Texture2D Sheet
    {
      get
      {
        return _sheet;
      }
      private set
      {
        _sheet = value;
      }
    }

    public Rectangle CurrentStateFrame
    {
      get
      {
        return _currentStateFrame;
      }
      private set
      {
        _currentStateFrame = value;
      }
    }

    public bool IsChecked
    {
      get
      {
        return _isChecked;
      }
      private set
      {
        _isChecked = value;
      }
    }

    public UICheckBox(
      System.Action clickAction,
      Texture2D sheet,
      Point baseOffsets,
      Point baseSize,
      ScreenHelpers.Alignment horizontalAlignment,
      ScreenHelpers.Alignment verticalAlignment) :
      base("UICheckBox",
            clickAction,
            baseOffsets,
            baseSize,
            horizontalAlignment,
            verticalAlignment)
    {
      _sheet = sheet;

      _uncheckedStateFrame = new Rectangle(
        0, 0, BaseSize.X, BaseSize.Y);
      // With a 64x64 base size, unchecked is (0,0,64,64) and checked is (64,0,64,64).
      _checkedStateFrame =  new Rectangle(
        BaseSize.X, 0, BaseSize.X, BaseSize.Y);

      // The box always starts unchecked, so a stored state can only be applied by calling Change.
      _isChecked = false;
      _currentStateFrame = _uncheckedStateFrame;

      // The same small layer shift as UIButton, applied to the depth set by the base element.
      Layer -= 0.00001f;
    }

    /// <summary>
    /// The enabled flag is not consulted, so a disabled check box still toggles when Change is
    /// called.
    /// </summary>
    public void Change()
    {
      if (_isChecked)
      {
        _isChecked = false;
        _currentStateFrame = _uncheckedStateFrame;
      }
      else
      {
        _isChecked = true;
        _currentStateFrame = _checkedStateFrame;
      }
    }
  }
}
