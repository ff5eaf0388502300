/*
 * Runs the title screen: three menu entries (live, studio, exit), a title image that fades in from
 * black and pulses in size, and three instrument animations behind it. Live and Studio both bind
 * the pressing controller to player slot 0, load that player's save, clear the menu stack and open
 * the controller chooser; they differ only in the game mode they set. Exit and Back both open a
 * confirmation box whose acceptance quits the game. HandleInput replaces the base version so that
 * any of the four controller indices can drive this menu.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Graphic;
using SoulEngine.Tools;
using SoulEngine.Game;

namespace MyBand
{
    class CMenuMain : CMenuScreen
    {
        // Panel de cohérence des valeurs de couleur du fond avec le fond animé
        private CUIPanel m_PanelTitle;
        private float m_fColor;

        public CMenuMain()
            :base("")
        {
            // These arrays are only allocated here. The quads and animations are created in
            // LoadContent, so Update and UnloadContent need LoadContent to have run first.
            m_aRenderableAnim = new CRenderable2DQuad[3];
            m_aAnim = new CTextureAnimation[3];

            CMenuEntry menuEntryLive = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuLive,CGame.m_eLanguage),m_Panel);
            CMenuEntry menuEntryStudio = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuStudio, CGame.m_eLanguage), m_Panel);
            CMenuEntry menuEntryExit = new CMenuEntry(CLocalization.GetLocText(ELocText.MenuExit, CGame.m_eLanguage), m_Panel);

            Vector2 lDim = new Vector2(0.15f, 0.15f);
            menuEntryLive.SizeInitial = lDim;
            menuEntryStudio.SizeInitial = lDim;
            menuEntryExit.SizeInitial = lDim;

            menuEntryLive.Selected += MenuEntryLiveSelected;
            menuEntryStudio.Selected += MenuEntryStudioSelected;
            // Routes through the event-handler overload of OnCancel, so choosing Exit behaves like
            // pressing Back.
            menuEntryExit.Selected += OnCancel;

            MenuEntries.Add(menuEntryLive);
            MenuEntries.Add(menuEntryStudio);
            MenuEntries.Add(menuEntryExit);

            // This must follow the Add calls, because the EntryPosition setter only moves the
            // first entry and does nothing on an empty list.
            EntryPosition = new Vector2(0, -0.65f);

            m_fScaleTimer = 0;
        }

        private CRenderable2DQuad[] m_aRenderableAnim;
        private CTextureAnimation[] m_aAnim;

        /// <summary>
        /// Chagement des ressources graphique pour le menu Principal
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // Panel de modification
            m_PanelTitle = new CUIPanel("Texture/Menu/Main/titre");
            m_PanelTitle.SetLayerDepth(0.5f);
            m_PanelTitle.SetSize(new Vector2(0.64f, 0.64f));
            m_PanelTitle.SetPosition(new Vector2(0, 0.29f));
            m_PanelTitle.SetVisible(true);

            // The title starts black, and Update brightens it toward white.
            m_PanelTitle.SetColor(new Color(0,0,0,255));
            m_Panel.AddObject(m_PanelTitle);

            // The three quads sit left (x -0.365), centre (x 0.01) and right (x 0.395). Each is
            // created without a texture, and StartAnimation below attaches each one to its
            // animation.
            CGraphicManager lGrMan = CGame.m_GraphicManager;

            // On charge les fond des train mici
            m_aRenderableAnim[0] = lGrMan.Create2DQuad(new Vector2(-0.365f, -0.43f), new Vector2(0.5f, 0.78f), (string)null);
            m_aRenderableAnim[1] = lGrMan.Create2DQuad(new Vector2(0.01f, -0.48f), new Vector2(0.5f, 0.75f), (string)null);
            m_aRenderableAnim[2] = lGrMan.Create2DQuad(new Vector2(0.395f, -0.43f), new Vector2(0.5f, 0.78f), (string)null);

            // Couleur et dimension des dessins
            for (int i = 0; i < 3; ++i)
            {
                m_aRenderableAnim[i].SetLayerDepth(0.49f);
                m_aRenderableAnim[i].SetColor(Color.Black);
            }
            m_aRenderableAnim[2].SetTextureRightToLeft();

            for (int i = 0; i < 3; ++i)
            {
                m_aAnim[i] = new CTextureAnimation();
            }
            // Guitar, drum and bass sequences for the left, centre and right quads, each created
            // with the same 10, 0.4 and 4 arguments.
            m_aAnim[0].CreateAnimation(CGame.m_ContentGame, "Animation/Guitar/note1_", 10, 0.4f, 4);
            m_aAnim[1].CreateAnimation(CGame.m_ContentGame, "Animation/Drum/note5_", 10, 0.4f, 4);
            m_aAnim[2].CreateAnimation(CGame.m_ContentGame, "Animation/Bass/note1_", 10, 0.4f, 4);

            for (int i = 0; i < 3; ++i)
            {
                m_aAnim[i].StartAnimation(m_aRenderableAnim[i]);
                // Advancing each animation by its own duration times a random factor gives the
                // three animations different starting phases instead of running in step.
                m_aAnim[i].UpdateAnimation(m_aAnim[i].GetAnimDuration() * CRandom.GetRandom());
            }

            MenuManager.PlayMusic();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
            for (int i = 0; i < 3; ++i)
            {
                m_aRenderableAnim[i].Unload();
                m_aAnim[i].Unload();
            }
            m_PanelTitle.Unload();
        }

        private void MenuEntryLiveSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            // The controller that chose the entry becomes player slot 0, which the base
            // HandleInput of later menus reads from.
            CProfileManager.SetPlayerIndex(0, a_Evt.PlayerIndex);
            CSaveManager.GetInstance().LoadforPlayer(false);
            MenuManager.RemoveAllMenus();
            MenuManager.AddMenu(new CMenuChooseController("Texture/Menu/Fond", new Vector2(2f, 2f), new Vector2(0), Color.White), a_Evt.PlayerIndex);
            // The mode is set after the menus are swapped. The Studio handler below is identical
            // apart from this value.
            CGame.m_eGameMode = EGameMode.Live;
        }

        private void MenuEntryStudioSelected(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            CProfileManager.SetPlayerIndex(0, a_Evt.PlayerIndex);
            CSaveManager.GetInstance().LoadforPlayer(false);
            MenuManager.RemoveAllMenus();
            MenuManager.AddMenu(new CMenuChooseController("Texture/Menu/Fond", new Vector2(2f, 2f), new Vector2(0), Color.White), a_Evt.PlayerIndex);
            CGame.m_eGameMode = EGameMode.Studio;
        }

        protected override void OnCancel(PlayerIndex a_ePlayerIndex)
        {
            // Only a confirmation box is pushed and this screen stays open. The game exits only if
            // the box raises Accepted.
            CMenuMessageBox lConfirmExit = new CMenuMessageBox(CLocalization.GetLocText(ELocText.MsgBoxExitMsg, CGame.m_eLanguage));
            lConfirmExit.Accepted += ConfirmExitMessageBoxAccepted;
            MenuManager.AddMenu(lConfirmExit, a_ePlayerIndex);
            
        }

        private void ConfirmExitMessageBoxAccepted(object a_Sender, CPlayerIndexEventArgs a_Evt)
        {
            MenuManager.Game.Exit();
        }

        protected float m_fScaleTimer;

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            float lDeltaT = CGame.m_TimeManager.m_fDeltaTime;
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
            for (int i = 0; i < 3; ++i)
            {
                m_aAnim[i].UpdateAnimation(lDeltaT);
            }

            // Growth per frame is the square of the frame time times 30: at 60 frames per second,
            // 0.0167² × 30 ≈ 0.0083. The float Color constructor of XNA reads channels in the 0 to
            // 1 range and clamps above it, so the title reaches white after about 120 frames, or
            // two seconds. The 255 cap only bounds the stored value.
            m_fColor += lDeltaT * lDeltaT * 30f;
            if (m_fColor > 255)
                m_fColor = 255;
            m_PanelTitle.SetColor(new Color(m_fColor, m_fColor, m_fColor, 255f));

            m_fScaleTimer += lDeltaT;
            float lScale = 1.0f;
            // The pulse runs on a 3.5 second cycle: 3 seconds at scale 1, then half a sine wave
            // over 0.5 seconds. For example, timer 3.25 gives 1 + 0.1 × sin(π/2) = 1.1, and timer
            // 3.5 is back at 1.
            if (m_fScaleTimer > 3.0f)
            {
                if (m_fScaleTimer < 3.5f)
                {
                    lScale = 1f + 0.1f * (float)Math.Sin(Math.PI * 2 * (m_fScaleTimer - 3.0f));
                }
                else
                {
                    // Subtracting rather than zeroing keeps the overshoot, so the cycle does not
                    // drift with frame length. The scale stays 1.0 on this frame.
                    m_fScaleTimer -= 3.5f;
                }
            }
            m_PanelTitle.SetSize(new Vector2(0.64f, 0.64f) * lScale);
        }

        /// <summary>
        /// Taken from CMenuScreen Needed to permit keyboard on main menu.
        /// </summary>
        public override void HandleInput()
        {
            CControllerManager cControllerManager = CGame.m_ControllerManager;

            // Polls controller indices 0 to 3 instead of the player-0 profile used by the base.
            // This accepts input from any index before a player is bound in MenuEntryLiveSelected
            // or MenuEntryStudioSelected.
            for (int i = 0; i < 4; i++)
            {
                // Up and Down are handled for every index, so two controllers pressing in the same
                // frame each move the selection.
                if (cControllerManager.IsActionValid(EMenuAction.Up, i))
                {
                    if (m_bLoopEntry || m_iSelectedEntry > 0)
                    {
                        int lOldSelected = m_iSelectedEntry;
                        m_iSelectedEntry--;

                        if (m_iSelectedEntry < 0)
                            m_iSelectedEntry = m_lMenuEntries.Count - 1;

                        int lNewSelected = m_iSelectedEntry;
                        OnChangeSelection(m_lMenuEntries[lOldSelected], m_lMenuEntries[lNewSelected]);
                        MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                    }
                    else
                    {
                        OnReachUp();
                    }
                }
                else if (cControllerManager.IsActionValid(EMenuAction.Down, i))
                {
                    if (m_bLoopEntry || m_iSelectedEntry < m_lMenuEntries.Count - 1)
                    {
                        int lOldSelected = m_iSelectedEntry;
                        m_iSelectedEntry++;
                        if (m_iSelectedEntry >= m_lMenuEntries.Count)
                            m_iSelectedEntry = 0;
                        int lNewSelected = m_iSelectedEntry;
                        OnChangeSelection(m_lMenuEntries[lOldSelected], m_lMenuEntries[lNewSelected]);
                        MenuManager.PlaySound(EMenuSound.MENU_SOUND_CHANGE);
                    }
                    else
                    {
                        OnReachDown();
                    }
                }
                if (cControllerManager.IsActionValid(EMenuAction.Validate, i))
                {
                    MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);
                    OnSelectEntry(m_iSelectedEntry, (PlayerIndex)i);
                    // Returning stops the loop, so the lowest index pressing Validate or Back
                    // wins, and its index is the one passed on.
                    return;
                }
                else if (cControllerManager.IsActionValid(EMenuAction.Back, i))
                {
                    MenuManager.PlaySound(EMenuSound.MENU_SOUND_BACK);
                    OnCancel((PlayerIndex)i);
                    return;
                }
            }
        }

    }
}
