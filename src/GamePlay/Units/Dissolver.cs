/*
 * Configures the Dissolver unit: high defence (7 per level), low attack (3 per level), the longest
 * AttackInterval of the three unit types, and a reach bounded by ThermiteAttack's max and min
 * ranges with spread 1.
 */
using InfinityWarclicker.GamePlay.Attacks;
using InfinityWarclicker.GamePlay.Graphics;
using Microsoft.Xna.Framework;

namespace InfinityWarclicker.GamePlay.Units
{
    public sealed class Dissolver : Unit
    {
        private const int AttackFactor = 3;
        private const int DefenceFactor = 7;

        public Dissolver(Team owner, IngameElement root, Vector2 ingamePosition, Vector2 originVector, DissolverAnimator animator, Vector2 chestOffset, Vector2 muzzleOffset)
            : base("Dissolver", owner, root, ingamePosition, originVector, animator, chestOffset, muzzleOffset)
        {
            Speed = 1.8f;
            Defence = Owner.DefenceLevel * DefenceFactor;
            // Levels are read once, at construction. Example: attack level 2 gives 6.
            Attack = Owner.AttackLevel * AttackFactor;
            AttackInterval = 5000;
            AttackRange = ThermiteAttack.MaxRange;
            AttackSpread = 1;
            StopAttackRange = ThermiteAttack.MinRange;
        }
    }
}
