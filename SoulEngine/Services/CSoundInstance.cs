/*
 * Plays one sound through a SoundEffectInstance taken from a CSound. It plays either in 2D with
 * pan or, when an emitter is given, positioned in 3D from that emitter. The constructor registers
 * it with CServiceAudio, whose per-frame Update refreshes pan or 3D position, pitch and volume,
 * and runs any fade-out. Play fetches the instance on first use. Stop disposes it, while Unload
 * stops it, returns it to the CSound pool and unregisters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CSoundInstance
	{
		protected IAudioEmitter m_AudioEmitter;
		protected CSound m_Sound;
		protected SoundEffectInstance m_SoundEffectInstance;
		/// <summary>
		/// One XNA emitter per sound, refilled from m_AudioEmitter on every 3D apply rather than
		/// reallocated.
		/// </summary>
		protected AudioEmitter m_XnaAudioEmitter = new AudioEmitter();
		protected float m_fVolume = 1.0f;
        /// <summary>
        /// A non-zero timer means a fade-out is running, during which volume is scaled by timer
        /// over duration. Stop sets both to the same value, so the divisor is non-zero whenever the
        /// timer is.
        /// </summary>
        private float m_fFadeOutTimer = 0.0f;
        private float m_fFadeOutDuration = 1.0f;
        
        protected bool m_b2D;
		protected bool m_bLoop;

		protected float m_fPitch;
		protected float m_fPan;

		protected bool m_bPaused;

		public CSoundInstance(CSound a_Sound, IAudioEmitter a_AudioEmitter = null)
		{
			m_Sound = a_Sound;
			m_bLoop = false;
			m_AudioEmitter = a_AudioEmitter;
			// m_b2D stays false only when an emitter is given, which is what lets Apply3D read
			// m_AudioEmitter.
			if (m_AudioEmitter == null)
			{
				m_b2D = true;
			}
			m_bPaused = false;

			CServiceAudio.GetInstance().AddSound(this);
		}

        public bool IsFadingOut()
        {
            return m_fFadeOutTimer > 0;
        }

		public void SetLoop(bool a_bLoop)
		{
			m_bLoop = a_bLoop;
		}

		public bool GetLoop()
		{
			return m_bLoop;
		}
		public void Play()
		{
			if (m_Sound != null)
			{
				if (m_SoundEffectInstance == null)
				{
					// Null here means the CSound has no effect loaded and nothing to reuse, so
					// Play does nothing.
					m_SoundEffectInstance = m_Sound.GetInstance();
					if (m_SoundEffectInstance == null)
					{
						return;
					}
					m_SoundEffectInstance.IsLooped = m_bLoop;
				}
				else if ( m_SoundEffectInstance.State == SoundState.Playing )
				{
                    return;
				}

				// Pitch and pan left unset are 0, meaning no pitch shift and centred pan.
				m_SoundEffectInstance.Volume = m_fVolume * CServiceAudio.GetInstance().GetGlobalVolume();
				m_SoundEffectInstance.Pitch = m_fPitch;

				if (m_b2D)
				{
					m_SoundEffectInstance.Pan = m_fPan;
					m_SoundEffectInstance.Play();
				}
				else
				{
					Apply3D(m_XnaAudioEmitter, CServiceAudio.GetInstance().GetAudioListener(), m_SoundEffectInstance);
					m_SoundEffectInstance.Resume();
				}
				m_bPaused = false;
			}
		}

		public void Stop()
		{
            Stop(0.0f);
		}

        public void Stop(float a_fFadeOutDuration)
        {
            if (m_SoundEffectInstance != null)
			{
                if ( IsPlaying() )
                {
                    // A non-zero duration only starts the fade, which Update finishes. Zero
                    // disposes the instance at once and drops it, so the next Play gets another
                    // one from the CSound. A paused sound is not playing, so it is left alone
                    // apart from clearing m_bPaused.
                    if ( a_fFadeOutDuration != 0.0f )
                    {
                        m_fFadeOutTimer = a_fFadeOutDuration;
                        m_fFadeOutDuration = a_fFadeOutDuration;
                    }
                    else
                    {
                        m_fFadeOutTimer = a_fFadeOutDuration;
                        m_fFadeOutDuration = a_fFadeOutDuration;
                        m_SoundEffectInstance.Dispose();
                        m_SoundEffectInstance = null;
                    }
                }
                
				m_bPaused = false;
			}
        }
        
		/// <summary>
		/// Unlike Stop(float), this keeps the instance, so Unload can return it to the pool.
		/// </summary>
		public void Stop(bool a_bImmediate)
		{
			if (m_SoundEffectInstance != null)
			{
				m_SoundEffectInstance.Stop(a_bImmediate);
				m_bPaused = false;
			}
		}

		public void Pause()
		{
			if (m_SoundEffectInstance != null && m_SoundEffectInstance.State == SoundState.Playing)
			{
				m_SoundEffectInstance.Pause();
				m_bPaused = true;
			}
		}

		public void Resume()
		{
			if (m_bPaused == true)
			{
				if (m_SoundEffectInstance != null && m_SoundEffectInstance.State == SoundState.Paused)
				{
					m_SoundEffectInstance.Resume();
					m_bPaused = false;
				}
			}
		}

		public void Update(AudioListener a_Listener, CTimeManager a_TimeManager)
		{
			if (m_SoundEffectInstance != null)
			{
				// Any state but Playing, paused included, cancels a running fade.
				if (m_SoundEffectInstance.State != SoundState.Playing)
				{
					m_fFadeOutTimer = 0.0f;
					return;
				}

				//Update 3d position using the streaming value
				if (!m_b2D)
				{
					Apply3D(m_XnaAudioEmitter, a_Listener, m_SoundEffectInstance);
				}
				else
				{
					m_SoundEffectInstance.Pan = m_fPan;
				}
				m_SoundEffectInstance.Pitch = m_fPitch;

				float l_FadeOutMultiplicator = 1.0f;
				if ( ( m_SoundEffectInstance.State == SoundState.Playing ) && ( m_fFadeOutTimer != 0.0f ) )
				{
					// The multiplier uses the timer before this frame's step. Example: Stop(2)
					// with volume 1 and global volume 1 gives full volume on the first update and
					// half when the timer reads 1. Once the timer reaches zero or below, Stop()
					// disposes the instance.
					l_FadeOutMultiplicator = m_fFadeOutTimer / m_fFadeOutDuration;
					m_fFadeOutTimer -= a_TimeManager.m_fDeltaTime;

					if ( m_fFadeOutTimer <= 0.0f )
					{
						m_fFadeOutTimer = 0.0f;
						Stop();
						return;
					}
				}

				m_SoundEffectInstance.Volume = m_fVolume * CServiceAudio.GetInstance().GetGlobalVolume() * l_FadeOutMultiplicator;
			}
		}

		public void Dispose()
		{
		}

		public void Unload()
		{
			if (m_SoundEffectInstance != null)
			{
				// Stopped without disposing, so the pool gets a live instance back.
				Stop(true);
				m_Sound.ReleaseInstance(m_SoundEffectInstance);
				m_SoundEffectInstance = null;
			}
			CServiceAudio.GetInstance().RemoveSound(this);
		}

		public bool IsPlaying()
		{
            if (m_SoundEffectInstance == null)
                return false;
            
			if (m_SoundEffectInstance.State == SoundState.Playing)
			{
				return true;
			}
			return false;
		}

		//Setter

		public void SetVolume(float a_fVal)
		{
			// Takes effect at the next Play or Update, unlike SetPitch, which also writes to a
			// live instance.
			m_fVolume = a_fVal;
		}

		public void SetPitch(float a_fVal)
		{
			m_fPitch = a_fVal;
			if (m_SoundEffectInstance != null)
			{
				m_SoundEffectInstance.Pitch = m_fPitch;
			}
		}

		public void SetPan(float a_fVal)
		{
			// Used only in 2D mode, because the 3D path never sets pan.
			m_fPan = a_fVal;
		}

		//internal method 
		private void Apply3D(AudioEmitter a_Emitter, AudioListener a_Listener, SoundEffectInstance a_Instance)
		{
			a_Emitter.Position = m_AudioEmitter.GetAudioEmitterPosition();
			a_Emitter.Forward = m_AudioEmitter.GetAudioEmitterAt();
			a_Emitter.Up = m_AudioEmitter.GetAudioEmitterUp();
			a_Emitter.Velocity = m_AudioEmitter.GetAudioEmitterVelocity();

			a_Instance.Apply3D(a_Listener, a_Emitter);
		}

	};
}
