using System;
using System.Collections.Generic;

namespace ELTEMEX
{
    public static class LevenshteinDistance
    {
        /// <summary>
        /// Returns the candidate with the fewest single-character edits from value, ignoring case
        /// so that a wrongly cased entry points to its canonical spelling. Ties go to the earlier
        /// candidate; an empty list gives null.
        /// </summary>
        public static string FindNearestString(string value, List<string> candidates)
        {
            string nearest = null;
            int nearestDistance = int.MaxValue;
            foreach (string candidate in candidates)
            {
                int distance = Compute(value.ToLowerInvariant(), candidate.ToLowerInvariant());
                if (distance < nearestDistance)
                {
                    nearest = candidate;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        private static int Compute(string source, string target)
        {
            int[] previous = new int[target.Length + 1];
            int[] current = new int[target.Length + 1];
            for (int j = 0; j <= target.Length; j++) previous[j] = j;

            for (int i = 1; i <= source.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= target.Length; j++)
                {
                    int cost = source[i - 1] == target[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[target.Length];
        }
    }
}
