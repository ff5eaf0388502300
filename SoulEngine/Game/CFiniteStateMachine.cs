/*
 * Runs one current state at a time: each Update asks the current state for its successor and, if a
 * different object comes back, exits the old state and enters the new one. Initialize must run
 * first, since Update and ChangeState both call into m_StateCurrent.
 */
using System.Collections.Generic;

using SoulEngine.Core;

namespace SoulEngine.Game
{
    public class CFiniteStateMachine : IUpdatable
    {
        /// <summary>
        /// Registry of states; Update and ChangeState never consult it, so a state need not be
        /// added here to be entered.
        /// </summary>
        protected List<CState> m_vStates = new List<CState>();

        protected CState m_StateCurrent;

        #region IUpdatable Members

        public void Start()
        {
        }

        public void Update(CTimeManager a_Time)
        {
            CState pNextState = m_StateCurrent.Update(a_Time);

            if (pNextState != m_StateCurrent)
            {
                ChangeState(pNextState);
            }
        }

        public void Stop()
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }
        #endregion

        public CState GetStateCurrent() {	return m_StateCurrent; }
        public void AddState(CState a_State)
        {
            m_vStates.Add(a_State); 
        }
        public void RemoveState(CState a_State)
        {
            m_vStates.Remove(a_State);
        }
        public void Initialize(CState a_State)
        {
            m_StateCurrent = a_State;
            m_StateCurrent.Enter();
        }
        public void ChangeState(CState a_State)
        {
            m_StateCurrent.Exit();
            m_StateCurrent = a_State;
            m_StateCurrent.Enter();
        }
    }
}
