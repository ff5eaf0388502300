/*
 * Drives a full-screen coloured quad through a timed transition in three phases: a blend from the
 * first colour to the second, a hold on the second, then a blend back to the first. CreateFadeOut
 * stores the timings and colours and builds the quad. Start shows the quad and resets the clock.
 * Each Update advances the clock by the time manager's m_fRealDeltaTime and recolours the quad
 * until the total duration has passed, then calls Stop to hide it. The quad is kept after a run,
 * so the effect can be started again, and only Unload releases it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    public class CFadeFx : IUnloadable, IUpdatable
    {
        /// <summary>
        /// Length of the first blend, from m_cColor1 to m_cColor2, in the same units as the delta
        /// time Update adds. The hold and the return blend follow it.
        /// </summary>
        protected float m_fFade12Dur;
        protected float m_fStaticDur;
        protected float m_fFade21Dur;
        /// <summary>
        /// Time accumulated since Start. Update compares it with running sums of the three
        /// durations to pick the phase.
        /// </summary>
        protected float m_fTimer;
        protected Color m_cColor1;
        protected Color m_cColor2;
        protected CRenderable2DQuad m_Renderable;
        protected bool m_bActivated;

        #region CreateFadeOut

        /// <summary>
        /// Must run before Start, Update or Unload, because it creates the quad they use. The quad
        /// starts hidden, centred at (0,0) with size (2,2), the whole screen.
        /// </summary>
        public void CreateFadeOut(float a_fFade12Dur, float a_fStaticDur, float a_fFade21Dur, 
                                   string a_strTexture, Color a_cColor1, Color a_cColor2)
        {
            m_fFade12Dur = a_fFade12Dur;
            m_fStaticDur = a_fStaticDur;
            m_fFade21Dur = a_fFade21Dur;
            m_cColor1 = a_cColor1;
            m_cColor2 = a_cColor2;

            Vector2 v2Pos = Vector2.Zero;
            Vector2 v2Size = Vector2.Zero;
            v2Size.X = 2.0f;
            v2Size.Y = 2.0f;

            m_Renderable = CGraphicManager.GetInstance().Create2DQuad(v2Pos, v2Size, a_strTexture);
            m_Renderable.SetVisibility(false);
            m_Renderable.SetLayerDepth(0.0f);

            // The effect stays inert until Start, because Update does nothing while this flag is
            // false.
            m_bActivated = false;
        }

        #endregion

        #region Control functions

        public void Start()
        {
            m_fTimer = 0.0f;
            m_bActivated = true;
            // The colour is set before the quad is made visible, so it appears with the first
            // colour before any Update has run.
            m_Renderable.SetColor(m_cColor1);
            m_Renderable.SetVisibility(true);
        }

        public void Update(CTimeManager a_Time)
        {
            if (m_bActivated)
            {
                // Time is added before the phase test, so the first frame of a phase is already
                // one delta into it.
                m_fTimer += a_Time.m_fRealDeltaTime;

                // The whole run ends once the sum of all three durations is reached. Because this
                // test comes first, a zero m_fFade21Dur ends the effect before the return blend's
                // division can run.
                if (m_fTimer >= m_fFade12Dur + m_fStaticDur + m_fFade21Dur)
                {
                    Stop();
                }
                else
                {
                    float percent;
                    Color c = new Color();
                    if (m_fTimer >= m_fFade12Dur + m_fStaticDur)
                    {
                        // Return blend: percent rises from 0 to 1 across m_fFade21Dur, and the
                        // weight moves from m_cColor2 back to m_cColor1. For durations 1, 2 and 1,
                        // a timer of 3.25 gives percent 0.25, which is 25% first colour and 75%
                        // second.
                        percent = (m_fTimer - m_fFade12Dur - m_fStaticDur) / m_fFade21Dur;
                        c = Color.White;
                        c.R = (byte)(m_cColor1.R * percent + m_cColor2.R * (1.0f - percent));
                        c.G = (byte)(m_cColor1.G * percent + m_cColor2.G * (1.0f - percent));
                        c.B = (byte)(m_cColor1.B * percent + m_cColor2.B * (1.0f - percent));
                        c.A = (byte)(m_cColor1.A * percent + m_cColor2.A * (1.0f - percent));
                        m_Renderable.SetColor(c);
                    }
                    else if (m_fTimer >= m_fFade12Dur)
                    {
                        m_Renderable.SetColor(m_cColor2);
                    }
                    else
                    {
                        // First blend: with m_fFade12Dur at 1, a timer of 0.5 gives an even mix of
                        // both colours. Percent stays below 1 and channels are 0 to 255, so each
                        // weighted sum fits in a byte.
                        percent = m_fTimer / m_fFade12Dur;
                        c = Color.White;
                        c.R = (byte)(m_cColor2.R * percent + m_cColor1.R * (1.0f - percent));
                        c.G = (byte)(m_cColor2.G * percent + m_cColor1.G * (1.0f - percent));
                        c.B = (byte)(m_cColor2.B * percent + m_cColor1.B * (1.0f - percent));
                        c.A = (byte)(m_cColor2.A * percent + m_cColor1.A * (1.0f - percent));
                        m_Renderable.SetColor(c);
                    }
                }
            }
        }

        public void Stop()
        {
            m_bActivated = false;
            // This only hides the quad. The renderable is kept for a later Start and is released
            // only by Unload.
            m_Renderable.SetVisibility(false);
        }

        public void Pause() { }
        public void Resume() { }

        public void Unload()
        {
            m_Renderable.Unload();
        }

        #endregion

        #region accessors

        public bool IsActivated()
        {
            return m_bActivated;
        }

        /// <summary>
        /// True once the timer has passed the first blend, that is, during the hold and the return
        /// blend. IsFadeOut returns the exact complement.
        /// </summary>
        public bool IsFadeIn()
        {
            return m_fTimer > m_fFade12Dur;
        }

        public bool IsFadeOut()
        {
            return m_fTimer <= m_fFade12Dur;
        }

        public CRenderable2DQuad Get2DQuad()
        {
            return m_Renderable;
        }

        #endregion
    }
}
