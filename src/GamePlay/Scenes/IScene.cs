/*
 * Contract for a scene that loads content from a ContentManager, then updates and draws against
 * GameTime.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public interface IScene
    {
        void LoadContent(ContentManager content);

        void Update(GameTime gameTime);

        void Draw(GameTime gameTime);
    }
}
