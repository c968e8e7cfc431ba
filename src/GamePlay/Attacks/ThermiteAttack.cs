/*
 * A Dissolver's thrown projectile that follows a ballistic arc at a fixed 60° launch angle. The
 * constructor solves the launch speed from the horizontal distance and the height drop. Each
 * TryPerform(float, ScreenHelper) advances flight time, spins the sprite and moves it onto the
 * arc. When it comes down to the landing line it is marked performed, drawn a line higher and
 * switched to the blow animation, and DealDamage then hits every unit passed to it.
 */
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Units;
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace InfinityWarclicker.GamePlay.Attacks
{
    public sealed class ThermiteAttack : IngameElement, IAttack
    {
        /// <summary>
        /// Cos, sin and tan here are those of the 60° launch angle.
        /// </summary>
        private const float g = 9.8f;
        private const float cosA = 0.5f;
        private const float sinA = 0.866f;
        private const float tgA = 1.732f;

        /// <summary>
        /// About a quarter turn in radians per unit of deltaTime.
        /// </summary>
        private const float RotationSpeed = 1.57f;

        public const float MinRange = 4f;
        public const float MaxRange = 14f;

        public const int BlowLinesSpread = 1;

        public const float BlowRadius = 2f;

        private Vector2 _start;
        private Vector2 _target;

        private float _startHeight;
        private float _startSpeed;
        private float _flightTime;

        private float _direction;

        private int _power;

        private int _attackLine;
        private TeamColor _enemyColor;

        private ThermiteAnimator _animator;

        private bool _isPerformed;

        public int Power
        {
            get { return _power; }
        }

        public int AttackLine
        {
            get { return _attackLine; }
        }

        public TeamColor EnemyColor
        {
            get { return _enemyColor; }
        }

        public ThermiteAnimator Animator
        {
            get { return _animator; }
        }

        public bool IsPerformed
        {
            get { return _isPerformed; }
        }

        /// <summary>
        /// The flight layer steps up by 0.01 per attack line.
        /// </summary>
        public ThermiteAttack(IngameElement root, Dissolver dissolver, int power, Unit target,
            ThermiteAnimator animator, int attackLine) : base("ThermiteAttack", root, dissolver.AttackOrigin.IngamePosition, new Vector2(90, 120), 0.2f + 0.01f * attackLine)
        {
            _power = power;

            _start = IngamePosition;
            // Lands at the target's X but at the dissolver's own ground Y, not at the launch
            // height.
            _target = new Vector2(target.IngamePosition.X, dissolver.IngamePosition.Y);

            _attackLine = attackLine;
            _enemyColor = dissolver.Owner.EnemyColor;
            _animator = animator;

            // Positive when the launch point sits above the landing line, since screen Y grows
            // downward.
            _startHeight = (_start.Y - _target.Y) * -1;

            _isPerformed = false;

            // Measured from the dissolver's body, not from its attack origin.
            float distance = Math.Abs(_target.X - dissolver.IngamePosition.X);

            // Solves y = x·tan − g·x²/(2v²cos²) for landing at −height. For example, distance 4
            // and height 0 give v² = 156.8/3.464 ≈ 45.3, so v ≈ 6.73.
            _startSpeed = (float)Math.Sqrt((distance * distance * g) / (2 * cosA * cosA * (_startHeight + distance * tgA)));

            _flightTime = 0;
            Rotation = 0;

            // The sign of this multiplier sets which side the arc goes to.
            _direction = dissolver.Owner.Direction;
        }

        public bool TryPerform(float deltaTime, ScreenHelper screenHelper)
        {
            _flightTime += deltaTime;

            Rotation += RotationSpeed * deltaTime;

            // Position is computed from the start point and the total flight time, so frame sizes
            // do not add up error; y is negated for screen coordinates.
            float directedX = (_startSpeed * cosA * _flightTime) * _direction;
            float y = ((_startSpeed * sinA * _flightTime) - (g * _flightTime * _flightTime * 0.5f)) * -1;

            // ShiftByXY takes an offset, so the difference from the current position is passed.
            float deltaX = (_start.X + directedX) - IngamePosition.X;
            float deltaY = (_start.Y + y) - IngamePosition.Y;            

            ShiftByXY(deltaX, deltaY, screenHelper);

            return TryPerform();
        }

        /// <summary>
        /// Landing raises the layer one line step plus a tiny offset above the flight layer and
        /// resets the spin.
        /// </summary>
        public bool TryPerform()
        {
            if (IngamePosition.Y >= _target.Y)
            {
                _isPerformed = true;

                Rotation = 0;

                Layer = 0.2f + 0.01f * _attackLine + 0.01f + 0.0000001f;
                Animator.StartBlowAnimation();
            }

            return _isPerformed;
        }

        /// <summary>
        /// Sums each target's TakeDamage result; an empty list returns 0. Power is then zeroed, so
        /// a repeated call deals nothing.
        /// </summary>
        public int DealDamage(List<Unit> targets)
        {
            int damageResult = 0;
            for (int i = 0; i < targets.Count; i++)
            {
                damageResult += targets[i].TakeDamage(_power);
            }

            _power = 0;
            return damageResult;
        }
    }
}
