/*
 * Cycles a button label through a list of strings: each press advances the index by one and wraps
 * to the start, whether the press comes from SetState or from the base Update. The list must hold
 * at least one text before a press or SetCurrentTextIndex, since both index into it and the wrap
 * divides by its count.
 */
using System;
using System.Collections.Generic;

using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace SoulEngine.Game
{
    public class CUIButtonDynamic : CUIButton
    {
        /// <summary>
        /// Index of the shown text; it starts at 0.
        /// </summary>
        protected uint m_ui32CurrentText;
        protected List<string> m_lTexts = new List<string>();
        

        public CUIButtonDynamic(string a_strNormal, string a_strOver, string a_strPressed)
            : base(a_strNormal, a_strOver, a_strPressed)
        {
        }

        public CUIButtonDynamic(Microsoft.Xna.Framework.Graphics.Texture2D a_Normal, Microsoft.Xna.Framework.Graphics.Texture2D a_Over, Microsoft.Xna.Framework.Graphics.Texture2D a_Pressed)
            : base(a_Normal, a_Over, a_Pressed)
        { }

        public string GetText(uint a_ui32Index) { return m_lTexts[(int)a_ui32Index]; }
        public uint GetCurrentTextIndex() { return m_ui32CurrentText; }
        /// <summary>
        /// The index is not range-checked; an index past the end makes the list indexer throw.
        /// </summary>
        public void SetCurrentTextIndex(uint a_ui32Index)
        {
            m_ui32CurrentText = a_ui32Index;
            m_Text2D.SetText(m_lTexts[(int)m_ui32CurrentText]);
        }

        public override void SetState(EButtonState a_eButtonState)
        {
            base.SetState(a_eButtonState);

            switch (m_eState)
            {
                case EButtonState.BUTTON_STATE_NORMAL:
                    break;
                case EButtonState.BUTTON_STATE_OVER:
                    break;
                case EButtonState.BUTTON_STATE_PRESSED:
                    // With three texts, index 2 becomes (2 + 1) % 3 = 0, back to the first text.
                    m_ui32CurrentText = (m_ui32CurrentText + 1) % ((uint)m_lTexts.Count);
                    m_Text2D.SetText(m_lTexts[(int)m_ui32CurrentText]);
                    break;
                case EButtonState.BUTTON_STATE_HOLD:
                    break;
                case EButtonState.BUTTON_STATE_RELEASE:
                    break;
                case EButtonState.BUTTON_STATE_REPEAT_PRESSED:
                    break;
            }
        }

        public override void Update(float a_fdt)
        {
            EButtonState eStateBefore = m_eState;
            base.Update(a_fdt);
            // Only a press that the base Update itself enters advances the label here; SetState
            // has already advanced it for a press set from outside.
            if (m_eState == EButtonState.BUTTON_STATE_PRESSED && eStateBefore != EButtonState.BUTTON_STATE_PRESSED)
            {
                m_ui32CurrentText = (m_ui32CurrentText + 1) % ((uint)m_lTexts.Count);
                m_Text2D.SetText(m_lTexts[(int)m_ui32CurrentText]);
            }
        }

        /// <summary>
        /// Every add shows the first text again but leaves the stored index as it was.
        /// </summary>
        public void AddText(string a_szText)
        {
            m_lTexts.Add(a_szText);
            m_Text2D.SetText(m_lTexts[0]);
        }
        public void RemoveText(string a_szText)
        {
            m_lTexts.Remove(a_szText);
        }
        public void RemoveAllTexts() { m_lTexts.Clear(); }

    };
}
