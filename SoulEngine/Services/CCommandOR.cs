/*
 * Combines two commands into one that is activated when either of them is, and forwards each
 * update to both.
 */
using Microsoft.Xna.Framework;

namespace SoulEngine.Services {
  public class CCommandOR:ICommand {
    //Constructor
    public CCommandOR(ICommand a_CommandFirst, ICommand a_CommandSecond) {
      m_CommandFirst = a_CommandFirst;
      m_CommandSecond = a_CommandSecond;
    }

    public ICommand GetCommandFirst() {
      return m_CommandFirst;
    }
    public ICommand GetCommandSecond() {
      return m_CommandSecond;
    }

    //Update
    public void Update(GameTime a_GameTime) {
      // Both children are updated on every call, even if only one is ever queried.
      m_CommandFirst.Update(a_GameTime);
      m_CommandSecond.Update(a_GameTime);
    }

    //Check
    public bool IsActivated() {
      // Short-circuits: when the first command is activated, the second's IsActivated is not
      // called.
      return m_CommandFirst.IsActivated() || m_CommandSecond.IsActivated();
    }

    protected ICommand m_CommandFirst;
    protected ICommand m_CommandSecond;
  }
}
