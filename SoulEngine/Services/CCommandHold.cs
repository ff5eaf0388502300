/*
 * Wraps a single CInput as a command: Update refreshes the input, and the command is active for as
 * long as the input reports being held.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CCommandHold: ICommand
    {
        protected CInput m_Input;

        public CCommandHold(CInput a_Input)
        {
            m_Input = a_Input;
        }

        public CInput GetInput()
        {
            return m_Input;
        }   

        public void Update(GameTime a_GameTime)
        {
            m_Input.Update();
        }

        public bool IsActivated()
        {
            return m_Input.IsHold();
        }
    };
}
