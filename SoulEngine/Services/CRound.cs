/*
 * A circle given by centre and radius, plus a movement vector that is only stored and returned
 * here. ComputeCollision picks the CServiceCollision overload for the other form's type, and any
 * other type leaves the result null.
 */
using Microsoft.Xna.Framework;
using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CRound : AShape
    {
        public Vector2 m_v2Position = Vector2.Zero;

        public Vector2 m_v2Move = Vector2.Zero;

        /// <summary>
        /// Every circle formula in CCollision2D adds the radius to, or subtracts it from, a
        /// distance.
        /// </summary>
        public float m_fRadius;

        // Interface IFrom ===========
        public override void ComputeCollision(IForm a_Form, out ICollision a_Collision)
        {
            a_Collision = null;
            if (a_Form is CLine)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CLine)a_Form);
            }
            else if (a_Form is CLineList)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CLineList)a_Form);
            }
            else if (a_Form is CRound)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CRound)a_Form);
            }
            else if (a_Form is CFrustrum2D)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CFrustrum2D)a_Form);
            }
            else if (a_Form is CRectangle)
            {
                // The rectangle goes first here, matching the rectangle-first branch CCollision2D
                // has for rectangle and round pairs.
                a_Collision = CServiceCollision.ComputeCollision((CRectangle)a_Form, this);
            }
        }
        // ===========================

        // Get/Set ========================
        public Vector2 GetPosition()
        {
            return m_v2Position;
        }

        public float GetRadius()
        {
            return m_fRadius;
        }

        public Vector2 GetMove()
        {
            return m_v2Move;
        }

        public void SetMove(Vector2 a_v2Move)
        {
            m_v2Move = a_v2Move;
        }
        // ================================
    }
}
