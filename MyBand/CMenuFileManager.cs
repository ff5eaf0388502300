/*
 * Shows the saved song list as a five-slot scrolling window. The constructor builds five
 * CMenuEntryFile slots and fetches the files from CSaveManager, and each Update writes the names
 * of the files from m_iOffsetFile onward into the slots. Looping is turned off, so moving past the
 * first or last slot reaches the OnReachUp and OnReachDown hooks, which shift the window instead
 * of the selection. Back returns to the studio pause menu, and SongLoaded closes this screen and
 * resumes play.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Game;
using SoulEngine.Graphic;

namespace MyBand
{
    class CMenuFileManager : CMenuScreen
    {
        private FileInfo[] m_aFiles;
        /// <summary>
        /// Index of the file shown in the top slot. It stays 0 when there are five or fewer files,
        /// and otherwise ranges from 0 to the file count minus five.
        /// </summary>
        private int m_iOffsetFile;
        protected float m_fDepth = 0.5f;
        /// <summary>
        /// The five visible slots, placed from y 0.5 downward in steps of 0.2 (0.5, 0.3, 0.1, -0.1,
        /// -0.3).
        /// </summary>
        CMenuEntryFile[] m_aMenuEntryFile = new CMenuEntryFile[5];

        public CMenuFileManager()
            :base(CLocalization.GetLocText(ELocText.MenuFileManager), "Texture/Menu/fond_tracks")
        {
            Vector2 lSize = new Vector2(0.8f, 0.2f);
            Vector2 lScaleMini = new Vector2(0.8f, 0.15f);
            Vector2 lPosition = new Vector2(0f, 0.5f);
            Vector2 lDiff = new Vector2(0f, -0.2f);

            // Files
            for (int i = 0; i < 5; ++i)
            {
                m_aMenuEntryFile[i] = new CMenuEntryFile(this, "", lScaleMini, m_Panel, "Texture/Menu/file_over", Color.Black, "Texture/Menu/file", Color.White, lPosition, lSize);
                lPosition += lDiff;
            }

            // Add Entries
            for (int i = 0; i < m_aMenuEntryFile.Length; ++i)
            {
                m_lMenuEntries.Add(m_aMenuEntryFile[i]);
            }

            m_Title.SetPosition(new Vector2(0, 0.85f));
            m_bLoopEntry = false;

            m_aFiles = CSaveManager.GetInstance().GetSongList();
        }

        public override void LoadContent()
        {
            base.LoadContent();
            m_Panel.SetLayerDepth(m_fDepth);
        }

        protected override void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            base.OnCancel(a_ePlayerIndex);
            MenuManager.AddMenu(new CMenuPauseStudio(CLocalization.GetLocText(ELocText.MenuPauseTitle, CGame.m_eLanguage),"Texture/Menu/Fond_Pause",0.2f), ControllingPlayer);
        }

        protected override void OnChangeSelection(CMenuEntry a_oldMenuEntry, CMenuEntry a_newMenuEntry)
        {
            CMenuEntryFile lOldMenuEntryFile = (CMenuEntryFile)a_oldMenuEntry;
            CMenuEntryFile lNewMenuEntryFile = (CMenuEntryFile)a_newMenuEntry;
            // Carries SelectedEntry over to the newly highlighted slot. The casts hold because
            // every entry added in the constructor is a CMenuEntryFile.
            lNewMenuEntryFile.SelectedEntry = lOldMenuEntryFile.SelectedEntry;

        }

        protected override void OnReachDown()
        {
            // The list stops scrolling once its last file is in the bottom slot.
            if ((m_aFiles != null) && (m_iOffsetFile + m_aMenuEntryFile.Length < m_aFiles.Length))
            {
                // With 7 files, offset 1 gives 1 + 5 < 7, so the offset moves to 2; at offset 2
                // the test 7 < 7 fails and the list stays put.
                m_iOffsetFile++;
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
            }
        }

        protected override void OnReachUp()
        {
            if (m_iOffsetFile > 0)
            {
                m_iOffsetFile--;
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
            }
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);

            for(int i =0;i<5;++i)
            {
                // Slots past the end of the list get a null name, and so do all slots when no list
                // was loaded.
                if ((m_aFiles != null) && (m_iOffsetFile + i < m_aFiles.Length))
                {
                    m_aMenuEntryFile[i].SetFileName(m_aFiles[m_iOffsetFile + i].Name);
                }
                else
                {
                    m_aMenuEntryFile[i].SetFileName(null);
                }
            }

        }
        public override void Draw(GameTime gameTime)
        {{
                CMenuEntry lMenuEntry;
                // Draws each entry at its own stored position, without the transition shift and
                // title update done by the base Draw.
                for (int i = 0; i < m_lMenuEntries.Count; i++)
                {
                    lMenuEntry = m_lMenuEntries[i];
                    bool lIsSelected = (i == m_iSelectedEntry);
                    lMenuEntry.Draw(this, lIsSelected);
                }
            }
        }

        public void RefreshSongList()
        {
            // Re-reads the list; the slot names pick it up on the next Update.
            m_aFiles = CSaveManager.GetInstance().GetSongList();
        }

        public void SongLoaded()
        {
            ExitScreen();
            CGame.ResumeGame();
            MenuManager.RemoveMenu(this);
        }
    }
}
