/*
 * Subclasses fill Animations with one clip per UnitState, and ChangeState swaps CurrentAnimation
 * to the clip for the new state, restarting it from its first frame.
 */
using InfinityWarclicker.GamePlay.Units;
using System.Collections.Generic;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public abstract class UnitAnimator : AbstractAnimator
    {
        private UnitState _state;

        private Dictionary<UnitState, Animation> _animations;

        public UnitState State
        {
            get { return _state; }
        }

        protected Dictionary<UnitState, Animation> Animations
        {
            get { return _animations; }
        }

        protected UnitAnimator()
        {
            _animations = new Dictionary<UnitState, Animation>();
        }

        /// <summary>
        /// Repeating the current state does not restart its clip; a state with no entry makes the
        /// dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public virtual void ChangeState(UnitState state)
        {
            if (_state != state)
            {
                _state = state;
                CurrentAnimation = _animations[state];
                CurrentAnimation.Rewind();
                CurrentAnimation.Start();
            }
        }
    }
}
