namespace SoulEngine.Services
{
    /// <summary>
    /// A pad's vibration: the time left, in seconds, and the speed of each motor.
    /// </summary>
    public struct SPadRumble
    {
        public float m_fDuration;
        public float m_fLeftEngine;
        public float m_fRightEngine;
    }
}
