/*
 * Lets the player toggle sound effects and music and save those choices. Each time the Settings
 * scene is entered, the settings are loaded again from DataManager, the changed flag is cleared
 * and each checkbox is toggled until it matches the loaded values. Clicking a checkbox toggles it,
 * copies its state into _gameSettings and marks the settings as changed. Apply saves and
 * broadcasts the settings only when something changed. Leaving through Back does not save, and the
 * next visit reloads the settings, which drops any unapplied toggles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.GamePlay.Scenes
{
	public class SettingsScene : AbstractUI, IScene
	{
		private DataManager _dataManager;
		private GameSettings _gameSettings;
		private UICheckBox _soundEffectsCheckBox;
		private UICheckBox _musicCheckBox;
		/// <summary>
		/// Set by either checkbox handler and cleared on scene entry and after a save; it is what
		/// lets Apply skip needless saves and events.
		/// </summary>
		private bool _isSettingsChanged;

		public SettingsScene(DataManager dataManager, SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, Localizer localizer, CommonContentManager commonContent) : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
		{
			_dataManager = dataManager;
			_isSettingsChanged = false;
			// The handler reads the checkboxes created in CreateContent, so CreateContent must run
			// before the scene is first entered.
			CurrentEventSystem.SceneChanged += CurrentEventSystem_SceneChanged;
		}

		public override void CreateContent(ContentManager content)
		{
			BindElement(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			BindElement(RootPanel, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionSettings"), Color.White, TitlePosition, Alignment.Fill, Alignment.Start));
			BindElement(BindActiveElement(RootPanel, new UIButton(() => CurrentSceneNavigator.NavigateBack(), CommonContent.LongButtonSheet, new Point(200, BackButtonPosition.Y), new Point(256, 64), Alignment.Start, Alignment.End)), new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionBack"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			// Both buttons share x offset 200 and the same y, but opposite horizontal alignments
			// place them on either side of the screen.
			BindElement(BindActiveElement(RootPanel, new UIButton(Apply, CommonContent.LongButtonSheet, new Point(200, BackButtonPosition.Y), new Point(256, 64), Alignment.End, Alignment.End)), new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionApply"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));
			_soundEffectsCheckBox = BindActiveElement(RootPanel, new UICheckBox(SwitchSoundEffects, CommonContent.CheckBoxSheet, new Point(400, 246), new Point(32, 32), Alignment.End, Alignment.Start));
			_musicCheckBox = BindActiveElement(RootPanel, new UICheckBox(SwitchMusic, CommonContent.CheckBoxSheet, new Point(400, 296), new Point(32, 32), Alignment.End, Alignment.Start));

			BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("CaptionSoundEffects"), Color.White, new Point(400, 250), Alignment.Start, Alignment.Start));
			BindElement(RootPanel, new UILabel(CommonContent.MediumFont, CurrentLocalizer.GetString("CaptionMusic"), Color.White, new Point(400, 300), Alignment.Start, Alignment.Start));
		}

		private void CurrentEventSystem_SceneChanged(string sceneName)
		{
			if (sceneName == SceneNavigator.Settings)
			{
				_isSettingsChanged = false;
				_gameSettings = _dataManager.LoadGameSettings();
				// The checkbox is only ever toggled through Change, so it is toggled when it
				// differs from the stored value rather than being set directly.
				if (_soundEffectsCheckBox.IsChecked != _gameSettings.SoundEffectsEnabled)
				{
					_soundEffectsCheckBox.Change();
				}
				if (_musicCheckBox.IsChecked != _gameSettings.MusicEnabled)
				{
					_musicCheckBox.Change();
				}
			}
		}

		private void Apply()
		{
			if (_isSettingsChanged)
			{
				// Clearing the flag first means that pressing Apply again without new toggles
				// neither saves nor raises the event a second time.
				_isSettingsChanged = false;
				_dataManager.SaveGameSettings(_gameSettings);
				CurrentEventSystem.RaiseGameSettingsChanged(_gameSettings);
			}
		}

		/// <summary>
		/// The checkbox's toggle handler performs the toggle itself and then reads IsChecked, so
		/// the stored value always matches what is displayed.
		/// </summary>
		private void SwitchSoundEffects()
		{
			_isSettingsChanged = true;
			_soundEffectsCheckBox.Change();
			_gameSettings.SoundEffectsEnabled = _soundEffectsCheckBox.IsChecked;
		}

		private void SwitchMusic()
		{
			_isSettingsChanged = true;
			_musicCheckBox.Change();
			_gameSettings.MusicEnabled = _musicCheckBox.IsChecked;
		}
	}
}
