/*
 * A clickable text link built on UIActiveElement, which receives the click action. It holds the
 * font, caption and color needed to draw the text, and its layout size is measured from the
 * caption.
 */
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.UI
{
    public class UILink : UIActiveElement
    {
        #region Fields

        private SpriteFont _font;

        private string _caption;

        private Color _foreColor;

        private UIImage _underline;

        #endregion

        #region Properties

        /// <summary>
        /// Font and Caption have private setters, so they are fixed after construction.
        /// </summary>
        public SpriteFont Font { get { return _font; } private set { _font = value; } }

        public string Caption { get { return _caption; } private set { _caption = value; } }

        /// <summary>
        /// Unlike the other properties, ForeColor can be set from outside, so the link's color can
        /// change after it is created.
        /// </summary>
        public Color ForeColor { get { return _foreColor; } set { _foreColor = value; } }

        public UIImage Underline { get { return _underline; } private set { _underline = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Size comes from measuring the caption with the font, as for UILabel.
        /// </summary>
        public UILink(System.Action clickAction, SpriteFont spriteFont, string caption, Color color, Point baseOffsets, Alignment horizontalAlignment, Alignment verticalAlignment)
            : base("UILink", clickAction, baseOffsets, spriteFont.MeasureString(!string.IsNullOrEmpty(caption) ? caption : "").ToPoint(), horizontalAlignment, verticalAlignment)
        {
            _font = spriteFont;
            // The stored caption is normalized in the same way as the measured one, so the size
            // and the drawn text always agree.
            _caption = !string.IsNullOrEmpty(caption) ? caption : "";
            _foreColor = color;
        }

        #endregion
    }
}
