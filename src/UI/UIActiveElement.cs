/*
 * Base for clickable UI elements, adding to UIElement an enabled flag, a sound flag and a required
 * click action. PlugIn and PlugOut switch visibility, the enabled state and sound together in one
 * call. Enable and Disable are virtual, so the PlugIn and PlugOut calls reach subclass overrides
 * that update visuals.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.UI
{
  public abstract class UIActiveElement : UIElement
  {
    private bool _isEnabled;
    private bool _hasSoundEffect;
    private System.Action _clickAction;

    public bool IsEnabled
    {
      get
      {
        return _isEnabled;
      }
    }

    public bool HasSoundEffect
    {
      get
      {
        return _hasSoundEffect;
      }
    }

    public System.Action ClickAction
    {
      get
      {
        return _clickAction;
      }
    }

    /// <summary>
    /// Both flags start true, and a null action throws, so ClickAction is never null on a
    /// constructed element.
    /// </summary>
    public UIActiveElement(
      string tag,
      System.Action clickAction,
      Point baseOffsets,
      Point baseSize,
      ScreenHelpers.Alignment horizontalAlignment,
      ScreenHelpers.Alignment verticalAlignment) :
      base(tag, baseOffsets, baseSize, horizontalAlignment, verticalAlignment)
    {
      _isEnabled = true;
      _hasSoundEffect = true;

      if (clickAction == null)
      {
        throw new System.ArgumentNullException("clickAction");
      }

      _clickAction = clickAction;
    }

    public virtual void Disable()
    {
      if (!_isEnabled)
      {
        return;
      }

      _isEnabled = false;
    }

    public virtual void Enable()
    {
      if (IsEnabled)
      {
        return;
      }

      _isEnabled = true;
    }

    public void PlugIn()
    {
      Enable();
      Show();
      EnableSound();
    }

    public void PlugOut()
    {
      // The element is hidden before it is disabled, the reverse of the order PlugIn uses.
      Hide();
      Disable();
      DisableSound();
    }

    /// <summary>
    /// The sound flag is independent of the enabled state; only these methods and PlugIn or PlugOut
    /// change it.
    /// </summary>
    public void DisableSound()
    {
      _hasSoundEffect = false;
    }

    public void EnableSound()
    {
      _hasSoundEffect = true;
    }
  }
}
