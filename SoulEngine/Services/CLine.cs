/*
 * A 2D segment from a start point to an end point, whose normal is stored rather than derived.
 * ComputeCollision passes the pair to the CServiceCollision overload for the other form's type.
 * ComputeNormal gives a unit perpendicular that a caller can store with SetNormal.
 */
using System;
using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    public class CLine : AShape
    {
        public Vector2 m_v2Start = Vector2.Zero;
        public Vector2 m_v2End = Vector2.Zero;
        public Vector2 m_v2Normal = Vector2.Zero;

        // Interface SoulEngine.IForm ==========
        public override void ComputeCollision(IForm a_Form, out ICollision a_Collision)
        {
            // Forms other than CLine, CRound and CFrustrum2D leave the result null. With a CRound,
            // the round is passed first.
            a_Collision = null;
            if (a_Form is CLine)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CLine)a_Form);
            }
            else if (a_Form is CRound)
            {
                a_Collision = CServiceCollision.ComputeCollision((CRound)a_Form, this);
            }
            else if (a_Form is CFrustrum2D)
            {
                a_Collision = CServiceCollision.ComputeCollision(this, (CFrustrum2D)a_Form);
            }
        }
        // =====================================

        // Method ==============================
        public void ComputeNormal(out Vector2 a_v2Normal, bool a_bTrigo)
        {
            // Turns the unit direction a quarter turn counterclockwise, or clockwise when a_bTrigo
            // is false. Example: start (0,0) and end (2,0) give (0,1), or (0,-1). Only the out
            // value is written, not m_v2Normal.
            Vector2 l_v2Segment = m_v2End - m_v2Start;
            l_v2Segment.Normalize();

            a_v2Normal = Vector2.Zero;
            a_v2Normal.X = -l_v2Segment.Y;
            a_v2Normal.Y = l_v2Segment.X;

            if (a_bTrigo == false)
                a_v2Normal = a_v2Normal * -1;
        }

        // Get / Set ==========================
        public Vector2 GetStart()
        {
            return m_v2Start;
        }

        public Vector2 GetEnd()
        {
            return m_v2End;
        }
        public Vector2 GetNormal()
        {
            return m_v2Normal;
        }

        public void SetStart(Vector2 a_v2Start)
        {
            m_v2Start = a_v2Start;
        }

        public void SetEnd(Vector2 a_v2End)
        {
            m_v2End = a_v2End;
        }
        public void SetNormal(Vector2 a_v2Normal)
        {
            m_v2Normal = a_v2Normal;
        }
    }
}
