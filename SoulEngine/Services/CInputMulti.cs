/*
 * Merges several CInput sources into one input. Each Update refreshes every source, keeps the
 * largest value, and derives a single PRESSED, HOLD, RELEASED or NONE state from the sources'
 * states. The constructor passes its arguments to the base and also adds them as the first source,
 * and AddInput appends more.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SoulEngine.Services
{
    public class CInputMulti : CInput
    {
        protected List<CInput> m_lInputs = new List<CInput>();

        public CInputMulti(EHardwareType a_eHardware, EInputId a_eId, PlayerIndex a_ePlayer) : base(a_eHardware, a_eId, a_ePlayer)
        {
            m_lInputs.Clear();
            AddInput(a_eHardware, a_eId, a_ePlayer);
        }

        //  Interface ============================================================================
        public void AddInput(EHardwareType a_eHardware, EInputId a_eId, PlayerIndex a_ePlayer)
        {
            CInput l_Input = new CInput(a_eHardware, a_eId, a_ePlayer);
            m_lInputs.Add(l_Input);
        }

        public override void Update()
        {
            bool l_bActiveBefore = false;
            bool l_bActiveNow = false;

            // The value restarts at zero each frame and only rises, so sources reporting zero or
            // less leave it at zero.
            m_fInputValue = 0;
            foreach (CInput l_Input in m_lInputs)
            {
                l_Input.Update();
                if (l_Input.GetState() == EInputState.PRESSED)
                    l_bActiveNow = true;
                else if (l_Input.GetState() == EInputState.HOLD)
                {
                    // A held source keeps the combined input active; a just released one does not.
                    l_bActiveBefore = true;
                }

                if (l_Input.GetValue() > m_fInputValue)
                    m_fInputValue = l_Input.GetValue();

            }


            // A source pressed this frame forces PRESSED. A held source moves the merged state to
            // HOLD, but turns a NONE or RELEASED merged state into PRESSED, so it still gets one
            // pressed frame. With no source down, PRESSED or HOLD becomes RELEASED and anything
            // else becomes NONE. Example: one key pressed, held, then let go gives PRESSED, HOLD,
            // RELEASED, then NONE.
            if (l_bActiveNow)
            {
                m_eState = EInputState.PRESSED;
            }
            else
            {
                if (l_bActiveBefore)
                {
                    if (m_eState == EInputState.PRESSED)
                    {
                        m_eState = EInputState.HOLD;
                    }
                    else if (m_eState == EInputState.HOLD)
                    {
                        m_eState = EInputState.HOLD;
                    }
                    else
                    {
                        m_eState = EInputState.PRESSED;
                    }
                }
                else
                {
                    if (m_eState == EInputState.PRESSED)
                    {
                        m_eState = EInputState.RELEASED;
                    }
                    else if (m_eState == EInputState.HOLD)
                    {
                        m_eState = EInputState.RELEASED;
                    }
                    else
                    {
                        m_eState = EInputState.NONE;
                    }
                }
            }
        }
    }
}
