/*
 * Holds a high-score table as three parallel arrays of equal length, where index i across them is
 * one entry.
 */
using System;

namespace XnaGame.Utillities
{
    [Serializable]
    public struct HighScoreData
    {
        public string[] PlayerName;
        public int[] Score;
        public int[] Level;

        /// <summary>
        /// Count equals the array length set by the constructor.
        /// </summary>
        public int Count;

        public HighScoreData(int count)
        {
            PlayerName = new string[count];
            Score = new int[count];
            Level = new int[count];

            Count = count;
        }
    }
}
