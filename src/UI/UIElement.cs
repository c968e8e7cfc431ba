using System.Collections.Generic;
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.UI
{
    /// <summary>
    /// Base of every interface element; each element has at most one root and is listed in that
    /// root's Nodes, forming a tree that is laid out from the top down.
    /// </summary>
    public abstract class UIElement
    {
        #region Fields

        private readonly string _tag;

        private UIElement _root;

        private List<UIElement> _nodes;

        private Alignment _horizontalAlignment;

        private Alignment _verticalAlignment;

        private Point _baseOffsets;

        private Point _baseSize;

        /// <summary>
        /// Screen rectangle, relative to the root
        /// </summary>
        private Rectangle _screenRectangle;

        /// <summary>
        /// Absolute position of the top left corner of the object
        /// </summary>
        private Vector2 _position;

        /// <summary>
        /// Layer at which the element is located
        /// </summary>
        private float _layer;

        private bool _isVisible;

        #endregion

        #region Properties

        public string Tag { get { return _tag; } }

        public UIElement Root { get { return _root; } }

        public List<UIElement> Nodes { get { return _nodes; } }

        public Alignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
        }

        public Alignment VerticalAlignment
        {
            get { return _verticalAlignment; }
        }

        /// <summary>
        /// Base offsets are offsets in pixels on design resolution
        /// </summary>
        public Point BaseOffsets
        {
            get { return _baseOffsets; }
            protected set { _baseOffsets = value; }
        }

        /// <summary>
        /// Base size is size in pixels on design resolution
        /// </summary>
        public Point BaseSize
        {
            get { return _baseSize; }
            protected set { _baseSize = value; }
        }

        /// <summary>
        /// Screen rectangle, relative to the root
        /// </summary>
        public Rectangle ScreenRectangle
        {
            get { return _screenRectangle; }
        }

        public Vector2 Position
        {
            get { return _position; }
        }

        public float Layer
        {
            get { return _layer; }
            set { _layer = value; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
        }

        #endregion

        #region Methods

        protected UIElement(string tag, Point baseOffsets, Point baseSize, Alignment horizontalAlignment, Alignment verticalAlignment)
        {
            _tag = tag;
            _baseOffsets = baseOffsets;
            _baseSize = baseSize;
            _horizontalAlignment = horizontalAlignment;
            _verticalAlignment = verticalAlignment;
            _nodes = new List<UIElement>();
            // Default depth for all elements; subclasses nudge it slightly so that some kinds draw
            // in front of or behind others on the same layer.
            _layer = 0.9001f;
            _isVisible = true;
        }

        /// <summary>
        /// Keeps both sides of the link in step: detaches from the old root's Nodes before
        /// attaching to the new one. Passing null leaves the element without a root, so it lays out
        /// against the whole screen.
        /// </summary>
        public void ChangeRoot(UIElement root)
        {
            if (_root != null)
            {
                _root.Nodes.Remove(this);
            }
            _root = root;
            if (_root != null)
            {
                _root.Nodes.Add(this);
            }
        }

        /// <summary>
        /// Destroy the element and remove any links from it
        /// </summary>
        public void Destroy()
        {
            // Only unlinks from the parent; children stay attached to this element and are not
            // destroyed with it.
            if (_root != null)
            {
                ChangeRoot(null);
            }
        }

        /// <summary>
        /// Update screen rectangle of the element
        /// </summary>
        /// <param name="screenHelper">Screen helper</param>
        public virtual void UpdateBounds(ScreenHelper screenHelper)
        {
            // The root's rectangle must already be current, so call this on the topmost element;
            // it then recurses into the children after its own rectangle is set.
            if (_root != null)
            {
                // Use the parent's rectangle as the root space for the element
                _screenRectangle = screenHelper.GetScreenRectangle(_root._screenRectangle,
                    _baseOffsets, _baseSize, _horizontalAlignment, _verticalAlignment);
            }
            else
            {
                // Works as usual if there is no modified root
                _screenRectangle = screenHelper.GetScreenRectangle(screenHelper.ScreenRectangle,
                    _baseOffsets, _baseSize, _horizontalAlignment, _verticalAlignment);
            }

            // Position is only refreshed here; the shift methods move it on their own without
            // recomputing the rectangle.
            _position = _screenRectangle.Location.ToVector2();

            foreach (var node in _nodes)
            {
                node.UpdateBounds(screenHelper);
            }
        }

        /// <summary>
        /// Design-resolution offsets only; the on-screen rectangle and position stay unchanged
        /// until the next UpdateBounds.
        /// </summary>
        protected void ShiftBaseOffsetByX(int x)
        {
            _baseOffsets.X += x;
        }

        protected void ShiftBaseOffsetByY(int y)
        {
            _baseOffsets.Y += y;
        }

        protected void ShiftBaseOffsetByXY(int x, int y)
        {
            ShiftBaseOffsetByX(x);
            ShiftBaseOffsetByY(y);
        }

        // Public methods for mutating offset positions

        public void ShiftBaseOffsetByX(int xPixels, float scaledX)
        {
            _position.X += scaledX;
            ShiftBaseOffsetByX(xPixels);

            // Children's offsets are relative to this element, so only their positions move.
            foreach (var node in _nodes)
            {
                node.ShiftBaseOffsetByX(0, scaledX);
            }
        }

        public void ShiftBaseOffsetByY(int yPixels, float scaledY)
        {
            _position.Y += scaledY;
            ShiftBaseOffsetByY(yPixels);

            foreach (var node in _nodes)
            {
                node.ShiftBaseOffsetByY(0, scaledY);
            }
        }

        public void ShiftBaseOffsetByXY(int xPixels, int yPixels, float scaledX, float scaledY)
        {
            ShiftBaseOffsetByX(xPixels, scaledX);
            ShiftBaseOffsetByY(yPixels, scaledY);
        }

        public virtual void Hide()
        {
            _isVisible = false;
        }

        public virtual void Show()
        {
            _isVisible = true;
        }
        #endregion
    }
}
