/*
 * Base for combat units. It holds the owning team, stats that subclasses set, chest and
 * attack-origin anchors, and the fight and reload state. A unit starts inactive until Activate is
 * called. BeginAttack blocks attacking for AttackInterval, and only repeated Reload calls with
 * elapsed time re-enable it. Defence is the only durability value: TakeDamage wears it down and
 * Kill sets it to zero.
 */
using Microsoft.Xna.Framework;
using InfinityWarclicker.GamePlay.Graphics;

namespace InfinityWarclicker.GamePlay.Units
{
    public abstract class Unit : IngameElement
    {
        /// <summary>
        /// Time left before the unit may attack again, in the same units as the deltaTime passed to
        /// Reload; it can fall below zero.
        /// </summary>
        private int _reloadCooldown;
        private int _attackInterval;

        protected int AttackInterval
        {
            get { return _attackInterval; }
            set { _attackInterval = value; }
        }

        private Team _owner;

        public Team Owner
        {
            get { return _owner; }
        }

        private int _defence;

        public int Defence
        {
            get { return _defence; }
            protected set { _defence = value; }
        }

        private int _attack;

        public int Attack
        {
            get { return _attack; }
            protected set { _attack = value; }
        }

        private float _attackRange;

        public float AttackRange
        {
            get { return _attackRange; }
            protected set { _attackRange = value; }
        }

        private int _attackSpread;

        public int AttackSpread
        {
            get { return _attackSpread; }
            protected set { _attackSpread = value; }
        }

        private float _stopAttackRange;

        public float StopAttackRange
        {
            get { return _stopAttackRange; }
            protected set { _stopAttackRange = value; }
        }

        private float _speed;

        public float Speed
        {
            get { return _speed; }
            protected set { _speed = value; }
        }

        private bool _canAttack;

        public bool CanAttack
        {
            get { return _canAttack; }
        }

        private readonly UnitAnimator _animator;

        public UnitAnimator Animator
        {
            get { return _animator; }
        }

        readonly private Anchor _chest;

        public Anchor Chest
        {
            get { return _chest; }
        }

        readonly private Anchor _attackOrigin;

        public Anchor AttackOrigin
        {
            get { return _attackOrigin; }
        }

        private bool _isInFight;

        public bool IsInFight
        {
            get { return _isInFight; }
        }

        private bool _isInactive;

        public bool IsInactive
        {
            get { return _isInactive; }
        }


        /// <summary>
        /// Both anchors are placed at fixed offsets from the starting position and bound to this
        /// unit; a new unit can attack, is out of a fight and is inactive.
        /// </summary>
        public Unit(string tag, Team owner, IngameElement root, Vector2 ingamePosition, Vector2 originVector,
            UnitAnimator unitAnimator, Vector2 chestOffset, Vector2 attackOriginOffset) : base(tag, root,
            ingamePosition, originVector, 0.0001f)
        {
            _owner = owner;
            _animator = unitAnimator;

            _reloadCooldown = 0;
            _canAttack = true;
            _isInFight = false;
            _isInactive = true;

            _chest = new Anchor(this, ingamePosition + chestOffset);
            _attackOrigin = new Anchor(this, ingamePosition + attackOriginOffset);
        }

        public void Activate()
        {
            _isInactive = false;
        }

        /// <summary>
        /// Returns how far the attack exceeds the defence before the hit, and lowers defence by the
        /// full attack, clamped at zero. Example: defence 5 hit by 8 returns 3 and leaves 0;
        /// defence 10 hit by 4 returns 0 and leaves 6.
        /// </summary>
        public int TakeDamage(int attack)
        {
            int damageTaken = attack - _defence;

            _defence -= attack;

            if (_defence < 0)
            {
                _defence = 0;
            }

            if (damageTaken >= 0)
            {
                return damageTaken;
            }

            return 0;
        }

        public void Kill()
        {
            _defence = 0;
        }

        /// <summary>
        /// Unlike StopFight, this also switches the animator to idle.
        /// </summary>
        public void Stop()
        {
            StopFight();
            _animator.ChangeState(UnitState.Idle);
        }

        /// <summary>
        /// Starts the cooldown from AttackInterval and blocks further attacks until Reload
        /// re-enables them.
        /// </summary>
        public void BeginAttack()
        {
            _reloadCooldown = _attackInterval;
            _canAttack = false;
            _isInFight = true;
        }

        public void StopFight()
        {
            _isInFight = false;
        }

        public void ContinueFight()
        {
            _isInFight = true;
        }

        /// <summary>
        /// Counts the cooldown down by deltaTime and re-enables attacking on the next call after it
        /// reaches zero or below. Example: interval 1000 with deltaTime 400 goes 600, 200, -200,
        /// and the fourth call sets CanAttack.
        /// </summary>
        public void Reload(int deltaTime)
        {
            if (_canAttack)
            {
                return;
            }

            if (_reloadCooldown <= 0)
            {
                _canAttack = true;
                return;
            }

            _reloadCooldown -= deltaTime;
        }
    }
}
