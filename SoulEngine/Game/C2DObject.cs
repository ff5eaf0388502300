/*
 * Wraps a 2D quad from the graphic manager and gives it a place in a parent chain. Position is an
 * offset added to the parent's resolved position. Size is a factor multiplied, component by
 * component, with the parent's resolved size. Visibility is ANDed with the parent's. Each of these
 * is resolved recursively on every call. The setters for position, size and parent only store
 * values; UpdateObject pushes the resolved position, size and visibility to the quad, so changes
 * show only after it runs. Angle, color, texture and the safe-render flag go straight to the quad.
 */
using System;
using SoulEngine.Core;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Game
{
    public class C2DObject : IUnloadable
    {

        protected Vector2 m_v2Position;
        protected Vector2 m_v2Size;
        protected bool m_bVisible;
        protected C2DObject m_Parent;
        protected int m_i32RenderPriority;

        protected Graphic.CRenderable2DQuad m_pRenderable;
        

        public C2DObject(Vector2 a_v2Pos, Vector2 a_v2Size, String a_strTexture)
        {
            m_pRenderable = Graphic.CGraphicManager.GetInstance().Create2DQuad(a_v2Pos, a_v2Size, a_strTexture);
        }

        public C2DObject(Vector2 a_v2Pos, Vector2 a_v2Size, Texture2D a_Texture)
        {
            m_pRenderable = Graphic.CGraphicManager.GetInstance().Create2DQuad(a_v2Pos, a_v2Size, a_Texture);
        }

        public void SetPosition(Vector2 a_v2Pos)
        {
            m_v2Position = a_v2Pos;
        }

        public void SetSafeRendered(bool a_bState)
        {
            m_pRenderable.m_bSafeRendered = a_bState;
        }

        public void SetAngle(float a_fAngle)
        {
            m_pRenderable.SetAngle(a_fAngle);
        }

        public float GetAngle()
        {
            return m_pRenderable.GetAngle();
        }

        public void SetPosition(float a_fX, float a_fY)
        {
            m_v2Position.X = a_fX;
            m_v2Position.Y = a_fY;
        }

        public void SetSize(Vector2 a_v2Size)
        {
            m_v2Size = a_v2Size;
        }

        public void SetSize(float a_fX, float a_fY)
        {
            m_v2Size.X = a_fX;
            m_v2Size.Y = a_fY;
        }

        public void SetParent(C2DObject a_Parent)
        {
            m_Parent = a_Parent;
        }

        public virtual void SetVisible(bool a_bVisible)
        {
            m_bVisible = a_bVisible;
            // The quad gets only this object's own flag here; the next UpdateObject replaces it
            // with that flag combined with every ancestor's.
            m_pRenderable.SetVisibility(a_bVisible);
        }

        public void SetPriority(int a_i32Priority)
        {
            m_i32RenderPriority = a_i32Priority;
            // The integer is cast to EGraphicPriority unchanged, so it must match one of that
            // enum's values.
            m_pRenderable.SetPriority((Graphic.EGraphicPriority)m_i32RenderPriority);
        }

        public void SetTexture(Texture2D a_Texture)
        {
            m_pRenderable.SetTexture(a_Texture);
        }

        public Vector2 GetPosition()
        {
            if (m_Parent != null)
            {
                // Example: a parent resolved at (100,50) and an own offset of (10,-5) give
                // (110,45); further ancestors are folded in through the recursive call.
                return m_Parent.GetPosition() + m_v2Position;
            }
            else
            {
                return m_v2Position;
            }
        }

        public Vector2 GetSize()
        {
            if (m_Parent != null)
            {
                Vector2 size;
                size = m_Parent.GetSize();
                // Example: a parent resolved size of (200,100) and an own factor of (0.5,0.25)
                // give (100,25); without a parent, the stored size is used as an absolute size.
                return new Vector2(size.X * m_v2Size.X, size.Y * m_v2Size.Y);
            }
            else
            {
                return m_v2Size;
            }
        }

        public Vector2 GetInf()
        {
            // Position is treated as the center: position (10,10) and size (4,2) give the corner
            // (8,9) here and (12,11) from GetSup.
            return GetPosition() - GetSize() * 0.5f;
        }

        public Vector2 GetSup()
        {
            return GetPosition() + GetSize() * 0.5f;
        }

        public C2DObject GetParent()
        {
            return m_Parent;
        }

        public bool IsVisible()
        {
            if (m_Parent != null)
                return m_Parent.IsVisible() && m_bVisible;
            else
                return m_bVisible;
        }

        public int GetPriority()
        {
            return m_i32RenderPriority;
        }
        public Texture2D GetTexture()
        {
            return m_pRenderable.GetTexture();
        }

        public Graphic.CRenderable2DQuad GetRenderable()
        {
            return m_pRenderable;
        }


        public void SetColor(Color a_Color)
        {
            m_pRenderable.SetColor(a_Color);
        }

        public void UpdateObject()
        {
            m_pRenderable.SetPosition(GetPosition());
            m_pRenderable.SetSize(GetSize());
            // Visibility is resolved together with position and size, so a hidden ancestor hides
            // this quad even after SetVisible(true) was called on it.
            m_pRenderable.SetVisibility(IsVisible());
        }

        public void Unload()
        {
            m_pRenderable.Unload();
        }
    }
}
