/*
 * Keeps a fixed pool of 2D particles that share one texture and fires them in bursts.
 * CreateEmitter fills the pool; Update advances every particle each frame and, while the emitter
 * is activated, calls Impulse whenever the timer passes the next launch time, which Impulse
 * restarts. Impulse reuses only particles not already launched, so the pool size caps how many are
 * alive at once. When the texture holds several frames in a square grid, UV rectangles pick a
 * frame either at random at launch or from each particle's age.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Tools;

namespace SoulEngine.Graphic
{
    public class CParticleEmitter2D : IUnloadable
    {
        protected CParticleEmitter2DSettings m_Settings = new CParticleEmitter2DSettings();
        protected int m_iPoolSize = 1;
        protected List<CParticle2D> m_vParticles = new List<CParticle2D>();
        protected bool m_bActivated = false;
        protected float m_fTimer = 0.0f;
        protected float m_fNextLaunchTime = 0.0f;
        /// <summary>
        /// Number of animation frames in the texture; 1 disables all frame UV updates.
        /// </summary>
        protected int m_iNbFrame = 1;
        protected bool m_bRandomFrame;
        protected string m_strTextureName = null;
        protected Vector2 m_v2Position;

        #region gerters
        public string GetTextureName() { return m_strTextureName; }
        #endregion

        #region seters
        public void SetPosition(Vector2 a_v2Pos) { m_v2Position = a_v2Pos; }
        #endregion 
        /// <summary>
        /// Loads the texture once through the graphics manager's content manager and gives that
        /// instance to every new particle; a null name leaves particles untextured. Particles are
        /// appended to the existing pool, and the frame count keeps its current value.
        /// </summary>
        public void CreateEmitter(int a_iPoolSize, float a_fLayer,string a_strTexture)
        {
            Texture2D texture = null;
            if (a_strTexture != null)
            {
                m_strTextureName = a_strTexture;
                texture = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(a_strTexture);
            }
            for (int i = 0; i < a_iPoolSize; i++)
            {
                CParticle2D particle = new CParticle2D();
                
                particle.Initialize(texture);
                particle.GetRenderable().SetLayerDepth(a_fLayer);
                m_vParticles.Add(particle);
            }
            m_bActivated = false;
        }
        /// <summary>
        /// Same as the overload above, and also sets the frame count and whether each particle gets
        /// a random frame at launch or animates through the frames over its lifetime.
        /// </summary>
        public void CreateEmitter(int a_iPoolSize, float a_fLayer,string a_strTexture, int a_iFrameNumber, bool a_bRandomFrame)
        {
            Texture2D texture = null;
            if (a_strTexture != null)
            {
                m_strTextureName = a_strTexture;
                texture = CGraphicManager.GetInstance().GetContentManager().Load<Texture2D>(a_strTexture);
            }
            for (int i = 0; i < a_iPoolSize; i++)
            {
                CParticle2D particle = new CParticle2D();

                particle.Initialize(texture);
                particle.GetRenderable().SetLayerDepth(a_fLayer);
                m_vParticles.Add(particle);
            }
            m_iNbFrame = a_iFrameNumber;
            m_bRandomFrame = a_bRandomFrame;
            m_bActivated = false;

        }

        public void Render()
        {

        }
        /// <summary>
        /// Launched particles keep updating while the emitter is deactivated, so switching it off
        /// stops new bursts but lets existing particles finish.
        /// </summary>
        public void Update(CTimeManager a_TimeManager)
        {
            float dt;
            if (m_Settings.bUseRealTime)
            {
                dt = a_TimeManager.m_fRealDeltaTime;
            }
            else
            {
                dt = a_TimeManager.m_fDeltaTime;
            }
            if (m_bActivated)
            {
                m_fTimer += dt;
                if (m_fTimer >= m_fNextLaunchTime)
                {
                    Impulse(m_v2Position);
                    // Measured from the timer Impulse just reset to zero. Example: a gap of 0.5
                    // and a bias of 0.1 with a random value of -0.5 bring the next burst 0.45
                    // seconds later.
                    m_fNextLaunchTime = m_Settings.fEmittionGape + CRandom.GetRandomAround0() * m_Settings.fEmittionGapeBias;
                }
            }
            foreach (CParticle2D particle in m_vParticles)
            {
                particle.Update(dt);

                if (particle.IsLaunched() && m_iNbFrame > 1 && m_bRandomFrame == false)
                {
                    // Age over lifetime gives progress; clamping to 0.99 keeps the frame index
                    // below the frame count, and the speed coefficient lets the animation loop
                    // several times, with the modulo wrapping the index.
                    float animRatio = particle.GetCurrentTime() / particle.GetTotalTime();

                    if (animRatio >= 1.0f)
                        animRatio = 0.99f;

                    animRatio *= m_Settings.fAnimationSpeedCoef;

                    // Example with 6 frames, progress 0.5 and coefficient 1: frame 3, grid width
                    // ceil(sqrt 6) = 3, so U = 0, V = 1 and the UV rectangle spans 0 to 1/3 across
                    // and 1/3 to 2/3 down. Frames are read row by row and the same fraction is
                    // used for height.
                    int currentFrame = (int)(animRatio * m_iNbFrame);
                    currentFrame = currentFrame % m_iNbFrame;
                    int widthFrameNumber = (int)Math.Ceiling(Math.Sqrt(m_iNbFrame));

                    int U = currentFrame % widthFrameNumber;
                    int V = currentFrame / widthFrameNumber;

                    float frameWidth = 1.0f / widthFrameNumber;

                    CRenderable2DQuad renderable = particle.GetRenderable();
                    renderable.SetTextureUV(frameWidth * U, frameWidth * (1 + U), frameWidth * V, frameWidth * (1 + V));
                }


            }
        }

        public void SetSettings(CParticleEmitter2DSettings a_cSettings)
        {
            m_Settings = a_cSettings;
        }
        public CParticleEmitter2DSettings GetSettings()
        {
            return m_Settings;
        }

        /// <summary>
        /// Only a change of state resets the timers; with the next launch time at zero, the first
        /// Update after activation fires a burst at once.
        /// </summary>
        public void ActivateEmitter(bool a_bActivate)
        {
            if (m_bActivated != a_bActivate)
            {
                m_bActivated = a_bActivate;

                m_fTimer = 0.0f;
                m_fNextLaunchTime = 0.0f;
            }
        }
        /// <summary>
        /// Launches the base count plus a random extra, taking free particles in pool order; if the
        /// pool runs out, the rest are dropped, not queued.
        /// </summary>
        public void Impulse(Vector2 a_v2Pos)
        {
            /**
             * on lance le nombre de particules necéssaires tout en respectant la taille du pool
             */
            
            int nParticles = m_Settings.iNbParticle + CRandom.GetRandomInt(m_Settings.iNbParticleBias);
            for (int i = 0; i < m_vParticles.Count && nParticles > 0; i++)
            {
                if (m_vParticles[i].IsLaunched() == false)
                {
                    Vector2 v2Pos = a_v2Pos;

                    if (m_Settings.bEmittionBoxOriented == false)
                    {
                        v2Pos.X += m_Settings.v2EmissionBox.X * CRandom.GetRandomAround0();
                        v2Pos.Y += m_Settings.v2EmissionBox.Y* CRandom.GetRandomAround0();
                    }
                    else
                    {
                        v2Pos.X += m_Settings.v2EmissionBox.X * CRandom.GetRandomAround0();
                        v2Pos.Y += m_Settings.v2EmissionBox.Y * CRandom.GetRandomAround0();
                    }

                    m_vParticles[i].LaunchParticle(m_Settings, v2Pos);

                    if (m_iNbFrame > 1)
                    {
                        int currentFrame;
                        // Random-frame particles keep the frame chosen here for life, since Update
                        // animates only when random frames are off; sequential ones start on frame
                        // 0.
                        if (m_bRandomFrame == true)
                            currentFrame = CRandom.GetRandomInt(m_iNbFrame);
                        else
                            currentFrame = 0;
                        int widthFrameNumber = (int)Math.Ceiling(Math.Sqrt(m_iNbFrame));

                        int U = currentFrame % widthFrameNumber;
                        int V = currentFrame / widthFrameNumber;

                        float frameWidth = 1.0f / widthFrameNumber;

                        CRenderable2DQuad renderable = m_vParticles[i].GetRenderable();
                        renderable.SetTextureUV(frameWidth * U, frameWidth * (1 + U), frameWidth * V, frameWidth * (1 + V));
                    }

                    nParticles--;
                }
            }
            // Because the timer resets here, a manual Impulse also delays the next timed burst.
            m_fTimer = 0.0f;
        }
        public void ApplyNewAccelerationToParticles()
        {
            foreach (CParticle2D particle in m_vParticles)
            {
                particle.ApplyNewAcceleration(m_Settings);
            }
        }
        public void TimedParticleKill(float a_fTime)
        {
            foreach (CParticle2D particle in m_vParticles)
            {
                particle.TimedParticleKill(a_fTime);
            }
        }

        #region gerets
        public int GetParticleNb() { return m_vParticles.Count; }
        public CParticle2D GetParticle(int a_iIndex) { return m_vParticles[a_iIndex]; }
        #endregion

        public void SetPriority(EGraphicPriority a_ePriority)
        {
            foreach (CParticle2D particle in m_vParticles)
                particle.GetRenderable().SetPriority(a_ePriority);
        }
        /// <summary>
        /// Reads the first particle, relying on SetPriority having given all particles one value;
        /// an empty pool reports Normal.
        /// </summary>
        public EGraphicPriority GetPriority()
        {
            if (m_vParticles.Count > 0)
                return m_vParticles[0].GetRenderable().GetPriority();

            return EGraphicPriority.Normal;
        }

        public void SetTextureLeftToRight()
        {
            foreach (CParticle2D particle in m_vParticles)
                particle.SetTextureLeftToRight();
        }
        public void SetTextureRightToLeft()
        {
            foreach (CParticle2D particle in m_vParticles)
                particle.SetTextureRightToLeft();
        }
        /// <summary>
        /// Afterwards the pool is empty, so Impulse launches nothing until CreateEmitter runs
        /// again.
        /// </summary>
        public void Unload()
        {
            foreach (CParticle2D particle in m_vParticles)
            {
                particle.Unload();
            }
            m_vParticles.Clear();
        }
    }
}
