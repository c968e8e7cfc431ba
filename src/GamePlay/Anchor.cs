/*
 * Ingame element with zero size and tag "Anchor"; ScreenHelper has no drawer for that tag, so only
 * its children render.
 */
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay
{
    public sealed class Anchor : IngameElement
    {
        public Anchor(IngameElement root, Vector2 ingamePosition) : base("Anchor", root, ingamePosition, new Vector2(0, 0), 0.0000001f)
        {

        }
    }
}
