/*
 * Shows the end-of-battle summary for the player's team and counts the glors total up on screen,
 * then lets the player confirm and return to the main menu. CreateContent builds the labels once.
 * Each time the scene is entered, the SceneChanged handler fills the value captions and fixes the
 * target total; on any other scene it resets the counter and the button. Update then moves the
 * visible total toward the target over about CountTime milliseconds, and plugs the confirm button
 * in once that much time has passed.
 */
using System;

using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class VictoryScene : AbstractUI, IScene
    {
        /// <summary>
        /// Length in milliseconds of both the count-up and the wait before the confirm button is
        /// plugged in.
        /// </summary>
        private const float CountTime = 2000;
        private GameCore _gameCore;
        private UIButton _confirmButton;
        private UILabel _battleDurationValue;
        private UILabel _graphoniumRefinedValue;
        private UILabel _unitsMobilizedValue;
        private UILabel _eliminatedUnitsValue;
        private UILabel _rewardForPerseveranceValue;
        private UILabel _threatLevelBonusValue;
        private UILabel _glorsTotalValue;
        private Team _playerTeam;
        private TimeSpan _time;
        /// <summary>
        /// Set once the wait has passed, so the button is plugged in only once per visit.
        /// </summary>
        private bool _isInteractive;
        /// <summary>
        /// The target total shown at the end of the count-up, set on entering the scene.
        /// </summary>
        private float _totalGlorsComputed;
        /// <summary>
        /// The value currently displayed. It climbs toward the computed total and may overshoot it
        /// before the caption is clamped.
        /// </summary>
        private float _totalGlorsVisible;
        /// <summary>
        /// How much the visible total grows per elapsed millisecond.
        /// </summary>
        private float _glorsStep;

        public VictoryScene(
            SpriteBatch spriteBatch,
            InfinityWarclicker.ScreenHelpers.ScreenHelper screenHelper,
            EventSystem eventSystem,
            SceneNavigator sceneNavigator,
            GameCore gameCore,
            Platform.Localizer localizer,
            GamePlay.Managers.CommonContentManager commonContent) : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
        {
            _gameCore = gameCore;
            // The player's team is looked up once, from the ally color at construction time, and
            // reused on every visit.
            _playerTeam = _gameCore.Teams[_gameCore.AllyColor];
            _time = default;
            _isInteractive = false;
            _totalGlorsVisible = 0;
            _totalGlorsComputed = 0;

            // The scene listens to every scene change, not only its own, so it can reset itself
            // when another scene takes over.
            CurrentEventSystem.SceneChanged += EventSystem_SceneChanged;
        }
        public override void CreateContent(ContentManager content)
        {
            BindElement<UIImage>(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement<UIImage>(RootPanel, new UIImage(content.Load<Texture2D>("Sprites/UIElements/Images/VictoryTitle"), TitlePosition, Alignment.Fill, Alignment.Start)).Layer += 0.000001f;

            // PrepareToNextBattle is the click action. The button uses the shared long button
            // sheet at a size of 256 by 64.
            _confirmButton = BindActiveElement(RootPanel, new UIButton(
                                PrepareToNextBattle,
                                CommonContent.LongButtonSheet,
                                BackButtonPosition,
                                new Point(256, 64),
                                Alignment.Fill,
                                Alignment.End));
            // The button starts plugged out, and Update plugs it in after the wait.
            _confirmButton.PlugOut();
            BindElement<UILabel>(_confirmButton, new UILabel(
                                 CommonContent.LargeBoldFont,
                                 CurrentLocalizer.GetString("CaptionConfirm"),
                                 Color.White,
                                 new Point(0, 0),
                                 Alignment.Fill,
                                 Alignment.Fill));

            // Each row pairs a name label and a value label placed at the same point, one aligned
            // to the start and one to the end, so they sit at opposite ends of the row. Rows step
            // down by 40 units from 180.
            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelBattleDuration"),
                                 Color.White,
                                 new Point(250, 180),
                                 Alignment.Start,
                                 Alignment.Start));
            // Value captions start empty, and the scene-change handler fills them.
            _battleDurationValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 180),
                                 Alignment.End,
                                 Alignment.Start));

            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelGraphoniumRefined"),
                                 Color.White,
                                 new Point(250, 220),
                                 Alignment.Start,
                                 Alignment.Start));
            _graphoniumRefinedValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 220),
                                 Alignment.End,
                                 Alignment.Start));

            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelUnitsMobilized"),
                                 Color.White,
                                 new Point(250, 260),
                                 Alignment.Start,
                                 Alignment.Start));
            _unitsMobilizedValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 260),
                                 Alignment.End,
                                 Alignment.Start));

            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelUnitsEliminated"),
                                 Color.White,
                                 new Point(250, 300),
                                 Alignment.Start,
                                 Alignment.Start));
            _eliminatedUnitsValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 300),
                                 Alignment.End,
                                 Alignment.Start));
    
            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelThreatLevelBonus"),
                                 Color.White,
                                 new Point(250, 340),
                                 Alignment.Start,
                                 Alignment.Start));
            _threatLevelBonusValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 340),
                                 Alignment.End,
                                 Alignment.Start));

            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelRewardForPerseverance"),
                                 Color.White,
                                 new Point(250, 380),
                                 Alignment.Start,
                                 Alignment.Start));
            _rewardForPerseveranceValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 380),
                                 Alignment.End,
                                 Alignment.Start));

            // A string of underscores drawn as a separator between the itemized rows and the
            // totals.
            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 "__________________________________________",
                                 Color.White,
                                 new Point(250, 390),
                                 Alignment.Fill,
                                 Alignment.Start));

            // The text is the localized caption with a fixed "2" appended, and this row has no
            // separate value label.
            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelVictoryReward")+"2",
                                 Color.White,
                                 new Point(250, 420),
                                 Alignment.End,
                                 Alignment.Start));

            BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 CurrentLocalizer.GetString("LabelGlorsTotal"),
                                 Color.White,
                                 new Point(250, 460),
                                 Alignment.Start,
                                 Alignment.Start));
            // Only Update fills this caption, during the count-up.
            _glorsTotalValue = BindElement<UILabel>(RootPanel, new UILabel(
                                 CommonContent.MediumFont,
                                 string.Empty,
                                 Color.White,
                                 new Point(250, 460),
                                 Alignment.End,
                                 Alignment.Start));
        }

        private void EventSystem_SceneChanged(string sceneName)
        {
            if (sceneName == SceneNavigator.Victory)
            {
                // Reset so the wait before the button starts over on each visit.
                _time = default;
                // The doubled victory total, as credited on return to the menu. Computed once per
                // visit, so later changes to the game state do not alter the displayed target.
                _totalGlorsComputed = _gameCore.CalculateGlors(true);
                // Spreads the total over CountTime. A total of 500 gives 0.25 per millisecond and
                // reaches 500 after 2000 ms.
                _glorsStep = _totalGlorsComputed / CountTime;

                // The bonus is the current threat level times the per-level reward. For example,
                // level 3 with a reward of 10 shows 30.
                int bonusForThreatLevel = _gameCore.CurrentPlayerData.ThreatLevelCurrent * GameCore.ThreatLevelReward;

                // The escaped colons make TimeSpan's custom format print literal separators.
                _battleDurationValue.UpdateCaption(_gameCore.BattleTime.ToString("hh\\:mm\\:ss"), CurrentScreenHelper);
                _graphoniumRefinedValue.UpdateCaption(_playerTeam.TotalGraphonium.ToInvariantString(), CurrentScreenHelper);
                _unitsMobilizedValue.UpdateCaption(_playerTeam.TotalUnitsMobilized.ToInvariantString(), CurrentScreenHelper);
                _eliminatedUnitsValue.UpdateCaption(_playerTeam.TotalUnitsEliminated.ToInvariantString(), CurrentScreenHelper);
                _threatLevelBonusValue.UpdateCaption(bonusForThreatLevel.ToInvariantString(), CurrentScreenHelper);
                // Shows the battle time in whole seconds, truncated, so 95.7 s shows 95.
                _rewardForPerseveranceValue.UpdateCaption(((int)_gameCore.BattleTime.TotalSeconds).ToInvariantString(), CurrentScreenHelper);
            }
            else
            {
                // Leaving the scene resets every counter so the next visit counts from zero, and
                // hides and disables the button again.
                _time = default;
                _isInteractive = false;
                _glorsStep = 0;
                _totalGlorsVisible = 0;
                _totalGlorsComputed = 0;

                _confirmButton.Hide();
                _confirmButton.Disable();
            }
        }
        public override void Update(GameTime gameTime)
        {
            // Elapsed time builds up from zero on each entry, because the handler resets it.
            _time += gameTime.ElapsedGameTime;
            if (_totalGlorsVisible < _totalGlorsComputed)
            {
                // The whole frame time in milliseconds is used, so a very long frame keeps its
                // whole seconds and the count does not run slower after a stall.
                _totalGlorsVisible += ((float)gameTime.ElapsedGameTime.TotalMilliseconds * _glorsStep);
                // The caption shows the visible total truncated to an int.
                _glorsTotalValue.UpdateCaption(((int)_totalGlorsVisible).ToString(), CurrentScreenHelper);
                // The last step can overshoot, so once the target is reached the caption is set to
                // the exact value.
                if(_totalGlorsVisible >= _totalGlorsComputed)
                {
                    _glorsTotalValue.UpdateCaption(((int)_totalGlorsComputed).ToString(), CurrentScreenHelper);
                }
            }

            base.Update(gameTime);

            // This check uses the same CountTime as the count-up, so the button arrives as the
            // count nears its end. _isInteractive limits PlugIn to one call per visit.
            if (!_isInteractive && _time.TotalMilliseconds > CountTime)
            {
                _isInteractive = true;
                _confirmButton.PlugIn();
            }
        }
        /// <summary>
        /// Bound as the confirm button's action in CreateContent.
        /// </summary>
        private void PrepareToNextBattle()
        {
            CurrentSceneNavigator.Navigate(SceneNavigator.MainMenu);
        }
    }
}
