namespace InfinityWarclicker.GamePlay
{
    /// <summary>
    /// Team derives the enemy colour by negation and the movement direction from the value, so the
    /// two colours are opposite nonzero values.
    /// </summary>
    public enum TeamColor
    {
        Blue = 1,
        Red = -1
    }
}
