/*
 * Holds one side's battle state: per-war-line unit lists, graphonium with two temporary upgrade
 * levels, refinery protection, eraser ultimate charges, and the running totals that GameCore turns
 * into glors and saved stats. GameCore changes the economy through IncreaseGraphonium and the
 * bonus methods. SpendBonusesTime and ChargeUltimates take elapsed milliseconds to expire upgrades
 * and build eraser charges. Reinitialize returns everything to starting values between battles,
 * ending active erasers and destroying units.
 */
using System;
using System.Collections.Generic;
using InfinityWarclicker.GamePlay.Ultimates;
using InfinityWarclicker.GamePlay.Units;

namespace InfinityWarclicker.GamePlay
{
    public class Team
    {
        /// <summary>
        /// Refinery protection starts at 150, and each ConquerRefinery call removes one point.
        /// </summary>
        private const int RefineryProtectionBase = 150;
        /// <summary>
        /// Each upgrade purchase adds 10,000 ms to its bonus timer.
        /// </summary>
        private const int BonusDuration = 10 * 1000;

        private TeamColor _ownColor;
        private float _direction;
        private TeamColor _enemyColor;

        /// <summary>
        /// Each array holds one list per war line, indexed by line number.
        /// </summary>
        private List<Unit>[] _inlineUnits;
        private List<Unit>[] _eliminatingUnits;
        private List<Unit>[] _teleportingUnits;
        private List<int> _freeCreatingLines;
        private Queue<string> _unitsQueue;

        /// <summary>
        /// Battle glors: one per graphonium refined, plus one per unit mobilized and one per unit
        /// eliminated.
        /// </summary>
        private long _glors;
        private int _refineryProtection;
        private int _graphonium;
        private int _defenceLevel;
        private int _attackLevel;

        /// <summary>
        /// Active erasers keyed by war line, so at most one eraser can be registered per line.
        /// </summary>
        private Dictionary<int, EraserUltimate> _erasers;
        private int _eraserCooldown;
        private int _eraserCharges;

        private int _totalGraphonium;
        private int _totalUnitsMobilized;
        private int _totalUnitsEliminated;

        private int _defenceBonusDuration;
        private int _attackBonusDuration;

        public TeamColor OwnColor
        {
            get
            {
                return _ownColor;
            }
        }

        public float Direction
        {
            get
            {
                return _direction;
            }
        }

        public TeamColor EnemyColor
        {
            get
            {
                return _enemyColor;
            }
        }

        public List<Unit>[] InlineUnits
        {
            get
            {
                return _inlineUnits;
            }
        }

        public List<Unit>[] EliminatingUnits
        {
            get
            {
                return _eliminatingUnits;
            }
        }

        public List<Unit>[] TeleportingUnits
        {
            get
            {
                return _teleportingUnits;
            }
        }

        public List<int> FreeCreatingLines
        {
            get
            {
                return _freeCreatingLines;
            }
        }

        public Queue<string> UnitsQueue
        {
            get
            {
                return _unitsQueue;
            }
        }

        public long Glors
        {
            get
            {
                return _glors;
            }
        }

        public int RefineryProtection
        {
            get
            {
                return _refineryProtection;
            }
        }

        public int Graphonium
        {
            get
            {
                return _graphonium;
            }
        }

        public int DefenceLevel
        {
            get
            {
                return _defenceLevel;
            }
        }

        public int AttackLevel
        {
            get
            {
                return _attackLevel;
            }
        }

        public Dictionary<int, EraserUltimate> Erasers
        {
            get
            {
                return _erasers;
            }
        }

        public int EraserCooldown
        {
            get
            {
                return _eraserCooldown;
            }
        }

        public int EraserCharges
        {
            get
            {
                return _eraserCharges;
            }
        }

        public int TotalGraphonium
        {
            get
            {
                return _totalGraphonium;
            }
        }

        public int TotalUnitsMobilized
        {
            get
            {
                return _totalUnitsMobilized;
            }
        }

        public int TotalUnitsEliminated
        {
            get
            {
                return _totalUnitsEliminated;
            }
        }

        public int DefenceBonusDuration
        {
            get
            {
                return _defenceBonusDuration;
            }
        }

        public int AttackBonusDuration
        {
            get
            {
                return _attackBonusDuration;
            }
        }

        public int AttackFullPrice
        {
            get
            {
                return GameCore.AttackCost * _attackLevel;
            }
        }

        public int DefenceFullPrice
        {
            get
            {
                return GameCore.DefenceCost * _defenceLevel;
            }
        }

        public Team(TeamColor color, int linesCount)
        {
            _ownColor = color;
            // The enemy is the color with the negated numeric value, and the direction is that
            // value as a float, so the two teams face opposite ways when the colors are opposite
            // numbers.
            _enemyColor = (TeamColor)((int)color * -1);
            _direction = (float)color;

            // units lists initialization
            _inlineUnits = new List<Unit>[linesCount];
            _eliminatingUnits = new List<Unit>[linesCount];
            _teleportingUnits = new List<Unit>[linesCount];

            for (int i = 0; i < linesCount; i++)
            {
                _inlineUnits[i] = new List<Unit>();
                _eliminatingUnits[i] = new List<Unit>();
                _teleportingUnits[i] = new List<Unit>();
            }

            _freeCreatingLines = new List<int>();

            _unitsQueue = new Queue<string>();

            _erasers = new Dictionary<int, EraserUltimate>();
            _eraserCharges = 0;
            // The first charge needs a full ChargeDuration of time fed through ChargeUltimates.
            _eraserCooldown = EraserUltimate.ChargeDuration;

            _refineryProtection = RefineryProtectionBase;

            _glors = 0;

            _graphonium = 0;
            _defenceLevel = 1;
            _attackLevel = 1;

            _totalGraphonium = 0;
            _totalUnitsMobilized = 0;
            _totalUnitsEliminated = 0;
        }

        /// <summary>
        /// Ultimates are finished before units are removed. FinishUltimates also zeroes eraser
        /// charges and restarts the cooldown, which the assignments below do not cover.
        /// </summary>
        public void Reinitialize()
        {
            FinishUltimates();
            RemoveUnits();
            RestoreRefinery();

            _glors = 0;

            _graphonium = 0;
            _defenceLevel = 1;
            _attackLevel = 1;
            _defenceBonusDuration = 0;
            _attackBonusDuration = 0;

            _totalGraphonium = 0;
            _totalUnitsMobilized = 0;
            _totalUnitsEliminated = 0;
        }

        /// <summary>
        /// Adds to the spendable balance, the battle total and glors together; the bonus methods
        /// lower only the balance when spending.
        /// </summary>
        public void IncreaseGraphonium(int graphoniumAmount)
        {
            _graphonium += graphoniumAmount;
            _totalGraphonium += graphoniumAmount;
            _glors += graphoniumAmount;
        }

        public void IncreaseTotalUnitsMobilized()
        {
            _totalUnitsMobilized++;
            _glors++;
        }

        public void IncreaseUnitsEliminated()
        {
            _totalUnitsEliminated++;
            _glors++;
        }

        /// <summary>
        /// Raises the level and stacks 10 s more on the timer. The caller checks affordability, and
        /// this method subtracts the cost unconditionally. Example: two purchases in a row give
        /// level 3 and 20,000 ms.
        /// </summary>
        public void IncreaseDefenceBonus(int defenceCost)
        {
            _defenceLevel++;
            _defenceBonusDuration += BonusDuration;

            _graphonium -= defenceCost;
        }

        public void IncreaseAttackBonus(int attackCost)
        {
            _attackLevel++;
            _attackBonusDuration += BonusDuration;

            _graphonium -= attackCost;
        }

        /// <summary>
        /// Once a timer goes below zero, its level falls straight back to 1, however many purchases
        /// were stacked. A timer that lands exactly on 0 keeps its level until a later call pushes
        /// it negative.
        /// </summary>
        public void SpendBonusesTime(int deltaMilliseconds)
        {
            _defenceBonusDuration -= deltaMilliseconds;

            if (_defenceBonusDuration < 0)
            {
                _defenceBonusDuration = 0;
                _defenceLevel = 1;
            }

            _attackBonusDuration -= deltaMilliseconds;

            if (_attackBonusDuration < 0)
            {
                _attackBonusDuration = 0;
                _attackLevel = 1;
            }
        }

        public void ConquerRefinery()
        {
            if (_refineryProtection > 0)
            {
                _refineryProtection--;
            }
        }

        public void RestoreRefinery()
        {
            _refineryProtection = RefineryProtectionBase;
        }

        /// <summary>
        /// Destroys every unit in all three sets of lists and empties them, then clears the
        /// free-line list and the pending unit queue.
        /// </summary>
        public void RemoveUnits()
        {
            foreach (var inlineUnitsList in _inlineUnits)
            {
                foreach (var unit in inlineUnitsList)
                {
                    unit.Destroy();
                }

                inlineUnitsList.Clear();
            }

            foreach (var eliminatingUnitsList in _eliminatingUnits)
            {
                foreach (var unit in eliminatingUnitsList)
                {
                    unit.Destroy();
                }

                eliminatingUnitsList.Clear();
            }

            foreach (var teleportingUnitsList in _teleportingUnits)
            {
                foreach (var unit in teleportingUnitsList)
                {
                    unit.Destroy();
                }

                teleportingUnitsList.Clear();
            }

            _freeCreatingLines.Clear();
            _unitsQueue.Clear();
        }

        /// <summary>
        /// Stops charging once either the charges or the active erasers reach WarLinesCount.
        /// Otherwise the cooldown counts down, and when it reaches zero one charge is added and the
        /// cooldown restarts at ChargeDuration. Time past zero is not carried over, so one call
        /// adds at most one charge.
        /// </summary>
        public void ChargeUltimates(int deltaMilliseconds)
        {
            if (GameCore.WarLinesCount <= _eraserCharges
                || GameCore.WarLinesCount <= _erasers.Count)
            {
                return;
            }

            _eraserCooldown -= deltaMilliseconds;

            if (_eraserCooldown <= 0)
            {
                if (_eraserCharges < GameCore.WarLinesCount)
                {
                    _eraserCharges++;
                }

                _eraserCooldown = EraserUltimate.ChargeDuration;
            }
        }

        /// <summary>
        /// Fails on null or when no charges remain. Dictionary.Add throws if an eraser is already
        /// registered for the same line, and in that case no charge is consumed.
        /// </summary>
        public bool TryUseEraser(EraserUltimate eraser)
        {
            if (eraser != null
                && _eraserCharges > 0)
            {
                _erasers.Add(eraser.Line, eraser);

                _eraserCharges--;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The removal is guarded, so an eraser that is not registered under its line is still
        /// stopped and destroyed without error.
        /// </summary>
        public void FinishEraserUltimate(EraserUltimate eraser)
        {
            eraser.Animator.Stop();

            eraser.Destroy();

            if (_erasers.ContainsKey(eraser.Line))
            {
                _erasers.Remove(eraser.Line);
            }
        }

        public void FinishUltimates()
        {
            // Copied into a list first because FinishEraserUltimate removes entries from _erasers,
            // which would break an enumeration over the dictionary itself.
            var erasers = new List<EraserUltimate>(_erasers.Values);

            foreach (var eraser in erasers)
            {
                FinishEraserUltimate(eraser);
            }

            _eraserCharges = 0;
            _eraserCooldown = EraserUltimate.ChargeDuration;
        }
    }
}
