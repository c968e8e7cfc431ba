/*
 * Builds and runs the battle screen's overlay: buttons that turn clicks into per-team requests on
 * the event system, labels that mirror each team's state, and short-lived plus icons that float up
 * after confirmed refinements. The constructor subscribes to four event-system events. The
 * handlers and Update use fields that are assigned only in CreateContent, so CreateContent has to
 * run before any of them. Each frame, Update moves and ages the plus icons, enables or disables
 * the blue buttons from team state, rewrites every caption and advances GameCore's accumulations.
 * The icon dictionary is shared by the icon creators, the per-frame ageing and the game-state
 * handler, which clears it when a battle ends.
 */
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class BattlefieldUI : AbstractUI
    {
        /// <summary>
        /// Lifetime in seconds: UpdatePlusIcons subtracts ElapsedGameTime.TotalSeconds from each
        /// icon's entry, so an icon lasts about 90 frames at 60 fps.
        /// </summary>
        private const float PlusIconLifetime = 1.50f;
        /// <summary>
        /// Upward drift in base UI units per second. It is applied as a negative Y shift of elapsed
        /// seconds times this value.
        /// </summary>
        private const float PlusIconSpeed = 50.0f;

        private GameCore _gameCore;
        private Random _random;

        /// <summary>
        /// Both teams are looked up here by TeamColor.Blue and TeamColor.Red on every frame, so
        /// both keys must be present. This class only reads the teams and never changes them.
        /// </summary>
        private Dictionary<TeamColor, Team> _teams;

        // Static UI elements
        private UIPanel _blueUnitButtonsPanel;
        private UIPanel _redUnitButtonsPanel;

        private UIButton _blueUltimateButton;
        private UIButton _redUltimateButton;
        private UIButton _blueGraphoniumButton;
        private UIButton _redGraphoniumButton;
        private UIButton _blueMelterButton;
        private UIButton _blueDeviderButton;
        private UIButton _blueDissolverButton;
        private UIButton _blueDefenceButton;
        private UIButton _redDefenceButton;
        private UIButton _blueAttackButton;
        private UIButton _redAttackButton;

        private Texture2D _plusGraphoniumTexture;
        private Texture2D _plusUnitTexture;
        /// <summary>
        /// Maps each floating plus icon to its remaining lifetime in seconds. An entry is removed
        /// when it reaches zero or below, or when the battle ends.
        /// </summary>
        private Dictionary<UIImage, float> _temporaryPlusIcons;

        // Dynamic UI elements
        private UILabel _blueDefenceLevelLabel;
        private UILabel _blueDefenceCostLabel;
        private UILabel _blueDefenceCooldownLabel;

        private UILabel _redDefenceLevelLabel;
        private UILabel _redDefenceCostLabel;
        private UILabel _redDefenceCooldownLabel;

        private UILabel _blueAttackLevelLabel;
        private UILabel _blueAttackCostLabel;
        private UILabel _blueAttackCooldownLabel;

        private UILabel _redAttackLevelLabel;
        private UILabel _redAttackCostLabel;
        private UILabel _redAttackCooldownLabel;

        private UILabel _blueUltimateCapacityLabel;
        private UILabel _blueUltimateCooldownLabel;

        private UILabel _redUltimateCapacityLabel;
        private UILabel _redUltimateCooldownLabel;

        private UILabel _blueCPSLabel;
        private UILabel _redCPSLabel;
        private UILabel _blueGlorsLabel;
        private UILabel _redGlorsLabel;
        private UILabel _blueGraphoniumCountLabel;
        private UILabel _redGraphoniumCountLabel;
        private UILabel _blueUnitCountLabel;
        private UILabel _redUnitCountLabel;
        private UILabel _battleTimeLabel;

        /// <summary>
        /// Animators bound under the blue graphonium and blue unit buttons. They are restarted
        /// whenever a blue confirmation arrives and when a battle ends.
        /// </summary>
        private UIAnimator _blueGraphoniumAccumulation;
        private UIAnimator _blueUnitAccumulation;

        /// <summary>
        /// Holds the last CPS value per team, already formatted, so UpdateLabels does not reformat
        /// it on every frame. Both keys are seeded with "0" because UpdateLabels reads them with
        /// the indexer, which throws KeyNotFoundException for a missing key, before any CPSChanged
        /// event may have arrived.
        /// </summary>
        private Dictionary<TeamColor, string> _teamsCPS;
        /// <summary>
        /// Colour of the "xN" multiplier labels placed beside the plus icons.
        /// </summary>
        private Color _plusIconColor;

        public BattlefieldUI(SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, 
            SceneNavigator sceneNavigator, GameCore gameCore, Localizer localizer, CommonContentManager commonContent)
            : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
        {
            _random = new Random();

            _gameCore = gameCore;

            _teams = _gameCore.Teams;

            _temporaryPlusIcons = new Dictionary<UIImage, float>();

            _teamsCPS = new Dictionary<TeamColor, string>();
            _teamsCPS[TeamColor.Blue] = "0";
            _teamsCPS[TeamColor.Red] = "0";

            _plusIconColor = Color.White;

            // These handlers only write state (the CPS cache, icons and animators) that Update
            // then reads, so UI changes caused by an event show up on the next frame.
            CurrentEventSystem.CPSChanged += CurrentEventSystem_CPSChanged;
            CurrentEventSystem.GameStateChanged += CurrentEventSystem_GameStateChanged;
            CurrentEventSystem.RefineGraphoniumConfirmed += CurrentEventSystem_RefineGraphoniumConfirmed;
            CurrentEventSystem.CreateUnitsConfirmed += CurrentEventSystem_CreateUnitsConfirmed;
        }

        #region Content Creation

        /// <summary>
        /// Builds the whole element tree once. Clickable buttons go through BindActiveElement,
        /// while icons, panels and labels go through BindElement. Every button action only raises
        /// an event-system request with a team colour, and for units also a unit name. This class
        /// never applies the outcome itself; it reacts only to the confirmation events.
        /// </summary>
        public override void CreateContent(ContentManager content)
        {
            // Move to the main menu button
            BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentSceneNavigator.Navigate(SceneNavigator.MainMenu); },
                texture: content.Load<Texture2D>("Sprites\\UIElements\\Buttons\\MainMenuButton"),
                baseOffset: new Point(4, 4),
                baseSize: new Point(64, 64),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // Ultimate buttons
            var ultimateTexture = content.Load<Texture2D>("Sprites\\UIElements\\Buttons\\UltimateButton");
            // Both ultimate buttons are placed with horizontal Start alignment. The red button's
            // position is therefore a fixed offset from the left, unlike the red graphonium
            // button, which is anchored with End.
            _blueUltimateButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseUltimateRequested(TeamColor.Blue); },
                texture: ultimateTexture,
                baseOffset: new Point(230, 4),
                baseSize: new Point(64, 64),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            _redUltimateButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseUltimateRequested(TeamColor.Red); },
                texture: ultimateTexture,
                baseOffset: new Point(990, 4),
                baseSize: new Point(64, 64),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // Graphonium refineries
            _blueGraphoniumButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseRefineGraphoniumRequested(TeamColor.Blue); },
                texture: CommonContent.DummyTexture,
                baseOffset: new Point(208, 441),
                baseSize: new Point(350, 205),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // The red refinery is anchored with End from the right edge and is 256 by 256. The
            // blue refinery is 350 by 205, which matches the frame size of the blue graphonium
            // animation.
            _redGraphoniumButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseRefineGraphoniumRequested(TeamColor.Red); },
                texture: CommonContent.DummyTexture,
                baseOffset: new Point(250, 384),
                baseSize: new Point(256, 256),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));

            // Unit refineries
            _blueMelterButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseCreateUnitRequested(TeamColor.Blue, "Melter"); },
                texture: CommonContent.DummyTexture,
                baseOffset: new Point(214, 94),
                baseSize: new Point(212, 320),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            _blueDeviderButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseCreateUnitRequested(TeamColor.Blue, "Devider"); },
                texture: CommonContent.DummyTexture,
                baseOffset: new Point(427, 94),
                baseSize: new Point(212, 320),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // The three blue unit buttons are 212 wide at X offsets 1, 214 and 427. Together they
            // cover 1 to 639, the same span as the 639-wide blue unit panel, so unit icons spawned
            // on that panel can appear over any of them.
            _blueDissolverButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseCreateUnitRequested(TeamColor.Blue, "Dissolver"); },
                texture: CommonContent.DummyTexture,
                baseOffset: new Point(1, 94),
                baseSize: new Point(212, 320),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // Defence buttons
            var defenceTexture = content.Load<Texture2D>("Sprites\\UIElements\\Buttons\\DefenceButton");
            // Defence and attack buttons are 96 by 96. Each one later receives a level label at
            // bottom-right, a cost label at bottom-left and a gold cooldown label at top-left.
            _blueDefenceButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseIncreaseDefenceRequested(TeamColor.Blue); },
                texture: defenceTexture,
                baseOffset: new Point(300, 4),
                baseSize: new Point(96, 96),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            _redDefenceButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseIncreaseDefenceRequested(TeamColor.Red); },
                texture: defenceTexture,
                baseOffset: new Point(884, 4),
                baseSize: new Point(96, 96),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // Attack buttons
            var attackTexture = content.Load<Texture2D>("Sprites\\UIElements\\Buttons\\AttackButton");
            _blueAttackButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseIncreaseAttackRequested(TeamColor.Blue); },
                texture: attackTexture,
                baseOffset: new Point(400, 4),
                baseSize: new Point(96, 96),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            _redAttackButton = BindActiveElement(RootPanel, new UIButton(
                action: () => { CurrentEventSystem.RaiseIncreaseAttackRequested(TeamColor.Red); },
                texture: attackTexture,
                baseOffset: new Point(784, 4),
                baseSize: new Point(96, 96),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));

            // Loaded here but used only when a confirmation event creates a floating icon.
            _plusGraphoniumTexture = content.Load<Texture2D>("Sprites\\UIElements\\Icons\\PlusGraphonium");
            _plusUnitTexture = content.Load<Texture2D>("Sprites\\UIElements\\Icons\\PlusUnit");

            // For temporary units indication
            _blueUnitButtonsPanel = BindElement(RootPanel, new UIPanel(sprite: null,
                 baseOffset: new Point(1, 94),
                 baseSize: new Point(639, 320),
                 horizontalAlignment: Alignment.Start,
                 verticalAlignment: Alignment.End));
            // Both panels have a null sprite. The blue one is the parent of the floating unit
            // icons in CreatePlusUnitIcon.
            _redUnitButtonsPanel = BindElement(RootPanel, new UIPanel(sprite: null,
                 baseOffset: new Point(1, 94),
                 baseSize: new Point(639, 320),
                 horizontalAlignment: Alignment.End,
                 verticalAlignment: Alignment.End));

            // Monetization icons
            var blueGlorsPanel = BindElement(RootPanel, new UIImage(content.Load<Texture2D>("Sprites\\UIElements\\Icons\\Glor_24"),
                baseOffset: new Point(0, 6),
                horizontalAlignment: Alignment.Fill,
                verticalAlignment: Alignment.Start));
            // Each icon row is stretched across the width with Fill. Rows are spaced 30 units
            // apart, from offset 6 down to 96.
            var blueCPSPanel = BindElement(RootPanel, new UIImage(content.Load<Texture2D>("Sprites\\UIElements\\Icons\\CPS_24"),
                baseOffset: new Point(0, 36),
                horizontalAlignment: Alignment.Fill,
                verticalAlignment: Alignment.Start));
            var blueGraphoniumPanel = BindElement(RootPanel, new UIImage(content.Load<Texture2D>("Sprites\\UIElements\\Icons\\Graphonium_24"),
                baseOffset: new Point(0, 66),
                horizontalAlignment: Alignment.Fill,
                verticalAlignment: Alignment.Start));
            var blueUnitPanel = BindElement(RootPanel, new UIImage(content.Load<Texture2D>("Sprites\\UIElements\\Icons\\Unit_24"),
                baseOffset: new Point(0, 96),
                horizontalAlignment: Alignment.Fill,
                verticalAlignment: Alignment.Start));

            // Counters and button captions are white, cooldowns gold.
            var white = Color.White;
            var gold = Color.Gold;

            // Both teams' labels hang on the same blue-named icon row. The blue value is aligned
            // to the End side and the red value to the Start side, 45 units in, so one row shows
            // both teams.
            _blueGlorsLabel = BindElement(blueGlorsPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.Fill));
            _redGlorsLabel = BindElement(blueGlorsPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Fill));

            _blueCPSLabel = BindElement(blueCPSPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.Fill));
            _redCPSLabel = BindElement(blueCPSPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Fill));

            _blueGraphoniumCountLabel = BindElement(blueGraphoniumPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.Fill));
            _redGraphoniumCountLabel = BindElement(blueGraphoniumPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Fill));

            _blueUnitCountLabel = BindElement(blueUnitPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.Fill));
            _redUnitCountLabel = BindElement(blueUnitPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(45, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Fill));

            // Defence buttons text inside
            _blueDefenceLevelLabel = BindElement(_blueDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));
            _blueDefenceCostLabel = BindElement(_blueDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            // When the team has no running bonus duration, UpdateLabels fills this label with the
            // localized infinity symbol; otherwise it shows the remaining duration divided by
            // 1000.
            _blueDefenceCooldownLabel = BindElement(_blueDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            _redDefenceLevelLabel = BindElement(_redDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));
            _redDefenceCostLabel = BindElement(_redDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            _redDefenceCooldownLabel = BindElement(_redDefenceButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // Attack buttons text inside
            _blueAttackLevelLabel = BindElement(_blueAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));
            _blueAttackCostLabel = BindElement(_blueAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            _blueAttackCooldownLabel = BindElement(_blueAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            _redAttackLevelLabel = BindElement(_redAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));
            _redAttackCostLabel = BindElement(_redAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(12, 8),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            _redAttackCooldownLabel = BindElement(_redAttackButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // Ultimate buttons text inside
            _blueUltimateCapacityLabel = BindElement(_blueUltimateButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            // The ultimate button's capacity label sits at the bottom and shows EraserCharges. Its
            // cooldown label sits at the top.
            _blueUltimateCooldownLabel = BindElement(_blueUltimateButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));
            _redUltimateCapacityLabel = BindElement(_redUltimateButton, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            _redUltimateCooldownLabel = BindElement(_redUltimateButton, new UILabel(CommonContent.MediumFont, String.Empty, gold,
                baseOffset: new Point(5, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // Current battle time
            _battleTimeLabel = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, String.Empty, white,
                baseOffset: new Point(10, 10),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.Start));

            // Accumulation animators
            var blueGraphoniumAnimTexture = content.Load<Texture2D>(@"Sprites\UIElements\Animations\BlueGraphoniumAccumulation");
            // The frame size 350 by 205 equals the blue graphonium button's base size, so one
            // frame covers the button bound below.
            var blueGraphoniumAnim = new Animation(blueGraphoniumAnimTexture, 2, 2, new Point(350, 205), false, 3750, 0, 3);
            // The animator is started right away, so it runs from the first frame. Confirmations
            // and the end of a battle only restart it.
            _blueGraphoniumAccumulation = BindAnimator(_blueGraphoniumButton, new UIAnimator(blueGraphoniumAnim, new Point(0, 0), Alignment.Start, Alignment.Start)
            { Layer = 0.00005f });
            _blueGraphoniumAccumulation.Start();

            var blueUnitAnimTexture = content.Load<Texture2D>(@"Sprites\UIElements\Animations\BlueUnitAccumulation");
            // The frame size 640 by 320 spans all three unit buttons, which run from offset 1 to
            // 639.
            var blueUnitAnim = new Animation(blueUnitAnimTexture, 2, 2, new Point(640, 320), false, 3750, 0, 3);
            // The animator is bound to the Dissolver button, which sits at X offset 1. The offset
            // of -1 lines the 640-wide frame up with the left edge of the unit area.
            _blueUnitAccumulation = BindAnimator(_blueDissolverButton, new UIAnimator(blueUnitAnim, new Point(-1, 0), Alignment.Start, Alignment.Start)
            { Layer = 0.00005f });
            _blueUnitAccumulation.Start();

            // Containers
            var backstageSideTexture = content.Load<Texture2D>("Sprites\\Backgrounds\\BackstageSide");
            // The same side texture is placed at both edges, pushed 150 units outward by the
            // negative offset.
            BindElement(RootPanel, new UIImage(backstageSideTexture,
                baseOffset: new Point(-150, 0),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.End));
            BindElement(RootPanel, new UIImage(backstageSideTexture,
                baseOffset: new Point(-150, 0),
                horizontalAlignment: Alignment.End,
                verticalAlignment: Alignment.End));

            // Top
            var backstageTopTexture = content.Load<Texture2D>("Sprites\\Backgrounds\\BackstageTop");
            // A negative vertical offset of 390 moves most of the top texture above the top edge.
            BindElement(RootPanel, new UIImage(backstageTopTexture,
                baseOffset: new Point(0, -390),
                horizontalAlignment: Alignment.Fill,
                verticalAlignment: Alignment.Start));

            #region Disable Manual Changes

            // Nothing in this class re-enables these red buttons, because ChangeButtonsActivity
            // toggles only the blue ones. The red side therefore cannot be driven from these
            // controls.
            _redUltimateButton.Disable();
            _redGraphoniumButton.Disable();

            _redDefenceButton.Disable();
            _redAttackButton.Disable();

            #endregion

            #region Caption Changes Silence

            // Only the refinery and unit buttons are silenced. The ultimate, defence and attack
            // buttons keep their click sound.
            _blueGraphoniumButton.DisableSound();
            _blueMelterButton.DisableSound();
            _blueDeviderButton.DisableSound();
            _blueDissolverButton.DisableSound();
            _redGraphoniumButton.DisableSound();

            #endregion
        }

        /// <summary>
        /// The value is formatted once with the invariant culture and then shown each frame by
        /// UpdateLabels.
        /// </summary>
        private void CurrentEventSystem_CPSChanged(TeamColor teamColor, int value)
        {
            _teamsCPS[teamColor] = value.ToInvariantString();
        }

        private void CurrentEventSystem_GameStateChanged()
        {
            // Only the transition to PreparingToBattle, which ends every battle, clears state.
            // Other state changes leave floating icons and accumulations untouched.
            if (_gameCore.State == GameState.PreparingToBattle)
            {
                // The keys are copied to a list first because removing entries while enumerating
                // Keys would throw InvalidOperationException. Each icon is destroyed and then
                // dropped, so no icon outlives the battle.
                var temporaryIcons = _temporaryPlusIcons.Keys.ToList();
                for (int i = temporaryIcons.Count - 1; i >= 0; i--)
                {
                    temporaryIcons[i].Destroy();
                    _temporaryPlusIcons.Remove(temporaryIcons[i]);
                }

                // Accumulations in GameCore are zeroed, and both animators are restarted at the
                // same moment.
                _gameCore.ResetAccumulations();
                _blueGraphoniumAccumulation.Restart();
                _blueUnitAccumulation.Restart();
            }
        }

        private void CurrentEventSystem_RefineGraphoniumConfirmed(TeamColor teamColor, int graphoniumAmount)
        {
            if (teamColor == TeamColor.Blue) // currently accumulation is made only on common team
            {
                CreatePlusGraphoniumIcon(_blueGraphoniumButton, graphoniumAmount);
                _blueGraphoniumAccumulation.Restart();
            }
        }

        private void CurrentEventSystem_CreateUnitsConfirmed(TeamColor teamColor, string unitName, int unitAmount)
        {
            if (teamColor == TeamColor.Blue) // currently accumulation is made only on common team
            {
                // Unit icons are parented to the whole blue unit panel, not to the button of the
                // named unit, so unitName does not affect where the icon appears.
                CreatePlusUnitIcon(_blueUnitButtonsPanel, unitAmount);
                _blueUnitAccumulation.Restart();
            }
        }

        /// <summary>
        /// Places one floating graphonium icon at a random spot inside the parent and tracks it for
        /// PlusIconLifetime seconds. Random.Next excludes its upper bound, so for the 350 by 205
        /// refinery X falls in 16 to 301 and Y in 32 to 172. The parent must be at least 64 by 64;
        /// otherwise the lower bound exceeds the upper one and Random.Next throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void CreatePlusGraphoniumIcon(UIElement parent, int graphoniumAmount)
        {
            int offsetX = _random.Next(16, parent.BaseSize.X - 48);
            int offsetY = _random.Next(32, parent.BaseSize.Y - 32);
            var newIcon = BindElement(parent, new UIImage(_plusGraphoniumTexture,
                baseOffset: new Point(offsetX, offsetY),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // The layer grows with the vertical offset, so overlapping icons get distinct depths
            // ordered by Y. For example, offsetY 100 gives 0.80001.
            newIcon.Layer = 0.8f + 0.0000001f * offsetY;

            // A single unit shows the bare icon. Larger amounts add a label such as "x5",
            // formatted with the invariant culture and given the icon's layer so both sit at the
            // same depth.
            if (graphoniumAmount > 1)
            {
                BindElement(newIcon, new UILabel(CommonContent.MediumFont, "x" + graphoniumAmount.ToString(System.Globalization.CultureInfo.InvariantCulture), _plusIconColor,
                    baseOffset: new Point(32, 0),
                    horizontalAlignment: Alignment.Start,
                    verticalAlignment: Alignment.Fill)).Layer = newIcon.Layer;
            }

            // Only the icon is tracked. The label is its child and leaves the tree with it, so it
            // is never aged separately.
            _temporaryPlusIcons.Add(newIcon, PlusIconLifetime);
            newIcon.UpdateBounds(CurrentScreenHelper);
        }

        /// <summary>
        /// Works like CreatePlusGraphoniumIcon, except that the vertical range is 16 to height
        /// minus 48. On the 639 by 320 blue unit panel, X falls in 16 to 590 and Y in 16 to 271.
        /// </summary>
        private void CreatePlusUnitIcon(UIElement parent, int unitAmount)
        {
            int offsetX = _random.Next(16, parent.BaseSize.X - 48);
            int offsetY = _random.Next(16, parent.BaseSize.Y - 48);
            var newIcon = BindElement(parent, new UIImage(_plusUnitTexture,
                baseOffset: new Point(offsetX, offsetY),
                horizontalAlignment: Alignment.Start,
                verticalAlignment: Alignment.Start));

            // Uses the same Y-ordered depth scheme as the graphonium icons, so icons from both
            // sources interleave by vertical position.
            newIcon.Layer = 0.8f + 0.0000001f * offsetY;

            if (unitAmount > 1)
            {
                BindElement(newIcon, new UILabel(CommonContent.MediumFont, "x" + unitAmount.ToString(System.Globalization.CultureInfo.InvariantCulture), _plusIconColor,
                    baseOffset: new Point(32, 0),
                    horizontalAlignment: Alignment.Start,
                    verticalAlignment: Alignment.Fill)).Layer = newIcon.Layer;
            }

            // The icon is added with Dictionary.Add. Each UIImage here is newly created, so its
            // key is not already present.
            _temporaryPlusIcons.Add(newIcon, PlusIconLifetime);
            newIcon.UpdateBounds(CurrentScreenHelper);
        }
        #endregion

        #region Update
        /// <summary>
        /// Runs the per-frame steps in order: floating icons, button enabled states, captions,
        /// GameCore accumulations, then the base update. The millisecond value passed to
        /// IncreaseAccumulations is truncated by the int cast, so a 16.7 ms frame adds 16.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            UpdatePlusIcons(gameTime);

            ChangeButtonsActivity();
            UpdateLabels();

            // The whole elapsed time in milliseconds, so a frame of 1.2 s adds 1200.
            _gameCore.IncreaseAccumulations((int)gameTime.ElapsedGameTime.TotalMilliseconds);

            base.Update(gameTime);
        }

        /// <summary>
        /// Moves every floating icon upward and counts down its lifetime. At 60 fps, elapsedTime is
        /// about 0.0167, so unitShift is about -0.83 and baseShift rounds to -1. The scaled shift
        /// keeps the fraction for the on-screen position, while the base offset moves in whole
        /// units. At 30 fps, unitShift is about -1.67 and baseShift is -2.
        /// </summary>
        private void UpdatePlusIcons(GameTime gameTime)
        {
            var plusIcons = _temporaryPlusIcons.Keys.ToList();
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            float unitShift = -elapsedTime * PlusIconSpeed;
            // Math.Round to zero digits uses the default banker's rounding. A shift of exactly
            // -0.5 therefore rounds to 0, and the base offset does not move that frame.
            int baseShift = (int)Math.Round(unitShift, 0);
            float scaledShift = CurrentScreenHelper.GetScaledUIDistance(unitShift);

            UIImage plusIcon;
            // The loop runs over a copied key list, so removing an entry inside it does not
            // disturb the enumeration. The dictionary itself is updated through its indexer.
            for (int i = plusIcons.Count - 1; i >= 0; i--)
            {
                plusIcon = plusIcons[i];
                plusIcon.ShiftBaseOffsetByY(baseShift, scaledShift);
                _temporaryPlusIcons[plusIcon] -= elapsedTime;

                if (_temporaryPlusIcons[plusIcon] <= 0.0f)
                {
                    // The entry is removed before Destroy. The child multiplier label is not
                    // tracked and goes with its icon.
                    _temporaryPlusIcons.Remove(plusIcon);
                    plusIcon.Destroy();
                }
            }
        }

        /// <summary>
        /// Only the blue buttons are toggled. The ultimate needs a war line that has red inline
        /// units and no blue eraser under that line's index, plus at least one blue charge and
        /// fewer blue erasers than there are war lines.
        /// </summary>
        private void ChangeButtonsActivity()
        {
            bool isUltimateAvailable = false;
            for (int i = 0; i < GameCore.WarLinesCount; ++i)
            {
                if ((_teams[TeamColor.Blue].Erasers.ContainsKey(i) is false)
                    && (_teams[TeamColor.Red].InlineUnits[i].Count > 0))
                {
                    isUltimateAvailable = true;
                }
            }
            // Even with a suitable line, zero EraserCharges or a full set of erasers keeps the
            // button disabled.
            isUltimateAvailable = isUltimateAvailable
                && (_teams[TeamColor.Blue].EraserCharges > 0)
                && (_teams[TeamColor.Blue].Erasers.Count < GameCore.WarLinesCount);

            if (isUltimateAvailable is false)
            {
                _blueUltimateButton.Disable();
            }
            else
            {
                _blueUltimateButton.Enable();
            }

            // The defence button is enabled when Graphonium is at least DefenceFullPrice. For
            // example, 100 against a price of 100 enables it, and 99 disables it.
            if (_teams[TeamColor.Blue].Graphonium < _teams[TeamColor.Blue].DefenceFullPrice)
            {
                _blueDefenceButton.Disable();
            }
            else
            {
                _blueDefenceButton.Enable();
            }

            // The attack button follows the same rule with AttackFullPrice. Defence and attack are
            // checked separately, so both can be enabled even if the team cannot afford both at
            // once.
            if (_teams[TeamColor.Blue].Graphonium < _teams[TeamColor.Blue].AttackFullPrice)
            {
                _blueAttackButton.Disable();
            }
            else
            {
                _blueAttackButton.Enable();
            }
        }

        /// <summary>
        /// Rewrites every caption on every frame from the current team state and the CPS cache.
        /// Nothing here is cached apart from the CPS strings.
        /// </summary>
        private void UpdateLabels()
        {
            var blueTeam = _teams[TeamColor.Blue];
            var redTeam = _teams[TeamColor.Red];

            // The CPS captions come from _teamsCPS, which is filled only by CPSChanged events. The
            // other counters are read directly from the teams.
            _blueCPSLabel.UpdateCaption(_teamsCPS[TeamColor.Blue], CurrentScreenHelper);
            _redCPSLabel.UpdateCaption(_teamsCPS[TeamColor.Red], CurrentScreenHelper);

            _blueGlorsLabel.UpdateCaption(blueTeam.Glors.ToInvariantString(), CurrentScreenHelper);
            _redGlorsLabel.UpdateCaption(redTeam.Glors.ToInvariantString(), CurrentScreenHelper);

            _blueGraphoniumCountLabel.UpdateCaption(blueTeam.Graphonium.ToInvariantString(), CurrentScreenHelper);
            _redGraphoniumCountLabel.UpdateCaption(redTeam.Graphonium.ToInvariantString(), CurrentScreenHelper);

            // The unit-count row shows RefineryProtection for each team.
            _blueUnitCountLabel.UpdateCaption(blueTeam.RefineryProtection.ToInvariantString(), CurrentScreenHelper);
            _redUnitCountLabel.UpdateCaption(redTeam.RefineryProtection.ToInvariantString(), CurrentScreenHelper);

            _blueDefenceLevelLabel.UpdateCaption(blueTeam.DefenceLevel.ToInvariantString(), CurrentScreenHelper);
            _blueDefenceCostLabel.UpdateCaption(blueTeam.DefenceFullPrice.ToInvariantString(), CurrentScreenHelper);
            // A duration of zero or below shows the localized infinity symbol instead of a number.
            if (blueTeam.DefenceBonusDuration <= 0)
            {
                _blueDefenceCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                // The remaining duration is divided by 1000 before display. For integer values
                // this truncates, so 2999 shows as 2.
                _blueDefenceCooldownLabel.UpdateCaption((blueTeam.DefenceBonusDuration / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            _redDefenceLevelLabel.UpdateCaption(redTeam.DefenceLevel.ToInvariantString(), CurrentScreenHelper);
            _redDefenceCostLabel.UpdateCaption(redTeam.DefenceFullPrice.ToInvariantString(), CurrentScreenHelper);
            if (redTeam.DefenceBonusDuration <= 0)
            {
                _redDefenceCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                _redDefenceCooldownLabel.UpdateCaption((redTeam.DefenceBonusDuration / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            _blueAttackLevelLabel.UpdateCaption(blueTeam.AttackLevel.ToInvariantString(), CurrentScreenHelper);
            _blueAttackCostLabel.UpdateCaption(blueTeam.AttackFullPrice.ToInvariantString(), CurrentScreenHelper);
            if (blueTeam.AttackBonusDuration <= 0)
            {
                _blueAttackCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                _blueAttackCooldownLabel.UpdateCaption((blueTeam.AttackBonusDuration / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            _redAttackLevelLabel.UpdateCaption(redTeam.AttackLevel.ToInvariantString(), CurrentScreenHelper);
            _redAttackCostLabel.UpdateCaption(redTeam.AttackFullPrice.ToInvariantString(), CurrentScreenHelper);
            if (redTeam.AttackBonusDuration <= 0)
            {
                _redAttackCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                _redAttackCooldownLabel.UpdateCaption((redTeam.AttackBonusDuration / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            _blueUltimateCapacityLabel.UpdateCaption(blueTeam.EraserCharges.ToInvariantString(), CurrentScreenHelper);
            // The ultimate cooldown is shown as infinity when charges already reach WarLinesCount,
            // or when every line already holds an eraser. Otherwise it shows EraserCooldown
            // divided by 1000.
            if (blueTeam.EraserCharges >= GameCore.WarLinesCount || blueTeam.Erasers.Count >= GameCore.WarLinesCount)
            {
                _blueUltimateCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                // As with the defence and attack cooldowns, an integer cooldown of 1500 would show
                // as 1.
                _blueUltimateCooldownLabel.UpdateCaption((blueTeam.EraserCooldown / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            _redUltimateCapacityLabel.UpdateCaption(redTeam.EraserCharges.ToInvariantString(), CurrentScreenHelper);
            if (redTeam.EraserCharges >= GameCore.WarLinesCount || redTeam.Erasers.Count >= GameCore.WarLinesCount)
            {
                _redUltimateCooldownLabel.UpdateCaption(CurrentLocalizer.GetString("SymbolInfinity"), CurrentScreenHelper);
            }
            else
            {
                _redUltimateCooldownLabel.UpdateCaption((redTeam.EraserCooldown / 1000).ToInvariantString(), CurrentScreenHelper);
            }

            // The escaped colons keep each field two digits wide with literal separators, giving
            // captions like 00:03:07.
            _battleTimeLabel.UpdateCaption(_gameCore.BattleTime.ToString(@"hh\:mm\:ss"), CurrentScreenHelper);
        }
        #endregion
    }
}
