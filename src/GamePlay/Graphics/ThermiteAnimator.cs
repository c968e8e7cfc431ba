/*
 * Plays a looping 16-frame flight animation until StartBlowAnimation switches to the one-shot
 * 17-frame blow, rewound so it begins from its first frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public sealed class ThermiteAnimator : AbstractAnimator
    {
        private Animation _blow;

        public ThermiteAnimator(Texture2D thermiteSpriteSheet)
        {
            var frameSize = new Point(180, 180);

            CurrentAnimation = new Animation(thermiteSpriteSheet, 6, 6, frameSize, true,
                40, 0, 15);

            _blow = new Animation(thermiteSpriteSheet, 6, 6, frameSize, false,
                40, 16, 32);
        }

        public void StartBlowAnimation()
        {
            CurrentAnimation = _blow;
            CurrentAnimation.Rewind();
            CurrentAnimation.Start();
        }
    }
}
