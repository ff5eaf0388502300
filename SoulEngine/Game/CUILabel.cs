/*
 * A UI object that owns one CText2D, registers it with the text manager when built, and forwards
 * text, alignment, font, depth and visibility to it. Update copies the object's position, size and
 * colour into the text, so changes to those reach the screen only after Update runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace SoulEngine.Game
{
    public class CUILabel : CUIObject
    {
        protected CText2D m_Text2D;

        public CUILabel()
        {
            m_Text2D = new CText2D();
            // Registered at once, so CText2DManager.Render draws it whenever it is visible.
            CText2DManager.GetInstance().RegisterText2D(m_Text2D);
        }

        public void SetAlign(CText2D.ETextAlign a_eAlign)
        {
            m_Text2D.SetAlign(a_eAlign);
        }

        public String GetText()
        {
            return m_Text2D.GetText();
        }

        public void SetText(String a_strText)
        {
            m_Text2D.SetText(a_strText);
        }

        public override void SetVisible(bool a_bVisible)
        {
            base.SetVisible(a_bVisible);
            // Both flags are set so that the manager's visibility test matches the object's.
            m_Text2D.SetVisible(a_bVisible);
        }

        public void SetFontIndex(int a_iFontIndex)
        {
            m_Text2D.SetFontIndex(a_iFontIndex);
        }

        public void SetTextDepth(float a_fDepth)
        {
            m_Text2D.SetDepth(a_fDepth);
        }

        public override void Update(float a_fdt)
        {
            // Position and size are passed in the object's own units, which Render treats as [-1,
            // 1] screen space.
            m_Text2D.SetPosition(GetPosition());
            m_Text2D.SetSize(GetSize());
            m_Text2D.SetColor(m_Color);
        }

        public override void Unload()
        {
            base.Unload();
            m_Text2D.Unload();
        }
    }
}
