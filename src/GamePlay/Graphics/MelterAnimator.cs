/*
 * Builds the Melter's animation set from a 10×10 sheet of 120-pixel frames, then enters Idle.
 */
using InfinityWarclicker.GamePlay.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public sealed class MelterAnimator : UnitAnimator
    {
        private const int SpriteColumns = 10;
        private const int SpriteRows = 10;
                
        public MelterAnimator(Texture2D spriteSheet) : base()
        {
            Point frameSize = new Point(120, 120);

            Animations[UnitState.Idle] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                true, 500, 0, 0);

            // Attack reuses idle frame 0, held for 1000 ms without looping.
            Animations[UnitState.Attack] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                false, 1000, 0, 0);

            Animations[UnitState.Move] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    true, 36, 1, 31);

            // Eliminate and teleport take the opposite frame ranges from the Dissolver sheet, and
            // frame 32 is never used here.
            Animations[UnitState.Eliminate] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 33, 62);

            Animations[UnitState.Teleport] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 63, 92);

            ChangeState(UnitState.Idle);
        }
    }
}
