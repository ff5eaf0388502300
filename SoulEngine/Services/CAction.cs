/*
 * Wraps one ICommand and forwards activation queries to it; SetCommand can swap the command at any
 * time.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Services {
  public class CAction {
    //Constructor
    public CAction(ICommand a_Command) {
      m_Command = a_Command;
    }

    //Get
    public ICommand GetCommand() {
      return m_Command;
    }

    //Set
    public void SetCommand(ICommand a_Command) {
      m_Command = a_Command;
    }

    public bool IsActivated() {
      // Throws NullReferenceException if the command is null.
      return m_Command.IsActivated();
    }

    protected ICommand m_Command;
  }
}
