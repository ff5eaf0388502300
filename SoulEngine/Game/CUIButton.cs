/*
 * Draws a textured button with a label and, when focus management is on, steps a per-frame state
 * machine driven by pointer-over and input-down flags through normal, over, pressed, hold, release
 * and auto-repeat states. SetState lets callers force a state and swaps the texture to match.
 * Update advances the machine and re-syncs the quad and label to the control's position, size and
 * colour every frame. PRESSED, RELEASE and REPEAT_PRESSED each last one Update, so callers read
 * them through GetState as one-off events.
 */
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Tools;
using SoulEngine.Graphic;
using SoulEngine.Services;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Color = Microsoft.Xna.Framework.Color;

namespace SoulEngine.Game
{
    public class CUIButton : CUICtrl
    {
        /// <summary>
        /// The label gets 80% of the button size; a 200 by 50 button gets a 160 by 40 label.
        /// </summary>
        private const float TEXT_SIZE_RATIO = 0.8f;

        protected Texture2D m_TextureNormal;
        protected Texture2D m_TextureOver;
        protected Texture2D m_TexturePressed;

        protected C2DObject m_Object2D;
        protected CText2D m_Text2D = new CText2D();

        protected EButtonState m_eState;

        protected bool m_bManageFocus;
        protected bool m_bDisabled;

        protected bool m_bWithRepeat;            //Si le bouton supporte ou non de repeter son action si on reste appuie dessus
        /// <summary>
        /// Interval between repeats; it starts at the max on each press and drops by 0.05 per
        /// repeat down to the min.
        /// </summary>
        protected float m_fRepeatDuration;
        protected float m_fRepeatTimer;
        /// <summary>
        /// Delay before the first repeat once the button is held.
        /// </summary>
        protected float m_fBeforeRepeatDuration;
        protected float m_fBeforeRepeatTimer;
        protected float m_fRepeatDurationMin;
        protected float m_fRepeatDurationMax;

        /// <summary>
        /// Loads the three textures by asset name through the shared content manager. The quad is
        /// built from the base position and size as they stand now, and Update re-syncs them later.
        /// Defaults: repeat off, 0.5 s before the first repeat, and intervals from 0.20 s down to
        /// 0.05 s.
        /// </summary>
        public CUIButton(string a_strNormal, string a_strOver, string a_strPressed)
        {
            m_Object2D = new C2DObject(m_v2Position, m_v2Size, (string)null);

            CGraphicManager pGraphicManager = CGraphicManager.GetInstance();

            m_TextureNormal = pGraphicManager.GetContentManager().Load<Texture2D>(a_strNormal);
            m_TextureOver = pGraphicManager.GetContentManager().Load<Texture2D>(a_strOver);
            m_TexturePressed = pGraphicManager.GetContentManager().Load<Texture2D>(a_strPressed);

            m_Object2D.SetTexture(m_TextureNormal);

            CText2DManager.GetInstance().RegisterText2D(m_Text2D);
            m_bWithRepeat = false;
            m_fRepeatDurationMin = 0.05f;
            m_fRepeatDurationMax = 0.20f;
            m_fRepeatDuration = 0.20f;
            m_fRepeatTimer = m_fRepeatDuration;
            m_fBeforeRepeatDuration = 0.5f;
            m_fBeforeRepeatTimer = m_fBeforeRepeatDuration;
        }

        /// <summary>
        /// Same setup as the asset-name constructor, but it takes already loaded textures, so
        /// nothing is loaded here.
        /// </summary>
        public CUIButton(Texture2D a_Normal, Texture2D a_Over, Texture2D a_Pressed)
        {
            m_Object2D = new C2DObject(m_v2Position, m_v2Size, (string)null);

            m_TextureNormal = a_Normal;
            m_TextureOver = a_Over;
            m_TexturePressed = a_Pressed;

            m_Object2D.SetTexture(m_TextureNormal);

            CText2DManager.GetInstance().RegisterText2D(m_Text2D);
            m_bWithRepeat = false;
            m_fRepeatDurationMin = 0.05f;
            m_fRepeatDurationMax = 0.20f;
            m_fRepeatDuration = 0.20f;
            m_fRepeatTimer = m_fRepeatDuration;
            m_fBeforeRepeatDuration = 0.5f;
            m_fBeforeRepeatTimer = m_fBeforeRepeatDuration;
        }

        public void SetText(string a_strText)
        {
            m_Text2D.SetText(a_strText);
        }
        public string GetText()
        {
            return m_Text2D.GetText();
        }

        public override void SetVisible(bool a_bVisible)
        {
            m_Text2D.SetVisible(a_bVisible);
            m_Object2D.SetVisible(a_bVisible);
        }

        public void SetWithRepeat(bool a_bWithRepeat) { m_bWithRepeat = a_bWithRepeat; }
        public bool GetWithRepeat() { return m_bWithRepeat; }
        /// <summary>
        /// Also restarts the repeat timer; the PRESSED step in Update overwrites the interval with
        /// the max value, so this setting holds only until the next press.
        /// </summary>
        public void SetRepeatDuration(float a_fRepeatDuration) { m_fRepeatDuration = a_fRepeatDuration; m_fRepeatTimer = m_fRepeatDuration; }
        public float GetRepeatDuration() { return m_fRepeatDuration; }
        public void SetRepeatDurationMin(float a_fRepeatDuration) { m_fRepeatDurationMin = a_fRepeatDuration; }
        public float GetRepeatDurationMin() { return m_fRepeatDurationMin; }
        public void SetRepeatDurationMax(float a_fRepeatDuration) { m_fRepeatDurationMax = a_fRepeatDuration; }
        public float GetRepeatDurationMax() { return m_fRepeatDurationMax; }
        /// <summary>
        /// Also restarts the before-repeat countdown at the new value.
        /// </summary>
        public void SetBeforeRepeatDuration(float a_fRepeatDuration) { m_fBeforeRepeatDuration = a_fRepeatDuration; m_fBeforeRepeatTimer = m_fBeforeRepeatDuration; }
        public float GetBeforeRepeatDuration() { return m_fBeforeRepeatDuration; }


        public EButtonState GetState(){ return m_eState; }

        public void SetManageFocus(bool a_bManageFocus)
        {
            m_bManageFocus = a_bManageFocus;
        }

        /// <summary>
        /// Forces a state from outside: HOLD and REPEAT_PRESSED share the pressed texture and
        /// RELEASE shows the over texture, then the label and quad are re-synced the same way
        /// Update does. Overriding classes react to the new state after this runs.
        /// </summary>
        public virtual void SetState(EButtonState a_eButtonState)
        {
            m_eState = a_eButtonState;
            switch (m_eState)
            {
                case EButtonState.BUTTON_STATE_NORMAL:
                    m_Object2D.SetTexture(m_TextureNormal);
                    break;
                case EButtonState.BUTTON_STATE_OVER:
                    m_Object2D.SetTexture(m_TextureOver);
                    break;
                case EButtonState.BUTTON_STATE_PRESSED:
                    m_Object2D.SetTexture(m_TexturePressed);
                    break;
                case EButtonState.BUTTON_STATE_HOLD:
                    m_Object2D.SetTexture(m_TexturePressed);
                    break;
                case EButtonState.BUTTON_STATE_RELEASE:
                    m_Object2D.SetTexture(m_TextureOver);
                    break;
                case EButtonState.BUTTON_STATE_REPEAT_PRESSED:
                    m_Object2D.SetTexture(m_TexturePressed);
                    break;
            }

            m_Text2D.SetPosition(GetPosition());
            m_Object2D.SetPosition(GetPosition());

            m_Text2D.SetSize(GetSize() * TEXT_SIZE_RATIO);
            m_Object2D.SetSize(GetSize());

            m_Text2D.SetColor(m_Color);

            m_Object2D.UpdateObject();
        }

        /// <summary>
        /// Only a CUIPanel parent links the quad to the panel's own 2D object; any other parent
        /// leaves the quad unlinked.
        /// </summary>
        public override void SetParent(CUIObject a_Parent)
        {
            base.SetParent(a_Parent);
            if (m_Parent is CUIPanel)
            {
                CUIPanel pPanel = (CUIPanel)m_Parent;
                m_Object2D.SetParent(pPanel.Get2DObject());
            }
        }

        /// <summary>
        /// With focus management off, the state machine is skipped and only layout and tint are
        /// refreshed, so the state changes only through SetState.
        /// </summary>
        public override void Update(float a_fdt)
        {
            Vector2 pointer = Vector2.Zero;

            //Gestion de l'etat du bouton
            if (m_bManageFocus)
            {
                bool bInputDown = false;
                Vector2 UIInf = m_Object2D.GetInf();
                Vector2 UISup = m_Object2D.GetSup();
                // Inclusive bounds test: a pointer exactly on an edge counts as over.
                bool bPointerOver = (pointer.X >= UIInf.X && pointer.X <= UISup.X && pointer.Y >= UIInf.Y && pointer.Y <= UISup.Y);

                switch (m_eState)
                {
                    case (EButtonState.BUTTON_STATE_NORMAL):
                        {
                            if (bPointerOver)
                            {//si on survole le bouton
                                m_eState = EButtonState.BUTTON_STATE_OVER;
                            }
                            // Most cases set the texture of the state they started in, so a change
                            // made here shows on the next Update.
                            m_Object2D.SetTexture(m_TextureNormal);
                            break;
                        }
                    case (EButtonState.BUTTON_STATE_OVER):
                        {
                            if (!bPointerOver)
                            {//si la souris n'est plus sur le bouton
                                m_eState = EButtonState.BUTTON_STATE_NORMAL;
                            }
                            else if (bInputDown)
                            {//si on clic sur le bouton
                                m_eState = EButtonState.BUTTON_STATE_PRESSED;
                            }
                            m_Object2D.SetTexture(m_TextureOver);
                            break;
                        }
                    // PRESSED lasts one Update: if the input is still down, both repeat timers
                    // restart and the interval resets to the max before moving to HOLD, so each
                    // new press starts at the slow repeat rate again.
                    case EButtonState.BUTTON_STATE_PRESSED:
                        {
                            if (!bInputDown)
                            {//si on relache le bouton
                                m_eState = EButtonState.BUTTON_STATE_RELEASE;
                            }
                            else
                            {
                                m_fBeforeRepeatTimer = m_fBeforeRepeatDuration;    //Reset le timer
                                m_fRepeatDuration = m_fRepeatDurationMax;   //Reset la frequence de repetition
                                m_fRepeatTimer = m_fRepeatDuration;

                                m_eState = EButtonState.BUTTON_STATE_HOLD;
                            }
                            m_Object2D.SetTexture(m_TexturePressed);
                            break;
                        }
                    case (EButtonState.BUTTON_STATE_HOLD):
                        {
                            // Releasing over the button reports RELEASE; releasing elsewhere drops
                            // straight to NORMAL without a RELEASE.
                            if (!bInputDown)
                            {//si la souris le relache alors qu'elle etait au dessus
                                if (bPointerOver)
                                {
                                    m_eState = EButtonState.BUTTON_STATE_RELEASE;
                                    m_Object2D.SetTexture(m_TextureOver);
                                }
                                else
                                {//si la souris le relache alors qu'elle n'etait plus au dessu
                                    m_eState = EButtonState.BUTTON_STATE_NORMAL;
                                    m_Object2D.SetTexture(m_TextureNormal);
                                }

                            }
                            else
                            {
                                // Two-stage countdown: the before-repeat timer runs out first,
                                // then the repeat timer. A timer reaching zero is acted on only at
                                // the next Update. Without m_bWithRepeat the button stays in HOLD
                                // until released.
                                if (m_bWithRepeat)
                                {
                                    if (m_fBeforeRepeatTimer <= 0)
                                    {
                                        if (m_fRepeatTimer <= 0)
                                        {
                                            m_eState = EButtonState.BUTTON_STATE_REPEAT_PRESSED;
                                        }
                                        else
                                        {
                                            m_fRepeatTimer -= a_fdt;
                                        }
                                    }
                                    else
                                    {
                                        m_fBeforeRepeatTimer -= a_fdt;
                                    }
                                }

                                m_Object2D.SetTexture(m_TexturePressed);
                            }
                            break;
                        }
                    case (EButtonState.BUTTON_STATE_RELEASE):
                        {
                            // RELEASE lasts one Update and then always becomes OVER, even if the
                            // pointer has left; the OVER step moves it to NORMAL afterwards.
                            m_eState = EButtonState.BUTTON_STATE_OVER;

                            m_Object2D.SetTexture(m_TextureOver);
                            break;
                        }
                    case (EButtonState.BUTTON_STATE_REPEAT_PRESSED):
                        {
                            if (!bInputDown)
                            {//si on relache le bouton
                                m_eState = EButtonState.BUTTON_STATE_RELEASE;
                            }
                            else
                            {
                                // Each repeat shortens the interval by 0.05 s, clamped to the min,
                                // then returns to HOLD to count it down: 0.20 gives 0.15, 0.10,
                                // 0.05 and then stays at 0.05.
                                m_fRepeatDuration -= 0.05f;

                                if (m_fRepeatDuration < m_fRepeatDurationMin)
                                {
                                    m_fRepeatDuration = m_fRepeatDurationMin;
                                }

                                m_fRepeatTimer = m_fRepeatDuration;

                                m_eState = EButtonState.BUTTON_STATE_HOLD;
                            }
                            m_Object2D.SetTexture(m_TexturePressed);
                            break;
                        }
                }
            }

            // The label and quad follow the control's position, size and colour on every Update,
            // whether or not the state machine ran.
            m_Text2D.SetPosition(GetPosition());
            m_Object2D.SetPosition(GetPosition());

            m_Text2D.SetSize(GetSize() * TEXT_SIZE_RATIO);
            m_Object2D.SetSize(GetSize());

            m_Text2D.SetColor(m_Color);

            m_Object2D.UpdateObject();

            // Disabling only tints the quad gray and does not stop the state machine; the tint is
            // reapplied every Update, after UpdateObject.
            if (m_bDisabled)
            {
                CRenderable2DQuad pRenderable2DQuad = m_Object2D.GetRenderable();
                if (pRenderable2DQuad != null)
                {
                    pRenderable2DQuad.SetColor(Color.Gray);
                }
            }
            else
            {
                CRenderable2DQuad pRenderable2DQuad = m_Object2D.GetRenderable();
                if (pRenderable2DQuad != null)
                {
                    pRenderable2DQuad.SetColor(Color.White);
                }
            }
        }

        public void SetDisabled(bool a_bVal) { m_bDisabled = a_bVal; }
        public bool GetDisabled() { return m_bDisabled; }

        /// <summary>
        /// Releases the base control first, then the quad and the label this button owns.
        /// </summary>
        public override void Unload()
        {
            base.Unload();

            m_Object2D.Unload();
            m_Text2D.Unload();
        }
    }
}
