/*
 * Runs the controller and instrument selection screen for up to four player slots, laid out as
 * four columns spaced 0.35 apart in x. LoadContent loads the menu textures and builds every slot's
 * frames and labels into m_Panel. Update then polls CGame.m_ControllerManager each frame and swaps
 * textures, labels and visibility to match each slot's controller type, instrument and ready
 * state. When validation arrives with all instruments chosen, Update starts instrument loading and
 * ignores input until the manager reports the load over; StartLiveOrStudio then replaces this menu
 * with the concert or studio menu. Back, or losing pad 0, returns to the main menu instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Graphic;
using SoulEngine.Game;
using SoulEngine.Tools;

namespace MyBand
{
	/// <summary>
	/// Builds on CMenuMainBack. Its m_Panel receives every object created here, and its Update and
	/// Draw run alongside this screen's own logic.
	/// </summary>
	class CMenuChooseController : CMenuMainBack
    {
        /// <summary>
        /// Seconds accumulated from the frame delta since LoadContent; it drives the sine pulse of
        /// the press-start labels.
        /// </summary>
        protected float m_fPressStartTimer;
        /// <summary>
        /// The three icon and label pairs below form the button hint row at the bottom of the
        /// screen: one to change instrument, one to validate or start, one to go back.
        /// </summary>
        protected CUIPanel m_PanelChangeInstrument;
        protected CUILabel m_LabelChangeInstrument;
        protected CUIPanel m_PanelValidateInstrumentStartGame;
        protected CUILabel m_LabelValidateInstrumentStartGame;
        protected CUIPanel m_PanelBack;
        protected CUILabel m_LabelBack;

        protected CUILabel m_LabelTitle;
        /// <summary>
        /// Each array below holds one entry per player slot, index 0 to 3. The loop in LoadContent
        /// fills them, and Update reads and changes them by the same index.
        /// </summary>
        protected CUILabel[]    m_aLabel                = new CUILabel[4];
        protected CUILabel[]    m_aLabelReady           = new CUILabel[4];
        protected CUIPanel[]    m_aPanelMaster          = new CUIPanel[4];
        protected CUIPanel[]    m_aPanelController      = new CUIPanel[4];
        protected CUIPanel[]    m_aPanelPlayer          = new CUIPanel[4];
        protected CUIPanel[]    m_aPanelPlayerIndex     = new CUIPanel[4];
        protected CUIPanel[]    m_aPanelReady           = new CUIPanel[4];
        protected CUILabel[]    m_aLabelPlayerIndex     = new CUILabel[4];
        protected CUILabel[]    m_aLabelPressStart      = new CUILabel[4];
        protected CUILabel[]    m_aLabelPressStart2      = new CUILabel[4];
        /// <summary>
        /// Indexed by EMenuTexture: the master frame, the player frame of each instrument, the
        /// controller pictures and the text frame.
        /// </summary>
        protected Texture2D[]   m_aTexture              = new Texture2D[(int)EMenuTexture.Number];

        /// <summary>
        /// Every constructor resets the shared controller manager so selection starts from a fresh
        /// state; this one and the next pass true.
        /// </summary>
        public CMenuChooseController(string a_strTextureName)
            : base()
        {
            CGame.m_ControllerManager.Reset(true);
        }
        public CMenuChooseController(string a_strTextureName, Vector2 a_v2Size, Vector2 a_v2Pos, Color a_Color)
            : base()
        {
            CGame.m_ControllerManager.Reset(true);
        }
        /// <summary>
        /// Lets the caller choose the reset argument, which the other two constructors fix at true.
        /// </summary>
        public CMenuChooseController(bool a_bResetPlayer, string a_strTextureName, Vector2 a_v2Size, Vector2 a_v2Pos, Color a_Color)
            : base()
        {
            CGame.m_ControllerManager.Reset(a_bResetPlayer);
        }
        public override void LoadContent()
        {
            // Game content is unloaded before the base menu loads its own, so the selection screen
            // starts without the previous game's assets.
            CGame.m_ContentGame.Unload();
            base.LoadContent();
            
            // Textures must be loaded before the loop, since each panel is constructed with an
            // entry of m_aTexture.
            LoadTexture();

            // All column positions start at fXPos = -0.52 and move right by v2Dec each slot, so
            // the four columns sit at x = -0.52, -0.17, 0.18 and 0.53; y values and sizes stay
            // fixed per object kind.
            float   fXPos               = -0.52f;
            Vector2 v2LabelPlayerPos    = new Vector2(fXPos, -0.21f);
            Vector2 v2LabelPlayerSize   = new Vector2(0.2f, 0.1f);

            Vector2 v2PanelMasterPos    = new Vector2(fXPos, 0.135f);
            Vector2 v2PanelMasterSize   = new Vector2(0.4f, 0.2f);

            Vector2 v2PanelReadyPos     = new Vector2(fXPos, 0.125f);
            Vector2 v2PanelReadySize    = new Vector2(0.3f, 0.25f);

            Vector2 v2PanelControllerPos    = new Vector2(fXPos, 0);
            Vector2 v2PanelControllerSize   = new Vector2(0.27f, 1.2f);

            Vector2 v2LabelReadyPos     = new Vector2(fXPos, -0.42f);
            Vector2 v2LabelReadySize    = new Vector2(0.17f, 0.28f);

            Vector2 v2PanelPlayerPos    = new Vector2(fXPos, 0.135f);
            Vector2 v2PanelPlayerSize   = new Vector2(0.3f, 0.84f);

            Vector2 v2LabelPlayerIndexPos   = new Vector2(fXPos, 0.68f);
            Vector2 v2LabelPlayerIndexSize  = new Vector2(0.18f, 0.08f);

            Vector2 v2PanelPlayerIndexPos   = new Vector2(fXPos, 0.67f);
            Vector2 v2PanelPlayerIndexSize  = new Vector2(0.22f, 0.13f);

            // Zero width with 0.12 height; Update rescales this every frame by the pulse factor.
            Vector2 v2LabelPressSize        = new Vector2(0, 0.12f);

            Vector2 v2Dec               = new Vector2(0.35f, 0);

            // Each pass builds one slot column and then advances that column's position vectors. A
            // vector shared by several objects must be advanced only after its last use in the
            // pass.
            for (int i = 0; i < 4; i++)
            {
                m_aLabel[i] = new CUILabel();
                m_aLabel[i].SetText(CLocalization.GetLocText(ELocText.None));
                m_aLabel[i].SetSize(v2LabelPlayerSize);
                m_aLabel[i].SetPosition(v2LabelPlayerPos);
                m_aLabel[i].SetVisible(true);
                m_aLabel[i].SetColor(Color.Black);
                m_Panel.AddObject(m_aLabel[i]);

                v2LabelPlayerPos += v2Dec;

                // The master frame uses the size and position vectors named for the controller:
                // 0.27 by 1.2, centred at y 0, at depth 0.8. That makes it the tallest object in
                // the column.
                m_aPanelMaster[i] = new CUIPanel(m_aTexture[(int)EMenuTexture.MasterEmpty]);
                m_aPanelMaster[i].SetLayerDepth(0.8f);
                m_aPanelMaster[i].SetSize(v2PanelControllerSize);
                m_aPanelMaster[i].SetPosition(v2PanelControllerPos);
                m_aPanelMaster[i].SetVisible(true);
                m_Panel.AddObject(m_aPanelMaster[i]);

                v2PanelControllerPos += v2Dec;

                // The controller picture uses the vectors named for the ready label, so it is
                // placed low in the column at y -0.42, at depth 0.7.
                m_aPanelController[i] = new CUIPanel(m_aTexture[(int)EMenuTexture.ControllerEmpty]);
                m_aPanelController[i].SetLayerDepth(0.7f);
                m_aPanelController[i].SetSize(v2LabelReadySize);
                m_aPanelController[i].SetPosition(v2LabelReadyPos);
                m_aPanelController[i].SetVisible(true);
                m_Panel.AddObject(m_aPanelController[i]);

                v2LabelReadyPos += v2Dec;

                m_aPanelPlayer[i] = new CUIPanel(m_aTexture[(int)EMenuTexture.PlayerEmpty]);
                m_aPanelPlayer[i].SetLayerDepth(0.6f);
                m_aPanelPlayer[i].SetSize(v2PanelPlayerSize);
                m_aPanelPlayer[i].SetPosition(v2PanelPlayerPos);
                m_aPanelPlayer[i].SetVisible(true);
                m_Panel.AddObject(m_aPanelPlayer[i]);

                v2PanelPlayerPos += v2Dec;

                m_aLabelPlayerIndex[i] = new CUILabel();
                // Slot numbers shown to players are one-based, so slot 0 reads as the localized
                // player word followed by 1.
                m_aLabelPlayerIndex[i].SetText(CLocalization.GetLocText(ELocText.Player) + " " + (i+1).ToString());
                m_aLabelPlayerIndex[i].SetSize(v2LabelPlayerIndexSize);
                m_aLabelPlayerIndex[i].SetPosition(v2LabelPlayerIndexPos);
                m_aLabelPlayerIndex[i].SetVisible(true);
                m_aLabelPlayerIndex[i].SetColor(Color.Black);
                m_Panel.AddObject(m_aLabelPlayerIndex[i]);

                v2LabelPlayerIndexPos += v2Dec;

                m_aPanelPlayerIndex[i] = new CUIPanel(m_aTexture[(int)EMenuTexture.PlayerIndex]);
                m_aPanelPlayerIndex[i].SetLayerDepth(0.6f);
                m_aPanelPlayerIndex[i].SetSize(v2PanelPlayerIndexSize);
                m_aPanelPlayerIndex[i].SetPosition(v2PanelPlayerIndexPos);
                m_aPanelPlayerIndex[i].SetVisible(true);
                m_Panel.AddObject(m_aPanelPlayerIndex[i]);

                v2PanelPlayerIndexPos += v2Dec;

                // The ready label and both press-start labels share v2PanelMasterPos, which is
                // advanced only after all three are placed, so they stack on the same column
                // point. The second press-start line sits 0.1 lower.
                m_aLabelReady[i] = new CUILabel();
                m_aLabelReady[i].SetText(CLocalization.GetLocText(ELocText.Ready));
                m_aLabelReady[i].SetSize(v2PanelMasterSize);
                m_aLabelReady[i].SetPosition(v2PanelMasterPos);
                m_aLabelReady[i].SetVisible(true);
                m_aLabelReady[i].SetColor(Color.Gold);
                m_Panel.AddObject(m_aLabelReady[i]);

                m_aLabelPressStart[i] = new CUILabel();
                m_aLabelPressStart[i].SetText(CLocalization.GetLocText(ELocText.PressStart1));
                m_aLabelPressStart[i].SetSize(v2LabelPressSize);
                m_aLabelPressStart[i].SetPosition(v2PanelMasterPos);
                m_aLabelPressStart[i].SetVisible(true);
                m_aLabelPressStart[i].SetColor(Color.Gold);
                m_Panel.AddObject(m_aLabelPressStart[i]);

                m_aLabelPressStart2[i] = new CUILabel();
                m_aLabelPressStart2[i].SetText(CLocalization.GetLocText(ELocText.PressStart2));
                m_aLabelPressStart2[i].SetSize(v2LabelPressSize);
                m_aLabelPressStart2[i].SetPosition(v2PanelMasterPos + new Vector2(0, -0.1f));
                m_aLabelPressStart2[i].SetVisible(true);
                m_aLabelPressStart2[i].SetColor(Color.Gold);
                m_Panel.AddObject(m_aLabelPressStart2[i]);

                v2PanelMasterPos += v2Dec;

                // The ready backdrop reuses the text-frame texture tinted black. It starts hidden,
                // and Update shows it only while the slot's instrument is chosen.
                m_aPanelReady[i] = new CUIPanel(m_aTexture[(int)EMenuTexture.PlayerIndex]);
                m_aPanelReady[i].SetLayerDepth(0.5f);
                m_aPanelReady[i].SetSize(v2PanelReadySize);
                m_aPanelReady[i].SetPosition(v2PanelReadyPos);
                m_aPanelReady[i].SetVisible(false);
                m_aPanelReady[i].SetColor(Color.Black);
                m_Panel.AddObject(m_aPanelReady[i]);

                v2PanelReadyPos += v2Dec;
            }

            // The title and the button hints below are single objects built outside the slot loop.
            m_LabelTitle = new CUILabel();
            m_LabelTitle.SetText(CLocalization.GetLocText(ELocText.MenuChooseController));
            m_LabelTitle.SetSize(new Vector2(0.5f, 0.15f));
            m_LabelTitle.SetPosition(new Vector2(0.0f, 0.85f));
            m_LabelTitle.SetVisible(true);
            m_LabelTitle.SetColor(Color.Black);
            m_Panel.AddObject(m_LabelTitle);


            m_PanelChangeInstrument = new CUIPanel("Texture/Menu/Button/Font_Dpad");
            m_PanelChangeInstrument.SetLayerDepth(0.5f);
            // Each hint icon is 0.12 wide, with its height multiplied by CGame.GetScreenRatio() so
            // its shape follows the display's proportions. The hints form a row at y -0.9, with
            // each label to the right of its icon.
            m_PanelChangeInstrument.SetSize(new Vector2(0.12f, 0.12f * CGame.GetScreenRatio()));
            m_PanelChangeInstrument.SetPosition(new Vector2(-0.9f, -0.9f));
            m_PanelChangeInstrument.SetVisible(true);
            m_PanelChangeInstrument.SetColor(Color.White);
            m_Panel.AddObject(m_PanelChangeInstrument);

            m_LabelChangeInstrument = new CUILabel();
            m_LabelChangeInstrument.SetText(CLocalization.GetLocText(ELocText.ChangeInstrument));
            m_LabelChangeInstrument.SetSize(new Vector2(0.8f, 0.15f));
            m_LabelChangeInstrument.SetPosition(new Vector2(-0.58f, -0.9f));
            m_LabelChangeInstrument.SetVisible(true);
            m_LabelChangeInstrument.SetColor(Color.White);
            m_Panel.AddObject(m_LabelChangeInstrument);

            m_PanelValidateInstrumentStartGame = new CUIPanel("Texture/Menu/Button/Font_Bt_A");
            m_PanelValidateInstrumentStartGame.SetLayerDepth(0.5f);
            m_PanelValidateInstrumentStartGame.SetSize(new Vector2(0.12f, 0.12f * CGame.GetScreenRatio()));
            m_PanelValidateInstrumentStartGame.SetPosition(new Vector2(-0.2f, -0.9f));
            m_PanelValidateInstrumentStartGame.SetVisible(true);
            m_PanelValidateInstrumentStartGame.SetColor(Color.White);
            m_Panel.AddObject(m_PanelValidateInstrumentStartGame);

            m_LabelValidateInstrumentStartGame = new CUILabel();
            m_LabelValidateInstrumentStartGame.SetText(CLocalization.GetLocText(ELocText.ValidateInstrument));
            m_LabelValidateInstrumentStartGame.SetSize(new Vector2(0.8f, 0.15f));
            m_LabelValidateInstrumentStartGame.SetPosition(new Vector2(0.12f, -0.9f));
            m_LabelValidateInstrumentStartGame.SetVisible(true);
            m_LabelValidateInstrumentStartGame.SetColor(Color.White);
            m_Panel.AddObject(m_LabelValidateInstrumentStartGame);

            m_PanelBack = new CUIPanel("Texture/Menu/Button/Font_Bt_B");
            m_PanelBack.SetLayerDepth(0.5f);
            m_PanelBack.SetSize(new Vector2(0.12f, 0.12f * CGame.GetScreenRatio()));
            m_PanelBack.SetPosition(new Vector2(0.58f, -0.9f));
            m_PanelBack.SetVisible(true);
            m_PanelBack.SetColor(Color.White);
            m_Panel.AddObject(m_PanelBack);

            m_LabelBack = new CUILabel();
            m_LabelBack.SetText(CLocalization.GetLocText(ELocText.BackCancel));
            m_LabelBack.SetSize(new Vector2(0.8f, 0.15f));
            m_LabelBack.SetPosition(new Vector2(0.8f, -0.9f));
            m_LabelBack.SetVisible(true);
            m_LabelBack.SetColor(Color.White);
            m_Panel.AddObject(m_LabelBack);

            // Starting at zero makes the pulse begin at factor 1, since sin(0) is 0.
            m_fPressStartTimer = 0;
        }

        /// <summary>
        /// After the base unload, only the slot instrument labels and the player index labels get
        /// their own Unload call here.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            for (int i = 0; i < 4; i++)
            {
                m_aLabel[i].Unload();
                m_aLabelPlayerIndex[i].Unload();
            }
        }

        /// <summary>
        /// Fills m_aTexture by EMenuTexture index through the graphic manager's content manager.
        /// The slot loop and the switches in Update index the same array, so each entry they use
        /// must be loaded here first.
        /// </summary>
        private void LoadTexture()
        {
            m_aTexture[(int)EMenuTexture.MasterEmpty] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_master_empty");
            m_aTexture[(int)EMenuTexture.Master] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_master_hove");

            m_aTexture[(int)EMenuTexture.ControllerPad] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_controller_pad");
            m_aTexture[(int)EMenuTexture.ControllerGuitar] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_controller_guitar");
            m_aTexture[(int)EMenuTexture.ControllerDrum] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_controller_drum");
            m_aTexture[(int)EMenuTexture.ControllerEmpty] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_controller_empty");

            m_aTexture[(int)EMenuTexture.PlayerEmpty] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_empty");
            m_aTexture[(int)EMenuTexture.PlayerGuitar] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_guitar");

            m_aTexture[(int)EMenuTexture.PlayerBass] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_bass");
            m_aTexture[(int)EMenuTexture.PlayerDrum] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_drum");
            m_aTexture[(int)EMenuTexture.PlayerTabla] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_tabla");
            m_aTexture[(int)EMenuTexture.PlayerShehnai] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_shenai");
            m_aTexture[(int)EMenuTexture.PlayerZither] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_citare");
            m_aTexture[(int)EMenuTexture.PlayerViolin] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_violon");
            m_aTexture[(int)EMenuTexture.PlayerHarp] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_harp");
            m_aTexture[(int)EMenuTexture.PlayerBiniou] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/selector_player_biniou");

            m_aTexture[(int)EMenuTexture.PlayerIndex] = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>("Texture/Menu/cadre_txt_medium");
          
        }

        /// <summary>
        /// Closes this menu and opens the gameplay menu for the current mode, keeping the same
        /// controlling player.
        /// </summary>
        public void StartLiveOrStudio()
        {
            // This menu is removed before any new menu is added. If the mode is neither Live nor a
            // studio mode, removal is all that happens.
            MenuManager.RemoveMenu(this);
            if (CGame.m_eGameMode == EGameMode.Live)
            {
                // One of three concert backdrops is picked at random. The switch covers 0, 1 and
                // 2, and any other result adds no menu.
                int iRandom = CRandom.GetRandomInt(3);
                switch (iRandom)
                {
                    case 0:
                        MenuManager.AddMenu(new CMenuConcert("Texture/Decor/decor_india"), ControllingPlayer);
                        break;
                    case 1:
                        MenuManager.AddMenu(new CMenuConcert("Texture/Decor/decor_rock"), ControllingPlayer);
                        break;
                    case 2:
                        MenuManager.AddMenu(new CMenuConcert("Texture/Decor/decor_celt"), ControllingPlayer);
                        break;
                }
            }
            else if (CGame.m_eGameMode == EGameMode.Studio || CGame.m_eGameMode == EGameMode.StudioChooseController)
            {
                // StudioChooseController is turned into plain Studio before the studio menu opens,
                // so code after this point sees only Studio.
                CGame.m_eGameMode = EGameMode.Studio;
                MenuManager.AddMenu(new CMenuStudio("Texture/Decor/decor_studio"), ControllingPlayer);
            }
        }

        /// <summary>
        /// Each frame handles instrument loading first, then input, then refreshes every slot's
        /// visuals from the controller manager. The early returns keep the menu from reacting to
        /// input while loading runs.
        /// </summary>
        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
            // If Loading finished call next menu
            if (CGame.m_ControllerManager.IsLoadingInstrumentOver())
            {
                // The flag is cleared before moving on so a completed load is acted on once, not
                // again on a later frame.
                CGame.m_ControllerManager.SetLoadingInstrumentOver(false);
                // Display Loading finished
                CGame.m_Instance.EndLoading();
                StartLiveOrStudio();
                return;
            }
            else if (CGame.m_ControllerManager.IsLoadingInstrument())
            {
                // While instruments are still loading nothing else runs, not even base.Update, so
                // the screen stays frozen under the loading display.
                return;
            }
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
          
            // Validation starts the game only when the manager reports all instruments chosen.
            // Otherwise the frame continues to the back check and the normal refresh below.
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Validate) && CGame.m_ControllerManager.IsAllInstrumentChosen())
            {
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);

                // This call only starts loading, which finishes later. The branch at the top of
                // Update detects the end through IsLoadingInstrumentOver.
                CGame.m_ControllerManager.LoadAllInstrument();

                // Display Loading screen
                CGame.m_Instance.BeginLoading(ControllingPlayer);

                // Only labels are hidden before returning; the frames and pictures keep their last
                // state.
                for (int i = 0; i < 4; i++)
                {
                    m_aLabelReady[i].SetVisible(false);
                    m_aLabel[i].SetVisible(false);
                    m_aLabelPlayerIndex[i].SetVisible(false);

                    m_aLabelPressStart[i].SetVisible(false);
                    m_aLabelPressStart2[i].SetVisible(false);
                }
                m_LabelChangeInstrument.SetVisible(false);
                m_LabelValidateInstrumentStartGame.SetVisible(false);
                m_LabelBack.SetVisible(false);
                return;
            }
            
            // Leaves when pad 0 is not connected, or when Back is pressed while slot 0 has no
            // instrument chosen.
            if (!CProfileManager.IsPadConnected(0) || (CGame.m_ControllerManager.IsActionValid(EMenuAction.Back) && !CGame.m_ControllerManager.IsInstrumentChosen(0)))
            {
                // In StudioChooseController mode, a Back press with pad 0 still connected is
                // ignored here. A disconnected pad 0 leaves in every mode.
                if (!CProfileManager.IsPadConnected(0) || CGame.m_eGameMode != EGameMode.StudioChooseController)
                {
                    MenuManager.PlaySound(EMenuSound.MENU_SOUND_BACK);
                    // First menu is Menu Main.
                    MenuManager.RemoveMenu(this);
                    // The background menu is added before the main menu. The method does not
                    // return after this, so the rest of the frame's refresh still runs.
                    MenuManager.AddMenu(new CMenuMainBack(), ControllingPlayer);
                    MenuManager.AddMenu(new CMenuMain(), ControllingPlayer);
                }
            }

            // Time keeps accumulating even while no press-start label is visible, so the pulse
            // phase simply continues.
            m_fPressStartTimer += CGame.m_TimeManager.m_fDeltaTime;
            
            // Same base size as v2LabelPressSize in LoadContent, rebuilt each frame before
            // scaling.
            Vector2 v2PressStartCurrentSize = new Vector2(0, 0.12f);

            // Pulse factor for the "press start" text: sin is in [-1, 1], so it swings between 0.8
            // and 1.2, one cycle every 2π/6 ≈ 1.05 s of accumulated time.
            float   fPulse  = 1 + (float)(0.2f * Math.Sin(6 * m_fPressStartTimer));

            // Starts at the column point the press-start labels received in LoadContent and steps
            // by the same 0.35. The pulse therefore resizes them without moving their anchors.
            Vector2 v2In    = new Vector2(-0.52f, 0.135f);
            Vector2 v2Dec   = new Vector2(0.35f, 0.0f);

            // Scaling both components keeps the width at zero, so only the height pulses: 0.12
            // swings between 0.096 and 0.144.
            v2PressStartCurrentSize *= fPulse;
            // The manager's selection state is updated before the player and controller counts and
            // the per-slot values below are read.
            CGame.m_ControllerManager.UpdateChooseInstrument();
            int iNbPlayer               = CGame.m_ControllerManager.CountNbPlayer();
            int iNbControllerConnected  = CGame.m_ControllerManager.CalcControllerCount();
            for (int iPlayerIndex = 0; iPlayerIndex < 4; iPlayerIndex++)
            {
                EInstrument eInstrument         = CGame.m_ControllerManager.GetInstrumentType(iPlayerIndex);
                EControllerType eControllerType = CGame.m_ControllerManager.GetControllerType(iPlayerIndex);
                bool bInstrumentChosen          = CGame.m_ControllerManager.IsInstrumentChosen(iPlayerIndex);

                // A slot whose player has not joined is drawn as empty, whatever instrument or
                // controller the manager reports for it.
                if (!CGame.m_ControllerManager.GetPlayerIn(iPlayerIndex))
                {
                    eInstrument     = EInstrument.None;
                    eControllerType = EControllerType.None;
                    bInstrumentChosen = false;
                }

                // Each instrument pairs a localized name with its player frame. An instrument
                // without a case here keeps the label and texture of the previous frame.
                switch (eInstrument)
                {
                    case EInstrument.None:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.None));
                        m_aLabel[iPlayerIndex].SetVisible(false);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerEmpty]);
                        break;
                    case EInstrument.Guitar:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Guitar));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerGuitar]);
                        break;
                    case EInstrument.Drum:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Drum));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerDrum]);
                        break;
                    case EInstrument.Bass:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Bass));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerBass]);
                        break;
                    case EInstrument.Zither:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Zither));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerZither]);
                        break;
                    case EInstrument.Tabla:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Tabla));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerTabla]);
                        break;
                    case EInstrument.Shehnai:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Shehnai));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerShehnai]);
                        break;
                    case EInstrument.Violin:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Violin));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerViolin]);
                        break;
                    case EInstrument.Harp:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Harp));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerHarp]);
                        break;
                    case EInstrument.Biniou:
                        m_aLabel[iPlayerIndex].SetText(CLocalization.GetLocText(ELocText.Biniou));
                        m_aLabel[iPlayerIndex].SetVisible(true);
                        m_aPanelPlayer[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.PlayerBiniou]);
                        break;
                }

                // Any connected controller type switches the master frame to the highlighted
                // texture; the slot picture is chosen per type.
                switch (eControllerType)
                {
                    case EControllerType.None:
                        m_aPanelMaster[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.MasterEmpty]);
                        m_aPanelController[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.ControllerEmpty]);
                        break;
                    case EControllerType.Guitar:
                        m_aPanelMaster[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.Master]);
                        m_aPanelController[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.ControllerGuitar]);
                        break;
                    case EControllerType.Drum:
                         m_aPanelMaster[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.Master]);
                         m_aPanelController[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.ControllerDrum]);
                         break;
                    case EControllerType.GamePad:
                         m_aPanelMaster[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.Master]);
                         m_aPanelController[iPlayerIndex].SetTexture(m_aTexture[(int)EMenuTexture.ControllerPad]);
                         break;
                }
              
                // The ready label and its black backdrop appear together, and only once the slot's
                // instrument is chosen.
                m_aLabelReady[iPlayerIndex].SetVisible(bInstrumentChosen);
                m_aPanelReady[iPlayerIndex].SetVisible(bInstrumentChosen);

                // Press start shows for slots at or past the number of players but below the
                // number of connected controllers. For example, with 1 player and 3 controllers,
                // slots 1 and 2 show it while slots 0 and 3 do not.
                m_aLabelPressStart[iPlayerIndex].SetVisible(iPlayerIndex >= iNbPlayer && iPlayerIndex < iNbControllerConnected);
                m_aLabelPressStart2[iPlayerIndex].SetVisible(iPlayerIndex >= iNbPlayer && iPlayerIndex < iNbControllerConnected);

                m_aLabelPressStart[iPlayerIndex].SetSize(v2PressStartCurrentSize);
                m_aLabelPressStart2[iPlayerIndex].SetSize(v2PressStartCurrentSize);

                m_aLabelPressStart[iPlayerIndex].SetPosition(v2In);
                // The gap to the second line scales with the pulse too: 0.1 at factor 1, ranging
                // from 0.08 to 0.12, so both lines grow and shrink as a pair.
                m_aLabelPressStart2[iPlayerIndex].SetPosition(v2In + new Vector2(0, -0.1f) * fPulse);

                v2In += v2Dec;

                // The validate hint reads StartPlaying once the manager reports all instruments
                // chosen, so the same button icon now announces starting the game. Otherwise it
                // reads ValidateInstrument.
                if (CGame.m_ControllerManager.IsAllInstrumentChosen())
                {
                    m_LabelValidateInstrumentStartGame.SetText(CLocalization.GetLocText(ELocText.StartPlaying));
                }
                else
                {
                    m_LabelValidateInstrumentStartGame.SetText(CLocalization.GetLocText(ELocText.ValidateInstrument));
                }

                float   fDeltaTime = CGame.m_TimeManager.m_fDeltaTime;

                // These four objects of the slot get an explicit Update with the frame delta. The
                // press-start labels, index labels and ready backdrops get none in this loop.
                m_aLabel[iPlayerIndex].Update(fDeltaTime);
                
                m_aPanelMaster[iPlayerIndex].Update(fDeltaTime);
                m_aPanelController[iPlayerIndex].Update(fDeltaTime);
                m_aPanelPlayer[iPlayerIndex].Update(fDeltaTime);

                m_aLabelReady[iPlayerIndex].Update(fDeltaTime);
            }
        }
        /// <summary>
        /// Drawing is left entirely to the base menu.
        /// </summary>
        public override void Draw(GameTime a_GameTime)
        {
            base.Draw(a_GameTime);
        }
    }
}
