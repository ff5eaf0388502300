/*
 * Shows a pause menu with three stacked buttons over a panel whose layer depth the caller chooses:
 * back, how to play, and exit to the title. Back resumes the game and removes this menu. How to
 * play pushes a how-to menu that LoadContent creates once. Exit pushes a confirmation box; if it
 * is accepted, the instruments are unloaded, the game resumes, every menu is cleared and the main
 * menu pair is pushed again. While the how-to menu is on top, Update hides this panel and skips
 * the base update, so the entries do not react beneath it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Services;
using SoulEngine.Graphic;

namespace MyBand
{
    class CMenuPause : CMenuScreen
    {
        //---------------------------------------------------------------------
        // Constructor
        //---------------------------------------------------------------------
        public CMenuHowToStudio m_MenuHowTo;

        /// <summary>
        /// Each entry sits one delta below the one before it: pos starts at (-0.3, 0.4), so the
        /// entries land at (-0.3, 0.4), (-0.33, 0.2) and (-0.36, 0.0), sliding slightly left as
        /// they go down.
        /// </summary>
        public CMenuPause(String a_strTitle, String a_strTextureName, float a_fDepth) : base(a_strTitle, a_strTextureName)
        {
            // Field initializers run before this body, so this value replaces the 0.9 default; it
            // reaches the panel only in LoadContent.
            m_fDepth = a_fDepth;
            Vector2 size = new Vector2(0.5f, 0.2f);
            Vector2 uiSize = new Vector2(0.5f, 0.15f);
            Vector2 pos = new Vector2(-0.3f, 0.4f);
            Vector2 delta = new Vector2(-0.03f, -0.2f);
            CMenuEntry backMenuEntry = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseBack, CGame.m_eLanguage),
                uiSize, m_Panel, "Texture/Menu/bt_pause_hover", Color.Black,
                "Texture/Menu/bt_pause", Color.White, pos, size, 0.2f);
            pos += delta;

            CMenuEntry howToPlayMenuEntry = new CMenuEntry(CLocalization.GetLocText(ELocText.HowToPlay, CGame.m_eLanguage),
                uiSize, m_Panel, "Texture/Menu/bt_pause_hover", Color.Black,
                "Texture/Menu/bt_pause", Color.White, pos, size, 0.2f);
            pos += delta;

            CMenuEntry exitTitleMenuEntry = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuPauseExit, CGame.m_eLanguage),
                uiSize, m_Panel, "Texture/Menu/bt_pause_hover", Color.Black,
                "Texture/Menu/bt_pause", Color.White, pos, size, 0.2f);

            // Pause frame
            m_Title.SetSize(new Vector2(0.2f, 0.2f));
            m_Title.SetPosition(new Vector2(-0.65f, 0.85f));

            // Hook up menu event handlers.
            backMenuEntry.Selected += OnCancel;
            // Entries are added in the same top-to-bottom order as their positions, so the
            // selection index follows the visual order.
            howToPlayMenuEntry.Selected += menuEntryHowToPlaySelected;
            exitTitleMenuEntry.Selected += menuEntryExitSelected;

            // Add entries to the menu.
            MenuEntries.Add(backMenuEntry);
            MenuEntries.Add(howToPlayMenuEntry);
            MenuEntries.Add(exitTitleMenuEntry);
        }

        /// <summary>
        /// Kept until LoadContent, which applies it to m_Panel after the base class has loaded.
        /// </summary>
        protected float m_fDepth = 0.9f;

        //---------------------------------------------------------------------
        // LoadContent
        //---------------------------------------------------------------------
        public override void LoadContent()
        {
            base.LoadContent();
            m_Panel.SetLayerDepth(m_fDepth);
            // A single instance is reused; selecting how to play again pushes the same object.
            m_MenuHowTo = new CMenuHowToStudio();
        }

        //---------------------------------------------------------------------
        // UnloadContent
        //---------------------------------------------------------------------
        public override void UnloadContent()
        {
            base.UnloadContent();

            // m_MenuHowTo is only assigned in LoadContent, so this relies on LoadContent having
            // run first.
            m_MenuHowTo.UnloadContent();
        }

        //---------------------------------------------------------------------
        // Event handler for when the Quit Game menu entry is selected.
        //---------------------------------------------------------------------
        void menuEntryExitSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            String strMessage = CLocalization.GetLocText(ELocText.MenuPauseConfirm, CGame.m_eLanguage);

            CMenuMessageBox confirmMessageBox = new CMenuMessageBox(strMessage);
            // Only acceptance is handled, so declining just closes the box and leaves the pause
            // menu as it was.
            confirmMessageBox.Accepted += messageBoxConfirmExitAccepted;
            MenuManager.AddMenu(confirmMessageBox, ControllingPlayer);
        }

        //---------------------------------------------------------------------
        // Event handler for when the How to play menu entry is selected.
        //---------------------------------------------------------------------
        void menuEntryHowToPlaySelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // Uses the index of the player who made the selection, not ControllingPlayer.
            MenuManager.AddMenu(m_MenuHowTo, a_Evt.PlayerIndex);
        }

        //---------------------------------------------------------------------
        // Event handler for when the user selects ok on the "are you sure
        // you want to exit" message box.  This uses the loading screen to
        // transition from the game back to the main menu screen.
        //---------------------------------------------------------------------
        void messageBoxConfirmExitAccepted(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // Instruments are unloaded and the game is resumed before the menus are cleared, so
            // the paused state does not carry over into the main menu.
            CGame.m_ControllerManager.UnloadAllInstrument();
            CGame.ResumeGame();

            MenuManager.RemoveAllMenus();
            // The background goes in before the main menu so that the main menu ends up on top.
            MenuManager.AddMenu(new CMenuMainBack(), ControllingPlayer);
            MenuManager.AddMenu(new CMenuMain(), ControllingPlayer);
        }

        //---------------------------------------------------------------------
        // OnCancel
        //---------------------------------------------------------------------
        protected override void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            // The game resumes before this menu is removed and before the base cancel logic runs.
            CGame.ResumeGame();
            MenuManager.RemoveMenu(this);

            base.OnCancel(a_ePlayerIndex);
        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // While the how-to menu is topmost, this menu is hidden and skips its base update,
            // which keeps its entries from taking input.
            if (MenuManager.IsMenuCurrent(m_MenuHowTo))
            {
                m_Panel.SetVisible(false);
            }
            else
            {
                m_Panel.SetVisible(true);

                base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
            }
        }

        /// <summary>
        /// Only the entries are drawn, not the base screen; an entry is highlighted only when this
        /// menu is active and the entry is the selected one.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw each menu entry in turn.
            for (int i = 0; i < m_lMenuEntries.Count; i++)
            {
                CMenuEntry menuEntry = m_lMenuEntries[i];

                bool isSelected = IsActive && (i == m_iSelectedEntry);

                menuEntry.Draw(this, isSelected);
            }
        }
    }
}
