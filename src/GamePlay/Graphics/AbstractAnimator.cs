/*
 * Base class for animators that drive one current animation, which subclasses choose through the
 * protected setter. Start and Stop pass through to that animation when one is set. Restart rewinds
 * it before starting it. Update moves it forward by the frame's elapsed time in whole
 * milliseconds.
 */
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public abstract class AbstractAnimator : IAnimator
    {
        private Animation _currentAnimation;

        public Animation CurrentAnimation
        {
            get { return _currentAnimation; }
            protected set { _currentAnimation = value; }
        }

        public AbstractAnimator()
        {

        }

        public void Start()
        {
            if (_currentAnimation != null)
            {
                _currentAnimation.Start();
            }
        }
        public void Stop()
        {
            if(_currentAnimation != null)
            {
                _currentAnimation.Stop();
            }
        }
        public void Restart()
        {
            if(_currentAnimation != null)
            {
                // Rewind runs before Start so that playback begins from the rewound position.
                _currentAnimation.Rewind();
                _currentAnimation.Start();
            }
        }
        public void Update(GameTime gameTime)
        {
            _currentAnimation.Play((int)gameTime.ElapsedGameTime.TotalMilliseconds);
        }
    }
}
