/*
 * Holds the data describing one piece of 2D text: the string, alignment, color, font index, angle,
 * depth and size factor. Position and size resolve against an optional C2DObject parent in the
 * same way C2DObject does. The offset is added to the parent's position and the size is multiplied
 * by the parent's size, while visibility is ANDed with the parent's. Setters only store values.
 * Unload removes the instance from the CText2DManager singleton's registration.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;

namespace SoulEngine.Game
{
    public class CText2D : IUnloadable
    {
        public enum ETextAlign
        {
            Left,
            Center,
            Right
        };
        //propriétés
        protected bool m_bVisible;
        protected Vector2 m_v2Position;
        protected C2DObject m_Parent;
        protected String m_strText;
        protected bool m_bKeepRatio = true;
        protected Vector2 m_v2Size = Vector2.One;
        /// <summary>
        /// Kept apart from m_v2Size; it is only stored here and read back, and is filled in through
        /// SetRealTextSize.
        /// </summary>
        protected Vector2 m_v2RealTextSize = Vector2.Zero;
        protected ETextAlign m_eAlign = ETextAlign.Center;
        /// <summary>
        /// As a struct, Color starts with every channel at zero until one of the SetColor overloads
        /// runs.
        /// </summary>
        protected Color m_Color;
        protected int m_iFontIndex;
        protected float m_fAngle;
        /// <summary>
        /// Depth starts at 0.1 and is only stored and returned here.
        /// </summary>
        protected float m_fDepth = 0.1f;

        public Vector2 GetPosition()
        {
            if (m_Parent != null)
            {
                // Example: a parent at (100,50) and an offset of (0,20) place the text at
                // (100,70).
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
                // Example: a parent size of (200,100) and an own factor of (1,0.5) give (200,50).
                return new Vector2(size.X * m_v2Size.X, size.Y * m_v2Size.Y);
            }
            else
            {
                return m_v2Size;
            }
        }
        public Vector2 GetRealTextSize()
        {
            return m_v2RealTextSize;
        }
        public C2DObject GetParent()
        {
            return m_Parent;
        }
        public ETextAlign GetAlign()
        {
            return m_eAlign;
        }
        public String GetText()
        {
            return m_strText;
        }
        public Color GetColor()
        {
            return m_Color;
        }
        public int GetFontIndex()
        {
            return m_iFontIndex;
        }
        public bool IsVisible()
        {
            // An own flag of true still reports false while the parent reports false.
            if (m_Parent != null)
                return m_Parent.IsVisible() && m_bVisible;
            else
                return m_bVisible;
        }
        public void SetPosition(Vector2 a_v2Pos)
        {
            m_v2Position = a_v2Pos;
        }
        public void SetSize(Vector2 a_v2Size)
        {
            m_v2Size = a_v2Size;
        }
        public void SetRealTextSize(Vector2 a_v2Size)
        {
            m_v2RealTextSize = a_v2Size;
        }

        public void SetParent(C2DObject a_Parent)
        {
            m_Parent = a_Parent;
        }
        public void SetText(String a_strText)
        {
            m_strText = a_strText;
        }
        public void SetAlign(ETextAlign a_eAlign)
        {
            m_eAlign = a_eAlign;
        }
        public void SetVisible(bool a_bVisible)
        {
            m_bVisible = a_bVisible;
        }
        public void SetKeepRatio(bool a_bKeepRatio)
        {
            // Only stored and read back by GetKeepRatio; nothing here applies it to the size.
            m_bKeepRatio = a_bKeepRatio;
        }

        public bool GetKeepRatio()
        {
            return m_bKeepRatio;
        }

        public void SetColor(Color a_Color)
        {
            m_Color = a_Color;
        }

        public void SetColor(float a_fRed, float a_fGreen, float a_fBlue, float a_fAlpha)
        {
            // Each channel is scaled from 0..1 to a byte and truncated, so 1.0 gives 255 and 0.5
            // gives 127; inputs are expected within 0..1.
            m_Color.R = (byte)(255.0f * a_fRed);
            m_Color.G = (byte)(255.0f * a_fGreen);
            m_Color.B = (byte)(255.0f * a_fBlue);
            m_Color.A = (byte)(255.0f * a_fAlpha);
        }

        public void SetFontIndex(int a_iFont)
        {
            m_iFontIndex = a_iFont;
        }

        public void SetAngle(float a_fAngle)
        {
            m_fAngle = a_fAngle;
        }

        public float GetAngle()
        {
            return m_fAngle;
        }

        public void SetDepth(float a_fDepth)
        {
            m_fDepth = a_fDepth;
        }

        public float GetDepth()
        {
            return m_fDepth;
        }
        
        public void Unload()
        {
            // The fields are left as they are; only the manager's registration is removed.
            CText2DManager.GetInstance().UnregisterText2D(this);
        }
    }
}
