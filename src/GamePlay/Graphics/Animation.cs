using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace InfinityWarclicker.GamePlay.Graphics
{
    /// <summary>
    /// Plays a fixed sequence of sprite-sheet frames, driven by elapsed milliseconds passed to
    /// Play.
    /// </summary>
    public class Animation
    {
        // Image representing the Spritesheet
        private Texture2D _spriteSheet;
        private Point _frameSize;

        private Rectangle[] _frames;
        // Array of Rectangles defining Texture2D regions.
        private bool _isLooped;
        // When true indicates that animations after last Frame repeats
        private int _frameTime;
        // Time of frame showing in animation
        private int _currentTime;// Time of animation 
        /// <summary>
        /// Example: 60 frames at 36 ms give 2160 ms.
        /// </summary>
        private int _fullTime;
        // Time of all animation, multiplies of _frameTime and count of frames

        private int _currentFrameNumber; // Frame to show in animation now, is considered by _currentTime

        private Rectangle _currentFrame;// Current Frame to show in _spriteSheet

        private bool _isPlaying;
        // Property to get _spriteSheet

        public Texture2D SpriteSheet
        {
            get { return _spriteSheet; }
            private set { _spriteSheet = value; }
        }
        
        // Property to get and set _currentFrame
        public Rectangle CurrentFrame
        {
            get { return _currentFrame; }
            private set { _currentFrame = value; }
        }
        // Property to check animation state
        public bool IsPlaying
        {
            get { return _isPlaying; }
            private set { _isPlaying = value; }
        }
        // Constructor with parameters
        private Animation(Texture2D spriteSheet, Point frameSize, bool isLooped,
            int frameTime)
        {
            _spriteSheet = spriteSheet;
            _frameSize = frameSize;
            _isPlaying = false;
            _isLooped = isLooped;
            _frameTime = frameTime;
            _currentTime = 0;
        }

        /// <summary>
        /// Builds frameCount frames from a single row, left to right, starting at x = 0.
        /// </summary>
        [Obsolete]
        public Animation(Texture2D spriteSheet, Point frameSize, bool isLooped,
            int frameTime, int frameCount) : this(spriteSheet, frameSize, isLooped, frameTime)
        {
            _frames = new Rectangle[frameCount];
            // Calculation of _frames
            for (int i = 0; i < frameCount; i++)
            {
                _frames[i] = new Rectangle(i * frameSize.X,
                    0, frameSize.X, frameSize.Y);
            }
            // Calculation of _fullTime
            _fullTime = _frameTime * frameCount;
            // Base value of _currentFrameNumber
            _currentFrameNumber = 0;
            // Base frame showing
            _currentFrame = _frames[_currentFrameNumber];
        }

        public Animation(Texture2D spriteSheet, int columns, int rows, Point frameSize, bool isLooped,
            int frameTime, int startFrame, int endFrame) : this(spriteSheet, frameSize, isLooped, frameTime)
        {
            // Inclusive range: frames 31..90 give 60 frames.
            var framesCount = endFrame - startFrame + 1;
            _frames = new Rectangle[framesCount];

            // Scanning starts at the first cell of startFrame's row, so earlier rows are skipped.
            // Example: 17 columns and startFrame 31 give startRow 1 and i = 17.
            var startRow = startFrame / columns;
            var i = startRow * columns;

            for (int row = startRow; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    if (i > endFrame)
                    {
                        break;
                    }

                    // Cells in the start row that come before startFrame are counted but not
                    // stored.
                    if (startFrame <= i)
                    {
                        // Cell index i maps to column and row, so frame i sits at (col * width,
                        // row * height) in reading order.
                        _frames[i - startFrame] = new Rectangle(col * frameSize.X, row * frameSize.Y,
                        frameSize.X, frameSize.Y);
                    }

                    i++;
                }

                // Stops the outer loop as well once endFrame is passed. If endFrame lies beyond
                // rows * columns, the trailing slots stay empty rectangles.
                if (i > endFrame)
                {
                    break;
                }
            }

            // Calculation of _fullTime
            _fullTime = _frameTime * framesCount;
            // Base value of _currentFrameNumber
            _currentFrameNumber = 0;
            // Base frame showing
            _currentFrame = _frames[_currentFrameNumber];
        }
        // Method to start animation
        public void Start()
        {
            _isPlaying = true;
        }
        // Method to pause animation
        public void Pause()
        {
            _isPlaying = false;
        }
        // Method to stop animation
        public void Stop()
        {
            _isPlaying = false;
            // Stopping also resets to frame 0, while Pause keeps the current position.
            Rewind();
        }
        // Method to rewind animation to its first frame
        public void Rewind()
        {
            _currentTime = 0;
            _currentFrameNumber = 0;
            _currentFrame = _frames[_currentFrameNumber];
        }
        // Method to play animation
        public void Play(int deltaTime)
        {
            // Is not needed to play if IsPlaying = false
            if (!_isPlaying)
            {
                return;
            }           
            // Calculating current animation time
            _currentTime += deltaTime;
            // Current animation time longer than animation full time
            if (_currentTime >= _fullTime)
            {
                // If animation needs to be repeated
                if (_isLooped)
                {
                    // The value of the current time is reset to the normal limits
                    _currentTime %= _fullTime;
                }
                else
                {
                    Pause();
                    return;
                }
            }
            // Definition of the current frame that needs to be shown
            int currentFrameIndex = _currentTime / _frameTime;
            if (_currentFrameNumber != currentFrameIndex)
            {
                _currentFrameNumber = currentFrameIndex;
                _currentFrame = _frames[_currentFrameNumber];
            }
        }
    }
}
