using System;

namespace SoulEngine.Tools
{
    /// <summary>
    /// One random generator shared by the engine and the game.
    /// </summary>
    public static class CRandom
    {
        private static readonly Random m_Random = new Random();

        /// <summary>
        /// A value in [0, 1).
        /// </summary>
        public static float GetRandom()
        {
            lock (m_Random)
                return (float)m_Random.NextDouble();
        }

        /// <summary>
        /// A value in [-1, 1).
        /// </summary>
        public static float GetRandomAround0()
        {
            return 2.0f * GetRandom() - 1.0f;
        }

        /// <summary>
        /// An integer in [0, a_iMax - 1].
        /// </summary>
        public static int GetRandomInt(int a_iMax)
        {
            lock (m_Random)
                return m_Random.Next(a_iMax);
        }

        public static bool GetRandomBool()
        {
            return GetRandomInt(2) == 1;
        }
    }
}
