// Stand-in for the console's sign-in service and Guide (Microsoft.Xna.Framework.GamerServices),
// which MonoGame does not have: a local profile is signed in for each connected pad, presence is
// accepted and ignored, the storage selector completes at once with the local storage device,
// and the keyboard input and message box ask on the program's console.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Presence values are taken as they are given.
    /// </summary>
    public enum GamerPresenceMode
    {
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class Gamer
    {
        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// A local profile, signed in while its pad is connected.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public static readonly List<SignedInGamer> SignedInGamers = new List<SignedInGamer>();
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; private set; }
        public GamerPresence Presence { get; private set; }

        SignedInGamer(PlayerIndex a_ePlayerIndex)
        {
            PlayerIndex = a_ePlayerIndex;
            Gamertag = "Player" + ((int)a_ePlayerIndex + 1);
            Presence = new GamerPresence();
        }

        /// <summary>
        /// Signs the pad's profile in or out as its pad is connected or not.
        /// </summary>
        internal static void Follow(PlayerIndex a_ePlayerIndex, bool a_bConnected)
        {
            SignedInGamer gamer = SignedInGamers.Find(g => g.PlayerIndex == a_ePlayerIndex);
            if (a_bConnected && gamer == null)
            {
                gamer = new SignedInGamer(a_ePlayerIndex);
                SignedInGamers.Add(gamer);
                if (SignedIn != null)
                    SignedIn(null, new SignedInEventArgs(gamer));
            }
            else if (!a_bConnected && gamer != null)
            {
                SignedInGamers.Remove(gamer);
                if (SignedOut != null)
                    SignedOut(null, new SignedOutEventArgs(gamer));
            }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer a_Gamer) { Gamer = a_Gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer a_Gamer) { Gamer = a_Gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Signs profiles in and out each frame as pads come and go.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game a_Game) : base(a_Game)
        {
        }

        public override void Update(GameTime a_GameTime)
        {
            for (PlayerIndex ePlayer = PlayerIndex.One; ePlayer <= PlayerIndex.Four; ePlayer++)
                SignedInGamer.Follow(ePlayer, Input.GamePad.GetState(ePlayer).IsConnected);
        }
    }

    /// <summary>
    /// The result of a Guide request, completed when its answer is known.
    /// </summary>
    class CGuideResult : IAsyncResult
    {
        public object m_Answer;
        public object AsyncState { get; set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(false);
        public bool CompletedSynchronously { get; set; }
        public bool IsCompleted { get; set; }

        public void Complete(object a_Answer, AsyncCallback a_Callback)
        {
            m_Answer = a_Answer;
            IsCompleted = true;
            Guide.IsVisible = false;
            ((ManualResetEvent)AsyncWaitHandle).Set();
            if (a_Callback != null)
                a_Callback(this);
        }
    }

    public static class Guide
    {
        /// <summary>
        /// True while a keyboard input or message box waits for its answer.
        /// </summary>
        public static bool IsVisible { get; internal set; }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex a_ePlayer, AsyncCallback a_Callback, object a_State)
        {
            CGuideResult result = new CGuideResult { AsyncState = a_State, CompletedSynchronously = true };
            result.Complete(new Storage.StorageDevice(), a_Callback);
            return result;
        }

        public static Storage.StorageDevice EndShowStorageDeviceSelector(IAsyncResult a_Result)
        {
            return (Storage.StorageDevice)((CGuideResult)a_Result).m_Answer;
        }

        /// <summary>
        /// Prints the title, the text and the numbered buttons, then reads the number of the
        /// chosen button; an empty line takes the focused button, the end of input cancels.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex a_ePlayer, string a_strTitle, string a_strText, IEnumerable<string> a_vButtons, int a_iFocusButton, MessageBoxIcon a_eIcon, AsyncCallback a_Callback, object a_State)
        {
            List<string> vButtons = new List<string>(a_vButtons);
            string strPrompt = a_strTitle + Environment.NewLine + a_strText;
            for (int i = 0; i < vButtons.Count; i++)
                strPrompt += Environment.NewLine + "  " + (i + 1) + ") " + vButtons[i];
            return Ask(strPrompt, a_Callback, a_State, (string a_strLine) =>
            {
                int iButton;
                if (a_strLine == null)
                    return null;
                if (a_strLine.Trim().Length == 0)
                    return (int?)a_iFocusButton;
                if (int.TryParse(a_strLine.Trim(), out iButton) && iButton >= 1 && iButton <= vButtons.Count)
                    return (int?)(iButton - 1);
                return vButtons.IndexOf(a_strLine.Trim()) >= 0 ? (int?)vButtons.IndexOf(a_strLine.Trim()) : a_iFocusButton;
            });
        }

        public static int? EndShowMessageBox(IAsyncResult a_Result)
        {
            return (int?)((CGuideResult)a_Result).m_Answer;
        }

        /// <summary>
        /// Prints the title, the description and the default text, then reads the text; an empty
        /// line takes the default, the end of input cancels with null.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex a_ePlayer, string a_strTitle, string a_strDescription, string a_strDefaultText, AsyncCallback a_Callback, object a_State)
        {
            string strPrompt = a_strTitle + Environment.NewLine + a_strDescription + " [" + a_strDefaultText + "]";
            return Ask(strPrompt, a_Callback, a_State, (string a_strLine) =>
            {
                if (a_strLine == null)
                    return null;
                return a_strLine.Length == 0 ? a_strDefaultText : a_strLine;
            });
        }

        public static string EndShowKeyboardInput(IAsyncResult a_Result)
        {
            return (string)((CGuideResult)a_Result).m_Answer;
        }

        static IAsyncResult Ask(string a_strPrompt, AsyncCallback a_Callback, object a_State, Func<string, object> a_Answer)
        {
            CGuideResult result = new CGuideResult { AsyncState = a_State };
            IsVisible = true;
            Console.WriteLine(a_strPrompt);
            Thread reader = new Thread(() => result.Complete(a_Answer(Console.In.ReadLine()), a_Callback));
            reader.IsBackground = true;
            reader.Start();
            return result;
        }
    }
}
