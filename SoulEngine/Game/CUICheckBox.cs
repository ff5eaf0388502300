/*
 * Holds checkbox data: three integer texture ids set together, an integer state read through
 * GetState, and a 2D object that Unload releases after the base and SetVisible shows or hides.
 */
using SoulEngine.Graphic;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;

namespace SoulEngine.Game
{
    public class CUICheckBox : CUIObject
    {
        protected int m_i32TextureNormal;
        protected int m_i32TextureOver;
        protected int m_i32TexturePressed;

        protected C2DObject m_Object2D;
        protected CText2D m_Text2D;

        /// <summary>
        /// Kept as an int; the private enum names off, over and on.
        /// </summary>
        protected int m_i32State;

        private enum ECheckBox_STATE
        {
            CHECKBOX_STATE_OFF,
            CHECKBOX_STATE_OVER,
            CHECKBOX_STATE_ON
        }

        public override void Unload()
        {
            base.Unload();

            m_Object2D.Unload();
        }

        /// <summary>
        /// Stores the three ids as given, with no check or lookup.
        /// </summary>
        public void SetTexture(int a_i32TextureNormal, int a_i32TextureOver, int a_i32TexturePressed){
            m_i32TextureNormal = a_i32TextureNormal;
            m_i32TextureOver = a_i32TextureOver;
            m_i32TexturePressed = a_i32TexturePressed;
        }

        public void SetText(string a_strText){
        }

        public override void SetVisible(bool a_bVisible)
        {
            m_Object2D.SetVisible(a_bVisible);
        }
        public int GetState(){ return m_i32State; }

        public override void Update(float a_fdt)
        {
        }
    }
}
