/*
 * Builds the Devider's animations from one 17×17 sheet of 140-pixel frames. The set is a held idle
 * frame, a looping move, teleport and eliminate clips, and three one-shot attack variants. Every
 * switch into Attack picks one of the variants at random and restarts it.
 */
using InfinityWarclicker.GamePlay.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public sealed class DeviderAnimator : UnitAnimator
    {
        private const int SpriteColumns = 17;
        private const int SpriteRows = 17;
        private const int AttackAnimationsCount = 3;

        private readonly Random _random;
        private readonly Animation[] _attackAnimations;

        public DeviderAnimator(Texture2D spriteSheet, Random random) : base()
        {
            _random = random;

            Point frameSize = new Point(140, 140);

            // A single frame that loops, so the 500 ms frame time just holds the image.
            Animations[UnitState.Idle] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                true, 500, 0, 0);

            Animations[UnitState.Move] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    true, 36, 1, 30);

            // Three 60-frame clips laid back to back on the sheet (31–90, 91–150, 151–210), each
            // lasting 2160 ms at 36 ms a frame.
            _attackAnimations = new Animation[AttackAnimationsCount];

            _attackAnimations[0] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 36, 31, 90);

            _attackAnimations[1] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 36, 91, 150);

            _attackAnimations[2] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 36, 151, 210);


            // This entry only keeps the base lookup from failing; the override below replaces the
            // current animation with a fresh random pick.
            Animations[UnitState.Attack] = GetRandomAttackAnimation();

            Animations[UnitState.Teleport] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 211, 240);

            Animations[UnitState.Eliminate] = new Animation(spriteSheet, SpriteColumns, SpriteRows, frameSize,
                    false, 40, 241, 270);

            ChangeState(UnitState.Idle);
        }

        private Animation GetRandomAttackAnimation()
        {
            return _attackAnimations[_random.Next(AttackAnimationsCount)];
        }

        /// <summary>
        /// The base switches only on a change of state, but this override re-picks and restarts the
        /// attack even when the unit is already attacking.
        /// </summary>
        public override void ChangeState(UnitState state)
        {
            base.ChangeState(state);

            if (state == UnitState.Attack)
            {
                CurrentAnimation = GetRandomAttackAnimation();
                CurrentAnimation.Rewind();
                CurrentAnimation.Start();
            }            
        }
    }
}
