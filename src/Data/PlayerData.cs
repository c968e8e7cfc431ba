namespace InfinityWarclicker.Data
{
    /// <summary>
    /// The player's lifetime progress, one stored row. A new player is all zero; GameCore clamps
    /// the threat levels into 1..10 on load.
    /// </summary>
    public class PlayerData
    {
        public int ID { get; set; }
        public int ThreatLevelCurrent { get; set; }
        public int ThreatLevelMax { get; set; }
        public int GlorsTotal { get; set; }
        public int RefineriesTotal { get; set; }
        public int GraphoniumTotal { get; set; }
        public int UnitsMobilizedTotal { get; set; }
        public int UnitsEliminatedTotal { get; set; }
        public long TicksTotal { get; set; }
    }
}
