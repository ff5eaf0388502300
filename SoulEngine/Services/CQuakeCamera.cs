/*
 * Shakes the camera by rolling the view matrix around its Z axis with a cosine oscillation whose
 * amplitude shrinks linearly to zero over a fixed duration. StartQuakeCamera resets the clock and
 * hands this object to CServiceCamera. UpdateQuakeCamera then advances the clock by the given step
 * and applies the roll. It returns true, leaving the matrix untouched, once the duration has
 * passed.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;
using SoulEngine.Graphic;


namespace SoulEngine.Services
{
    #region class CQuakeCamera
    //-----------------------------------------------------
    // Name : CQuakeCamera
    //-----------------------------------------------------
    public class CQuakeCamera
    {
        #region variable
        /// <summary>
        /// Seconds since StartQuakeCamera. The step is added before the angle is computed, so the
        /// first update already uses a_fdt.
        /// </summary>
        protected float m_fCurrentTime;
        /// <summary>
        /// With the defaults, 0.4 s at 5 Hz gives two full oscillations, starting from an amplitude
        /// of 0.04 rad.
        /// </summary>
        protected float m_fDuration = 0.4f;
        protected float m_fMaxAngle = 0.04f;
        protected float m_fFrequency = 5;
        #endregion

        #region Quake camera
        //-----------------------------------------------------
        // Name : StartQuakeCamera 
        //-----------------------------------------------------
        public void StartQuakeCamera()
        {
            this.m_fCurrentTime = 0;
            CServiceCamera.GetInstance().StartQuake(this);
        }
        //-----------------------------------------------------
        // Name : UpdateQuakeCamera 
        //-----------------------------------------------------
        public bool UpdateQuakeCamera(float a_fdt, ref Matrix a_ViewMatrix)
        {
            //---------------------------------------------
            this.m_fCurrentTime += a_fdt;
            //---------------------------------------------
            if (m_fCurrentTime > m_fDuration)
                return true;
            //---------------------------------------------				
            Matrix sAcceleCameraMatrix = Matrix.Identity;
            //---------------------------------------------
            float fTimeRatio = m_fCurrentTime / m_fDuration;
            //---------------------------------------------

            float fAngle = (float)Math.Cos(m_fCurrentTime * m_fFrequency * MathHelper.TwoPi);
            // Linear decay of the amplitude. At t = 0.1 s the cosine is cos(pi) = -1 and the time
            // ratio is 0.25, so the angle is -1 * 0.04 * 0.75 = -0.03 rad.
            fAngle *= m_fMaxAngle * (1.0f - fTimeRatio);
            //---------------------------------------------
            sAcceleCameraMatrix = Matrix.CreateRotationZ(fAngle);
            //---------------------------------------------
            a_ViewMatrix = Matrix.Multiply(a_ViewMatrix, sAcceleCameraMatrix);
            //---------------------------------------------
            return false;
        }
        #endregion
    }
    #endregion
}
