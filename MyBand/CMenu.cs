using Microsoft.Xna.Framework;

namespace MyBand
{
    /// <summary>
    /// Base of every menu. CMenuManager updates the stack from the top down: a menu transitions on
    /// over TransitionOnTime, hides over TransitionOffTime while a non-popup menu covers it, and
    /// after ExitScreen transitions off and removes itself from its manager.
    /// </summary>
    public abstract class CMenu
    {
        // MEMBERS /////////////////////////////////////////////////////////////
        protected float m_fTransitionOnTime;
        protected float m_fTransitionOffTime;
        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        protected float m_fTransitionPosition = 1.0f;
        protected EMenuState m_eMenuState = EMenuState.TransitionOn;
        protected bool m_bIsExiting;
        protected bool m_bIsPopup;
        protected bool m_bOtherMenuHasFocus;
        protected PlayerIndex? m_eControllingPlayer;
        protected CMenuManager m_MenuManager;
        ///////////////////////////////////////////////////////////// MEMBERS //


        // PROPERTIES //////////////////////////////////////////////////////////
        public float TransitionOnTime
        {
            get { return m_fTransitionOnTime; }
            protected set { m_fTransitionOnTime = value; }
        }

        public float TransitionOffTime
        {
            get { return m_fTransitionOffTime; }
            protected set { m_fTransitionOffTime = value; }
        }

        public float TransitionPosition
        {
            get { return m_fTransitionPosition; }
        }

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - m_fTransitionPosition * 255); }
        }

        public EMenuState MenuState
        {
            get { return m_eMenuState; }
        }

        public bool IsExiting
        {
            get { return m_bIsExiting; }
            protected internal set { m_bIsExiting = value; }
        }

        /// <summary>
        /// True while the menu has the focus and is on or coming on.
        /// </summary>
        public bool IsActive
        {
            get { return !m_bOtherMenuHasFocus && (m_eMenuState == EMenuState.TransitionOn || m_eMenuState == EMenuState.Active); }
        }

        /// <summary>
        /// A popup does not cover the menus under it.
        /// </summary>
        public bool IsPopup
        {
            get { return m_bIsPopup; }
            protected set { m_bIsPopup = value; }
        }

        public PlayerIndex? ControllingPlayer
        {
            get { return m_eControllingPlayer; }
            internal set { m_eControllingPlayer = value; }
        }

        public CMenuManager MenuManager
        {
            get { return m_MenuManager; }
            internal set { m_MenuManager = value; }
        }
        ////////////////////////////////////////////////////////// PROPERTIES //


        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Moves the transition by this frame's step of the game.
        /// </summary>
        public virtual void Update(bool a_bOtherMenuHasFocus, bool a_bCoveredByOtherMenu)
        {
            m_bOtherMenuHasFocus = a_bOtherMenuHasFocus;

            if (m_bIsExiting)
            {
                m_eMenuState = EMenuState.TransitionOff;
                if (!UpdateTransition(m_fTransitionOffTime, 1))
                    m_MenuManager.RemoveMenu(this);
            }
            else if (a_bCoveredByOtherMenu)
            {
                m_eMenuState = UpdateTransition(m_fTransitionOffTime, 1) ? EMenuState.TransitionOff : EMenuState.Hidden;
            }
            else
            {
                m_eMenuState = UpdateTransition(m_fTransitionOnTime, -1) ? EMenuState.TransitionOn : EMenuState.Active;
            }
        }

        /// <summary>
        /// Returns false once the transition has reached its end.
        /// </summary>
        private bool UpdateTransition(float a_fTime, int a_iDirection)
        {
            float fDelta = (a_fTime > 0.0f) ? CGame.m_TimeManager.m_fDeltaTime / a_fTime : 1.0f;

            m_fTransitionPosition += fDelta * a_iDirection;

            if (m_fTransitionPosition <= 0.0f || m_fTransitionPosition >= 1.0f)
            {
                m_fTransitionPosition = MathHelper.Clamp(m_fTransitionPosition, 0.0f, 1.0f);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called only on the active menu at the top of the stack.
        /// </summary>
        public virtual void HandleInput()
        {
        }

        public virtual void Draw(GameTime a_GameTime)
        {
        }

        /// <summary>
        /// Transitions the menu off, after which it removes itself from its manager.
        /// </summary>
        public void ExitScreen()
        {
            if (m_fTransitionOffTime == 0.0f)
                m_MenuManager.RemoveMenu(this);
            else
                m_bIsExiting = true;
        }
    }
}
