/*
 * Plays background music and short sound effects in response to event-system requests, gated by
 * the current game settings. LoadContent must run before these events are handled: it loads the
 * sounds, builds the name-to-player table and the looping eraser sounds for each team, and reads
 * the settings that the handlers check. Update keeps the music going whenever the player stops,
 * records the frame time used to throttle repeated effects, and resumes eraser loops on the
 * battlefield. Elsewhere, the scene handler pauses those loops, and EraserFinished stops a team's
 * loop once its last eraser is gone.
 */
using System;
using System.Collections.Generic;

using InfinityWarclicker.Data;
using InfinityWarclicker.Tools;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace InfinityWarclicker.GamePlay.Managers
{
    public class SoundManager : IGameManager
    {
        public const string LightningEffect = "LightningEffect";
        public const string TeleportationEffect = "TeleportationEffect";
        public const string ButtonEffect = "ButtonEffect";
        public const string MeltingEffect = "MeltingEffect";
        public const string PlasmaxeEffect = "PlasmaxeEffect";
        public const string ThermiteLaunchEffect = "ThermiteLaunchEffect";
        public const string ThermiteBlastEffect = "ThermiteBlastEffect";
        private EventSystem _eventSystem;
        private DataManager _dataManager;
        private GameSettings _gameSettings;
        private SceneNavigator _sceneNavigator;
        private GameCore _gameCore;
        private Song[] _backgroundMusic;
        /// <summary>
        /// Index of the song last started. Update advances it and wraps it to 0 past the end of the
        /// array.
        /// </summary>
        private int _currentSoundtrackIndex;
        /// <summary>
        /// Maps an effect name to a closure that plays its loaded sound at a fixed volume. The
        /// request handler ignores names that are not in this table.
        /// </summary>
        private Dictionary<string, Action> _soundPlays;
        private Dictionary<TeamColor, SoundEffectInstance> _eraserLoops;
        /// <summary>
        /// The total game time at which each effect last played, used to play an effect at most
        /// once per frame.
        /// </summary>
        private Dictionary<string, TimeSpan> _effectLastPlayTimes;
        private GameTime _currentGameTime;

        public SoundManager(
            DataManager dataManager,
            EventSystem eventSystem,
            SceneNavigator sceneNavigator,
            GameCore gameCore)
        {
            _dataManager = dataManager;
            _eventSystem = eventSystem;
            _sceneNavigator = sceneNavigator;
            _gameCore = gameCore;
            _backgroundMusic = new Song[1];
            _soundPlays = new Dictionary<string, Action>();
            _eraserLoops = new Dictionary<TeamColor, SoundEffectInstance>();

            _eventSystem.SoundEffectRequested += EventSystem_SoundEffectRequested;
            _eventSystem.EraserStarted += EventSystem_EraserStarted;
            _eventSystem.EraserFinished += EventSystem_EraserFinished;
            _eventSystem.SceneChanged += EventSystem_SceneChanged;
            _eventSystem.GameSettingsChanged += EventSystem_GameSettingsChanged;
        }
        
        public void LoadContent(ContentManager content)
        {
            MediaPlayer.Volume = 0.8f;

            _backgroundMusic[0] = content.Load<Song>("Sounds/HellMarch");
            // Starting at the last index makes the first advance in Update wrap to 0, so the first
            // song played is the first in the array. With one song, the index goes from 0 to 1 and
            // wraps back to 0.
            _currentSoundtrackIndex = (_backgroundMusic.Length - 1);

            var lightningEffect = content.Load<SoundEffect>("Sounds/Lightning");
            _soundPlays.Add(LightningEffect, () => { PlayEffect(LightningEffect, lightningEffect, 0.5f); });
            
            var teleportationEffect = content.Load<SoundEffect>("Sounds/Teleportation");
            _soundPlays.Add(TeleportationEffect, () => { PlayEffect(TeleportationEffect, teleportationEffect, 0.5f); });

            var buttonEffect = content.Load<SoundEffect>("Sounds/Button");
            _soundPlays.Add(ButtonEffect, () => { PlayEffect(ButtonEffect, buttonEffect, 0.8f); });
            
            var meltingEffect = content.Load<SoundEffect>("Sounds/Melting");
            _soundPlays.Add(MeltingEffect, () => { PlayEffect(MeltingEffect, meltingEffect, 0.4f); });
            
            var plasmaxeEffect = content.Load<SoundEffect>("Sounds/Plasmaxe");
            _soundPlays.Add(PlasmaxeEffect, () => { PlayEffect(PlasmaxeEffect, plasmaxeEffect, 0.1f); });
            
            var thermiteLaunchEffect = content.Load<SoundEffect>("Sounds/ThermiteLaunch");
            _soundPlays.Add(ThermiteLaunchEffect, () => { PlayEffect(ThermiteLaunchEffect, thermiteLaunchEffect, 0.2f); });
            
            var thermiteBlastEffect = content.Load<SoundEffect>("Sounds/ThermiteBlast");
            _soundPlays.Add(ThermiteBlastEffect, () => { PlayEffect(ThermiteBlastEffect, thermiteBlastEffect, 0.3f); });

            // Built after every effect is registered, so each name gets an entry. PlayEffect
            // indexes this table directly, and a name without an entry would throw.
            _effectLastPlayTimes = new Dictionary<string, TimeSpan>();
            foreach (var soundPlayKey in _soundPlays.Keys)
            {
                _effectLastPlayTimes.Add(soundPlayKey, default);
            }

            // One sound with two instances, so each team's loop can be played, paused and stopped
            // on its own.
            var eraserSoundEffect = content.Load<SoundEffect>("Sounds/Eraser");
            _eraserLoops[TeamColor.Blue] = eraserSoundEffect.CreateInstance();
            _eraserLoops[TeamColor.Blue].IsLooped = true;
            _eraserLoops[TeamColor.Blue].Volume = 0.5f;
            _eraserLoops[TeamColor.Red] = eraserSoundEffect.CreateInstance();
            _eraserLoops[TeamColor.Red].IsLooped = true;
            _eraserLoops[TeamColor.Red].Volume = 0.5f;

            _gameSettings = _dataManager.LoadGameSettings();
        }

        public void Update(GameTime gameTime)
        {
            _currentGameTime = gameTime;
            // A stopped player means the last song ended, or a failed play or a settings change
            // stopped it. While music is enabled, the next song in the cycle starts.
            if (_gameSettings.MusicEnabled && MediaPlayer.State == MediaState.Stopped)
            {
                _currentSoundtrackIndex++;
                if (_currentSoundtrackIndex >= _backgroundMusic.Length)
                {
                    _currentSoundtrackIndex = 0;
                }
                try
                {
                    MediaPlayer.Play(_backgroundMusic[_currentSoundtrackIndex]);
                }
                catch (InstancePlayLimitException)
                {
                    MediaPlayer.Stop();
                }
            }

            if (_sceneNavigator.CurrentScene == SceneNavigator.Battlefield)
            {
                foreach (var eraserLoop in _eraserLoops)
                {
                    var ultimateEraser = eraserLoop.Value;
                    // Eraser loops paused by leaving the battlefield, or never started because
                    // effects were off or play failed (Pause leaves a stopped instance stopped),
                    // resume here while the team has an eraser and effects are enabled.
                    if (ultimateEraser.State != SoundState.Playing && _gameCore.Teams[eraserLoop.Key].Erasers.Count > 0 && _gameSettings.SoundEffectsEnabled)
                    {
                        try
                        {
                            ultimateEraser.Play();
                        }
                        catch (InstancePlayLimitException)
                        {
                            // A failed resume leaves the instance paused, so the next battlefield
                            // Update tries again.
                            ultimateEraser.Pause();
                        }
                    }
                }
            }
        }
        private void EventSystem_SceneChanged(string sceneName)
        {
            // Loops are paused rather than stopped, so they stay non-playing and Update resumes
            // them on return to the battlefield while the team still has an eraser.
            if (sceneName != SceneNavigator.Battlefield)
            {
                foreach (var ultimateEraser in _eraserLoops.Values)
                {
                    if (ultimateEraser.State == SoundState.Playing)
                    {
                        ultimateEraser.Pause();
                    }
                }
            }
        }
        private void EventSystem_SoundEffectRequested(string soundEffectName)
        {
            // With effects off, requests are dropped, not queued.
            if (_gameSettings.SoundEffectsEnabled)
            {
                Action effect;
                if (_soundPlays.TryGetValue(soundEffectName, out effect))
                {
                    effect();
                }
            }
        }
        private void EventSystem_EraserStarted(TeamColor teamColor)
        {
            if (_gameSettings.SoundEffectsEnabled)
            {
                try
                {
                    _eraserLoops[teamColor].Play();
                }
                catch (InstancePlayLimitException)
                {
                    // If play fails, the battlefield update retries it while the team still has
                    // an eraser.
                    _eraserLoops[teamColor].Pause();
                }
            }
            else
            {
                // With effects off, the loop is paused rather than played; Update starts it once
                // effects are enabled while the team still has an eraser.
                _eraserLoops[teamColor].Pause();
            }
        }
        private void EventSystem_EraserFinished(TeamColor teamColor)
        {
            // Stopping only when the team has no eraser left keeps the team's one shared loop
            // running while other erasers remain.
            if(_gameCore.Teams[teamColor].Erasers.Count == 0)
            {
                _eraserLoops[teamColor].Stop();
            }
        }
        private void EventSystem_GameSettingsChanged(GameSettings gameSettings)
        {
            _gameSettings = gameSettings;
            // Enabling music stops and replays the current song, so it restarts from the beginning
            // even if it was already playing.
            if (_gameSettings.MusicEnabled)
            {
                MediaPlayer.Stop();
                try
                {
                    MediaPlayer.Play(_backgroundMusic[_currentSoundtrackIndex]);
                }
                catch (InstancePlayLimitException)
                {
                    MediaPlayer.Stop();
                }
            }
            else
            {
                MediaPlayer.Stop();
            }
        }

        private void PlayEffect(
            string effectName,
            SoundEffect soundEffect,
            float volume = 1.0F,
            float pitch = 0.0F,
            float pan = 0.0F)
        {
            // Compares against this frame's total game time, which Update records. Two requests
            // for the same effect in one frame therefore produce one sound.
            if (_effectLastPlayTimes[effectName] != _currentGameTime.TotalGameTime)
            {
                // The time is recorded before playing, so a play that throws still counts as this
                // frame's play.
                _effectLastPlayTimes[effectName] = _currentGameTime.TotalGameTime;
                // Reaching the sound instance limit throws. The exception is caught, and the
                // effect is skipped for this request.
                try
                {
                    soundEffect.Play(volume, pitch, pan);
                }
                catch (InstancePlayLimitException)
                {

                }
            }
        }
    }
}
