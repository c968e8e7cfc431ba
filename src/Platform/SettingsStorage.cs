/*
 * Keeps the game settings as JSON in one local file, read and written through LocalStorage.
 */
using Newtonsoft.Json;
using InfinityWarclicker.Data;

namespace InfinityWarclicker.Platform
{
  public class SettingsStorage
  {
    private const string DroidUserSettings = "DroidUserSettings";
    private LocalStorage _localStorage;
    public const string Platform = "A";

    public SettingsStorage()
    {
      _localStorage = new LocalStorage();
    }

    /// <summary>
    /// A missing or empty file gives the default settings.
    /// </summary>
    public GameSettings LoadGameSettings()
    {
      string json = _localStorage.LoadFromFile(DroidUserSettings);

      // LoadFromFile creates a missing file, so it yields empty text; Json.NET returns null for
      // that, and ?? replaces null with defaults.
      return JsonConvert.DeserializeObject<GameSettings>(json) ?? new GameSettings();
    }

    public void SaveGameSettings(GameSettings gameSettings)
    {
      // The file is truncated and rewritten in full on every save.
      _localStorage.SaveToFile(DroidUserSettings, JsonConvert.SerializeObject(gameSettings));
    }
  }
}
