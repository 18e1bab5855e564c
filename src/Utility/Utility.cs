using UnityEngine;

namespace GARRETRA.Utility
{
    public static class Utility
    {
        private const int EnergiKebaikanPerStar = 10;

        /// <summary>
        /// Energi kebaikan for a replayed mini-game: 10 a star, divided by the replays already
        /// made and rounded up, so repeating a game earns less and less. Example: 3 stars on the
        /// first replay give 30, on the third 10.
        /// </summary>
        public static int CalculateEnergiKebaikanFromGrindingMiniGame(int grindingCounter, int star)
        {
            return Mathf.CeilToInt((float)star * EnergiKebaikanPerStar / (grindingCounter + 1));
        }

        /// <summary>
        /// Energi kebaikan for the star pictures a replay newly reached: 10 each. Example: going
        /// from state 1 to 3 gives 20; staying gives 0.
        /// </summary>
        public static int CalculateEnergiKebaikanFromGrindingMiniGameStar(int prevStarState, int currentStarState)
        {
            return Mathf.Max(0, currentStarState - prevStarState) * EnergiKebaikanPerStar;
        }
    }
}
