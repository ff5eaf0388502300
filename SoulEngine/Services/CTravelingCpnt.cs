/*
 * Moves the camera from its current position to a target, holds it there, then brings it back,
 * easing each move. StartTraveling records the start position from CServiceCamera and resets the
 * clock. Update, called with the frame step, picks the phase from the elapsed time and writes the
 * camera position, returning true when no travel is running. StopTraveling cuts the travel short
 * and snaps the camera back to the recorded start.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;
using SoulEngine.Graphic;

namespace SoulEngine.Services
{
    #region class CTravelingCpnt
    public class CTravelingCpnt
    {
        #region Member functions
        public bool GetIsStarted() { return m_bStarted; }
        public float GetCurrentTime() { return m_fCurrentTime; }
        #endregion

        #region Member fonctions
        public void SetEndPos(Vector3 a_v3EndPos)
        {
            // The target can change only while a travel is in its move-in or pause phase; at any
            // other time the call is ignored.
            if (m_bStarted && m_fCurrentTime < (m_fMoveInDuration + m_fPauseDuration))
                m_v3EndPos = a_v3EndPos;
        }

        public void StartTraveling(Vector3 a_v3Pos, float a_fIn, float a_fPause, float a_fOut)
        {
            //---------------------------------------------
            CServiceCamera pCamera = CServiceCamera.GetInstance();
            //---------------------------------------------                       
            m_v3StartPos = pCamera.GetCameraPosition();
            //---------------------------------------------
            m_v3EndPos = a_v3Pos;
            m_fMoveInDuration = a_fIn;
            m_fPauseDuration = a_fPause;
            m_fMoveOutDuration = a_fOut;
            //---------------------------------------------
            m_fCurrentTime = 0.0f;
            m_bStarted = true;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : StopTraveling 
        //-----------------------------------------------------
        public void StopTraveling()
        {
            //---------------------------------------------
            if (m_bStarted)
            {
                CServiceCamera pCamera = CServiceCamera.GetInstance();
                m_bStarted = false;
                pCamera.SetCameraPosition(m_v3StartPos);
            }
        }
        //-----------------------------------------------------
        // Name : Update 
        //-----------------------------------------------------
        public bool Update(float a_fdt)
        {
            //---------------------------------------------
            if (m_bStarted)
            {
                CServiceCamera pCamera = CServiceCamera.GetInstance();
                //---------------------------------------------						
                m_fCurrentTime += a_fdt;
                //---------------------------------------------						
                Vector3 v3CameraPosition = m_v3StartPos;
                //---------------------------------------------						
                if (m_fCurrentTime < m_fMoveInDuration)
                {
                    float fRatio = m_fCurrentTime / m_fMoveInDuration;
                    // 6 * (r^2/2 - r^3/3) equals 3r^2 - 2r^3, an ease that starts and ends with
                    // zero speed. For example, r = 0.25 gives 0.15625 and r = 0.5 gives 0.5.
                    fRatio = 6 * (0.5f * fRatio * fRatio - (fRatio * fRatio * fRatio) / 3.0f);
                    //---------------------------------------------
                    v3CameraPosition = m_v3EndPos * fRatio + m_v3StartPos * (1 - fRatio);
                }
                else if (m_fCurrentTime < (m_fMoveInDuration + m_fPauseDuration))
                {
                    v3CameraPosition = m_v3EndPos;
                }
                else if (m_fCurrentTime < (m_fMoveInDuration + m_fPauseDuration + m_fMoveOutDuration))
                {
                    // The return leg uses the same easing with start and end swapped. With
                    // non-negative steps, a phase of zero duration is skipped because its time
                    // test cannot pass, so its division is never reached.
                    float fRatio = (m_fCurrentTime - m_fMoveInDuration - m_fPauseDuration) / m_fMoveOutDuration;
                    fRatio = 6 * (0.5f * fRatio * fRatio - (fRatio * fRatio * fRatio) / 3.0f);
                    //---------------------------------------------
                    v3CameraPosition = m_v3StartPos * fRatio + m_v3EndPos * (1 - fRatio);
                }
                else
                {
                    // On the frame past the total duration, the position stays at m_v3StartPos, so
                    // the camera ends exactly where it started.
                    m_bStarted = false;
                }
                //---------------------------------------------
                pCamera.SetCameraPosition( v3CameraPosition );
                //---------------------------------------------
            }
            // True both when idle and on the frame the travel finishes.
            return !m_bStarted;
            //---------------------------------------------
        }
        #endregion

        protected Vector3 m_v3EndPos;
        protected float m_fMoveInDuration;
        protected float m_fPauseDuration;
        protected float m_fMoveOutDuration;
        protected float m_fCurrentTime;
        /// <summary>
        /// The camera position read at StartTraveling, which both StopTraveling and the final
        /// Update restore.
        /// </summary>
        protected Vector3 m_v3StartPos;
        protected bool m_bStarted;
    }
    #endregion
}
