/*
 * An ultimate tied to one war line, with a fixed starting speed, its own animator and a draw layer
 * derived from the line index.
 */
using Microsoft.Xna.Framework;
using InfinityWarclicker.GamePlay.Graphics;

namespace InfinityWarclicker.GamePlay.Ultimates
{
    public class EraserUltimate : Ultimate
    {
        private const float BaseSpeed = 5f;
        public const int ChargeDuration = 10000;

        private float _speed;

        public float Speed
        {
            get { return _speed; }
        }

        private int _line;

        public int Line
        {
            get { return _line; }
        }

        private EraserUltimateAnimator _animator;

        public EraserUltimateAnimator Animator
        {
            get { return _animator; }
        }

        /// <summary>
        /// Every eraser gets the same origin vector of (60, 950).
        /// </summary>
        public EraserUltimate(IngameElement root, EraserUltimateAnimator animator,
            Vector2 startIngamePosition, int line) : base(
            "EraserUltimate", root, startIngamePosition, new Vector2(60f, 950f))
        {
            _speed = BaseSpeed;
            _line = line;

            _animator = animator;

            this.Layer = 0.2f + 0.01f * line + 0.000001f;
        }
    }
}
