/*
 * Counts each team's unit-creation and graphonium-refine requests, and about once a second reports
 * each team's count through the event system before starting a fresh window. The event handlers do
 * the counting. Update adds up frame time and, at the end of each window, either reports the
 * counts or discards them, depending on the last scene name received. Until the first SceneChanged
 * arrives, the scene is null, so the counts are discarded.
 */
using System.Collections.Generic;

using InfinityWarclicker.Data;
using InfinityWarclicker.Tools;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace InfinityWarclicker.GamePlay.Managers
{
    public class MetricsManager : IGameManager
    {
        public const int MsInSec = 1000;
        private readonly EventSystem _eventSystem;
        private DataManager _dataManager;
        private GameCore _gameCore;
        private int _ms;
        private string _currentScene;
        private readonly Dictionary<TeamColor, int> _clickCountPerSecond;

        public MetricsManager(
            EventSystem eventSystem,
            DataManager dataManager,
            GameCore gameCore)
        {
            _eventSystem = eventSystem;
            _dataManager = dataManager;
            _gameCore = gameCore;
            _ms = 0;

            // Both teams are seeded at zero because the handlers increment with ++, which needs
            // the key to exist already.
            _clickCountPerSecond = new Dictionary<TeamColor, int>();
            _clickCountPerSecond[TeamColor.Blue] = 0;
            _clickCountPerSecond[TeamColor.Red] = 0;

            _eventSystem.SceneChanged += EventSystem_SceneChanged;
            _eventSystem.CreateUnitRequested += EventSystem_CreateUnitRequested;
            _eventSystem.RefineGraphoniumRequested += EventSystem_RefineGraphoniumRequested;
        }

        private void EventSystem_SceneChanged(string sceneName)
        {
            _currentScene = sceneName;
        }
        private void EventSystem_CreateUnitRequested(TeamColor teamColor, string unitName)
        {
            _clickCountPerSecond[teamColor]++;
        }
        private void EventSystem_RefineGraphoniumRequested(TeamColor teamColor)
        {
            _clickCountPerSecond[teamColor]++;
        }

        public void LoadContent(ContentManager content)
        {
            
        }
        public void Update(GameTime gameTime)
        {
            _ms += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            // The check is strictly greater, and any overflow is dropped. With 16 ms frames, 63
            // frames give 1008 ms, so the window closes at 1008 ms and the extra 8 ms are not
            // carried into the next one.
            if(_ms > MsInSec)
            {
                _ms = 0;
                // Outside the battlefield the counters are cleared without a report, so the first
                // battlefield report counts only its own window.
                if (_currentScene != SceneNavigator.Battlefield)
                {
                    _clickCountPerSecond[TeamColor.Blue] = 0;
                    _clickCountPerSecond[TeamColor.Red] = 0;
                    return;
                }
                // Blue is reported before Red, and both counters are zeroed only after both
                // reports have been raised.
                _eventSystem.RaiseCPSChanged(TeamColor.Blue, _clickCountPerSecond[TeamColor.Blue]);
                _eventSystem.RaiseCPSChanged(TeamColor.Red, _clickCountPerSecond[TeamColor.Red]);
                _clickCountPerSecond[TeamColor.Blue] = 0;
                _clickCountPerSecond[TeamColor.Red] = 0;
            }
        }
    }
}
