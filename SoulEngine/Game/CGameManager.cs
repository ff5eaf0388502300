/*
 * Holds one shared instance that passes every lifecycle call (Start, Update, Stop, Pause, Resume)
 * and every registration on to a private CScheduler. Callers drive the registered updatables
 * through this manager, and the scheduler does the actual work.
 */
using SoulEngine.Core;

namespace SoulEngine.Game
{
    public class CGameManager : IUpdatable
    {
        //
        //Members Declaration
        //
        private static readonly CGameManager m_Instance = new CGameManager();
        /// <summary>
        /// Created with the manager and never replaced, so registrations and lifecycle state live
        /// in the scheduler rather than in this class.
        /// </summary>
        private CScheduler m_Scheduler = new CScheduler();

        //
        //Methods Implementation
        //
        public virtual void Start()
        {
            m_Scheduler.Start();
        }

        public virtual void Update(CTimeManager a_Time)
        {
            m_Scheduler.Update(a_Time);
        }

        public virtual void Stop()
        {
            m_Scheduler.Stop();
        }

        public virtual void Pause()
        {
            m_Scheduler.Pause();
        }

        public virtual void Resume()
        {
            m_Scheduler.Resume();
        }

        //Get Singleton
        public static CGameManager GetInstance() 
        { 
            return m_Instance; 
        }

        //Registering
        public void RegisterUpdatable(IUpdatable a_Updatable)
        {
            m_Scheduler.RegisterUpdatable(a_Updatable);
        }

        public void UnregisterUpdatable(IUpdatable a_Updatable)
        {
            m_Scheduler.UnregisterUpdatable(a_Updatable);
        }
    }
}
