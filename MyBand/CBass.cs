/*
 * Makes a bass version of the guitar instrument. It fills the inherited sound and animation tables
 * with bass assets and reports its instrument type as Bass. Both constructors pass their arguments
 * straight to CGuitar, and nothing else is set up here.
 */
namespace MyBand
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using SoulEngine.Core;
    using SoulEngine.Services;

    class CBass : CGuitar
    {
        /// <summary>
        /// Builds the bass from an existing recorder. All setup is left to the CGuitar constructor.
        /// </summary>
        public CBass(CRecorder a_Recorder) : 
        base(a_Recorder)
        {

        }

        /// <summary>
        /// Builds a bass for a controller, a screen position and a particle flag, again with no
        /// bass-specific setup.
        /// </summary>
        public CBass(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles) :
        base(a_ePlayer, a_v2Position, a_bParticles)
        {

        }


        /// <summary>
        /// Fills m_aSounds by EGuitarSound index. Each slot gets its own new CSoundInstance, even
        /// when two slots load the same file.
        /// </summary>
        protected override void LoadAllSounds()
        {
            // Sound1 to Sound5 map one to one onto Bass_01 to Bass_05.
            m_aSounds[(int)EGuitarSound.Sound1] =new CSoundInstance(new CSound("Audio/Bass/Bass_01"),null); 
            m_aSounds[(int)EGuitarSound.Sound2] = new CSoundInstance(new CSound("Audio/Bass/Bass_02"), null);
            m_aSounds[(int)EGuitarSound.Sound3] = new CSoundInstance(new CSound("Audio/Bass/Bass_03"), null);
            m_aSounds[(int)EGuitarSound.Sound4] = new CSoundInstance(new CSound("Audio/Bass/Bass_04"), null);
            m_aSounds[(int)EGuitarSound.Sound5] = new CSoundInstance(new CSound("Audio/Bass/Bass_05"), null);
            // The sharps reuse earlier samples; Bass_03 is not repeated, so the nine slots map to
            // five files.
            m_aSounds[(int)EGuitarSound.Sound1Diese] = new CSoundInstance(new CSound("Audio/Bass/Bass_01"), null);
            m_aSounds[(int)EGuitarSound.Sound2Diese] = new CSoundInstance(new CSound("Audio/Bass/Bass_02"), null);
            // Sound3Diese loads the same file as Sound4, and Sound4Diese the same file as Sound5,
            // so each of these sharps matches the next natural.
            m_aSounds[(int)EGuitarSound.Sound3Diese] = new CSoundInstance(new CSound("Audio/Bass/Bass_04"), null);
            m_aSounds[(int)EGuitarSound.Sound4Diese] = new CSoundInstance(new CSound("Audio/Bass/Bass_05"), null);

            m_fVolumeFactor= 1.0f;
        }



        /// <summary>
        /// Fills the loop slot and the five note slots from the Animation/Bass prefixes. All five
        /// note entries share the same numeric values and differ only in path prefix.
        /// </summary>
        protected override void LoadAnimationParam()
        {
            m_aAnimationParam[(int)EGuitarAnimation.Loop] = new CAnimationParam("Animation/Bass/static_", 56, 2.24f, 8); 
            m_aAnimationParam[(int)EGuitarAnimation.Note1] = new CAnimationParam("Animation/Bass/note1_", 10, 0.4f,4);
            m_aAnimationParam[(int)EGuitarAnimation.Note2] = new CAnimationParam("Animation/Bass/note2_", 10, 0.4f,4);
            m_aAnimationParam[(int)EGuitarAnimation.Note3] = new CAnimationParam("Animation/Bass/note3_", 10, 0.4f,4);
            m_aAnimationParam[(int)EGuitarAnimation.Note4] = new CAnimationParam("Animation/Bass/note4_", 10, 0.4f,4);
            m_aAnimationParam[(int)EGuitarAnimation.Note5] = new CAnimationParam("Animation/Bass/note5_", 10, 0.4f,4);
        }
        /// <summary>
        /// Lets callers tell the bass apart from other CGuitar instruments.
        /// </summary>
        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Bass;
        }

    };
}
