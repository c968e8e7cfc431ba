/*
 * Drives GameCore only through EventSystem requests and scene-change events, much as the running
 * game does, and reads back teams, player data and stored results. The tests cover the click
 * multiplier, idle bonuses, boost prices, the glors credited after a win or a defeat, threat-level
 * bounds, cancelling a battle, and one AI purchase. The confirmed amounts are recorded in order,
 * so single clicks can be checked by index.
 */
using System.Collections.Generic;
using System.Linq;
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.GamePlay.AI;
using InfinityWarclicker.Platform;
using InfinityWarclicker.Tools;
using Microsoft.Xna.Framework;
using System;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// GameCore's rules, joined to the events and data layer as MainGame joins them, over a new
    /// home folder each.
    /// </summary>
    public class GameCoreTests
    {
        private readonly EventSystem _events = new EventSystem();
        private readonly DataManager _data;
        private readonly GameCore _core;
        /// <summary>
        /// Amounts from RefineGraphoniumConfirmed and CreateUnitsConfirmed, kept in the order
        /// raised, for either color.
        /// </summary>
        private readonly List<int> _refined = new List<int>();
        private readonly List<int> _mobilized = new List<int>();

        public GameCoreTests()
        {
            TempHome.Use();
            _data = new DataManager(new LocalDbContext(), new SettingsStorage());
            _core = new GameCore(_data, _events, new SceneNavigator(_events), TeamColor.Blue);
            // PrepareForGame loads the stored player data into CurrentPlayerData. The threat test
            // calls it again to reload after a save.
            _core.PrepareForGame();
            _events.RefineGraphoniumConfirmed += (color, amount) => _refined.Add(amount);
            _events.CreateUnitsConfirmed += (color, unit, amount) => _mobilized.Add(amount);
        }

        private Team Blue => _core.Teams[TeamColor.Blue];

        private void Refine(int times)
        {
            for (int i = 0; i < times; i++) _events.RaiseRefineGraphoniumRequested(TeamColor.Blue);
        }

        [Fact]
        public void ClickMultiplierGrowsAtFortyThenOneHundredSixtyClicksAndAUnitTapBreaksTheStreak()
        {
            // Of 161 clicks in a row, indices 0 to 39 pay 1, indices 40 to 159 pay 2, and the
            // 161st pays 3. The multiplier therefore steps up after 40 and after 160 consecutive
            // clicks.
            Refine(161);

            Assert.Equal(1, _refined[0]);
            Assert.Equal(1, _refined[39]);
            Assert.Equal(2, _refined[40]);
            Assert.Equal(2, _refined[159]);
            Assert.Equal(3, _refined[160]);

            // A unit request between clicks breaks the streak, so the following refine pays 1
            // again.
            _events.RaiseCreateUnitRequested(TeamColor.Blue, "Melter");
            Refine(1);
            Assert.Equal(1, _mobilized.Single());
            Assert.Equal(1, _refined.Last());
        }

        [Fact]
        public void IdleBonusPaysWholeSecondsFromEachActionsOwnAccumulation()
        {
            // Each action gets 2500 ms of accumulation. The first refine pays 1 + 2 whole seconds
            // = 3, and the second pays 1 because its accumulation was drawn. The Devider request
            // draws on its own 2500 ms and mobilizes 1 + 2 = 3.
            _core.IncreaseAccumulations(2500);

            Refine(2);
            _events.RaiseCreateUnitRequested(TeamColor.Blue, "Devider");

            Assert.Equal(new[] { 3, 1 }, _refined);
            Assert.Equal(3, _mobilized.Single());
            // Graphonium holds just the two refines, 3 + 1.
            Assert.Equal(4, Blue.Graphonium);
        }

        [Fact]
        public void BoostPriceGrowsWithTheLevelAndAnUnaffordableBoostIsRefused()
        {
            // 74 buys one boost at the level-1 price of 25 (74 → 49). The level-2 defence price is
            // above 49, so the second defence request is refused. Attack repeats this from 49 down
            // to 24, its second request also being refused.
            Blue.IncreaseGraphonium(74);

            _events.RaiseIncreaseDefenceRequested(TeamColor.Blue);
            _events.RaiseIncreaseDefenceRequested(TeamColor.Blue);
            Assert.Equal(2, Blue.DefenceLevel);
            Assert.Equal(49, Blue.Graphonium);

            _events.RaiseIncreaseAttackRequested(TeamColor.Blue);
            _events.RaiseIncreaseAttackRequested(TeamColor.Blue);
            Assert.Equal(2, Blue.AttackLevel);
            Assert.Equal(24, Blue.Graphonium);
        }

        [Fact]
        public void VictoryRewardsDoubleAndRaisesTheThreatOnceAndDefeatChargesSingle()
        {
            PlayerData player = _core.CurrentPlayerData;
            // Changing the scene to Battlefield starts a battle. The later scene changes settle
            // it.
            _events.RaiseSceneChanged("Battlefield");
            Refine(10);
            // With 30 s of battle and ten refines, the win total is (250 + 30 + 10) × 2 = 580.
            _core.BattleTime = TimeSpan.FromSeconds(30);
            int victoryGlors = _core.CalculateGlors(true);
            _events.RaiseSceneChanged("Victory");
            // MainMenu is reached twice, but the battle is credited once: the threat level rises
            // only to 2 and RefineriesTotal only to 1.
            _events.RaiseSceneChanged("MainMenu");
            _events.RaiseSceneChanged("MainMenu");

            Assert.Equal((250 + 30 + 10) * 2, victoryGlors);
            Assert.Equal(victoryGlors, player.GlorsTotal);
            Assert.Equal(2, player.ThreatLevelCurrent);
            Assert.Equal(1, player.RefineriesTotal);

            _events.RaiseSceneChanged("Battlefield");
            _events.RaiseSceneChanged("Defeat");
            // The defeat, fought at threat level 2, pays 2 × 250 = 500 without doubling, and the
            // threat level stays at 2.
            int defeatGlors = _core.CalculateGlors(false);
            _events.RaiseSceneChanged("MainMenu");

            Assert.Equal(2 * 250, defeatGlors);
            Assert.Equal(victoryGlors + defeatGlors, player.GlorsTotal);
            Assert.Equal(2, player.ThreatLevelCurrent);
            Assert.Equal(1, player.RefineriesTotal);
            // Results come highest glors first, so the 580 win is listed before the 500 defeat.
            Assert.Equal(new[] { true, false }, _data.LoadOrderedBattleResults().Select(r => r.IsWin));
        }

        [Fact]
        public void ThreatLevelIsClampedOnSaveAndLimitedByTheBestLevelOnLoad()
        {
            // 10 is the upper bound and 1 the lower. An increase attempted at 10 still records 10
            // as ThreatLevelMax.
            _core.CurrentPlayerData.ThreatLevelCurrent = 10;
            _core.IncreaseThreatLevel();
            Assert.Equal(10, _core.CurrentPlayerData.ThreatLevelCurrent);
            Assert.Equal(10, _core.CurrentPlayerData.ThreatLevelMax);

            _core.CurrentPlayerData.ThreatLevelCurrent = 1;
            _core.DecreaseThreatLevel();
            Assert.Equal(1, _core.CurrentPlayerData.ThreatLevelCurrent);

            // A saved current level of 7 with a best level of 3 is reloaded by PrepareForGame as
            // 3, the best level.
            _core.CurrentPlayerData.ThreatLevelCurrent = 7;
            _core.CurrentPlayerData.ThreatLevelMax = 3;
            _data.SavePlayerData(_core.CurrentPlayerData);
            _core.PrepareForGame();
            Assert.Equal(3, _core.CurrentPlayerData.ThreatLevelCurrent);
        }

        [Fact]
        public void CancelBattleDiscardsARunningBattleOnlyAndSavesNoResult()
        {
            // Outside a battle, CancelBattle changes nothing, so five refines keep 5 graphonium.
            Refine(5);
            _core.CancelBattle();
            Assert.Equal(5, Blue.Graphonium);

            // Once a battle runs, cancelling returns to PreparingToBattle, empties Blue's
            // graphonium and stores no result.
            _events.RaiseSceneChanged("Battlefield");
            Refine(5);
            _core.CancelBattle();

            Assert.Equal(GameState.PreparingToBattle, _core.State);
            Assert.Equal(0, Blue.Graphonium);
            Assert.Empty(_data.LoadOrderedBattleResults());
        }

        [Fact]
        public void AiBuysAttackWhenOnlyAttackIsAffordable()
        {
            var ai = new ArtificialIntelligence(_events, _core);
            Team red = _core.Teams[TeamColor.Red];
            _events.RaiseSceneChanged("Battlefield");
            // IncreaseDefenceBonus(0) leaves Red at defence level 2, as the last assert shows, and
            // the next defence level costs more than 30 while attack costs 25. With 30 graphonium,
            // attack is therefore the only purchase. The two 999 ms updates give the AI 1998 ms of
            // game time.
            red.IncreaseDefenceBonus(0);
            red.IncreaseGraphonium(30);

            ai.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(999)));
            ai.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(999)));

            Assert.Equal(2, red.AttackLevel);
            Assert.Equal(2, red.DefenceLevel);
        }
    }
}
