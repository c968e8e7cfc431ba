using InfinityWarclicker.Platform;
using Microsoft.EntityFrameworkCore;

namespace InfinityWarclicker.Data
{
    /// <summary>
    /// The SQLite file that LocalStorage names; its tables are created on first use.
    /// </summary>
    public class LocalDbContext : DbContext
    {
        private readonly string _dbPath;

        public DbSet<PlayerData> PlayerData { get; set; }
        public DbSet<BattleStatistic> BattleStatistics { get; set; }

        public LocalDbContext()
        {
            _dbPath = new LocalStorage().LocalDbName;

            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=" + _dbPath);
        }
    }
}
