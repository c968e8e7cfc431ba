namespace InfinityWarclicker.Data
{
    /// <summary>
    /// One battle's outcome, stored as JSON in BattleStatistic. BattleDuration is in whole seconds.
    /// </summary>
    public class BattleResult
    {
        public int Glors { get; set; }
        public int DifficultyLevel { get; set; }
        public int BattleDuration { get; set; }
        public int GraphoniumRefined { get; set; }
        public int UnitsMobilized { get; set; }
        public int UnitsEliminated { get; set; }
        public bool IsWin { get; set; }
    }
}
