/*
 * Three timers that move only when the caller passes an elapsed time to Update. CTimer counts up.
 * CTimerLoop counts up, wraps at a set duration and flags the update in which it wrapped.
 * CTimerDuration counts down from a total and reports whether time remains.
 */
using Microsoft.Xna.Framework;
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;

namespace MyBand
{
    class CTimer
    {
        public float m_fTime;

        public CTimer()
        {
        }

        public virtual void Update(float a_fDeltaT)
        {
            m_fTime += a_fDeltaT;
        }

        public float GetTime()
        {
            return m_fTime;
        }

        public virtual void Restart()
        {
            m_fTime = 0;
        }
    }

    class CTimerLoop : CTimer
    {
        float m_fLoopDuration;

        bool m_bLooped = false;
        public CTimerLoop( float a_fLoopDuration )
        {
            m_fLoopDuration = a_fLoopDuration;
        }

        public override void Update(float a_fDeltaT)
        {
            // Cleared first so GetLooped is true only for the single update that wrapped.
            m_bLooped = false;
            base.Update(a_fDeltaT);

            // Wraps with one subtraction when time is strictly greater than the duration. With
            // duration 2, time 1.9 and delta 0.3, time reaches 2.2, wraps to 0.2 and sets the
            // flag; a time of exactly 2.0 does not wrap.
            if (m_fTime > m_fLoopDuration)
            {
                m_bLooped = true;
                m_fTime -= m_fLoopDuration;
            }
        }

        public void SetLoopDuration(float a_fLoopDuration)
        {
            m_fLoopDuration = a_fLoopDuration;
        }

        public override void Restart()
        {
            base.Restart();

            m_bLooped = false;
        }

        public bool GetLooped() { return m_bLooped; }
    }

    class CTimerDuration
    {
        // Live remaining duration
        public float m_fTime;

        // Total duration
        public float m_fDuration;

        //--------------------------------------------------------------------------------------------------
        public CTimerDuration(float a_fDuration)
        {
            m_fDuration = a_fDuration;
        }

        public void Start()
        {
            // Does not reset a countdown that is still running; Restart always reloads it.
            if (!IsRunning())
                m_fTime = m_fDuration;
        }

        public void Restart()
        {
            m_fTime = m_fDuration;
        }

        public void Update(float a_fDeltaT)
        {
            // Stops subtracting once time is zero or below, so it can end negative (0.1 minus 0.3
            // leaves -0.2) and stays there until Start or Restart.
            if (IsRunning())
            {
                m_fTime -= a_fDeltaT;
            }
        }

        public bool IsRunning()
        {
            return m_fTime > 0;
        }
    }
}
