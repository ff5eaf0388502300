using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SoulEngine;
using SoulEngine.Game;
using SoulEngine.Graphic;
using SoulEngine.Services;

namespace MyBand
{
    /// <summary>
    /// Per-player studio controls (playback slots, shortcuts, presets, BPM, instrument switching),
    /// separate from the instrument's own note inputs. Dispose must be called to unregister its
    /// inputs from the shared input service.
    /// </summary>
    public class CController : IDisposable
    {
        protected PlayerIndex m_ePlayer;
        protected GamePadType m_ePadType;
        protected CInput[] m_aInputs;

        public void Dispose()
        {
            CServiceInput xInputService = CYellowPages.GetServiceInput();
            
			// Unregisters the same CInput objects that InitializeInputs registered, so the array
			// must not be replaced in between.
			foreach ( CInput xInput in m_aInputs )
			{
				xInputService.UnregisterInput( xInput );
			}
        }

        public CController(PlayerIndex a_ePlayer)
        {
            m_ePlayer = a_ePlayer;
            // The pad type is read once at construction. If a different controller is plugged in
            // later, the old mapping stays until a new CController is built.
            GamePadCapabilities xCapabilities = GamePad.GetCapabilities(m_ePlayer);

            m_ePadType = xCapabilities.GamePadType;
            m_aInputs = new CInput[(int)EControllerInput.Length];

            InitializeInputs();
        }

        protected void InitializeInputs()
        {
            // Several actions share one button: Start is both Playback1 and Shortcut_Green, and on
            // guitar it also decreases BPM. Callers must use context to tell which action a press
            // means.
            m_aInputs[(int)EControllerInput.Playback1] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Start, m_ePlayer);
            m_aInputs[(int)EControllerInput.Playback2] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Select, m_ePlayer);
            m_aInputs[(int)EControllerInput.Playback3] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Logo, m_ePlayer);
            m_aInputs[(int)EControllerInput.Playback4] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Back, m_ePlayer);

            m_aInputs[(int)EControllerInput.Shortcut_Red] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Back, m_ePlayer);
            m_aInputs[(int)EControllerInput.Shortcut_Yellow] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Logo, m_ePlayer);
            m_aInputs[(int)EControllerInput.Shortcut_Blue] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Select, m_ePlayer);
            m_aInputs[(int)EControllerInput.Shortcut_Green] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Start, m_ePlayer);

            // A guitar has no right stick, so presets and BPM use the face-side buttons. A drum
            // kit uses its pads, and gamepads and unknown types use right-stick directions.
            switch ( m_ePadType )
			{
				case GamePadType.Guitar :
				case GamePadType.AlternateGuitar :
					m_aInputs[(int)EControllerInput.Switch_NextPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Back, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Logo, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Increase] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Select, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Decrease] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Start, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Green] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_B, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Red] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_A, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_NextInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RShoulder, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_LShoulder, m_ePlayer);
				break;

				case GamePadType.DrumKit :
					m_aInputs[(int)EControllerInput.Switch_NextPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Back, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Logo, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Increase] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_Y, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Decrease] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_X, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Green] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_B, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Red] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_A, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_NextInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RShoulder, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_LShoulder, m_ePlayer);
				break;

				case GamePadType.GamePad :
					m_aInputs[(int)EControllerInput.Switch_NextPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickUp, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickDown, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Increase] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickLeft, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Decrease] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickRight, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Green] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_B, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Red] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_A, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_NextInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RShoulder, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_LShoulder, m_ePlayer);
				break;

				default :
					m_aInputs[(int)EControllerInput.Switch_NextPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickUp, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevPreset] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickDown, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Increase] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickLeft, m_ePlayer);
					m_aInputs[(int)EControllerInput.Bpm_Decrease] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RStickRight, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Green] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_B, m_ePlayer);
					m_aInputs[(int)EControllerInput.Pad_Red] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_A, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_NextInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_RShoulder, m_ePlayer);
					m_aInputs[(int)EControllerInput.Switch_PrevInstr] = new CInput(EHardwareType.Gamepad, EInputId.Gamepad_LShoulder, m_ePlayer);
				break;
			}
			
            CServiceInput xInputService = CYellowPages.GetServiceInput();
            
			// Registration assumes every slot was filled above. Adding an EControllerInput value
			// without assigning it here would register a null.
			foreach ( CInput xInput in m_aInputs )
			{
				xInputService.RegisterInput( xInput );
			}
        }
        
        public CInput GetInput(EControllerInput a_eInput)
        {
            return m_aInputs[(int)a_eInput];
        }

        public GamePadType GetPadType()
        {
            return m_ePadType;
        }

        /// <summary>
        /// Builds a playback-only instrument for a recorded track. It returns null for any
        /// instrument type not listed, including the no-instrument case, so callers must check the
        /// result.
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
