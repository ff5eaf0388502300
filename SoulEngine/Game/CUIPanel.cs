/*
 * A UI panel drawn as one C2DObject quad that also owns a list of child UI objects. When the panel
 * is visible, each Update first updates the children. It then copies the panel's resolved
 * position, size and color into the quad and calls UpdateObject to push them to the renderable.
 * Visibility changes and Unload cascade to every child. Adding a child makes this panel its
 * parent, so the child's layout resolves against the panel.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SoulEngine.Game
{
    public class CUIPanel : CUIObject
    {
        //représentation graphique du panel
        protected C2DObject m_Object2D;
        protected List<CUIObject> m_vObjects;

        public CUIPanel(String a_strTexture)
        {
            // The quad is built from the field values at this point: position zero from its
            // initializer and size still at its default of zero. It takes its real layout on the
            // first visible Update.
            m_Object2D = new C2DObject(m_v2Position, m_v2Size, a_strTexture);
            m_vObjects = new List<CUIObject>();
            //ne doit pas etre détruit par les stats des joueurs
            if (m_Object2D.GetRenderable() != null)
                m_Object2D.GetRenderable().SetLayerDepth(1.0f);

        }

        /// <summary>
        /// The cast selects the Texture2D constructor, since a bare null would fit both the String
        /// and the Texture2D overloads.
        /// </summary>
        public CUIPanel() :this((Texture2D)null)
        {

        }

        public CUIPanel(Texture2D a_Texture)
        {
            m_Object2D = new C2DObject(m_v2Position, m_v2Size, a_Texture);
            m_vObjects = new List<CUIObject>();
            //ne doit pas etre détruit par les stats des joueurs
            if (m_Object2D.GetRenderable() != null)
                m_Object2D.GetRenderable().SetLayerDepth(1.0f);

        }

        public override void Update(float a_fdt)
        {
            // While hidden, neither the children nor the quad are refreshed, so layout changes
            // made then appear only once the panel is visible and updated again.
            if (!m_bVisible)
                return;

            foreach (CUIObject Object in m_vObjects)
            {
                Object.Update(a_fdt);
            }
            // The quad has no parent of its own, so it receives the panel's already resolved
            // absolute position and size.
            m_Object2D.SetPosition(GetPosition());
            m_Object2D.SetSize(GetSize());
            m_Object2D.SetColor(m_Color);
            m_Object2D.UpdateObject();
        }

        public void AddObject(CUIObject a_Obj)
        {
            // The parent is set before insertion so the child's GetPosition and GetSize resolve
            // against this panel.
            a_Obj.SetParent(this);
            m_vObjects.Add(a_Obj);
        }

        public void RemoveObject(CUIObject a_Obj)
        {
            m_vObjects.Remove(a_Obj);
        }

        public void RemoveAllObjects()
        {
            while (m_vObjects.Count > 0)
            {
                m_vObjects.RemoveAt(0);
            }
        }

        public override void SetVisible(bool a_bVisible)
        {
            base.SetVisible(a_bVisible);
            foreach (CUIObject Object in m_vObjects)
            {
                // Children receive the panel's flag whatever they held before, so showing the
                // panel also shows each attached child.
                Object.SetVisible(a_bVisible);
            }
            m_Object2D.SetVisible(a_bVisible);
        }

        public void SetSafeRendered(bool a_bState)
        {
            m_Object2D.SetSafeRendered(a_bState);
        }

        /// <summary>
        /// Inclusive bounds test against the quad's stored center and size, which hold the values
        /// from the last visible Update. Example: a quad at (100,100) with size (50,20) accepts x
        /// from 75 to 125 and y from 90 to 110.
        /// </summary>
        public bool GetMousePosInside(float a_fX, float a_fY)
        {
            Vector2 temp;
            temp = m_Object2D.GetInf();
            if ((a_fX >= temp.X) && (a_fY >= temp.Y))
            {
                temp = m_Object2D.GetSup();
                if ((a_fX <= temp.X) && (a_fY <= temp.Y))
                    return true;
            }
            return false;
        }

        public C2DObject Get2DObject()
        {
            return m_Object2D;
        }

        public override void Unload()
        {
            base.Unload();
            m_Object2D.Unload();
            // Children are unloaded after the panel's own quad but are left in the list.
            foreach (CUIObject Object in m_vObjects)
            {
                Object.Unload();
            }
        }

        public List<CUIObject> GetUIObjectsAttached()
        {
            // Returns the live list, so changes made through it affect what Update, SetVisible and
            // Unload iterate.
            return m_vObjects;
        }

        public void SetLayerDepth(float a_fDepth)
        {
            m_Object2D.GetRenderable().SetLayerDepth(a_fDepth);
        }

        public void SetTexture(Texture2D a_Texture)
        {
            m_Object2D.SetTexture(a_Texture);
        }

        public void SetAngle(float a_fAngle)
        {
            m_Object2D.SetAngle(a_fAngle);
        }

        public float GetAngle()
        {
            return m_Object2D.GetAngle();
        }
    }
}
