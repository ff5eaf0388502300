/*
 * Shows one stored recording as a menu row. The row has the recorder's instrument and spectrum
 * images, a number label, and three child buttons placed on its panel. Each Update, while a
 * recorder is set, swaps the play and mute icons to match playback and the mute flag. On the
 * selected row it reads left, right and validate to move between the buttons, and passes a
 * validate on to the chosen button. That button's Selected event lands in PlaySelected,
 * MuteSelected or DeleteSelected. Preview playback runs through a record manager private to the
 * row, which the row steps itself and stops when it loses selection. Until SetRecorder supplies a
 * recorder, the extra parts stay hidden.
 */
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
	/// <summary>
	/// A track row showing one stored recorder with instrument and level pictures, an index, and
	/// play, mute and delete buttons chosen with left and right.
	/// </summary>
	class CMenuEntryTracks : CMenuEntry
	{	
		/// <summary>
		/// Must match the number of cases in OnSelectEntry and the button order play, mute, delete.
		/// </summary>
		protected const int m_iEntryCount = 3;
		/// <summary>
		/// The recorder this row shows; null marks an empty row. SetRecorder sets it and
		/// DeleteSelected clears it.
		/// </summary>
		private CRecorder m_Recorder;
		
		/// <summary>
		/// Shows the instrument image that Update picks from the recorder's instrument type.
		/// </summary>
		private CUIPanel m_PanelInstru;
		/// <summary>
		/// Shows one of five spectrum images that match the recorder's spectrum value.
		/// </summary>
		private CUIPanel m_PanelSpectrum;
		/// <summary>
		/// Holds the row number set by SetIndex. It is black while the row is selected and white
		/// otherwise.
		/// </summary>
		private CUILabel m_LabelIndex;

		/// <summary>
		/// Child buttons drawn on the row's panel. Their Selected events are wired to this row's
		/// handlers in the constructor.
		/// </summary>
		private CMenuEntry m_EntryPlay;
		private CMenuEntry m_EntryMute;
		private CMenuEntry m_EntryDelete;
		
		/// <summary>
		/// The button cursor: 0 is play, 1 is mute, 2 is delete. HandleInput wraps it within 0 to
		/// 2, but the internal setter accepts any value.
		/// </summary>
		protected int m_iSelectedEntry = 0;
		public int SelectedEntry
		{
			get { return m_iSelectedEntry; }
			internal set {m_iSelectedEntry = value;}
		}

		/// <summary>
		/// Each row owns its own record manager holding only this row's recorder, for preview
		/// playback.
		/// </summary>
		private CRecordManager m_RecordManager = new CRecordManager();
		
		/*------------- FIELDS -------------------------------------*/
		protected Texture2D[] m_aTexture = new Texture2D[(int)ETracksTexture.Number];
		/*------------- INIT -------------------------------------*/
		public CMenuEntryTracks(string a_strText, CUIPanel a_Panel)
			:base( a_strText, a_Panel)
		{

		}
	
		/// <summary>
		/// Builds the full row. Every offset below is in the row panel's space, with x running from
		/// the index label at -0.89 to the delete button at 0.85.
		/// </summary>
		public CMenuEntryTracks(string a_strText, Vector2 a_v2LabelSize,
							CUIPanel a_Panel,
							string a_strTextureSelected, Color a_ColorSelected,
							string a_strTextureNotSelected, Color a_ColorNotSelected,
							Vector2 a_v2Pos, Vector2 a_v2PanelSize)	 :
		
							base(a_strText, a_v2LabelSize,
							a_Panel,
							a_strTextureSelected, a_ColorSelected,
							a_strTextureNotSelected, a_ColorNotSelected,
							a_v2Pos, a_v2PanelSize)
		{
			// Textures must be loaded before the buttons below are built from them.
			LoadTextures();
			// The row panel sits at layer depth 0.4, while its pictures and buttons use 0.3, so
			// the two are always on separate layers.
			m_Panel.SetLayerDepth(0.4f);
			
			// The instrument picture is a quarter of the row's width, near the left end.
			m_PanelInstru = new CUIPanel();
			m_PanelInstru.SetLayerDepth(0.3f);
			m_PanelInstru.SetSize(new Vector2(0.25f, 1.0f));
			m_PanelInstru.SetPosition(new Vector2(-0.6f, 0.0f));
			m_PanelInstru.SetVisible(true);
			m_Panel.AddObject(m_PanelInstru);
			
			// The spectrum picture is wider and taller than the row, centred just left of the
			// middle.
			m_PanelSpectrum = new CUIPanel();
			m_PanelSpectrum.SetLayerDepth(0.3f);
			m_PanelSpectrum.SetSize(new Vector2(0.8f, 1.4f));
			m_PanelSpectrum.SetPosition(new Vector2(-0.05f, 0.0f));
			m_PanelSpectrum.SetVisible(true);
			m_Panel.AddObject(m_PanelSpectrum);
			
			// Right-aligned, so numbers of any length end at the same edge next to the instrument
			// picture.
			m_LabelIndex = new CUILabel();
			m_LabelIndex.SetPosition(new Vector2(-0.89f, 0.0f));
			m_LabelIndex.SetSize(new Vector2(0.5f, 1.4f));
			m_LabelIndex.SetAlign(CText2D.ETextAlign.Right);
			m_Panel.AddObject(m_LabelIndex);

			// Each button gets its highlighted texture as the selected one and its plain texture
			// as the not-selected one.
			m_EntryPlay = new CMenuEntry("",
										 Vector2.Zero,
										 m_Panel,
										 m_aTexture[(int)ETracksTexture.PlayOver], Color.White,
										 m_aTexture[(int)ETracksTexture.Play], Color.White,
										 new Vector2(0.45f, 0.0f),
										 new Vector2(0.2f, 1.2f), 0.3f);

			m_EntryMute = new CMenuEntry("",
										 Vector2.Zero,
										 m_Panel,
										 m_aTexture[(int)ETracksTexture.MuteOffOver], Color.White,
										 m_aTexture[(int)ETracksTexture.MuteOff], Color.White,
										 new Vector2(0.65f, 0.0f),
										 new Vector2(0.2f, 1.2f), 0.3f);

			// The three buttons share one size and are spaced 0.2 apart: play at 0.45, mute at
			// 0.65, delete at 0.85.
			m_EntryDelete = new CMenuEntry("",
											Vector2.Zero,
											m_Panel,
											m_aTexture[(int)ETracksTexture.DeleteOver], Color.White,
											m_aTexture[(int)ETracksTexture.Delete], Color.White,
											new Vector2(0.85f, 0.0f),
											new Vector2(0.2f, 1.2f), 0.3f);

			// Validating a button raises its Selected event, which calls one of the handlers at
			// the end of this class.
			m_EntryPlay.Selected += PlaySelected;
			m_EntryMute.Selected += MuteSelected;
			m_EntryDelete.Selected += DeleteSelected;

			m_EntryPlay.SetPanelScale(true);
			m_EntryMute.SetPanelScale(true);
			m_EntryDelete.SetPanelScale(true);

		}

		public override void Update(CMenu a_Menu,
									bool a_bIsEventSelected)
		{
			// The base entry updates first, and then the row's own parts.
			base.Update(a_Menu, a_bIsEventSelected);
			
			// A row with no recorder hides everything except its base panel.
			if(m_Recorder == null)
			{
				m_PanelInstru.SetVisible(false);
				m_PanelSpectrum.SetVisible(false);
				
				m_EntryPlay.Hide();
				m_EntryMute.Hide();
				m_EntryDelete.Hide();
				
				m_LabelIndex.SetVisible(false);
			}
			else
			{
				m_PanelInstru.SetVisible(true);
				m_PanelSpectrum.SetVisible(true);
				// An instrument type with no case below leaves the previous texture on the panel.
				switch(m_Recorder.GetInstrumentType())
				{
					case EInstrument.Drum: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument1]); break;
					case EInstrument.Biniou: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument2]); break;
					case EInstrument.Tabla: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument3]); break;
					case EInstrument.Zither: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument4]); break;
					case EInstrument.Guitar: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument5]); break;
					case EInstrument.Harp: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument6]); break;
					case EInstrument.Bass: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument7]); break;
					case EInstrument.Shehnai: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument8]); break;
					case EInstrument.Violin: m_PanelInstru.SetTexture(m_aTexture[(int)ETracksTexture.Instrument9]); break;
				}
				// A spectrum value outside One to Five likewise keeps the previous texture.
				switch(m_Recorder.GetSpectrum())
				{
					case ESpectrum.One: m_PanelSpectrum.SetTexture(m_aTexture[(int)ETracksTexture.Spectrum1]); break;
					case ESpectrum.Two: m_PanelSpectrum.SetTexture(m_aTexture[(int)ETracksTexture.Spectrum2]); break;
					case ESpectrum.Three: m_PanelSpectrum.SetTexture(m_aTexture[(int)ETracksTexture.Spectrum3]); break;
					case ESpectrum.Four: m_PanelSpectrum.SetTexture(m_aTexture[(int)ETracksTexture.Spectrum4]); break;
					case ESpectrum.Five: m_PanelSpectrum.SetTexture(m_aTexture[(int)ETracksTexture.Spectrum5]); break;
				}
				
				// SetTextures takes the plain texture first and the highlighted one second.
				if(m_Recorder.Mute)
				{
					m_EntryMute.SetTextures(m_aTexture[(int)ETracksTexture.MuteOn], m_aTexture[(int)ETracksTexture.MuteOnOver]);
				}
				else
				{
					m_EntryMute.SetTextures(m_aTexture[(int)ETracksTexture.MuteOff], m_aTexture[(int)ETracksTexture.MuteOffOver]);
				}
				
				// While the preview plays, the play button shows the stop icon, so one button both
				// starts and stops.
				if(m_RecordManager.GetState() == ERecordManagerState.Playing)
				{
					m_EntryPlay.SetTextures(m_aTexture[(int)ETracksTexture.Stop], m_aTexture[(int)ETracksTexture.StopOver]);
				}
				else
				{
					m_EntryPlay.SetTextures(m_aTexture[(int)ETracksTexture.Play], m_aTexture[(int)ETracksTexture.PlayOver]);
				}
				
				// Shown every frame while a recorder is set, which undoes the hiding from an
				// earlier empty frame.
				m_EntryPlay.Show();
				m_EntryMute.Show();
				m_EntryDelete.Show();
				
				m_LabelIndex.SetVisible(true);
				
				// Input is read only on the selected row; leaving the row stops its preview.
				if(a_bIsEventSelected)
				{
					// May run the delete handler, which sets m_Recorder to null partway through
					// this branch.
					HandleInput(a_Menu);
					m_LabelIndex.SetColor(Color.Black);
				}
				else
				{
					m_LabelIndex.SetColor(Color.White);
					m_RecordManager.Stop();
				}
				
				// A button shows as selected only when this row is selected and the cursor is on
				// that button.
				m_EntryPlay.Update(a_Menu, m_iSelectedEntry == 0 ? a_bIsEventSelected : false);
				m_EntryMute.Update(a_Menu, m_iSelectedEntry == 1 ? a_bIsEventSelected : false);
				m_EntryDelete.Update(a_Menu, m_iSelectedEntry == 2 ? a_bIsEventSelected : false);
			}
			
			// The null check is needed because DeleteSelected, reached through HandleInput above,
			// may have just cleared the recorder. Only a playing preview is stepped, and it uses
			// the game's frame delta.
			if(m_Recorder != null && m_RecordManager.GetState() == ERecordManagerState.Playing)
			{
				m_RecordManager.Update(CGame.m_TimeManager.m_fDeltaTime);
				CYellowPages.GetServiceAudio().Update(CGame.m_TimeManager);
			}
		}
		
		public override void Draw(CMenu a_Menu,
								bool a_bIsEventSelected)
		{
			// The buttons are drawn with the row's selection flag; each button's own highlight was
			// already decided in Update.
			base.Draw(a_Menu, a_bIsEventSelected);
			
			m_EntryPlay.Draw(a_Menu, a_bIsEventSelected);
			m_EntryMute.Draw(a_Menu, a_bIsEventSelected);
			m_EntryDelete.Draw(a_Menu, a_bIsEventSelected);
		}
		
		/// <summary>
		/// Reassigning the same recorder does nothing, so playback is not reset; a new one replaces
		/// the record manager's list with just that recorder.
		/// </summary>
		public void SetRecorder(CRecorder a_Recorder)
		{
			if(m_Recorder != a_Recorder)
			{
				m_Recorder = a_Recorder;
				// Clearing first means the row's manager never holds more than one recorder. A
				// null argument leaves it empty.
				m_RecordManager.GetListRecorderStored().Clear();
				if(m_Recorder != null)
				{
					// Stops any preview of the previous recorder before the new one is added.
					m_RecordManager.Stop();
					m_RecordManager.AddRecorderStored(m_Recorder);
				}				
			}
		}
		
		public void SetIndex(int a_iIndex)
		{
			// Shows the number exactly as given, so the caller decides whether rows count from 0
			// or 1.
			m_LabelIndex.SetText(a_iIndex.ToString());
		}
		
		private void LoadTextures()
		{
			// Every texture goes through the graphic manager's content manager. XNA's
			// ContentManager caches by path, so later rows reuse the same texture objects.
			m_aTexture[(int)ETracksTexture.Instrument1] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0001");
			m_aTexture[(int)ETracksTexture.Instrument2] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0002");
			m_aTexture[(int)ETracksTexture.Instrument3] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0003");
			m_aTexture[(int)ETracksTexture.Instrument4] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0004");
			m_aTexture[(int)ETracksTexture.Instrument5] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0005");
			m_aTexture[(int)ETracksTexture.Instrument6] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0006");
			m_aTexture[(int)ETracksTexture.Instrument7] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0007");
			m_aTexture[(int)ETracksTexture.Instrument8] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0008");
			m_aTexture[(int)ETracksTexture.Instrument9] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_instrument0009");
			
			m_aTexture[(int)ETracksTexture.Spectrum1] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/traacks_spectrum_01");
			m_aTexture[(int)ETracksTexture.Spectrum2] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/traacks_spectrum_02");
			m_aTexture[(int)ETracksTexture.Spectrum3] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/traacks_spectrum_03");
			m_aTexture[(int)ETracksTexture.Spectrum4] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/traacks_spectrum_04");
			m_aTexture[(int)ETracksTexture.Spectrum5] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/traacks_spectrum_05");
			
			m_aTexture[(int)ETracksTexture.Play] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_play");
			m_aTexture[(int)ETracksTexture.PlayOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_play_over");
			
			m_aTexture[(int)ETracksTexture.Stop] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_stop");
			m_aTexture[(int)ETracksTexture.StopOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_stop_over");
			
			m_aTexture[(int)ETracksTexture.MuteOff] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_mute_off");
			m_aTexture[(int)ETracksTexture.MuteOffOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_mute_off_over");
			
			m_aTexture[(int)ETracksTexture.MuteOn] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_mute_on");
			m_aTexture[(int)ETracksTexture.MuteOnOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_mute_on_over");
			
			m_aTexture[(int)ETracksTexture.Delete] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_suppr");
			m_aTexture[(int)ETracksTexture.DeleteOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_suppr_over");
		}

		public void HandleInput(CMenu a_Menu)
		{
			CControllerManager ControllerMgr = CGame.m_ControllerManager;
			// Polls all four controllers; the first one that validates acts and ends the loop, so
			// one press cannot trigger twice in a frame.
			for(int i = 0 ; i < 4; ++i)
			{
				// Left and right are checked for each controller in turn, and no break follows a
				// move.
				if(ControllerMgr.IsActionValid(EMenuAction.Left, i))
				{
					// Left and right wrap around the three buttons, e.g. left from 0 goes to 2.
					m_iSelectedEntry--;
					if (m_iSelectedEntry < 0)
						m_iSelectedEntry = m_iEntryCount - 1;


					// Every cursor move plays the change sound.
					a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
				}
				else if(ControllerMgr.IsActionValid(EMenuAction.Right, i))
				{
					m_iSelectedEntry++;
					if (m_iSelectedEntry >= m_iEntryCount)
						m_iSelectedEntry = 0;


					a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
				}


				if(ControllerMgr.IsActionValid(EMenuAction.Validate, i))
				{
					a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT );
			
					// The loop index is cast to PlayerIndex, so controller 0 becomes
					// PlayerIndex.One.
					OnSelectEntry(m_iSelectedEntry, (PlayerIndex)i);
					break;
				}
			}
		}
		
		/// <summary>
		/// Index values outside 0 to 2 are ignored.
		/// </summary>
		protected virtual void OnSelectEntry(int a_iEntryIndex, PlayerIndex a_ePlayerIndex)
		{

			switch(a_iEntryIndex)
			{
				case 0:
				m_EntryPlay.OnSelectEntry(a_ePlayerIndex);
				break;
				
				case 1:
				m_EntryMute.OnSelectEntry(a_ePlayerIndex);
				break;
				
				case 2:
				m_EntryDelete.OnSelectEntry(a_ePlayerIndex);
				break;
			}
		}


		
		private void PlaySelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
		{
			// Toggles playback: it stops if playing, and otherwise plays the row's manager, which
			// holds only this row's recorder.
			if(m_RecordManager.GetState () == ERecordManagerState.Playing)
			{
				m_RecordManager.Stop();
			}
			else
			{
				m_RecordManager.Play();
			}
		}
		
		private void MuteSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
		{
			// Flips the recorder's own Mute flag, which Update reads back to choose the mute icon,
			// and then stops the recorder.
			m_Recorder.Mute = !m_Recorder.Mute;
			m_Recorder.Stop();
		}
		
		private void DeleteSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
		{
			// Removes the recorder from the game's shared manager, not this row's local one; the
			// row then hides on its next Update.
			CGame.m_RecordManager.RemoveRecorderStored(m_Recorder);
			// The row's local manager keeps listing the recorder until SetRecorder is called with
			// a different one.
			m_Recorder = null;
		}
	}
}
