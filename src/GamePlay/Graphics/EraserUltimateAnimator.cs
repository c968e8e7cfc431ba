/*
 * Holds one looping 16-frame strip of 120×1000-pixel frames at 63 ms each, so a cycle lasts 1008
 * ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public class EraserUltimateAnimator : AbstractAnimator
    {
        public EraserUltimateAnimator(Texture2D eraserTargetSpriteSheet)
        {
            CurrentAnimation = new Animation(eraserTargetSpriteSheet, 16, 1, new Point(120, 1000),
                true, 63, 0, 15);
        }
    }
}
