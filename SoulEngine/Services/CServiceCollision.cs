/*
 * Collects 2D collision forms into a dynamic set and a static set, finds contacts between them on
 * each pass, and hands each dynamic form's results to its owner. ComputeAllCollision first tests
 * dynamic forms against each other. It then recycles all collision and parameter records and tests
 * the dynamic forms against the static ones, so records stay valid only until the next recycling.
 * The static ComputeCollision overloads do the pairwise shape tests and draw their records from
 * pools held by the shared instance. Several of them rely on ComputeCollisionSphereMoveLine for
 * the swept round-against-segment test. RayTracing separately finds the nearest hit of a segment
 * on the static line lists.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;
using SoulEngine.Graphic;

using SoulEngine.Services;

namespace SoulEngine.Services
{
    #region CServiceCollision
    /// <summary>
    /// One shared instance, reached through GetInstance, holds the form sets and record pools. The
    /// static helpers always use that instance's pools.
    /// </summary>
    public class CServiceCollision
    {
        #region CServiceCollision Staitc variable
        /// <summary>
        /// Created once with the class. The public constructor can still make other instances, but
        /// the static helpers never draw from their pools.
        /// </summary>
        private static readonly CServiceCollision m_Instance = new CServiceCollision();
        #endregion

        #region CServiceCollision variable
        /// <summary>
        /// Forms that only ever act as the second party, both in the static pass and in RayTracing.
        /// </summary>
        private CFormList m_StaticList = new CFormList();
        /// <summary>
        /// Forms tested against each other and against the static forms. Each one is paired by
        /// position with an entry of m_DynamicCollisionList.
        /// </summary>
        private CFormList m_DynamicList = new CFormList();

        /// <summary>
        /// Entry i holds the collisions found for dynamic form i. RegisterFormDynamic grows this
        /// list to at least the form count and nothing shrinks it, so after an unregister the
        /// pairing shifts with the remaining forms. FreeAllCollision clears every list before it is
        /// refilled.
        /// </summary>
        private List<CCollisionList> m_DynamicCollisionList = new List<CCollisionList>();

        /// <summary>
        /// Free CCollision2D records. A record comes back here only when FreeAllCollision finds it
        /// inside a dynamic collision list.
        /// </summary>
        private List<CCollision2D> m_FreeCollisionPool2D = new List<CCollision2D>();
        private List<CCollisionParameters2D> m_FreeCollisionParameterPool2D = new List<CCollisionParameters2D>(); 
        /// <summary>
        /// Every parameter record handed out since the last FreeAllCollision, including newly
        /// created ones, so all of them return to the free pool on the next call.
        /// </summary>
        private List<CCollisionParameters2D> m_UsedCollisionParameterPool2D = new List<CCollisionParameters2D>(); 		
        #endregion

        #region CCollisionList CheckCollisionType
        //-----------------------------------------------------
        // Name : CheckCollisionType 
        //-----------------------------------------------------
        private static bool CheckCollisionType(IForm a_Form1, IForm a_Form2)
        {
            //---------------------------------------------
            bool bFirstToSecond = (a_Form1.GetFormType() & a_Form2.GetFormcollideWithType()) != 0;
            //---------------------------------------------
            bool bSecondToFirst = (a_Form2.GetFormType() & a_Form1.GetFormcollideWithType()) != 0;
            //---------------------------------------------
            if (bFirstToSecond)
                return bSecondToFirst;
            //---------------------------------------------
            return false;
        }
        #endregion

        #region void UpdateCollision

        //-----------------------------------------------------
        // Name : ComputeCollisionList 
        //-----------------------------------------------------
        private void ComputeCollisionList(IForm a_Form, CCollisionList a_CollisionList, bool a_bDynamic)
        {
            //---------------------------------------------
            if (!a_Form.IsAwake())
                return;
            //---------------------------------------------
            if (!a_bDynamic)
            {
                // A sleeping form gets no tests. In the static pass the form is tested against
                // every awake static form; in the dynamic pass it is tested against every other
                // awake dynamic form. A pair is tested only when CheckCollisionType finds each
                // form's type sharing a bit with the other's collide-with mask. For example, type
                // 0b01 with mask 0b10 against type 0b10 with mask 0b01 passes, but if the second
                // mask were 0b10 the pair would be skipped.
                foreach (IForm sForm in this.m_StaticList)
                {
                    if (sForm.IsAwake())
                    {
                        //---------------------------------------------
                        if (CheckCollisionType(a_Form, sForm))
                        {
                            ICollision pCollision = null;
                            // The form's own ComputeCollision picks the shape test for the pair.
                            // It leaves null when there is no contact or no test for that pairing.
                            a_Form.ComputeCollision(sForm, out pCollision);
                            if (pCollision != null)
                                a_CollisionList.Add(pCollision);
                        }
                    }
                }
            }
            else
            {
                foreach (IForm sForm in this.m_DynamicList)
                {
                    // In the dynamic pass each pair A, B is tested twice: once from A's side into
                    // A's list and once from B's side into B's list.
                    if (sForm != a_Form)
                    {
                        if (sForm.IsAwake())
                        {
                            //---------------------------------------------
                            if (CheckCollisionType(a_Form, sForm))
                            {
                                ICollision pCollision = null;
                                a_Form.ComputeCollision(sForm, out pCollision);
                                if (pCollision != null)
                                    a_CollisionList.Add(pCollision);
                            }
                        }
                    }
                }
            }
        }
        //-----------------------------------------------------
        // Name : ComputeAllCollision 
        //-----------------------------------------------------
        public void ComputeAllCollision()
        {
            //---------------------------------------------
            FreeAllCollision();
            //---------------------------------------------
            int iIndex = 0;
            // Runs two passes over the dynamic forms, first against each other and then against
            // the static forms. Between the passes every owner handles its dynamic results, and
            // FreeAllCollision recycles all records, so an owner must be done with one pass's
            // records before the next pass starts. The static pass also sees whatever state the
            // owners left after the dynamic pass.
            CCollisionList pCollisionList;
            //---------------------------------------------
            foreach (IForm sForm1 in this.m_DynamicList)
            {
                //---------------------------------------------
                pCollisionList = this.m_DynamicCollisionList[iIndex];
                // The index advances even for sleeping forms, so form i always fills list i. This
                // relies on RegisterFormDynamic having created at least as many lists as forms.
                iIndex++;
                //---------------------------------------------
                if (sForm1.IsAwake())
                {
                    ComputeCollisionList(sForm1, pCollisionList, true);
                }
            }
            //---------------------------------------------
            // Management of dynamic forms
            List<IForm>.Enumerator itForm = this.m_DynamicList.GetEnumerator();
            List<CCollisionList>.Enumerator itCollisionList = this.m_DynamicCollisionList.GetEnumerator();
            // Both enumerators advance in lockstep and the loop stops at the shorter list. Every
            // dynamic form's owner is called, and sleeping forms receive an empty list.
            while (itForm.MoveNext() && itCollisionList.MoveNext())
            {
                // The true flag marks results from the dynamic pass; the second pass passes false
                // for static results.
                itForm.Current.GetOwner().ManageCollision(itCollisionList.Current, true);
            }
            //---------------------------------------------
            // Final computation of dynamic forms
            iIndex = 0;
            //---------------------------------------------
            FreeAllCollision();
            //---------------------------------------------
            foreach (IForm sForm1 in this.m_DynamicList)
            {
                //---------------------------------------------
                CCollisionList sCollisionList = this.m_DynamicCollisionList[iIndex];
                iIndex++;
                //
                if (sForm1.IsAwake())
                {
                    // Passing false selects the static set in ComputeCollisionList.
                    ComputeCollisionList(sForm1, sCollisionList, false);
                }
            }
            //---------------------------------------------
            // Management of dynamic forms
            itForm = this.m_DynamicList.GetEnumerator();
            itCollisionList = this.m_DynamicCollisionList.GetEnumerator();
            //---------------------------------------------
            while (itForm.MoveNext() && itCollisionList.MoveNext())
            {
                itForm.Current.GetOwner().ManageCollision(itCollisionList.Current, false);
            }
            //---------------------------------------------
        }
        #endregion

        #region Getter
        //-----------------------------------------------------
        // Name : GetCollisionList 
        //-----------------------------------------------------
        public CCollisionList GetCollisionList(IForm a_Form)
        {
            // Finds the list paired by position with the form, and returns null for a form that is
            // not in the dynamic set. After ComputeAllCollision the list holds the static-pass
            // results, and its records are recycled at the next FreeAllCollision.
            List<IForm>.Enumerator it1 = this.m_DynamicList.GetEnumerator();
            List<CCollisionList>.Enumerator it2 = this.m_DynamicCollisionList.GetEnumerator();
            while (it1.MoveNext() && it2.MoveNext())
            {
                if (it1.Current == a_Form)
                    return it2.Current;
            }
            return null;
        }
        #endregion

        #region Collision detection functions
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRound a_RoundFirst, CRound a_RoundSecond)
        {
            // Treats each circle as a sphere on the z = 0 plane and lets BoundingSphere.Intersects
            // decide overlap. For example, radii 2 and 2 with centres (0,0) and (3,0) overlap
            // because 3 < 4. Only the two forms are set here, no contact parameters are attached,
            // and null means no overlap.
            CCollision2D pCollision = null;
            //---------------------------------------------
            Vector3 v3FirstCenter = new Vector3(a_RoundFirst.GetPosition(), 0.0f);
            BoundingSphere sFirstBoundingSphere = new BoundingSphere(v3FirstCenter, a_RoundFirst.GetRadius());
            //---------------------------------------------
            Vector3 v3SecondCenter = new Vector3(a_RoundSecond.GetPosition(), 0.0f);
            BoundingSphere sSecondBoundingSphere = new BoundingSphere(v3SecondCenter, a_RoundSecond.GetRadius());
            //---------------------------------------------
            if (sFirstBoundingSphere.Intersects(sSecondBoundingSphere))
            {
                pCollision = m_Instance.GetCollisionFromPool();
                pCollision.SetForms(a_RoundFirst, a_RoundSecond);
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRound a_RoundFirst, CLine a_LineSecond)
        {
            //---------------------------------------------
            CCollision2D pCollision = null;
            //---------------------------------------------			
            // Compute Bouding sphere of round
            Vector3 v3FirstCenter = new Vector3(a_RoundFirst.GetPosition(), 0.0f);
            // A contact is reported when two conditions hold. First, the ray from the line start
            // along the line must meet the round's sphere at a distance shorter than the line
            // length. Second, the round's centre must lie on the side the line's normal points to,
            // meaning the dot product of the normal and the start-to-centre vector is positive. A
            // round behind the line is not reported.
            BoundingSphere sFirstBoundingSphere = new BoundingSphere(v3FirstCenter, a_RoundFirst.GetRadius());
            //---------------------------------------------
            // Compute ray of line
            Vector3 A = new Vector3(a_LineSecond.GetStart(), 0.0f);
            Vector3 B = new Vector3(a_LineSecond.GetEnd(), 0.0f);
            Vector3 v3LineVector = B - A;
            // The length is kept before normalising, because Ray.Intersects returns a distance
            // along the unit direction, which is then compared with this length.
            float fLineLength = v3LineVector.Length();
            v3LineVector.Normalize();
            //
            Ray sLineRay = new Ray(A, v3LineVector);
            //---------------------------------------------
            // Side of line where round lies
            Vector2 v2LineNormal = a_LineSecond.GetNormal();
            Vector2 v2StartToRound = a_RoundFirst.GetPosition() - a_LineSecond.GetStart();
            //---------------------------------------------
            // Compute intersection
            Nullable<float> fDistance = sLineRay.Intersects(sFirstBoundingSphere);
            //---------------------------------------------
            // Find if line is colliding with round
            if (fDistance != null)
            {
                // If the line runs from (0,0) to (10,0) with normal (0,1), a round at (4,1) is on
                // the reported side and one at (4,-1) is not.
                if (fDistance < fLineLength && fDistance != null && Vector2.Dot(v2LineNormal, v2StartToRound) > 0.0f)
                {
                    pCollision = m_Instance.GetCollisionFromPool();
                    pCollision.SetForms(a_RoundFirst, a_LineSecond);
                }
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRound a_RoundFirst, CLineList a_LineListSecond)
        {
            // Runs the swept test on every edge, including the closing edge from the last point
            // back to the first, and keeps the contact with the largest interpenetration in one
            // pooled record. Each edge that hits takes a parameter record from the pool even when
            // that record is not kept; all of them return at the next FreeAllCollision. An empty
            // list gives null.
            CCollision2D pCollision = null;
            //-----------------------------------------------------
            int iNbLines = a_LineListSecond.GetNbPoint();
            //-----------------------------------------------------
            CCollisionParameters pSelectCollisionParameters = null;
            //-----------------------------------------------------
            for (int i = 0; i < iNbLines; ++i)
            {
                //---------------------------------------------
                Vector2 A = a_LineListSecond.GetPoint(i);
                // The modulo closes the ring: with 3 points, edge 2 runs from point 2 back to
                // point 0.
                Vector2 B = a_LineListSecond.GetPoint((i + 1) % iNbLines);
                //---------------------------------------------
                CCollisionParameters pCollisionParameters = null;
                //---------------------------------------------
                if (CServiceCollision.ComputeCollisionSphereMoveLine(a_RoundFirst, A, B, a_LineListSecond.GetMove(), out pCollisionParameters))
                {
                    // Every touching edge is looked at, and the deepest contact is reported.
                    if (pSelectCollisionParameters == null)
                    {
                        pCollision = m_Instance.GetCollisionFromPool();
                        pCollision.SetForms(a_RoundFirst, a_LineListSecond);
                        pCollision.SetParameters(pCollisionParameters);
                        pSelectCollisionParameters = pCollisionParameters;
                    }
                    else if (pCollisionParameters.m_fInterpenetration > pSelectCollisionParameters.m_fInterpenetration)
                    {
                        // Only the parameters are replaced; the same record keeps its two forms.
                        pCollision.SetParameters(pCollisionParameters);										
                        pSelectCollisionParameters = pCollisionParameters;
                    }
                }
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }

        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CLine a_LineFirst, CLine a_LineSecond)
        {
            //---------------------------------------------
            CCollision2D pCollision = null;
            //---------------------------------------------                                    	
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CLine a_LineFirst, CFrustrum2D a_Frustrum2DSecond)
        {
            //---------------------------------------------
            CCollision2D pCollision = null;
            //---------------------------------------------	            	                        	
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRound a_RoundFirst, CFrustrum2D a_Frustrum2DSecond)
        {
            // Reports a contact whenever the circle is not fully inside the frustum rectangle: the
            // bounds are shrunk by the radius and the centre is tested against them. With X from 0
            // to 100 and radius 5, the centre must stay within 5..95, so x = 97 collides. A circle
            // wholly outside also collides, and a radius larger than half the width makes every
            // position collide.
            CCollision2D pCollision = null;
            //---------------------------------------------
            float fXMin = a_Frustrum2DSecond.GetXMin() + a_RoundFirst.GetRadius();
            float fYMin = a_Frustrum2DSecond.GetYMin() + a_RoundFirst.GetRadius();
            float fXMax = a_Frustrum2DSecond.GetXMax() - a_RoundFirst.GetRadius();
            float fYMax = a_Frustrum2DSecond.GetYMax() - a_RoundFirst.GetRadius();
            //---------------------------------------------
            if ((a_RoundFirst.GetPosition().X < fXMin) || (a_RoundFirst.GetPosition().Y < fYMin) || (a_RoundFirst.GetPosition().X > fXMax) || (a_RoundFirst.GetPosition().Y > fYMax))
            {
                pCollision = m_Instance.GetCollisionFromPool();
                pCollision.SetForms(a_RoundFirst, a_Frustrum2DSecond);
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRectangle a_RectFirst, CRectangle a_RectSecond)
        {
            // Builds an axis-aligned box on the z = 0 plane for each rectangle from its centre
            // position and half sizes, then calls BoundingBox.Intersects. For example, width 4 and
            // height 2 at (10,10) give min (8,9) and max (12,11). No contact parameters are
            // attached.
            CCollision2D pCollision = null;
            //---------------------------------------------			
            // Compute Bouding box of Rectangle 
            //---------------------------------------------
            float fHalfHeight = a_RectFirst.GetHeight() * 0.5f;
            float fHalfWidth = a_RectFirst.GetWidth() * 0.5f;
            //---------------------------------------------
            Vector3 v3RectCenter = new Vector3(a_RectFirst.GetPosition(), 0.0f);
            Vector3 v3MinExtent = new Vector3(v3RectCenter.X - fHalfWidth, v3RectCenter.Y - fHalfHeight, 0.0f);
            Vector3 v3MaxExtent = new Vector3(v3RectCenter.X + fHalfWidth, v3RectCenter.Y + fHalfHeight, 0.0f);
            //---------------------------------------------
            BoundingBox sRectBoundingBox = new BoundingBox(v3MinExtent, v3MaxExtent);
            //---------------------------------------------	
            fHalfHeight = a_RectSecond.GetHeight() * 0.5f;
            fHalfWidth = a_RectSecond.GetWidth() * 0.5f;
            //---------------------------------------------                        
            v3RectCenter = new Vector3(a_RectSecond.GetPosition(), 0.0f);
            v3MinExtent = new Vector3(v3RectCenter.X - fHalfWidth, v3RectCenter.Y - fHalfHeight, 0.0f);
            v3MaxExtent = new Vector3(v3RectCenter.X + fHalfWidth, v3RectCenter.Y + fHalfHeight, 0.0f);
            //---------------------------------------------                        
            BoundingBox sRect2BoundingBox = new BoundingBox(v3MinExtent, v3MaxExtent);
            //---------------------------------------------
            // Compute intersection
            //---------------------------------------------
            if (sRectBoundingBox.Intersects(sRect2BoundingBox))
            {
                pCollision = m_Instance.GetCollisionFromPool();
                pCollision.SetForms(a_RectFirst, a_RectSecond);
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : ComputeCollision
        //-----------------------------------------------------
        public static ICollision ComputeCollision(CRectangle a_Rect, CRound a_Round)
        {
            // Tests the round against the four rectangle edges with the swept test, in the order
            // left, larger-Y side, right, smaller-Y side. It stops at the first edge that hits,
            // unlike the line-list test, which keeps the deepest contact. The rectangle is stored
            // as the first form and the round as the second, the reverse of the other round tests.
            CCollision2D pCollision = null;
            //---------------------------------------------			
            // Compute Bouding box of Rectangle 
            //---------------------------------------------
            float fHalfHeight = a_Rect.GetHeight() * 0.5f;
            float fHalfWidth = a_Rect.GetWidth() * 0.5f;
            //---------------------------------------------
            Vector3 v3RectCenter = new Vector3(a_Rect.GetPosition(), 0.0f);
            //
            Vector2 v2TopLeftPoint = new Vector2(v3RectCenter.X - fHalfWidth, v3RectCenter.Y - fHalfHeight);
            // The corner order TL, DL, DR, TR gives edge directions whose (-y, x) normals point
            // out of the rectangle. For example, the left edge runs along (0,1) with normal
            // (-1,0), and the larger-Y edge runs along (1,0) with normal (0,1).
            Vector2 v2DownLeftPoint = new Vector2(v3RectCenter.X - fHalfWidth, v3RectCenter.Y + fHalfHeight);
            Vector2 v2DownRightPoint = new Vector2(v3RectCenter.X + fHalfWidth, v3RectCenter.Y + fHalfHeight);
            Vector2 v2TopRightPoint = new Vector2(v3RectCenter.X + fHalfWidth, v3RectCenter.Y - fHalfHeight);
            //---------------------------------------------						
            bool bCollision = false;
            CCollisionParameters pCollisionParameters = null;
            //---------------------------------------------
            if (ComputeCollisionSphereMoveLine(a_Round, v2TopLeftPoint, v2DownLeftPoint, a_Rect.GetMove(), out pCollisionParameters))
                bCollision = true;
            else if (ComputeCollisionSphereMoveLine(a_Round, v2DownLeftPoint, v2DownRightPoint, a_Rect.GetMove(), out pCollisionParameters))
                bCollision = true;
            else if (ComputeCollisionSphereMoveLine(a_Round, v2DownRightPoint, v2TopRightPoint, a_Rect.GetMove(), out pCollisionParameters))
                bCollision = true;
            else if (ComputeCollisionSphereMoveLine(a_Round, v2TopRightPoint, v2TopLeftPoint, a_Rect.GetMove(), out pCollisionParameters))
                bCollision = true;
            //---------------------------------------------
            if (bCollision)
            {
                pCollision = m_Instance.GetCollisionFromPool();
                pCollision.SetForms(a_Rect, a_Round);
                // The parameters come from the edge that hit. The rectangle's move was passed as
                // the line move to every edge test.
                pCollision.SetParameters(pCollisionParameters);
            }
            //---------------------------------------------
            return pCollision;
            //---------------------------------------------
        }
        #endregion

        #region Intialisation interface
        //-----------------------------------------------------
        // Name : RegisterFormDynamic 
        //-----------------------------------------------------
        public void RegisterFormDynamic(IForm a_Form)
        {
            //---------------------------------------------
            this.m_DynamicList.Add(a_Form);
            // Adds the form and tops up the per-form collision lists so every dynamic form has
            // one. Registering the same form twice gives it two entries, two lists and two
            // ManageCollision calls per pass.
            int iNewSize = this.m_DynamicList.Count;
            //---------------------------------------------
            while (iNewSize > this.m_DynamicCollisionList.Count)
            {
                CCollisionList pCollisionList = new CCollisionList();
                this.m_DynamicCollisionList.Add(pCollisionList);
            }
            //---------------------------------------------
            if (a_Form is AShape)
            {
                // For shapes, each registration adds at most one record to each free pool; beyond
                // that, the pools grow as records are created on demand.
                if (iNewSize > this.m_FreeCollisionPool2D.Count)
                {
                    CCollision2D p2DCollision = new CCollision2D();
                    this.m_FreeCollisionPool2D.Add(p2DCollision);
                }
                //---------------------------------------------
                if (iNewSize > this.m_FreeCollisionParameterPool2D.Count)
                {
                    CCollisionParameters2D p2DCollisionParameters = new CCollisionParameters2D();
                    this.m_FreeCollisionParameterPool2D.Add(p2DCollisionParameters);
                }
            }
            //---------------------------------------------					
        }
        //-----------------------------------------------------
        // Name : UnregisterFormDynamic 
        //-----------------------------------------------------
        public void UnregisterFormDynamic(IForm a_Form)
        {
            // Removes only the first occurrence. The extra collision list is kept, and later forms
            // move down to pair with earlier lists.
            this.m_DynamicList.Remove(a_Form);
        }
        //-----------------------------------------------------
        // Name : RegisterFormStatic 
        //-----------------------------------------------------
        public void RegisterFormStatic(IForm a_Form)
        {
            this.m_StaticList.Add(a_Form);
        }
        //-----------------------------------------------------
        // Name : UnregisterFormStatic 
        //-----------------------------------------------------
        public void UnregisterFormStatic(IForm a_Form)
        {
            this.m_StaticList.Remove(a_Form);
        }
        #endregion

        #region interface
        //-----------------------------------------------------
        // Name : GetInstance 
        //-----------------------------------------------------
        public static CServiceCollision GetInstance()
        {
            return m_Instance;
        }
        #endregion

        #region Collision pool
        //-----------------------------------------------------
        // Name : FreeAllCollision
        //-----------------------------------------------------
        public void FreeAllCollision()
        {
            // Returns every CCollision2D found in the dynamic lists to the free pool and empties
            // those lists, then moves every used parameter record back to its free pool. Only
            // records found in the dynamic lists go back to the collision pool. Any reference a
            // caller still holds after this point may be handed out again.
            foreach (CCollisionList collist in this.m_DynamicCollisionList)
            {
                foreach (ICollision col in collist)
                {
                    // Only 2D records are pooled; other ICollision kinds are dropped when the list
                    // is cleared.
                    if (col is CCollision2D)
                        this.m_FreeCollisionPool2D.Add((CCollision2D)col);
                }
                collist.Clear();
            }
            //---------------------------------------------
            foreach (CCollisionParameters2D c2DParameter in this.m_UsedCollisionParameterPool2D)
            {
                this.m_FreeCollisionParameterPool2D.Add(c2DParameter);
            }
            this.m_UsedCollisionParameterPool2D.Clear();
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : GetCollisionFromPool
        //-----------------------------------------------------
        public CCollision2D GetCollisionFromPool()
        {
            //---------------------------------------------
            if (this.m_FreeCollisionPool2D.Count == 0)
            {
                // When the pool is empty a fresh record is made. It joins the pool only after it
                // passes through FreeAllCollision.
                // The new record is handed out directly.
                return new CCollision2D();
            }
            //---------------------------------------------
            CCollision2D pCollision2D = this.m_FreeCollisionPool2D[0];
            // Takes the first free record; RemoveAt(0) shifts the remaining entries down.
            this.m_FreeCollisionPool2D.RemoveAt(0);
            //---------------------------------------------
            return pCollision2D;
            //---------------------------------------------
        }
        //-----------------------------------------------------
        // Name : GetCollisionParameterFromPool 
        //-----------------------------------------------------
        public CCollisionParameters2D GetCollisionParameterFromPool()
        {
            //---------------------------------------------
            if (this.m_FreeCollisionParameterPool2D.Count == 0)
            {
                CCollisionParameters2D pCollisionParameter = new CCollisionParameters2D();
                // New parameter records are tracked as used straight away, unlike new collision
                // records, so they also join the free pool at the next FreeAllCollision.
                m_UsedCollisionParameterPool2D.Add(pCollisionParameter);
                return pCollisionParameter;
            }
            //---------------------------------------------
            CCollisionParameters2D pCollisionParameter2D = this.m_FreeCollisionParameterPool2D[0];
            //---------------------------------------------
            this.m_FreeCollisionParameterPool2D.RemoveAt(0);
            m_UsedCollisionParameterPool2D.Add(pCollisionParameter2D);
            //---------------------------------------------
            return pCollisionParameter2D;
            //---------------------------------------------
        }
        #endregion

        #region Static global collision function
        /// <summary>
        /// Tests a moving round against the segment a_P1 to a_P2 for the current step, taking the
        /// round's previous position as its position minus its move. If the current centre is
        /// within the radius of the nearest point of the segment, an overlap is reported directly.
        /// Otherwise the centre's path from its previous position is intersected with the segment's
        /// line, and a crossing inside this step's move and near enough to the segment is reported.
        /// A true result comes with a pooled parameter record holding the depth and the segment
        /// normal.
        /// </summary>
        public static bool ComputeCollisionSphereMoveLine(CRound a_Round, Vector2 a_P1, Vector2 a_P2, Vector2 a_LineMove, out CCollisionParameters a_CollisionParameters)
        {
            //---------------------------------------------
            a_CollisionParameters = null;
            //---------------------------------------------
            Vector2 v2LineVector = a_P2 - a_P1;
            // A zero-length segment keeps a zero direction, which makes its normal zero too.
            float fLineLength = v2LineVector.Length();
            if (fLineLength != 0.0f)
                v2LineVector /= fLineLength;
            //---------------------------------------------
            // Compute normal of line
            Vector2 v2LineNormal = new Vector2();
            // The normal is the direction rotated to (-y, x); for a segment from (0,0) to (10,0)
            // it is (0,1).
            v2LineNormal.X = -v2LineVector.Y;
            v2LineNormal.Y = v2LineVector.X;
            //---------------------------------------------
            // Move of round
            Vector2 v2RoundMove = a_Round.GetMove();
            // The test is skipped before any geometry when the round's move has a positive
            // component along the normal and the line's move has none along it. A round at rest
            // has a zero component and is always tested. The line move plays no other part in the
            // test.
            float fMoveRound = v2RoundMove.Length();
            // fMoveRound keeps the distance travelled this step, while v2RoundMove becomes its
            // unit direction, or stays zero for a round at rest.
            if (fMoveRound != 0.0f)
                v2RoundMove /= fMoveRound;
            //---------------------------------------------
            // Find we dont have to compute the test
            //---------------------------------------------
            if (Vector2.Dot(v2RoundMove, v2LineNormal) > 0 && Vector2.Dot(a_LineMove, v2LineNormal) <= 0.0f)
                return false;
            //---------------------------------------------
            // Compute round vs line test 
            //---------------------------------------------
            float fRadius = a_Round.GetRadius();
            // Start point of the straight path the centre followed this step.
            Vector2 v2RoundPreviousPosition = a_Round.GetPosition() - a_Round.GetMove();
            //---------------------------------------------
            // Compute distance between line end and center round
            Vector2 v2End2Center = a_P1 - a_Round.GetPosition();
            //---------------------------------------------
            float fDistanceBetweenBeginAndProject = -Vector2.Dot(v2LineVector, v2End2Center);
            //---------------------------------------------
            // Compute intercept position with line
            Vector2 v2BeginToIsocelesApex = a_P1 + v2LineVector * fDistanceBetweenBeginAndProject;
            //---------------------------------------------
            // Clamp to limit of line
            if (fDistanceBetweenBeginAndProject < 0)
            {
                // Projecting the centre (4,1) on the segment (0,0)-(10,0) gives 4. A centre at
                // (-3,1) gives -3, which is clamped to 0, so the nearest point becomes the
                // segment's start.
                fDistanceBetweenBeginAndProject = 0.0f;
            }
            else if (fDistanceBetweenBeginAndProject > fLineLength)
            {
                fDistanceBetweenBeginAndProject = fLineLength;
            }
            //---------------------------------------------
            // Compute absolute position with line
            Vector2 v2AbsoluteLineBasePostion = a_P1 + v2LineVector * fDistanceBetweenBeginAndProject;
            //---------------------------------------------					
            // Compute distance between round center and line
            Vector2 v2RoundCenter2Base = a_Round.GetPosition() - v2AbsoluteLineBasePostion;
            // Distance from the current centre to the nearest point of the segment.
            float fDistanceRound2LineBase = v2RoundCenter2Base.Length();
            //---------------------------------------------
            // First case center of round in line
            if (fDistanceRound2LineBase < fRadius)
            {
                // The depth is the radius minus the centre's signed distance along the normal.
                // With radius 2 over (0,0)-(10,0), a centre at (4,1) gives 2 - 1 = 1, while a
                // centre at (4,-1), on the back side, gives 2 + 1 = 3.
                CCollisionParameters2D pCollisionParameters = GetInstance().GetCollisionParameterFromPool();
                //---------------------------------------------
                pCollisionParameters.m_fInterpenetration = fRadius - Vector2.Dot(v2RoundCenter2Base, v2LineNormal);
                pCollisionParameters.m_v2Normal = v2LineNormal;
                //---------------------------------------------
                a_CollisionParameters = pCollisionParameters;
                //---------------------------------------------
                return true;
            }
            //---------------------------------------------
            // Second Case center of round not is in line
            else
            {
                //---------------------------------------------
                // Build solving system line / trajectory of center
                // P = A   + a(u) with [A,B] line and u director vector of line
                // P = Sp  + b(v) with [Sp,Ep] trajectory and v director vector actual position with previous
                //
                // A + a(u) = Sp + b(v)
                // a(u) - b(v) = Sp - A
                //
                // a(u.x) - b(v.x) = d.x
                // a(u.y) - b(v.y) = d.y
                //
                // a = (d.x / v.x) - (v.y/v.x) * b
                // a = (d.x - v.y * b) / v.x;
                //---------------------------------------------
                // We have not trajectory
                if ((v2RoundMove.X == 0) && (v2RoundMove.Y == 0))
                    return false;
                //---------------------------------------------
                float fDistanceFromBeginOfLine;
                // The path S + b*v and the line P1 + a*u are solved for a, the distance along the
                // segment, and b, the distance along the unit move. b is then compared with the
                // move length.
                float fTime;
                //---------------------------------------------
                // No move on X
                //---------------------------------------------
                if (v2RoundMove.X == 0 && v2LineVector.X != 0.0f)
                {
                    // With no X move the path is vertical, so its X fixes a directly. A vertical
                    // segment paired with a vertical path falls through to the final false.
                    fDistanceFromBeginOfLine = (v2RoundPreviousPosition.X - a_P1.X) / v2LineVector.X;
                    // Example with segment (0,0)-(10,0), radius 1, previous position (5,3) and
                    // move (0,-4): a = (5 - 0)/1 = 5 and b = (0 - 3 + 5*0)/(-1) = 3, which lies
                    // inside (0, 4).
                    fTime = (a_P1.Y - v2RoundPreviousPosition.Y + fDistanceFromBeginOfLine * v2LineVector.Y) / v2RoundMove.Y;

                }
                //---------------------------------------------
                // No move on Y
                //---------------------------------------------			
                else if (v2RoundMove.Y == 0 && v2LineVector.Y != 0)
                {
                    // Mirror case for a horizontal path; a horizontal segment paired with a
                    // horizontal path falls through to false.
                    fDistanceFromBeginOfLine = (v2RoundPreviousPosition.Y - a_P1.Y) / v2LineVector.Y;
                    fTime = (a_P1.X + fDistanceFromBeginOfLine * v2LineVector.X - v2RoundPreviousPosition.X) / v2RoundMove.X;

                }
                //---------------------------------------------
                // Move in X and Y
                //---------------------------------------------
                else if (v2RoundMove.X != 0 && v2RoundMove.Y != 0)
                {
                    // General case, obtained by eliminating b between the two coordinate
                    // equations. When the divisor is exactly zero, the resulting infinite or NaN
                    // values fail every range test below, so no contact is reported.
                    fDistanceFromBeginOfLine = (v2RoundPreviousPosition.Y - a_P1.Y + v2RoundMove.Y * (a_P1.X - v2RoundPreviousPosition.X) / v2RoundMove.X) / (v2LineVector.Y - v2RoundMove.Y * v2LineVector.X / v2RoundMove.X);
                    fTime = (a_P1.X + fDistanceFromBeginOfLine * v2LineVector.X - v2RoundPreviousPosition.X) / v2RoundMove.X;

                }
                //---------------------------------------------
                // No move in all direction
                //---------------------------------------------
                else
                {
                    return false;
                }
                //---------------------------------------------					
                // Distance between beginof line and collision point
                if (
                    fDistanceFromBeginOfLine < (fLineLength + fRadius) && fDistanceFromBeginOfLine > (-fRadius)
                    && fTime < fMoveRound && fTime > 0.0f)
                {
                    // The crossing must lie within the segment extended by the radius at each end,
                    // and strictly between the previous and current positions. With length 10 and
                    // radius 1, that means a in (-1, 11) and b in (0, move length).
                    CCollisionParameters2D pCollisionParameters = GetInstance().GetCollisionParameterFromPool();
                    // Crossing point on the segment's line, computed from the unclamped a.
                    v2BeginToIsocelesApex = a_P1 + v2LineVector * fDistanceFromBeginOfLine;
                    //---------------------------------------------
                    // Clamp to limit of line
                    if (fDistanceFromBeginOfLine < 0)
                    {
                        fDistanceFromBeginOfLine = 0.0f;
                    }
                    else if (fDistanceFromBeginOfLine > fLineLength)
                    {
                        fDistanceFromBeginOfLine = fLineLength;
                    }
                    //---------------------------------------------
                    Vector2 d = v2BeginToIsocelesApex - v2RoundPreviousPosition;
                    // The depth is the radius minus the distance from the previous position to the
                    // crossing point; in the example above that is 1 - 3 = -2.
                    pCollisionParameters.m_fInterpenetration = fRadius - d.Length();
                    pCollisionParameters.m_v2Normal = v2LineNormal;
                    a_CollisionParameters = pCollisionParameters;
                    return true;
                }
            }
            // Reached when the current centre is not within the radius and the path does not cross
            // the segment within range.
            return false;
        }
        #endregion

        #region Picking

        //-----------------------------------------------------
        // Name : RayTracing
        //-----------------------------------------------------
        public bool RayTracing( ref SRayTracingInOut a_rsRay, int a_iProperty )
        {
            // Finds the closest point where the segment from v2Start to v2End crosses an awake
            // static CLineList whose collide-with mask shares a bit with a_iProperty. A
            // zero-length ray returns false at once, leaving the output as it was. On a hit, the
            // nearest position, the edge normal, the edge end points and the line list are written
            // back. On a miss, the position and edge points are zero, while the normal and form
            // are left as given.
            if (a_rsRay.v2Start == a_rsRay.v2End)
	        {
		        return false;
	        }
	        //-----------------------------------------------------
	        bool	bRetVal=false;
	        //-----------------------------------------------------
	        a_rsRay.v2ColPos		= Vector2.Zero;
	        a_rsRay.v2LineEnd	    = Vector2.Zero;
	        a_rsRay.v2LineStart	    = Vector2.Zero;
	        //-----------------------------------------------------
	        SRayTracingInOut	 sInOut;
	        //-----------------------------------------------------
	        sInOut	= new SRayTracingInOut();
	        //-----------------------------------------------------
	        float fMinRay = float.PositiveInfinity;
	        //-----------------------------------------------------
            foreach( IForm sStaticForm in this.m_StaticList )
	        {
                // Only forms whose collide-with mask shares a bit with a_iProperty are tested; for
                // example, property 0b100 matches mask 0b110.
                bool bTestStatic = (a_iProperty & (long)sStaticForm.GetFormcollideWithType()) != 0;
                //-----------------------------------------------------
		        if (sStaticForm.IsAwake())
		        {
			        // LineLineList writes its nearest hit into a_rsRay itself, so a_rsRay serves
			        // as scratch space while the best result so far is kept in sInOut.
			        if (bTestStatic && sStaticForm is CLineList && LineLineList(a_rsRay.v2Start, a_rsRay.v2End, (CLineList)sStaticForm , ref a_rsRay ))
			        {
                        // The distance from the ray start decides which list's hit is kept across
                        // all static forms.
                        float fDist = (a_rsRay.v2ColPos - a_rsRay.v2Start).Length() ;
				        //---------------------
				        if (fDist < fMinRay)
				        {
					        fMinRay				=	fDist;
					        sInOut.v2ColPos		=	a_rsRay.v2ColPos;
					        sInOut.v2LineEnd		=	a_rsRay.v2LineEnd;
					        sInOut.v2LineStart	=	a_rsRay.v2LineStart;
					        sInOut.v2ColNormal	=	a_rsRay.v2ColNormal;
					        sInOut.pCollisionMesh =   sStaticForm;
					        bRetVal				=	true;
				        }
				        //-----------------------------------------------------
			        }
		        }
	        }
	        //-----------------------------------------------------
	        if (bRetVal)
	        {
		        // Copying back from sInOut restores the best hit after the scratch writes made
		        // while testing later, farther lists.
		        a_rsRay.v2ColPos		=	sInOut.v2ColPos;
		        a_rsRay.v2ColNormal	=	sInOut.v2ColNormal;
		        a_rsRay.v2LineEnd		=	sInOut.v2LineEnd;
		        a_rsRay.v2LineStart	    =	sInOut.v2LineStart;
		        a_rsRay.pCollisionMesh  =   sInOut.pCollisionMesh;
	        }
	        //-----------------------------------------------------
            return bRetVal;
        }

        //-----------------------------------------------------
        // Name : LineLineList
        //-----------------------------------------------------	
        protected static bool LineLineList( Vector2 a_rv2Start, Vector2 a_rv2End, CLineList a_LineList, ref SRayTracingInOut a_rsOutput )
        {
	        //-----------------------------------------------------
	        bool				bRetValue		= false;
	        // Checks the ray against every edge of the ring, including the closing edge, and keeps
	        // the hit nearest the ray start; fewer than two points gives false. fLength starts at
	        // float.MaxValue so the first hit is always kept, and the output fields are written
	        // only when a new nearest hit is found.
	        float				fLength			= float.MaxValue;
            float				fCurrent;
	        int					iNbPoint		= a_LineList.GetNbPoint();
	        //-----------------------------------------------------
	        SRayTracingInOut  sCurrentCollisionInformation = new SRayTracingInOut();
	        //-----------------------------------------------------
	        if( iNbPoint >1 )
	        {
		        // Get First point
		        Vector2 v2B1 = a_LineList.GetPoint(0);
		        //
		        //-----------------------------------------------------
		        int i;
		        // v2B1 carries the previous edge's end, so each iteration reads one new point;
		        // with 3 points the edges are 0-1, 1-2 and 2-0.
		        for (i = 0; i<iNbPoint; ++i )
		        {
			        //-----------------------------------------------------
			        Vector2 v2B2 = a_LineList.GetPoint((i+1)%iNbPoint);
			        //-----------------------------------------------------
			        if ( LineLine( a_rv2Start, a_rv2End, v2B1, v2B2, 
                                ref sCurrentCollisionInformation ))
			        {
				        bRetValue					=  true;
				        fCurrent					= (sCurrentCollisionInformation.v2ColPos - a_rv2Start).Length() ;
				        //-----------------------------------------------------
				        if (fCurrent < fLength)
				        {
					        fLength 				=  fCurrent;
					        a_rsOutput.v2ColPos 	=  sCurrentCollisionInformation.v2ColPos;
					        a_rsOutput.v2ColNormal 	=  sCurrentCollisionInformation.v2ColNormal;
					        // The reported edge is the one that was hit, in the ring's own point
					        // order.
					        a_rsOutput.v2LineStart 	=  v2B1;
					        a_rsOutput.v2LineEnd 	=  v2B2;
					        a_rsOutput.pCollisionMesh =  a_LineList;
				        }
			        }
			        //-----------------------------------------------------
			        v2B1						= v2B2;
			        //-----------------------------------------------------
		        }
	        }
	        //-----------------------------------------------------
	        return	bRetValue;
        }    

        //-----------------------------------------------------
        // Name : IsFloatNul
        //-----------------------------------------------------	
        protected static bool IsFloatNul( float a_f )
        {
	        // Treats values strictly between -0.00001 and 0.00001 as zero, so directions that are
	        // nearly axis-aligned take the axis branches in LineLine.
	        if (a_f < 0.00001f && a_f > -0.00001f)
	        {
		        return true;
	        }

	        return false;
        }

        //-----------------------------------------------------
        // Name : LineLine
        //-----------------------------------------------------	
        protected static bool LineLine( Vector2 a_v2Start1, Vector2 a_v2End1, Vector2 a_v2Start2, Vector2 a_v2End2, ref SRayTracingInOut a_rsOutput)
        {
	        //-----------------------------------------------------
	        Vector2   v2Line1 = (a_v2End1 - a_v2Start1);
	        // Intersects segment 1 with segment 2 by solving Start1 + lambda1*u1 = Start2 +
	        // lambda2*u2, where u1 and u2 are unit directions, so each lambda is a distance along
	        // its segment. A hit needs both lambdas strictly inside (0, length), so touching an
	        // end point does not count. The output position and normal are written only on a hit.
	        Vector2   v2Line2 = (a_v2End2 - a_v2Start2);
	        //-----------------------------------------------------
	        Vector2   v2NormalLine2 = new Vector2( v2Line2.Y, - v2Line2.X ) ;
	        // The normal is (y, -x), the opposite rotation to the (-y, x) used by
	        // CLineList.GetNormal and the swept test, so for the same edge it points to the other
	        // side.
	        v2NormalLine2.Normalize();
	        //-----------------------------------------------------
	        float l1 = v2Line1.Length();
	        float l2 = v2Line2.Length();
	        //-----------------------------------------------------
	        v2Line1	/= l1;
	        v2Line2	/= l2;
	        //-----------------------------------------------------
	        float lambda1;
	        float lambda2;
	        //-----------------------------------------------------
	        if(IsFloatNul( v2Line2.X ) && !IsFloatNul( v2Line1.X ) )
	        {
		        //-----------------------------------------------------
                lambda1 = (a_v2Start2.X - a_v2Start1.X) / v2Line1.X;
                // Nearly vertical edge, whose X fixes lambda1. For example, ray (0,0)-(10,0)
                // against edge (5,-5)-(5,5) gives lambda1 = 5 and lambda2 = (0 + 5 + 0)/1 = 5, a
                // hit at (5,0) with normal (1,0).
                lambda2 = (a_v2Start1.Y - a_v2Start2.Y + lambda1*v2Line1.Y )/ v2Line2.Y;
	        }
	        //-----------------------------------------------------
	        else if (IsFloatNul(v2Line2.Y) && !IsFloatNul(v2Line1.Y))
	        {
		        //-----------------------------------------------------
		        lambda1 = (a_v2Start2.Y - a_v2Start1.Y) / v2Line1.Y;
		        // Nearly horizontal edge, whose Y fixes lambda1.
		        lambda2 = (a_v2Start1.X + lambda1*v2Line1.X - a_v2Start2.X )/ v2Line2.X;
		        //-----------------------------------------------------
            }
	        //-----------------------------------------------------
	        else if (!IsFloatNul(v2Line2.X) && !IsFloatNul(v2Line2.Y))
	        {
		        //-----------------------------------------------------
                lambda1 = (a_v2Start2.Y - a_v2Start1.Y + v2Line2.Y*(a_v2Start1.X - a_v2Start2.X) / v2Line2.X) / (v2Line1.Y - v2Line2.Y*v2Line1.X / v2Line2.X);
		        lambda2 = (a_v2Start1.X + lambda1*v2Line1.X - a_v2Start2.X) / v2Line2.X;
		        //-----------------------------------------------------
	        }
	        else
	        {
		        //-----------------------------------------------------
		        return false;
	        }
	        //-----------------------------------------------------
	        if (lambda1 < l1 && lambda1 > 0.0f && lambda2 < l2 && lambda2 > 0.0f)
	        {
		        a_rsOutput.v2ColPos  = a_v2Start1 + v2Line1 * lambda1;
		        // The normal is the hit edge's own.
		        a_rsOutput.v2ColNormal = v2NormalLine2;
		        return true;
	        }
	        //-----------------------------------------------------
	        return false;
        }

        #endregion

        #region Constructor Destructor
        //-----------------------------------------------------
        // Name : CServiceCollison
        //-----------------------------------------------------
        public CServiceCollision()
        {
        }
        //-----------------------------------------------------
        #endregion
    }
    #endregion
}
