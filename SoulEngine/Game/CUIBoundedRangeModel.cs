/*
 * A numeric setting widget built from a title label, a value label and decrease and increase
 * buttons, all added to the parent panel in the constructor. Update must be called every frame.
 * Buttons that support repeat step the value by m_fStep and clamp it to the range. A left click
 * inside the value label enters a typing mode, where number pad digits, comma, Delete, Backspace
 * and D6 edit the value directly and without clamping. New key presses are found by comparing
 * against last frame's key states, which the end of Update stores in a bit array.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Graphic;
using SoulEngine.Tools;

namespace SoulEngine.Game
{
    public class CUIBoundedRangeModel
    {
        protected CUILabel m_LabelTitle;
        protected CUILabel m_LabelValue;
        protected CUIButton m_ButtonDecrease;
        protected CUIButton m_ButtonIncrease;
        protected float m_fValue;
        protected float m_fValueMin;
        protected float m_fValueMax;
        protected float m_fStep;
        protected Vector2 m_v2MousePos;
        /// <summary>
        /// True while the last left press landed on the value label; it stays set until a press
        /// lands elsewhere.
        /// </summary>
        protected bool m_bSetValue;
        /// <summary>
        /// Last frame's key states: bits 0 to 9 for NumPad0 to NumPad9, 10 Delete, 11 comma, 12 D6,
        /// 13 Back.
        /// </summary>
        protected CBitArray m_baKeyPressed;
        /// <summary>
        /// Set by comma; digits typed afterwards go after the decimal point.
        /// </summary>
        protected bool m_bSetDecimal;
        /// <summary>
        /// Count of decimal digits typed since the comma; it gives the place of the next one.
        /// </summary>
        protected int m_iDecimalCount;
        public CUIBoundedRangeModel(String a_strTitle,
                                    float a_fValueDefault, 
                                    float a_fValueMin,
                                    float a_fValueMax,
                                    float a_fStep,
                                    CUIPanel a_Parent, 
                                    String a_strNormal,
                                    String a_strOver,
                                    String a_strPressed)
        {
            // Shared size and layout: title at -0.5, decrease at 0.2, value at 0.5 and increase at
            // 0.8 from the origin.
            Vector2 v2TempSize = new Vector2(0.1f, 0.1f);
            Vector2 v2Pos = new Vector2(0.0f, 0.0f);
            m_LabelTitle = new CUILabel();
            m_LabelTitle.SetColor(Color.White);
            m_LabelTitle.SetPosition(v2Pos + new Vector2(-0.5f, 0));
            m_LabelTitle.SetSize(v2TempSize);
            m_LabelTitle.SetText(a_strTitle);
            m_LabelTitle.SetVisible(true);
            a_Parent.AddObject(m_LabelTitle);

            // The default is stored as given, without clamping to min and max.
            m_fValue = a_fValueDefault;
            m_fValueMin = a_fValueMin;
            m_fValueMax = a_fValueMax;
            m_fStep = a_fStep;

            m_LabelValue = new CUILabel();
            m_LabelValue.SetColor(Color.White);
            m_LabelValue.SetPosition(v2Pos + new Vector2(0.5f, 0));
            m_LabelValue.SetSize(v2TempSize);
            m_LabelValue.SetText(m_fValue.ToString());
            m_LabelValue.SetVisible(true);
            a_Parent.AddObject(m_LabelValue);

            m_ButtonDecrease = new CUIButton(a_strNormal, a_strOver, a_strPressed);
            m_ButtonDecrease.SetText("<");
            m_ButtonDecrease.SetPosition(v2Pos + new Vector2(0.2f, 0.0f));
            m_ButtonDecrease.SetSize(v2TempSize * 0.5f);
            m_ButtonDecrease.SetVisible(true);
            m_ButtonDecrease.SetState(EButtonState.BUTTON_STATE_NORMAL);
            m_ButtonDecrease.SetManageFocus(true);
            m_ButtonDecrease.SetColor(Color.Black);
            // Repeat lets a held button report BUTTON_STATE_REPEAT_PRESSED, which Update treats as
            // one more step on each such frame.
            m_ButtonDecrease.SetWithRepeat(true);
            a_Parent.AddObject(m_ButtonDecrease);

            m_ButtonIncrease = new CUIButton(a_strNormal, a_strOver, a_strPressed);
            m_ButtonIncrease.SetText(">");
            m_ButtonIncrease.SetPosition(v2Pos + new Vector2(0.8f, 0.0f));
            m_ButtonIncrease.SetSize(v2TempSize * 0.5f);
            m_ButtonIncrease.SetVisible(true);
            m_ButtonIncrease.SetState(EButtonState.BUTTON_STATE_NORMAL);
            m_ButtonIncrease.SetManageFocus(true);
            m_ButtonIncrease.SetColor(Color.Black);
            m_ButtonIncrease.SetWithRepeat(true);
            a_Parent.AddObject(m_ButtonIncrease);

            m_v2MousePos = Vector2.Zero;
            m_bSetValue = false;
            m_bSetDecimal = false;
            m_iDecimalCount = 0;

            m_baKeyPressed = new CBitArray();
            m_baKeyPressed.ClearArray();
        }

        public float GetValue()
        {
            return m_fValue;
        }

        public void SetValue(float a_fValue)
        {
            // Not clamped to the range; the label text is refreshed at once.
            m_fValue = a_fValue;
            m_LabelValue.SetText(m_fValue.ToString());
        }

        public void SetValueMax(float a_fValue)
        {
            // The current value is not re-clamped; a value above the new max stays there until an
            // increase step clamps it.
            m_fValueMax = a_fValue;
        }

        public void SetPosition(Vector2 a_v2Pos)
        {
            m_LabelTitle.SetPosition(a_v2Pos + new Vector2(-0.5f, 0));
            m_LabelValue.SetPosition(a_v2Pos + new Vector2(0.5f, 0));
            m_ButtonDecrease.SetPosition(a_v2Pos + new Vector2(0.3f, 0.0f));
            // Same offsets as the constructor, except that the buttons sit at 0.3 and 0.7 instead
            // of 0.2 and 0.8.
            m_ButtonIncrease.SetPosition(a_v2Pos + new Vector2(0.7f, 0.0f));
        }

        public void SetSize(Vector2 a_v2Size)
        {
            m_LabelTitle.SetSize(a_v2Size);
            m_LabelValue.SetSize(a_v2Size);
            // The buttons stay half the label size.
            m_ButtonDecrease.SetSize(a_v2Size * 0.5f);
            m_ButtonIncrease.SetSize(a_v2Size * 0.5f);
        }

        public void Update(float a_fdt)
        {
            // Decrease is checked first, so it wins if both buttons report in one frame; e.g.
            // value 0.5, step 1, min 0 gives -0.5, clamped to 0.
            if(m_ButtonDecrease.GetState() == EButtonState.BUTTON_STATE_RELEASE
               || m_ButtonDecrease.GetState() == EButtonState.BUTTON_STATE_REPEAT_PRESSED)
            {
                m_fValue -= m_fStep;
                if(m_fValue < m_fValueMin)
                {
                    m_fValue = m_fValueMin;
                }
                m_LabelValue.SetText(m_fValue.ToString());
            }
            else if(m_ButtonIncrease.GetState() == EButtonState.BUTTON_STATE_RELEASE
                    || m_ButtonIncrease.GetState() == EButtonState.BUTTON_STATE_REPEAT_PRESSED)
            {
                // E.g. value 9.5, step 1, max 10 gives 10.5, clamped to 10.
                m_fValue += m_fStep;
                if(m_fValue > m_fValueMax)
                {
                    m_fValue = m_fValueMax;
                }
                m_LabelValue.SetText(m_fValue.ToString());
            }

            KeyboardState keystate = Keyboard.GetState();

            MouseState state = Mouse.GetState();
            // Edits only while the label was last clicked and the button is up; at most one edit
            // per frame, chosen in the order Delete, comma, D6, Backspace, digits.
            if(m_bSetValue && state.LeftButton == ButtonState.Released)
            {
                // Each key also tests its bit from last frame, so holding a key edits only once.
                if(keystate.IsKeyDown(Keys.Delete) && !m_baKeyPressed.GetBit(10))
                {
                    m_bSetDecimal = false;
                    m_iDecimalCount = 0;
                    // Delete resets to zero, raised to the minimum if the minimum is above zero,
                    // and leaves decimal mode.
                    m_fValue = 0.0f;
                    if(m_fValue < m_fValueMin)
                    {
                        m_fValue = m_fValueMin;
                    }
                }
                else if(keystate.IsKeyDown(Keys.OemComma) && !m_baKeyPressed.GetBit(11) && !m_bSetDecimal)
                {
                    // A second comma is ignored while decimal mode is on.
                    m_bSetDecimal = true;
                    m_iDecimalCount = 0;
                }
                else if(keystate.IsKeyDown(Keys.D6) && !m_baKeyPressed.GetBit(12))
                {
                    // D6 flips the sign of the value.
                    m_fValue = -m_fValue;
                }
                else if(keystate.IsKeyDown(Keys.Back) && !m_baKeyPressed.GetBit(13))
                {
                   if(m_bSetDecimal)
                   {
                       // Backspace with no decimals typed yet only leaves decimal mode.
                       if(m_iDecimalCount == 0)
                       {
                           m_bSetDecimal = false;
                       }
                       else
                       {
                           // Drops the last decimal digit by truncating toward zero at one place
                           // fewer; e.g. 3.25 with count 2 gives count 1, int(32.5) = 32, then
                           // about 3.2.
                           m_iDecimalCount--;
                           int i = (int)(m_fValue * (float)(Math.Pow(10, m_iDecimalCount)));
                           m_fValue = i * (float)(Math.Pow(0.1, m_iDecimalCount));
                       }
                    }
                    else
                    {
                        // Outside decimal mode, Backspace drops the last integer digit and any
                        // fraction; e.g. 123 becomes 12, and -7 becomes 0.
                        int i = (int)(m_fValue * 0.1f);
                        m_fValue = i;
                    }
                }
                else
                {
                    bool bPressed = false;
                    int iValue = 0;
                    // Keys are scanned in order and iValue is overwritten, so when several are
                    // newly pressed the highest digit is used.
                    for(int i = (int)Keys.NumPad0; i < (int)Keys.NumPad9 + 1; i++)
                    {
                        if(keystate.IsKeyDown((Keys)i) && !m_baKeyPressed.GetBit(i-(int)Keys.NumPad0))
                        {
                            bPressed = true;
                            iValue = i-(int)Keys.NumPad0;
                        }
                    }
                    if(bPressed)
                    {
                        if(m_bSetDecimal)
                        {
                            m_iDecimalCount++;
                            // Each decimal digit lands one place further right, e.g. 3 then digit
                            // 5 with count 1 gives 3.5, and -3 gives -3.5.
                            m_fValue += (m_fValue < 0.0f ? -iValue : iValue) / (float)(Math.Pow(10, m_iDecimalCount));
                        }
                        else
                        {
                            // A value in [0, 1), such as the 0 left by Delete, is replaced by the
                            // digit rather than shifted; e.g. 0.4 then 7 gives 7, while 12 then 7
                            // gives 127.
                            if(m_fValue >= 0.0f && m_fValue < 1.0f)
                            {
                                m_fValue = 0.0f;
                            }
                            // Typed digits are not clamped to min or max; a negative value gains
                            // its digit away from zero too.
                            m_fValue *= 10.0f;
                            m_fValue += m_fValue < 0.0f ? -iValue : iValue;
                        }
                    }
                }

                // The label is rewritten every frame in editing mode, even when nothing changed.
                m_LabelValue.SetText(m_fValue.ToString());
            }
            else
            {
                // Each frame with the button down decides editing mode again, by whether the
                // pointer is inside the value label's box.
                if(state.LeftButton == ButtonState.Pressed)
                {
                    // The label's position is its centre, so the box reaches half its size each
                    // way.
                    Vector2 v2Min = m_LabelValue.GetPosition() - m_LabelValue.GetSize() * 0.5f;
                    Vector2 v2Max = m_LabelValue.GetPosition() + m_LabelValue.GetSize() * 0.5f;
                    // The pointer in the labels' units: -1 to 1 with y up, shrunk to the safe area as
                    // they are drawn.
                    Viewport viewport = CGraphicManager.GetInstance().GetGraphicsDeviceManager().GraphicsDevice.Viewport;
                    // E.g. x 400 on an 800 wide viewport gives 0 before the division by the safe
                    // zone ratio.
                    m_v2MousePos = new Vector2(2.0f * state.X / viewport.Width - 1.0f, 1.0f - 2.0f * state.Y / viewport.Height) / CGraphicManager.PLATFORM_SAFE_ZONE_RATIO;
                    m_bSetValue = (m_v2MousePos.X >= v2Min.X) && (m_v2MousePos.X <= v2Max.X)
                                    && (m_v2MousePos.Y >= v2Min.Y) && (m_v2MousePos.Y <= v2Max.Y);
                }
            }

            // Stored after handling and on every frame, even outside editing mode, so a key
            // already held when editing starts does not fire.
            for(int i = (int)Keys.NumPad0; i < (int)Keys.NumPad9 + 1; i++)
            {
                m_baKeyPressed.SetBit(i-(int)Keys.NumPad0, keystate.IsKeyDown((Keys)i));
            }

            m_baKeyPressed.SetBit(10, keystate.IsKeyDown(Keys.Delete));
            m_baKeyPressed.SetBit(11, keystate.IsKeyDown(Keys.OemComma));
            m_baKeyPressed.SetBit(12, keystate.IsKeyDown(Keys.D6));
            m_baKeyPressed.SetBit(13, keystate.IsKeyDown(Keys.Back));
        }
    }
}
