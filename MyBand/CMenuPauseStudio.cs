using System;
using SoulEngine.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace MyBand
{
    class CMenuPauseStudio: CMenuScreen
    {
        protected CMenuHowToStudio m_MenuHowTo;
        protected CMenuMetronome m_MenuMetronome;
        protected float m_fDepth;

        string m_strCurrentSongName;

        private PlayerIndex m_PlayerIndex;


        bool m_bNeedShowMessageBox;
        bool m_bNeedShowKeyboard;
        bool m_bNeedReturnGame;

        public CMenuPauseStudio(string a_strTitle, string a_strTextureName, float a_fDepth)
            : base(a_strTitle, a_strTextureName)
        {
            // This value is overwritten on the next line by the depth passed in.
            m_fDepth = 0.9f;
            m_fDepth = a_fDepth;

            Vector2 PosFirst = new Vector2(0.5f, 0.2f);
            Vector2 Size = new Vector2(0.5f, 0.15f);
            Vector2 Pos = new Vector2(-0.3f, 0.55f);
            Vector2 offset = new Vector2(-0.03f, -0.2f);
            


            // Create our menu entries.
            CMenuEntry menuEntryBack = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseBack, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
            Pos += offset;
            CMenuEntry menuEntryHowToPlay = new CMenuEntry(CLocalization.GetLocText(ELocText.HowToPlay, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
            Pos += offset;

            CMenuEntry menuEntrySave;
            CMenuEntry menuEntryLoad;

            // Without a signed-in main profile, Save and Load are drawn smaller and grey, get no
            // handler and are left out of MenuEntries, so they cannot be selected.
            if (CProfileManager.GetSignedInPlayer(0) != null)
            {
                menuEntrySave = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseStudioSave, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
                Pos += offset;
                menuEntryLoad = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseStudioLoad, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
                Pos += offset;
            }
            else
            {
                menuEntrySave = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseStudioSave, CGame.m_eLanguage), new Vector2(0.5f, 0.09f), m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, new Color(75, 75, 75, 255), Pos, new Vector2(0.5f,0.2f), 0.19f);
                Pos += offset;
                menuEntryLoad = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseStudioLoad, CGame.m_eLanguage), new Vector2(0.5f, 0.09f), m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, new Color(75, 75, 75, 255), Pos, new Vector2(0.5f, 0.2f), 0.19f);
                Pos += offset;
            }

            CMenuEntry menuEntryMetronome = new CMenuEntry(CLocalization.GetLocText(ELocText.MetronomeSet, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
            Pos += offset;

            CMenuEntry menuEntryInstrument = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseStudioChangeInstrument, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);
            Pos += offset;
            CMenuEntry menuEntryQuit = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseExit, CGame.m_eLanguage), Size, m_Panel, CMenuEntry.MENU_BUTTON_HOVER, Color.Black, CMenuEntry.MENU_BUTTON, Color.White, Pos, PosFirst, 0.19f);

            m_Title.SetSize(new Vector2(0.2f, 0.2f));
            m_Title.SetPosition(new Vector2(-0.65f, 0.85f));
            // Hook up menu event handlers.
            menuEntryBack.Selected += OnCancel;
            menuEntryHowToPlay.Selected += menuEntryHowToPlaySelected;
            menuEntryQuit.Selected += menuEntryExitSelected;
            menuEntryInstrument.Selected += menuEntryInstrumentSelected;
            menuEntryMetronome.Selected += menuEntryMetronomeSelected;

            // This is the same check as above and must match it, or entries could receive handlers
            // without being added to the menu.
            if (CProfileManager.GetSignedInPlayer(0) != null)
            {
                menuEntrySave.Selected += menuEntrySaveSelected;
                menuEntryLoad.Selected += menuEntryLoadSelected;
            }

            // Add entries to the menu.
            MenuEntries.Add(menuEntryBack);
            MenuEntries.Add(menuEntryHowToPlay);
            if (CProfileManager.GetSignedInPlayer(0) != null)
            {
                MenuEntries.Add(menuEntrySave);
                MenuEntries.Add(menuEntryLoad);
            }
            MenuEntries.Add(menuEntryMetronome);
            MenuEntries.Add(menuEntryInstrument);

            MenuEntries.Add(menuEntryQuit);

            m_bNeedShowMessageBox = false;
            m_bNeedShowKeyboard = false;
            m_bNeedReturnGame = false;
        }


        /**
            @brief Load a menu content.

            This function load a menu content.
            @param None
            @return None
        */
        public override void LoadContent()
        {
            base.LoadContent();
            // The layer depth must be set after base.LoadContent, which is where m_Panel is
            // expected to be ready.
            m_Panel.SetLayerDepth(m_fDepth);

            // These submenus are created once here and reused on every selection, so UnloadContent
            // assumes LoadContent has already run.
            m_MenuHowTo = new CMenuHowToStudio();
            m_MenuMetronome = new CMenuMetronome();
        }

        /**
            @brief Unload a menu content.

            This function unload a menu content.
            @param None
            @return None
        */
        public override void UnloadContent()
        {
            base.UnloadContent();
            m_MenuHowTo.UnloadContent();
            m_MenuMetronome.UnloadContent();
        }

        /**
            @brief Call Exit Menu.

            This function call the exit menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntryExitSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            string message = CLocalization.GetLocText(ELocText.MenuPauseConfirm, CGame.m_eLanguage);

            CMenuMessageBox confirmExitMessageBox = new CMenuMessageBox(message);

            confirmExitMessageBox.Accepted += messageBoxConfirmExitAccepted;

            MenuManager.AddMenu(confirmExitMessageBox, ControllingPlayer);
        }
        /**
            @brief Call Instruments Menu.

            This function call the instruments menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntryInstrumentSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // Removes every menu, including this pause menu, before opening controller selection
            // in studio mode.
            CGame.m_eGameMode = EGameMode.StudioChooseController;
            MenuManager.RemoveAllMenus();
            MenuManager.AddMenu(new CMenuChooseController(false, "Texture/Menu/Fond", new Vector2(2.0f, 2.0f), new Vector2(0.0f, 0.0f), Color.White), a_Evt.PlayerIndex);
        }
        /**
            @brief Call Metronome Menu.

            This function call the metronome menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntryMetronomeSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            MenuManager.AddMenu(m_MenuMetronome, a_Evt.PlayerIndex);
        }
        /**
            @brief Call Save Menu.

            This function call the Save menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntrySaveSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            m_PlayerIndex = a_Evt.PlayerIndex;
            // The keyboard runs asynchronously and SaveSong is its callback. m_PlayerIndex keeps
            // the requesting player for the follow-up dialogs.
            Guide.BeginShowKeyboardInput(m_PlayerIndex, CLocalization.GetLocText(ELocText.SongName), CLocalization.GetLocText(ELocText.EnterSongName), "MySong", SaveSong, null);
        }
        /**
            @brief Call Load Menu.

            This function call the load menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntryLoadSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // This menu removes itself before the file manager opens, so it is not left
            // underneath.
            MenuManager.RemoveMenu(this);
            MenuManager.AddMenu(new CMenuFileManager(), a_Evt.PlayerIndex);
        }

        /**
            @brief Quit and Go to Main Menu.

            This function quit the menu study.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void messageBoxConfirmExitAccepted(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // Saves the profile and unloads instruments before resuming, so the main menu starts
            // with audio unpaused and no instruments loaded.
            CSaveManager.GetInstance().SaveProfile();
            CGame.m_ControllerManager.UnloadAllInstrument();
            CGame.ResumeGame();

            MenuManager.RemoveAllMenus();
            MenuManager.AddMenu(new CMenuMainBack(), ControllingPlayer);
            MenuManager.AddMenu(new CMenuMain(), ControllingPlayer);
        }
        /**
            @brief Call HowToPlay.

            This function call the HowToPlay Menu.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        void menuEntryHowToPlaySelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            MenuManager.AddMenu(m_MenuHowTo, a_Evt.PlayerIndex);
        }
        /**
            @brief Resume game.

            This function resume the game.
            @param{in} eControllingPlayer Player who call the event.
            @return None
        */
        protected override void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            CGame.ResumeGame();
            MenuManager.RemoveMenu(this);

            base.OnCancel(a_ePlayerIndex);
        }

        /**
            @brief Updates the Menu.

            This function is called at each frame.
            @param{in} a_bOtherScreenHasFocus: TRUE if the mother menu has the focus. FALSE Otherwise.
            @param{in} a_bCoveredByOtherScreen: TRUE if the mother menu is covered by other menu. FALSE Otherwise.
            @return None
        */
        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // While How To or Metronome is on top, the panel is hidden and input is skipped. The
            // Guide requests below also wait until this menu is current again.
            if (MenuManager.IsMenuCurrent(m_MenuHowTo) || MenuManager.IsMenuCurrent(m_MenuMetronome))
            {
                m_Panel.SetVisible(false);
                return;
            }
            else
            {
                m_Panel.SetVisible(true);
            }

            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);

            // Guide dialogs can only open while the Guide is hidden, so the callbacks raise these
            // flags and this per-frame loop opens the next dialog later. At most one action runs
            // per frame.
            if (m_bNeedShowMessageBox && !Guide.IsVisible)
            {
                m_bNeedShowMessageBox = false;
                Guide.BeginShowMessageBox(m_PlayerIndex, CLocalization.GetLocText(ELocText.SaveError), CLocalization.GetLocText(ELocText.FileAlreadyExists), new[] { CLocalization.GetLocText(ELocText.Yes), CLocalization.GetLocText(ELocText.No) }, 0, MessageBoxIcon.Warning, OverwriteSong, null);
            }
            else if (m_bNeedShowKeyboard && !Guide.IsVisible)
            {
                m_bNeedShowKeyboard = false;
                Guide.BeginShowKeyboardInput(m_PlayerIndex, CLocalization.GetLocText(ELocText.SongName), CLocalization.GetLocText(ELocText.EnterSongName), m_strCurrentSongName, SaveSong, null);
            }
            else if (m_bNeedReturnGame)
            {
                m_bNeedReturnGame = false;
                CGame.ResumeGame();
                MenuManager.RemoveMenu(this);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw each menu entry in turn.
            for (int i = 0; i < m_lMenuEntries.Count; ++i)
            {
                CMenuEntry menuEntry = m_lMenuEntries[i];

                bool isSelected = IsActive && (i == m_iSelectedEntry);

                menuEntry.Draw(this, isSelected);
            }
        }

        void SaveSong(IAsyncResult result)
        {
            // Get back the text the user entered (or a null string 
            // if they cancelled the keyboard).
            m_strCurrentSongName = Guide.EndShowKeyboardInput(result);

            if (m_strCurrentSongName != null)
            {
                if (m_strCurrentSongName != "")
                {
                    for (int i = 0; i < m_strCurrentSongName.Length; ++i)
                    {
                        // Every character outside 0-9, A-Z and a-z is replaced with '_'. Replace
                        // changes every occurrence of that character at once, and the length stays
                        // the same, so the index remains valid. For example, "My Song!" becomes
                        // "My_Song_".
                        if (((m_strCurrentSongName[i] < '0') || ((m_strCurrentSongName[i] > '9') && (m_strCurrentSongName[i] < 'A')) || ((m_strCurrentSongName[i] > 'Z') && (m_strCurrentSongName[i] < 'a')) || (m_strCurrentSongName[i] > 'z')))
                        {
                            m_strCurrentSongName = m_strCurrentSongName.Replace(m_strCurrentSongName[i], '_');
                        }
                    }
                    // Returns 0 when the file already exists, which leads to the overwrite prompt,
                    // and -1 when the save fails, which keeps the menu open. Any other value
                    // counts as success.
                    int iReturnValue = CSaveManager.GetInstance().SaveSong(m_strCurrentSongName, false);
                    if (iReturnValue == 0) //file already exists
                    {
                        m_bNeedShowMessageBox = true;
                        return;
                    }
                    else if (iReturnValue == -1)
                    {
                        return;
                    }                  

                    // Game go on
                    m_bNeedReturnGame = true;              
                }
            }
        }

        void OverwriteSong(IAsyncResult result)
        {
            // Null means the box was dismissed, which counts as "No". Button 0 is "Yes". Answering
            // "No" reopens the keyboard with the last name entered.
            int? chosen = Guide.EndShowMessageBox(result);
            if (chosen == 0)
            {
                CSaveManager.GetInstance().SaveSong(m_strCurrentSongName, true);
                m_bNeedReturnGame = true;
            }
            else
            {
                m_bNeedShowKeyboard = true;
            }
        }
    }
}
