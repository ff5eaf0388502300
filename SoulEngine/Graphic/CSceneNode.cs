/*
 * Represents one node of a transform hierarchy: a local matrix relative to its parent, a cached
 * world matrix, child nodes and attached movable objects. The world matrix is filled either by
 * pulling from the root with ComputeMatrixWorld or by pushing down from a parent with
 * UpdateMatrixWorld; the world getters only return the cached value. Draw walks the subtree,
 * drawing children before this node's own visible renderables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SoulEngine.Graphic
{
    public class CSceneNode : SoulEngine.Core.IObjectRelative, SoulEngine.Core.INode
    {

        protected SoulEngine.Core.INode m_Parent;
        protected Matrix m_Matrix = Matrix.Identity;
        protected Matrix m_MatrixWorld = Matrix.Identity;
        protected List<CSceneNode> m_vChildren = new List<CSceneNode>();
        protected List<IObjectMovable> m_vObjetMovables = new List<IObjectMovable>();
        protected float m_fScale = 1.0f;

        #region geters
        public Matrix GetMatrix() { return m_Matrix; } //matrix relative to its PARENT
        public void SetMatrix(Matrix a_Matrix) { m_Matrix = a_Matrix; }
        public Vector3 GetPosition() { return m_Matrix.Translation; } //retrieve only position //PARENT
        public void SetPosition(Vector3 a_v3Position) { m_Matrix.Translation = a_v3Position; }
        public Vector3 GetDirection() { return m_Matrix.Forward; } //retrieve only rotationy //PARENT
        public void SetDirection(Vector3 a_v3Direction) { m_Matrix.Forward = a_v3Direction; }
        /// <summary>
        /// Decompose splits the local matrix into scale, rotation and translation and only the
        /// rotation is returned; the identity start value is overwritten.
        /// </summary>
        public Quaternion GetOrientation()
        {
            Vector3 scale, translation;
            Quaternion quat = Quaternion.Identity;
            m_Matrix.Decompose(out scale, out quat, out translation);
            return quat;
        }
        /// <summary>
        /// Rebuilds the whole local matrix from the rotation, so a position set earlier is lost;
        /// set the position after the orientation.
        /// </summary>
        public void SetOrientation(Quaternion a_Orientation)
        { Matrix.CreateFromQuaternion(ref a_Orientation, out m_Matrix); }


        public Matrix GetMatrixWorld() { return m_MatrixWorld; }//matrix relative to the UNIVERSE
        public void SetMatrixWorld(Matrix a_Matrix) { m_MatrixWorld = a_Matrix; }
        public Vector3 GetPositionWorld() { return m_MatrixWorld.Translation; }
        public Vector3 GetDirectionWorld() { return m_MatrixWorld.Forward; }
        public Quaternion GetOrientationWorld()
        {
            Vector3 scale, translation;
            Quaternion quat = Quaternion.Identity;
            m_MatrixWorld.Decompose(out scale, out quat, out translation);
            return quat;
        }

        #endregion

        /// <summary>
        /// Walks up the parent chain recursively, refreshing the cached world matrix of every
        /// ancestor on the way; a node whose parent has no parent treats that parent as the
        /// CSceneTree root and uses its matrix. Example: a parent world translated by (10,0,0) and
        /// a local translation of (1,0,0) give world translation (11,0,0). The casts throw if the
        /// parents are of other types.
        /// </summary>
        public Matrix ComputeMatrixWorld()
        {
            if (m_Parent == null)
            {
                m_MatrixWorld = m_Matrix;

            }
            else if (m_Parent.GetParent() == null)
            {
                m_MatrixWorld = m_Matrix * ((CSceneTree)m_Parent).GetMatrix();

            }
            else
            {

                m_MatrixWorld = m_Matrix * ((CSceneNode)m_Parent).ComputeMatrixWorld();
            }
            return m_MatrixWorld;
        }
        /// <summary>
        /// Recomputes this node from the parent world matrix passed in, then all descendants
        /// depth-first, without reading up the parent chain.
        /// </summary>
        public void UpdateMatrixWorld(Matrix a_Matrix)
        {
            // Matrices here use XNA's row-vector convention, so the multiplication order is local
            // times parent, matching ComputeMatrixWorld.
            m_MatrixWorld = m_Matrix * a_Matrix;
            foreach (CSceneNode node in m_vChildren)
            {
                node.UpdateMatrixWorld(m_MatrixWorld);
            }
        }

        public SoulEngine.Core.INode GetParent() { return m_Parent; }
        public void SetParent(SoulEngine.Core.INode a_Node) { m_Parent = a_Node; }
        public uint GetNumberOfChildren() { return (uint)(m_vChildren.Count); }
        public SoulEngine.Core.INode GetChild(uint a_ui32Index) { return m_vChildren[(int)a_ui32Index]; }
        /// <summary>
        /// Children are stored as CSceneNode, so attaching another INode type throws at the cast.
        /// </summary>
        public void AttachChild(SoulEngine.Core.INode a_Node)
        {
            a_Node.SetParent(this);
            m_vChildren.Add((CSceneNode)a_Node);
        }

        /// <summary>
        /// Clears the child's parent link before removing it, so the detached node acts as a root
        /// in ComputeMatrixWorld.
        /// </summary>
        public void DetachChild(uint a_ui32Index)
        {
            m_vChildren[(int)a_ui32Index].SetParent(null);
            m_vChildren.RemoveAt((int)a_ui32Index);
        }
        public void DetachChild(SoulEngine.Core.INode a_Node)
        {
            a_Node.SetParent(null);
            m_vChildren.Remove((CSceneNode)a_Node);
        }
        /// <summary>
        /// Removes from the front until the list is empty, clearing each parent link.
        /// </summary>
        public void DetachAllChildren()
        {
            while (m_vChildren.Count > 0)
            {
                m_vChildren[0].SetParent(null);
                m_vChildren.RemoveAt(0);
            }
        }

        public float GetScale() { return m_fScale; }
        public void SetScale(float a_fScale) { m_fScale = a_fScale; }

        public uint GetNumberOfObjectMovables() { return (uint)(m_vObjetMovables.Count); }
        public IObjectMovable GetObjectMovable(uint a_ui32Index) { return m_vObjetMovables[(int)a_ui32Index]; }
        /// <summary>
        /// The object is given this node before it is stored; detaching sets its node back to null.
        /// </summary>
        public void AttachObjectMovable(IObjectMovable a_ObjectMovable)
        {
            a_ObjectMovable.SetSceneNode(this);
            m_vObjetMovables.Add(a_ObjectMovable);
        }

        public void DetachObjectMovable(uint a_ui32Index)
        {
            m_vObjetMovables[(int)a_ui32Index].SetSceneNode(null);
            m_vObjetMovables.RemoveAt((int)a_ui32Index);
        }

        public void DetachObjectMovable(IObjectMovable a_ObjectMovable)
        {
            a_ObjectMovable.SetSceneNode(null);
            m_vObjetMovables.Remove(a_ObjectMovable);
        }
        public void DetachAllObjectMovables()
        {
            while (m_vObjetMovables.Count > 0)
            {
                m_vObjetMovables[0].SetSceneNode(null);
                m_vObjetMovables.RemoveAt(0);
            }
        }
        /// <summary>
        /// Children draw first, then this node's objects; objects that are not IRenderable, or not
        /// visible, are skipped.
        /// </summary>
        public void Draw()
        {
            foreach (CSceneNode node in m_vChildren)
            {
                node.Draw();
            }


            foreach (IObjectMovable objMov in m_vObjetMovables)
            {
                if (objMov is IRenderable)
                    if (((IRenderable)objMov).IsVisible())
                        ((IRenderable)objMov).Draw();
            }
        }
    }
}
