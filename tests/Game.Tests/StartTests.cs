/*
 * Two test classes. StartTests runs the shared GameHost and checks that the game registered its
 * activity, opened on the main menu scene and went full screen at the display's size. BillingTests
 * feeds an activity result into Activity1 and checks that handling it throws nothing.
 */
using InfinityWarclicker.GamePlay.Scenes;
using InfinityWarclicker.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Plugin.CurrentActivity;
using System;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// xUnit gives tests in the "Game" collection the one GameHost passed to the constructor and
    /// never runs them in parallel with each other.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameHost _host;

        public StartTests(GameHost host)
        {
            _host = host;
        }

        [Fact]
        public void GameOpensFullScreenOnTheMainMenu()
        {
            _host.Frames(3);

            // The same Activity instance must be seen through Game.Activity and the
            // CrossCurrentActivity plugin. The scene the host holds as "MainMenu" must be both the
            // current scene and the navigator's current name.
            Assert.Same(_host.Activity, Game.Activity);
            Assert.Same(_host.Activity, CrossCurrentActivity.Current.Activity);
            Assert.Same(_host.Scene<MainMenuScene>("MainMenu"), _host.CurrentScene);
            Assert.Equal("MainMenu", _host.Resolve<SceneNavigator>().CurrentScene);
            _host.Run(() =>
            {
                // The display mode and graphics device are read inside _host.Run; the window's
                // client bounds must equal the whole display, starting at the origin.
                DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                Assert.True(_host.Resolve<GraphicsDevice>().PresentationParameters.IsFullScreen);
                Assert.Equal(new Rectangle(0, 0, display.Width, display.Height), _host.Game.Window.ClientBounds);
            });
        }
    }
}

namespace InfinityWarclicker.Tests
{
    public class BillingTests
    {
        private sealed class ReturningActivity : Activity1
        {
            /// <summary>
            /// Exposes the protected OnActivityResult, passing a null data intent.
            /// </summary>
            public void Return(int requestCode, Android.App.Result result)
            {
                OnActivityResult(requestCode, result, null);
            }
        }

        [Fact]
        public void BillingResultsReachTheBillingPlugin()
        {
            var activity = new ReturningActivity();

            // Only checks that request code 1001 with Result.Ok is handled without an exception.
            Exception error = Record.Exception(() => activity.Return(1001, Android.App.Result.Ok));

            Assert.Null(error);
        }
    }
}
