/*
 * Tests of screen layout that build a ScreenHelper over a stub window with fixed client bounds.
 * They check the integer rectangles GetScreenRectangle gives for interface offsets and sizes, and
 * where UpdateScreenXYPosition places world anchors. One test also checks that a UIPanel child
 * follows its parent's shift once, both at once and after a later relayout.
 */
using System;
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// Layout of the 1280x640 interface and the 2000x1000 world in a window wider and one narrower
    /// than 2:1.
    /// </summary>
    public class ScreenHelperTests
    {
        /// <summary>
        /// Each helper gets a fresh EventSystem and a window whose client bounds alone set the
        /// size, so every test lays out against a known resolution.
        /// </summary>
        private static ScreenHelper Helper(int width, int height)
        {
            return new ScreenHelper(new SizedWindow(new Rectangle(0, 0, width, height)), new EventSystem());
        }

        [Fact]
        public void WideWindowFitsByHeightAndCentresTheWorld()
        {
            // 2560x720 is wider than 2:1, so the 1280x640 interface scales by 720/640 = 1.125. The
            // offset (10,20) becomes (11.25,22.5) and the size (100,50) becomes (112.5,56.25),
            // truncated to the integers asserted below.
            ScreenHelper helper = Helper(2560, 720);
            var parent = new Rectangle(0, 0, 2560, 720);

            Assert.Equal(new Rectangle(11, 22, 112, 56), helper.GetScreenRectangle(parent, new Point(10, 20), new Point(100, 50), Alignment.Start, Alignment.Start));
            // End measures from the far edges: x = 2560 − 11.25 − 112.5 = 2436.25 and y = 720 −
            // 22.5 − 56.25 = 641.25, both truncated.
            Assert.Equal(new Rectangle(2436, 641, 112, 56), helper.GetScreenRectangle(parent, new Point(10, 20), new Point(100, 50), Alignment.End, Alignment.End));
            // With a nonzero width, Fill gives the same x as centring the scaled width: (2560 −
            // 112.5) / 2 = 1223.75, truncated to 1223.
            Assert.Equal(new Rectangle(1223, 22, 112, 56), helper.GetScreenRectangle(parent, new Point(10, 20), new Point(100, 50), Alignment.Fill, Alignment.Start));
            // With a zero width, Fill stretches between the scaled offsets on both sides: 2560 −
            // 11.25 − 11.25 = 2537.5, truncated to 2537.
            Assert.Equal(new Rectangle(11, 22, 2537, 56), helper.GetScreenRectangle(parent, new Point(10, 20), new Point(0, 50), Alignment.Fill, Alignment.Start));

            var anchor = new Anchor(null, new Vector2(5, 0));
            // The world scales by 720/1000 = 0.72 here. A y of zero lands on the window's vertical
            // middle, 360, and x 5 lands 144 pixels right of the centre, 1280.
            helper.UpdateScreenXYPosition(anchor);
            Assert.Equal(new Vector2(1424, 360), anchor.ScreenPosition);
        }

        [Fact]
        public void NarrowWindowFitsByWidthAndLetterboxesTheWorld()
        {
            // 1280x1024 is narrower than 2:1, so the interface scales by 1280/1280 = 1 and End on
            // y gives 1024 − 20 − 50 = 954.
            ScreenHelper helper = Helper(1280, 1024);
            var parent = new Rectangle(0, 0, 1280, 1024);

            Assert.Equal(new Rectangle(10, 954, 100, 50), helper.GetScreenRectangle(parent, new Point(10, 20), new Point(100, 50), Alignment.Start, Alignment.End));
            // A full-size Fill rectangle shows the interface band letterboxed with (1024 − 640) /
            // 2 = 192 pixels above and below.
            Assert.Equal(new Rectangle(0, 192, 1280, 640), helper.GetScreenRectangle(parent, Point.Zero, new Point(1280, 640), Alignment.Fill, Alignment.Fill));

            var anchor = new Anchor(null, new Vector2(0, 10));
            // The world scales by 1280/2000 = 0.64, making it 640 pixels tall. An x of zero lands
            // on the horizontal centre, 640, and y 10 lands 179.2 below the centre, 512.
            helper.UpdateScreenXYPosition(anchor);
            Assert.Equal(new Vector2(640, 691.2f), anchor.ScreenPosition);
        }

        [Fact]
        public void AShiftedParentCarriesItsChildOnceAlsoAfterRelayout()
        {
            ScreenHelper helper = Helper(1280, 640);
            var parent = new UIPanel(null, new Point(100, 100), new Point(200, 200), Alignment.Start, Alignment.Start);
            var child = new UIPanel(null, new Point(10, 20), new Point(50, 50), Alignment.Start, Alignment.Start);
            child.ChangeRoot(parent);
            // The scale is 1 at 1280x640, so the child starts at (100 + 10, 100 + 20) = (110,120).
            parent.UpdateBounds(helper);

            // Shifting the parent by (30,−40) moves the child to (140,80). The second UpdateBounds
            // must leave it there, so the shift is counted exactly once and is not added again on
            // relayout.
            parent.ShiftBaseOffsetByXY(30, -40, 30f, -40f);
            Assert.Equal(new Vector2(140, 80), child.Position);
            parent.UpdateBounds(helper);
            Assert.Equal(new Vector2(140, 80), child.Position);
        }

        /// <summary>
        /// A GameWindow whose only meaningful member is the fixed ClientBounds. The other abstract
        /// members get inert values or empty bodies so the type can be instantiated.
        /// </summary>
        private sealed class SizedWindow : GameWindow
        {
            private readonly Rectangle _bounds;

            public SizedWindow(Rectangle bounds)
            {
                _bounds = bounds;
            }

            public override bool AllowUserResizing { get; set; }
            public override Rectangle ClientBounds => _bounds;
            public override Point Position { get; set; }
            public override DisplayOrientation CurrentOrientation => DisplayOrientation.LandscapeLeft;
            public override IntPtr Handle => IntPtr.Zero;
            public override string ScreenDeviceName => "";
            public override void BeginScreenDeviceChange(bool willBeFullScreen) { }
            public override void EndScreenDeviceChange(string screenDeviceName, int clientWidth, int clientHeight) { }
            protected override void SetSupportedOrientations(DisplayOrientation orientations) { }
            protected override void SetTitle(string title) { }
        }
    }
}
