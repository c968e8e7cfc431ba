/*
 * A lightning strike from a source element to a target unit's chest, rotated to face the chest and
 * stretched to reach it. Distances above ChainRange use the long sprite scaled by distance/6, and
 * shorter ones use the short sprite scaled by distance/2. TryPerform succeeds at once, and
 * DealDamage applies the power a single time.
 */
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Units;
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace InfinityWarclicker.GamePlay.Attacks
{
    public sealed class LightningAttack : IngameElement, IAttack
    {
        // A radius of range of chain action
        public const float ChainRange = 4f;
        public const float DirectRange = 8f;

        /// <summary>
        /// Native sprite lengths in board units. For example, distance 9 picks the long sprite at
        /// scale 1.5, and distance 3 picks the short sprite at scale 1.5.
        /// </summary>
        private const float LongRange = 6f;
        private const float ShortRange = 2f;

        private Unit _target;

        private int _attackLine;

        private LightningAnimator _animator;
        private int _power;
        private float _scale;

        private bool _isPerformed;

        public Unit Target
        {
            get { return _target; }
        }

        public int AttackLine
        {
            get { return _attackLine; }
        }

        public LightningAnimator Animator
        {
            get { return _animator; }
        }

        public int Power
        {
            get { return _power; }
        }

        public float Scale
        {
            get { return _scale; }
        }

        public bool IsPerformed
        {
            get { return _isPerformed; }
        }

        /// <summary>
        /// Starts at the source's position with its layer a tiny step past the target's;
        /// lightningNumber picks which of the strike variants is drawn.
        /// </summary>
        public LightningAttack(IngameElement root, int power, Unit target, Texture2D lightningLongSpriteSheet,
            Texture2D lightningShortSpriteSheet, int lightningNumber, int attackLine)
            : base("LightningAttack", root, root.IngamePosition, new Vector2(0, 20), target.Layer + 0.0000001f)
        {
            _power = power;
            _target = target;
            _attackLine = attackLine;

            var distance = Vector2.Distance(IngamePosition, _target.Chest.IngamePosition);

            var direction = target.Chest.IngamePosition - IngamePosition;

            // Y is scaled by cos 45°, as the board's projection squashes it.
            Rotation = (float)(Math.Atan2(direction.Y * ScreenHelper.cosA, direction.X));

            if (distance > ChainRange)
            {
                _scale = distance / LongRange;
                _animator = new LightningAnimator(lightningLongSpriteSheet, new Point(240, 40), lightningNumber);
            }
            else
            {
                _scale = distance / ShortRange;
                _animator = new LightningAnimator(lightningShortSpriteSheet, new Point(80, 40), lightningNumber);
            }
        }

        /// <summary>
        /// Zeroing the power makes any later call pass 0 to TakeDamage; returns TakeDamage's
        /// result.
        /// </summary>
        public int DealDamage()
        {
            int damageResult = _target.TakeDamage(_power);
            _power = 0;
            return damageResult;
        }

        /// <summary>
        /// Has no delay: it marks the attack performed and returns true.
        /// </summary>
        public bool TryPerform()
        {
            _isPerformed = true;
            return _isPerformed;
        }
    }
}
