/*
 * Combines two commands into one that is active only in a frame where both are active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CCommandAND : ICommand
    {
        protected ICommand m_CommandFirst;
        protected ICommand m_CommandSecond;

        public CCommandAND(ICommand a_CommandFirst, ICommand a_CommandSecond)
        {
            m_CommandFirst = a_CommandFirst;
            m_CommandSecond = a_CommandSecond;
        }

        public ICommand GetCommandFirst()
        {
            return m_CommandFirst;
        }
        public ICommand GetCommandSecond()
        {
            return m_CommandSecond;
        }

        public void Update(GameTime a_GameTime)
        {
            // Both children are updated every frame, even while the first is inactive, so each
            // keeps tracking its own input. The && in IsActivated only skips querying the second.
            m_CommandFirst.Update(a_GameTime);
            m_CommandSecond.Update(a_GameTime);
        }

        public bool IsActivated()
        {
            return m_CommandFirst.IsActivated() && m_CommandSecond.IsActivated();
        }
    };
}
