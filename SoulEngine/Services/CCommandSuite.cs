/*
 * Recognizes a two-step sequence, active when the second command is active while the window opened
 * by the first is still running. Each frame the first is active restarts the timer at the
 * configured duration, and the timer runs down by elapsed game time. The timer field starts at
 * zero, and Update must run each frame before IsActivated is read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CCommandSuite : ICommand
    {
        protected ICommand m_CommandFirst;
        protected ICommand m_CommandSecond;

        protected bool m_bFirstIsActivated;
        protected float m_BetweenCommandsDuration;
        protected float m_BetweenCommandsTime;
        
        public CCommandSuite(ICommand a_CommandFirst, ICommand a_CommandSecond, float a_BetweenCommandsDuration)
        {
            m_CommandFirst = a_CommandFirst;
            m_CommandSecond = a_CommandSecond;
            m_BetweenCommandsDuration = a_BetweenCommandsDuration;
        }

        public ICommand GetCommandFirst()
        {
            return m_CommandFirst;
        }

        public ICommand GetCommandSecond()
        {
            return m_CommandSecond;
        }

        public void Initialize()
        {
            // Forgets a first command done before, keeping the configured window.
            m_BetweenCommandsTime = 0.0f;
            m_bFirstIsActivated = false;
        }

        public void Update(GameTime a_GameTime)
        {
            m_CommandFirst.Update(a_GameTime);
            m_CommandSecond.Update(a_GameTime);

            // The timer runs down only while positive, so it stops at zero or a little below.
            // Example: with a duration of 0.5 s, the first fires once and the second fires 0.3 s
            // later. The timer then reads 0.2, still above zero, so IsActivated is true.
            if ( m_BetweenCommandsTime > 0.0f )
                m_BetweenCommandsTime -= (float)a_GameTime.ElapsedGameTime.TotalSeconds;

            if ( m_CommandFirst.IsActivated() )
            {
                m_bFirstIsActivated = true;
                m_BetweenCommandsTime = m_BetweenCommandsDuration;
            }
            else
            {
                if ( m_BetweenCommandsTime <= 0.0f )
                    m_bFirstIsActivated = false;
            }
        }

        public bool IsActivated()
        {
            return m_bFirstIsActivated && m_BetweenCommandsTime > 0.0f && m_CommandSecond.IsActivated();
        }
    };
}
