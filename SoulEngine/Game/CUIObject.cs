/*
 * Base for UI elements. It keeps position, size, color, visibility and an optional CUIObject
 * parent, and leaves Update and Unload empty for subclasses. With a parent, position and size are
 * measured in half-extents of the parent, so coordinates from -1 to 1 span the parent from edge to
 * edge around its center. Visibility reports only the element's own flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;
using SoulEngine.Graphic;


namespace SoulEngine.Game
{
    //Classe de base des objets UI (Panels,Texts,...)
    public class CUIObject : IUnloadable
    {


        //propriétés
        protected Vector2 m_v2Position = Vector2.Zero;
        protected Vector2 m_v2Size;
        protected Color m_Color = Color.White;
        /// <summary>
        /// Starts hidden; CUIPanel.Update skips all its work while this flag is false.
        /// </summary>
        protected bool m_bVisible = false;
        protected CUIObject m_Parent = null;


        public void SetPosition(Vector2 a_v2Pos)
        {
            m_v2Position = a_v2Pos;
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

        public virtual CUIObject GetParent()
        {
            return m_Parent;
        }

        public virtual void SetParent(CUIObject a_Parent)
        {
            m_Parent = a_Parent;
        }

        public virtual void SetVisible(bool a_bVisible)
        {
            m_bVisible = a_bVisible;
        }

        public void SetColor(Color a_Color)
        {
            m_Color = a_Color;
        }
        public void SetColor(float a_Red, float a_Green, float a_Blue, float a_Alpha)
        {
            // Channels are passed as floats in 0..1 to the XNA Color constructor.
            m_Color = new Color(a_Red, a_Green, a_Blue, a_Alpha);
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public Vector2 GetPosition()
        {
            if (m_Parent != null)
            {
                Vector2 pos = m_Parent.GetPosition();
                Vector2 size = m_Parent.GetSize();
                // Example: a parent at (400,300) with size (200,100) and a local position of
                // (1,-0.5) gives (500,275).
                pos.X += m_v2Position.X * size.X * .5f;
                pos.Y += m_v2Position.Y * size.Y * .5f;

                return pos;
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
                Vector2 parentsize = m_Parent.GetSize();
                // Example: a local size of (1,2) inside a parent of (200,100) gives (100,100), so
                // a factor of 2 fills the parent along that axis.
                return new Vector2(parentsize.X * (m_v2Size.X*.5f), parentsize.Y * (m_v2Size.Y*.5f));
            }
            else
            {
                return m_v2Size;
            }
        }

        public virtual bool IsVisible()
        {
            // The parent is not consulted here; CUIPanel.SetVisible instead pushes its own flag
            // down to its children.
            return m_bVisible;
        }

        public virtual void Update(float a_fdt)
        {
            
        }
        public virtual void Unload()
        {

        }

    }
}
