using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GARRETRA.Utility
{
    public static class TextParser
    {
        private static readonly Regex PointMarker = new Regex(@"^(?:[-*•]|\d+[.)])\s*");

        /// <summary>
        /// Splits a list of points, one a line, into their texts; a leading "- ", "* ", "• " or
        /// "1. " is dropped and blank lines are skipped.
        /// </summary>
        public static string[] ExtractContentFromPointList(string rawText)
        {
            var points = new List<string>();
            foreach (var rawLine in rawText.Split('\n'))
            {
                string line = PointMarker.Replace(rawLine.Trim(), "");
                if (line.Length > 0)
                    points.Add(line);
            }
            return points.ToArray();
        }
    }
}
