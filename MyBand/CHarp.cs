/*
 * Reuses all of the guitar's input, action and whammy logic while loading harp sound and animation
 * assets and reporting itself as a harp. Its LoadAllSounds does not reset m_afNotePitch, so the
 * harp keeps the field's initial 0.1 offsets on Sound4, Sound5, Sound1Diese and Sound2Diese, which
 * UpdateWhammy adds every frame.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using SoulEngine.Services;

namespace MyBand
{
    class CHarp : CGuitar
    {
        /// <summary>
        /// CHarp
        /// </summary>
        public CHarp(CRecorder a_Recorder) : base(a_Recorder)
        {

        }

        /// <summary>
        /// CHarp
        /// </summary>
        public CHarp(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles)
            : base(a_ePlayer, a_v2Position, a_bParticles)
        {
            
        }
        /// <summary>
        /// Chord slots reuse single-note files: Sound1Diese and Sound2Diese load Harp_01 and
        /// Harp_02, and Sound3Diese and Sound4Diese load Harp_04 and Harp_05, each as its own
        /// instance with its own pitch offset.
        /// </summary>
        protected override void LoadAllSounds()
        {
            m_aSounds[(int)EGuitarSound.Sound1] = new CSoundInstance(new CSound("Audio/Harp/Harp_01"), null);
            m_aSounds[(int)EGuitarSound.Sound2] = new CSoundInstance(new CSound("Audio/Harp/Harp_02"), null);
            m_aSounds[(int)EGuitarSound.Sound3] = new CSoundInstance(new CSound("Audio/Harp/Harp_03"), null);
            m_aSounds[(int)EGuitarSound.Sound4] = new CSoundInstance(new CSound("Audio/Harp/Harp_04"), null);
            m_aSounds[(int)EGuitarSound.Sound5] = new CSoundInstance(new CSound("Audio/Harp/Harp_05"), null);
            m_aSounds[(int)EGuitarSound.Sound1Diese] = new CSoundInstance(new CSound("Audio/Harp/Harp_01"), null);
            m_aSounds[(int)EGuitarSound.Sound2Diese] = new CSoundInstance(new CSound("Audio/Harp/Harp_02"), null);
            m_aSounds[(int)EGuitarSound.Sound3Diese] = new CSoundInstance(new CSound("Audio/Harp/Harp_04"), null);
            m_aSounds[(int)EGuitarSound.Sound4Diese] = new CSoundInstance(new CSound("Audio/Harp/Harp_05"), null);
            // Every harp note gets this volume through UpdatePlayingNote.
            m_fVolumeFactor = 1.0f;
        }
        /// <summary>
        /// Same frame values as the guitar, taken from the harp asset folder.
        /// </summary>
        protected override void LoadAnimationParam()
        {
            m_aAnimationParam[(int)EGuitarAnimation.Loop] = new CAnimationParam("Animation/Harp/static_", 56, 2.24f, 8);
            m_aAnimationParam[(int)EGuitarAnimation.Note1] = new CAnimationParam("Animation/Harp/note1_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note2] = new CAnimationParam("Animation/Harp/note2_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note3] = new CAnimationParam("Animation/Harp/note3_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note4] = new CAnimationParam("Animation/Harp/note4_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note5] = new CAnimationParam("Animation/Harp/note5_", 10, 0.4f, 4);
        }
        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Harp;
        }
    }
}
