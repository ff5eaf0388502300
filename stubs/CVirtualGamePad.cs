// Stand-in for game pads, which these machines do not have: SDL virtual game controllers made
// inside the process, on the SDL library MonoGame runs on, so that the game reads them through
// GamePad as it reads real pads. The keyboard drives the first one (keys listed in the README).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    public class CVirtualGamePad : GameComponent
    {
        /// <summary>
        /// The environment variable that asks for this many virtual pads.
        /// </summary>
        public const string PADS_SETTING = "MYBAND_VIRTUAL_PADS";

        const string SDL = "libSDL2-2.0.so.0";
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int a_iType, int a_iAxes, int a_iButtons, int a_iHats);
        [DllImport(SDL)] static extern int SDL_JoystickDetachVirtual(int a_iDeviceIndex);
        [DllImport(SDL)] static extern int SDL_NumJoysticks();
        [DllImport(SDL)] static extern int SDL_JoystickGetDeviceInstanceID(int a_iDeviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickInstanceID(IntPtr a_Joystick);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int a_iDeviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr a_Joystick, int a_iButton, byte a_bValue);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualAxis(IntPtr a_Joystick, int a_iAxis, short a_sValue);
        [DllImport(SDL)] static extern void SDL_JoystickUpdate();

        /// <summary>
        /// SDL's button order for a virtual game controller.
        /// </summary>
        static readonly Buttons[] saButtons = {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        /// <summary>
        /// The keys that drive the first pad.
        /// </summary>
        static readonly Dictionary<Keys, Buttons> saKeyButtons = new Dictionary<Keys, Buttons> {
            { Keys.Enter, Buttons.A }, { Keys.Escape, Buttons.B }, { Keys.X, Buttons.X }, { Keys.Y, Buttons.Y },
            { Keys.Tab, Buttons.Back }, { Keys.Space, Buttons.Start }, { Keys.Q, Buttons.LeftShoulder },
            { Keys.E, Buttons.RightShoulder }, { Keys.Up, Buttons.DPadUp }, { Keys.Down, Buttons.DPadDown },
            { Keys.Left, Buttons.DPadLeft }, { Keys.Right, Buttons.DPadRight } };

        protected List<IntPtr> m_vJoystick = new List<IntPtr>();
        protected bool m_bKeyboardDriven;

        /// <summary>
        /// Attaches a_iCount virtual pads; the first is driven by the keyboard when asked.
        /// </summary>
        public CVirtualGamePad(Game a_Game, int a_iCount, bool a_bKeyboardDriven) : base(a_Game)
        {
            m_bKeyboardDriven = a_bKeyboardDriven;
            for (int i = 0; i < a_iCount; i++)
            {
                m_vJoystick.Add(IntPtr.Zero);
                Attach(i);
            }
        }

        /// <summary>
        /// Plugs in a new pad in the place of that index, its triggers at rest.
        /// </summary>
        public void Attach(int a_iPad)
        {
            m_vJoystick[a_iPad] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, saButtons.Length, 0));
            SetTrigger(a_iPad, false, 0.0f);
            SetTrigger(a_iPad, true, 0.0f);
        }

        /// <summary>
        /// The number of pads the setting asks for, 0 when it is not set.
        /// </summary>
        public static int GetRequestedCount()
        {
            int iCount;
            return int.TryParse(Environment.GetEnvironmentVariable(PADS_SETTING), out iCount) ? iCount : 0;
        }

        public void SetButton(int a_iPad, Buttons a_eButton, bool a_bDown)
        {
            SDL_JoystickSetVirtualButton(m_vJoystick[a_iPad], Array.IndexOf(saButtons, a_eButton), (byte)(a_bDown ? 1 : 0));
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Sets a stick, each axis from -1 to 1 with Y up as in GamePadState.
        /// </summary>
        public void SetStick(int a_iPad, bool a_bRight, Vector2 a_v2Value)
        {
            int iAxis = a_bRight ? 2 : 0;
            SDL_JoystickSetVirtualAxis(m_vJoystick[a_iPad], iAxis, (short)(a_v2Value.X * short.MaxValue));
            SDL_JoystickSetVirtualAxis(m_vJoystick[a_iPad], iAxis + 1, (short)(-a_v2Value.Y * short.MaxValue));
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Sets a trigger from 0 (rest) to 1 (full).
        /// </summary>
        public void SetTrigger(int a_iPad, bool a_bRight, float a_fValue)
        {
            SDL_JoystickSetVirtualAxis(m_vJoystick[a_iPad], a_bRight ? 5 : 4, (short)(-32768 + a_fValue * 65535));
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// Unplugs a pad.
        /// </summary>
        public void Detach(int a_iPad)
        {
            int iInstance = SDL_JoystickInstanceID(m_vJoystick[a_iPad]);
            for (int i = 0; i < SDL_NumJoysticks(); i++)
            {
                if (SDL_JoystickGetDeviceInstanceID(i) == iInstance)
                    SDL_JoystickDetachVirtual(i);
            }
        }

        public override void Update(GameTime a_GameTime)
        {
            if (m_bKeyboardDriven && m_vJoystick.Count > 0)
            {
                KeyboardState keyboard = Keyboard.GetState();
                foreach (KeyValuePair<Keys, Buttons> key in saKeyButtons)
                {
                    SetButton(0, key.Value, keyboard.IsKeyDown(key.Key));
                }
                Vector2 v2Stick = Vector2.Zero;
                v2Stick.X = (keyboard.IsKeyDown(Keys.D) ? 1 : 0) - (keyboard.IsKeyDown(Keys.A) ? 1 : 0);
                v2Stick.Y = (keyboard.IsKeyDown(Keys.W) ? 1 : 0) - (keyboard.IsKeyDown(Keys.S) ? 1 : 0);
                SetStick(0, false, v2Stick);
                v2Stick.X = (keyboard.IsKeyDown(Keys.L) ? 1 : 0) - (keyboard.IsKeyDown(Keys.J) ? 1 : 0);
                v2Stick.Y = (keyboard.IsKeyDown(Keys.I) ? 1 : 0) - (keyboard.IsKeyDown(Keys.K) ? 1 : 0);
                SetStick(0, true, v2Stick);
                SetTrigger(0, false, keyboard.IsKeyDown(Keys.Z) ? 1.0f : 0.0f);
                SetTrigger(0, true, keyboard.IsKeyDown(Keys.C) ? 1.0f : 0.0f);
            }
        }
    }
}
