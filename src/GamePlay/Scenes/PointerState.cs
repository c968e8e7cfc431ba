/*
 * Value type holding a pointer's position and whether it is pressed.
 */
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public struct PointerState
    {
        public Vector2 Position { get; set; }

        public bool IsPressed { get; set; }
    }
}
