/*
 * Returns a new list of the eight division names on each call, so a caller can change its copy
 * without affecting other callers.
 */
using System.Collections.Generic;

namespace ELTEMEX
{
    static class Division
    {
        public static List<string> GetAll()
        {
            return new List<string>
            {
                "DIVISION 1",
                "DIVISION 2",
                "DIVISION 3",
                "DIVISION 4",
                "DIVISION 5",
                "DIVISION 6",
                "DIVISION 7",
                "DIVISION 8"
            };
        }
    }
}
