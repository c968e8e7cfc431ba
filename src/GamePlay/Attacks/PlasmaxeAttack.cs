/*
 * A Devider's melee hit that lands after 1000 ms of delta time has been fed through
 * TryPerform(int). Callers then call DealDamage, and power is copied from devider.Attack at
 * creation.
 */
using InfinityWarclicker.GamePlay.Units;

namespace InfinityWarclicker.GamePlay.Attacks
{
    public sealed class PlasmaxeAttack : IAttack
    {
        private const int AttackPerformTime = 1000;

        public const float Range = 1.1f;

        private int _elapsedTime;

        private Devider _source;
        private Unit _target;

        private int _attackLine;

        private int _power;
        private bool _isPerformed;

        public Devider Source
        {
            get { return _source; }
        }

        public Unit Target
        {
            get { return _target; }
        }

        public int AttackLine
        {
            get { return _attackLine; }
        }

        public int Power
        {
            get { return _power; }
        }

        public bool IsPerformed
        {
            get { return _isPerformed; }
        }

        public PlasmaxeAttack(Devider devider, Unit target, int attackLine)
        {
            _source = devider;
            _target = target;
            _attackLine = attackLine;
            _power = devider.Attack;
            _elapsedTime = 0;
            _isPerformed = false;
        }

        public bool TryPerform()
        {
            if (_elapsedTime >= AttackPerformTime)
            {
                _isPerformed = true;
            }

            return _isPerformed;
        }

        /// <summary>
        /// Once performed, the attack stays performed. For example, with 16 ms frames it returns
        /// true on the 63rd call, at 1008 ms.
        /// </summary>
        public bool TryPerform(int deltaTime)
        {
            _elapsedTime += deltaTime;

            return TryPerform();
        }

        /// <summary>
        /// Zeroes the power so a repeated call deals 0.
        /// </summary>
        public int DealDamage()
        {
            var damageResult = _target.TakeDamage(_power);
            _power = 0;

            return damageResult;
        }
    }
}
