/*
 * A text element whose layout size comes from measuring its caption with its font. A null or empty
 * caption is stored as "", and the size is measured again whenever the caption changes.
 */
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.UI
{
    public class UILabel : UIElement
    {
        #region Fields

        private SpriteFont _font;

        private string _caption;

        private Color _foreColor;

        #endregion

        #region Properties

        public SpriteFont Font { get { return _font; } }

        public string Caption { get { return _caption; } }

        public Color ForeColor { get { return _foreColor; } }
        #endregion

        #region Methods

        public UILabel(SpriteFont spriteFont, string caption, Color color, Point baseOffset, Alignment horizontalAlignment, Alignment verticalAlignment)
            : base("UILabel", baseOffset, spriteFont.MeasureString(!string.IsNullOrEmpty(caption) ? caption : "").ToPoint(), horizontalAlignment, verticalAlignment)
        {
            _font = spriteFont;
            if (!string.IsNullOrEmpty(caption))
            {
                _caption = caption;
            }
            else
            {
                _caption = "";
            }
            _foreColor = color;
        }

        public void UpdateCaption(string caption, ScreenHelper screenHelper)
        {
            // Null or empty captions are ignored, so a label cannot be cleared once it has text.
            // An unchanged caption is also skipped, which avoids measuring again and a full layout
            // pass.
            if (_caption != caption && !string.IsNullOrEmpty(caption))
            {
                _caption = caption;
                BaseSize = _font.MeasureString(_caption).ToPoint();
                // The bounds are recomputed from the new BaseSize, which moves this element and
                // its children. An aligned label, such as a right-aligned one, then stays in place
                // while its text width changes.
                UpdateBounds(screenHelper);
            }
        }
        #endregion
    }
}
