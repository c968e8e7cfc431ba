/*
 * Common base for ultimates, passing each subclass's tag, parent, position and origin to
 * IngameElement with a fixed 0.0001 argument.
 */
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Ultimates
{
    public abstract class Ultimate : IngameElement
    {
        public Ultimate(string tag, IngameElement root, Vector2 startIngamePosition, Vector2 originVector) : base(
            tag, root, startIngamePosition, originVector, 0.0001f)
        {
        }
    }
}
