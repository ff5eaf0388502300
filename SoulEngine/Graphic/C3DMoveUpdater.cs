/*
 * Drives a scene node through a timed move made of a translation plus turns about the node's
 * starting forward, right and up axes, optionally around an offset pivot. The setters configure
 * the move, and StartMove captures the node and its current matrix as the base. Each UpdateMove
 * advances a clock, folds it back into 0..total time according to the move type, maps it to a 0..1
 * fraction and writes the base matrix plus that fraction of the move to the node. StopMove can
 * restore the base pose and clears the node, so StartMove must come before the next UpdateMove.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    public class C3DMoveUpdater
    {
        /// <summary>
        /// Length of one pass, in the same units as the step given to UpdateMove; every update
        /// divides by it, so it must not be zero.
        /// </summary>
        protected float m_fTotalTime = 1;
        protected Vector3 m_v3Translation = Vector3.Zero;
        protected Vector3 m_v3RotationPoint = Vector3.Zero;
        /// <summary>
        /// The three angles are full-pass turns in radians, as the quaternion helper takes them;
        /// each is scaled by the fraction reached.
        /// </summary>
        protected float m_fAtRotation;
        protected float m_fRightRotation;
        protected float m_fUpRotation;
        protected EMoveType m_eMoveType = EMoveType.Loop_Back_Forth;
        /// <summary>
        /// Clock value StartMove restarts from, so a move can begin partway through its pass.
        /// </summary>
        protected float m_fStartTime;
        protected bool m_bSmoothMove = true;

        protected CSceneNode m_SceneNode;
        protected Matrix m_StartMatrix = new Matrix();
        protected float m_fCurrentTime;
        protected bool m_bReverse;

        public void SetTotalTime(float a_fTime)
        {
            m_fTotalTime = a_fTime;
        }
        public void SetTranslation(Vector3 a_v3Vector)
        {
            m_v3Translation = a_v3Vector;
        }
        public void SetRotationPoint(Vector3 a_v3Vector)
        {
            m_v3RotationPoint = a_v3Vector;
        }


        public void SetAtRotation(float a_fAngle)
        {
            m_fAtRotation = a_fAngle;
        }
        public void SetRightRotation(float a_fAngle)
        {
            m_fRightRotation = a_fAngle;
        }
        public void SetUpRotation(float a_fAngle)
        {
            m_fUpRotation = a_fAngle;
        }

        public void SetMoveType(EMoveType a_eMoveType)
        {
            m_eMoveType = a_eMoveType;
        }
        
        public void SetStartTime(float a_fTime)
        {
            m_fStartTime = a_fTime;
        }
        public void StartMove(CSceneNode a_SceneNode)
        {
            m_SceneNode = a_SceneNode;
            // Every update rebuilds from this captured matrix, so any change made to the node's
            // matrix between updates is overwritten.
            m_StartMatrix = m_SceneNode.GetMatrix();
            m_fCurrentTime = m_fStartTime;
            m_bReverse = false;
        }
        public void SetSmoothMove(bool a_bSmoothMove)
        {
            m_bSmoothMove = a_bSmoothMove;
        }
        public bool UpdateMove(float a_fdt)
        {
           
            bool bEnd = false;
            if (!m_bReverse)
            {
                m_fCurrentTime += a_fdt;
            }
            else
            {
                m_fCurrentTime -= a_fdt;
            }
            // Overshoot handling: with a total of 2, Loop turns 2.3 into 0.3, while the
            // back-and-forth types reflect it to 1.7 and reverse, clamping at 0 if one step
            // overshot a whole pass.
            if (m_fCurrentTime >= m_fTotalTime)
            {
                if (m_eMoveType == EMoveType.Loop)
                {
                    m_fCurrentTime -= m_fTotalTime;
                }
                else if (m_eMoveType == EMoveType.Single)
                {
                    // A single move stops at the end and reports completion.
                    m_fCurrentTime = m_fTotalTime;
                    bEnd = true;
                }
                else
                {
                    m_fCurrentTime = m_fTotalTime-(m_fCurrentTime-m_fTotalTime);
                    if (m_fCurrentTime < 0)
                    {
                        m_fCurrentTime = 0;
                    }
                    m_bReverse = true;
                }
            }
            else if (m_fCurrentTime <= 0)
            {

                // Below zero, Loop wraps forward, and Single and Back_Forth stop at 0 and report
                // the end, so Back_Forth makes one round trip; any other type, such as
                // Loop_Back_Forth, reflects back into range and runs forward again.
                if (m_eMoveType == EMoveType.Loop)
                {
                    m_fCurrentTime += m_fTotalTime;
                }
                else if (m_eMoveType == EMoveType.Single || m_eMoveType == EMoveType.Back_Forth)
                {
                    m_fCurrentTime = 0;
                    bEnd = true;
                }
                else
                {
                    m_fCurrentTime = -m_fCurrentTime;
                    if (m_fCurrentTime > m_fTotalTime)
                    {
                        m_fCurrentTime = m_fTotalTime;
                    }
                    m_bReverse = false;
                }

            }
            float l_fScale = m_fCurrentTime / m_fTotalTime;
            if (m_bSmoothMove)
            {
                // Smoothstep 3x² − 2x³ keeps 0 and 1 but eases both ends: 0.25 becomes 0.15625
                // while 0.5 stays 0.5.
                l_fScale = 6 * (0.5f * l_fScale * l_fScale - (l_fScale * l_fScale * l_fScale) / 3);
            }
            Vector3 l_v3Offset = m_v3Translation * l_fScale;
            float l_fAtRotation = m_fAtRotation * l_fScale;
            float l_fRightRotation = m_fRightRotation * l_fScale;
            float l_fUpRotation = m_fUpRotation * l_fScale;
            Matrix l_MatTemp = m_StartMatrix;
            // Each turn uses an axis of the starting matrix, not one already turned, and the
            // products apply the at, right and up turns in that order.
            Quaternion l_QuatTemp = Quaternion.CreateFromAxisAngle(m_StartMatrix.Forward, l_fAtRotation);
            l_MatTemp = l_MatTemp * Matrix.CreateFromQuaternion(l_QuatTemp);
            l_QuatTemp = Quaternion.CreateFromAxisAngle(m_StartMatrix.Right, l_fRightRotation);
            l_MatTemp = l_MatTemp * Matrix.CreateFromQuaternion(l_QuatTemp);
            l_QuatTemp = Quaternion.CreateFromAxisAngle(m_StartMatrix.Up, l_fUpRotation);
            l_MatTemp = l_MatTemp * Matrix.CreateFromQuaternion(l_QuatTemp);
            // The products also rotated the position about the world origin, so the translation is
            // rebuilt from the starting position plus the scaled offset.
            l_MatTemp.Translation = m_StartMatrix.Translation + l_v3Offset;
            Vector3 l_v3PivotTurned = Vector3.Zero;
            // The pivot is given in the node's local axes, with Z taken along -Forward. Shifting
            // the translation by how much the rotation moved the pivot from where the starting
            // axes put it keeps the node turning around that point.
            l_v3PivotTurned += m_v3RotationPoint.X * l_MatTemp.Right;
            l_v3PivotTurned += m_v3RotationPoint.Y * l_MatTemp.Up;
            l_v3PivotTurned += -m_v3RotationPoint.Z * l_MatTemp.Forward;
            // TransformNormal with the starting matrix gives the same sum built from the starting
            // axes, so with no rotation the correction is zero.
            l_MatTemp.Translation -= (l_v3PivotTurned - Vector3.TransformNormal(m_v3RotationPoint, m_StartMatrix));
            m_SceneNode.SetMatrix(l_MatTemp);
            // True only once a Single or Back_Forth move has finished; later calls hold the end
            // pose and keep returning true.
            return bEnd;
        }

        public void StopMove(bool a_bReset)
        {
            if (a_bReset)
            {
                // With a reset the node gets back the pose it had at StartMove; otherwise it keeps
                // the last pose written.
                m_SceneNode.SetMatrix(m_StartMatrix);
            }
            m_SceneNode = null;
        }         
    }
}
