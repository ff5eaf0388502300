/*
 * A screen that plays the "logo" video on a full panel and replaces itself with the main menu
 * screens. The frame is copied into the panel on every Update. When a pad validates or playback
 * stops, the player is stopped, this screen is removed, and the main backdrop and main menu are
 * added in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SoulEngine.Game;
using SoulEngine.Graphic;

namespace MyBand
{
    internal class CMenuLogo : CMenu
    {
        protected CUIPanel  m_Panel;

        protected Vector2   m_v2Size;
        protected Vector2   m_v2Pos;

        public CMenuLogo()
        {
            TransitionOnTime    = 0.5f;
            TransitionOffTime   = 0.5f;

            m_v2Size            = new Vector2( 2, 2 );
            m_v2Pos             = new Vector2( 0, 0 );
        }

        private VideoPlayer m_VideoPlayer = new VideoPlayer();
        
        public override void LoadContent()
        {
            base.LoadContent();
            
            // The panel starts without a texture, and Update supplies the current video frame each
            // tick.
            m_Panel = new CUIPanel( (Texture2D)null );
            m_Panel.SetLayerDepth( 0.9f );
            m_Panel.SetSize( m_v2Size );
            m_Panel.SetPosition( m_v2Pos );
            m_Panel.SetVisible( true );

            Video video = CGraphicManager.GetInstance().GetContentManager().Load<Video>( "logo" );
            m_VideoPlayer.Play( video );
        }
        
        public override void UnloadContent()
        {
            m_VideoPlayer.Stop();
            m_Panel.Unload();
        }

        public override void Update( bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen )
        {
            base.Update( a_bOtherScreenHasFocus, a_bCoveredByOtherScreen );

            Texture2D texture = m_VideoPlayer.GetTexture();
            m_Panel.Get2DObject().GetRenderable().SetTexture( texture );

            m_Panel.Update( CGame.m_TimeManager.m_fDeltaTime );

            // Either a Validate press on any pad or the end of the video ends the logo.
            if( CGame.m_ControllerManager.IsActionValidOnOnePad( EMenuAction.Validate ) || m_VideoPlayer.State == MediaState.Stopped )
            {
                m_VideoPlayer.Stop();
                MenuManager.RemoveMenu( this );
                // The backdrop is added before the menu that sits over it.
                MenuManager.AddMenu( new CMenuMainBack(), ControllingPlayer );
                MenuManager.AddMenu( new CMenuMain(), ControllingPlayer );
            }
        }
    }
}
