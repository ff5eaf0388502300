/*
 * A menu row for one saved song, showing a shortened name label with Load and Delete buttons
 * beside it. When no file name is set, the label and buttons are hidden and input is ignored.
 * While the row is the menu's selected event, Left and Right from any of the four players cycle
 * between the two buttons, and Validate fires the chosen button's Selected event. Load asks the
 * save manager for the song and then notifies the file manager. Delete opens a Guide Yes/No box
 * and, on Yes, deletes the song and asks the file manager to refresh its list.
 */
using System;
using System.Linq;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Tools;
using SoulEngine.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MyBand
{
	class CMenuEntryFile : CMenuEntry
	{
        /// <summary>
        /// The count of buttons, used as the wrap bound for the selection: index 0 is Load and
        /// index 1 is Delete.
        /// </summary>
        protected const int m_iEntryCount = 2;

        CMenuFileManager m_FileManager;

        CMenuEntry m_EntryLoad;
        CMenuEntry m_EntryDelete;

        /// <summary>
        /// Filled by LoadTextures, which must finish before the buttons are built from it.
        /// </summary>
        protected Texture2D[] m_aTexture = new Texture2D[(int)EFileTexture.Number];

        /// <summary>
        /// HandleInput keeps this value within 0 to 1 by wrapping, but the internal setter can
        /// store any value. An out-of-range value leaves both buttons unfocused and makes Validate
        /// do nothing.
        /// </summary>
        protected int m_iSelectedEntry;
        public int SelectedEntry
        {
            get { return m_iSelectedEntry; }
            internal set { m_iSelectedEntry = value; }
        }

        /// <summary>
        /// A null value marks the row as empty, which hides it in Update. Both the load and delete
        /// handlers read this field when they fire.
        /// </summary>
        string m_strFileName;

        public CMenuEntryFile(CMenuFileManager a_FileManager, string a_strText,
            Vector2 a_v2LabelSize, CUIPanel a_Panel, string a_strTextureSelected, Color a_ColorSelected, string a_strTextureNotSelected, Color a_ColorNotSelected,
            Vector2 a_v2Pos, Vector2 a_v2PanelSize)
            : base(a_strText, a_v2LabelSize, a_Panel, a_strTextureSelected, a_ColorSelected, a_strTextureNotSelected, a_ColorNotSelected, a_v2Pos, a_v2PanelSize)
        {
            m_FileManager = a_FileManager;

            // LoadTextures has to run here, before the two CMenuEntry constructors below, because
            // they read their textures from m_aTexture; called later, they would get null
            // textures.
            LoadTextures();
            m_Panel.SetLayerDepth(0.4f);

            Vector2 v2Pos = m_Label.GetPosition();
            // This moves the label 0.2 to the left of where the base constructor placed it. The
            // buttons sit at X 0.65 and 0.85 in the same panel.
            v2Pos.X -= 0.2f;
            m_Label.SetPosition(v2Pos);

            m_EntryLoad = new CMenuEntry("", Vector2.Zero, m_Panel, m_aTexture[(int)EFileTexture.LoadOver], Color.White, m_aTexture[(int)EFileTexture.Load], Color.White, new Vector2(0.65f, 0.0f), new Vector2(0.2f, 1.2f), 0.3f);
            m_EntryDelete = new CMenuEntry("", Vector2.Zero, m_Panel, m_aTexture[(int)EFileTexture.DeleteOver], Color.White, m_aTexture[(int)EFileTexture.Delete], Color.White, new Vector2(0.85f, 0.0f), new Vector2(0.2f, 1.2f), 0.3f);

            m_EntryLoad.Selected += LoadSelected;
            m_EntryDelete.Selected += DeleteSelected;

            m_EntryLoad.SetPanelScale(true);
            m_EntryDelete.SetPanelScale(true);

        }

        public override void Update(CMenu a_Menu, bool a_bIsEventSelected)
        {
            base.Update(a_Menu, a_bIsEventSelected);

            if (m_strFileName != null)
            {
                m_Label.SetVisible(true);

                m_EntryLoad.Show();
                m_EntryDelete.Show();

                // Input is read before the buttons update, so a selection change shows on the same
                // frame.
                if (a_bIsEventSelected)
                {
                    HandleInput(a_Menu);
                }
                // Only the focused button receives the event-selected flag; the other always gets
                // false.
                m_EntryLoad.Update(a_Menu, (m_iSelectedEntry == 0 ? a_bIsEventSelected : false));
                m_EntryDelete.Update(a_Menu, (m_iSelectedEntry == 1 ? a_bIsEventSelected : false));

            }
            else
            {
                m_Label.SetVisible(false);
                m_EntryLoad.Hide();
                m_EntryDelete.Hide();
            }
        }

        public override void Draw(CMenu a_Menu, bool a_bIsEventSelected)
        {
            base.Draw(a_Menu, a_bIsEventSelected);

            m_EntryLoad.Draw(a_Menu, a_bIsEventSelected);
            m_EntryDelete.Draw(a_Menu, a_bIsEventSelected);
        }

        public void SetFileName(string a_strFileName)
        {
            m_strFileName = a_strFileName;

            if (m_strFileName != null)
            {
                string strSongName = m_strFileName;

                // Names longer than 10 characters are cut to 10 and a dot is appended at index 10,
                // so "MySongTitle01" becomes "MySongTitl.". Names of 10 characters or fewer are
                // shown unchanged.
                if (strSongName.Length > 10)
                {
                    strSongName = strSongName.Substring(0, 10);
                    strSongName = strSongName.Insert(10, ".");
                }
                m_Label.SetText(strSongName);
            }

        }

        void LoadTextures()
        {
            m_aTexture[(int)EFileTexture.Load]      = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/file_BT_load");
            m_aTexture[(int)EFileTexture.LoadOver]  = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/file_BT_load_over");

            m_aTexture[(int)EFileTexture.Delete]    = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_suppr");
            m_aTexture[(int)EFileTexture.DeleteOver] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/tracks_BT_suppr_over");
        }

        public void HandleInput(CMenu a_Menu)
        {
            CControllerManager controllerManager = CGame.m_ControllerManager;

            // This loops over PlayerIndex One to Four (0 to 3), so any controller can steer the
            // row. If two players press in the same frame, each step is applied in turn.
            for (int i = (int)PlayerIndex.One; i < (int)PlayerIndex.Four + 1; i++)
            {
                if (controllerManager.IsActionValid(EMenuAction.Left, i))
                {
                    m_iSelectedEntry--;

                    if (m_iSelectedEntry < 0)
                    {
                        // Wraps around: pressing Left on Load (0) gives -1, which becomes 1
                        // (Delete).
                        m_iSelectedEntry = m_iEntryCount - 1;
                    }
                    a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                }
                else if (controllerManager.IsActionValid(EMenuAction.Right, i))
                {
                    // Change selected entry
                    m_iSelectedEntry++;

                    if (m_iSelectedEntry >= m_iEntryCount)
                    {
                        m_iSelectedEntry = 0;
                    }
                    a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);

                }
                if (controllerManager.IsActionValid(EMenuAction.Validate, i))
                {
                    a_Menu.MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);
                    OnSelectEntry(m_iSelectedEntry, (PlayerIndex)i);
                    // Returning here means only the first player's Validate is handled, so at most
                    // one button fires per frame.
                    return;
                }
            }
        }

        /// <summary>
        /// Index 0 triggers Load and 1 triggers Delete; any other index does nothing.
        /// </summary>
        protected virtual void OnSelectEntry(int a_iEntryIndex, PlayerIndex a_ePlayerIndex)
        {
            switch (a_iEntryIndex)
            {
                case 0:
                    {
                        m_EntryLoad.OnSelectEntry(a_ePlayerIndex);
                        break;
                    }
                case 1:
                    {
                        m_EntryDelete.OnSelectEntry(a_ePlayerIndex);
                        break;
                    }
            }
        }

        /// <summary>
        /// This handler is subscribed to m_EntryLoad.Selected in the constructor and ignores which
        /// player triggered it.
        /// </summary>
        void LoadSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // Load file from Name
            CSaveManager.GetInstance().LoadSong(m_strFileName);

            m_FileManager.SongLoaded();
        }

        void DeleteSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // This skips opening a message box while the Guide is already on screen.
            if (!Guide.IsVisible)
            {
                // The box goes to the player of profile 0, not to the player in a_Evt.
                PlayerIndex playerIndex = CProfileManager.GetPlayerIndex(0);

                string title = CLocalization.GetLocText(ELocText.Delete);

                string message = CLocalization.GetLocText(ELocText.DeleteConfirm);

                string[] buttons = { CLocalization.GetLocText(ELocText.Yes), CLocalization.GetLocText(ELocText.No) };

                // Button 0 (Yes) has the initial focus. The answer arrives asynchronously in
                // DeleteSongConfirmed.
                Guide.BeginShowMessageBox(playerIndex, title, message, buttons, 0, MessageBoxIcon.Warning, DeleteSongConfirmed, null);
            }
        }

        void DeleteSongConfirmed(IAsyncResult result)
        {

            int? chosen = Guide.EndShowMessageBox(result);

            // The result is null when the box is dismissed without a choice, and 1 is No; only Yes
            // (0) deletes. The deletion uses m_strFileName as it is when the callback runs.
            if (chosen.HasValue && chosen.Value == 0)
            {
                CSaveManager.GetInstance().DeleteSong(m_strFileName);
                m_FileManager.RefreshSongList();
            }

        }

	};
}
