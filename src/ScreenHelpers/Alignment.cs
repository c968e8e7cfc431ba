namespace InfinityWarclicker.ScreenHelpers
{
    /// <summary>
    /// Start is the near edge (left or top), End the far edge; Fill centres or stretches. Left is
    /// the name ScreenHelper reads for the near edge.
    /// </summary>
    public enum Alignment
    {
        Start,
        End,
        Fill,
        Left = Start
    }
}
