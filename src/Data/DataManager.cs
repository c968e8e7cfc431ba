/*
 * Stores player progress and battle records through an Entity Framework context and passes
 * settings straight through to a separate storage object. Each battle result is kept as a JSON
 * string beside a copied Glors column, so the rating query can sort in the database and rebuild
 * whole results afterwards. Every save writes at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InfinityWarclicker.Platform;
using Newtonsoft.Json;

namespace InfinityWarclicker.Data
{
    /// <summary>
    /// Keeps player progress and battle records in the local database and the settings in their
    /// own file.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// The rating shows ten pages of ten rows.
        /// </summary>
        private const int MaxBattleResults = 100;

        private readonly LocalDbContext _dbContext;
        private readonly SettingsStorage _settingsStorage;

        public DataManager(LocalDbContext dbContext, SettingsStorage settingsStorage)
        {
            _dbContext = dbContext;
            _settingsStorage = settingsStorage;
        }

        public PlayerData LoadPlayerData()
        {
            // With no stored row, a new all-zero PlayerData comes back, and nothing is written
            // until it is saved.
            return _dbContext.PlayerData.FirstOrDefault() ?? new PlayerData();
        }

        /// <summary>
        /// A player without a key is added, a stored one updated.
        /// </summary>
        public void SavePlayerData(PlayerData playerData)
        {
            _dbContext.PlayerData.Update(playerData);
            _dbContext.SaveChanges();
        }

        public void SaveBattleResult(BattleResult battleResult)
        {
            // Glors is duplicated out of the JSON only so that queries can order by it.
            _dbContext.BattleStatistics.Add(new BattleStatistic
            {
                Glors = battleResult.Glors,
                BattleResult = JsonConvert.SerializeObject(battleResult),
                Created = DateTime.UtcNow,
                IsSynchronized = false
            });
            _dbContext.SaveChanges();
        }

        public List<BattleResult> LoadOrderedBattleResults()
        {
            // Ordering and Take run in the database, and AsEnumerable moves the rest into memory,
            // so only the strings returned are deserialized; with 150 stored records, the 100 with
            // the highest Glors come back.
            return _dbContext.BattleStatistics
                .OrderByDescending(statistic => statistic.Glors)
                .Take(MaxBattleResults)
                .Select(statistic => statistic.BattleResult)
                .AsEnumerable()
                .Select(json => JsonConvert.DeserializeObject<BattleResult>(json))
                .ToList();
        }

        public GameSettings LoadGameSettings()
        {
            return _settingsStorage.LoadGameSettings();
        }

        public void SaveGameSettings(GameSettings gameSettings)
        {
            _settingsStorage.SaveGameSettings(gameSettings);
        }
    }
}
