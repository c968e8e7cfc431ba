/*
 * A central publish-subscribe hub that all game systems share. Each event has a Raise method that
 * calls its subscribers only when at least one is attached, so raising an event with no listeners
 * does nothing. Handlers run synchronously, in the order they subscribed, on the caller's thread.
 * An exception in one handler reaches the raiser and stops later handlers from running. Team
 * actions come in pairs: a request event names a team, and a separate confirmation event adds a
 * count.
 */
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay;

using Microsoft.Xna.Framework;

namespace InfinityWarclicker.Tools
{
    /// <summary>
    /// Shared signatures for team-scoped events: teamColor picks the acting team, amount carries a
    /// count, and parameter carries a name such as a unit name.
    /// </summary>
    public delegate void TeamActionEventDelegate(TeamColor teamColor);
    public delegate void TeamActionsEventDelegate(TeamColor teamColor, int amount);
    public delegate void TeamActionParameterizedEventDelegate(TeamColor teamColor, string parameter);
    public delegate void TeamActionsParameterizedEventDelegate(TeamColor teamColor, string parameter, int amount);

    public class EventSystem
    {
        #region Event and event delegates definition

        public event ScaleChangedEventDelegate ScaleChanged;
        /// <summary>
        /// ScaleChanged carries no data, so subscribers must read the new scale from their own
        /// source.
        /// </summary>
        public delegate void ScaleChangedEventDelegate();
        public void RaiseScaleChanged()
        {
            if (ScaleChanged != null)
            {
                ScaleChanged();
            }
        }

        public event CPSChangedEventDelegate CPSChanged;
        /// <summary>
        /// Reports a value for one team; each team's value arrives as a separate call.
        /// </summary>
        public delegate void CPSChangedEventDelegate(TeamColor teamColor, int value);
        public void RaiseCPSChanged(TeamColor teamColor, int value)
        {
            if (CPSChanged != null)
            {
                CPSChanged(teamColor, value);
            }
        }

        public event TeamActionEventDelegate UltimateRequested;
        public void RaiseUltimateRequested(TeamColor teamColor)
        {
            if (UltimateRequested != null)
            {
                UltimateRequested(teamColor);
            }
        }

        public event TeamActionEventDelegate EraserStarted;
        /// <summary>
        /// EraserStarted and EraserFinished are separate events, so a listener that tracks eraser
        /// state needs both to bracket the effect.
        /// </summary>
        public void RaiseEraserStart(TeamColor teamColor)
        {
            if (EraserStarted != null)
            {
                EraserStarted(teamColor);
            }
        }

        public event TeamActionEventDelegate EraserFinished;
        public void RaiseEraserFinished(TeamColor teamColor)
        {
            if (EraserFinished != null)
            {
                EraserFinished(teamColor);
            }
        }

        public event TeamActionParameterizedEventDelegate CreateUnitRequested;
        /// <summary>
        /// The request carries only the unit name; how many units result is reported later through
        /// CreateUnitsConfirmed.
        /// </summary>
        public void RaiseCreateUnitRequested(TeamColor teamColor, string unitName)
        {
            if (CreateUnitRequested != null)
            {
                CreateUnitRequested(teamColor, unitName);
            }
        }

        public event TeamActionsParameterizedEventDelegate CreateUnitsConfirmed;
        /// <summary>
        /// The method name is singular but it raises the plural CreateUnitsConfirmed event, with
        /// unitAmount added to the requested unit name.
        /// </summary>
        public void RaiseCreateUnitConfirmed(TeamColor teamColor, string unitName, int unitAmount)
        {
            if (CreateUnitsConfirmed != null)
            {
                CreateUnitsConfirmed(teamColor, unitName, unitAmount);
            }
        }

        public event TeamActionEventDelegate RefineGraphoniumRequested;
        public void RaiseRefineGraphoniumRequested(TeamColor teamColor)
        {
            if (RefineGraphoniumRequested != null)
            {
                RefineGraphoniumRequested(teamColor);
            }
        }

        public event TeamActionsEventDelegate RefineGraphoniumConfirmed;
        /// <summary>
        /// This confirmation adds graphoniumAmount to the team-only RefineGraphoniumRequested
        /// request.
        /// </summary>
        public void RaiseRefineGraphoniumConfirmed(TeamColor teamColor, int graphoniumAmount)
        {
            if (RefineGraphoniumConfirmed != null)
            {
                RefineGraphoniumConfirmed(teamColor, graphoniumAmount);
            }
        }

        public event TeamActionEventDelegate IncreaseDefenceRequested;
        public void RaiseIncreaseDefenceRequested(TeamColor teamColor)
        {
            if (IncreaseDefenceRequested != null)
            {
                IncreaseDefenceRequested(teamColor);
            }
        }

        public event TeamActionEventDelegate IncreaseAttackRequested;
        public void RaiseIncreaseAttackRequested(TeamColor teamColor)
        {
            if (IncreaseAttackRequested != null)
            {
                IncreaseAttackRequested(teamColor);
            }
        }

        public event TeamActionEventDelegate ConquerRequested;
        /// <summary>
        /// The argument is the team being conquered, not the team that acts, even though it shares
        /// the team-action signature.
        /// </summary>
        public void RaiseConquerRequested(TeamColor targetTeamColor)
        {
            if (ConquerRequested != null)
            {
                ConquerRequested(targetTeamColor);
            }
        }

        // --------------------
        // SceneNavigator events
        public event SceneChangeRequestedEventDelegate SceneChangeRequested;
        public delegate void SceneChangeRequestedEventDelegate(string parameter);
        /// <summary>
        /// SceneNavigator.Navigate raises this with the target scene name before it records that
        /// scene as current.
        /// </summary>
        public void RaiseSceneChangeRequest(string parameter)
        {
            if (SceneChangeRequested != null)
            {
                SceneChangeRequested(parameter);
            }
        }

        public event SceneChangedEventDelegate SceneChanged;
        public delegate void SceneChangedEventDelegate(string sceneName);
        /// <summary>
        /// This is separate from SceneChangeRequested, so listeners can tell that a switch was
        /// asked for apart from a switch being announced.
        /// </summary>
        public void RaiseSceneChanged(string sceneName)
        {
            if (SceneChanged != null)
            {
                SceneChanged(sceneName);
            }
        }

        // --------------------
        // SoundHandler events
        public event SoundEffectRequestedEventDelegate SoundEffectRequested;
        public delegate void SoundEffectRequestedEventDelegate(string soundEffectName);
        public void RaiseSoundEffectRequest(string soundEffectName)
        {
            if (SoundEffectRequested != null)
            {
                SoundEffectRequested(soundEffectName);
            }
        }

        // --------------------
        // Player status events
        public event GameStateChangedEventDelegate GameStateChanged;
        public delegate void GameStateChangedEventDelegate();
        /// <summary>
        /// Carries no payload; subscribers must query the state themselves.
        /// </summary>
        public void RaiseGameStateChanged()
        {
            if (GameStateChanged != null)
            {
                GameStateChanged();
            }
        }

        // --------------------
        // Settings events
        public event GameSettingsChangedEventDelegate GameSettingsChanged;
        public delegate void GameSettingsChangedEventDelegate(GameSettings gameSettings);
        /// <summary>
        /// Subscribers receive the settings value that was passed in, not a copy made by this hub.
        /// </summary>
        public void RaiseGameSettingsChanged(GameSettings gameSettings)
        {
            if (GameSettingsChanged != null)
            {
                GameSettingsChanged(gameSettings);
            }
        }

        #endregion
    }
}
