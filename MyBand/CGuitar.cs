/*
 * Turns one player's controller input into guitar notes. Each frame, Update sends finished note
 * animations back to the idle loop, then UpdatePlayingNote polls fret and strum actions, starts at
 * most one sound and note animation, and stops sounds whose frets are up. UpdateWhammy then bends
 * the pitch of all nine sounds, and UpdateStrumTimer restarts the strum timer on a strum.
 * Guitar-like pads need a fret down plus a strum or a quick hammer-on, while a drum kit plays on a
 * fresh pad hit and never stops notes. The strum timer is the state shared between strum detection
 * and hammer-on checks.
 */
using SoulEngine.Core;
using SoulEngine.Services;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework;

namespace MyBand
{
    /// <summary>
    /// Playable actions: five single frets and four two-fret chords, each Diese action pairing a
    /// fret with the next one up; EGuitarActionLast is a count sentinel.
    /// </summary>
    enum EGuitarAction
    {
        EGuitarActionNote1,
        EGuitarActionNote2,
        EGuitarActionNote3,
        EGuitarActionNote4,
        EGuitarActionNote5,
        EGuitarActionNote1Diese,
        EGuitarActionNote2Diese,
        EGuitarActionNote3Diese,
        EGuitarActionNote4Diese,
        EGuitarActionLast
    };
    /// <summary>
    /// One sound slot per action, in the same order; SoundLast (9) sizes the base sound array and
    /// bounds the pitch reset loop in LoadAllSounds.
    /// </summary>
    enum EGuitarSound
    {
        Sound1,
        Sound2,
        Sound3,
        Sound4,
        Sound5,
        Sound1Diese,
        Sound2Diese,
        Sound3Diese,
        Sound4Diese,
        SoundLast
    };
    /// <summary>
    /// Logical input slots; InstrumentLast (10) sizes the base input array, and every branch of
    /// InitializeInputs fills all ten.
    /// </summary>
    enum EGuitarInput
    {
        Green,
        Red,
        Yellow,
        Blue,
        Orange,
        StrumDown,
        StrumUp,
        WhammyRight,
        WhammyLeft,
        Tilt,
        InstrumentLast
    };
    class CGuitar : CInstrument
    {
        /// <summary>
        /// Volume handed to every PlaySound call made from UpdatePlayingNote.
        /// </summary>
        protected float m_fVolumeFactor = 1.0f;
        /// <summary>
        /// Per-sound pitch offset indexed by EGuitarSound, added to the whammy bend each frame;
        /// CGuitar.LoadAllSounds zeroes all nine, so these initial values only survive in
        /// subclasses whose LoadAllSounds doesn't.
        /// </summary>
        protected float[] m_afNotePitch = { 0.0f, 0.0f, 0.0f, 0.1f, 0.1f, 0.1f, 0.1f, 0.0f, 0.0f };
        /// <summary>
        /// Restarted by every strum in UpdateStrumTimer and by every accepted hammer-on; a fret
        /// press counts as a hammer-on only while this timer reports running.
        /// </summary>
        protected CTimerDuration m_StrumTimer = new CTimerDuration(0.2f);

        /// <summary>
        /// CGuitar
        /// </summary>
        public CGuitar(CRecorder a_Recorder) 
            : base(a_Recorder, (int)EGuitarInput.InstrumentLast, (int)EGuitarSound.SoundLast)
        {
            
        }

        /// <summary>
        /// CGuitar
        /// </summary>
        public CGuitar(PlayerIndex a_ePlayer, Vector2 a_v2Position, bool a_bParticles)
            : base(a_ePlayer, (int)EGuitarInput.InstrumentLast, a_v2Position, (int)EGuitarAnimation.Number, (int)EGuitarSound.SoundLast, a_bParticles)
        {
            
        }
        /// <summary>
        /// All five note animations share the same frame values and differ only in asset prefix;
        /// the Loop entry uses its own, larger set of values.
        /// </summary>
        protected override void LoadAnimationParam()
        {
            m_aAnimationParam[(int)EGuitarAnimation.Loop] = new CAnimationParam("Animation/Guitar/static_", 56, 2.24f, 8);
            m_aAnimationParam[(int)EGuitarAnimation.Note1] = new CAnimationParam("Animation/Guitar/note1_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note2] = new CAnimationParam("Animation/Guitar/note2_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note3] = new CAnimationParam("Animation/Guitar/note3_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note4] = new CAnimationParam("Animation/Guitar/note4_", 10, 0.4f, 4);
            m_aAnimationParam[(int)EGuitarAnimation.Note5] = new CAnimationParam("Animation/Guitar/note5_", 10, 0.4f, 4);
        }
        /// <summary>
        /// Every pad-type branch binds the same ten hardware controls, so guitar, drum kit, game
        /// pad and unknown pads map identically; a binding change has to be repeated in each
        /// branch.
        /// </summary>
        protected override void InitializeInputs()
        {
            switch (m_ePadType)
            {
                case GamePadType.Guitar:
                case GamePadType.AlternateGuitar:
                    m_aInputs[(int)EGuitarInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_RB, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyLeft] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyRight] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumDown] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumUp] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Tilt] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    break;
                case GamePadType.DrumKit:
                    m_aInputs[(int)EGuitarInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_RB, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyLeft] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyRight] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumDown] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumUp] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Tilt] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    break;
                case GamePadType.GamePad:
                    m_aInputs[(int)EGuitarInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_RB, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyLeft] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyRight] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumDown] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumUp] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Tilt] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    break;
                default:
                    m_aInputs[(int)EGuitarInput.Green] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Red] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Yellow] = new CInput(EHardwareType.PAD, EInputId.BUTTON_Y, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Blue] = new CInput(EHardwareType.PAD, EInputId.BUTTON_X, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Orange] = new CInput(EHardwareType.PAD, EInputId.BUTTON_RB, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyLeft] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.WhammyRight] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_RT, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumDown] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.StrumUp] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
                    m_aInputs[(int)EGuitarInput.Tilt] = new CInput(EHardwareType.PAD, EInputId.TRIGGER_LT, m_ePlayer);
                    break;
            }
            // Registration runs after the switch, so every one of the ten filled slots is handed
            // to the engine input service.
            CServiceInput Inputs = SoulEngine.Game.CYellowPages.GetServiceInput();
            foreach (CInput Input in m_aInputs)
            {
                Inputs.RegisterInput(Input);
            }
        }
        /// <summary>
        /// Only a DrumKit uses the drum rules; every other pad type, including unlisted ones, falls
        /// to the guitar rules.
        /// </summary>
        protected bool IsActionStart(EGuitarAction a_eAction)
        {
            switch (m_ePadType)
            {
                case GamePadType.Guitar:
                    return IsActionStartForPadGuitar(a_eAction);
                case GamePadType.DrumKit:
                    return IsActionStartForPadDrum(a_eAction);
                case GamePadType.AlternateGuitar:
                    return IsActionStartForPadGuitar(a_eAction);
                default:
                    return IsActionStartForPadGuitar(a_eAction);
            }
        }        
        /// <summary>
        /// Same routing as IsActionStart, so on a drum kit the end check goes to
        /// IsActionEndForPadDrum, which never ends a note.
        /// </summary>
        protected bool IsActionEnd(EGuitarAction a_eAction)
        {
            switch (m_ePadType)
            {
                case GamePadType.Guitar:
                    return IsActionEndForPadGuitar(a_eAction);
                case GamePadType.DrumKit:
                    return IsActionEndForPadDrum(a_eAction);
                case GamePadType.AlternateGuitar:
                    return IsActionEndForPadGuitar(a_eAction);
                default:
                    return IsActionEndForPadGuitar(a_eAction);
            }
        }
        /// <summary>
        /// True only on the frame a strum direction reports IsPressed; a strum held across frames
        /// does not keep this true.
        /// </summary>
        protected bool IsStrumUpDown()
        {
            if (GetInput(EGuitarInput.StrumDown).IsPressed() || GetInput(EGuitarInput.StrumUp).IsPressed())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts a fret press only while the strum timer is running, then restarts the timer so
        /// another fret press can chain off it. The restart is a side effect of the query, so every
        /// IsActionStart call that reaches it can extend the window.
        /// </summary>
        protected bool IsHammerOn(CInput a_Input, CInput a_InputDiese)
        {
            if (a_Input.IsPressed() || (a_InputDiese != null && a_InputDiese.IsPressed()))
            {
                if (m_StrumTimer.IsRunning())
                {
                    m_StrumTimer.Restart();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Strum is tested first, and because || short-circuits, IsHammerOn and its timer restart
        /// only run when no strum is pressed this frame.
        /// </summary>
        protected bool IsStrumUpDownOrHammer(CInput a_Input, CInput a_InputDiese)
        {
            if (IsStrumUpDown() || IsHammerOn(a_Input, a_InputDiese))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps the action to its fret, plus the next fret up for a Diese action, then requires the
        /// fret(s) down (pressed or held) and a strum or hammer-on. Example: Note2Diese with Red
        /// held, Yellow just pressed and no strum succeeds only while the strum timer runs.
        /// </summary>
        protected bool IsActionStartForPadGuitar(EGuitarAction a_eAction)
        {
            CInput Input = null;
            CInput InputDiese = null;
            switch (a_eAction)
            {
                case EGuitarAction.EGuitarActionNote1: Input = GetInput(EGuitarInput.Green); break;
                case EGuitarAction.EGuitarActionNote2: Input = GetInput(EGuitarInput.Red); break;
                case EGuitarAction.EGuitarActionNote3: Input = GetInput(EGuitarInput.Yellow); break;
                case EGuitarAction.EGuitarActionNote4: Input = GetInput(EGuitarInput.Blue); break;
                case EGuitarAction.EGuitarActionNote5: Input = GetInput(EGuitarInput.Orange); break;
                case EGuitarAction.EGuitarActionNote1Diese: Input = GetInput(EGuitarInput.Green); InputDiese = GetInput(EGuitarInput.Red); break;
                case EGuitarAction.EGuitarActionNote2Diese: Input = GetInput(EGuitarInput.Red); InputDiese = GetInput(EGuitarInput.Yellow); break;
                case EGuitarAction.EGuitarActionNote3Diese: Input = GetInput(EGuitarInput.Yellow); InputDiese = GetInput(EGuitarInput.Blue); break;
                case EGuitarAction.EGuitarActionNote4Diese: Input = GetInput(EGuitarInput.Blue); InputDiese = GetInput(EGuitarInput.Orange); break;
            }
            // EGuitarActionLast or any unmapped value leaves Input null and yields false.
            if (Input != null)
            {
                if (Input.IsPressed() || Input.IsHold())
                {
                    if (InputDiese != null)
                    {
                        // Both frets must be down to form the chord; if not, this returns false
                        // and the single-fret actions are tried next by UpdatePlayingNote.
                        return (InputDiese.IsPressed() || InputDiese.IsHold() ) && IsStrumUpDownOrHammer(Input, InputDiese);
                    }
                    return IsStrumUpDownOrHammer(Input, InputDiese);
                }
            }
            return false;
        }
        /// <summary>
        /// Ends an action when its fret is released or idle (state NONE), so this is true every
        /// frame a fret is up; StopSound ignores silent or stopping sounds, which keeps the
        /// repeated calls harmless. A Diese action ends as soon as either of its two frets is up.
        /// </summary>
        protected bool IsActionEndForPadGuitar(EGuitarAction a_eAction)
        {
            CInput Input = null;
            CInput InputDiese = null;
            switch (a_eAction)
            {
                case EGuitarAction.EGuitarActionNote1: Input = GetInput(EGuitarInput.Green); break;
                case EGuitarAction.EGuitarActionNote2: Input = GetInput(EGuitarInput.Red); break;
                case EGuitarAction.EGuitarActionNote3: Input = GetInput(EGuitarInput.Yellow); break;
                case EGuitarAction.EGuitarActionNote4: Input = GetInput(EGuitarInput.Blue); break;
                case EGuitarAction.EGuitarActionNote5: Input = GetInput(EGuitarInput.Orange); break;
                case EGuitarAction.EGuitarActionNote1Diese: Input = GetInput(EGuitarInput.Green); InputDiese = GetInput(EGuitarInput.Red); break;
                case EGuitarAction.EGuitarActionNote2Diese: Input = GetInput(EGuitarInput.Red); InputDiese = GetInput(EGuitarInput.Yellow);  break;
                case EGuitarAction.EGuitarActionNote3Diese: Input = GetInput(EGuitarInput.Yellow); InputDiese = GetInput(EGuitarInput.Blue);  break;
                case EGuitarAction.EGuitarActionNote4Diese: Input = GetInput(EGuitarInput.Blue); InputDiese = GetInput(EGuitarInput.Orange); break;
            }
            if (Input != null)
            {
                if (InputDiese != null)
                {
                    return Input.IsReleased() || Input.GetState() == EInputState.NONE
                        || InputDiese.IsReleased() || InputDiese.GetState() == EInputState.NONE;
                }
                return Input.IsReleased() || Input.GetState() == EInputState.NONE;
            }
            return false;
        }
        /// <summary>
        /// Drum pads need no strum: a fresh hit on the mapped pad starts the note and holding does
        /// not retrigger it. Diese actions have no mapping here, so chords never start on a drum
        /// kit.
        /// </summary>
        protected bool IsActionStartForPadDrum(EGuitarAction a_eAction)
        {
            CInput Input = null;
            switch (a_eAction)
            {
                case EGuitarAction.EGuitarActionNote1: Input = GetInput(EGuitarInput.Green); break;
                case EGuitarAction.EGuitarActionNote2: Input = GetInput(EGuitarInput.Red); break;
                case EGuitarAction.EGuitarActionNote3: Input = GetInput(EGuitarInput.Yellow); break;
                case EGuitarAction.EGuitarActionNote4: Input = GetInput(EGuitarInput.Blue); break;
                case EGuitarAction.EGuitarActionNote5: Input = GetInput(EGuitarInput.Orange); break;
            }
            if (Input != null)
            {
                if (Input.IsPressed() )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Always false, so on a drum kit UpdatePlayingNote never stops a note; a sound only
        /// restarts when PlaySound hits it again.
        /// </summary>
        protected bool IsActionEndForPadDrum(EGuitarAction a_eAction)
        {
            return false;
        }

        /// <summary>
        /// Typed wrapper over the base index-based lookup.
        /// </summary>
        protected CInput GetInput(EGuitarInput a_eInput)
        {
            return GetInput((int)a_eInput);
        }
        public override void LoadContent()
        {
            base.LoadContent();
        }
        /// <summary>
        /// File suffixes 0 to 8 interleave each plain sound with its Diese counterpart, e.g. Sound1
        /// gets _0, Sound1Diese _1, Sound2 _2, up to Sound5 with _8.
        /// </summary>
        protected override void LoadAllSounds()
        {
            m_aSounds[(int)EGuitarSound.Sound1] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_0"), null);
            m_aSounds[(int)EGuitarSound.Sound1Diese] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_1"), null);
            m_aSounds[(int)EGuitarSound.Sound2] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_2"), null);
            m_aSounds[(int)EGuitarSound.Sound2Diese] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_3"), null);
            m_aSounds[(int)EGuitarSound.Sound3] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_4"), null);
            m_aSounds[(int)EGuitarSound.Sound3Diese] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_5"), null);
            m_aSounds[(int)EGuitarSound.Sound4] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_6"), null);
            m_aSounds[(int)EGuitarSound.Sound4Diese] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_7"), null);
            m_aSounds[(int)EGuitarSound.Sound5] = new CSoundInstance(new CSound("Audio/Guitar/Guitar_Sat_8"), null);
            // Clears every per-sound pitch offset, so for the guitar only the whammy bend changes
            // pitch.
            for (int i = 0; i < (int)EGuitarSound.SoundLast; ++i)
            {
                m_afNotePitch[i] = 0.0f;
            }
        }
        public override EInstrument GetInstrumentType()
        {
            return EInstrument.Guitar;
        }
        /// <summary>
        /// The idle loop starts with the instrument; Update falls back to it after each note
        /// animation.
        /// </summary>
        public override void Start()
        {
            base.Start();
            PlayAnim((int)EGuitarAnimation.Loop);
        }
        /// <summary>
        /// Per frame: animation fallback, base update, note start and stop, whammy, then strum
        /// timer. Because the timer is restarted after note handling, a strum this frame is seen
        /// directly by IsStrumUpDown and only opens the hammer-on window for later frames.
        /// </summary>
        public override void Update(CTimeManager a_Time)
        {
            // Only a note animation is watched; on its last frame the looping idle animation takes
            // over again.
            if (m_iCurAnimIndex != (int)EGuitarAnimation.Loop)
            {
                if (IsAnimationLastFrame())
                {
                    PlayAnim((int)EGuitarAnimation.Loop);
                }
            }
            base.Update(a_Time);
            UpdatePlayingNote(m_fVolumeFactor);
            UpdateWhammy();
            UpdateStrumTimer(a_Time.m_fDeltaTime);
        }
        /// <summary>
        /// Starts at most one note per frame: the else-if chain tries the chords from Note4Diese
        /// down, then single frets from Note5 down to Note1, so the highest match wins. Example:
        /// Red and Yellow held with a strum match Note2Diese before Note3 or Note2 are tried. All
        /// stop checks run afterwards.
        /// </summary>
        private void UpdatePlayingNote(float a_fVolumeFactor)
        {
            if (IsActionStart(EGuitarAction.EGuitarActionNote4Diese))
            {
                PlaySound(EGuitarSound.Sound4Diese, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note4);
                // A chord stops the two single-fret sounds it is built from, so they don't ring
                // under it.
                StopSound(EGuitarSound.Sound4);
                StopSound(EGuitarSound.Sound5);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote3Diese))
            {
                PlaySound(EGuitarSound.Sound3Diese, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note3);
                StopSound(EGuitarSound.Sound3);
                StopSound(EGuitarSound.Sound4);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote2Diese))
            {
                PlaySound(EGuitarSound.Sound2Diese, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note2);
                StopSound(EGuitarSound.Sound2);
                StopSound(EGuitarSound.Sound3);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote1Diese))
            {
                PlaySound(EGuitarSound.Sound1Diese, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note1);
                StopSound(EGuitarSound.Sound1);
                StopSound(EGuitarSound.Sound2);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote5))
            {
                PlaySound(EGuitarSound.Sound5, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note5);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote4))
            {
                PlaySound(EGuitarSound.Sound4, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note4);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote3))
            {
                PlaySound(EGuitarSound.Sound3, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note3);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote2))
            {
                PlaySound(EGuitarSound.Sound2, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note2);
            }
            else if (IsActionStart(EGuitarAction.EGuitarActionNote1))
            {
                PlaySound(EGuitarSound.Sound1, a_fVolumeFactor);
                PlayAnim((int)EGuitarAnimation.Note1);
            }

            // Each action is checked on its own, so several sounds can stop in the same frame.
            if (IsActionEnd(EGuitarAction.EGuitarActionNote1Diese))
            {
                StopSound(EGuitarSound.Sound1Diese);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote2Diese))
            {
                StopSound(EGuitarSound.Sound2Diese);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote3Diese))
            {
                StopSound(EGuitarSound.Sound3Diese);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote4Diese))
            {
                StopSound(EGuitarSound.Sound4Diese);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote1))
            {
                StopSound(EGuitarSound.Sound1);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote2))
            {
                StopSound(EGuitarSound.Sound2);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote3))
            {
                StopSound(EGuitarSound.Sound3);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote4))
            {
                StopSound(EGuitarSound.Sound4);
            }
            if (IsActionEnd(EGuitarAction.EGuitarActionNote5))
            {
                StopSound(EGuitarSound.Sound5);
            }
        }
        /// <summary>
        /// One bend value is shared by all nine sounds and added to each sound's own offset from
        /// m_afNotePitch.
        /// </summary>
        private void UpdateWhammy()
        {
            float WhammyRightValue = GetInput(EGuitarInput.WhammyRight).GetValue();
            float WhammyLeftValue = GetInput(EGuitarInput.WhammyLeft).GetValue();
            float fWhammyValue = 0.0f;
            float fWhammyPitch = 0.0f;
            if (m_ePadType == GamePadType.Guitar)
            {
                // Guitar pads: 1 - left + right, bent only when positive. Examples: left 1, right
                // 0 gives 0 and no bend; both 0 give 1, pitch -0.1; left 0, right 1 give 2, pitch
                // -0.2.
                fWhammyValue = 1.0f - WhammyLeftValue + WhammyRightValue;
                if (fWhammyValue > 0.0f)
                {
                    fWhammyPitch = - fWhammyValue / 10.0f;
                }
            }
            else
            {
                // Other pads: right minus left scaled by a tenth, so a full right trigger gives
                // +0.1 and a full left trigger -0.1.
                fWhammyValue = WhammyRightValue - WhammyLeftValue;
                fWhammyPitch = fWhammyValue / 10.0f;
            }
            SetSoundPitch(EGuitarSound.Sound1, m_afNotePitch[(int)EGuitarSound.Sound1] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound2, m_afNotePitch[(int)EGuitarSound.Sound2] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound3, m_afNotePitch[(int)EGuitarSound.Sound3] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound4, m_afNotePitch[(int)EGuitarSound.Sound4] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound5, m_afNotePitch[(int)EGuitarSound.Sound5] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound1Diese, m_afNotePitch[(int)EGuitarSound.Sound1Diese] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound2Diese, m_afNotePitch[(int)EGuitarSound.Sound2Diese] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound3Diese, m_afNotePitch[(int)EGuitarSound.Sound3Diese] + fWhammyPitch);
            SetSoundPitch(EGuitarSound.Sound4Diese, m_afNotePitch[(int)EGuitarSound.Sound4Diese] + fWhammyPitch);
        }
        private void UpdateStrumTimer(float a_fDeltaT)
        {
            // The restart comes before the advance, so on a strum frame the timer is reset and
            // then moved on by this frame's delta.
            if (IsStrumUpDown())
            {
                m_StrumTimer.Restart();
            }
            m_StrumTimer.Update(a_fDeltaT);
        }
        /// <summary>
        /// Full-volume shorthand for the two-argument overload.
        /// </summary>
        public void PlaySound(EGuitarSound a_eSound)
        {
            PlaySound(a_eSound, 1.0f);
        }
        /// <summary>
        /// Marks the instrument as having played, then restarts the sound from the beginning if it
        /// is already playing, so a repeated strum retriggers the note instead of stacking it.
        /// </summary>
        public void PlaySound(EGuitarSound a_eSound, float a_fVolume)
        {
            m_bPlayed = true;
            CSoundInstance Sound = m_aSounds[(int)a_eSound];
            Sound.SetVolume(a_fVolume);
            if (Sound != null)
            {
                if (Sound.IsPlaying())
                {
                    Sound.Stop();
                }
                Sound.Play();
            }
        }
        public void StopSound(EGuitarSound a_eSound)
        {
            CSoundInstance Sound = m_aSounds[(int)a_eSound];
            if (Sound != null)
            {
                // Stop(0.5f) is only called on a sound that is playing and not already fading out,
                // so the end checks that fire every frame don't call it again mid-stop.
                if (Sound.IsPlaying() && !Sound.IsFadingOut())
                {
                    Sound.Stop(0.5f);
                }
            }
        }
        /// <summary>
        /// An empty sound slot is skipped without error.
        /// </summary>
        public void SetSoundPitch(EGuitarSound a_eSound, float a_fPitch)
        {
            CSoundInstance Sound = m_aSounds[(int)a_eSound];
            if (Sound != null)
            {
                Sound.SetPitch(a_fPitch);
            }
        }
    }
}
