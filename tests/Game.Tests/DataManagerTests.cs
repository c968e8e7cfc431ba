/*
 * Exercises DataManager over a LocalDbContext and a SettingsStorage in a fresh temporary home. It
 * covers the defaults given when nothing is stored, the persistence seen through a second
 * DataManager built by Start, and the order and cap of loaded battle results. TempHome.Use runs
 * before any store is built, so each store opens the new folder.
 */
using System;
using System.Linq;
using InfinityWarclicker.Data;
using InfinityWarclicker.Platform;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// Each test has a home folder of its own; a new DataManager over it is the next start.
    /// </summary>
    public class DataManagerTests
    {
        /// <summary>
        /// Built in the constructor, which xUnit runs anew for every test, so no test shares it.
        /// </summary>
        private readonly DataManager _data;

        public DataManagerTests()
        {
            TempHome.Use();
            _data = Start();
        }

        /// <summary>
        /// Each call builds a new context and a new settings storage, so a later instance sees only
        /// what earlier ones wrote to disk.
        /// </summary>
        private static DataManager Start()
        {
            return new DataManager(new LocalDbContext(), new SettingsStorage());
        }

        [Fact]
        public void NothingStoredGivesANewPlayerAndBothSoundsOn()
        {
            PlayerData player = _data.LoadPlayerData();
            GameSettings settings = _data.LoadGameSettings();

            Assert.Equal(0, player.GlorsTotal + player.ThreatLevelCurrent + player.ThreatLevelMax);
            Assert.Equal(0L, player.TicksTotal);
            Assert.True(settings.MusicEnabled && settings.SoundEffectsEnabled);
            Assert.Empty(_data.LoadOrderedBattleResults());
        }

        [Fact]
        public void ProgressResultsAndSettingsSurviveARestart()
        {
            PlayerData player = _data.LoadPlayerData();
            player.GlorsTotal = 1500;
            player.ThreatLevelMax = 4;
            player.TicksTotal = TimeSpan.FromHours(3).Ticks;
            // PlayerData is saved twice. The second save must update the existing row rather than
            // add one, which the row count below checks alongside the value 1600.
            _data.SavePlayerData(player);
            player.GlorsTotal = 1600;
            _data.SavePlayerData(player);
            _data.SaveBattleResult(new BattleResult { Glors = 800, DifficultyLevel = 3, BattleDuration = 95, GraphoniumRefined = 40, UnitsMobilized = 12, UnitsEliminated = 9, IsWin = true });
            _data.SaveGameSettings(new GameSettings { MusicEnabled = false, SoundEffectsEnabled = true });

            DataManager restarted = Start();

            PlayerData loaded = restarted.LoadPlayerData();
            Assert.Equal(1600, loaded.GlorsTotal);
            Assert.Equal(4, loaded.ThreatLevelMax);
            Assert.Equal(TimeSpan.FromHours(3).Ticks, loaded.TicksTotal);
            // A brand-new LocalDbContext counts the stored player rows directly, without going
            // through DataManager.
            Assert.Equal(1, new LocalDbContext().PlayerData.Count());
            BattleResult result = restarted.LoadOrderedBattleResults().Single();
            Assert.Equal((800, 3, 95, 40, 12, 9, true), (result.Glors, result.DifficultyLevel, result.BattleDuration, result.GraphoniumRefined, result.UnitsMobilized, result.UnitsEliminated, result.IsWin));
            GameSettings settings = restarted.LoadGameSettings();
            Assert.False(settings.MusicEnabled);
            Assert.True(settings.SoundEffectsEnabled);
        }

        [Fact]
        public void ResultsComeHighestGlorsFirstAtMostAHundred()
        {
            // Multiplying by 37 modulo 105 reorders 0..104 with no repeats, since 37 shares no
            // factor with 105. The results are therefore saved out of order.
            foreach (int glors in Enumerable.Range(0, 105).OrderBy(g => (g * 37) % 105))
            {
                _data.SaveBattleResult(new BattleResult { Glors = glors });
            }

            var results = _data.LoadOrderedBattleResults();

            Assert.Equal(100, results.Count);
            // Of the 105 results, only the top 100 come back, highest glors first: 104 down to 5,
            // with 0 to 4 dropped.
            Assert.Equal(Enumerable.Range(5, 100).Reverse(), results.Select(r => r.Glors));
        }
    }
}
