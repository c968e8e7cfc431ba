namespace InfinityWarclicker.GamePlay
{
    /// <summary>
    /// Every end of a battle (victory, defeat or surrender) comes back to PreparingToBattle.
    /// </summary>
    public enum GameState
    {
        PreparingToBattle,
        Battle,
        Victory,
        Defeat
    }
}
