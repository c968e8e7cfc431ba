/*
 * Base for positioned game objects that form a parent-child tree. Each element has an in-game
 * position, a screen position, an origin, a rotation and a draw layer. Creating an element with a
 * root adds it to that root's Nodes. Shifting or re-projecting an element repeats the operation
 * down through all descendants, so a whole group moves together. Destroy detaches the element and
 * tears down its subtree.
 */
using System.Collections.Generic;
using InfinityWarclicker.ScreenHelpers;
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay
{
    public abstract class IngameElement
    {
        private readonly string _tag;

        private IngameElement _root;
        /// <summary>
        /// Child elements. Each child registers itself here from its own constructor and removes
        /// itself in Destroy.
        /// </summary>
        private List<IngameElement> _nodes;

        private Vector2 _ingamePosition;
        /// <summary>
        /// Written only through the SetScreen methods; the Update methods pass this element to
        /// ScreenHelper to recompute it.
        /// </summary>
        private Vector2 _screenPosition;
        private Vector2 _originVector;

        private float _rotation;
        private float _layer;

        public string Tag
        {
            get
            {
                return _tag;
            }
        }

        public IngameElement Root
        {
            get
            {
                return _root;
            }
        }

        public List<IngameElement> Nodes
        {
            get
            {
                return _nodes;
            }
        }
        public Vector2 IngamePosition
        {
            get
            {
                return _ingamePosition;
            }
        }

        public Vector2 ScreenPosition
        {
            get
            {
                return _screenPosition;
            }
        }

        public Vector2 OriginVector
        {
            get
            {
                return _originVector;
            }     
        }

        public float Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        public float Rotation
        {
            get
            {
                return _rotation;
            }
            protected set
            {
                _rotation = value;
            }
        }

        protected IngameElement(string tag, IngameElement root, Vector2 ingamePosition, Vector2 originVector, float layer)
        {
            _tag = tag;

            _root = root;

            // Registers with the parent before this element's own Nodes list exists, which works
            // because only the parent's list is touched here.
            if (_root != null)
            {
                _root.Nodes.Add(this);
            }

            _ingamePosition = ingamePosition;

            _originVector = originVector;

            _layer = layer;

            _nodes = new List<IngameElement>();
        }

        public void SetScreenXPosition(float x)
        {
            _screenPosition.X = x;
        }

        public void SetScreenYPosition(float y)
        {
            _screenPosition.Y = y;
        }

        public void SetScreenXYPosition(float x, float y)
        {
            _screenPosition.X = x;
            _screenPosition.Y = y;
        }

        /// <summary>
        /// Moves this element, and through the recursive calls every descendant, by the same step,
        /// re-projecting each to screen coordinates after its move.
        /// </summary>
        public void ShiftByX(float stepX, ScreenHelper screenHelper)
        {
            _ingamePosition.X += stepX;

            UpdateScreenXPosition(screenHelper);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].ShiftByX(stepX, screenHelper);
            }
        }

        public void ShiftByY(float stepY, ScreenHelper screenHelper)
        {
            _ingamePosition.Y += stepY;

            UpdateScreenYPosition(screenHelper);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].ShiftByY(stepY, screenHelper);
            }
        }

        /// <summary>
        /// Both axes are shifted before a single re-projection, so the helper sees the final
        /// position.
        /// </summary>
        public void ShiftByXY(float stepX, float stepY, ScreenHelper screenHelper)
        {
            _ingamePosition.X += stepX;
            _ingamePosition.Y += stepY;

            UpdateScreenXYPosition(screenHelper);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].ShiftByXY(stepX, stepY, screenHelper);
            }
        }

        /// <summary>
        /// Re-projects only; in-game positions stay unchanged, and every descendant is re-projected
        /// as well.
        /// </summary>
        public void UpdateScreenXPosition(ScreenHelper screenHelper)
        {
            screenHelper.UpdateScreenXPosition(this);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].UpdateScreenXPosition(screenHelper);
            }
        }

        public void UpdateScreenYPosition(ScreenHelper screenHelper)
        {
            screenHelper.UpdateScreenYPosition(this);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].UpdateScreenYPosition(screenHelper);
            }
        }

        public void UpdateScreenXYPosition(ScreenHelper screenHelper)
        {
            screenHelper.UpdateScreenXYPosition(this);

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].UpdateScreenXYPosition(screenHelper);
            }
        }

        /// <summary>
        /// Detaches from the parent first, then destroys children starting from the end. Each
        /// child's Destroy removes that child from this element's Nodes, so a forward loop would
        /// skip entries.
        /// </summary>
        public virtual void Destroy()
        {
            if (_root != null)
            {
                _root.Nodes.Remove(this);
                _root = null;
            }

            for (int i = _nodes.Count - 1; i >= 0; i--)
            {
                _nodes[i].Destroy();
            }
        }
    }
}
