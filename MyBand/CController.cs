/*
 * Holds one player's navigation and studio buttons as a fixed array of registered inputs, and
 * builds a playback instrument from a recording. The constructor stores the player and reads the
 * pad type once, then InitializeInputs fills the array by EControllerInput value and registers
 * each entry with the input service. Callers then read presses through GetInput. Dispose walks the
 * same array to unregister those objects, so the array must still hold what was registered.
 * CreateInstrumentPlayBack is static and shares no state with the rest.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;

namespace MyBand
{
    /// <summary>
    /// Per-player menu and studio controls (directions, validate, back, start, select, play,
    /// record and the metronome), separate from the instrument's own note inputs. Dispose must be
    /// called to unregister its inputs from the shared input service.
    /// </summary>
    public class CController : IDisposable
    {
        /// <summary>
        /// Player whose pad every input listens to; fixed at construction.
        /// </summary>
        protected PlayerIndex m_ePlayer;
        /// <summary>
        /// Read once in the constructor, so a different device used later by the same player is not
        /// reflected here.
        /// </summary>
        protected GamePadType m_ePadType;
        /// <summary>
        /// One slot per EControllerInput value, with the enum value as the index.
        /// </summary>
        protected CInput[] m_aInputs;

        /// <summary>
        /// Unregisters each input created by InitializeInputs from the shared input service.
        /// </summary>
        public void Dispose()
        {
            CServiceInput xInputService = CYellowPages.GetServiceInput();
            
			foreach ( CInput xInput in m_aInputs )
			{
				xInputService.UnregisterInput( xInput );
			}
        }

        public CController(PlayerIndex a_ePlayer)
        {
            m_ePlayer = a_ePlayer;
            // Capabilities are queried before InitializeInputs runs; the button mapping below does
            // not depend on the type, which is kept only for GetPadType.
            m_ePadType = GamePad.GetCapabilities(m_ePlayer).GamePadType;
            // Sized by the Number sentinel so every real EControllerInput value has a slot.
            m_aInputs = new CInput[(int)EControllerInput.Number];

            InitializeInputs();
        }

        protected void InitializeInputs()
        {
            // The same buttons on every pad type, as the help screens show them. The D-pad
            // directions share their buttons with Record, Play and the metronome, so callers use
            // the context to tell which action a press means.
            m_aInputs[(int)EControllerInput.Validate] = new CInput(EHardwareType.PAD, EInputId.BUTTON_A, m_ePlayer);
            m_aInputs[(int)EControllerInput.Back] = new CInput(EHardwareType.PAD, EInputId.BUTTON_B, m_ePlayer);
            m_aInputs[(int)EControllerInput.Start] = new CInput(EHardwareType.PAD, EInputId.BUTTON_START, m_ePlayer);
            m_aInputs[(int)EControllerInput.Select] = new CInput(EHardwareType.PAD, EInputId.BUTTON_SELECT, m_ePlayer);

            m_aInputs[(int)EControllerInput.Up] = new CInput(EHardwareType.PAD, EInputId.STICK_LEFT_UP, m_ePlayer);
            m_aInputs[(int)EControllerInput.Down] = new CInput(EHardwareType.PAD, EInputId.STICK_LEFT_DOWN, m_ePlayer);
            m_aInputs[(int)EControllerInput.Left] = new CInput(EHardwareType.PAD, EInputId.STICK_LEFT_LEFT, m_ePlayer);
            m_aInputs[(int)EControllerInput.Right] = new CInput(EHardwareType.PAD, EInputId.STICK_LEFT_RIGHT, m_ePlayer);

            m_aInputs[(int)EControllerInput.DPadUp] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
            m_aInputs[(int)EControllerInput.DPadDown] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);
            m_aInputs[(int)EControllerInput.DPadLeft] = new CInput(EHardwareType.PAD, EInputId.DPAD_LEFT, m_ePlayer);
            m_aInputs[(int)EControllerInput.DPadRight] = new CInput(EHardwareType.PAD, EInputId.DPAD_RIGHT, m_ePlayer);

            m_aInputs[(int)EControllerInput.Record] = new CInput(EHardwareType.PAD, EInputId.DPAD_LEFT, m_ePlayer);
            m_aInputs[(int)EControllerInput.Play] = new CInput(EHardwareType.PAD, EInputId.DPAD_RIGHT, m_ePlayer);
            m_aInputs[(int)EControllerInput.MetronomeInc] = new CInput(EHardwareType.PAD, EInputId.DPAD_UP, m_ePlayer);
            m_aInputs[(int)EControllerInput.MetronomeDec] = new CInput(EHardwareType.PAD, EInputId.DPAD_DOWN, m_ePlayer);

            // Registration waits until every slot is filled; Dispose later unregisters these same
            // objects.
            CServiceInput xInputService = CYellowPages.GetServiceInput();
            
			foreach ( CInput xInput in m_aInputs )
			{
				xInputService.RegisterInput( xInput );
			}
        }
        
        /// <summary>
        /// Plain array lookup, so a value outside the enum range throws; for example
        /// GetInput(EControllerInput.Number) indexes one past the end.
        /// </summary>
        public CInput GetInput(EControllerInput a_eInput)
        {
            return m_aInputs[(int)a_eInput];
        }

        public GamePadType GetPadType()
        {
            return m_ePadType;
        }

        /// <summary>
        /// Picks a playback instrument class from the instrument type the recorder reports and
        /// builds it with that class's recorder constructor. Any type without a case falls through
        /// to null, so callers must check the result.
        /// </summary>
        public static CInstrument CreateInstrumentPlayBack(CRecorder a_Recorder)
        {
            switch (a_Recorder.GetInstrumentType())
            {
                case EInstrument.Guitar:
                    return new CGuitar(a_Recorder);
                case EInstrument.Drum:
                    return new CDrum(a_Recorder);
                case EInstrument.Bass:
                    return new CBass(a_Recorder);

                case EInstrument.Biniou :
                    return new CBiniou(a_Recorder);
                case EInstrument.Shehnai :
                    return new CShehnai(a_Recorder);
                case EInstrument.Harp :
                    return new CHarp(a_Recorder);
                case EInstrument.Tabla :
                    return new CTabla(a_Recorder);
                case EInstrument.Violin :
                    return new CViolin(a_Recorder);
                case EInstrument.Zither :
                    return new CZither(a_Recorder);
            }

            return null;
        }
    }
}
