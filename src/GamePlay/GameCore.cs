/*
 * Runs the battle session rules. It listens for click, upgrade, conquer and scene-change events
 * from the EventSystem, turns click streaks and idle time into graphonium or unit amounts, and
 * applies them to the two Team objects it owns. A table from scene name to handler drives the
 * state machine. Entering the battlefield from PreparingToBattle starts a Battle, and the victory
 * and defeat scenes record the outcome. Returning to the main menu settles rewards and saves
 * player data before going back to PreparingToBattle. PrepareForGame must be called before
 * anything that reads CurrentPlayerData, because that field is only loaded there.
 */
using System;
using System.Collections.Generic;
using InfinityWarclicker.Data;
using InfinityWarclicker.Tools;

namespace InfinityWarclicker.GamePlay
{
    public class GameCore
    {
        /// <summary>
        /// ClickStep and ProgressionRatio shape GetMultiplier: the first multiplier tier spans 40
        /// clicks and each later tier is three times longer than the one before.
        /// </summary>
        private const int ClickStep = 40;
        private const int ProgressionRatio = 3;
        /// <summary>
        /// The threat level is kept within 1..10 by PreparePlayerData and SaveCurrentPlayerData.
        /// </summary>
        private const int ThreatLevelBottom = 1;
        private const int ThreatLevelCap = 10;

        public const int WarLinesCount = 15;
        public const int DefenceCost = 25;
        public const int AttackCost = 25;
        /// <summary>
        /// Each threat level adds 250 to the sum that CalculateGlors computes before applying the
        /// win multiplier.
        /// </summary>
        public const int ThreatLevelReward = 250;
        public const string ToBattle = "ToBattle";

        private EventSystem _eventSystem;
        private SceneNavigator _sceneNavigator;
        private DataManager _dataManager;

        /// <summary>
        /// Per-team streaks of consecutive clicks. A refine click resets that team's battlefield
        /// streak and a unit click resets its graphonium streak, so only an unbroken run of one
        /// kind of click climbs the multiplier tiers.
        /// </summary>
        private Dictionary<TeamColor, int> _graphoniumClickCount;
        private Dictionary<TeamColor, int> _battlefieldClickCount;

        /// <summary>
        /// Milliseconds added by IncreaseAccumulations. Each whole second is paid out as one extra
        /// unit on the team's next matching click, and the counter is then zeroed.
        /// </summary>
        private Dictionary<TeamColor, int> _graphoniumAccumulations;
        private Dictionary<TeamColor, int> _unitAccumulations;

        /// <summary>
        /// Maps SceneNavigator scene names to handlers; EventSystem_SceneChanged ignores any scene
        /// name that is not in this table.
        /// </summary>
        private Dictionary<string, Action> _sceneHandlers;

        private PlayerData _currentPlayerData;

        private GameState _state;

        private Dictionary<TeamColor, Team> _teams;

        private TeamColor _allyColor;
        private TeamColor _enemyColor;

        private TimeSpan _battleTime;

        public PlayerData CurrentPlayerData
        {
            get
            {
                return _currentPlayerData;
            }
        }

        public GameState State
        {
            get
            {
                return _state;
            }
        }

        public Dictionary<TeamColor, Team> Teams
        {
            get
            {
                return _teams;
            }
        }

        public TeamColor AllyColor
        {
            get
            {
                return _allyColor;
            }
        }

        public TeamColor EnemyColor
        {
            get
            {
                return _enemyColor;
            }
        }

        /// <summary>
        /// GameCore itself only resets this to zero, when a battle starts or is cancelled. Its
        /// whole seconds feed both the glors formula and the battle record.
        /// </summary>
        public TimeSpan BattleTime
        {
            get
            {
                return _battleTime;
            }
            set
            {
                _battleTime = value;
            }
        }

        public GameCore(DataManager dataManager, EventSystem eventSystem, SceneNavigator sceneNavigator, TeamColor allyColor)
        {
            _dataManager = dataManager;

            _eventSystem = eventSystem;
            // The handlers take the team color from each request, so requests for either color are
            // processed, not only those for the ally.
            _eventSystem.CreateUnitRequested += EventSystem_CreateUnitRequested;
            _eventSystem.RefineGraphoniumRequested += EventSystem_RefineGraphoniumRequested;
            _eventSystem.IncreaseDefenceRequested += EventSystem_IncreaseDefenceRequested;
            _eventSystem.IncreaseAttackRequested += EventSystem_IncreaseAttackRequested;
            _eventSystem.ConquerRequested += EventSystem_ConquerRequested;
            _eventSystem.SceneChanged += EventSystem_SceneChanged;

            _sceneNavigator = sceneNavigator;

            _state = GameState.PreparingToBattle;

            _teams = new Dictionary<TeamColor, Team>();

            // Both teams always exist with WarLinesCount lines. The ally is chosen among them by
            // color, and the enemy color is read from the ally Team rather than passed in.
            _teams[TeamColor.Blue] = new Team(TeamColor.Blue, WarLinesCount);
            _teams[TeamColor.Red] = new Team(TeamColor.Red, WarLinesCount);

            _allyColor = allyColor;
            _enemyColor = _teams[_allyColor].EnemyColor;

            // Every per-team counter starts at zero for both colors, so later indexer lookups by
            // either color cannot miss a key.
            _graphoniumClickCount = new Dictionary<TeamColor, int>();
            _graphoniumClickCount.Add(TeamColor.Blue, 0);
            _graphoniumClickCount.Add(TeamColor.Red, 0);

            _battlefieldClickCount = new Dictionary<TeamColor, int>();
            _battlefieldClickCount.Add(TeamColor.Blue, 0);
            _battlefieldClickCount.Add(TeamColor.Red, 0);

            _graphoniumAccumulations = new Dictionary<TeamColor, int>();
            _graphoniumAccumulations.Add(TeamColor.Blue, 0);
            _graphoniumAccumulations.Add(TeamColor.Red, 0);

            _unitAccumulations = new Dictionary<TeamColor, int>();
            _unitAccumulations.Add(TeamColor.Blue, 0);
            _unitAccumulations.Add(TeamColor.Red, 0);

            _sceneHandlers = new Dictionary<string, Action>();
            _sceneHandlers.Add(SceneNavigator.MainMenu, HandleMainMenu);
            _sceneHandlers.Add(SceneNavigator.Battlefield, HandleBattlefield);
            _sceneHandlers.Add(SceneNavigator.Victory, HandleVictory);
            _sceneHandlers.Add(SceneNavigator.Defeat, HandleDefeat);

            _battleTime = new TimeSpan();
        }

        /// <summary>
        /// Loads and clamps player data first, then clears both teams, and only then announces
        /// PreparingToBattle, so listeners see fresh teams and data.
        /// </summary>
        public void PrepareForGame()
        {
            PreparePlayerData();

            ReinitializeTeams();

            ChangeState(GameState.PreparingToBattle);
        }

        /// <summary>
        /// The state is assigned before the event fires, so handlers that read State get the new
        /// value.
        /// </summary>
        private void ChangeState(GameState gameState)
        {
            _state = gameState;

            _eventSystem.RaiseGameStateChanged();
        }

        /// <summary>
        /// Sums the threat level times 250, whole battle seconds, and the ally team's graphonium,
        /// mobilized and eliminated totals, then doubles the result on a win. Example: threat 2, 90
        /// s, 300 graphonium, 20 mobilized and 10 eliminated give 500+90+300+20+10 = 920, or 1840
        /// for a win.
        /// </summary>
        public int CalculateGlors(bool isWin)
        {
            int victoryMultiplier = isWin ? 2 : 1;

            return (_currentPlayerData.ThreatLevelCurrent * ThreatLevelReward + (int)_battleTime.TotalSeconds + _teams[_allyColor].TotalGraphonium + _teams[_allyColor].TotalUnitsMobilized + _teams[_allyColor].TotalUnitsEliminated) * victoryMultiplier;
        }

        private void RewardPlayerForVictory()
        {
            // The battle record is written before the threat level is raised, so it stores the
            // level the battle was actually fought at.
            int totalGlors = CalculateGlors(true);

            ConfirmBattleResult(totalGlors, true);

            // A win raises the current level by one, up to the cap of 10, and pushes the recorded
            // maximum up with it.
            if (_currentPlayerData.ThreatLevelCurrent < ThreatLevelCap)
            {
                _currentPlayerData.ThreatLevelCurrent++;
            }

            if (_currentPlayerData.ThreatLevelMax < _currentPlayerData.ThreatLevelCurrent)
            {
                _currentPlayerData.ThreatLevelMax = _currentPlayerData.ThreatLevelCurrent;
            }

            _currentPlayerData.GlorsTotal += totalGlors;
            // Only victories add to RefineriesTotal; ChargePlayerForDefeat updates every other
            // total the same way.
            _currentPlayerData.RefineriesTotal++;
            _currentPlayerData.GraphoniumTotal += _teams[_allyColor].TotalGraphonium;
            _currentPlayerData.UnitsMobilizedTotal += _teams[_allyColor].TotalUnitsMobilized;
            _currentPlayerData.UnitsEliminatedTotal += _teams[_allyColor].TotalUnitsEliminated;
            // Adds the battle duration, converted to TimeSpan ticks, to the lifetime time total.
            _currentPlayerData.TicksTotal += TimeSpan.FromSeconds(_battleTime.TotalSeconds).Ticks;

            SaveCurrentPlayerData();
        }

        private void ChargePlayerForDefeat()
        {
            int totalGlors = CalculateGlors(false);

            ConfirmBattleResult(totalGlors, false);

            // A defeat still earns glors at the single rate and adds the battle's stats, but the
            // threat level is left unchanged.
            _currentPlayerData.GlorsTotal += totalGlors;
            _currentPlayerData.GraphoniumTotal += _teams[_allyColor].TotalGraphonium;
            _currentPlayerData.UnitsMobilizedTotal += _teams[_allyColor].TotalUnitsMobilized;
            _currentPlayerData.UnitsEliminatedTotal += _teams[_allyColor].TotalUnitsEliminated;
            _currentPlayerData.TicksTotal += TimeSpan.FromSeconds(_battleTime.TotalSeconds).Ticks;

            SaveCurrentPlayerData();
        }

        /// <summary>
        /// Clamps both levels into 1..10 and lifts the maximum to at least the current level before
        /// persisting, so the threat step methods below can simply add or subtract. Example: a
        /// current level of 10 raised to 11 is saved as 10, and 1 lowered to 0 is saved as 1.
        /// </summary>
        public void SaveCurrentPlayerData()
        {
            if (_currentPlayerData.ThreatLevelMax > ThreatLevelCap)
            {
                _currentPlayerData.ThreatLevelMax = ThreatLevelCap;
            }

            if (_currentPlayerData.ThreatLevelCurrent < ThreatLevelBottom)
            {
                _currentPlayerData.ThreatLevelCurrent = ThreatLevelBottom;
            }

            if (_currentPlayerData.ThreatLevelCurrent > ThreatLevelCap)
            {
                _currentPlayerData.ThreatLevelCurrent = ThreatLevelCap;
            }

            if (_currentPlayerData.ThreatLevelMax < _currentPlayerData.ThreatLevelCurrent)
            {
                _currentPlayerData.ThreatLevelMax = _currentPlayerData.ThreatLevelCurrent;
            }

            _dataManager.SavePlayerData(_currentPlayerData);
        }

        /// <summary>
        /// If the current level moves past the stored maximum, SaveCurrentPlayerData raises the
        /// maximum to match.
        /// </summary>
        public void IncreaseThreatLevel()
        {
            _currentPlayerData.ThreatLevelCurrent++;

            SaveCurrentPlayerData();
        }

        public void DecreaseThreatLevel()
        {
            _currentPlayerData.ThreatLevelCurrent--;

            SaveCurrentPlayerData();
        }

        /// <summary>
        /// Records one battle from the ally team's totals and the current threat level. The victory
        /// and defeat paths call it with CalculateGlors output before any threat level change.
        /// </summary>
        public void ConfirmBattleResult(int totalGlors, bool isWin)
        {
            BattleResult battleResult = new BattleResult
            {
                Glors = totalGlors,
                DifficultyLevel = _currentPlayerData.ThreatLevelCurrent,
                BattleDuration = (int)_battleTime.TotalSeconds,
                GraphoniumRefined = _teams[_allyColor].TotalGraphonium,
                UnitsMobilized = _teams[_allyColor].TotalUnitsMobilized,
                UnitsEliminated = _teams[_allyColor].TotalUnitsEliminated,
                IsWin = isWin
            };

            _dataManager.SaveBattleResult(battleResult);
        }

        /// <summary>
        /// Example: the 41st refine click in a row with 2500 ms accumulated yields
        /// GetMultiplier(41) = 2 plus 2500 / 1000 = 2, so 4 graphonium. The leftover 500 ms is
        /// dropped when the accumulation is zeroed.
        /// </summary>
        private void EventSystem_RefineGraphoniumRequested(TeamColor teamColor)
        {
            // Breaking the unit-click streak here is what makes alternating click types restart at
            // the lowest tier.
            _battlefieldClickCount[teamColor] = 0;

            int clickCount = GetMultiplier(++_graphoniumClickCount[teamColor]);
            clickCount += _graphoniumAccumulations[teamColor] / 1000;
            _graphoniumAccumulations[teamColor] = 0;

            _teams[teamColor].IncreaseGraphonium(clickCount);
            _eventSystem.RaiseRefineGraphoniumConfirmed(teamColor, clickCount);
        }

        /// <summary>
        /// Only computes the amount and confirms it; this method does not create the unit or count
        /// it as mobilized.
        /// </summary>
        private void EventSystem_CreateUnitRequested(TeamColor teamColor, string unitName)
        {
            _graphoniumClickCount[teamColor] = 0;

            int clickCount = GetMultiplier(++_battlefieldClickCount[teamColor]);
            clickCount += _unitAccumulations[teamColor] / 1000;
            _unitAccumulations[teamColor] = 0;

            _eventSystem.RaiseCreateUnitConfirmed(teamColor, unitName, clickCount);
        }

        private void EventSystem_IncreaseDefenceRequested(TeamColor teamColor)
        {
            // The cost grows with the current level: 25 at level 1, 75 at level 3. The upgrade is
            // skipped silently when graphonium is short, and a balance exactly equal to the cost
            // is enough.
            int cost = _teams[teamColor].DefenceLevel * DefenceCost;

            if (_teams[teamColor].Graphonium - cost >= 0)
            {
                _teams[teamColor].IncreaseDefenceBonus(cost);
            }
        }
        
        private void EventSystem_IncreaseAttackRequested(TeamColor teamColor)
        {
            // Same rule as for defence, priced at AttackLevel times AttackCost.
            int cost = _teams[teamColor].AttackLevel * AttackCost;

            if (_teams[teamColor].Graphonium - cost >= 0)
            {
                _teams[teamColor].IncreaseAttackBonus(cost);
            }
        }
        
        /// <summary>
        /// Each request takes one point off the target team's refinery protection, which stops at
        /// zero.
        /// </summary>
        private void EventSystem_ConquerRequested(TeamColor targetTeamColor)
        {
            _teams[targetTeamColor].ConquerRefinery();
        }

        private void EventSystem_SceneChanged(string parameter)
        {
            Action handler;

            if (_sceneHandlers.TryGetValue(parameter, out handler))
            {
                handler.Invoke();
            } 
        }

        /// <summary>
        /// Settles a finished battle once: after either branch the state is PreparingToBattle, so
        /// returning to the menu again does nothing.
        /// </summary>
        private void HandleMainMenu()
        {
            if (_state == GameState.Victory)
            {
                RewardPlayerForVictory();
                ChangeState(GameState.PreparingToBattle);

                return;
            }

            if (_state == GameState.Defeat)
            {
                ChargePlayerForDefeat();
                ChangeState(GameState.PreparingToBattle);

                return;
            }
        }

        /// <summary>
        /// Only entering the battlefield from PreparingToBattle resets the teams and the clock;
        /// entering it while already in Battle leaves the running battle intact.
        /// </summary>
        private void HandleBattlefield()
        {
            if (_state == GameState.PreparingToBattle)
            {
                ReinitializeTeams();

                _battleTime = new TimeSpan();

                ChangeState(GameState.Battle);
            }
        }

        /// <summary>
        /// The victory and defeat scenes set the state whatever it was before; rewards wait until
        /// HandleMainMenu.
        /// </summary>
        private void HandleVictory()
        {
            ChangeState(GameState.Victory);
        }

        private void HandleDefeat()
        {
            ChangeState(GameState.Defeat);
        }

        /// <summary>
        /// Clears units, ultimates, stats and click streaks for both teams and tells listeners that
        /// each team's erasers are finished. Idle accumulations are not touched here; only
        /// ResetAccumulations clears them.
        /// </summary>
        private void ReinitializeTeams()
        {
            _teams[_allyColor].Reinitialize();
            _graphoniumClickCount[_allyColor] = 0;
            _battlefieldClickCount[_allyColor] = 0;
            _eventSystem.RaiseEraserFinished(_allyColor);

            _teams[_enemyColor].Reinitialize();
            _graphoniumClickCount[_enemyColor] = 0;
            _battlefieldClickCount[_enemyColor] = 0;
            _eventSystem.RaiseEraserFinished(_enemyColor);
        }

        /// <summary>
        /// Unlike SaveCurrentPlayerData, this pulls the current level down to the maximum instead
        /// of lifting the maximum. Example: a loaded max of 4 with current 7 becomes current 4.
        /// </summary>
        private void PreparePlayerData()
        {
            _currentPlayerData = _dataManager.LoadPlayerData();

            if (_currentPlayerData.ThreatLevelMax < ThreatLevelBottom)
            {
                _currentPlayerData.ThreatLevelMax = ThreatLevelBottom;
            }

            if (_currentPlayerData.ThreatLevelMax > ThreatLevelCap)
            {
                _currentPlayerData.ThreatLevelMax = ThreatLevelCap;
            }

            if (_currentPlayerData.ThreatLevelCurrent < ThreatLevelBottom)
            {
                _currentPlayerData.ThreatLevelCurrent = ThreatLevelBottom;
            }

            if (_currentPlayerData.ThreatLevelCurrent > ThreatLevelCap)
            {
                _currentPlayerData.ThreatLevelCurrent = ThreatLevelCap;
            }

            if (_currentPlayerData.ThreatLevelCurrent > _currentPlayerData.ThreatLevelMax)
            {
                _currentPlayerData.ThreatLevelCurrent = _currentPlayerData.ThreatLevelMax;
            }
        }

        /// <summary>
        /// Returns how many tiers the click count reaches, where the tiers are 40, 120, 360, ...
        /// clicks long. Example: 1..40 clicks give 1, 41..160 give 2, 161..520 give 3, and zero or
        /// fewer clicks give 0.
        /// </summary>
        private int GetMultiplier(int clicksCount)
        {
            int multiplier = 0;
            int clickStep = ClickStep;

            while (clicksCount > 0)
            {
                clicksCount -= clickStep;
                clickStep *= ProgressionRatio;

                multiplier++;
            }

            return multiplier;
        }

        /// <summary>
        /// Adds the same elapsed time to both counters of both teams.
        /// </summary>
        public void IncreaseAccumulations(int milliseconds)
        {
            _graphoniumAccumulations[TeamColor.Blue] += milliseconds;
            _graphoniumAccumulations[TeamColor.Red] += milliseconds;
            _unitAccumulations[TeamColor.Blue] += milliseconds;
            _unitAccumulations[TeamColor.Red] += milliseconds;
        }

        public void ResetAccumulations()
        {
            _graphoniumAccumulations[TeamColor.Blue] = 0;
            _graphoniumAccumulations[TeamColor.Red] = 0;
            _unitAccumulations[TeamColor.Blue] = 0;
            _unitAccumulations[TeamColor.Red] = 0;
        }
        
        /// <summary>
        /// Does nothing outside Battle. A cancelled battle saves no rewards and no battle record.
        /// </summary>
        public void CancelBattle()
        {
            if (_state == GameState.Battle)
            {
                ReinitializeTeams();

                _battleTime = new TimeSpan();

                ChangeState(GameState.PreparingToBattle);
            }
        }
    }
}
