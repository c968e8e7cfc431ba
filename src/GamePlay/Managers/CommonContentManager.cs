/*
 * Holds the shared UI textures and fonts that scenes draw with, and makes plain textures on the
 * graphics device passed in at construction. Load fills every asset field from the content
 * pipeline, so the getters return null until it has run. The device is used only by the two
 * CreateTexture2D overloads, which build a new texture on each call and do not cache it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Managers
{
    public class CommonContentManager
    {
        private GraphicsDevice _graphicsDevice;
        private Texture2D _uiBackground;
        private SpriteFont _smallFont;
        private SpriteFont _mediumFont;
        private SpriteFont _mediumBoldFont;
        private SpriteFont _largeBoldFont;
        private Texture2D _extraSmallButtonFrame;
        private Texture2D _longButtonSheet;
        private Texture2D _checkBoxSheet;
        private Texture2D _dummyTexture;

        public Texture2D UIBackground
        {
            get { return _uiBackground; }
        }
        public SpriteFont SmallFont
        {
            get { return _smallFont; }
        }
        public SpriteFont MediumFont
        {
            get { return _mediumFont; }
        }
        public SpriteFont MediumBoldFont
        {
            get { return _mediumBoldFont; }
        }
        public SpriteFont LargeBoldFont
        {
            get { return _largeBoldFont; }
        }
        public Texture2D ExtraSmallButtonFrame
        {
            get { return _extraSmallButtonFrame; }
        }
        public Texture2D LongButtonSheet
        {
            get { return _longButtonSheet; }
        }
        public Texture2D CheckBoxSheet
        {
            get { return _checkBoxSheet; }
        }
        public Texture2D DummyTexture
        {
            get { return _dummyTexture; }
        }

        public CommonContentManager(
            GraphicsDevice graphicsDevice)
        {
            _graphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Each asset is loaded by its content path. A path missing from the built content makes
        /// Load throw partway through, which leaves the earlier fields set and the later ones null.
        /// </summary>
        public void Load(ContentManager content)
        {
            _uiBackground = content.Load<Texture2D>("Sprites/UIElements/Images/SpaceBackground");
            _largeBoldFont = content.Load<SpriteFont>("Fonts/LargeBold20");
            _mediumFont = content.Load<SpriteFont>("Fonts/Medium14");
            _mediumBoldFont = content.Load<SpriteFont>("Fonts/MediumBold14");
            _smallFont = content.Load<SpriteFont>("Fonts/Small10");
            _extraSmallButtonFrame = content.Load<Texture2D>("Sprites/UIElements/Buttons/ExtraSmallButtonFrame");
            _longButtonSheet = content.Load<Texture2D>("Sprites/UIElements/Buttons/LongButtonFrame");
            _checkBoxSheet = content.Load<Texture2D>("Sprites/UIElements/Switches/CheckBox");
            _dummyTexture = content.Load<Texture2D>("Sprites/UIElements/Dummy");
        }

        /// <summary>
        /// Only allocates the texture; no pixel data is written here.
        /// </summary>
        public Texture2D CreateTexture2D(int width, int height)
        {
            return new Texture2D(_graphicsDevice, width, height);
        }
        /// <summary>
        /// Fills a width-by-height array with one color and uploads it, giving a solid-color
        /// texture. For example, 4 by 2 builds an 8-element array of foreColor.
        /// </summary>
        public Texture2D CreateTexture2D(int width, int height, Color foreColor)
        {
            var newTexture = new Texture2D(_graphicsDevice, width, height);
            // SetData needs an array whose length equals the texture's pixel count, and width *
            // height matches it.
            var data = new Color[width * height];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = foreColor;
            }
            newTexture.SetData<Color>(data);
            return newTexture;
        }
    }
}
