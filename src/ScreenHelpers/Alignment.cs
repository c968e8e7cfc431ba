namespace InfinityWarclicker.ScreenHelpers
{
    /// <summary>
    /// Start is the near edge (left or top), End the far edge; Fill centres or stretches.
    /// </summary>
    public enum Alignment
    {
        Start,
        End,
        Fill
    }
}
