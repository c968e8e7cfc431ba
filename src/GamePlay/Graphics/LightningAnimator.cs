/*
 * Plays the lightningNumber-th block of nine frames from a 6×6 sheet once, at 33 ms a frame; for
 * example, number 2 plays frames 18–26.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public class LightningAnimator : AbstractAnimator
    {
        private const int FrameCount = 9;

        public LightningAnimator(Texture2D lightningSpriteSheet, Point frameSize, int lightningNumber)
        {
            CurrentAnimation = new Animation(lightningSpriteSheet, 6, 6, frameSize, false, 33, FrameCount * lightningNumber,
                FrameCount - 1 + FrameCount * lightningNumber);
        }
    }
}
