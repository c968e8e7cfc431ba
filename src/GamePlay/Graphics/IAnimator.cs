/*
 * Contract for an animator that starts, stops and updates per GameTime, exposing its current
 * Animation.
 */
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Graphics
{
    public interface IAnimator
    {
        Animation CurrentAnimation { get; }

        void Start();

        void Stop();

        void Update(GameTime gameTime);
    }
}
