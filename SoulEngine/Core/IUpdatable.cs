namespace SoulEngine.Core
{
    /// <summary>
    /// An object driven once a frame by a scheduler: started, updated, paused, resumed and stopped.
    /// </summary>
    public interface IUpdatable
    {
        void Start();
        void Update(CTimeManager a_TimeManager);
        void Stop();
        void Pause();
        void Resume();
    }
}
