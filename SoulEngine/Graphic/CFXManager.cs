/*
 * Keeps one process-wide list of 2D particle emitters. CreateParticleEmitter2D builds an emitter,
 * configures it and records it. Update, called every frame from the game loop, advances each
 * recorded emitter in creation order.
 */
using System.Collections.Generic;
using SoulEngine.Core;

namespace SoulEngine.Graphic
{
    /// <summary>
    /// Creates the 2D particle emitters and updates each of them once a frame.
    /// </summary>
    public class CFXManager
    {
        private static readonly CFXManager m_Instance = new CFXManager();
        /// <summary>
        /// Emitters are only added, never removed, so each one is updated for the rest of the run.
        /// </summary>
        protected List<CParticleEmitter2D> m_vEmitters2D = new List<CParticleEmitter2D>();

        public static CFXManager GetInstance()
        {
            return m_Instance;
        }

        public CParticleEmitter2D CreateParticleEmitter2D(int a_iPoolSize, float a_fLayer, string a_strTexture)
        {
            CParticleEmitter2D emitter = new CParticleEmitter2D();
            emitter.CreateEmitter(a_iPoolSize, a_fLayer, a_strTexture);
            m_vEmitters2D.Add(emitter);
            return emitter;
        }

        public void Update(CTimeManager a_TimeManager)
        {
            foreach (CParticleEmitter2D emitter in m_vEmitters2D)
            {
                emitter.Update(a_TimeManager);
            }
        }
    }
}
