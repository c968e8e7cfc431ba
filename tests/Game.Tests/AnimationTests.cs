/*
 * Checks how Animation picks sprite-sheet rectangles as elapsed milliseconds are played, with no
 * texture, and how SceneNavigator turns Navigate and NavigateBack into scene-change requests on an
 * EventSystem. Each Animation is started, then fed Play calls while CurrentFrame and IsPlaying are
 * read.
 */
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.Tools;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Xunit;

namespace InfinityWarclicker.Tests
{
    public class AnimationTests
    {
        [Fact]
        public void FramesAreCutInReadingOrderFromTheStartCell()
        {
            // The asserted rectangles imply 140-pixel cells in rows of 17 and 36 ms frames: start
            // cell 31 is column 14 of row 1, so x = 14 × 140 = 1960 and y = 140.
            var animation = new Animation(null, 17, 17, new Point(140, 140), false, 36, 31, 90);
            animation.Start();

            Assert.Equal(new Rectangle(1960, 140, 140, 140), animation.CurrentFrame);
            // 72 ms is two frames, giving cell 33 at column 16 (x = 2240). One more frame runs
            // past the row end to cell 34, which is column 0 of row 2 (y = 280).
            animation.Play(72);
            Assert.Equal(new Rectangle(2240, 140, 140, 140), animation.CurrentFrame);
            animation.Play(36);
            Assert.Equal(new Rectangle(0, 280, 140, 140), animation.CurrentFrame);
        }

        [Fact]
        public void LoopedAnimationWrapsAndAOneShotStopsAtItsEnd()
        {
            // Frames advance every 10 ms from cell 0. 25 ms reaches cell 2 (x = 20), and the next
            // 10 ms wraps the looped animation back to cell 0, so its range ends at cell 2.
            var looped = new Animation(null, 10, 10, new Point(10, 10), true, 10, 0, 2);
            var oneShot = new Animation(null, 10, 10, new Point(10, 10), false, 10, 0, 2);
            looped.Start();
            oneShot.Start();

            looped.Play(25);
            Assert.Equal(new Rectangle(20, 0, 10, 10), looped.CurrentFrame);
            looped.Play(10);
            Assert.Equal(new Rectangle(0, 0, 10, 10), looped.CurrentFrame);
            Assert.True(looped.IsPlaying);

            oneShot.Play(30);
            Assert.False(oneShot.IsPlaying);
        }
    }

    public class SceneNavigatorTests
    {
        [Fact]
        public void BackGoesOneStepOnly()
        {
            var events = new EventSystem();
            var requests = new List<string>();
            events.SceneChangeRequested += requests.Add;
            var navigator = new SceneNavigator(events);

            navigator.Navigate("MainMenu");
            navigator.Navigate("Settings");
            // The second NavigateBack, made with no earlier scene left, raises no request and
            // leaves MainMenu current.
            navigator.NavigateBack();
            navigator.NavigateBack();

            Assert.Equal(new[] { "MainMenu", "Settings", "MainMenu" }, requests);
            Assert.Equal("MainMenu", navigator.CurrentScene);
        }
    }
}
