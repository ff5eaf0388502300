using System.Collections.Generic;

using SoulEngine.Core;

namespace SoulEngine.Game
{
    /// <summary>
    /// Classe de base des états
    /// </summary>
    public class CState
    {
        //classe permettant de stocker la transition ainsi que l'état vers lequel on va
        protected class CTransitionState
        {
            public CState m_State;
            public ITransition m_Transition;
            public CTransitionState(CState a_State, ITransition a_Transition)
            {
                m_State = a_State;
                m_Transition = a_Transition;
            }
        }
        //liste des transition possibes pour cet état
        protected List<CTransitionState> m_vTransitions = new List<CTransitionState>();
        /// <summary>
        /// ajoute une transition possible de l'état courant vers a_State
        /// </summary>
        /// <param name="a_State">etat vers lequel aller si a_Transition vaut true</param>
        /// <param name="a_Transition">ce qui va faire que l'on va de l'etat courant vers a_State</param>
        public void AddTransition(CState a_State, ITransition a_Transition)
        {
            CTransitionState NewTransitionState = new CTransitionState(a_State, a_Transition);
            m_vTransitions.Add(NewTransitionState);
        }
        /// <summary>
        /// supprime la transition vers a_State si elle existe
        /// </summary>
        /// <param name="a_State"></param>
        public void RemoveTransition(CState a_State)
        {
            foreach (CTransitionState Transition in m_vTransitions)
            {
                if (Transition.m_State == a_State)
                {
                    m_vTransitions.Remove(Transition);
                    return;
                }
            }
        }
        /// <summary>
        /// fonction appelée au passage dans cet état
        /// </summary>
        public virtual void Enter()
        {

        }
        /// <summary>
        /// fonction appelée à chaque update, mettra à jour les données de l'état si besoin
        /// </summary>
        /// <param name="a_Time"></param>
        /// <returns>etat vers lequel on va (this par défaut, c'est à dire soit l'état courant si pas de transition ou de changement d'état si une)</returns>
        public virtual CState Update(CTimeManager a_Time)
        {
            foreach (CTransitionState Transition in m_vTransitions)
            {
                if (Transition.m_Transition.Verify())
                    return Transition.m_State;
             }
            return this;
        }
        /// <summary>
        /// fonction appelée à la sortie de l'état courant
        /// </summary>
        public virtual void Exit()
        {

        }
    }
}
