using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace SoulEngine.Core
{
    /// <summary>
    /// Started once, then updated once a frame from the game's GameTime. The fields are read by
    /// everything that moves with time.
    /// </summary>
    public class CTimeManager
    {
        /// <summary>
        /// The game's step of this frame, in seconds.
        /// </summary>
        public float m_fDeltaTime;
        /// <summary>
        /// The real time elapsed since the last update, in seconds.
        /// </summary>
        public float m_fRealDeltaTime;
        /// <summary>
        /// The game time summed since Start, in seconds.
        /// </summary>
        public float m_fTotalTime;

        protected Stopwatch m_RealClock = new Stopwatch();

        public void Start()
        {
            m_fDeltaTime = 0.0f;
            m_fRealDeltaTime = 0.0f;
            m_fTotalTime = 0.0f;
            m_RealClock.Restart();
        }

        public void Update(GameTime a_GameTime)
        {
            m_fDeltaTime = (float)a_GameTime.ElapsedGameTime.TotalSeconds;
            m_fRealDeltaTime = (float)m_RealClock.Elapsed.TotalSeconds;
            m_RealClock.Restart();
            m_fTotalTime += m_fDeltaTime;
        }
    }
}
