/*
 * Shows an integer as a row of identical quads, one per unit up to a fixed maximum, lighting the
 * first m_iCurrentValue of them. The constructor creates all quads hidden. SetPosition and SetSize
 * only store layout, and Update places the quads, sets their visibility and animates a short
 * flicker on the slot lost after the value drops. A null texture builds no quads and sets the
 * maximum to zero, so every loop then does nothing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;
using SoulEngine.Graphic;

namespace SoulEngine.Game
{
    public class CUIIntGauge : IUnloadable
    {
        protected const float INTGAUGE_FLICKER_DUR = 0.3f;
        protected const int INTGAUGE_FLICKER_FREQ = 2;

        //mems
        protected CRenderable2DQuad[] m_aQuad;
        protected Vector2 m_v2Size;
        protected Vector2 m_v2Pos;
        protected Vector2 m_v2NextRelativePos;
        protected int m_iCurrentValue;
        protected int m_iMaxValue;
        protected bool m_bVisible;
        protected float m_fFlickerTime;

        public CUIIntGauge(Texture2D a_Texture, int a_iMaxValue)
        {
            CGraphicManager pGraphicManager = CGraphicManager.GetInstance();
            m_iMaxValue = a_iMaxValue;
            m_v2Pos = Vector2.Zero;
            m_v2Size = Vector2.One;
            if (a_Texture != null)
            {
                m_aQuad = new CRenderable2DQuad[m_iMaxValue];
                for (int i = 0; i < m_iMaxValue; ++i)
                {
                    m_aQuad[i] = pGraphicManager.Create2DQuad(m_v2Pos, m_v2Size, a_Texture);
                    m_aQuad[i].SetVisibility(false);
                }
            }
            else
            {
                m_aQuad = null;
                m_iMaxValue = 0;
            }
            m_fFlickerTime = 0;
            m_bVisible = false;
        }
        public void SetPosition(Vector2 a_v2Pos, Vector2 a_v2NextRelativePos)
        {
            m_v2Pos = a_v2Pos;
            m_v2NextRelativePos = a_v2NextRelativePos;
        }

        public void SetSize(Vector2 a_v2Size)
        {
            m_v2Size = a_v2Size;
        }

        public void SetValue(int a_iValue)
        {
            // Only a decrease restarts the flicker; raising the value or setting the same value
            // leaves the running timer alone.
            if (a_iValue < m_iCurrentValue)
                m_fFlickerTime = INTGAUGE_FLICKER_DUR;
            m_iCurrentValue = a_iValue;
        }
        public void SetVisible(bool a_bVisible)
        {
            m_bVisible = a_bVisible;
            for (int i = 0; i < m_iMaxValue; ++i)
            {
                // Example: a value of 3 shows quads 0, 1 and 2 and hides the rest.
                m_aQuad[i].SetVisibility(m_bVisible && m_iCurrentValue > i);
            }
        }
        public void Update(float a_fdt)
        {
            Vector2 Pos = m_v2Pos;

            if (m_fFlickerTime > 0)
            {
                // The timer counts down by frame time and is clamped at zero, so the flicker
                // branch below stops once it runs out.
                m_fFlickerTime -= a_fdt;
                if (m_fFlickerTime < 0)
                    m_fFlickerTime = 0;
            }
            for (int i = 0; i < m_iMaxValue; ++i)
            {
                m_aQuad[i].SetVisibility(m_bVisible && m_iCurrentValue > i);
                m_aQuad[i].SetPosition(Pos);
                m_aQuad[i].SetSize(m_v2Size);
                // Each quad is placed one relative step after the previous one: a start of (10,10)
                // and a step of (20,0) put the quads at (10,10), (30,10) and (50,10).
                Pos += m_v2NextRelativePos;
                // Only the quad at index m_iCurrentValue, the first one no longer lit, flickers.
                // After a drop from 5 to 3 that is quad 3, while quad 4 just stays hidden.
                if (i == m_iCurrentValue && m_fFlickerTime > 0)
                {
                    // The cosine argument is 4π times the remaining fraction, so alpha makes two
                    // full cycles between 254 and 0 over the 0.3 s: 254 at 0.3, 0 at 0.225, 254 at
                    // 0.15, 0 at 0.075, and 254 again at 0.
                    float Alpha = 127 * (1 + (float)Math.Cos(2 * (m_fFlickerTime / INTGAUGE_FLICKER_DUR) * MathHelper.TwoPi));
                    Color baseColor = Color.White;
                    baseColor.A = (byte)Alpha;
                    // This overrides the hidden state set at the top of the loop, so the lost slot
                    // can fade out and in while the gauge is shown.
                    m_aQuad[i].SetVisibility(m_bVisible);
                    m_aQuad[i].SetColor(baseColor);
                }

            }
        }

        public void Unload()
        {
            for (int i = 0; i < m_iMaxValue; ++i)
            {
                m_aQuad[i].Unload();
            }
        }

    }
}
