/*
 * A singleton that owns the registered inputs and commands and the rumble timers for up to four
 * pads. Each Update first advances every input, then every command, so commands see this frame's
 * input states. It then drives the pad motors from the timers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SoulEngine.Services {
  public class CServiceInput {
    //Static part
    private static readonly CServiceInput m_Instance = new CServiceInput();

    public static CServiceInput GetInstance() {
      return m_Instance;
    }

    //Variables
    private const int MAX_NB_PAD = 4;
    /// <summary>
    /// Inputs are updated in registration order; registering the same input twice updates it twice
    /// per frame.
    /// </summary>
    protected List<CInput> m_vInputs = new List<CInput>();
    protected List<ICommand> m_vCommands = new List<ICommand>();
    /// <summary>
    /// One rumble entry per pad, indexed by PlayerIndex value 0 to 3.
    /// </summary>
    protected SPadRumble[] m_aPadVibration = new SPadRumble[MAX_NB_PAD];
    protected bool m_bVibration = true;

    //Public part
    public CServiceInput( ) {
      // Vibration Initialisation
      for (int i = 0; i < MAX_NB_PAD; i++) {
        m_aPadVibration[i].m_fDuration = 0.0f;
        m_aPadVibration[i].m_fLeftEngine = 0.0f;
        m_aPadVibration[i].m_fRightEngine = 0.0f;
      }
    }

    public void SetVibration(bool a_bVibration) {
      m_bVibration = a_bVibration;
    }

    /// <summary>
    /// Must run once per frame, since each CInput state depends on the previous frame's state.
    /// </summary>
    public void Update(GameTime a_GameTime) {
      // Mise a jour inputs
      foreach (CInput _Input in m_vInputs) {
        _Input.Update();
      }

      // Mise a jour des commands
      foreach (ICommand _Command in m_vCommands) {
        _Command.Update(a_GameTime);
      }

      // Elapsed game time in seconds counts down the rumble durations.
      UpdateVibration((float)a_GameTime.ElapsedGameTime.TotalSeconds);
    }

    public void RegisterInput(CInput a_Input) {
      m_vInputs.Add(a_Input);
    }

    public void UnregisterInput(CInput a_Input) {
      m_vInputs.Remove(a_Input);
    }

    public void RegisterCommand(ICommand a_Command) {
      m_vCommands.Add(a_Command);
    }

    public void UnregisterCommand(ICommand a_Command) {
      m_vCommands.Remove(a_Command);
    }

    /// <summary>
    /// When vibration is disabled the request is dropped; a_iPad outside 0 to 3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void LaunchVibration(int a_iPad, float a_fLeft, float a_fRight, float a_fDuration) {
      if (m_bVibration) {
        m_aPadVibration[a_iPad].m_fLeftEngine = a_fLeft;
        m_aPadVibration[a_iPad].m_fRightEngine = a_fRight;
        m_aPadVibration[a_iPad].m_fDuration = a_fDuration;
      }
    }

    //Protected part

    protected void UpdateVibration(float a_fdt) {
      for (int iPad = 0; iPad < MAX_NB_PAD; ++iPad) {
        // A 0.5 s rumble at 60 frames per second stays on for about 30 updates; after that, each
        // frame sends zero to the motors.
        if (m_aPadVibration[iPad].m_fDuration > 0.0f) {
          GamePad.SetVibration((PlayerIndex)iPad, m_aPadVibration[iPad].m_fLeftEngine, m_aPadVibration[iPad].m_fRightEngine);
          m_aPadVibration[iPad].m_fDuration -= a_fdt;
        } else {
          GamePad.SetVibration((PlayerIndex)iPad, 0.0f, 0.0f);
        }
      }
    }
  }
}
