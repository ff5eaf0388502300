/*
 * Computes the overlap depth and contact normal for a pair of 2D shapes. SetForms stores the pair
 * and must be called before ComputeCollisionParameters. That method picks a formula from the
 * runtime types of the first shape and then the second, and writes the result into a
 * CCollisionParameters2D taken from the CServiceCollision pool. The segment and line-list cases
 * share ComputeCollisionParametersLineRound, which tests one segment against a circle.
 * SetParameters can supply a ready result, which some cases return instead of computing one.
 */
using System;

using Microsoft.Xna.Framework;

namespace SoulEngine.Services
{
    /// <summary>
    /// Base result of a collision test, where m_fInterpenetration is the overlap depth. In the
    /// circle and segment formulas a negative value means the shapes are apart by that much. The
    /// frustum and rectangle formulas give a vector length, which is never below zero.
    /// </summary>
    public class CCollisionParameters
    {
        public float m_fInterpenetration;
    }

    /// <summary>
    /// Adds the 2D contact normal. Formulas without lines give a unit vector or zero; formulas with
    /// lines use stored line normals.
    /// </summary>
    public class CCollisionParameters2D: CCollisionParameters
    {
        public Vector2 m_v2Normal;
    }

    public class CCollision2D : ICollision
    {
        protected AShape m_ShapeFirst;
        protected AShape m_ShapeSecond;
        protected float m_fInterpenetration;
        /// <summary>
        /// When non-null, the round/line-list and rectangle/round branches return this object
        /// instead of computing a result, and it must then be a CCollisionParameters2D or the cast
        /// throws. It stays set until SetParameters is called again.
        /// </summary>
        protected CCollisionParameters m_Parameters = null;

        public IForm GetFormFirst()
        {
            return m_ShapeFirst;
        }

        public IForm GetFormSecond()
        {
            return m_ShapeSecond;
        }

        /// <summary>
        /// Both forms must be AShape instances or null, because any other IForm makes the cast
        /// throw InvalidCastException. Order matters, since ComputeCollisionParameters has formulas
        /// only for particular first/second type pairs.
        /// </summary>
        public void SetForms(IForm a_FormFirst, IForm a_FormSecond)
        {
            m_ShapeFirst = (AShape)a_FormFirst;
            m_ShapeSecond = (AShape)a_FormSecond;
        }

        public void SetParameters(CCollisionParameters a_Parameters)
        {
            m_Parameters = a_Parameters;
        }
        /// <summary>
        /// For a type pair with no formula below, the pooled object is handed back without being
        /// written to.
        /// </summary>
        public void ComputeCollisionParameters(out CCollisionParameters a_CollisionParameters)
        {
            CCollisionParameters2D l_CollisionParameters = CServiceCollision.GetInstance().GetCollisionParameterFromPool();            

            if (m_ShapeFirst is CRound)
            {
                CRound l_RoundFirst = (CRound)m_ShapeFirst;

                if (m_ShapeSecond is CRound)
                {
                    CRound l_RoundSecond = (CRound)m_ShapeSecond;

                    // The vector runs from the second centre to the first, so the normal points
                    // toward the first circle. Example: first at (0,0) with radius 2 and second at
                    // (3,0) with radius 2 give the vector (-3,0), depth 4 - 3 = 1 and normal
                    // (-1,0).
                    Vector2 l_v2LocalisationVector = l_RoundFirst.GetPosition() - l_RoundSecond.GetPosition();
                    l_CollisionParameters.m_fInterpenetration = (l_RoundFirst.GetRadius() + l_RoundSecond.GetRadius()) - l_v2LocalisationVector.Length();
                    // Normalize rewrites the vector in place, which is why the distance is read on
                    // the line before it.
                    l_v2LocalisationVector.Normalize();
                    l_CollisionParameters.m_v2Normal = l_v2LocalisationVector;
                }

                else if (m_ShapeSecond is CLine)
                {
                    CLine l_LineParameter = (CLine)m_ShapeSecond;
                    ComputeCollisionParametersLineRound(l_CollisionParameters, l_LineParameter, l_RoundFirst);
                }

                else if (m_ShapeSecond is CLineList)
                {
                    if (m_Parameters != null) l_CollisionParameters = (CCollisionParameters2D)m_Parameters;
                    else   // Otherwise calculate the collision parameters
                    {
                        CLineList l_LineList = (CLineList)m_ShapeSecond;
                        ComputeCollisionParametersRoundLineList(l_CollisionParameters, l_RoundFirst, l_LineList);
                    }
                }

                else if (m_ShapeSecond is CFrustrum2D)
                {
                    CFrustrum2D l_CamSecond = (CFrustrum2D)m_ShapeSecond;

                    // The frustum is shrunk by the radius on each side, giving the box the centre
                    // must stay in for the whole circle to stay inside; l_v2Int collects the push
                    // back into that box. Example: XMax 100, radius 10 and centre X 95 give
                    // l_fMaxX 90, l_v2Int (-5,0), depth 5 and normal (-1,0).
                    float l_fRad = l_RoundFirst.GetRadius();

                    float l_fMinX = l_CamSecond.GetXMin() + l_fRad;
                    float l_fMinY = l_CamSecond.GetYMin() + l_fRad;
                    float l_fMaxX = l_CamSecond.GetXMax() - l_fRad;
                    float l_fMaxY = l_CamSecond.GetYMax() - l_fRad;

                    Vector2 l_v2Int = Vector2.Zero;

                    if ( l_RoundFirst.GetPosition().X > l_fMaxX )
                    {
                        l_v2Int -= Vector2.UnitX * ( l_RoundFirst.GetPosition().X - l_fMaxX );
                    }
                    if ( l_RoundFirst.GetPosition().Y > l_fMaxY )
                    {
                        l_v2Int -= Vector2.UnitY * ( l_RoundFirst.GetPosition().Y - l_fMaxY );
                    }
                    if ( l_RoundFirst.GetPosition().X < l_fMinX )
                    {
                        l_v2Int -= Vector2.UnitX * ( l_RoundFirst.GetPosition().X - l_fMinX );
                    }
                    if ( l_RoundFirst.GetPosition().Y < l_fMinY )
                    {
                        l_v2Int -= Vector2.UnitY * ( l_RoundFirst.GetPosition().Y - l_fMinY );
                    }


                    // A circle fully inside gives a zero vector, depth zero and a zero normal.
                    l_CollisionParameters.m_fInterpenetration = l_v2Int.Length();
                    l_CollisionParameters.m_v2Normal = l_v2Int;
                    if (l_CollisionParameters.m_fInterpenetration != 0.0f)
                        l_CollisionParameters.m_v2Normal /= l_CollisionParameters.m_fInterpenetration;
                }
            }
            else if (m_ShapeFirst is CLine)
            {
                CLine l_LineFirst = (CLine)m_ShapeFirst;

                if (m_ShapeSecond is CRound)
                {
                    CRound l_RoundSecond = (CRound)m_ShapeSecond;
                    this.ComputeCollisionParametersLineRound(l_CollisionParameters, l_LineFirst, l_RoundSecond);
                }

                if (m_ShapeSecond is CLine)
                {
                    CLine l_LineSecond = (CLine)m_ShapeSecond;
                }

                if (m_ShapeSecond is CFrustrum2D)
                {
                    CFrustrum2D l_CamSecond = (CFrustrum2D)m_ShapeSecond;

                }
            }
            else if (m_ShapeFirst is CFrustrum2D)
            {
                CFrustrum2D l_CamFirst = (CFrustrum2D)m_ShapeFirst;

                if (m_ShapeSecond is CRound)
                {
                    CRound l_RoundSecond = (CRound)m_ShapeSecond;
                }

                if (m_ShapeSecond is CLine)
                {
                    CLine l_LineSecond = (CLine)m_ShapeSecond;
                }
            }
            else if (m_ShapeFirst is CRectangle)
            {
                CRectangle l_RectangleFirst = (CRectangle)m_ShapeFirst;

                if (m_ShapeSecond is CRectangle)
                {
                    CRectangle l_RectangleSecond = (CRectangle)m_ShapeSecond;
                }
                if (m_ShapeSecond is CRound)
                {
                    CRound l_RoundSecond = (CRound)m_ShapeSecond;

                    if (m_Parameters != null) l_CollisionParameters = (CCollisionParameters2D)m_Parameters;
                    else   // Otherwise calculate the collision parameters
                    {
                        // The rectangle is taken as centred on its position and grown by the
                        // radius on every side. The circle counts as overlapping when its centre
                        // lies strictly inside the grown box. A centre outside leaves the vector
                        // zero, so depth and normal are zero.
                        float l_Radius = l_RoundSecond.GetRadius();

                        float l_HHeight = l_RectangleFirst.GetHeight() * 0.5f;
                        float l_HWidth = l_RectangleFirst.GetWidth() * 0.5f;

                        Vector2 l_Position = l_RectangleFirst.GetPosition();

                        float l_MinX = l_Position.X - l_HWidth - l_Radius;
                        float l_MinY = l_Position.Y - l_HHeight - l_Radius;
                        float l_MaxX = l_Position.X + l_HWidth + l_Radius;
                        float l_MaxY = l_Position.Y + l_HHeight + l_Radius;

                        Vector2 l_v2LocalisationVector = Vector2.Zero;

                        if (l_RoundSecond.GetPosition().X < l_MaxX
                            && l_RoundSecond.GetPosition().X > l_MinX
                            && l_RoundSecond.GetPosition().Y < l_MaxY
                            && l_RoundSecond.GetPosition().Y > l_MinY)
                        {                           
                            // On each axis the push goes toward the nearer side of the grown box:
                            // positive toward the max side, negative toward the min side. On a
                            // tie, the min side wins.
                            float l_fTestX = l_MaxX - l_RoundSecond.GetPosition().X;
                            float l_fTestY = l_RoundSecond.GetPosition().X - l_MinX;
                            
                            if (l_fTestX < l_fTestY)
                                l_v2LocalisationVector += (Vector2.UnitX * l_fTestX);
                            else
                                l_v2LocalisationVector -= (Vector2.UnitX * l_fTestY);

                            l_fTestX = l_MaxY - l_RoundSecond.GetPosition().Y;
                            l_fTestY = l_RoundSecond.GetPosition().Y - l_MinY;

                            if (l_fTestX < l_fTestY)
                                l_v2LocalisationVector += (Vector2.UnitY * l_fTestX);
                            else
                                l_v2LocalisationVector -= (Vector2.UnitY * l_fTestY);
                        }

                        // When both axes have a push, only the smaller one is kept, so the circle
                        // leaves by the shorter way; equal magnitudes keep both and give a
                        // diagonal. Example: a rectangle at (0,0) with width 4, height 2 and
                        // radius 1 gives the box X -3..3, Y -2..2. A centre at (2.5,0) then gives
                        // (0.5,-2), trimmed to (0.5,0), with depth 0.5 and normal (1,0).
                        if ( Math.Abs(l_v2LocalisationVector.X) > Math.Abs(l_v2LocalisationVector.Y)
                            && Math.Abs(l_v2LocalisationVector.Y) > 0.0f )
                        {
                            l_v2LocalisationVector.X = 0.0f;
                        }
                        else if ( Math.Abs(l_v2LocalisationVector.Y) > Math.Abs(l_v2LocalisationVector.X)
                            && Math.Abs(l_v2LocalisationVector.X) > 0.0f )
                        {
                            l_v2LocalisationVector.Y = 0.0f;
                        }
                        

                        l_CollisionParameters.m_fInterpenetration = l_v2LocalisationVector.Length();
                        l_CollisionParameters.m_v2Normal = l_v2LocalisationVector;
                        if ( l_CollisionParameters.m_fInterpenetration != 0.0f) 
                            l_CollisionParameters.m_v2Normal /= l_CollisionParameters.m_fInterpenetration;
                        
                    }
                }
            }

            // In the preset branches this is the SetParameters object, not the pooled one.
            a_CollisionParameters = l_CollisionParameters;
        }

        // Private methods =======================
        private void ComputeCollisionParametersLineRound(CCollisionParameters2D a_CollisionParameters, CLine a_Line, CRound a_Round)
        {
            //Check dot percentage
            Vector2 vBT = a_Round.GetPosition() - a_Line.GetStart();
            // Finds the point of the segment nearest the circle centre by projecting onto the unit
            // direction; the depth is the radius minus the distance to that point. Example:
            // segment (0,0)-(10,0), centre (12,1) and radius 3 give a projection of 12, clamped to
            // 10, so the nearest point is (10,0). The distance is then about 2.24 and the depth
            // about 0.76.
            Vector2 vAB = a_Line.GetEnd() - a_Line.GetStart();
            float l_fLength = vAB.Length();
            vAB.Normalize();

            // The nearest point is kept on the segment, so past an end the distance is to that end.
            float l_fDot = MathHelper.Clamp(Vector2.Dot(vBT, vAB), 0.0f, l_fLength);
            Vector2  l_End = vAB * l_fDot;
            l_End += a_Line.GetStart();

            Vector2 v = a_Round.GetPosition() - l_End;
            a_CollisionParameters.m_fInterpenetration = a_Round.GetRadius() - v.Length();
            // The normal is the line's stored normal, not the direction from the nearest point to
            // the centre. It is therefore the same on both sides of the segment and past its ends.
            a_CollisionParameters.m_v2Normal = a_Line.GetNormal();
        }

        /// <summary>
        /// Runs the segment test for each line of the list and averages depth and normal over the
        /// lines the circle overlaps, taking each normal from the list rather than from the line.
        /// Each test overwrites the same object, so with no overlapping line the result holds the
        /// last line's values. With an empty list the object is left unwritten.
        /// </summary>
        private void ComputeCollisionParametersRoundLineList(CCollisionParameters2D a_CollisionParameters, CRound a_Round, CLineList a_LineList)
        {
            CLine l_Line;
            int l_nbLines = a_LineList.GetNbLines();

            int l_nbInt = 0;
            Vector2 l_v2NormalAverage = Vector2.Zero;
            float l_fInterpenetrationAverage = 0.0f;

            for (int l_index = 0; l_index < l_nbLines; ++l_index)
            {
                l_Line = a_LineList.GetLine(l_index);
                ComputeCollisionParametersLineRound(a_CollisionParameters, l_Line, a_Round);

                // Only strictly positive depths count, so a circle exactly touching a line adds
                // nothing.
                if (a_CollisionParameters.m_fInterpenetration > 0)
                {
                    l_v2NormalAverage += a_LineList.GetNormal(l_index);
                    l_fInterpenetrationAverage += a_CollisionParameters.m_fInterpenetration;
                    l_nbInt++;
                }
            }

            if (l_nbInt > 0)
            {
                // The averaged normal is brought back to unit length, unless opposite normals
                // cancel out.
                a_CollisionParameters.m_v2Normal = l_v2NormalAverage / l_nbInt;
                if (a_CollisionParameters.m_v2Normal != Vector2.Zero)
                    a_CollisionParameters.m_v2Normal.Normalize();
                // Example: depths of 0.5 and 1.5 on two overlapping lines average to 1.0.
                a_CollisionParameters.m_fInterpenetration = l_fInterpenetrationAverage / l_nbInt;
            }
        }
    };
}
