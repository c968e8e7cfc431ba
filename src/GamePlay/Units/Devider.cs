/*
 * Configures the Devider unit: fixed speed and a 2000 attack interval, PlasmaxeAttack reach with
 * no spread, and defence and attack scaled from the owner's upgrade levels when the unit is built.
 */
using InfinityWarclicker.GamePlay.Attacks;
using InfinityWarclicker.GamePlay.Graphics;
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Units
{
    public sealed class Devider : Unit
    {
        private const int AttackFactor = 9;
        private const int DefenceFactor = 10;

        /// <summary>
        /// The chest offset is passed for both base offsets, whereas the other unit types take a
        /// separate muzzle offset.
        /// </summary>
        public Devider(Team owner, IngameElement root, Vector2 ingamePosition, Vector2 originVector, DeviderAnimator animator, Vector2 chestOffset)
            : base("Devider", owner, root, ingamePosition, originVector, animator, chestOffset, chestOffset)
        {
            Speed = 1.8f;
            // Example: an owner at defence level 3 gives 30.
            Defence = Owner.DefenceLevel * DefenceFactor;
            Attack = Owner.AttackLevel * AttackFactor;
            AttackInterval = 2000;
            AttackRange = PlasmaxeAttack.Range;
            AttackSpread = 0;
            StopAttackRange = 0f;
        }
    }
}
