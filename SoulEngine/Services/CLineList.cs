/*
 * Keeps an ordered, closed ring of 2D points that serves as a collision shape. Edge i runs from
 * point i to point i+1, and the last edge wraps back to point 0. AddPoint and the three removal
 * methods keep a running barycenter up to date without a full pass, while ComputeBarycenter
 * rebuilds it from scratch. SetPoint, Reverse and edits made through GetList leave the stored
 * barycenter as it was. CServiceCollision reads the points and the move vector when it tests a
 * round against this shape.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;
using SoulEngine.Graphic;

namespace SoulEngine.Services
{
    #region LineList

    /// <summary>
    /// A ring-shaped form whose ComputeCollision handles only CRound partners.
    /// </summary>
    public class CLineList : AShape
    {
        #region CLineList variable
        /// <summary>
        /// Points in ring order. Their order sets each edge's direction, and therefore the side
        /// that GetNormal points to.
        /// </summary>
        List<Vector2> m_av2PointList = new List<Vector2>();
        /// <summary>
        /// Mean of all points, kept in step by AddPoint and the removal methods; it is zero when
        /// the list is empty.
        /// </summary>
        Vector2 m_v2Barycenter;
        /// <summary>
        /// Displacement of the shape for the current step, which CServiceCollision passes as the
        /// line move in its swept round test. The field is public, so it can also be written
        /// without SetMove.
        /// </summary>
        public Vector2 m_v2Move = Vector2.Zero;
        #endregion

        #region CLineList Form interface

        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public override void ComputeCollision(IForm a_Form, out ICollision a_Collision)
        {
            //---------------------------------------------
            a_Collision = null;
            //---------------------------------------------
            if (a_Form is CRound)
            {
                // The round is passed first, so the collision record lists the round before this
                // shape. Any other form type leaves a_Collision null.
                a_Collision = CServiceCollision.ComputeCollision((CRound)a_Form, this);
            }
            //---------------------------------------------		
        }
        #endregion

        #region Computation interface

        //-----------------------------------------------------
        // Name : ComputeBarycenter 
        //-----------------------------------------------------
        public void ComputeBarycenter()
        {
            //---------------------------------------------
            m_v2Barycenter = Vector2.Zero;
            // Full recomputation, needed after SetPoint or after direct edits through GetList. For
            // points (0,0), (2,0) and (4,3) the sum is (6,3) and the barycenter is (2,1); an empty
            // list gives zero.
            int iNumberPoints = this.m_av2PointList.Count;
            //---------------------------------------------
            if (iNumberPoints > 0)
            {
                //---------------------------------------------
                for (int i = 0; i < iNumberPoints; i++)
                {
                    m_v2Barycenter += this.m_av2PointList[i];
                }
                //---------------------------------------------
                m_v2Barycenter /= iNumberPoints;
            }
            //---------------------------------------------
        }
        #endregion

        #region Setter / Getter
        //-----------------------------------------------------
        // Name : GetPoint 
        //-----------------------------------------------------
        public Vector2 GetPoint(int a_iIndex)
        {
            // Throws for an index outside 0..count-1. The index does not wrap here, unlike the
            // second point in GetNormal and GetLine.
            return this.m_av2PointList[a_iIndex];
        }
        //-----------------------------------------------------
        // Name : SetPoint 
        //-----------------------------------------------------
        public void SetPoint(int a_iIndex, Vector2 a_v2Point )
        {
            // Replaces a point without touching the barycenter, so call ComputeBarycenter
            // afterwards if the barycenter will be read.
            this.m_av2PointList[a_iIndex] = a_v2Point;
        }
        //-----------------------------------------------------
        // Name : GetNbPoint 
        //-----------------------------------------------------
        public int GetNbPoint()
        {
            return this.m_av2PointList.Count;
        }
        //-----------------------------------------------------
        // Name : GetNormal 
        //-----------------------------------------------------
        public Vector2 GetNormal(int a_iIndex)
        {
            //---------------------------------------------
            Vector2 v2P1 = this.m_av2PointList[a_iIndex];
            // The modulo closes the ring: with 4 points, index 3 pairs with point 0.
            Vector2 v2P2 = this.m_av2PointList[(a_iIndex+1)%this.m_av2PointList.Count];
            //---------------------------------------------
            Vector2 v2LineVector = v2P2 - v2P1;
            v2LineVector.Normalize();
            //---------------------------------------------
            // Compute normal of line
            Vector2 v2NormalLine = Vector2.Zero;
            // Rotating the unit edge direction (x, y) to (-y, x) gives the normal. For the edge
            // from (0,0) to (2,0) the direction is (1,0) and the normal is (0,1).
            v2NormalLine.X = -v2LineVector.Y;
            v2NormalLine.Y = v2LineVector.X;
            //---------------------------------------------
            return v2NormalLine;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : GetBarycenter 
        //-----------------------------------------------------
        public Vector2 GetBarycenter()
        {
            return this.m_v2Barycenter;
        }
        //-----------------------------------------------------
        // Name : AddPoint 
        //-----------------------------------------------------
        public void AddPoint(Vector2 a_v2Point)
        {
            //---------------------------------------------
            if (this.m_av2PointList.Count > 0)
            {
                // Rebuilds the sum from the old mean, adds the new point and divides by the new
                // count. With (0,0) and (2,0), whose mean is (1,0), adding (4,3) gives (1,0)*2 +
                // (4,3) = (6,3), which divided by 3 is (2,1).
                this.m_v2Barycenter *= this.m_av2PointList.Count;
                this.m_v2Barycenter += a_v2Point;
                this.m_v2Barycenter /= (this.m_av2PointList.Count + 1);
            }
            else
            {
                // The first point is its own mean.
                this.m_v2Barycenter = a_v2Point;
            }
            //---------------------------------------------
            this.m_av2PointList.Add(a_v2Point);
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : RemovePoint 
        //-----------------------------------------------------
        public void RemovePoint(Vector2 a_v2Point)
        {
            //---------------------------------------------
            if (!this.m_av2PointList.Remove(a_v2Point))
                return;
            //---------------------------------------------
            if (this.m_av2PointList.Count > 0)
            {
                // Undoes AddPoint: the mean is scaled by the old count (current count + 1), the
                // point is subtracted, and the result is divided by the new count. Removing (4,3)
                // from mean (2,1) over 3 points gives (6,3) - (4,3) = (2,0), which divided by 2 is
                // (1,0). Only the first equal point is removed, and a point that is not in the
                // list changes nothing.
                this.m_v2Barycenter *= (this.m_av2PointList.Count + 1);
                this.m_v2Barycenter -= a_v2Point;
                this.m_v2Barycenter /= this.m_av2PointList.Count;
            }
            else
            {
                // With no points left, the mean is reset to zero instead of dividing by a count of
                // zero.
                this.m_v2Barycenter = Vector2.Zero;
            }
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : Remove point at index
        //-----------------------------------------------------
        public void RemovePoint(int a_iIndex)
        {
            //---------------------------------------------           
            Vector2 v2Point = this.m_av2PointList[a_iIndex];
            // The point is read before removal so the barycenter can be corrected. An index out of
            // range throws before anything changes.
            this.m_av2PointList.RemoveAt(a_iIndex);
            //---------------------------------------------
            if (this.m_av2PointList.Count > 0)
            {
                this.m_v2Barycenter *= (this.m_av2PointList.Count + 1);
                this.m_v2Barycenter -= v2Point;
                this.m_v2Barycenter /= this.m_av2PointList.Count;
            }
            else
            {
                this.m_v2Barycenter = Vector2.Zero;
            }
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : RemoveLastPoint 
        //-----------------------------------------------------
        public void RemoveLastPoint()
        {
            //---------------------------------------------
            if (this.m_av2PointList.Count > 0)
            {
                // Does nothing on an empty list. Otherwise the last point is taken out and the
                // mean is corrected the same way as in RemovePoint.
                Vector2 v2RemovedPoint = this.m_av2PointList[this.m_av2PointList.Count - 1];
                this.m_av2PointList.RemoveAt(this.m_av2PointList.Count - 1);
                //---------------------------------------------				
                if (this.m_av2PointList.Count > 0)
                {
                    this.m_v2Barycenter *= (this.m_av2PointList.Count + 1);
                    this.m_v2Barycenter -= v2RemovedPoint;
                    this.m_v2Barycenter /= this.m_av2PointList.Count;
                }
                else
                {
                    this.m_v2Barycenter = Vector2.Zero;
                }
            }
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ClearPoints 
        //-----------------------------------------------------
        public void ClearPoints()
        {
            //---------------------------------------------
            this.m_av2PointList.Clear();
            this.m_v2Barycenter = Vector2.Zero;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : GetLine 
        //-----------------------------------------------------
        public CLine GetLine(int a_iIndex)
        {
            //---------------------------------------------
            CLine pLine = new CLine();
            // Builds a new CLine on each call for edge a_iIndex; the last index yields the closing
            // edge back to point 0.
            pLine.SetStart(this.m_av2PointList[a_iIndex]);
            pLine.SetEnd(this.m_av2PointList[(a_iIndex + 1) % this.m_av2PointList.Count]);
            //---------------------------------------------
            return pLine;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : GetNbLines 
        //-----------------------------------------------------
        public int GetNbLines()
        {
            // Equals the point count because the ring is closed: 3 points make 3 edges, the third
            // running from point 2 to point 0.
            return this.m_av2PointList.Count;
        }
        //-----------------------------------------------------
        // Name : Reverse 
        //-----------------------------------------------------
        public void Reverse()
        {
            // Reversal leaves the barycenter unchanged but turns every edge around, so the normals
            // from GetNormal and the sides used by the swept collision test swap.
            this.m_av2PointList.Reverse();
        }
        //-----------------------------------------------------
        // Name : GetList 
        //-----------------------------------------------------
        public List<Vector2> GetList()
        {
            // Returns the live list, not a copy. Adding or removing points through it bypasses the
            // barycenter updates.
            return this.m_av2PointList;
        }
        //-----------------------------------------------------
        // Name : GetMove 
        //-----------------------------------------------------
        public Vector2 GetMove()
        {
            return m_v2Move;
        }
        //-----------------------------------------------------
        // Name : SetMove 
        //-----------------------------------------------------
        public void SetMove(Vector2 a_v2Move)
        {
            m_v2Move = a_v2Move;
        }
        #endregion
    }

    #endregion
}
