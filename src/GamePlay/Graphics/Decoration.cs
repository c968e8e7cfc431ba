/*
 * A static in-game element that only carries a texture to draw, positioned through its
 * IngameElement base and layered at 0.000001 by default.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public class Decoration : IngameElement
    {
        private Texture2D _sourceTexture;
                
        public Texture2D SourceTexture
        {
            get { return _sourceTexture; }
            private set { _sourceTexture = value; }
        }

        public Decoration(Texture2D source, IngameElement root, Vector2 ingamePosition,
            Vector2 originVector, float layer = 0.000001f) : base("Decoration", root, ingamePosition, originVector, layer)
        {
            _sourceTexture = source;
        }
    }
}
