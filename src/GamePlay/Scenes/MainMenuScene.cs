/*
 * Builds the main menu once in CreateContent as three columns and refreshes it from
 * _gameCore.CurrentPlayerData whenever the menu scene is entered or the game state becomes
 * PreparingToBattle. The left column holds navigation buttons and a store-page launcher. The
 * central column holds Continue and Surrender and is shown only during a battle. The right column
 * shows player totals and the threat-level buttons. Button handlers check the game state, call
 * GameCore and then UpdateElements, so the menu shows the change at once. CreateContent must run
 * before either event fires, because UpdateElements uses the labels and buttons it assigns.
 */
using System;
using System.Globalization;
using InfinityWarclicker.Data;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.Platform;
using Plugin.CurrentActivity;
using InfinityWarclicker.GamePlay.Managers;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class MainMenuScene : AbstractUI, IScene
    {
        /// <summary>
        /// Base size handed to each of the three column panels; all button and label offsets below
        /// are measured inside these panels.
        /// </summary>
        private const int BasePanelWidth = 350;
        private const int BasePanelHeight = 600;

        private readonly DataManager _dataManager;
        private readonly GameCore _gameCore;
        /// <summary>
        /// Its LaunchAppPage method is used directly as the click action of the last left-column
        /// button.
        /// </summary>
        private readonly UriLauncher _uriLauncher;

        private UIPanel _leftPanel;
        private UIPanel _centralPanel;
        private UIPanel _rightPanel;

        private UIButton _toBattleButton;
        private UIButton _continueBattleButton;
        private UIButton _surrenderButton;

        private UIButton _increaseThreatLevelButton;
        private UIButton _decreaseThreatLevelButton;

        /// <summary>
        /// These labels are created with empty captions and get text only when UpdateElements runs.
        /// </summary>
        private UILabel _glorsValue;
        private UILabel _threatLevelValue;
        private UILabel _controlledRefineriesValue;
        private UILabel _unitsMobilizedValue;
        private UILabel _unitsEliminatedValue;
        private UILabel _elapsedTimeValue;

        public MainMenuScene(DataManager dataManager, SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, GameCore gameCore, Localizer localizer, CommonContentManager commonContent) : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
        {
            _dataManager = dataManager;
            _gameCore = gameCore;

            _uriLauncher = new UriLauncher();

            // Both handlers only filter their event and call UpdateElements. They are attached
            // here, before CreateContent has created the elements that UpdateElements touches.
            CurrentEventSystem.GameStateChanged += CurrentEventSystem_GameStateChanged;
            CurrentEventSystem.SceneChanged += CurrentEventSystem_SceneChanged;
        }

        public override void CreateContent(ContentManager content)
        {
            BindElement(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            // Both images are bound to the root panel at the same position, so the tiny layer
            // offset gives the title a fixed draw order relative to the background.
            BindElement(RootPanel, new UIImage(content.Load<Texture2D>(@"Sprites\UIElements\Images\MainMenuTitle"), new Point(0, 0), Alignment.Fill, Alignment.Start)).Layer += 0.000001f;

            // The left and right panels sit 50 units in from their edges. The central one fills
            // the width, so its buttons end up centred between them.
            _leftPanel = BindElement(RootPanel, new UIPanel(null, new Point(50, 20), new Point(BasePanelWidth, BasePanelHeight), Alignment.Start, Alignment.Fill));
            _centralPanel = BindElement(RootPanel, new UIPanel(null, new Point(0, 20), new Point(BasePanelWidth, BasePanelHeight), Alignment.Fill, Alignment.Fill));
            _rightPanel = BindElement(RootPanel, new UIPanel(null, new Point(50, 20), new Point(BasePanelWidth, BasePanelHeight), Alignment.End, Alignment.Fill));

            // The To Battle button here and the Continue button in the central panel both open the
            // battlefield, at the same height of 100. UpdateElements shows exactly one of them
            // depending on whether a battle is running.
            _toBattleButton = BindActiveElement(_leftPanel, new UIButton(() => CurrentSceneNavigator.Navigate(SceneNavigator.Battlefield), CommonContent.LongButtonSheet, new Point(0, 100), new Point(256, 64), Alignment.Start, Alignment.Start)); 
            var ratingButton = BindActiveElement(_leftPanel, new UIButton(() => CurrentSceneNavigator.Navigate(SceneNavigator.Rating), CommonContent.LongButtonSheet, new Point(0, 225), new Point(256, 64), Alignment.Start, Alignment.Start)); 
            var settingsButton = BindActiveElement(_leftPanel, new UIButton(() => CurrentSceneNavigator.Navigate(SceneNavigator.Settings), CommonContent.LongButtonSheet, new Point(0, 300), new Point(256, 64), Alignment.Start, Alignment.Start)); 
            var creatorsButton = BindActiveElement(_leftPanel, new UIButton(() => CurrentSceneNavigator.Navigate(SceneNavigator.Creators), CommonContent.LongButtonSheet, new Point(0, 375), new Point(256, 64), Alignment.Start, Alignment.Start)); 
            var likeButton = BindActiveElement(_leftPanel, new UIButton(_uriLauncher.LaunchAppPage, CommonContent.LongButtonSheet, new Point(0, 500), new Point(256, 64), Alignment.Start, Alignment.Start)); 
            
            // Each caption is a child label that fills its button, so the text moves and hides
            // with the button.
            BindElement(_toBattleButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionToBattle"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(ratingButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionRating"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(settingsButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionSettings"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(creatorsButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionCreators"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));  
            BindElement(likeButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionLikeIt"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));

            _continueBattleButton = BindActiveElement(_centralPanel, new UIButton(() => CurrentSceneNavigator.Navigate(SceneNavigator.Battlefield), CommonContent.LongButtonSheet, new Point(0, 100), new Point(256, 64), Alignment.Fill, Alignment.Start)); 
            // Surrender does not navigate anywhere. It cancels the battle and stays on the menu,
            // and the refresh then brings back the To Battle button.
            _surrenderButton = BindActiveElement(_centralPanel, new UIButton(Surrender, CommonContent.LongButtonSheet, new Point(0, 500), new Point(256, 64), Alignment.Fill, Alignment.Start)); 
            BindElement(_continueBattleButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionContinue"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(_surrenderButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionSurrender"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            
            BindElement(_rightPanel, new UILabel(CommonContent.MediumBoldFont, CurrentLocalizer.GetString("LabelGlors"), Color.White, new Point(0, 120), Alignment.Start, Alignment.Start)); 
            _glorsValue = BindElement(_rightPanel, new UILabel(CommonContent.MediumBoldFont, string.Empty, Color.White, new Point(0, 120), Alignment.End, Alignment.Start)); 
            // The threat buttons are 48 by 48 and sit at the right edge, one at 175 and one at
            // 260.
            _increaseThreatLevelButton = BindActiveElement(_rightPanel, new UIButton(IncreaseThreatLevel, CommonContent.ExtraSmallButtonFrame, new Point(0, 175), new Point(48, 48), Alignment.End, Alignment.Start)); 
            BindElement(_increaseThreatLevelButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionIncrease"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(_rightPanel, new UILabel(CommonContent.MediumBoldFont, CurrentLocalizer.GetString("LabelThreatLevel"), Color.White, new Point(0, 230), Alignment.Start, Alignment.Start)); 
            // The threat value is bound to the increase button rather than to the panel. An offset
            // of 50 below that button's top places it just under the 48-high button and above the
            // decrease button at 260.
            _threatLevelValue = BindElement(_increaseThreatLevelButton, new UILabel(CommonContent.LargeBoldFont, string.Empty, Color.White, new Point(0, 50), Alignment.Fill, Alignment.Start)); 
            _decreaseThreatLevelButton = BindActiveElement(_rightPanel, new UIButton(DecreaseThreatLevel, CommonContent.ExtraSmallButtonFrame, new Point(0, 260), new Point(48, 48), Alignment.End, Alignment.Start)); 
            BindElement(_decreaseThreatLevelButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionDecrease"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelControlledRefineries"), Color.White, new Point(0, 350), Alignment.Start, Alignment.Start)); 
            _controlledRefineriesValue = BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(0, 350), Alignment.End, Alignment.Start)); 
            BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelUnitsMobilized"), Color.White, new Point(0, 400), Alignment.Start, Alignment.Start)); 
            _unitsMobilizedValue = BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(0, 400), Alignment.End, Alignment.Start)); 
            BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelUnitsEliminated"), Color.White, new Point(0, 450), Alignment.Start, Alignment.Start)); 
            _unitsEliminatedValue = BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(0, 450), Alignment.End, Alignment.Start)); 
            BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("LabelElapsedTime"), Color.White, new Point(0, 500), Alignment.Start, Alignment.Start)); 
            _elapsedTimeValue = BindElement(_rightPanel, new UILabel(CommonContent.MediumFont, string.Empty, Color.White, new Point(0, 500), Alignment.End, Alignment.Start)); 

            // The version is MainGame.Version, fixed in code rather than read from the package, put
            // into the "{0}" of the CaptionVersion format.
            BindElement(RootPanel, new UILabel(CommonContent.SmallFont, string.Format(CurrentLocalizer.GetString("CaptionVersion"), MainGame.Version), Color.White, new Point(20, 20), Alignment.End, Alignment.End)); 
        }

        /// <summary>
        /// Only the change into PreparingToBattle refreshes the menu here; every other state change
        /// waits for the next time the menu scene is entered.
        /// </summary>
        private void CurrentEventSystem_GameStateChanged()
        {
            if (_gameCore.State == GameState.PreparingToBattle)
                UpdateElements();
        }

        /// <summary>
        /// Entering the menu refreshes it, so totals that changed on other scenes are shown.
        /// </summary>
        private void CurrentEventSystem_SceneChanged(string sceneName)
        {
            if (sceneName == SceneNavigator.MainMenu)
                UpdateElements();
        }

        /// <summary>
        /// Fills every value label and then sets each button's enabled or visible state. Later
        /// checks in this method override earlier ones.
        /// </summary>
        private void UpdateElements()
        {
            // Invariant culture keeps the numbers formatted the same way on every device locale.
            _glorsValue.UpdateCaption(_gameCore.CurrentPlayerData.GlorsTotal.ToString(CultureInfo.InvariantCulture), CurrentScreenHelper);
            _threatLevelValue.UpdateCaption(_gameCore.CurrentPlayerData.ThreatLevelCurrent.ToString(CultureInfo.InvariantCulture), CurrentScreenHelper);
            _controlledRefineriesValue.UpdateCaption(_gameCore.CurrentPlayerData.RefineriesTotal.ToString(CultureInfo.InvariantCulture), CurrentScreenHelper);
            _unitsMobilizedValue.UpdateCaption(_gameCore.CurrentPlayerData.UnitsMobilizedTotal.ToString(CultureInfo.InvariantCulture), CurrentScreenHelper);
            _unitsEliminatedValue.UpdateCaption(_gameCore.CurrentPlayerData.UnitsEliminatedTotal.ToString(CultureInfo.InvariantCulture), CurrentScreenHelper);
            // TicksTotal is read as TimeSpan ticks of 100 ns. The backslashes escape the literal
            // dot and colons, and "ddd" pads days to at least three digits. For example, 90,061
            // seconds (900,610,000,000 ticks) shows as "001.01:01:01".
            string elapsedTime = new TimeSpan(_gameCore.CurrentPlayerData.TicksTotal).ToString("ddd\\.hh\\:mm\\:ss", CultureInfo.InvariantCulture);
            _elapsedTimeValue.UpdateCaption(elapsedTime, CurrentScreenHelper);
            // Increase is available only while below the stored maximum. With current 3 and max 3
            // it is disabled.
            if(_gameCore.CurrentPlayerData.ThreatLevelCurrent < _gameCore.CurrentPlayerData.ThreatLevelMax)
                _increaseThreatLevelButton.Enable();
            else
                _increaseThreatLevelButton.Disable();
            // A level of 1 or lower disables Decrease, so the buttons never offer to go under 1.
            if(_gameCore.CurrentPlayerData.ThreatLevelCurrent <= 1)
                _decreaseThreatLevelButton.Disable();
            else
                _decreaseThreatLevelButton.Enable();
            // This has to follow the two range checks. Outside PreparingToBattle it disables both
            // buttons even if the checks above just enabled them.
            if(_gameCore.State != GameState.PreparingToBattle)
            {
                _increaseThreatLevelButton.Disable();
                _decreaseThreatLevelButton.Disable();
            }
            // Outside a battle, the whole central panel is hidden and its buttons disabled. During
            // a battle, the To Battle button is hidden and disabled and the central panel is
            // shown, so only one route to the battlefield is clickable.
            if(_gameCore.State != GameState.Battle)
            {
                _toBattleButton.Enable();
                _toBattleButton.Show();
                _centralPanel.Hide();
                _continueBattleButton.Disable();
                _surrenderButton.Disable();
            }
            else
            {
                _toBattleButton.Hide();
                _toBattleButton.Disable();
                _continueBattleButton.Enable();
                _surrenderButton.Enable();
                _centralPanel.Show();
            }
        }

        /// <summary>
        /// The state check repeats what UpdateElements does to the button, so a click that lands
        /// after the state has changed does nothing. The refresh afterwards shows the new level and
        /// re-applies the minimum and maximum limits.
        /// </summary>
        private void IncreaseThreatLevel()
        {
            if(_gameCore.State != GameState.PreparingToBattle)
                return;
            _gameCore.IncreaseThreatLevel();
            UpdateElements();
        }

        /// <summary>
        /// Same guard and refresh as IncreaseThreatLevel. The lower limit of 1 is enforced here
        /// only through the button's disabled state.
        /// </summary>
        private void DecreaseThreatLevel()
        {
            if(_gameCore.State != GameState.PreparingToBattle)
                return;
            _gameCore.DecreaseThreatLevel();
            UpdateElements();
        }

        /// <summary>
        /// Ignored unless a battle is running. The direct refresh updates the column layout without
        /// waiting for any event.
        /// </summary>
        private void Surrender()
        {
            if(_gameCore.State != GameState.Battle)
                return;
            _gameCore.CancelBattle();
            UpdateElements();
        }
    }
}
