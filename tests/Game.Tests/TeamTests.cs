/*
 * Tests of Team timers and the eraser ultimate, driven by explicit time amounts instead of a game
 * loop. Boost levels and durations stack and expire, and eraser charges build one per 10000 and
 * are spent one per use. UltimateCreator picks the eraser's lane from the red team's lanes, and a
 * Melter's defence absorbs damage. Red melters are placed directly into InlineUnits with null
 * textures.
 */
using InfinityWarclicker.GamePlay;
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Ultimates;
using InfinityWarclicker.GamePlay.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Xunit;

namespace InfinityWarclicker.Tests
{
    /// <summary>
    /// A side's boosts, eraser charges, its units' damage and the eraser's lane. Units need no
    /// sprite sheet until they are drawn.
    /// </summary>
    public class TeamTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with fresh teams.
        /// </summary>
        private readonly Team _blue = new Team(TeamColor.Blue, 15);
        private readonly Team _red = new Team(TeamColor.Red, 15);

        private Melter AddRedMelter(int line)
        {
            // The x is −10 plus the lane's current count, so the first melter in a lane stands at
            // −10 and each later one a step further. The y is the lane index.
            var melter = new Melter(_red, null, new Vector2(-10f + _red.InlineUnits[line].Count, line), Vector2.Zero, new MelterAnimator(null), Vector2.Zero, Vector2.Zero);
            _red.InlineUnits[line].Add(melter);
            return melter;
        }

        [Fact]
        public void StackedBoostsAddTheirTimeAndDropStraightBackToLevelOne()
        {
            // Two defence boosts and one attack boost give defence level 3 with 20000 of time and
            // attack level 2 with 10000.
            _blue.IncreaseDefenceBonus(0);
            _blue.IncreaseDefenceBonus(0);
            _blue.IncreaseAttackBonus(0);

            // Spending exactly the duration keeps the boost; only passing it by 1 drops attack
            // straight to level 1, while defence still has time left.
            _blue.SpendBonusesTime(10000);
            Assert.Equal(2, _blue.AttackLevel);
            _blue.SpendBonusesTime(1);
            Assert.Equal(3, _blue.DefenceLevel);
            Assert.Equal(1, _blue.AttackLevel);

            // The total spent is now 20000, so defence holds level 3 until one more unit passes,
            // then resets to level 1 with zero duration.
            _blue.SpendBonusesTime(9999);
            Assert.Equal(3, _blue.DefenceLevel);
            _blue.SpendBonusesTime(1);
            Assert.Equal(1, _blue.DefenceLevel);
            Assert.Equal(0, _blue.DefenceBonusDuration);
        }

        [Fact]
        public void EraserChargesOneEveryTenSecondsUpToFifteenAndIsSpentOnce()
        {
            // One charge per 10000 of time: 9999 leaves none, and the next 1 completes it.
            _blue.ChargeUltimates(9999);
            Assert.Equal(0, _blue.EraserCharges);
            _blue.ChargeUltimates(1);
            Assert.Equal(1, _blue.EraserCharges);

            for (int i = 0; i < 20; i++) _blue.ChargeUltimates(10000);
            Assert.Equal(15, _blue.EraserCharges);
            // At the cap of 15, further time leaves the cooldown at 10000 instead of counting it
            // down.
            _blue.ChargeUltimates(5000);
            Assert.Equal(10000, _blue.EraserCooldown);

            // Use fails for a null eraser even with charges. A real eraser needs an enemy, so a
            // red melter is added first, and a successful use spends exactly one charge.
            Assert.False(_blue.TryUseEraser(null));
            AddRedMelter(4);
            var creator = new UltimateCreator(new Dictionary<TeamColor, Texture2D> { [TeamColor.Blue] = null });
            Assert.True(_blue.TryUseEraser(creator.CreateEraser(_blue, _red, null)));
            Assert.Equal(14, _blue.EraserCharges);
        }

        [Fact]
        public void EraserTakesTheLaneWithMostEnemiesTheLowestOnATieAndSkipsSweptLanes()
        {
            var creator = new UltimateCreator(new Dictionary<TeamColor, Texture2D> { [TeamColor.Blue] = null });
            // With no red units there is no lane to sweep, so no eraser is created.
            Assert.Null(creator.CreateEraser(_blue, _red, null));

            AddRedMelter(7);
            Melter front = AddRedMelter(5);
            AddRedMelter(5);
            AddRedMelter(9);
            AddRedMelter(9);

            // Lanes 5 and 9 tie with two melters each and lane 7 has one. The lower index, 5,
            // wins, and the eraser starts at the position of the first melter added to that lane.
            EraserUltimate first = creator.CreateEraser(_blue, _red, null);
            Assert.Equal(5, first.Line);
            Assert.Equal(front.IngamePosition, first.IngamePosition);
            // Blue starts with no charges, so one is earned before the use. After lane 5 is swept,
            // the next eraser takes lane 9, though lane 5's melters are still in the list.
            _blue.ChargeUltimates(10000);
            _blue.TryUseEraser(first);
            Assert.Equal(9, creator.CreateEraser(_blue, _red, null).Line);
        }

        [Fact]
        public void NewUnitStandsIdleAndTakesWhatExceedsItsDefenceDownToZero()
        {
            Melter melter = AddRedMelter(0);
            // A new unit is idle and has an animation even though its animator was given no
            // texture.
            Assert.Equal(UnitState.Idle, melter.Animator.State);
            Assert.NotNull(melter.Animator.CurrentAnimation);
            Assert.Equal(4, melter.Defence);

            // Damage comes out of defence first. 3 leaves defence at 4 − 3 = 1 with nothing
            // through; 5 then uses the last 1 and returns 5 − 1 = 4, leaving defence at zero.
            Assert.Equal(0, melter.TakeDamage(3));
            Assert.Equal(1, melter.Defence);
            Assert.Equal(4, melter.TakeDamage(5));
            Assert.Equal(0, melter.Defence);
        }
    }
}
