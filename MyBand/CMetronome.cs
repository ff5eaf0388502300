/*
 * Plays a tick every 60/BPM seconds from a looping timer. Sound1 plays on the first beat of each
 * group of four and Sound2 on the others. Update must run each frame and GetBipped tells whether
 * that frame ticked. LoadContent must run before the first tick, and a BPM of 0 stops ticking.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SoulEngine.Core;
using SoulEngine.Services;


namespace MyBand
{
    class CMetronome
    {
        private float m_fPeriod;
        private int m_iBipNb = 4;
        private int m_iBipCount;

        private CTimerLoop m_Timer;

        private bool m_bBipped;

        protected CSoundInstance[] m_aSounds = new CSoundInstance[(int)EMetronomeSound.Number];

        public CMetronome(float a_fBpm)
        {
            // Example: 120 BPM gives a period of 0.5 s. A BPM of 0 gives period 0, which Update
            // treats as off.
            if (a_fBpm != 0)
            {
                m_fPeriod = 60.0f / a_fBpm;
            }
            else
            {
                m_fPeriod = 0;
            }

            m_Timer = new CTimerLoop(m_fPeriod);
        }

        public void LoadContent()
        {
            m_aSounds[(int)EMetronomeSound.Sound1] = new CSoundInstance(new CSound("Audio/Menu/metronome_tap"), null);
            m_aSounds[(int)EMetronomeSound.Sound2] = new CSoundInstance(new CSound("Audio/Menu/metronome_tap"), null);
        }

        public void Update(float a_fDeltaT)
        {
            m_bBipped = false;
            if (m_fPeriod != 0)
            {
                // Ticks before advancing the timer, so a timer at time 0, as after Restart, ticks
                // on the very next Update.
                if (m_Timer.GetLooped() || m_Timer.GetTime() == 0)//first is for initialization
                {
                    Bip();
                }

                m_Timer.Update(a_fDeltaT);
            }
        }

        private void Bip()
        {
            if (m_iBipCount == 0)
            {
                m_aSounds[(int)EMetronomeSound.Sound1].Play();
            }
            else
            {
                m_aSounds[(int)EMetronomeSound.Sound2].Play();
            }

            m_iBipCount++;
            // The count cycles 0 to 3, so Sound1 plays on the first of every four beats.
            m_iBipCount %= m_iBipNb;
            m_bBipped = true;
        }

        public bool GetBipped()
        {
            return m_bBipped;
        }

        public void SetBpm(float a_fBpm)
        {
            // A zero tempo returns before touching the timer, so the timer keeps its old loop
            // duration until a nonzero SetBpm replaces it.
            if (a_fBpm == 0)
            {
                m_fPeriod = 0;
                return;
            }
            m_fPeriod = 60.0f / a_fBpm;

            m_Timer.SetLoopDuration(m_fPeriod);
        }

        public void Restart()
        {
            m_iBipCount = 0;
            m_Timer.Restart();

            m_bBipped = false;
        }
    };

}
