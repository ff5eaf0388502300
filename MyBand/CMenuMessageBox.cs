/*
 * A popup screen showing a message on the msg_box texture, optionally followed by localized lines
 * saying what A and B do. Each frame it reads input only from profile 0's player: Validate raises
 * Accepted and Back raises Cancelled, and either one then closes the screen. Draw fades the text
 * together with the screen's transition.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Game;

namespace MyBand
{
    class CMenuMessageBox : CMenuScreen
    {
        public event EventHandler<CPlayerIndexEventArgs> Accepted;

        public event EventHandler<CPlayerIndexEventArgs> Cancelled;

        CUILabel m_Message;

        protected Vector2 MessagePosition
        {
            get { return m_Message.GetPosition(); }
            set { m_Message.SetPosition(value); }
        }

        protected Vector2 MessageSize
        {
            get { return m_Message.GetSize(); }
            set { m_Message.SetSize(value); }
        }

        public CMenuMessageBox(string a_strMessage)
            : this(a_strMessage, true)
        { }

        public CMenuMessageBox(string a_strMessage, bool a_bIncludeUsageText)
            : base("", CGame.m_GraphicManager.GetContentManager().Load<Texture2D>("Texture/Menu/msg_box"))
        {
            // The usage lines are built in the current CGame language when the box is constructed,
            // so a later language change does not alter them.
            string usageText = "\nA = " + CLocalization.GetLocText(ELocText.MsgBoxExitAccept, CGame.m_eLanguage) +
                               "\nB = " + CLocalization.GetLocText(ELocText.MsgBoxExitCancel, CGame.m_eLanguage);

            string message;

            if (a_bIncludeUsageText)
            {
                message = a_strMessage + usageText;
            }
            else
            {
                message = a_strMessage;
            }

            m_Panel.SetSize(new Vector2(2, 2));
            m_Panel.SetColor(Color.White);
            m_Panel.SetLayerDepth(0.007f);

            m_Message = new CUILabel();
            m_Message.SetText(message);
            m_Message.SetSize(new Vector2(0.35f, 0.35f));
            m_Message.SetVisible(true);
            m_Message.SetTextDepth(0.005f);

            // The label is added to the panel, so it draws as part of the panel. Its text depth of
            // 0.005 is set apart from the panel's 0.007.
            m_Panel.AddObject(m_Message);

            // The screen is marked as a popup and fades in and out over 0.2 each way.
            IsPopup = true;

            TransitionOnTime = 0.2f;
            TransitionOffTime = 0.2f;
        }

        public override void LoadContent()
        {
        }

        public override void Draw(GameTime a_GameTime)
        {
            // The alpha follows TransitionAlpha, so the text fades together with the panel instead
            // of popping in.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            m_Message.SetColor(color);

            base.Draw(a_GameTime);
        }

        public override void HandleInput()
        {
            CControllerManager controllerManager = CGame.m_ControllerManager;

            int iPlayerIndex = (int)CProfileManager.GetPlayerIndex(0);

            // Validate is checked first, so if Validate and Back are both active in one frame,
            // only Accepted is raised.
            if (controllerManager.IsActionValid(EMenuAction.Validate, iPlayerIndex))
            {
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_ACCEPT);
                //Extended Menu Function
                if (Accepted != null)
                {
                    // Subscribers run before ExitScreen is called.
                    Accepted(this, new CPlayerIndexEventArgs((PlayerIndex)iPlayerIndex));
                }
                
                //Exit the current menu
                ExitScreen();
            }
            else if (controllerManager.IsActionValid(EMenuAction.Back, iPlayerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                MenuManager.PlaySound(EMenuSound.MENU_SOUND_BACK);

                if (Cancelled != null)
                {
                    Cancelled(this, new CPlayerIndexEventArgs((PlayerIndex)iPlayerIndex));
                }

                ExitScreen();
            }
        }
    }
}
