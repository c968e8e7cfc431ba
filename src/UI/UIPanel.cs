/*
 * A textured panel whose size is given by the caller, not taken from the texture as UIImage does.
 * It keeps the default layer.
 */
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace InfinityWarclicker.UI
{
    public class UIPanel : UIElement
    {
        #region Fields

        private readonly Texture2D _sprite;

        #endregion

        #region Properties

        public Texture2D Sprite { get { return _sprite; } }

        #endregion

        #region Methods

        public UIPanel(Texture2D sprite, Point baseOffset, Point baseSize, Alignment horizontalAlignment, Alignment verticalAlignment)
            : base("UIPanel", baseOffset, baseSize, horizontalAlignment, verticalAlignment)
        {
            // The sprite is stored without a null check, unlike UIImage, which throws on a null
            // sprite.
            _sprite = sprite;
        }

        #endregion
    }
}
