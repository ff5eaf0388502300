/*
 * Base for a band instrument driven by one gamepad player: it owns that player's inputs, a
 * textured quad whose animations are swapped on play, the instrument's sounds and a set of 2D
 * particle emitters. The player constructor runs a fixed sequence: virtual sound loading, input
 * setup, animation parameters, animation creation and content loading. Overrides of LoadAllSounds,
 * InitializeInputs and LoadAnimationParam supply the data. Each frame, Update turns a Played flag
 * raised since the previous frame into one particle burst, then clears it. A CRecorder, when
 * attached through PlayBack, replaces live input in GetInput until StopPlayBack.
 */
using SoulEngine.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Core;
using SoulEngine.Graphic;
using Microsoft.Xna.Framework.Graphics;
using SoulEngine.Tools;

namespace MyBand
{
    public class CInstrument
    {
        /// <summary>
        /// Raised through the internal Played setter or by subclasses, and cleared at the end of
        /// the particle step in every Update, so it only stays true for a single frame.
        /// </summary>
        protected bool m_bPlayed;

        // Gamepad input
        protected PlayerIndex m_ePlayer;
        protected GamePadType m_ePadType;

        protected CInput[] m_aInputs;
        protected int m_iNbInput;

        // Graphic
        private CRenderable2DQuad m_RenderableQuad;
        /// <summary>
        /// Default placement and size of the quad; the size can be overridden by the size
        /// constructors after the quad exists.
        /// </summary>
        private Vector2 m_v2Position = new Vector2(0 , 0);
        private Vector2 m_v2Size = new Vector2(0.6f, 1.1f);
        protected bool m_bLoadParticules = true;
        /// <summary>
        /// Layer depth applied to the quad in LoadContent; subclasses may change it before
        /// LoadContent runs.
        /// </summary>
        protected float m_fQuadDepth = 0.81f;

        protected CAnimationParam[] m_aAnimationParam;
        protected int m_iNbAnimation;
        /// <summary>
        /// Minus one means no animation is running, so Update and IsAnimationLastFrame skip the
        /// animation array.
        /// </summary>
        protected int m_iCurAnimIndex = -1;
        private CTextureAnimation[] m_aAnimation;

        // Sounds
        protected CSoundInstance[] m_aSounds;
        protected int m_iNbSound;

        // Particles
        protected CParticleEmitter2D[] m_aParticle = new CParticleEmitter2D[(int)EParticles.Number];

        // For play back
        protected CRecorder m_Recorder;

        public bool Played
        {
            get { return m_bPlayed; }
            internal set
            {
                m_bPlayed = value;
            }
        }

        /// <summary>
        /// Base constructor, shared by every other constructor. LoadAllSounds is virtual and runs
        /// here, before any derived constructor body, so an override may only rely on field
        /// initializers and on m_aSounds and m_iNbSound, which are set just above it.
        /// </summary>
        public CInstrument(
            CRecorder a_Recorder,
            int a_iNbInput,
            int a_iNbSound)
        {
            m_aInputs = new CInput[a_iNbInput];
            m_iNbInput = a_iNbInput;

            m_aSounds = new CSoundInstance[a_iNbSound];
            m_iNbSound = a_iNbSound;
            LoadAllSounds();

            // For play back
            m_Recorder = a_Recorder;

            // Particle
            for (int i = 0; i < (int)EParticles.Number; i++)
            {
                // Leaves every slot empty so UpdateParticules skips them when LoadParticules is
                // never called, as with this recorder-only constructor, which also creates no
                // animations or quad.
                m_aParticle[i] = null;
            }
        }

        /// <summary>
        /// Chains to the base constructor with a null recorder, so input starts live. The steps
        /// below must keep their order: LoadAnimationParam fills m_aAnimationParam before
        /// CreateAnimation reads it, and LoadContent creates the quad that later calls use.
        /// </summary>
        public CInstrument(
            PlayerIndex a_ePlayer,
            int a_iNbInput,
            Vector2 a_v2Position,
            int a_iAnimParamNb,
            int a_iNbSound,
            bool a_bParticles)
            :
            this(null, a_iNbInput, a_iNbSound)
        {
            m_bLoadParticules = a_bParticles;
            // Get gamepad info
            m_ePlayer = a_ePlayer;
            // The pad type is read once here, before InitializeInputs, so overrides can pick their
            // inputs by controller type.
            m_ePadType = GamePad.GetCapabilities(m_ePlayer).GamePadType;

            InitializeInputs();

            // Initialize graphic info
            m_v2Position = a_v2Position;
            m_aAnimationParam = new CAnimationParam[a_iAnimParamNb];
            m_iNbAnimation = a_iAnimParamNb;
            LoadAnimationParam();
            CreateAnimation();
            LoadContent();

        }

        public CInstrument(
            PlayerIndex a_ePlayer,
            int a_iNbInput,
            Vector2 a_v2Position,
            Vector2 a_v2Size,
            int a_iAnimParamNb,
            int a_iNbSound,
            bool a_bParticles
            )
            :
            this(
            a_ePlayer,
            a_iNbInput,
            a_v2Position,
            a_iAnimParamNb,
            a_iNbSound,
            a_bParticles)
        {
            m_v2Size = a_v2Size;
            // The quad was built in LoadContent with the default 0.6 by 1.1 size during the
            // chained constructor, so it is resized here afterwards.
            m_RenderableQuad.SetSize(m_v2Size);
        }

        public CInstrument(
            PlayerIndex a_ePlayer,
            int a_iNbInput,
            Vector2 a_v2Position,
            Vector2 a_v2Size,
            int a_iAnimParamNb,
            int a_iNbSound)
            :
            this(
            a_ePlayer,
            a_iNbInput,
            a_v2Position,
            a_v2Size,
            a_iAnimParamNb,
            a_iNbSound,
            true)
        {
        }

        protected virtual void InitializeInputs()
        {
        }

        public virtual EInstrument GetInstrumentType()
        {
            return EInstrument.None;
        }

        public CInput[] GetInputs()
        {
            return m_aInputs;
        }

        public int GetInputsNumber()
        {
            return m_iNbInput;
        }

        /// <summary>
        /// When a recorder is attached, it returns a fresh CInput made from the recorded state at
        /// that index instead of the live one, so subclasses reading input through this method
        /// replay a recording transparently.
        /// </summary>
        protected CInput GetInput(int a_iInputIndex)
        {
            if (m_Recorder != null)
                return new CInput(m_Recorder.GetInputRecordedState(a_iInputIndex));

            return m_aInputs[a_iInputIndex];
        }

        public void CreateAnimation()
        {
            // Resets to no current animation; nothing is drawn animated until PlayAnim picks an
            // index.
            m_iCurAnimIndex = -1;

            m_aAnimation = new CTextureAnimation[m_iNbAnimation];
            for (int i = 0; i < m_iNbAnimation; i++)
            {
                m_aAnimation[i] = new CTextureAnimation();
                m_aAnimation[i].CreateAnimation(
                    CGame.m_ContentGame,
                    m_aAnimationParam[i].m_TextureName,
                    m_aAnimationParam[i].m_iNbFrame,
                    m_aAnimationParam[i].m_fAnimDur,
                    m_aAnimationParam[i].m_iTextureSize);
            }
        }

        public void UnloadAnimation()
        {
            for (int i = 0; i < m_iNbAnimation; i++)
            {
                m_aAnimation[i].Unload();
            }
        }

        public virtual void Start()
        {
            m_RenderableQuad.SetVisibility(true);
        }

        private void UpdateParticules()
        {
            if (m_bPlayed)
            {
                // Only one emitter is fired per played frame, chosen at random among the
                // EParticles slots.
                int index = CRandom.GetRandomInt(m_aParticle.Length);

                if (m_aParticle[index] != null)
                {
                    int r = CRandom.GetRandomInt(255);
                    int g = CRandom.GetRandomInt(255);
                    int b = CRandom.GetRandomInt(255);
                    // Each channel is a random value from CRandom.GetRandomInt(255), and alpha is
                    // fully opaque for the start color.
                    Color color = new Color((byte)r, (byte)g, (byte)b, (byte)255);

                    CParticleEmitter2DSettings settings = m_aParticle[index].GetSettings();
                    settings.cInitialColor = color;
                    settings.cFinalColor = color;
                    // The final color keeps the same hue but fades to alpha 50, as in the defaults
                    // set by LoadParticules.
                    settings.cFinalColor.A = 50;
                    m_aParticle[index].Impulse(m_v2Position);
                }
            }
        }

        public virtual void Update(CTimeManager a_Time)
        {
            // Particles run before the flag is cleared, so a play registered since the previous
            // Update still produces its burst.
            UpdateParticules();

            m_bPlayed = false;
            if (m_iCurAnimIndex != -1)
            {
                m_aAnimation[m_iCurAnimIndex].UpdateAnimation(a_Time.m_fDeltaTime);
            }
        }

        protected void PlayAnim(int a_iIndex)
        {
            // The recorder-only constructor never creates animations, so this check makes the call
            // a no-op there; the index itself is not range checked.
            if (m_aAnimation != null)
            {
                m_iCurAnimIndex = a_iIndex;
                m_aAnimation[m_iCurAnimIndex].StartAnimation(m_RenderableQuad);
            }
        }

        protected bool IsAnimationLastFrame()
        {
            // Uses the global frame delta rather than one passed in, so it matches the delta given
            // to UpdateAnimation only when both come from CGame.m_TimeManager.
            if ((m_iCurAnimIndex != -1) && m_aAnimation[m_iCurAnimIndex].IsAnimLastFrame(CGame.m_TimeManager.m_fDeltaTime))
            {
                return true;
            }
            return false;
        }

        public virtual void LoadContent()
        {
            // Created with no texture; animations later supply the texture when PlayAnim starts
            // them on this quad.
            m_RenderableQuad = CGame.m_GraphicManager.Create2DQuad(m_v2Position, m_v2Size, (string)null);
            m_RenderableQuad.SetLayerDepth(m_fQuadDepth);

            // LoadParticules fills every slot of m_aParticle, one emitter for each of EParticles.
            if (m_bLoadParticules)
                LoadParticules();
        }

        public virtual void UnloadContent()
        {
            m_RenderableQuad.Unload();
            UnloadAnimation();

            // Expects LoadAllSounds to have filled every one of the m_iNbSound slots.
            for (int i = 0; i < m_iNbSound; i++)
            {
                m_aSounds[i].Unload();
            }
        }

        protected virtual void LoadAllSounds()
        {
        }

        protected virtual void LoadAnimationParam()
        {
        }

        private void LoadParticules()
        {
            m_aParticle[(int)EParticles.Star1] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_star");
            m_aParticle[(int)EParticles.Star2] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_star2");
            m_aParticle[(int)EParticles.Lotus1] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_lotus1");
            m_aParticle[(int)EParticles.Lotus2] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_lotus2");
            m_aParticle[(int)EParticles.Note1] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_note_croche");
            m_aParticle[(int)EParticles.Note2] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_note_double");
            m_aParticle[(int)EParticles.Dot] = CGame.m_FXManager.CreateParticleEmitter2D(20, 0.0f, "Texture/FX/FX_dot");

            // Every emitter gets the same defaults: 5 particles per impulse living about 0.7
            // seconds, launched mostly upward and pulled down by an acceleration of -6 on the y
            // axis.
            for (int i = 0; i < m_aParticle.Length; i++)
            {
                CParticleEmitter2DSettings settings;
                settings = m_aParticle[i].GetSettings();
                settings.cInitialColor = Color.White;
                settings.cFinalColor = Color.White;
                settings.cFinalColor.A = 50;
                settings.iNbParticle = 5;
                settings.fMaxLife = 0.7f;
                settings.fMaxLifeBias = 0.1f;
                settings.fInitialSpeed = 2.5f;
                settings.fInitialSpeedBias = 0.2f;
                settings.v2InitialDir = new Vector2(0.0f, 0.7f);
                settings.v2InitialDirBias = new Vector2(0.3f, 0.3f);
                settings.v2InitialAcc = new Vector2(0.0f, -6);
                // The height is scaled by the screen ratio; with a ratio of 1.6 the start size
                // becomes 0.06 by 0.096 and the end size 0.02 by 0.032.
                settings.v2InitialSize = new Vector2(0.06f, 0.06f * CGame.GetScreenRatio());
                settings.v2FinalSize = new Vector2(0.02f, 0.02f * CGame.GetScreenRatio());
                settings.v2EmissionBox = new Vector2(0.1f, 0.1f);
                settings.eBlendingType = EBlendingType.Additive;
            }
        }

        /// <summary>
        /// From now on GetInput reads this recorder's states instead of the live inputs.
        /// </summary>
        public void PlayBack(CRecorder a_Recorder)
        {
            m_Recorder = a_Recorder;
        }

        public void StopPlayBack()
        {
            m_Recorder = null;
        }
    }
}
