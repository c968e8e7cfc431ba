/*
 * Configures the Melter unit: attack 6 and defence 4 per owner level, read when the unit is built,
 * with LightningAttack.DirectRange reach, spread 2 and a 3000 interval.
 */
using InfinityWarclicker.GamePlay.Attacks;
using InfinityWarclicker.GamePlay.Graphics;
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Units
{
    public sealed class Melter : Unit
    {
        private const int AttackFactor = 6;
        private const int DefenceFactor = 4;

        public Melter(Team owner, IngameElement root, Vector2 ingamePosition, Vector2 originVector, MelterAnimator animator, Vector2 chestOffset, Vector2 muzzleOffset)
            : base("Melter", owner, root, ingamePosition, originVector, animator, chestOffset, muzzleOffset)
        {
            Speed = 1.8f;
            // Example: defence level 2 and attack level 3 give 8 defence and 18 attack.
            Defence = Owner.DefenceLevel * DefenceFactor;
            Attack = Owner.AttackLevel * AttackFactor;
            AttackInterval = 3000;
            AttackRange = LightningAttack.DirectRange;
            AttackSpread = 2;
            StopAttackRange = 1f;
        }
    }
}
