/*
 * Tracks one key or pad control through a per-frame state machine (NONE, PRESSED, HOLD, RELEASED)
 * and keeps a float value for it. Update must be called once per frame, because each new state
 * depends on the previous one. Keyboard ids index the key table directly. Pad ids are offset from
 * BUTTON_A to index the button table. Analog pad ids also read a signed axis or trigger value, and
 * that value must pass a threshold to count as pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SoulEngine.Services {
  public class CInput {
    //Constructor
    public CInput(EHardwareType a_eHardware, EInputId a_eId, PlayerIndex a_ePlayer) {
      m_eHardware = a_eHardware;
      m_eId = a_eId;
      m_ePlayer = a_ePlayer;
    }

    /// <summary>
    /// Hardware, id and player keep their enum defaults here, so Update acts on those defaults.
    /// </summary>
    public CInput(EInputState a_eState) {
      m_eState = a_eState;
    }


    //Getter
    public EHardwareType GetHardware() { return m_eHardware; }
    public EInputState GetState() { return m_eState; }
    public EInputId GetId() { return m_eId; }
    public PlayerIndex GetPlayer() { return m_ePlayer; }
    public float GetValue() { return m_fInputValue; }

    //Verificateur
    public bool IsPressed() { return EInputState.PRESSED == m_eState; }
    public bool IsHold() { return EInputState.HOLD == m_eState; }
    public bool IsReleased() { return EInputState.RELEASED == m_eState; }

    public void Initialize() {
      // Forgets any press in progress, so the next Update with the control down yields PRESSED
      // rather than HOLD.
      m_eState = EInputState.NONE;
    }

    /// <summary>
    /// Example with a key down for two frames and then up for two frames: PRESSED, HOLD, RELEASED,
    /// NONE. The value is 1 while the key is down and 0 once it is up.
    /// </summary>
    public virtual void Update() {
      switch (m_eHardware) {
        case EHardwareType.KEYBOARD:
          KeyboardState _Keyboard = Keyboard.GetState();
          // The id is used directly as the index into saInputKey, so keyboard ids must match the
          // table positions; an id past the end throws IndexOutOfRangeException.
          if (_Keyboard.IsKeyDown(saInputKey[(int)m_eId])) {
            if (EInputState.PRESSED == m_eState || EInputState.HOLD == m_eState)
              m_eState = EInputState.HOLD;
            else m_eState = EInputState.PRESSED;
            m_fInputValue = 1;
          } else {
            if (EInputState.PRESSED == m_eState || EInputState.HOLD == m_eState)
              m_eState = EInputState.RELEASED;
            else m_eState = EInputState.NONE;
            m_fInputValue = 0;
          }
          break;
        case EHardwareType.PAD:
          // Reads the pad chosen by m_ePlayer at construction.
          GamePadState _Pad = GamePad.GetState(m_ePlayer);
          // Pad ids are offset from BUTTON_A, so pad ids must stay contiguous and in the same order
          // as the pad button table.
          if (_Pad.IsButtonDown(saInputPad[(int)m_eId - (int)EInputId.BUTTON_A])) {
            // Values render
            if (m_eId >= EInputId.PAD_FIRST_ANALOG) {
              // Left-stick directions need 0.7 to count as pressed; right-stick directions and
              // both triggers lower this to 0.1 in the cases below.
              float fPressThreshold = 0.7f;
              switch (m_eId) {
                case EInputId.STICK_LEFT_LEFT:
                  // The sign is flipped for the left and down directions, so pushing the stick
                  // toward the named direction always gives a positive value.
                  m_fInputValue = -_Pad.ThumbSticks.Left.X;
                  break;
                case EInputId.STICK_LEFT_RIGHT:
                  m_fInputValue = _Pad.ThumbSticks.Left.X;
                  break;
                case EInputId.STICK_LEFT_UP:
                  m_fInputValue = _Pad.ThumbSticks.Left.Y;
                  break;
                case EInputId.STICK_LEFT_DOWN:
                  m_fInputValue = -_Pad.ThumbSticks.Left.Y;
                  break;
                case EInputId.STICK_RIGHT_LEFT:
                  fPressThreshold = 0.1f;
                  m_fInputValue = -_Pad.ThumbSticks.Right.X;
                  break;
                case EInputId.STICK_RIGHT_RIGHT:
                  fPressThreshold = 0.1f;
                  m_fInputValue = _Pad.ThumbSticks.Right.X;
                  break;
                case EInputId.STICK_RIGHT_UP:
                  fPressThreshold = 0.1f;
                  m_fInputValue = _Pad.ThumbSticks.Right.Y;
                  break;
                case EInputId.STICK_RIGHT_DOWN:
                  fPressThreshold = 0.1f;
                  m_fInputValue = -_Pad.ThumbSticks.Right.Y;
                  break;
                case EInputId.TRIGGER_LT:
                  fPressThreshold = 0.1f;
                  m_fInputValue = _Pad.Triggers.Left;
                  break;
                case EInputId.TRIGGER_RT:
                  fPressThreshold = 0.1f;
                  m_fInputValue = _Pad.Triggers.Right;
                  break;
              }

              // Value press ou pas
              if ((m_fInputValue >= fPressThreshold) || (m_fInputValue <= -fPressThreshold)) {
                if (EInputState.PRESSED == m_eState || EInputState.HOLD == m_eState)
                  m_eState = EInputState.HOLD;
                else m_eState = EInputState.PRESSED;
              }
            } else {
              // Digital buttons report a full 1 while down.
              m_fInputValue = 1;
              if (EInputState.PRESSED == m_eState || EInputState.HOLD == m_eState)
                m_eState = EInputState.HOLD;
              else m_eState = EInputState.PRESSED;
            }
          } else {
            // Mirrors the keyboard release path: one RELEASED frame after a press or hold, then
            // NONE.
            if (EInputState.PRESSED == m_eState || EInputState.HOLD == m_eState)
              m_eState = EInputState.RELEASED;
            else m_eState = EInputState.NONE;
            m_fInputValue = 0;
          }
          break;
      }
    }

    /// <summary>
    /// Position in this table equals the keyboard EInputId value, so new keys must be added in the
    /// same order as the ids.
    /// </summary>
    public static Keys[] saInputKey = {
                Keys.A,     // VK_A
                Keys.B,     // VK_B
                Keys.C,     // VK_C
                Keys.D,     // VK_D
                Keys.E,     // VK_E
                Keys.F,     // VK_F
                Keys.G,     // VK_G
                Keys.H,     // VK_H
                Keys.I,     // VK_I
                Keys.J,     // VK_J
                Keys.K,     // VK_K
                Keys.L,     // VK_L
                Keys.M,     // VK_M
                Keys.N,     // VK_N
                Keys.O,     // VK_O
                Keys.P,     // VK_P
                Keys.Q,     // VK_Q
                Keys.R,     // VK_R
                Keys.S,     // VK_S
                Keys.T,     // VK_T
                Keys.U,     // VK_U
                Keys.V,     // VK_V
                Keys.W,     // VK_W
                Keys.X,     // VK_X
                Keys.Y,     // VK_Y
                Keys.Z,     // VK_Z
                Keys.Space, // VK_SPACE
                Keys.Enter, // VK_ENTER
                Keys.LeftControl, // VK_CONTROL
                Keys.LeftShift, // VK_SHIFT
                Keys.LeftAlt, // VK_ALT
                Keys.Left,  // VK_ARROW_LEFT
                Keys.Right, // VK_ARROW_RIGHT
                Keys.Up,    // VK_ARROW_UP
                Keys.Down   // VK_ARROW_DOWN
              };


    /// <summary>
    /// Order must match the pad ids starting at BUTTON_A, since the index is the id minus BUTTON_A.
    /// </summary>
    public static Buttons[] saInputPad = {
                Buttons.A,
                Buttons.B,
                Buttons.X,
                Buttons.Y,
                Buttons.Back,
                Buttons.Start,
                Buttons.LeftShoulder,
                Buttons.RightShoulder,
                Buttons.LeftStick,
                Buttons.RightStick,
                Buttons.DPadLeft,
                Buttons.DPadUp,
                Buttons.DPadRight,
                Buttons.DPadDown,
                Buttons.LeftTrigger,
                Buttons.RightTrigger,
                Buttons.LeftThumbstickLeft,
                Buttons.LeftThumbstickRight,
                Buttons.LeftThumbstickUp,
                Buttons.LeftThumbstickDown,
                Buttons.RightThumbstickLeft,
                Buttons.RightThumbstickRight,
                Buttons.RightThumbstickUp,
                Buttons.RightThumbstickDown
              };

    //Values for Command, and update,t
    protected EHardwareType m_eHardware;
    /// <summary>
    /// Written only by Initialize and Update; it drives IsPressed, IsHold and IsReleased.
    /// </summary>
    protected EInputState m_eState;
    protected EInputId m_eId;
    protected PlayerIndex m_ePlayer;
    /// <summary>
    /// 1 or 0 for keys and digital buttons; for analog ids, a signed axis value or a trigger value.
    /// </summary>
    protected float m_fInputValue;
  }
}
