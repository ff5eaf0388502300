/*
 * Drives a five-pad percussion instrument. It maps the player's pad buttons to five drum inputs,
 * loads one sound per drum slot and one animation per pad, and turns each frame's presses into a
 * sound and a note animation. Update first returns a finished note animation to the idle loop,
 * then runs the base update, then checks the five inputs in a fixed order. Sounds go through
 * PlaySound, which sets m_bPlayed and restarts the chosen sound at the given volume. A subclass
 * such as CTabla overrides the loaders to swap sounds and animations while keeping the same input
 * handling.
 */
using SoulEngine.Core;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;
using SoulEngine.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MyBand
{
    /// <summary>
    /// CTabla derives from this class, keeps its inputs and Update, and replaces only the sounds,
    /// the animations, the volume factor and the reported type.
    /// </summary>
    class CDrum : CInstrument
    {
        /// <summary>
        /// Applied only to the hi-hat and crash slots; the other three slots play at 1.0. CTabla
        /// sets it to 1.0 when its sounds load.
        /// </summary>
        protected float m_fVolumeFactor = 0.3f;

        /// <summary>
        /// Recorder-driven constructor used by CController.CreateInstrumentPlayBack. It passes the
        /// input and sound counts but no player, position, animation count or particle flag.
        /// </summary>
        public CDrum(CRecorder a_Recorder)
            : base(a_Recorder, (int)EDrumInput.Number, (int)EDrumSound.Number)
        {

        }

        /// <summary>
        /// Live constructor for a player; the enum Number sentinels are passed as the input,
        /// animation and sound counts.
        /// </summary>
        public CDrum(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles)
            : base(a_ePlayer, (int)EDrumInput.Number, a_v2Position,
					(int)EDrumAnimation.Number, (int)EDrumSound.Number, a_bParticles)
        {

        }

        protected override void LoadAnimationParam()
        {
            // Texture slot 0 is the idle loop and slots 1 to 5 are the note animations, one per
            // pad in EDrumInput order. The loop below assumes EDrumAnimation puts the note entries
            // right after Loop in that same order.
            m_aAnimationParam[(int)EDrumAnimation.Loop] = new CAnimationParam("Animation/Drum/static_", 50, 2.0f, 8);

            // Five iterations fill slots 1 to 5 with note1_ to note5_; for i = 2, slot 3 gets
            // Animation/Drum/note3_.
            for ( int i = 0; i < (int)EDrumInput.Number; i++ )
            {
                m_aAnimationParam[1 + i] = new CAnimationParam("Animation/Drum/note" + ( i + 1 ).ToString() + "_", 10, 0.4f, 4);
            }
        }

        protected override void InitializeInputs()
        {
			// Guitar and drum-kit controllers get one button per drum. Every other pad type,
			// including a standard gamepad, gets pairs of buttons so either of two presses hits
			// Red, Yellow or Blue.
			switch ( m_ePadType )
			{
				case GamePadType.Guitar :
				case GamePadType.AlternateGuitar :
					m_aInputs[(int)EDrumInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
					m_aInputs[(int)EDrumInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
					m_aInputs[(int)EDrumInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
					m_aInputs[(int)EDrumInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
					m_aInputs[(int)EDrumInput.Orange] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
				break;

				case GamePadType.DrumKit :
					m_aInputs[(int)EDrumInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
					m_aInputs[(int)EDrumInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
					m_aInputs[(int)EDrumInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
					m_aInputs[(int)EDrumInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
					m_aInputs[(int)EDrumInput.Orange] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
				break;

				// On a gamepad, DPAD_LEFT or DPAD_RIGHT counts as Red, DPAD_DOWN or DPAD_UP as
				// Yellow, and A or Y as Blue; X and B alone give Green and Orange.
				case GamePadType.GamePad :
					m_aInputs[(int)EDrumInput.Red] = new CInputMulti(EHardwareType.PAD, EInputId.DPAD_LEFT, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Red]).AddInput(EHardwareType.PAD, EInputId.DPAD_RIGHT, m_ePlayer);
					m_aInputs[(int)EDrumInput.Yellow] = new CInputMulti(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Yellow]).AddInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
					m_aInputs[(int)EDrumInput.Blue] = new CInputMulti(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Blue]).AddInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
					m_aInputs[(int)EDrumInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
					m_aInputs[(int)EDrumInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
				break;

				default :
					m_aInputs[(int)EDrumInput.Red] = new CInputMulti(EHardwareType.PAD, EInputId.DPAD_LEFT, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Red]).AddInput(EHardwareType.PAD, EInputId.DPAD_RIGHT, m_ePlayer);
					m_aInputs[(int)EDrumInput.Yellow] = new CInputMulti(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Yellow]).AddInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
					m_aInputs[(int)EDrumInput.Blue] = new CInputMulti(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
					((CInputMulti)m_aInputs[(int)EDrumInput.Blue]).AddInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
					m_aInputs[(int)EDrumInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
					m_aInputs[(int)EDrumInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
				break;
			}

            // Each slot is handed to the input service, so the switch above must have assigned
            // every drum input before this loop.
            CServiceInput xInputService = CYellowPages.GetServiceInput();

			foreach ( CInput xInput in m_aInputs )
			{
				xInputService.RegisterInput( xInput );
			}
        }

        /// <summary>
        /// Lets Update name pads by the drum enum; it only casts to the base integer index.
        /// </summary>
        protected CInput GetInput(EDrumInput a_eInput)
        {
            return base.GetInput((int)a_eInput);
        }

        public override void LoadContent()
        {
			// Set before base.LoadContent so the depth is already in place while the base loading
			// runs.
			m_fQuadDepth = 0.82f;

            base.LoadContent();
        }

        /// <summary>
        /// Gives each EDrumSound slot its own sound instance; Update decides which slot each pad
        /// plays.
        /// </summary>
        protected override void LoadAllSounds()
        {
            m_aSounds[(int)EDrumSound.Kick] = new CSoundInstance(new CSound("Audio/Drum/Snare 01"), null);
            m_aSounds[(int)EDrumSound.HH] = new CSoundInstance(new CSound("Audio/Drum/HH HOp"), null);
            m_aSounds[(int)EDrumSound.Snare] = new CSoundInstance(new CSound("Audio/Drum/Kick"), null);
            m_aSounds[(int)EDrumSound.Crash] = new CSoundInstance(new CSound("Audio/Drum/Crash 1"), null);
            m_aSounds[(int)EDrumSound.Tom] = new CSoundInstance(new CSound("Audio/Drum/Tom 3"), null);
        }


        /// <summary>
        /// Begins on the idle loop once the base start has run.
        /// </summary>
        public override void Start()
        {
            base.Start();

            PlayAnim((int)EDrumAnimation.Loop);
        }

        public override void Update(CTimeManager a_Time)
        {
			// Go back to the static animation once a note animation has ended
			if ( m_iCurAnimIndex != (int)EDrumAnimation.Loop && IsAnimationLastFrame() )
			{
				PlayAnim( (int)EDrumAnimation.Loop );
			}

            // Presses are read after this call, so a note animation started below is only swapped
            // back to Loop by the check above on a later frame, once it reaches its last frame.
            base.Update( a_Time );

            // The five pads are tested independently, so several presses in one frame play all
            // their sounds. The animation from the last pad in this order wins; for example, Red
            // and Orange together end on Note5.
            if (GetInput(EDrumInput.Red).IsPressed())
            {
                PlaySound(EDrumSound.Snare);
                PlayAnim((int)EDrumAnimation.Note1);
            }

            if (GetInput(EDrumInput.Yellow).IsPressed())
            {
                // Hi-hat and crash use m_fVolumeFactor, so they play at 0.3 on CDrum and at 1.0 on
                // CTabla.
                PlaySound(EDrumSound.HH, m_fVolumeFactor);
                PlayAnim((int)EDrumAnimation.Note2);
            }

            if (GetInput(EDrumInput.Blue).IsPressed())
            {
                PlaySound(EDrumSound.Crash, m_fVolumeFactor);
                PlayAnim((int)EDrumAnimation.Note3);
            }

            if (GetInput(EDrumInput.Green).IsPressed())
            {
                PlaySound(EDrumSound.Tom);
                PlayAnim((int)EDrumAnimation.Note4);
            }

            if (GetInput(EDrumInput.Orange).IsPressed())
            {
                PlaySound(EDrumSound.Kick);
                PlayAnim((int)EDrumAnimation.Note5);
            }
        }

        /// <summary>
        /// Full-volume form, used for the snare, tom and kick slots.
        /// </summary>
        public void PlaySound(EDrumSound a_eSound)
        {
			PlaySound( a_eSound, 1.0f );
        }

		public void PlaySound( EDrumSound a_eSound, float a_fVolume )
		{
            // Marked as played even when the slot holds no sound.
            m_bPlayed = true;	

            CSoundInstance xSound = m_aSounds[(int)a_eSound];

            if (xSound != null)
            {
                xSound.SetVolume(a_fVolume);
                // Stopping a sound that is still playing makes each hit start it again from the
                // beginning.
                if (xSound.IsPlaying()) xSound.Stop();
                xSound.Play();
            }
		}

        /// <summary>
        /// CTabla overrides this so the same input and sound code reports the tabla type.
        /// </summary>
        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Drum;
        }
    }
}
