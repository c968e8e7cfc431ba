/*
 * Tracks the current scene name plus a single step of history. It asks for scene switches by
 * raising SceneChangeRequest on the shared EventSystem; the switch itself is done by whatever
 * handles that event.
 */
using System;

namespace InfinityWarclicker.Tools
{
    public class SceneNavigator
    {
        /// <summary>
        /// These names are the values meant for Navigate and the scene events.
        /// </summary>
        public const string Battlefield = "Battlefield";
        public const string MainMenu = "MainMenu";
        public const string Victory = "Victory";
        public const string Defeat = "Defeat";
        public const string Rating = "Rating";
        public const string Settings = "Settings";
        public const string Creators = "Creators";

        private EventSystem _eventSystem;

        private string _previousScene;

        private string _currentScene;

        public string CurrentScene
        {
            get { return _currentScene; }
        }

        public SceneNavigator(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
            _previousScene = String.Empty;
            _currentScene = String.Empty;
        }

        public void Navigate(string sceneName)
        {
            // History is overwritten even when sceneName is null or empty. For example, from
            // "MainMenu", Navigate("") sets previous to "MainMenu" while current stays "MainMenu".
            _previousScene = _currentScene;
            if (!String.IsNullOrEmpty(sceneName))
            {
                // The event is raised before _currentScene changes, so handlers that read
                // CurrentScene still see the scene being left.
                _eventSystem.RaiseSceneChangeRequest(sceneName);
                _currentScene = sceneName;
            }
        }

        public void NavigateBack()
        {
            if (!String.IsNullOrWhiteSpace(_previousScene))
            {
                // Navigate stores the scene being left as previous, and the next line clears it,
                // so only one step back is possible. Calling NavigateBack twice does not bounce
                // between two scenes.
                Navigate(_previousScene);
                _previousScene = String.Empty;
            }
        }
    }
}
