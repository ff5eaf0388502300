/*
 * Scrolls a textured object's UV rectangle at a constant speed per axis, keeping a span of one
 * unit and wrapping the start offset into (-1, 0]. StartTransform binds the object and resets to
 * 0..1, UpdateTransform then runs each frame, and StopTransform ends scrolling, optionally
 * restoring 0..1.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    public class CUVTransformUpdater
    {
        private ITexturedObject m_Object;
        protected float m_fUSpeed;
        protected float m_fVSpeed;
        protected float m_fCurrentU;
        protected float m_fCurrentV;
        protected bool m_bLaunched;

        public CUVTransformUpdater(float a_fUSpeed, float a_fVSpeed)
        {
            m_fUSpeed = a_fUSpeed;
            m_fVSpeed = a_fVSpeed;

            m_bLaunched = false;
        }

        public void StartTransform(ITexturedObject a_TexturedObject)
        {
            m_Object = a_TexturedObject;

            m_fCurrentU = 0.0f;
            m_fCurrentV = 0.0f;

            m_Object.SetTextureUV(m_fCurrentU, m_fCurrentU + 1.0f, m_fCurrentV, m_fCurrentV + 1.0f);

            m_bLaunched = true;
        }

        public void UpdateTransform(float a_fdt)
        {
            if (m_bLaunched)
            {
                m_fCurrentU += m_fUSpeed * a_fdt;
                m_fCurrentV += m_fVSpeed * a_fdt;

                // Wrapping keeps offsets in (-1, 0] while each step is under one unit; example: U
                // at -0.1 with speed 0.3 and dt 1 reaches 0.2, so 1 is subtracted to give -0.8.
                if(m_fCurrentU > 0.0f)
                    m_fCurrentU -= 1.0f;
                if(m_fCurrentV > 0.0f)
                    m_fCurrentV -= 1.0f;
                if(m_fCurrentU <= -1.0f)
                    m_fCurrentU += 1.0f;
                if(m_fCurrentV <= -1.0f)
                    m_fCurrentV += 1.0f;

                m_Object.SetTextureUV(m_fCurrentU, m_fCurrentU + 1.0f, m_fCurrentV, m_fCurrentV + 1.0f);
            }
        }

        public void StopTransform(bool a_bReset)
        {
            if (m_bLaunched)
            {
                if (a_bReset)
                {
                    m_fCurrentU = 0.0f;
                    m_fCurrentV = 0.0f;
                    m_Object.SetTextureUV(m_fCurrentU, m_fCurrentU + 1.0f, m_fCurrentV, m_fCurrentV + 1.0f);
                }

                m_bLaunched = false;
            }
        }
    }
}
