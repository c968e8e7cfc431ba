/*
 * Contract for a manager that loads content from a ContentManager and is then updated with each
 * GameTime.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace InfinityWarclicker.GamePlay.Managers
{
    public interface IGameManager
    {
        void LoadContent(ContentManager content);

        void Update(GameTime gameTime);
    }
}
