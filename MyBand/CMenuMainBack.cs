using SoulEngine.Core;
using SoulEngine.Services;
using SoulEngine.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyBand
{
    /// <summary>
    /// Main-menu background with a sun that turns slowly behind a foreground layer.
    /// </summary>
    class CMenuMainBack : CMenuBackground
    {
        // MEMBERS //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Sun panel
        /// </summary>
        protected CUIPanel m_PanelSun;

        /// <summary>
        /// Front panel
        /// </summary>
        protected CUIPanel m_PanelFront;

        /// <summary>
        /// Rotation helper
        /// </summary>
        protected float m_fAngle;
        /////////////////////////////////////////////////////////////////////////// MEMBERS //


        /// <summary>
        /// Constructor
        /// </summary>
        public CMenuMainBack()
            : base("Texture/Menu/Fond", new Vector2(2, 2), Vector2.Zero, Color.White)
        {
            m_fAngle = 0f;
        }

        /// <summary>
        /// Load all data for this class.
        /// </summary>
        public override void LoadContent()
        {
            // Base class
            base.LoadContent();

            // Sun
            m_PanelSun = new CUIPanel("Texture/Menu/Main/menu_sun");
            // The sun and foreground use different layer depths, 0.89 and 0.88, so their draw
            // order stays fixed.
            m_PanelSun.SetLayerDepth(0.89f);
            m_PanelSun.SetSize(new Vector2(2, 2));
            m_PanelSun.SetPosition(Vector2.Zero);
            m_PanelSun.SetColor(Color.White);
            m_PanelSun.SetVisible(true);
            m_Panel.AddObject(m_PanelSun);

            // Front
            m_PanelFront = new CUIPanel("Texture/Menu/Main/menu_foreground");
            m_PanelFront.SetLayerDepth(0.88f);
            m_PanelFront.SetSize(new Vector2(2, 2));
            m_PanelFront.SetPosition(Vector2.Zero);
            m_PanelFront.SetColor(Color.White);
            m_PanelFront.SetVisible(true);
            m_Panel.AddObject(m_PanelFront);

            // Sets the sun's pivot to texel (512, 512) so it rotates around that point rather than
            // the top-left corner.
            Vector2 origin = new Vector2(512, 512);
            m_PanelSun.Get2DObject().GetRenderable().SetOrigin(origin);
            // Replaces the zero position set above; this position applies together with the new
            // origin.
            m_PanelSun.SetPosition(new Vector2(1, -1));
        }

        /// <summary>
        /// Unload all data for this class.
        /// </summary>
        public override void UnloadContent()
        {
            // Components
            m_Panel.Unload();
        }

        /// <summary>
        /// Called when the menu needs to be updated
        /// </summary>
        /// <param name="a_bOtherScreenHasFocus">Does another menu get input?</param>
        /// <param name="a_bCoveredByOtherScreen">Is this menu covered by another menu?</param>
        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // Base class
            base.Update(a_bOtherScreenHasFocus, false);

            float fDeltaTime = 0f;

            // Game time
            fDeltaTime = CGame.m_TimeManager.m_fDeltaTime;

            // Update sun angle
            m_fAngle += 0.1f * fDeltaTime;
            // The angle grows by 0.1 per unit of delta time and is never wrapped. For example, a
            // delta of 0.016 adds 0.0016 per update.
            m_PanelSun.Get2DObject().SetAngle(m_fAngle);

            // Update alpha of the attached panels
            float fAlpha = TransitionAlpha / 255.0f;
            // Scales the background's own alpha by the transition. With TransitionAlpha 128 and
            // m_Color.A 200, 128/255 × 200 = 100.4, which truncates to 100.
            byte bAlpha = (byte)(fAlpha * m_Color.A);

            Color color;

            // Only the alpha of each attached object is replaced, so the sun and foreground keep
            // their RGB and fade together.
            foreach (CUIObject uiobject in m_Panel.GetUIObjectsAttached())
            {
                color = uiobject.GetColor();
                color.A = bAlpha;
                uiobject.SetColor(color);
            }
        }
    }
}
