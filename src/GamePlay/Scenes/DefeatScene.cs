/*
 * Shows the summary screen after a lost battle. When the navigator switches to the defeat scene,
 * the scene change handler fills the value labels with statistics from the game core and the
 * player's team and sets the glors target and per-millisecond step. Update then counts the visible
 * total up from zero over CountTime milliseconds and plugs in the retreat button once that time
 * has passed. The retreat button leads to the main menu. Any other scene change resets the timer,
 * the counter and the interactive flag and plugs the button out, so each visit starts afresh.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using System;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class DefeatScene : AbstractUI, IScene
    {
        /// <summary>
        /// This value in milliseconds sets both the length of the count-up and the wait before the
        /// retreat button is plugged in, and the step is the total divided by it.
        /// </summary>
        private const float CountTime = 2000.0f;

        private GameCore _gameCore;
        private Team _playerTeam;

        private UIButton _retreatButton;

        private UILabel _battleDurationValue;
        private UILabel _graphoniumRefinedValue;
        private UILabel _unitsMobilizedValue;
        private UILabel _eliminatedUnitsValue;
        private UILabel _rewardForPerseveranceValue;
        private UILabel _threatLevelBonusValue;
        private UILabel _glorsTotalValue;

        private TimeSpan _time;
        private bool _isInteractive;

        private float _totalGlorsComputed;
        private float _totalGlorsVisible;
        private float _glorsStep;

        public DefeatScene(SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, GameCore gameCore, Localizer localizer, CommonContentManager commonContent)
            : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
        {
            _gameCore = gameCore;
            // The player's team is looked up only here, by the ally color, and the same object is
            // read on every later visit.
            _playerTeam = _gameCore.Teams[_gameCore.AllyColor];

            _time = new TimeSpan();
            _isInteractive = false;

            _totalGlorsVisible = 0.0f;
            _totalGlorsComputed = 0.0f;

            // The scene subscribes in the constructor so that it hears every scene change,
            // including changes that lead away from it, which is where its state is reset.
            CurrentEventSystem.SceneChanged += EventSystem_SceneChanged;
        }

        public override void CreateContent(ContentManager content)
        {
            BindElement(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            // The title's layer is raised by a tiny amount so that it does not share the
            // background image's layer value.
            BindElement(RootPanel, new UIImage(content.Load<Texture2D>("Sprites\\UIElements\\Images\\DefeatTitle"), TitlePosition, Alignment.Fill, Alignment.Start)).Layer += 1.0E-6f;
            // The button starts hidden and disabled, and Update plugs it in only after CountTime
            // has elapsed.
            _retreatButton = BindActiveElement(RootPanel, new UIButton(Retreat, CommonContent.LongButtonSheet, BackButtonPosition, new Point(256, 64), Alignment.Fill, Alignment.End));
            _retreatButton.Hide();
            _retreatButton.Disable();

            BindElement(_retreatButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionRetreat"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));

            // Each statistic row pairs a Start-aligned caption with an End-aligned value label at
            // the same offset. The values start empty and are filled in by the scene change
            // handler.
            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelBattleDuration"), Color.White, new Point(250, 180), Alignment.Start, Alignment.Start));
            _battleDurationValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 180), Alignment.End, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelGraphoniumRefined"), Color.White, new Point(250, 220), Alignment.Start, Alignment.Start));
            _graphoniumRefinedValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 220), Alignment.End, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelUnitsMobilized"), Color.White, new Point(250, 260), Alignment.Start, Alignment.Start));
            _unitsMobilizedValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 260), Alignment.End, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelUnitsEliminated"), Color.White, new Point(250, 300), Alignment.Start, Alignment.Start));
            _eliminatedUnitsValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 300), Alignment.End, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelThreatLevelBonus"), Color.White, new Point(250, 340), Alignment.Start, Alignment.Start));
            _threatLevelBonusValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 340), Alignment.End, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelRewardForPerseverance"), Color.White, new Point(250, 380), Alignment.Start, Alignment.Start));
            _rewardForPerseveranceValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 380), Alignment.End, Alignment.Start));
            // This row of underscores, placed just under the last statistic, works as a separator
            // line above the total.
            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, "__________________________________________", Color.White, new Point(250, 390), Alignment.Fill, Alignment.Start));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelGlorsTotal"), Color.White, new Point(250, 460), Alignment.Start, Alignment.Start));
            _glorsTotalValue = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(250, 460), Alignment.End, Alignment.Start));
        }

        private void EventSystem_SceneChanged(String sceneName)
        {
            if (sceneName == SceneNavigator.Defeat)
            {
                _time = new TimeSpan();
                // This total is the target the counter climbs to. For example, a total of 500
                // gives a step of 0.25 per millisecond, so a 16 ms frame adds 4.
                _totalGlorsComputed = _gameCore.CalculateGlors(false);
                _glorsStep = _totalGlorsComputed / CountTime;

                // The threat bonus is the current threat level times the per-level reward. For
                // example, level 3 with a reward of 10 shows 30.
                var threatLevelBonus = _gameCore.CurrentPlayerData.ThreatLevelCurrent * GameCore.ThreatLevelReward;

                _battleDurationValue.UpdateCaption(_gameCore.BattleTime.ToString(@"hh\:mm\:ss"), CurrentScreenHelper);
                _graphoniumRefinedValue.UpdateCaption(_playerTeam.TotalGraphonium.ToInvariantString(), CurrentScreenHelper);
                _unitsMobilizedValue.UpdateCaption(_playerTeam.TotalUnitsMobilized.ToInvariantString(), CurrentScreenHelper);
                _eliminatedUnitsValue.UpdateCaption(_playerTeam.TotalUnitsEliminated.ToInvariantString(), CurrentScreenHelper);
                _threatLevelBonusValue.UpdateCaption(threatLevelBonus.ToInvariantString(), CurrentScreenHelper);
                // The perseverance reward is the battle time in whole seconds, cut off by the
                // cast, so a battle of 1 min 30.9 s shows 90.
                _rewardForPerseveranceValue.UpdateCaption(((Int32)_gameCore.BattleTime.TotalSeconds).ToInvariantString(), CurrentScreenHelper);
            }
            else
            {
                // Any other scene resets the count state and plugs the button out, so a later
                // defeat counts again from zero with the button inactive.
                _time = new TimeSpan();
                _isInteractive = false;
                _glorsStep = 0.0f;
                _totalGlorsVisible = 0.0f;
                _totalGlorsComputed = 0.0f;
                _retreatButton.PlugOut();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // This timer grows every frame and controls when the retreat button is plugged in. It
            // is zeroed on each scene change.
            _time += gameTime.ElapsedGameTime;

            // The counter runs only while the shown value is below the target. A target of zero or
            // less never enters this branch, so the total caption is not updated.
            if (_totalGlorsVisible < _totalGlorsComputed)
            {
                // The whole frame time in milliseconds, so a frame of one second or longer keeps
                // its whole seconds.
                _totalGlorsVisible += (float)gameTime.ElapsedGameTime.TotalMilliseconds * _glorsStep;
                _glorsTotalValue.UpdateCaption(((Int32)_totalGlorsVisible).ToInvariantString(), CurrentScreenHelper);

                // The last step can overshoot the target, so once the target is reached the
                // caption is set to the exact computed total.
                if (_totalGlorsVisible >= _totalGlorsComputed)
                {
                    _glorsTotalValue.UpdateCaption(((Int32)_totalGlorsComputed).ToInvariantString(), CurrentScreenHelper);
                }
            }

            base.Update(gameTime);

            // The flag makes the plug-in happen only once per visit. The time must strictly exceed
            // CountTime, which is the full length of the count-up.
            if (!_isInteractive && _time.TotalMilliseconds > CountTime)
            {
                _isInteractive = true;
                _retreatButton.PlugIn();
            }
        }

        /// <summary>
        /// The method navigates to the main menu by name instead of going back to the previous
        /// scene.
        /// </summary>
        private void Retreat()
        {
            CurrentSceneNavigator.Navigate(SceneNavigator.MainMenu);
        }
    }
}
