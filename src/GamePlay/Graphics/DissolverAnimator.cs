/*
 * Builds the Dissolver's animation set from a 10×10 sheet of 120-pixel frames, then enters Idle.
 */
using InfinityWarclicker.GamePlay.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public sealed class DissolverAnimator : UnitAnimator
    {
        private const int SpriteColumns = 10;
        private const int SpriteRows = 10;

        public DissolverAnimator(Texture2D spriteSheet) : base()
        {
            Point frameSize = new Point(120, 120);

            Animations[UnitState.Idle] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                true, 500, 0, 0);

            // Frames 1–31 at 36 ms make a loop of about 1.1 seconds.
            Animations[UnitState.Move] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    true, 36, 1, 31);

            // A single unlooped frame held for 1000 ms, after which the animation pauses.
            Animations[UnitState.Attack] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 1000, 32, 32);

            Animations[UnitState.Teleport] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 33, 62);

            Animations[UnitState.Eliminate] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 63, 92);

            ChangeState(UnitState.Idle);
        }
    }
}
