/*
 * Drives the enemy team by raising requests on the event system whenever a random click cooldown
 * runs out. Each frame, Update runs one of three behaviours: Rage, Scourge or Scrooge. A behaviour
 * is picked at random for a random span of 15 to 30 seconds, and a pick is thrown away when the
 * same behaviour comes up too many times in a row. The cooldown bounds come from a per-difficulty
 * table, which is reloaded from the player's threat level when the game enters Battle. The
 * behaviours share the click cooldown and the fresh flag, so whichever behaviour is running
 * inherits the timing left by the one before it.
 */
using InfinityWarclicker.Tools;
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace InfinityWarclicker.GamePlay.AI
{
    public class ArtificialIntelligence
    {
        /// <summary>
        /// Indices into _aiUpdates; Update's repeat limits check against these entries.
        /// </summary>
        private const int Rage = 0;
        private const int Scourge = 1;
        private const int Scrooge = 2;

        /// <summary>
        /// Indices into _clickActions.
        /// </summary>
        private const int UnitRequest = 0;
        private const int GraphoniumRequest = 1;

        /// <summary>
        /// Clamp bounds, in milliseconds, that CalculateClickDelay applies to the table values.
        /// </summary>
        private const int MinClickDelay = 100;
        private const int MaxClickDelay = 1000;

        /// <summary>
        /// Milliseconds a picked behaviour runs; Random.Next excludes the upper bound, so a span is
        /// 15000 to 29999.
        /// </summary>
        private const int MinAIBehaviorDuration = 15000;
        private const int MaxAIBehaviorDuration = 30000;

        private EventSystem _eventSystem;
        private Random _random;

        private GameCore _gameCore;

        private Team _aiTeam;
        private Team _playerTeam;

        /// <summary>
        /// Milliseconds until the next click; each behaviour acts only once this reaches zero or
        /// below, then re-rolls it within [_minClickDelay, _maxClickDelay).
        /// </summary>
        private int _clickActionCooldown;
        private int _aiBehaviorDuration;

        /// <summary>
        /// Set on every new pick; Rage and Scourge make their first click a "Devider" unit request
        /// and then clear it, while Scrooge only clears it.
        /// </summary>
        private bool _isAIFresh;

        /// <summary>
        /// Number of consecutive picks that repeated the previous behaviour; Update rejects a pick
        /// once this passes that behaviour's limit.
        /// </summary>
        private int _sameAICount;

        private Action[] _aiUpdates;
        private Action _previousAIUpdate;
        private Action _currentAIUpdate;

        private TeamActionEventDelegate _defencePowerUpAction;
        private TeamActionEventDelegate _attackPowerUpAction;
        private TeamActionEventDelegate _eraserUltimateAction;
        /// <summary>
        /// Indexed by UnitRequest and GraphoniumRequest; the second argument is a unit name, which
        /// the graphonium action ignores.
        /// </summary>
        private TeamActionParameterizedEventDelegate[] _clickActions;

        /// <summary>
        /// Row of _clickActionCooldowns; the table has 10 rows, so only threat levels 1 to 10 index
        /// it.
        /// </summary>
        private int _difficultyLevel;

        private int _maxClickDelay;
        private int _minClickDelay;

        private int[,] _clickActionCooldowns;
        
        private string[] _unitNames;

        public ArtificialIntelligence(EventSystem eventSystem, GameCore gameCore)
        {
            _eventSystem = eventSystem;
            _gameCore = gameCore;

            _aiTeam = _gameCore.Teams[gameCore.EnemyColor];
            _playerTeam = _gameCore.Teams[gameCore.AllyColor];

            _random = new Random();

            _unitNames = new string[]
            {
                "Melter",
                "Devider",
                "Dissolver"
            };

            _clickActions = new TeamActionParameterizedEventDelegate[2];

            _clickActions[UnitRequest] = _eventSystem.RaiseCreateUnitRequested;
            // The lambda adapts the refine request to the parameterized delegate shape by dropping
            // the name argument.
            _clickActions[GraphoniumRequest] = (teamColor, parameter) =>
            {
                _eventSystem.RaiseRefineGraphoniumRequested(teamColor);
            };

            // Column 0 holds the maximum click delay and column 1 the minimum, in ms, and rows get
            // faster going down. For example, row 0 rolls 225 to 999 ms and row 9 rolls 115 to 144
            // ms.
            _clickActionCooldowns = new int[,]
            {
                { 1000, 225},
                { 500, 200},
                { 350, 185},
                { 250, 170},
                { 225, 155},
                { 205, 145},
                { 185, 135},
                { 165, 125},
                { 155, 120},
                { 145, 115},
            };

            // _difficultyLevel is still 0 at this point, so row 0 is used until a battle starts.
            CalculateClickDelay();

            _clickActionCooldown = _random.Next(_minClickDelay, _maxClickDelay);

            _defencePowerUpAction = _eventSystem.RaiseIncreaseDefenceRequested;
            _attackPowerUpAction = _eventSystem.RaiseIncreaseAttackRequested;
            _eraserUltimateAction = _eventSystem.RaiseUltimateRequested;

            _difficultyLevel = 0;

            _aiUpdates = new Action[3];
            _aiUpdates[Rage] = UpdateRage;
            _aiUpdates[Scourge] = UpdateScourge;
            _aiUpdates[Scrooge] = UpdateScrooge;

            // The handler resets the AI at the start of each battle.
            _eventSystem.GameStateChanged += EventSystem_GameStateChanged;

            // Zero makes the first Update pick a behaviour.
            _aiBehaviorDuration = 0;
            _isAIFresh = true;

            _sameAICount = 0;
        }

        /// <summary>
        /// Acts only on entering Battle. It spends spare graphonium, starts Rage for a fresh random
        /// span, clears the repeat count and loads the click delays for the current threat level.
        /// </summary>
        private void EventSystem_GameStateChanged()
        {
            if (_gameCore.State == GameState.Battle)
            {
                SpendFreeGraphonium();

                _aiBehaviorDuration = _random.Next(MinAIBehaviorDuration, MaxAIBehaviorDuration);
                _currentAIUpdate = _aiUpdates[Rage];

                _sameAICount = 0;

                // Threat level 1 maps to row 0.
                _difficultyLevel = _gameCore.CurrentPlayerData.ThreatLevelCurrent - 1;

                CalculateClickDelay();
            }
        }

        /// <summary>
        /// Keeps buying while either full price is affordable. The defence branch buys defence when
        /// attack exceeds 1.5 times defence, otherwise buys attack if it is affordable. The attack
        /// branch mirrors this. For example, with attack 4 and defence 2 the ratio is 2, so defence
        /// is bought first. The loop ends only once Graphonium falls below both prices, so each
        /// raised request has to lower it.
        /// </summary>
        private void SpendFreeGraphonium()
        {
            while ((_aiTeam.Graphonium >= _aiTeam.DefenceFullPrice) || (_aiTeam.Graphonium >= _aiTeam.AttackFullPrice))
            {
                if (_aiTeam.Graphonium >= _aiTeam.DefenceFullPrice)
                {
                    if ((float)_aiTeam.AttackLevel / _aiTeam.DefenceLevel > 1.5f)
                    {
                        _defencePowerUpAction(_aiTeam.OwnColor);
                    }
                    else if (_aiTeam.Graphonium >= _aiTeam.AttackFullPrice)
                    {
                        _attackPowerUpAction(_aiTeam.OwnColor);
                    }
                    else
                    {
                        _defencePowerUpAction(_aiTeam.OwnColor);
                    }
                }

                // Graphonium is read again here because the first branch may already have spent
                // it.
                if (_aiTeam.Graphonium >= _aiTeam.AttackFullPrice)
                {
                    if ((float)_aiTeam.DefenceLevel / _aiTeam.AttackLevel > 1.5f)
                    {
                        _attackPowerUpAction(_aiTeam.OwnColor);
                    }
                    else if (_aiTeam.Graphonium >= _aiTeam.DefenceFullPrice)
                    {
                        _defencePowerUpAction(_aiTeam.OwnColor);
                    }
                    else
                    {
                        _attackPowerUpAction(_aiTeam.OwnColor);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when charges remain, fewer erasers than war lines exist, and the player's
        /// in-line units total at least RefineryProtection. It then fires ultimates until either
        /// limit is hit.
        /// </summary>
        private void SpendUltimateCharges()
        {
            if (_aiTeam.EraserCharges > 0 && _aiTeam.Erasers.Count < GameCore.WarLinesCount)
            {
                var playerUnitsTotal = _playerTeam.InlineUnits.Sum(x => x.Count);

                if (playerUnitsTotal >= _aiTeam.RefineryProtection)
                {
                    while (_aiTeam.EraserCharges > 0 && _aiTeam.Erasers.Count < GameCore.WarLinesCount)
                    {
                        _eraserUltimateAction(_aiTeam.OwnColor);
                    }
                }               
            }
        }

        /// <summary>
        /// Reads the row for _difficultyLevel and clamps it to 100..1000 ms; every table value
        /// already lies inside those bounds.
        /// </summary>
        private void CalculateClickDelay()
        {
            _maxClickDelay = _clickActionCooldowns[_difficultyLevel, 0];
            _minClickDelay = _clickActionCooldowns[_difficultyLevel, 1];

            if (_maxClickDelay > MaxClickDelay)
            {
                _maxClickDelay = MaxClickDelay;
            }
            if (_minClickDelay < MinClickDelay)
            {
                _minClickDelay = MinClickDelay;
            }
        }

        /// <summary>
        /// When the span runs out, this picks a random behaviour and a new span. A rejected pick
        /// zeroes the span and returns without running a behaviour or ticking timers, so the next
        /// frame picks again.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (_aiBehaviorDuration <= 0)
            {
                _previousAIUpdate = _currentAIUpdate;

                _aiBehaviorDuration = _random.Next(MinAIBehaviorDuration, MaxAIBehaviorDuration);

                _currentAIUpdate = _aiUpdates[_random.Next(_aiUpdates.Length)];

                _isAIFresh = true;

                if (_previousAIUpdate == _currentAIUpdate)
                {
                    _sameAICount++;
                }
                else
                {
                    _sameAICount = 0;
                }

                // A repeat is rejected on the fourth Rage in a row (count 3), the third Scourge
                // (count 2) or the second Scrooge (count 1).
                if (_currentAIUpdate == _aiUpdates[Rage] && _sameAICount > 2)
                {
                    _aiBehaviorDuration = 0;
                    return;
                }
                else if (_currentAIUpdate == _aiUpdates[Scourge] && _sameAICount > 1)
                {
                    _aiBehaviorDuration = 0;
                    return;
                }
                else if (_currentAIUpdate == _aiUpdates[Scrooge] && _sameAICount > 0)
                {
                    _aiBehaviorDuration = 0;
                    return;
                }
                                
            }
            
            // The behaviour runs before the timers drop, so a cooldown that crosses zero this
            // frame is acted on in the next one.
            _currentAIUpdate();
            // The whole frame time in milliseconds, so frames of a second or longer keep their
            // whole seconds.
            _clickActionCooldown -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            _aiBehaviorDuration -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// Each click only raises a refine-graphonium request, then fires any usable ultimate
        /// charges; Scrooge never requests units or buys upgrades.
        /// </summary>
        private void UpdateScrooge()
        {
            if (_clickActionCooldown > 0)
            {
                return;
            }

            if (_isAIFresh)
            {
                _isAIFresh = false;
            }

            _clickActions[GraphoniumRequest](_aiTeam.OwnColor, string.Empty);

            _clickActionCooldown = _random.Next(_minClickDelay, _maxClickDelay);

            SpendUltimateCharges();
        }

        /// <summary>
        /// Each click requests a random unit; the first click after a pick first spends spare
        /// graphonium and then requests a Devider.
        /// </summary>
        private void UpdateScourge()
        {
            if (_clickActionCooldown > 0)
            {
                return;
            }

            if (!_isAIFresh)
            {
                _clickActions[UnitRequest](_aiTeam.OwnColor, _unitNames[_random.Next(_unitNames.Length)]);
            }
            else
            {
                SpendFreeGraphonium();

                _clickActions[UnitRequest](_aiTeam.OwnColor, "Devider");
                _isAIFresh = false;
            }

            _clickActionCooldown = _random.Next(_minClickDelay, _maxClickDelay);
        }

        /// <summary>
        /// Each click is a random choice between a unit request and a refine request, using a
        /// random unit name; the first click after a pick requests a Devider. Every click is
        /// followed by spending graphonium and ultimates.
        /// </summary>
        private void UpdateRage()
        {
            if (_clickActionCooldown > 0)
            {
                return;
            }

            if (!_isAIFresh)
            {
                _clickActions[_random.Next(_clickActions.Length)](_aiTeam.OwnColor, _unitNames[_random.Next(_unitNames.Length)]);
            }
            else
            {
                _clickActions[UnitRequest](_aiTeam.OwnColor, "Devider");
                _isAIFresh = false;
            }

            _clickActionCooldown = _random.Next(_minClickDelay, _maxClickDelay);

            SpendFreeGraphonium();
            SpendUltimateCharges();
        }
    }
}
