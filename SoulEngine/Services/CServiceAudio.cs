/*
 * Keeps one shared registry of live CSoundInstance objects, each of which adds itself when built
 * and removes itself on Unload. Update forwards the listener and time to every registered sound.
 * The Stop, Pause and Resume calls apply to all of them at once. Every access to the list takes a
 * lock on it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using SoulEngine.Core;

namespace SoulEngine.Services
{
    public class CServiceAudio
    {
        /// <summary>
        /// Created once when the type is first used; GetInstance always returns this object.
        /// </summary>
        static readonly CServiceAudio m_Instance = new CServiceAudio();
        public static CServiceAudio GetInstance()
        {
            return m_Instance;
        }

        protected AudioListener m_AudioListener = new AudioListener();

        protected List<CSoundInstance> m_vSound = new List<CSoundInstance>();
        /// <summary>
        /// Each sound reads this when it starts playing and on each of its updates, so a change
        /// reaches playing sounds at their next update.
        /// </summary>
        protected float m_fSoundGlobalVolume = 1.0f;

        public void AddSound(CSoundInstance a_Sound)
        {
            lock (m_vSound)
            {
                m_vSound.Add(a_Sound);
            }
        }

        public void RemoveSound(CSoundInstance a_Sound)
        {
            lock (m_vSound)
            {
                m_vSound.Remove(a_Sound);
            }
        }

        public AudioListener GetAudioListener()
        {
            return m_AudioListener;
        }

        public void SetGlobalVolume(float a_fVolume)
        {
            m_fSoundGlobalVolume = a_fVolume;
        }

        public float GetGlobalVolume()
        {
            return m_fSoundGlobalVolume;
        }


        public void Initialize()
        {
            // This is a static setting of SoundEffect, so it changes 3D distance scaling for every
            // sound effect in the process.
            SoundEffect.DistanceScale = 10.0f;
        }

        protected void Dispose()
        {
            lock (m_vSound)
            {
                foreach (CSoundInstance l_Sound in m_vSound)
                {
                    l_Sound.Dispose();
                }
            }
        }

        public void Update(CTimeManager a_TimeManager)
        {
            lock (m_vSound)
            {
                // Nothing may add or remove sounds inside these loops: the lock is reentrant on
                // the same thread, and changing a List during enumeration throws
                // InvalidOperationException.
                foreach (CSoundInstance l_Sound in m_vSound)
                {
                    l_Sound.Update(m_AudioListener, a_TimeManager);
                }
            }
        }

        public void StopAllSound()
        {
            lock (m_vSound)
            {
                foreach (CSoundInstance l_Sound in m_vSound)
                {
                    l_Sound.Stop();
                }
            }
        }

        public void PauseAllSound()
        {
            lock (m_vSound)
            {
                foreach (CSoundInstance l_Sound in m_vSound)
                {
                    l_Sound.Pause();
                }
            }
        }

        public void ResumeAllSound()
        {
            lock (m_vSound)
            {
                foreach (CSoundInstance l_Sound in m_vSound)
                {
                    l_Sound.Resume();
                }
            }
        }

        public void SetListenerPos(Vector3 a_v3Pos)
        {
            m_AudioListener.Position = a_v3Pos;
        }
    }
}
