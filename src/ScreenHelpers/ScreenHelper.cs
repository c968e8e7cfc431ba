/*
 * Turns the window's client size into two scale factors and draws the UI and ingame element trees
 * with them. UI layout is measured against a 1280x640 base and the game world against a 2000x1000
 * base area, centered in the window. The constructor registers a draw delegate per element tag,
 * subscribes to window resizes and computes the scales once, so they are set before the first
 * draw. Each resize recomputes the scales and then raises the scale-changed event. Ingame
 * positions are mapped from meters to screen pixels by the UpdateScreen*Position methods, and UI
 * rectangles come from GetScreenRectangle using the parent rectangle, base offsets and alignment.
 */
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.GamePlay.Attacks;
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Ultimates;
using InfinityWarclicker.GamePlay.Units;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace InfinityWarclicker.ScreenHelpers
{
    public class ScreenHelper
    {
        private const float BaseIngameScreenWidth = 2000; //meters
        private const float BaseIngameScreenHeight = 1000; //meters
        private const float HalfBaseIngameScreenWidth = 1000; //meters
        private const float HalfBaseIngameScreenHeight = 500.0f; //meters
        /// <summary>
        /// The ratio is 2. Windows narrower than 2:1 are fitted to their width, and wider ones to
        /// their height, so the whole base area stays visible.
        /// </summary>
        private const float BaseWidthHeightRatio = BaseIngameScreenWidth / BaseIngameScreenHeight;

        /// <summary>
        /// UI scale is window width / 1280 or height / 640, so a 1280-wide window fitted by width
        /// gets scale 1.
        /// </summary>
        private const float BaseUIWidthDivision = 1 / 1280f;
        private const float BaseUIHeightDivision = 1 / 640f;

        /// <summary>
        /// 5/10000 equals 1/2000, so the ingame scale is width / 2000 or height / 1000, matching
        /// the base world area.
        /// </summary>
        private const float BaseIngameWidthDivision = 5 / 10000f;
        private const float BaseIngameHeightDivision = 1 / 1000f;
        
        /// <summary>
        /// The two axes use different factors, 40 and 28, so one meter of Y spans fewer base pixels
        /// than one meter of X.
        /// </summary>
        private const float PixelsInMeterHorizontal = 40f;
        private const float PixelsInMeterVertical = 28f;
        public const float cosA = 0.7071f;
        /// <summary>
        /// Read from the window on every access, so it always reflects the current client size.
        /// </summary>
        public Rectangle ScreenRectangle => _gameWindow.ClientBounds;
        public const int BaseUIScreenWidth = 1280;
        public const int BaseUIScreenHeight = 640;

        private GameWindow _gameWindow;
        private EventSystem _eventSystem;
        /// <summary>
        /// Zero origin shared by every UI draw, so UI elements are placed by their top-left corner.
        /// </summary>
        private Vector2 _originVector;

        /// <summary>
        /// Both maps are keyed by element Tag. The UI lookup uses the indexer, so an unregistered
        /// UI tag throws KeyNotFoundException. The ingame lookup uses TryGetValue, so an
        /// unregistered tag is simply not drawn.
        /// </summary>
        private Dictionary<string, Action<SpriteBatch, UI.UIElement>> _uiDrawers;
        private Dictionary<string, Action<SpriteBatch, IngameElement>> _ingameDrawers;


        /// <summary>
        /// True when scales follow the window width, false when they follow the height.
        /// </summary>
        private bool _isHorizontalAdjustment = true;
        private float _uiScale = 1;
        /// <summary>
        /// Stays 0 until RecountScale runs; the constructor runs it before returning.
        /// </summary>
        private float _ingameScale;
        /// <summary>
        /// Screen position of the base world area's top-left corner after scaling, which centers
        /// that area in the window.
        /// </summary>
        private float _screenIngameOffsetX;
        private float _screenIngameOffsetY;

        public ScreenHelper(GameWindow gameWindow, EventSystem eventSystem)
        {
            _gameWindow = gameWindow;
            _eventSystem = eventSystem;
            _originVector = new Vector2(0, 0);

            _uiDrawers = new Dictionary<string, Action<SpriteBatch, UIElement>>();

            _uiDrawers["UIPanel"] = DrawUIPanel;
            _uiDrawers["UIButton"] = DrawUIButton;
            _uiDrawers["UICheckBox"] = DrawUICheckBox;
            _uiDrawers["UILabel"] = DrawUILabel;
            _uiDrawers["UILink"] = DrawUILink;

            _uiDrawers["UIImage"] = DrawUIImage;
            _uiDrawers["UIAnimator"] = DrawUIAnimation;

            _ingameDrawers = new Dictionary<string, Action<SpriteBatch, IngameElement>>();

            _ingameDrawers["Decoration"] = DrawDecoration;

            // The three unit tags share one drawer because it only reads members of Unit.
            _ingameDrawers["Melter"] = DrawUnit;
            _ingameDrawers["Devider"] = DrawUnit;
            _ingameDrawers["Dissolver"] = DrawUnit;


            _ingameDrawers["LightningAttack"] = DrawLightningAttack;
            _ingameDrawers["ThermiteAttack"] = DrawThermiteAttack;
            _ingameDrawers["EraserUltimate"] = DrawEraserUltimate;

            // The handler is attached before the initial call, so later resizes take the same
            // path.
            _gameWindow.ClientSizeChanged += GameWindow_SizeChanged;
            // Computes the scales immediately and also raises ScaleChanged once during
            // construction.
            RaiseSizeChanged();
        }

        /// <summary>
        /// Example: a 1600x900 window has ratio 1.78 &lt; 2, so it is fitted by width. UI scale is
        /// 1600/1280 = 1.25 and ingame scale is 1600*0.0005 = 0.8. Center (800, 450) gives offset X
        /// = 800 - 1000*0.8 = 0 and offset Y = 450 - 500*0.8 = 50, leaving 50-pixel bands above and
        /// below the 1600x800 world area.
        /// </summary>
        private void RecountScale()
        {
            float screenWidthHeightRatio = (float)_gameWindow.ClientBounds.Width / _gameWindow.ClientBounds.Height;

            _isHorizontalAdjustment = screenWidthHeightRatio < BaseWidthHeightRatio;

            _uiScale = _isHorizontalAdjustment
                ? _gameWindow.ClientBounds.Width * BaseUIWidthDivision
                : _gameWindow.ClientBounds.Height * BaseUIHeightDivision;

            _ingameScale = _isHorizontalAdjustment
                ? _gameWindow.ClientBounds.Width * BaseIngameWidthDivision
                : _gameWindow.ClientBounds.Height * BaseIngameHeightDivision;

            _screenIngameOffsetX = _gameWindow.ClientBounds.Center.X - HalfBaseIngameScreenWidth * _ingameScale;
            _screenIngameOffsetY = _gameWindow.ClientBounds.Center.Y - HalfBaseIngameScreenHeight * _ingameScale;
        }

        private void GameWindow_SizeChanged(object sender, EventArgs e)
        {
            // Scales are recomputed before the event is raised, so listeners read the new values.
            RecountScale();

            _eventSystem.RaiseScaleChanged();
        }

        public void RaiseSizeChanged()
        {
            // The handler ignores sender and args, so passing nulls is enough to run a full
            // recount plus the event.
            GameWindow_SizeChanged(null, null);
        }

        #region Ingame Drawers
        public void DrawIngameElements(SpriteBatch spriteBatch, Anchor root)
        {
            DrawIngameTree(spriteBatch, root);
        }

        /// <summary>
        /// Depth-first, parent before children. An element without a registered drawer is skipped,
        /// but its children are still visited.
        /// </summary>
        private void DrawIngameTree(SpriteBatch spriteBatch, IngameElement root)
        {

            if (_ingameDrawers.TryGetValue(root.Tag, out Action<SpriteBatch, IngameElement> drawer))
            {
                drawer(spriteBatch, root);
            }

            for (int i = 0; i < root.Nodes.Count; i++)
            {
                DrawIngameTree(spriteBatch, root.Nodes[i]);
            }
        }
        private void DrawDecoration(SpriteBatch spriteBatch, IngameElement element)
        {

            // Each drawer casts by tag, so an element whose Tag does not match its type throws
            // InvalidCastException here.
            var decoration = (Decoration)element;

            // The default source rectangle draws the whole texture, uniformly scaled by the ingame
            // scale with no rotation.
            spriteBatch.Draw(decoration.SourceTexture
                           , decoration.ScreenPosition
                           , default
                           , Color.White
                           , 0
                           , decoration.OriginVector
                           , _ingameScale
                           , SpriteEffects.None
                           , decoration.Layer
                           );
        }
        private void DrawUnit(SpriteBatch spriteBatch, IngameElement element)
        {

            var unit = (Unit)element;

            // Animated elements draw only the current frame rectangle of the current animation's
            // sprite sheet.
            spriteBatch.Draw(unit.Animator.CurrentAnimation.SpriteSheet
                           , unit.ScreenPosition
                           , unit.Animator.CurrentAnimation.CurrentFrame
                           , Color.White
                           , 0
                           , unit.OriginVector
                           , _ingameScale
                           , SpriteEffects.None
                           , unit.Layer
                           );
        }

        private void DrawLightningAttack(SpriteBatch spriteBatch, IngameElement element)
        {

            var lightningAttack = (LightningAttack)element;

            spriteBatch.Draw(lightningAttack.Animator.CurrentAnimation.SpriteSheet
                           , lightningAttack.ScreenPosition
                           , lightningAttack.Animator.CurrentAnimation.CurrentFrame
                           , Color.White
                           , lightningAttack.Rotation
                           , lightningAttack.OriginVector
                           , _ingameScale * lightningAttack.Scale
                           , SpriteEffects.None
                           , lightningAttack.Layer
                           );
        }

        private void DrawThermiteAttack(SpriteBatch spriteBatch, IngameElement element)
        {

            var thermiteAttack = (ThermiteAttack)element;

            spriteBatch.Draw(thermiteAttack.Animator.CurrentAnimation.SpriteSheet
                           , thermiteAttack.ScreenPosition
                           , thermiteAttack.Animator.CurrentAnimation.CurrentFrame
                           , Color.White
                           , thermiteAttack.Rotation
                           , thermiteAttack.OriginVector
                           , _ingameScale
                           , SpriteEffects.None
                           , thermiteAttack.Layer
                           );
        }
        private void DrawEraserUltimate(SpriteBatch spriteBatch, IngameElement element)
        {

            var eraserUltimate = (EraserUltimate)element;

            spriteBatch.Draw(eraserUltimate.Animator.CurrentAnimation.SpriteSheet
                           , eraserUltimate.ScreenPosition
                           , eraserUltimate.Animator.CurrentAnimation.CurrentFrame
                           , Color.White
                           , 0
                           , eraserUltimate.OriginVector
                           , _ingameScale
                           , SpriteEffects.None
                           , eraserUltimate.Layer
                           );
        }
        /// <summary>
        /// Meters are converted to base pixels (X*40), shifted by 1000 so X = 0 sits at the base
        /// center, then scaled and offset. With scale 0.8 and offset 0, X = 0 maps to 800 (window
        /// center) and X = 5 maps to (200+1000)*0.8 = 960.
        /// </summary>
        public void UpdateScreenXPosition(IngameElement ingameElement)
        {
            ingameElement.SetScreenXPosition((ingameElement.IngamePosition.X * PixelsInMeterHorizontal + HalfBaseIngameScreenWidth) * _ingameScale + _screenIngameOffsetX);
        }
        /// <summary>
        /// Same mapping for Y with 28 base pixels per meter and a 500 shift. With scale 0.8 and
        /// offset 50, Y = 0 maps to 450 and Y = 10 maps to (280+500)*0.8+50 = 674.
        /// </summary>
        public void UpdateScreenYPosition(IngameElement ingameElement)
        {
            ingameElement.SetScreenYPosition((ingameElement.IngamePosition.Y * PixelsInMeterVertical + HalfBaseIngameScreenHeight) * _ingameScale + _screenIngameOffsetY);
        }
        /// <summary>
        /// Gives the same result as calling the X and Y updates separately, through a single setter
        /// call.
        /// </summary>
        public void UpdateScreenXYPosition(IngameElement ingameElement)
        {
            ingameElement.SetScreenXYPosition((ingameElement.IngamePosition.X * PixelsInMeterHorizontal + HalfBaseIngameScreenWidth) * _ingameScale + _screenIngameOffsetX
                                            , (ingameElement.IngamePosition.Y * PixelsInMeterVertical + HalfBaseIngameScreenHeight) * _ingameScale + _screenIngameOffsetY);
        }
        #endregion

        #region UI Drawers

        public void DrawUI(SpriteBatch spriteBatch, UIPanel rootPanel)
        {
            DrawUITree(spriteBatch, rootPanel);
        }

        /// <summary>
        /// Returning before the children loop hides the element's entire subtree, not just the
        /// element itself.
        /// </summary>
        private void DrawUITree(SpriteBatch spriteBatch, UIElement root)
        {
            if (!root.IsVisible)
                return;

            _uiDrawers[root.Tag](spriteBatch, root);

            for (int i = 0; i < root.Nodes.Count; i++)
            {
                DrawUITree(spriteBatch, root.Nodes[i]);
            }
        }

        /// <summary>
        /// A panel with a null Sprite draws nothing itself, but its children are still drawn by
        /// DrawUITree.
        /// </summary>
        private void DrawUIPanel(SpriteBatch spriteBatch, UIElement uiElement)
        {
            var panel = (UIPanel)uiElement;

            if (panel.Sprite != null)
            {
                spriteBatch.Draw(panel.Sprite
                           , panel.Position
                           , default
                           , Color.White
                           , 0
                           , _originVector
                           , _uiScale
                           , SpriteEffects.None
                           , panel.Layer
                           );
            }
        }
        /// <summary>
        /// Uses the destination-rectangle overload: the current state frame is stretched to
        /// ScreenRectangle, so no scale argument is applied here.
        /// </summary>
        private void DrawUIButton(SpriteBatch spriteBatch, UIElement uiElement)
        {

            var button = (UIButton)uiElement;

            spriteBatch.Draw(button.Sheet
                           , button.ScreenRectangle
                           , button.CurrentStateFrame
                           , Color.White
                           , 0
                           , _originVector
                           , SpriteEffects.None
                           , button.Layer
                           );
        }

        private void DrawUICheckBox(SpriteBatch spriteBatch, UIElement uiElement)
        {

            var checkBox = (UICheckBox)uiElement;

            spriteBatch.Draw(checkBox.Sheet
                           , checkBox.ScreenRectangle
                           , checkBox.CurrentStateFrame
                           , Color.White
                           , 0
                           , _originVector
                           , SpriteEffects.None
                           , checkBox.Layer
                           );
        }
        private void DrawUILabel(SpriteBatch spriteBatch, UIElement uiElement)
        {

            var label = (UILabel)uiElement;

            // Text is scaled by the UI scale at Position, so the font size follows the window like
            // the other UI sprites.
            spriteBatch.DrawString(label.Font
                                 , label.Caption
                                 , label.Position
                                 , label.ForeColor
                                 , 0
                                 , _originVector
                                 , _uiScale
                                 , SpriteEffects.None
                                 , label.Layer
                                 );
        }

        private void DrawUILink(SpriteBatch spriteBatch, UIElement uiElement)
        {

            var link = (UILink)uiElement;

            spriteBatch.DrawString(link.Font
                                 , link.Caption
                                 , link.Position
                                 , link.ForeColor
                                 , 0
                                 , _originVector
                                 , _uiScale
                                 , SpriteEffects.None
                                 , link.Layer
                                 );
        }
        public void DrawUIImage(SpriteBatch spriteBatch, UIElement uiElement)
        {
            var image = (UIImage)uiElement;

            spriteBatch.Draw(image.Sprite
                           , image.Position
                           , default
                           , Color.White
                           , 0
                           , _originVector
                           , _uiScale
                           , SpriteEffects.None
                           , image.Layer
                           );
        }

        public void DrawUIAnimation(SpriteBatch spriteBatch, UIElement uiElement)
        {

            var animator = (UIAnimator)uiElement;

            spriteBatch.Draw(animator.CurrentAnimation.SpriteSheet
                           , animator.Position
                           , animator.CurrentAnimation.CurrentFrame
                           , Color.White
                           , 0
                           , _originVector
                           , _uiScale
                           , SpriteEffects.None
                           , animator.Layer
                           );
        }
        /// <summary>
        /// Converts a distance in base UI pixels to screen pixels; for example, 20 at UI scale 1.25
        /// becomes 25.
        /// </summary>
        public float GetScaledUIDistance(float distance)
        {
            return distance * _uiScale;
        }
        #endregion

        #region GetScreenRectangle

        /// <summary>
        /// Each axis is resolved independently from the parent rectangle, base offset, base size
        /// and that axis's alignment. The float results are truncated toward zero by the int casts.
        /// </summary>
        public Rectangle GetScreenRectangle(Rectangle parentScreenRectangle
                                            , Point baseOffsets
                                            , Point baseSize
                                            , Alignment horizontalAlignment
                                            , Alignment verticalAlignment)
        {
            int x = (int)GetScreenLocation(baseOffsets.X
                              , baseSize.X
                              , parentScreenRectangle.Left
                              , parentScreenRectangle.Width
                              , horizontalAlignment);

            int y = (int)GetScreenLocation(baseOffsets.Y
                              , baseSize.Y
                              , parentScreenRectangle.Top
                              , parentScreenRectangle.Height
                              , verticalAlignment);

            int width = (int)GetScreenSize(baseOffsets.X
                                           , baseSize.X
                                           , parentScreenRectangle.Width
                                           , horizontalAlignment);

            int height = (int)GetScreenSize(baseOffsets.Y
                                            , baseSize.Y
                                            , parentScreenRectangle.Height
                                            , verticalAlignment);

            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Only Fill with a zero base size stretches: the parent size minus the scaled offset on
        /// both sides. Example: parent width 1600, offset 20, UI scale 1.25 gives 1600 - 50 = 1550.
        /// Any other case returns the scaled base size.
        /// </summary>
        private float GetScreenSize(float baseOffset
                                    , float baseSize
                                    , float screenSize
                                    , Alignment alignment)
        {

            if (alignment != Alignment.Fill)
                return baseSize * _uiScale;
            else
            {
                if (baseSize != 0)
                    return baseSize * _uiScale;

                return screenSize - 2 * baseOffset * _uiScale;
            }
        }

        /// <summary>
        /// Start places the element at the offset from the near edge. Fill with a nonzero size
        /// centers it and ignores the offset: with parent 0..1600, size 100 and scale 1.25, that
        /// gives (1600 - 125) * 0.5 = 737.5, stored as 737. Fill with zero size starts at the
        /// offset, which matches the margin GetScreenSize leaves. Any other alignment is placed
        /// from the far edge: 1600 - (20 + 100) * 1.25 = 1450.
        /// </summary>
        private float GetScreenLocation(float baseOffset
                                        , float baseSize
                                        , float screenOffset
                                        , float screenSize
                                        , Alignment alignment)
        {

            if (alignment == Alignment.Start)
                return screenOffset + baseOffset * _uiScale;
            else if (alignment == Alignment.Fill)
            {
                if (baseSize != 0)
                    return screenOffset + (screenSize - baseSize * _uiScale) * 0.5f;

                return screenOffset + baseOffset * _uiScale;
            }

            // Any alignment other than Start or Fill is placed from the far edge. Right and bottom
            // use the same rule, with the offset measured as the gap to that edge.
            return screenOffset + screenSize - (baseOffset + baseSize) * _uiScale;
        }
        #endregion
    }
}
