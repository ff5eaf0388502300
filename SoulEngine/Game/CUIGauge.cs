/*
 * Draws a horizontal fill gauge from up to four stacked quads (back, fill, front and a max
 * overlay), any of which may be missing. SetValue crops the fill by UV and scales its width by the
 * value, then re-applies size and position so the left-anchored fill stays aligned with the
 * centred layers. The max overlay shows only while the gauge is visible and the value is exactly
 * 1. Once the overlay has faded in, Update pulses its alpha between 190 and 255.
 */
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;
using SoulEngine.Graphic;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;

namespace SoulEngine.Game
{
    public class CUIGauge : IUnloadable
    {

        /// <summary>
        /// Each quad stays null when its texture was null, so every use checks first.
        /// </summary>
        protected CRenderable2DQuad m_pQuadBack;
        protected CRenderable2DQuad m_pQuadGauge;
        protected CRenderable2DQuad m_pQuadFront;
        protected CRenderable2DQuad m_pQuadGaugeMax;

        protected Vector2 m_v2Size;
        protected Vector2 m_v2Pos;

        protected float m_fCurrentValue;
        protected bool m_bVisible;

        /// <summary>
        /// Alpha speed per second for the first fade-in; the pulse afterwards moves at 300 per
        /// second.
        /// </summary>
        protected const float GAUGE_MAX_ALPHA_SPEED = 512f;
        /// <summary>
        /// Current overlay alpha and the bound it moves toward; the target flips between 255 and
        /// 190 to make the pulse.
        /// </summary>
        protected float m_fMaxAlpha;
        protected float m_fTargetAlpha;

        public CUIGauge(Texture2D a_TextureBack, Texture2D a_TextureGauge, Texture2D a_TextureFront, Texture2D a_TextureGaugeMax)
        {
            CGraphicManager pGraphicManager = CGraphicManager.GetInstance();
            
            m_v2Pos = Vector2.Zero;
            m_v2Size = Vector2.One;

            // Quads start hidden until SetVisible; the layer depths 0.6, 0.5, 0.4 and 0.3 give the
            // back, fill, front and max layers a fixed stacking order.
            if (a_TextureBack != null)
            {
                m_pQuadBack = pGraphicManager.Create2DQuad(m_v2Pos, m_v2Size, a_TextureBack);
                m_pQuadBack.SetVisibility(false);
                m_pQuadBack.SetLayerDepth(0.6f);
            }
            else
            {
                m_pQuadBack = null;
            }

            if (a_TextureGauge != null)
            {
                m_pQuadGauge = pGraphicManager.Create2DQuad(m_v2Pos, m_v2Size, a_TextureGauge);
                m_pQuadGauge.SetVisibility(false);
                // The fill is not centred, so SetPosition shifts it to start at an edge of the
                // centred layers.
                m_pQuadGauge.SetCentered(false);
                m_pQuadGauge.SetLayerDepth(0.5f);
            }
            else
            {
                m_pQuadGauge = null;
            }

            if (a_TextureFront != null)
            {
                m_pQuadFront = pGraphicManager.Create2DQuad(m_v2Pos, m_v2Size, a_TextureFront);
                m_pQuadFront.SetVisibility(false);
                m_pQuadFront.SetLayerDepth(0.4f);
            }
            else
            {
                m_pQuadFront = null;
            }

            if (a_TextureGaugeMax != null)
            {
                m_pQuadGaugeMax = pGraphicManager.Create2DQuad(m_v2Pos, m_v2Size, a_TextureGaugeMax);
                m_pQuadGaugeMax.SetVisibility(false);
                m_pQuadGaugeMax.SetLayerDepth(0.3f);
            }
            else
            {
                m_pQuadGaugeMax = null;
            }
            
            m_bVisible = false;
            m_fMaxAlpha = 0.0f;
        }

        public void SetPosition(Vector2 a_v2Pos)
        {
            m_v2Pos = a_v2Pos;

            if (m_pQuadBack != null)
                m_pQuadBack.SetPosition(m_v2Pos);

            if (m_pQuadFront != null)
                m_pQuadFront.SetPosition(m_v2Pos);

            if (m_pQuadGaugeMax != null)
                m_pQuadGaugeMax.SetPosition(m_v2Pos);

            // Offsets the fill by half the size: at position (100, 50) with size (200, 20), the
            // fill goes to (0, 60).
            if (m_pQuadGauge != null)
            {
                Vector2 v2 = m_v2Pos;
                v2.X -= m_v2Size.X * 0.5f;
                v2.Y += m_v2Size.Y * 0.5f;
                m_pQuadGauge.SetPosition(v2);
            }
        }

        public void SetSize(Vector2 a_v2Size)
        {
            m_v2Size = a_v2Size;

            if (m_pQuadBack != null)
                m_pQuadBack.SetSize(m_v2Size);

            if (m_pQuadFront != null)
                m_pQuadFront.SetSize(m_v2Size);

            if (m_pQuadGaugeMax != null)
                m_pQuadGaugeMax.SetSize(m_v2Size);

            // Fill width is the full width times the value: 200 wide at 0.25 gives 50, with the
            // height unchanged.
            if (m_pQuadGauge != null)
            {
                Vector2 v2 = m_v2Size;
                v2.X *= m_fCurrentValue;
                m_pQuadGauge.SetSize(v2);
            }
        }


        /// <summary>
        /// The value is not clamped, and only exactly 1 counts as full. Moving to 1 from any other
        /// value arms the overlay fade by setting the target to 255. Any value below 1 resets the
        /// alpha and target to 0.
        /// </summary>
        public void SetValue(float a_fValue)
        {
            if (m_fCurrentValue != 1 && a_fValue == 1)
                m_fTargetAlpha = 255f;

            m_fCurrentValue = a_fValue;

            // The UV range 0 to value crops the texture along with the width, so the fill shows
            // the left part of the image at full scale rather than squeezed.
            Vector2 v2UVInf = new Vector2(0.0f, 0.0f);
            Vector2 v2UVsup = new Vector2(m_fCurrentValue, 1.0f);


            if (m_pQuadGauge != null)
                m_pQuadGauge.SetUV(v2UVInf, v2UVsup);

            // SetSize reads the new value for the fill width, so it must follow the assignment
            // above.
            SetSize(m_v2Size);
            SetPosition(m_v2Pos);

            if (m_fCurrentValue < 1.0f)
            { m_fMaxAlpha = 0.0f; m_fTargetAlpha = 0.0f; }

            if (m_pQuadGaugeMax != null)
                m_pQuadGaugeMax.SetVisibility((m_bVisible) && (m_fCurrentValue == 1.0f));
        }

        public void SetVisible(bool a_bVisible)
        {
            m_bVisible = a_bVisible;

            if (m_pQuadBack != null)
                m_pQuadBack.SetVisibility(m_bVisible);

            if (m_pQuadFront != null)
                m_pQuadFront.SetVisibility(m_bVisible);

            if (m_pQuadGauge != null)
                m_pQuadGauge.SetVisibility(m_bVisible);

            if (m_pQuadGaugeMax != null)
                m_pQuadGaugeMax.SetVisibility((m_bVisible) && (m_fCurrentValue == 1.0f));
        }

        /// <summary>
        /// Worked at dt = 0.1 from alpha 0 with target 255: +51.2 per frame gives 204.8 after four
        /// frames, then +30 steps reach 255, where the target flips to 190. Alpha then falls 30 per
        /// frame to 190 and the target flips back to 255, so the pulse repeats while the value
        /// stays 1.
        /// </summary>
        public void Update(float a_fdt)
        {
            if ( m_fCurrentValue == 1.0f 
                && m_fMaxAlpha != m_fTargetAlpha )
            {
                // Below 190 only the fast fade-in branch runs; clamping here also flips the target
                // to 190.
                if (m_fMaxAlpha < 190.0f)
                {
                    m_fMaxAlpha += a_fdt * GAUGE_MAX_ALPHA_SPEED;

                    if (m_fMaxAlpha > m_fTargetAlpha)
                    {
                        m_fMaxAlpha = m_fTargetAlpha;
                        m_fTargetAlpha = 190.0f;
                    }
                }
                else
                {
                    if (m_fTargetAlpha > m_fMaxAlpha)
                    {
                        m_fMaxAlpha += a_fdt * 300f;

                        if (m_fMaxAlpha > m_fTargetAlpha)
                        {
                            m_fMaxAlpha = m_fTargetAlpha;
                            m_fTargetAlpha = 190.0f;
                        }
                    }
                    else
                    {
                        m_fMaxAlpha -= a_fdt * 300f;

                        if (m_fMaxAlpha < m_fTargetAlpha)
                        {
                            m_fMaxAlpha = m_fTargetAlpha;
                            m_fTargetAlpha = 255.0f;
                        }
                    }
                }

                if (m_pQuadGaugeMax != null)
                {
                    // The int cast relies on alpha staying within 0 to 255, which the clamps
                    // above ensure.
                    Color pColor = new Color(255, 255, 255, (int)m_fMaxAlpha);
                    m_pQuadGaugeMax.SetColor(pColor);
                }
            }
        }
        /// <summary>
        /// Releases only the quads that were created.
        /// </summary>
        public void Unload()
        {
            if (m_pQuadBack != null)
                m_pQuadBack.Unload();
            if (m_pQuadFront != null)
                m_pQuadFront.Unload();
            if (m_pQuadGauge != null)
                m_pQuadGauge.Unload();
            if (m_pQuadGaugeMax != null)
                m_pQuadGaugeMax.Unload();
        }
    }
}
