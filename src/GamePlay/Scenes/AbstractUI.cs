/*
 * Base for a scene's UI screen. The constructor receives shared drawing, layout, event,
 * navigation, text and content services. LoadContent builds the widget tree once, Draw renders it,
 * and Update turns mouse or touch input into clicks on registered elements and then advances
 * registered animators. A subclass builds its tree in CreateContent. It may replace the default
 * root panel only during that call, through ChangeRootPanel, and uses the Bind methods to attach
 * widgets to parents and register them. The root panel is null until LoadContent creates it. Its
 * bounds are laid out once after building and again on every scale change the event system
 * reports.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public abstract class AbstractUI
    {
        /// <summary>
        /// True only while CreateContent runs inside LoadContent; ChangeRootPanel checks it, so the
        /// root can be swapped only during content creation.
        /// </summary>
        private bool _canChangeRootPanel;

        private SpriteBatch _currentSpriteBatch;

        protected SpriteBatch CurrentSpriteBatch
        {
            get { return _currentSpriteBatch; }
        }

        private EventSystem _currentEventSystem;

        protected EventSystem CurrentEventSystem
        {
            get { return _currentEventSystem; }
        }

        private SceneNavigator _currentSceneNavigator;

        protected SceneNavigator CurrentSceneNavigator
        {
            get { return _currentSceneNavigator; }
        }

        private ScreenHelper _currentScreenHelper;

        protected ScreenHelper CurrentScreenHelper
        {
            get { return _currentScreenHelper; }
        }

        private Localizer _currentLocalizer;

        protected Localizer CurrentLocalizer
        {
            get { return _currentLocalizer; }
        }

        private UIPanel _rootPanel;

        protected UIPanel RootPanel
        {
            get { return _rootPanel; }
        }

        private List<UIActiveElement> _activeElements;

        protected List<UIActiveElement> ActiveElements
        {
            get { return _activeElements; }
        }

        private List<UIAnimator> _animators;

        protected List<UIAnimator> Animators
        {
            get { return _animators; }
        }

        private PointerState _pointerState;

        protected PointerState CurrentPointerState
        {
            get { return _pointerState; }
        }

        private CommonContentManager _commonContent;

        protected CommonContentManager CommonContent
        {
            get { return _commonContent; }
        }

        private Point _titlePosition;

        protected Point TitlePosition
        {
            get { return _titlePosition; }
        }

        private Point _backButtonPosition;

        protected Point BackButtonPosition
        {
            get { return _backButtonPosition; }
        }

        private bool _isContentCreated;

        protected bool IsContentCreated
        {
            get { return _isContentCreated; }
        }


        /// <summary>
        /// Stores the services and starts with empty element and animator lists, a released pointer
        /// at the origin, and title and back-button positions of (0, 30); the root panel stays null
        /// until LoadContent.
        /// </summary>
        public AbstractUI(SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem,
            SceneNavigator sceneNavigator, Localizer localizer, CommonContentManager commonContent)
        {
            _currentSpriteBatch = spriteBatch;
            _currentScreenHelper = screenHelper;
            _currentEventSystem = eventSystem;
            _currentSceneNavigator = sceneNavigator;
            _currentLocalizer = localizer;
            _commonContent = commonContent;

            _activeElements = new List<UIActiveElement>();
            _animators = new List<UIAnimator>();
            _pointerState = new PointerState() {Position = new Vector2(0, 0), IsPressed = false};
            _titlePosition = new Point(0, 30);
            _backButtonPosition = new Point(0, 30);
            _isContentCreated = false;

            _canChangeRootPanel = false;
        }


        /// <summary>
        /// Creates a default 1280 by 640 root panel set to fill, lets CreateContent replace it,
        /// then lays out bounds and starts listening for scale changes.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            _rootPanel = new UIPanel(null, new Point(0, 0), new Point(1280, 640), Alignment.Fill,
                Alignment.Fill);

            _canChangeRootPanel = true;

            CreateContent(content);

            // Closing the window here means any later ChangeRootPanel call throws
            // InvalidOperationException.
            _canChangeRootPanel = false;
            _isContentCreated = true;

            UpdateBounds();

            // Subscribed only after the first layout, so each scale change re-runs UpdateBounds
            // against the current root panel.
            _currentEventSystem.ScaleChanged += EventSystem_ScaleChanged;
        }

        public abstract void CreateContent(ContentManager content);

        protected void ChangeRootPanel(UIPanel rootPanel)
        {
            if (_canChangeRootPanel)
            {
                _rootPanel = rootPanel;
            }
            else
            {
                throw new InvalidOperationException("Can't change RootPanel now");
            }
        }

        /// <summary>
        /// Attaches the element to root and registers it for click handling in Interact;
        /// registration order decides which of several overlapping elements wins, since the first
        /// enabled hit ends the search.
        /// </summary>
        protected T BindActiveElement<T>(UIElement root, T activeElement) where T : UIActiveElement
        {
            activeElement.ChangeRoot(root);
            _activeElements.Add(activeElement);

            return activeElement;
        }

        /// <summary>
        /// Attaches the animator to root and registers it, so Update advances it every frame in
        /// registration order.
        /// </summary>
        protected T BindAnimator<T>(UIElement root, T animator) where T : UIAnimator
        {
            animator.ChangeRoot(root);
            _animators.Add(animator);

            return animator;
        }

        /// <summary>
        /// Attaches without registering: the element is not added to the click list or the animator
        /// list.
        /// </summary>
        protected T BindElement<T>(UIElement root, T element) where T : UIElement
        {
            element.ChangeRoot(root);

            return element;
        }

        /// <summary>
        /// Both callers run after LoadContent has created a root, so the null case arises only if
        /// CreateContent passed null to ChangeRootPanel.
        /// </summary>
        private void UpdateBounds()
        {
            if (_rootPanel == null)
            {
                throw new NullReferenceException(nameof(_rootPanel));
            }

            _rootPanel.UpdateBounds(_currentScreenHelper);
        }

        private void EventSystem_ScaleChanged()
        {
            UpdateBounds();
        }


        public void Draw(GameTime gameTime)
        {
            CurrentScreenHelper.DrawUI(_currentSpriteBatch, _rootPanel);
        }

        /// <summary>
        /// Overrides should call this base method to keep click handling and animation running.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            Interact();

            for (int i = 0; i < _animators.Count; i++)
            {
                _animators[i].Update(gameTime);
            }
        }

        /// <summary>
        /// Builds a fresh pointer state from mouse and touch each frame and fires at most one
        /// click, only on the frame the pointer goes from released to pressed; holding the pointer
        /// down does not repeat the click.
        /// </summary>
        private void Interact()
        {
            PointerState newPointerState = new PointerState();

            MouseState mouseState = Mouse.GetState();
            TouchCollection touchCollection = TouchPanel.GetState();

            // Either the left or the right mouse button counts as a press.
            if (mouseState.LeftButton == ButtonState.Pressed || mouseState.RightButton == ButtonState.Pressed)
            {
                newPointerState.IsPressed = true;
                newPointerState.Position = mouseState.Position.ToVector2();
            }

            // The first touch in the Pressed state overrides the mouse position. Touches in the
            // Moved state are not counted, so a finger held down reads as released after its first
            // frame.
            for (int i = 0; i < touchCollection.Count; i++)
            {
                if (touchCollection[i].State == TouchLocationState.Pressed)
                {
                    newPointerState.IsPressed = true;
                    newPointerState.Position = touchCollection[i].Position;

                    break;
                }
            }

            // Example: released last frame and pressed now gives true; pressed in both frames
            // gives false, so there is no repeat click.
            bool pointerJustPressed = !_pointerState.IsPressed && newPointerState.IsPressed;

            _pointerState = newPointerState;

            if (pointerJustPressed)
            {
                // Elements are tested in registration order, and the loop stops at the first
                // enabled one whose screen rectangle contains the point.
                for (int i = 0; i < _activeElements.Count; i++)
                {
                    if (_activeElements[i].IsEnabled && _activeElements[i].ScreenRectangle.Contains(
                            _pointerState.Position))
                    {
                        // The sound request is raised before the click action, and it is raised
                        // even when the element has no action.
                        if (_activeElements[i].HasSoundEffect)
                        {
                            _currentEventSystem.RaiseSoundEffectRequest(SoundManager.ButtonEffect);
                        }

                        if (_activeElements[i].ClickAction != null)
                        {
                            _activeElements[i].ClickAction.Invoke();
                        }

                        break;
                    }
                }
            }
        }
    }
}
