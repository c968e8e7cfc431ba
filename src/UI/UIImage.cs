/*
 * An image element whose layout size is the texture's full pixel size and whose source rectangle
 * covers the whole texture.
 */
using System;
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.UI
{
    public class UIImage : UIElement
    {
        #region Fields

        private readonly Texture2D _sprite;

        private Rectangle _sourceRectangle;

        #endregion

        #region Properties

        public Texture2D Sprite { get { return _sprite; } }

        public Rectangle SourceRectangle { get { return _sourceRectangle; } }

        #endregion

        #region Methods

        public UIImage(Texture2D sprite, Point baseOffset, Alignment horizontalAlignment, Alignment verticalAlignment)
            : base("UIImage", baseOffset, new Point(), horizontalAlignment, verticalAlignment)
        {
            if (sprite == null) throw new ArgumentNullException("sprite");

            _sprite = sprite;
            _sourceRectangle = sprite.Bounds;
            BaseSize = _sprite.Bounds.Size;
            // The default layer of 0.9001 becomes 0.90008, so images sort on a slightly different
            // layer than plain elements.
            Layer -= 0.00002f;
        }
        #endregion
    }
}
