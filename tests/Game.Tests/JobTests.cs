/*
 * Drives the one running game through its real scenes, HUD buttons and timers, one gameplay job
 * per test, and checks what the screens show and what is stored afterwards. Taps go through
 * GameHost, and private parts such as the HUD, the battlefield basis, the metrics manager and the
 * sound loops are read by field name with GameHost.Private. Frames runs whole game frames with the
 * AI included, while Simulate steps only the battlefield. Every test begins at the main menu, and
 * Dispose returns there out of battle, because all tests share the same game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InfinityWarclicker.Data;
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.GamePlay.Scenes;
using InfinityWarclicker.GamePlay.Units;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// One test a job of the running game, driven as its buttons and timers drive it.
    /// </summary>
    [Collection("Game")]
    public class JobTests : IDisposable
    {
        private readonly GameHost _host;
        private readonly GameCore _core;
        private readonly EventSystem _events;
        private readonly SceneNavigator _navigator;
        private readonly MainMenuScene _menu;
        private readonly BattlefieldScene _battlefield;

        /// <summary>
        /// xUnit hands every test the single GameHost of the Game collection, and tests in one
        /// collection never run in parallel, so game state carries over from test to test.
        /// </summary>
        public JobTests(GameHost host)
        {
            _host = host;
            _core = host.Resolve<GameCore>();
            _events = host.Resolve<EventSystem>();
            _navigator = host.Resolve<SceneNavigator>();
            _menu = host.Scene<MainMenuScene>("MainMenu");
            _battlefield = host.Scene<BattlefieldScene>("Battlefield");
            host.Run(() => _navigator.Navigate("MainMenu"));
        }

        public void Dispose()
        {
            // Returns to MainMenu and cancels any battle, so the next test on the shared game
            // starts from the menu.
            _host.Run(() =>
            {
                _navigator.Navigate("MainMenu");
                _core.CancelBattle();
            });
        }

        private Team Blue => _core.Teams[TeamColor.Blue];
        private Team Red => _core.Teams[TeamColor.Red];
        /// <summary>
        /// These read BattlefieldScene's private _ui and _basis fields, and a named button field of
        /// the HUD.
        /// </summary>
        private BattlefieldUI Hud => GameHost.Private<BattlefieldUI>(_battlefield, "_ui");
        private BattlefieldBasis Field => GameHost.Private<BattlefieldBasis>(_battlefield, "_basis");
        private UIButton HudButton(string name) => GameHost.Private<UIButton>(Hud, name);

        /// <summary>
        /// Taps the menu's to-battle caption as a player would, and stops the test at once if the
        /// battlefield did not open.
        /// </summary>
        private void StartBattle()
        {
            _host.Tap(_menu, Strings.CaptionToBattle);
            Assert.Same(_battlefield, _host.CurrentScene);
        }

        /// <summary>
        /// Advances the battlefield alone (no AI, no taps) by whole steps of game time.
        /// </summary>
        private void Simulate(int steps, int milliseconds)
        {
            _host.Run(() =>
            {
                for (int i = 0; i < steps; i++)
                {
                    // Total time stays zero and each step has a fixed elapsed time, so N steps
                    // advance the battlefield by exactly N × milliseconds.
                    Field.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
                }
            });
        }

        /// <summary>
        /// Teleports take the fallen side's refinery, the field ends the battle, and the end
        /// screen counts its total up for its 2 s.
        /// </summary>
        private T EndBattle<T>(TeamColor fallen, string sceneName) where T : AbstractUI, IScene
        {
            // Runs 150 conquer requests against the fallen side, whose refinery protection starts
            // at 150. One 10 ms field step then lets the battlefield end the battle and switch
            // scenes.
            _host.Run(() => { for (int i = 0; i < 150; i++) _events.RaiseConquerRequested(fallen); });
            Simulate(1, 10);
            var scene = _host.Scene<T>(sceneName);
            Assert.Same(scene, _host.CurrentScene);
            // 25 steps of 100 ms give 2.5 s, which outlasts the 2 s count-up.
            _host.Run(() => { for (int i = 0; i < 25; i++) scene.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100))); });
            return scene;
        }

        [Fact]
        public void MainMenuShowsLifetimeStatsAndVersion()
        {
            _host.Run(() =>
            {
                _core.CurrentPlayerData.GlorsTotal = 4321;
                _core.CurrentPlayerData.RefineriesTotal = 7;
                // 90061 s is 86400 + 3600 + 60 + 1, which is 1 day, 1 h, 1 min and 1 s, shown as
                // 001.01:01:01.
                _core.CurrentPlayerData.TicksTotal = TimeSpan.FromSeconds(90061).Ticks;
                // Leaving the menu and coming back makes it show the changed player data.
                _navigator.Navigate("Creators");
                _navigator.Navigate("MainMenu");
            });

            List<string> captions = GameHost.Captions(_menu);
            Assert.Contains("4321", captions);
            Assert.Contains("7", captions);
            Assert.Contains("001.01:01:01", captions);
            Assert.Contains(_core.CurrentPlayerData.ThreatLevelCurrent.ToString(), captions);
            Assert.Contains("Версия 2.20.136", captions);
        }

        [Fact]
        public void ToBattleOpensTheBattlefieldWithItsHudAndTheAiPlaysRed()
        {
            StartBattle();
            Assert.Equal(GameState.Battle, _core.State);

            // 100 whole frames, with the AI included, must see Red mobilize something.
            _host.Frames(100);

            Assert.True(Red.TotalUnitsMobilized > 0, "the AI mobilized nothing");
            List<string> captions = GameHost.Captions(Hud);
            // 150 is the starting refinery protection. The HUD also shows the infinity symbol and
            // the battle time as hh:mm:ss.
            Assert.Contains("150", captions);
            Assert.Contains(Strings.SymbolInfinity, captions);
            Assert.Contains(_core.BattleTime.ToString(@"hh\:mm\:ss"), captions);
        }

        [Fact]
        public void TappingTheRefineryAddsGraphoniumWithMultiplierIdleBonusAndPlusIcon()
        {
            StartBattle();
            UIButton refinery = HudButton("_blueGraphoniumButton");
            var confirmed = new List<int>();
            // The event carries either side's color, so only Blue's amounts are kept.
            _events.RefineGraphoniumConfirmed += (color, amount) => { if (color == TeamColor.Blue) confirmed.Add(amount); };

            _host.Tap(refinery);
            // The wait between taps builds an idle bonus, so the second tap pays at least 2.
            _host.Frames(70);
            int before = Blue.Graphonium;
            _host.Tap(refinery);

            Assert.Equal(1, confirmed[0]);
            Assert.True(confirmed[1] >= 2, "no idle bonus after a second of waiting");
            Assert.Equal(before + confirmed[1], Blue.Graphonium);
            // The newest UIImage on the refinery button is the plus icon, labelled "x" followed by
            // the amount just paid.
            UIImage icon = refinery.Nodes.OfType<UIImage>().Last();
            Assert.Equal("x" + confirmed[1], icon.Nodes.OfType<UILabel>().Single().Caption);
        }

        [Fact]
        public void MobilizedUnitsSpawnMoveFightAndTeleportIntoTheEnemyRefinery()
        {
            StartBattle();
            var sounds = new HashSet<string>();
            _events.SoundEffectRequested += name => sounds.Add(name);

            _host.Tap(HudButton("_blueMelterButton"));
            _host.Tap(HudButton("_blueDeviderButton"));
            _host.Tap(HudButton("_blueDissolverButton"));
            // One 10 ms step spawns the three units. Their lanes are not fixed, so all lanes are
            // searched and the tags are sorted before comparing.
            Simulate(1, 10);

            List<string> spawned = Blue.InlineUnits.SelectMany(line => line).Select(unit => unit.Tag).ToList();
            Assert.Equal(new[] { "Devider", "Dissolver", "Melter" }, spawned.OrderBy(tag => tag));
            Unit runner = Blue.InlineUnits.First(line => line.Count > 0)[0];
            // Pushing the first unit 42 along x puts it in Teleport on the next step.
            _host.Run(() => runner.ShiftByX(42f, _host.Resolve<ScreenHelper>()));
            Simulate(1, 10);
            Assert.Equal(UnitState.Teleport, runner.Animator.State);
            // 1.3 s more completes the teleport, which costs Red one point of protection (150 →
            // 149).
            Simulate(13, 100);
            Assert.Equal(149, Red.RefineryProtection);
            Simulate(10, 100);
            Assert.All(Blue.InlineUnits.SelectMany(line => line), unit => Assert.True(unit.IngamePosition.X > -26f));

            // Fifteen of each unit type are confirmed for both sides. 1500 steps of 100 ms, 150 s
            // of field time, then let the lanes fight, so every effect sound, some eliminations
            // and some refinery damage are expected.
            _host.Run(() =>
            {
                foreach (string unit in new[] { "Devider", "Melter", "Dissolver" })
                {
                    _events.RaiseCreateUnitConfirmed(TeamColor.Blue, unit, 15);
                    _events.RaiseCreateUnitConfirmed(TeamColor.Red, unit, 15);
                }
            });
            Simulate(1500, 100);

            Assert.Contains("LightningEffect", sounds);
            Assert.Contains("PlasmaxeEffect", sounds);
            Assert.Contains("ThermiteLaunchEffect", sounds);
            Assert.Contains("TeleportationEffect", sounds);
            Assert.True(Blue.TotalUnitsEliminated + Red.TotalUnitsEliminated > 0);
            Assert.True(Blue.RefineryProtection < 150 || Red.RefineryProtection < 150);
        }

        [Fact]
        public void BoostsAreBoughtWhenAffordableAndLastTenSeconds()
        {
            StartBattle();
            UIButton defence = HudButton("_blueDefenceButton");
            UIButton refinery = HudButton("_blueGraphoniumButton");
            // One frame lets the HUD refresh its button states. With no graphonium, defence is
            // disabled.
            _host.Frames(1);
            Assert.False(defence.IsEnabled);

            // Taps until 25, the level-1 boost price, then runs one frame so the defence button
            // becomes enabled.
            while (Blue.Graphonium < 25)
            {
                _host.Tap(refinery);
            }
            _host.Frames(1);
            int graphonium = Blue.Graphonium;
            _host.Tap(defence);

            Assert.Equal(2, Blue.DefenceLevel);
            Assert.Equal(graphonium - 25, Blue.Graphonium);
            // After 20 × 500 ms = 10 s the boost still holds. The next 500 ms step ends it, and
            // defence falls back to level 1.
            Simulate(20, 500);
            Assert.Equal(2, Blue.DefenceLevel);
            Simulate(1, 500);
            Assert.Equal(1, Blue.DefenceLevel);
        }

        [Fact]
        public void EraserChargesEveryTenSecondsAndSweepsTheBusiestLane()
        {
            StartBattle();
            // Three Red Deviders give the eraser something to eliminate.
            _host.Run(() => _events.RaiseCreateUnitConfirmed(TeamColor.Red, "Devider", 3));
            // 10 s of field time yields exactly one eraser charge. One frame then enables the
            // ultimate button.
            Simulate(20, 500);
            Assert.Equal(1, Blue.EraserCharges);
            _host.Frames(1);
            int eliminated = Blue.TotalUnitsEliminated;

            // One eraser starts, keyed by lane, and the charge is spent. 20 s later the eraser is
            // gone, Red's units in that lane are gone, and Blue's elimination count has risen.
            _host.Tap(HudButton("_blueUltimateButton"));

            Assert.Single(Blue.Erasers);
            Assert.Equal(0, Blue.EraserCharges);
            int line = Blue.Erasers.Keys.Single();
            Simulate(200, 100);
            Assert.Empty(Blue.Erasers);
            Assert.True(Blue.TotalUnitsEliminated > eliminated);
            Assert.Empty(Red.InlineUnits[line]);
        }

        [Fact]
        public void ClicksPerSecondAreShownForBothSides()
        {
            StartBattle();
            MetricsManager metrics = GameHost.Private<MetricsManager>(_host.Game, "_metrics");
            // A window is two 600 ms metric updates, 1.2 s in all. The first window runs before
            // the taps, so the second counts only the clicks made between the two windows.
            void Window() => _host.Run(() =>
            {
                metrics.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(600)));
                metrics.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(600)));
            });
            Window();

            for (int i = 0; i < 3; i++) _host.Tap(HudButton("_blueGraphoniumButton"));
            // A unit request counts as a click just like a refine, so Red shows 2.
            _host.Run(() => _events.RaiseCreateUnitRequested(TeamColor.Red, "Melter"));
            _host.Run(() => _events.RaiseRefineGraphoniumRequested(TeamColor.Red));
            Window();
            // One frame for the HUD to copy the counts into its labels.
            _host.Frames(1);

            Assert.Equal("3", GameHost.Private<UILabel>(Hud, "_blueCPSLabel").Caption);
            Assert.Equal("2", GameHost.Private<UILabel>(Hud, "_redCPSLabel").Caption);
        }

        [Fact]
        public void VictoryShowsTheCreditedTotalAndConfirmCreditsIt()
        {
            StartBattle();
            _host.Tap(HudButton("_blueGraphoniumButton"));
            PlayerData player = _core.CurrentPlayerData;
            // Values from before the battle, used to check what Confirm adds.
            int glors = player.GlorsTotal, level = player.ThreatLevelCurrent, refineries = player.RefineriesTotal;

            var victory = EndBattle<VictoryScene>(TeamColor.Red, "Victory");
            // CalculateGlors(true) recomputes the total that the Victory screen counted up to.
            int total = _core.CalculateGlors(true);
            Assert.Contains(total.ToString(), GameHost.Captions(victory));

            _host.Tap(victory, Strings.CaptionConfirm);

            Assert.Same(_menu, _host.CurrentScene);
            Assert.Equal(glors + total, player.GlorsTotal);
            // The threat level rises by one, but never past 10.
            Assert.Equal(Math.Min(level + 1, 10), player.ThreatLevelCurrent);
            Assert.Equal(refineries + 1, player.RefineriesTotal);
            // Restarted gives a new DataManager over the same files, so what it reads was really
            // saved.
            DataManager restarted = _host.Restarted();
            Assert.Equal(glors + total, restarted.LoadPlayerData().GlorsTotal);
            // The stored result carries the threat level the battle was fought at, not the raised
            // one.
            Assert.Contains(restarted.LoadOrderedBattleResults(), r => r.IsWin && r.Glors == total && r.DifficultyLevel == level);
        }

        [Fact]
        public void DefeatShowsItsTotalAndRetreatCreditsItWithoutRaisingTheThreat()
        {
            StartBattle();
            PlayerData player = _core.CurrentPlayerData;
            int glors = player.GlorsTotal, level = player.ThreatLevelCurrent;

            var defeat = EndBattle<DefeatScene>(TeamColor.Blue, "Defeat");
            int total = _core.CalculateGlors(false);
            Assert.Contains(total.ToString(), GameHost.Captions(defeat));

            _host.Tap(defeat, Strings.CaptionRetreat);

            Assert.Same(_menu, _host.CurrentScene);
            Assert.Equal(glors + total, player.GlorsTotal);
            // A defeat credits its glors but keeps the threat level unchanged.
            Assert.Equal(level, player.ThreatLevelCurrent);
            Assert.Contains(_host.Restarted().LoadOrderedBattleResults(), r => !r.IsWin && r.Glors == total);
        }

        [Fact]
        public void PauseReturnsToTheMenuWhichOffersContinueAndSurrender()
        {
            StartBattle();
            int results = _host.Resolve<DataManager>().LoadOrderedBattleResults().Count;
            _host.Frames(5);
            TimeSpan time = _core.BattleTime;

            // The HUD's first active element pauses the battle. The menu it opens leaves out the
            // to-battle option.
            _host.Tap(GameHost.ActiveElements(Hud)[0]);
            Assert.Same(_menu, _host.CurrentScene);
            Assert.DoesNotContain(Strings.CaptionToBattle, GameHost.Captions(_menu));
            _host.Tap(_menu, Strings.CaptionContinue);
            Assert.Same(_battlefield, _host.CurrentScene);
            // Continue resumes the same battle, so the battle clock has not gone back.
            Assert.True(_core.BattleTime >= time);

            _host.Tap(GameHost.ActiveElements(Hud)[0]);
            // Surrender ends the battle without storing a result, and the menu offers to-battle
            // again.
            _host.Tap(_menu, Strings.CaptionSurrender);

            Assert.Equal(GameState.PreparingToBattle, _core.State);
            Assert.Contains(Strings.CaptionToBattle, GameHost.Captions(_menu));
            Assert.DoesNotContain(Strings.CaptionSurrender, GameHost.Captions(_menu));
            Assert.Equal(results, _host.Resolve<DataManager>().LoadOrderedBattleResults().Count);
        }

        [Fact]
        public void ThreatLevelMovesWithinOneAndTheBestLevelAndIsSaved()
        {
            UIActiveElement increase = GameHost.Element(_menu, Strings.CaptionIncrease);
            UIActiveElement decrease = GameHost.Element(_menu, Strings.CaptionDecrease);
            // The best and current levels are both set to 3, then a trip to Creators makes the
            // menu show them.
            _host.Run(() =>
            {
                _core.CurrentPlayerData.ThreatLevelMax = 3;
                _core.CurrentPlayerData.ThreatLevelCurrent = 3;
                _navigator.Navigate("Creators");
                _navigator.Navigate("MainMenu");
            });
            // At the best level, increase is disabled.
            Assert.False(increase.IsEnabled);

            _host.Tap(decrease);
            _host.Tap(decrease);
            Assert.Equal(1, _core.CurrentPlayerData.ThreatLevelCurrent);
            Assert.False(decrease.IsEnabled);
            // Each change is saved at once, as a restarted DataManager reads it back.
            Assert.Equal(1, _host.Restarted().LoadPlayerData().ThreatLevelCurrent);

            _host.Tap(increase);
            Assert.Equal(2, _host.Restarted().LoadPlayerData().ThreatLevelCurrent);
            StartBattle();
            _host.Tap(GameHost.ActiveElements(Hud)[0]);
            // While a battle is paused, neither threat button is enabled.
            Assert.False(increase.IsEnabled || decrease.IsEnabled);
        }

        [Fact]
        public void RatingShowsStoredResultsHighestFirstTenAPage()
        {
            DataManager data = _host.Resolve<DataManager>();
            _host.Run(() =>
            {
                for (int i = 0; i < 15; i++)
                {
                    // Glors from 900000 up rank these 15 results above what other tests stored.
                    // 3725 s is 1 h 2 min 5 s, shown as 01:02:05.
                    data.SaveBattleResult(new BattleResult { Glors = 900000 + i, DifficultyLevel = 4, BattleDuration = 3725, IsWin = i % 2 == 0 });
                }
            });
            var rating = _host.Scene<RatingScene>("Rating");

            _host.Tap(_menu, Strings.CaptionRating);
            List<string> page1 = GameHost.Captions(rating);
            // At ten results a page, page 1 holds 900014 down to 900005. Page 2 starts at rank 11
            // with 900004 and includes 900000.
            _host.Tap(rating, "2");
            List<string> page2 = GameHost.Captions(rating);
            _host.Tap(rating, "10");
            List<string> page10 = GameHost.Captions(rating);
            _host.Tap(rating, Strings.CaptionBack);

            Assert.Contains("900014", page1);
            Assert.Contains("900005", page1);
            Assert.DoesNotContain("900004", page1);
            Assert.Contains("01:02:05", page1);
            Assert.Contains("11", page2);
            Assert.Contains("900004", page2);
            Assert.Contains("900000", page2);
            Assert.DoesNotContain("900005", page2);
            Assert.DoesNotContain("91", page10);
            Assert.Same(_menu, _host.CurrentScene);
        }

        [Fact]
        public void SettingsApplySavesOnlyAfterAToggleAndTheMusicFollows()
        {
            var settings = _host.Scene<SettingsScene>("Settings");
            string file = Path.Combine(_host.Home, "Documents", "DroidUserSettings");
            _host.Tap(_menu, Strings.CaptionSettings);
            // The music check box is the last check box on the settings screen, and it starts
            // checked.
            UICheckBox music = GameHost.ActiveElements(settings).OfType<UICheckBox>().Last();
            Assert.True(music.IsChecked);

            // Apply with nothing toggled writes nothing, so the settings file stays empty.
            _host.Tap(settings, Strings.CaptionApply);
            Assert.Equal("", File.ReadAllText(file));

            _host.Tap(music);
            _host.Tap(settings, Strings.CaptionApply);
            // Two frames let the music react to the applied change before MediaPlayer is checked.
            _host.Frames(2);
            Assert.False(_host.Restarted().LoadGameSettings().MusicEnabled);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            _host.Tap(music);
            _host.Tap(settings, Strings.CaptionApply);
            _host.Frames(2);
            Assert.True(_host.Restarted().LoadGameSettings().MusicEnabled);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            _host.Tap(settings, Strings.CaptionBack);
            Assert.Same(_menu, _host.CurrentScene);
        }

        [Fact]
        public void CreatorsScreenListsTheCreatorsAndGoesBack()
        {
            var creators = _host.Scene<CreatorsScene>("Creators");

            _host.Tap(_menu, Strings.CaptionCreators);
            Assert.Same(creators, _host.CurrentScene);
            // The creators' names appear among the screen's captions.
            Assert.Contains("Jordan Miller", GameHost.Captions(creators));
            _host.Tap(creators, Strings.CaptionBack);

            Assert.Same(_menu, _host.CurrentScene);
        }

        [Fact]
        public void LikeItOpensTheStorePageThroughAViewIntent()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // The view intent ends up written to the console. Console output is captured here and
            // restored in finally, even if the tap throws.
            Console.SetOut(output);
            try
            {
                _host.Tap(_menu, Strings.CaptionLikeIt);
            }
            finally
            {
                Console.SetOut(console);
            }

            // The expected line is the intent's action, a space, and the store page URI.
            Assert.Equal("android.intent.action.VIEW https://play.google.com/store/apps/details?id=valrivo.InfinityWarclickerGame", output.ToString().Trim());
        }

        [Fact]
        public void MusicPlaysAndEffectsFollowTheSettings()
        {
            SoundManager sound = _host.Resolve<SoundManager>();
            // SoundManager's private looping eraser sounds, one per team color.
            var eraserLoops = GameHost.Private<Dictionary<TeamColor, SoundEffectInstance>>(sound, "_eraserLoops");
            // Two frames are enough for the background music to be playing.
            _host.Frames(2);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            _host.Run(() => _events.RaiseEraserStart(TeamColor.Blue));
            Assert.Equal(SoundState.Playing, eraserLoops[TeamColor.Blue].State);
            _host.Run(() =>
            {
                // The loop is stopped first, so a Playing state afterwards could only come from
                // the new start, which disabled effects must prevent.
                eraserLoops[TeamColor.Blue].Stop();
                _events.RaiseGameSettingsChanged(new GameSettings { MusicEnabled = true, SoundEffectsEnabled = false });
                _events.RaiseEraserStart(TeamColor.Blue);
            });
            Assert.NotEqual(SoundState.Playing, eraserLoops[TeamColor.Blue].State);
            // A new default GameSettings is raised last, for the tests that follow on the same
            // game.
            _host.Run(() => _events.RaiseGameSettingsChanged(new GameSettings()));
        }
    }
}
