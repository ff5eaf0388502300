/*
 * Shows one selectable menu item as a text label, optionally over a background panel whose texture
 * switches between a selected and an unselected image. Every constructor adds the label to the
 * caller's panel; the longer ones also build their own background panel, place it at the same
 * position as the label and add it as well. Each frame the owner calls Update, which moves a
 * selection fade toward 1 or 0 and swaps the panel texture. It then calls Draw, which tints the
 * label, applies the menu's transition alpha and scales the label, and the panel if enabled, by a
 * pulse weighted by that fade.
 */
using System;
using SoulEngine.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Graphic;
using SoulEngine.Tools; 
using SoulEngine.Services;

namespace MyBand
{
	class CMenuEntry
	{
		protected CUILabel m_Label;
		protected CUIPanel m_Panel;
		
		protected Texture2D m_TextureSelected;
		protected Texture2D m_TextureNotSelected;
		
		protected float m_fSelectionFade;
		
		/// <summary>
		/// These are the base sizes the pulse multiplies. Draw overwrites the live sizes every
		/// frame, so a change made only through Size is replaced on the next Draw.
		/// </summary>
		protected Vector2 m_v2SizeInitial;
		protected Vector2 m_v2SizeInitialPanel;
		protected bool m_bScalePanel;
		
		protected float m_fScaleTimer = 0.0f;

        /*------------- ACCESSEURS -------------------------------------*/
        public string Text
        {
			get { return m_Label.GetText(); }
			set { m_Label.SetText(value); }
        }
        
        public Vector2 SizeInitial
        {
			get { return m_v2SizeInitial; }
			// Setting it also resizes the label at once, so the new base size shows before the
			// next Draw.
			set { m_v2SizeInitial = value; Size = value; }
        }

        public Vector2 Size
        {
            get { return m_Label.GetSize(); }
            set { m_Label.SetSize(value); }
        }

        public Vector2 Position
        {
            get { return m_Label.GetPosition(); }
            set { m_Label.SetPosition(value); }
        }

        /*------------- EVENTS -------------------------------------*/
        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<CPlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex a_ePlayerIndex)
        {
            // Raised only when a handler is attached; the player index is passed on in the event
            // args.
            if (Selected != null)
                Selected(this, new CPlayerIndexEventArgs(a_ePlayerIndex));
        }
		
		/*------------- FIELDS -------------------------------------*/
		/// <summary>
		/// Texture names of a menu button, not selected and selected.
		/// </summary>
		public const string MENU_BUTTON = "Texture/Menu/bt_pause";
		public const string MENU_BUTTON_HOVER = "Texture/Menu/bt_pause_hover";

		protected Color m_ColorSelected = Color.Yellow;
		protected Color m_ColorNotSelected = Color.White;


		/*------------- INIT -------------------------------------*/
		public CMenuEntry(string a_strText, CUIPanel a_Panel)
		{
			// Default label size used until a longer constructor overrides it through SizeInitial.
			m_v2SizeInitial = new Vector2(0.1f, 0.1f);
			m_Label = new CUILabel();
			m_Label.SetText(a_strText);
			m_Label.SetSize(m_v2SizeInitial);
			m_Label.SetPosition(new Vector2(0.0f, 0.0f));	
			m_Label.SetVisible(true);
			a_Panel.AddObject(m_Label);
		}
	
		public CMenuEntry(string a_strText, Vector2 a_v2LabelSize,
							CUIPanel a_Panel,
							Texture2D a_TextureSelected, Color a_ColorSelected,
							Texture2D a_TextureNotSelected, Color a_ColorNotSelected,
							Vector2 a_v2Pos, Vector2 a_v2PanelSize, float a_fLayerDepth)
			: this(a_strText, a_Panel)
		{
			m_ColorNotSelected = a_ColorNotSelected;
			m_ColorSelected = a_ColorSelected;
			
			m_TextureNotSelected = a_TextureNotSelected;
			m_TextureSelected = a_TextureSelected;
			
			// When called from the string-texture constructor both textures are still null here;
			// that constructor sets the real texture after loading it.
			m_Panel = new CUIPanel(m_TextureNotSelected);
			m_Panel.SetLayerDepth(a_fLayerDepth);
			m_Panel.SetSize(a_v2PanelSize);
			m_Panel.SetPosition(a_v2Pos);
			m_Panel.SetVisible(true);
			
			m_v2SizeInitialPanel = a_v2PanelSize;
			
			// The label and the panel share a_v2Pos, so the label sits at the panel's position.
			SizeInitial = a_v2LabelSize;
			Position = a_v2Pos;
			
			a_Panel.AddObject(m_Panel);
		}
		
		public CMenuEntry(string a_strText, Vector2 a_v2LabelSize,
							CUIPanel a_Panel,
							string a_strTextureSelected, Color a_ColorSelected,
							string a_strTextureNotSelected, Color a_ColorNotSelected,
							Vector2 a_v2Pos, Vector2 a_v2PanelSize, float a_fLayerDepth)	 :
			this(a_strText, a_v2LabelSize,
				a_Panel,
				(Texture2D)null, a_ColorSelected,
				(Texture2D)null, a_ColorNotSelected,
				a_v2Pos, a_v2PanelSize, a_fLayerDepth)
		{
			// Textures are loaded by asset name through the shared content manager after the
			// chained constructor has already built the panel, which is why the panel texture is
			// set again below.
			m_TextureNotSelected = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(a_strTextureNotSelected);
			m_TextureSelected = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(a_strTextureSelected);
			
			m_Panel.SetTexture(m_TextureNotSelected);
			
			m_Label.SetColor(a_ColorNotSelected);
		}
		
		public CMenuEntry(string a_strText, Vector2 a_v2LabelSize,
							CUIPanel a_Panel,
							string a_strTextureSelected, Color a_ColorSelected,
							string a_strTextureNotSelected, Color a_ColorNotSelected,
							Vector2 a_v2Pos, Vector2 a_v2PanelSize)	:
		
							this(a_strText, a_v2LabelSize,
							a_Panel,
							a_strTextureSelected, a_ColorSelected,
							a_strTextureNotSelected, a_ColorNotSelected,
							a_v2Pos, a_v2PanelSize, 0.6f)
		{
		}

		/// <summary>
		/// This only stores the textures; the panel picks them up on the next Update.
		/// </summary>
		public void SetTextures(Texture2D a_TextureNotSelected, Texture2D a_TextureSelected)
		{
			m_TextureNotSelected = a_TextureNotSelected;
			m_TextureSelected = a_TextureSelected;
		}

		public void SetPanelScale(bool a_bVal)
		{
			m_bScalePanel = a_bVal;
		}

		public virtual void Update(CMenu a_Menu,
									bool a_bIsEventSelected)
		{
			// The fade moves four times faster than real time and is clamped to [0, 1]: an
			// unselected entry reaches full fade after 0.25 s of selection.
			float fDt = CGame.m_TimeManager.m_fDeltaTime * 4;
			if(a_bIsEventSelected)
			{
				if(m_Panel != null)
				{
					m_Panel.SetTexture(m_TextureSelected);
				}
				m_fSelectionFade = Math.Min(m_fSelectionFade + fDt, 1.0f);
			}
			else
			{
				if(m_Panel != null)
				{
					m_Panel.SetTexture(m_TextureNotSelected);
				}
				m_fSelectionFade = Math.Max(m_fSelectionFade - fDt, 0.0f);
			}
			
			if(m_Panel != null)
			{
				// The panel is advanced with the unscaled delta, not the fade speed.
				m_Panel.Update(CGame.m_TimeManager.m_fDeltaTime);
			}
		}
		
		public virtual void Draw(CMenu a_Menu,
								Vector2 a_v2Position, bool a_bIsEventSelected)
		{
			// The new position is applied after the colour and size pass.
			Draw(a_Menu, a_bIsEventSelected);
			
			m_Label.SetPosition(a_v2Position);
		}
		
		public virtual void Draw(CMenu a_Menu,
								bool a_bIsEventSelected)
		{
			// The colour follows the argument rather than the fade, so it switches at once while
			// the scale eases in.
			Color col = a_bIsEventSelected ? m_ColorSelected : m_ColorNotSelected;

			m_fScaleTimer += CGame.m_TimeManager.m_fDeltaTime;
			
			if(m_fSelectionFade == 0.0f)
			{
				m_fSelectionFade = 0.0f;
			}
			
			// Example: with a fade of 1 the pulse term runs from 0 to 2, so val spans 1.0 to 1.1
			// and a 0.1 label grows to at most 0.11, repeating about every 1.05 s. With a fade of
			// 0, val stays at 1.
			float fBt = (float)Math.Sin(m_fScaleTimer * 6) + 1;
			float val = 1 + (fBt) * 0.05f * m_fSelectionFade;
			
			// The alpha comes from the menu's transition, so entries fade in and out with their
			// menu.
			col = new Color(col.R, col.G, col.B, a_Menu.TransitionAlpha);
				
			m_Label.SetColor(col);
			m_Label.SetSize(m_v2SizeInitial * (val));
			
			if(m_bScalePanel)
			{
				// Panel scaling is turned on through SetPanelScale and uses the panel's own base
				// size.
				m_Panel.SetSize(m_v2SizeInitialPanel * val);
			}
		}
		
		public virtual float GetHeight()
		{
			// Returns the base height rather than the pulsed one, so layout spacing stays fixed
			// while the entry pulses.
			return m_v2SizeInitial.Y;
		}
		
		public void Hide()
		{
			// Acts only on the entry's own panel, which only the longer constructors create; the
			// label keeps its visibility.
			m_Panel.SetVisible(false);
		}
		
		public void Show()
		{
			m_Panel.SetVisible(true);
		}
	}     
}
