/*
 * Builds eraser ultimates from per-colour sprite sheets. It places each one on the war line where
 * the target team has the most units, choosing only among lines that have no eraser from the
 * source team yet.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.GamePlay.Graphics;

namespace InfinityWarclicker.GamePlay.Ultimates
{
    public sealed class UltimateCreator
    {
        private readonly Dictionary<TeamColor, Texture2D> _ultimateSpriteSheets;

        public UltimateCreator(Dictionary<TeamColor, Texture2D> ultimateSpriteSheets)
        {
            _ultimateSpriteSheets = ultimateSpriteSheets;
        }

        public EraserUltimate CreateEraser(Team sourceTeam, Team targetTeam, IngameElement root)
        {
            int line = -1;
            int longestLineLength = 0;

            for (int l = 0; l < GameCore.WarLinesCount; l++)
            {
                if (sourceTeam.Erasers.ContainsKey(l))
                {
                    continue;
                }

                if (targetTeam.InlineUnits[l].Count > longestLineLength)
                {
                    longestLineLength = targetTeam.InlineUnits[l].Count;
                    line = l;
                }
            }

            if (line < 0)
            {
                return null;
            }

            // Throws KeyNotFoundException if the sheet dictionary has no entry for the source
            // team's colour.
            EraserUltimateAnimator animator = new EraserUltimateAnimator(_ultimateSpriteSheets[sourceTeam.OwnColor]);

            // The eraser starts at the position of the first unit in the chosen line.
            return new EraserUltimate(root, animator, targetTeam.InlineUnits[line][0].IngamePosition, line);
        }
    }
}
