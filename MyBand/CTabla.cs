/*
 * Turns the drum into a tabla by replacing only its sounds, animations, volume factor and reported
 * type, while inheriting CDrum's input mapping, update and sound playback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using SoulEngine.Tools;

namespace MyBand
{
    class CTabla: CDrum
    {
        public CTabla(CRecorder a_Recorder)
            : base(a_Recorder)
		{
        }

        public CTabla(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles)
            : base( a_ePlayer, a_v2Position, a_bParticles )
        {

        }
        
        /// <summary>
        /// Five tabla samples fill the same EDrumSound slots, so each pad triggers whatever sample
        /// sits in the slot CDrum's Update picks for it.
        /// </summary>
        protected override void LoadAllSounds()
        {
            m_aSounds[((int)EDrumSound.Kick)] = new CSoundInstance(new CSound("Audio/Tabla/Tabla_01"),null);
            m_aSounds[((int)EDrumSound.HH)] = new CSoundInstance(new CSound("Audio/Tabla/Tabla_02"), null);
            m_aSounds[((int)EDrumSound.Snare)] = new CSoundInstance(new CSound("Audio/Tabla/Tabla_03"), null);
            m_aSounds[((int)EDrumSound.Crash)] = new CSoundInstance(new CSound("Audio/Tabla/Tabla_04"), null);
			m_aSounds[((int)EDrumSound.Tom)] = new CSoundInstance(new CSound("Audio/Tabla/Tabla_05"), null);
			
			// Raises the Yellow and Blue pads, which CDrum plays at m_fVolumeFactor, to full
			// volume; this applies from the time the sounds load.
			m_fVolumeFactor = 1.0f;
        }
        protected override void LoadAnimationParam()
        {
            // Only the idle loop's parameters differ from the drum's; the five note entries use
            // the same numbers with tabla paths.
            m_aAnimationParam[(int)EDrumAnimation.Loop] = new CAnimationParam("Animation/Tabla/static_", 56, 2.24f, 8);

            for ( int i = 0; i < (int)EDrumInput.Number; i++ )
            {
                m_aAnimationParam[1 + i] = new CAnimationParam("Animation/Tabla/note" + ( i + 1 ).ToString() + "_", 10, 0.4f, 4);
            }
        }


        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Tabla;
        }
    }
       
    
}
