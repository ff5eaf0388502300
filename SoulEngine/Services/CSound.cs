/*
 * Loads one SoundEffect by content name and hands out SoundEffectInstance objects, reusing
 * released ones before creating new ones. A null name loads nothing, and GetInstance then returns
 * only instances released back to it, or null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

using SoulEngine.Graphic;

namespace SoulEngine.Services
{
    public class CSound
    {
        protected string m_Name;
        protected bool m_bLoop;
        protected IAudioEmitter m_AudioEmitter;
        protected SoundEffect m_SoundEffect;
        protected List<SoundEffectInstance> m_vInstance = new List<SoundEffectInstance>();

        public CSound(string a_Name)
        {
            m_bLoop = false;
            m_Name = a_Name;

            if (m_Name != null)
            {
                m_SoundEffect = CGraphicManager.GetInstance().GetContentManager().Load<SoundEffect>(m_Name);
			}
			else
			{
				m_SoundEffect = null;
			}
        }
        public CSound(string a_Name, bool a_bLoop )
        {
            m_bLoop = a_bLoop;
            m_Name = a_Name;

            if (m_Name != null)
            {
                m_SoundEffect = CGraphicManager.GetInstance().GetContentManager().Load<SoundEffect>(m_Name);
			}
			else
			{
				m_SoundEffect = null;
			}
        }

        public SoundEffectInstance GetInstance()
        {
            // Released instances go out first, oldest first, and keep the IsLooped they had; new
            // ones take the loop flag given at construction.
            if (m_vInstance.Count > 0 )
            {
                SoundEffectInstance l_Temp = m_vInstance[0];
                m_vInstance.RemoveAt(0);
                return l_Temp;
            }

            if (m_SoundEffect != null)
            {
                SoundEffectInstance l_Instance = m_SoundEffect.CreateInstance();
                l_Instance.IsLooped = m_bLoop;
                return l_Instance;
            }
            
            return null;
        }

        /// <summary>
        /// The instance is not stopped or checked here; CSoundInstance.Unload stops it before
        /// releasing it.
        /// </summary>
        public void ReleaseInstance(SoundEffectInstance a_Instance) // Non MT-compatible
        {
            m_vInstance.Add(a_Instance);
        }
    }
}
