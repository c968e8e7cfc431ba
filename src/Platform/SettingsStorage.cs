using Newtonsoft.Json;

namespace InfinityWarclicker.Platform
{
  /// <summary>
  /// Keeps its own LocalStorage over the app's personal folder.
  /// </summary>
  public class SettingsStorage
  {
    private const string DroidUserSettings = "DroidUserSettings";
    private LocalStorage _localStorage;
    public const string Platform = "A";

    public SettingsStorage()
    {
      _localStorage = new LocalStorage();
    }
  }
}
