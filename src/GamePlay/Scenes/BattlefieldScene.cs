/*
 * Drives a battlefield scene by forwarding each lifecycle call to three constructor-supplied parts
 * in a fixed order; the AI takes part only in updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using InfinityWarclicker.GamePlay.AI;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class BattlefieldScene : IScene
    {
        private BattlefieldBasis _basis;
        private BattlefieldUI _ui;
        private ArtificialIntelligence _ai;

        public BattlefieldScene(BattlefieldBasis basis, BattlefieldUI ui, ArtificialIntelligence ai)
        {
            _basis = basis;
            _ui = ui;
            _ai = ai;
        }

        public void LoadContent(ContentManager content)
        {
            _basis.LoadContent(content);
            _ui.LoadContent(content);
        }

        public void Update(GameTime gameTime)
        {
            _basis.Update(gameTime);
            _ui.Update(gameTime);
            // The AI updates last, so each frame it sees basis and UI state that has already been
            // advanced.
            _ai.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            _basis.Draw(gameTime);
            // The UI's draw call is always issued after the basis has drawn.
            _ui.Draw(gameTime);
        }
    }
}
