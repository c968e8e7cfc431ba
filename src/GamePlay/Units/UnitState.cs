namespace InfinityWarclicker.GamePlay.Units
{
    /// <summary>
    /// Idle is not the default value: a new animator switches to Idle only when the state differs.
    /// </summary>
    public enum UnitState
    {
        Idle = 1,
        Move,
        Attack,
        Teleport,
        Eliminate
    }
}
