namespace InfinityWarclicker.Data
{
    /// <summary>
    /// Music and sound effects are both on until the player saves otherwise.
    /// </summary>
    public class GameSettings
    {
        public bool MusicEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
    }
}
