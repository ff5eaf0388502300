/*
 * Shows a panel for changing the shared tempo stored in CMenuStudio.m_fBpm. LoadContent adds a
 * separate background menu and builds a title, d-pad hints and a label with the current BPM. Each
 * Update reads the MetronomeDec and MetronomeInc actions and steps the tempo by 10, kept within 0
 * to BPM_MAX. It then pushes the value to CMenuStudio.m_Metronome and refreshes the label. Two
 * timers give auto-repeat while a direction is held, and Validate or Back removes both this menu
 * and its background.
 */
using SoulEngine.Game;
namespace MyBand
{
    class CMenuMetronome : CMenu
    {
        /// <summary>
        /// Upper clamp for the tempo. The lower clamp is 0, applied in Update.
        /// </summary>
        private const float BPM_MAX = 400.0f;

        protected CUIPanel m_Panel;
        protected CUILabel m_LabelMetronome;
        protected CUILabel m_LabelTitle;

        private CMenuBackground m_MenuBackground;

        protected CUIPanel m_PanelUp;
        protected CUIPanel m_PanelDown;

        /// <summary>
        /// Seconds left before the next repeat step while a direction is held. At or below zero,
        /// the next held frame applies a step.
        /// </summary>
        private float m_fHoldTimer;
        /// <summary>
        /// Seconds the current direction has been held. Past 1 second, the repeat delay drops from
        /// 0.15 to 0.04.
        /// </summary>
        private float m_fTotalHoldTimer;

        public CMenuMetronome()
        {
            TransitionOnTime = 0.0f;
            TransitionOffTime = 0.0f;

            m_fHoldTimer = 0.0f;
            m_fTotalHoldTimer = 0.0f;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The background is added as its own menu, so it has to be removed separately when
            // this menu closes, as Update does.
            m_MenuBackground = new CMenuBackground("Texture/Menu/msg_box", 0.11f, true);
            MenuManager.AddMenu(m_MenuBackground, ControllingPlayer);

            m_Panel = new CUIPanel();
            m_Panel.SetPosition(Microsoft.Xna.Framework.Vector2.Zero);
            m_Panel.SetSize(new Microsoft.Xna.Framework.Vector2(2.0f, 2.0f));
            m_Panel.SetColor(Microsoft.Xna.Framework.Color.White);
            m_Panel.SetVisible(true);

            m_LabelTitle = new CUILabel();
            m_LabelTitle.SetColor(Microsoft.Xna.Framework.Color.Black);
            m_LabelTitle.SetSize(new Microsoft.Xna.Framework.Vector2(1.0f, 0.18f));
            m_LabelTitle.SetPosition(new Microsoft.Xna.Framework.Vector2(0.0f, 0.7f));
            m_LabelTitle.SetText(CLocalization.GetLocText(ELocText.MetronomeSet));
            m_LabelTitle.SetVisible(true);
            m_Panel.AddObject(m_LabelTitle);
            
           CUIPanel upPanel = new CUIPanel("Texture/Menu/Button/dpad_up");
           upPanel.SetPosition(new Microsoft.Xna.Framework.Vector2(-0.43f, 0.2f));
           upPanel.SetSize(new Microsoft.Xna.Framework.Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            upPanel.SetColor(Microsoft.Xna.Framework.Color.White);
            upPanel.SetVisible(true);
            upPanel.SetLayerDepth(0.09f);
            m_Panel.AddObject(upPanel);

            CUILabel incLabel = new CUILabel();
            incLabel.SetColor(Microsoft.Xna.Framework.Color.White);
            incLabel.SetSize(new Microsoft.Xna.Framework.Vector2(0.9f, 0.15f));
            incLabel.SetPosition(new Microsoft.Xna.Framework.Vector2(0.1f, 0.2f));
            incLabel.SetText(CLocalization.GetLocText(ELocText.HowToMetronomeInc));
            incLabel.SetVisible(true);
            incLabel.SetAlign(CText2D.ETextAlign.Left);
            m_Panel.AddObject(incLabel);

            CUIPanel downPanel = new CUIPanel("Texture/Menu/Button/dpad_down");
            downPanel.SetPosition(new Microsoft.Xna.Framework.Vector2(-0.43f, 0.0f));
            downPanel.SetSize(new Microsoft.Xna.Framework.Vector2(0.1f, 0.1f * CGame.GetScreenRatio()));
            downPanel.SetColor(Microsoft.Xna.Framework.Color.White);
            downPanel.SetVisible(true);
            downPanel.SetLayerDepth(0.09f);
            m_Panel.AddObject(downPanel);

            CUILabel decLabel = new CUILabel();
            decLabel.SetColor(Microsoft.Xna.Framework.Color.White);
            decLabel.SetSize(new Microsoft.Xna.Framework.Vector2(0.9f, 0.15f));
            decLabel.SetPosition(new Microsoft.Xna.Framework.Vector2(0.1f, 0.0f));
            decLabel.SetText(CLocalization.GetLocText(ELocText.HowToMetronomeDec));
            decLabel.SetVisible(true);
            decLabel.SetAlign(CText2D.ETextAlign.Left);
            m_Panel.AddObject(decLabel);


            m_LabelMetronome = new CUILabel();
            m_LabelMetronome.SetColor(Microsoft.Xna.Framework.Color.White);
            m_LabelMetronome.SetSize(new Microsoft.Xna.Framework.Vector2(0.9f, 0.25f));
            m_LabelMetronome.SetPosition(new Microsoft.Xna.Framework.Vector2(0.0f, -0.3f));
            m_LabelMetronome.SetText("");

            m_LabelMetronome.SetVisible(true);
            m_LabelMetronome.SetAlign(CText2D.ETextAlign.Center);
            m_Panel.AddObject(m_LabelMetronome);

            // The cast truncates, so a tempo of 127.5 would show as 127. The same conversion is
            // used when the label is refreshed in Update.
            int iBpm = (int)CMenuStudio.m_fBpm;
            m_LabelMetronome.SetText(iBpm.ToString());
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            // Guards against unloading before LoadContent has created the panel.
            if (m_Panel != null)
            {
                m_Panel.Unload();
            }

        }

        public override void Update(bool a_bOtherScreenHasFocus, bool a_bCoveredByOtherScreen)
        {
  
            //update animation
            m_Panel.Update(CGame.m_TimeManager.m_fDeltaTime);
            base.Update(a_bOtherScreenHasFocus, a_bCoveredByOtherScreen);
            float fDeltaTime = CGame.m_TimeManager.m_fDeltaTime;

            bool bLabelUpdated = false;

            // Dec is tested first and Inc sits in the else branch. Holding both directions
            // therefore only decreases, and at most one step happens per frame.
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.MetronomeDec))
            {
                m_fTotalHoldTimer += fDeltaTime;
                // The first frame of a hold steps at once, because the timer was reset to 0 while
                // no direction was held.
                if (m_fHoldTimer <= 0.0f)
                {
                    CMenuStudio.m_fBpm -= 10;
                    // Keeps the tempo from going below zero, e.g. a tempo of 5 steps to -5 and is
                    // set to 0.
                    if (CMenuStudio.m_fBpm < 0)
                    {
                        CMenuStudio.m_fBpm = 0;
                    }
                    // The metronome gets each new value as soon as it is stepped, so nothing has
                    // to be applied when the menu closes.
                    CMenuStudio.m_Metronome.SetBpm(CMenuStudio.m_fBpm);

                    
                    // Example: holding from rest steps at once, then about every 0.15 s, which is
                    // roughly 6.7 steps a second. Once the total hold passes 1 s, it steps about
                    // every 0.04 s, or 25 a second.
                    if (m_fTotalHoldTimer > 1.0f)//if hold time, decrease faster
                    {
                        m_fHoldTimer = 0.04f;
                    }
                    else
                    {
                        m_fHoldTimer = 0.15f;
                    }
                    bLabelUpdated = true;
                }
                else
                {
                    // Counts the delay down by frame time. The step fires on the first frame where
                    // the delay is 0 or below, so real intervals round up to whole frames.
                    m_fHoldTimer -= fDeltaTime;
                }
            }
            else
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.MetronomeInc))
            {
                m_fTotalHoldTimer += fDeltaTime;
                if (m_fHoldTimer <= 0.0f)
                {
                    // Example: from 395 a step gives 405, which is clamped to 400.
                    CMenuStudio.m_fBpm += 10;
                    if (CMenuStudio.m_fBpm > BPM_MAX)
                    {
                        CMenuStudio.m_fBpm = BPM_MAX;
                    }
                       CMenuStudio.m_Metronome.SetBpm(CMenuStudio.m_fBpm);


                    if (m_fTotalHoldTimer > 1.0f)//if hold time, increase faster
                    {
                        m_fHoldTimer = 0.04f;
                    }
                    else
                    {
                        m_fHoldTimer = 0.15f;
                    }
                    bLabelUpdated = true;
                }
                else
                {
                    m_fHoldTimer -= fDeltaTime;
                }
            }
            else
            {
                // Releasing both directions clears both timers, so the next press steps at once
                // and starts again at the slow repeat rate.
                m_fHoldTimer = 0;
                m_fTotalHoldTimer = 0;
            }

            // The label is rewritten only on frames where a step fired.
            if (bLabelUpdated)
            {
                int iBpm = (int)CMenuStudio.m_fBpm;
                m_LabelMetronome.SetText(iBpm.ToString());
            }
            //quit
            if (CGame.m_ControllerManager.IsActionValid(EMenuAction.Validate) || CGame.m_ControllerManager.IsActionValid(EMenuAction.Back))
            {
                // Validate and Back both just close the menu, because the tempo was already
                // applied on each step. The background has to go too, since LoadContent added it
                // as a separate menu.
                MenuManager.RemoveMenu(this);
                MenuManager.RemoveMenu(m_MenuBackground);

            }
        }
    }
}
