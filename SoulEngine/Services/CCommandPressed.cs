/*
 * Turns one CInput into a command that is active whenever that input reports IsPressed. Update
 * refreshes the wrapped input and does not pass on the GameTime it receives. IsActivated only
 * reads the input, so its answer reflects the state the input held after its last Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;
using SoulEngine.Graphic;

namespace SoulEngine.Services
{
    #region Command on pressed state

    //-----------------------------------------------------
    // Name : CCommandPressed
    //-----------------------------------------------------
    public class CCommandPressed : ICommand
    {
        #region CCommandPressed variable
        /// <summary>
        /// The single input this command reads. It is set once in the constructor, and GetInput
        /// returns the same reference to callers.
        /// </summary>
        protected CInput	m_Input;
        #endregion

        #region Constructor
        //-----------------------------------------------------
        // Name : CCommandPressed
        //-----------------------------------------------------
        public CCommandPressed( CInput a_Input )
        {
            this.m_Input			= a_Input;
        }
        #endregion

        #region Getter
        //-----------------------------------------------------
        // Name : GetInput
        //-----------------------------------------------------
        public CInput GetInput()
        {
            return this.m_Input;
        }
        #endregion

        #region interface
        //-----------------------------------------------------
        // Name : Update
        //-----------------------------------------------------
        public void Update( GameTime a_GameTime )
        {
            // The game time is not passed on, because CInput.Update is called here with no
            // arguments.
            this.m_Input.Update();
        }
        //-----------------------------------------------------
        // Name : IsActivated
        //-----------------------------------------------------
        public bool IsActivated( )
        {
            // Active only on the frame the input is pressed; CCommandHold covers the frames after.
            return this.m_Input.IsPressed();
        }
        //-----------------------------------------------------
        #endregion
    }
    #endregion
}
