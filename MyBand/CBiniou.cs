/*
 * Gives the Biniou its own samples, animation clips and instrument type on top of CGuitar. The
 * constructors only forward their arguments, and the three overrides fill m_aSounds and
 * m_aAnimationParam or return the type; nothing in this class calls them itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Core;
using SoulEngine.Services;
using SoulEngine.Graphic;

namespace MyBand
{
    /// <summary>
    /// Biniou reuses the guitar logic and only supplies its own sounds, animations and type.
    /// </summary>
    class CBiniou : CGuitar
    {
        /// <summary>
        /// Hands the recorder straight to the CGuitar constructor; this class adds no fields of its
        /// own.
        /// </summary>
        public CBiniou(CRecorder a_Recorder)
            : base(a_Recorder)
        {
        }

        /// <summary>
        /// Passes the player index, position and particle flag to CGuitar unchanged.
        /// </summary>
        public CBiniou(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles)
            : base(a_ePlayer, a_v2Position, a_bParticles)
        {
        }

        /// <summary>
        /// Fills nine slots of m_aSounds. Each slot gets its own CSoundInstance around a newly
        /// built CSound, with null as the second argument.
        /// </summary>
        protected override void LoadAllSounds()
        {
            // Only five samples exist: the octave-4 notes reuse the octave-3 files, so A3 and A4
            // sound the same.
            m_aSounds[(int)EInstrumentSound.A3] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_01"),
                    null);

            m_aSounds[(int)EInstrumentSound.AS3] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_02"),
                    null);

            m_aSounds[(int)EInstrumentSound.B3] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_03"),
                    null);

            m_aSounds[(int)EInstrumentSound.C3] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_04"),
                    null);

            m_aSounds[(int)EInstrumentSound.D3] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_05"),
                    null);

            // A4 builds a new CSound from the same path as A3, so the two notes are separate
            // objects even though they share a sample.
            m_aSounds[(int)EInstrumentSound.A4] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_01"),
                    null);

            m_aSounds[(int)EInstrumentSound.AS4] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_02"),
                    null);

            // Files 01, 02, 04 and 05 are each loaded twice, while file 03 is used only by B3.
            m_aSounds[(int)EInstrumentSound.C4] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_04"),
                    null);

            m_aSounds[(int)EInstrumentSound.D4] =
                new CSoundInstance(new CSound("Audio/Biniou/Biniou_05"),
                    null);

            m_fVolumeFactor = 1.0f;
        }

        protected override void LoadAnimationParam()
        {
            // Slot 0 is the idle loop (56 frames over 2.24 s, 0.04 s each); slots 1 to 5 are note
            // animations of 10 frames over 0.4 s.
            m_aAnimationParam[(int)EGuitarAnimation.Loop] = new CAnimationParam("Animation/Biniou/static_", 56, 2.24f, 8);
            // Each note clip plays 10 frames in 0.4 s, which is 0.04 s per frame, the same rate as
            // the idle loop. Its last argument is 4, where the loop uses 8.
            m_aAnimationParam[(int)EGuitarAnimation.Note1] = new CAnimationParam("Animation/Biniou/note1_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note2] = new CAnimationParam("Animation/Biniou/note2_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note3] = new CAnimationParam("Animation/Biniou/note3_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note4] = new CAnimationParam("Animation/Biniou/note4_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note5] = new CAnimationParam("Animation/Biniou/note5_", 10, 0.4f, 4);
        }

        /// <summary>
        /// Returns EInstrument.Biniou, so code that holds this object as a CGuitar can tell which
        /// instrument it is.
        /// </summary>
        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Biniou;
        }
    }
}
