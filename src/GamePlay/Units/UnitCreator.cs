/*
 * Builds the three unit kinds for a team. By the team's colour it picks each unit's sprite sheet,
 * sprite origin and chest offset, plus a muzzle offset for Melter and Dissolver. The caller
 * supplies the sprite sheets, while the constructor fills the offset and origin tables. Every
 * create call makes a new animator over the chosen sheet, so no two units share an animator.
 */
using System.Collections.Generic;
using InfinityWarclicker.GamePlay.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InfinityWarclicker.GamePlay.Units
{
    public sealed class UnitCreator
    {
        /// <summary>
        /// Created once and handed to every Devider animator, so all Deviders draw from the same
        /// sequence.
        /// </summary>
        private System.Random _random;

        private readonly Dictionary<TeamColor, Texture2D> _melterSpriteSheets;
        private readonly Dictionary<TeamColor, Vector2> _melterMuzzleOffsets;
        private readonly Dictionary<TeamColor, Vector2> _melterChestOffsets;
        private readonly Dictionary<TeamColor, Vector2> _melterOrigins;

        private readonly Dictionary<TeamColor, Texture2D> _deviderSpriteSheets;
        private readonly Dictionary<TeamColor, Vector2> _deviderChestOffsets;
        private readonly Dictionary<TeamColor, Vector2> _deviderOrigins;

        private readonly Dictionary<TeamColor, Texture2D> _dissolverSpriteSheets;
        private readonly Dictionary<TeamColor, Vector2> _dissolverMuzzleOffsets;
        private readonly Dictionary<TeamColor, Vector2> _dissolverChestOffsets;
        private readonly Dictionary<TeamColor, Vector2> _dissolverOrigins;


        /// <summary>
        /// Only Blue and Red are added to the offset and origin tables. Creating a unit for any
        /// other colour throws KeyNotFoundException, as does a sprite-sheet dictionary that lacks
        /// the team's colour.
        /// </summary>
        public UnitCreator(Dictionary<TeamColor, Texture2D> melterSpriteSheets,
            Dictionary<TeamColor, Texture2D> deviderSpriteSheets, Dictionary<TeamColor, Texture2D> dissolverSpriteSheets)
        {
            _random = new System.Random();

            _melterSpriteSheets = melterSpriteSheets;
            _melterMuzzleOffsets = new Dictionary<TeamColor, Vector2>();
            // For each colour the chest offset has the muzzle's y with an x of zero, and the Blue
            // and Red muzzle x values have opposite signs.
            _melterMuzzleOffsets[TeamColor.Blue] = new Vector2(0.9f, -1.357f);
            _melterMuzzleOffsets[TeamColor.Red] = new Vector2(-0.9f, -1.571f);
            _melterChestOffsets = new Dictionary<TeamColor, Vector2>();
            _melterChestOffsets[TeamColor.Blue] = new Vector2(0, -1.357f);
            _melterChestOffsets[TeamColor.Red] = new Vector2(0, -1.571f);
            _melterOrigins = new Dictionary<TeamColor, Vector2>();
            // In all three origin tables the two colours share y and differ by 8 in x.
            _melterOrigins[TeamColor.Blue] = new Vector2(64, 88);
            _melterOrigins[TeamColor.Red] = new Vector2(56, 88);


            _deviderSpriteSheets = deviderSpriteSheets;
            _deviderChestOffsets = new Dictionary<TeamColor, Vector2>();
            _deviderChestOffsets[TeamColor.Blue] = new Vector2(0, -1.357f);
            _deviderChestOffsets[TeamColor.Red] = new Vector2(0, -1.571f);
            _deviderOrigins = new Dictionary<TeamColor, Vector2>();
            _deviderOrigins[TeamColor.Blue] = new Vector2(74, 98);
            _deviderOrigins[TeamColor.Red] = new Vector2(66, 98);


            _dissolverSpriteSheets = dissolverSpriteSheets;
            _dissolverMuzzleOffsets = new Dictionary<TeamColor, Vector2>();
            // Unlike the Melter, the Dissolver muzzle y differs from its chest y: -1.7 against
            // -1.357 for Blue and -2.5 against -1.571 for Red.
            _dissolverMuzzleOffsets[TeamColor.Blue] = new Vector2(0.7f, -1.7f);
            _dissolverMuzzleOffsets[TeamColor.Red] = new Vector2(-0.7f, -2.5f);
            _dissolverChestOffsets = new Dictionary<TeamColor, Vector2>();
            _dissolverChestOffsets[TeamColor.Blue] = new Vector2(0, -1.357f);
            _dissolverChestOffsets[TeamColor.Red] = new Vector2(0, -1.571f);
            _dissolverOrigins = new Dictionary<TeamColor, Vector2>();
            _dissolverOrigins[TeamColor.Blue] = new Vector2(64, 88);
            _dissolverOrigins[TeamColor.Red] = new Vector2(56, 88);
        }


        /// <summary>
        /// Passes the colour's origin, chest offset and muzzle offset together with a new animator
        /// over that colour's sheet.
        /// </summary>
        public Melter CreateMelter(Team team, IngameElement root, Vector2 startGamePosition)
        {
            MelterAnimator animator = new MelterAnimator(_melterSpriteSheets[team.OwnColor]);

            return new Melter(team, root, startGamePosition, _melterOrigins[team.OwnColor], animator,
                _melterChestOffsets[team.OwnColor], _melterMuzzleOffsets[team.OwnColor]);
        }

        /// <summary>
        /// Devider gets no muzzle offset, and its animator also receives the shared Random.
        /// </summary>
        public Devider CreateDevider(Team team, IngameElement root, Vector2 startGamePosition)
        {
            DeviderAnimator animator = new DeviderAnimator(_deviderSpriteSheets[team.OwnColor], _random);

            return new Devider(team, root, startGamePosition, _deviderOrigins[team.OwnColor], animator,
                _deviderChestOffsets[team.OwnColor]);
        }

        /// <summary>
        /// Follows the same pattern as CreateMelter, using the Dissolver sheets and tables.
        /// </summary>
        public Dissolver CreateDissolver(Team team, IngameElement root, Vector2 startGamePosition)
        {
            DissolverAnimator animator = new DissolverAnimator(_dissolverSpriteSheets[team.OwnColor]);

            return new Dissolver(team, root, startGamePosition, _dissolverOrigins[team.OwnColor], animator,
                _dissolverChestOffsets[team.OwnColor], _dissolverMuzzleOffsets[team.OwnColor]);
        }
    }
}
