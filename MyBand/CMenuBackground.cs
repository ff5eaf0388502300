/*
 * A menu screen that shows one textured panel as a backdrop and fades it with the menu transition.
 * Every constructor chains into the four-argument one, which defaults to size (2, 2), position
 * zero and white. LoadContent builds the panel from the stored fields, so it must run before
 * Update or UnloadContent, which both use m_Panel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Game;
using SoulEngine.Graphic;

namespace MyBand
{
    internal class CMenuBackground : CMenu
    {
        protected CUIPanel      m_Panel;
        protected string        m_strTextureName;

        protected Vector2       m_v2Size;
        protected Vector2       m_v2Pos;

        protected Color         m_Color;

        public CMenuBackground( string a_strTextureName )
            : this( a_strTextureName, new Vector2( 2, 2 ), Vector2.Zero, Color.White )
        { }

        public CMenuBackground( string a_strTextureName, float a_fDepth, bool a_bNoTransition )
            : this( a_strTextureName, a_fDepth )
        {
            // The chained constructor has already set both times to 0.5, so they are overwritten
            // here to skip the fade.
            if( a_bNoTransition )
            {
                TransitionOffTime = 0.0f;
                TransitionOnTime = 0.0f;
            }
        }

        public CMenuBackground( string a_strTextureName, float a_fDepth )
            : this( a_strTextureName, new Vector2( 2, 2 ), Vector2.Zero, Color.White )
        {
            // Runs after the chained constructor, so it replaces the 0.9 set by the field
            // initializer.
            m_fDepth = a_fDepth;
        }

        public CMenuBackground( string a_strTextureName, Vector2 a_v2Size )
            : this( a_strTextureName, a_v2Size, Vector2.Zero, Color.White )
        { }

        public CMenuBackground( string a_strTextureName, Vector2 a_v2Size, Color a_Color )
            : this( a_strTextureName, a_v2Size, Vector2.Zero, a_Color )
        { }

        protected float m_fDepth = 0.9f;
        public CMenuBackground( string a_strTextureName, Vector2 a_v2Size, Vector2 a_v2Pos, Color a_Color )
        {
            TransitionOnTime    = 0.5f;
            TransitionOffTime   = 0.5f;

            m_strTextureName    = a_strTextureName;
            m_v2Size            = a_v2Size;
            m_v2Pos             = a_v2Pos;
            m_Color             = a_Color;
        }

        public override void LoadContent()
        {
            m_Panel = new CUIPanel( m_strTextureName );
            m_Panel.SetLayerDepth( m_fDepth );
            m_Panel.SetSize( m_v2Size );
            m_Panel.SetPosition( m_v2Pos );
            m_Panel.SetColor( m_Color );
            m_Panel.SetVisible( true );
        }

        public override void UnloadContent()
        {
            m_Panel.Unload();
        }

        public override void Update( bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen )
        {
            // Passes false for covered whatever the caller says, so the base logic never treats
            // this backdrop as covered by another screen.
            base.Update( a_bOtherScreenHasFocus, false );

            // Gestion du la transition
            float fTransAlpha = TransitionAlpha / 255.0f;
            // The fade scales the stored alpha. For example, TransitionAlpha 128 with m_Color.A
            // 255 gives 128 / 255 × 255 = 128, and the panel gets (128, 128, 128, 128). All four
            // channels take this value, so the RGB of m_Color is not used here.
            byte alpha      = (byte)( fTransAlpha * m_Color.A );
            m_Panel.SetColor( new Color( alpha, alpha, alpha, alpha ) );

            m_Panel.Update( CGame.m_TimeManager.m_fDeltaTime );
        }
    }
}
