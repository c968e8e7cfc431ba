/*
 * Holds one battle record: an ID, a Glors count, a result string, a creation time and a
 * synchronization flag.
 */
using System;

namespace InfinityWarclicker.Data
{
    public class BattleStatistic
    {
        public int ID { get; set; }
        public int Glors { get; set; }
        public string BattleResult { get; set; }
        public DateTime Created { get; set; }
        public bool IsSynchronized { get; set; }
    }
}
