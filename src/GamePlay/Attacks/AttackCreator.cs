/*
 * Builds the three attack kinds, sharing the loaded sprite sheets and one Random across every
 * lightning it creates.
 */
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Units;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace InfinityWarclicker.GamePlay.Attacks
{
    public sealed class AttackCreator
    {
        /// <summary>
        /// CreateLightning passes 0..2 as lightningNumber, which LightningAnimator turns into a
        /// 9-frame block of the sheet.
        /// </summary>
        const int LightningCount = 3;

        private readonly Texture2D _lightningLongSpriteSheet;
        private readonly Texture2D _lightningShortSpriteSheet;
        private readonly Texture2D _thermiteSpriteSheet;

        private Random _random;

        public AttackCreator(Texture2D lightningLongSpriteSheet, Texture2D lightningShortSpriteSheet, Texture2D thermiteSpriteSheet)
        {
            _lightningLongSpriteSheet = lightningLongSpriteSheet;
            _lightningShortSpriteSheet = lightningShortSpriteSheet;
            _thermiteSpriteSheet = thermiteSpriteSheet;

            _random = new Random();
        }

        public LightningAttack CreateLightning(IngameElement source, int power, Unit target, int attackLine)
        {
            return new LightningAttack(source, power, target, _lightningLongSpriteSheet, _lightningShortSpriteSheet,
                _random.Next(LightningCount), attackLine);
        }

        /// <summary>
        /// PlasmaxeAttack reads its power from the devider itself.
        /// </summary>
        public PlasmaxeAttack CreatePlasmaxeAttack(Devider devider, Unit target, int attackLine)
        {
            return new PlasmaxeAttack(devider, target, attackLine);
        }

        /// <summary>
        /// Each thermite attack gets its own animator because landing switches that animator's
        /// current animation; power comes from dissolver.Attack.
        /// </summary>
        public ThermiteAttack CreateThermiteAttack(Anchor root, Dissolver dissolver, Unit target, int attackLine)
        {
            ThermiteAnimator animator = new ThermiteAnimator(_thermiteSpriteSheet);

            return new ThermiteAttack(root, dissolver, dissolver.Attack, target, animator, attackLine);
        }
    }
}
