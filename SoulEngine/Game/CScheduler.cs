/*
 * Forwards each lifecycle call (Start, Update, Stop, Pause and Resume) to every registered
 * updatable in registration order. Because the scheduler is itself an updatable, one scheduler can
 * be registered inside another.
 */
using System.Collections.Generic;

using SoulEngine.Core;

namespace SoulEngine.Game
{
    public class CScheduler : IUpdatable
    {
        //liste d'updatables
        private List<IUpdatable> m_vUpdatables = new List<IUpdatable>();

        public void Start()
        {
            foreach (IUpdatable Updatable in m_vUpdatables)
            {
                Updatable.Start();
            }
        }

        public void Update(CTimeManager a_Time)
        {
            // appel à l'update de chaque updatables
            foreach (IUpdatable Updatable in m_vUpdatables)
            {
                // Registering or unregistering during this loop changes the list while it is being
                // enumerated, which List rejects with an InvalidOperationException.
                Updatable.Update(a_Time);
            }
        }

        public void Stop()
        {
            foreach (IUpdatable Updatable in m_vUpdatables)
            {
                Updatable.Stop();
            }
        }

        public void Pause()
        {
            foreach (IUpdatable Updatable in m_vUpdatables)
            {
                Updatable.Pause();
            }
        }

        public void Resume()
        {
            foreach (IUpdatable Updatable in m_vUpdatables)
            {
                Updatable.Resume();
            }
        }
        
        public void RegisterUpdatable(IUpdatable a_Updatable)
        {
            // The list accepts duplicates, so an item registered twice is called twice per pass,
            // and Remove drops only the first match.
            m_vUpdatables.Add(a_Updatable);
        }

        public void UnregisterUpdatable(IUpdatable a_Updatable)
        {
            m_vUpdatables.Remove(a_Updatable);
        }
    }
}
