using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

/**
	@brief Contains all the functions related to profiles managment.
	
	This class contains all the functions related to profiles. It ensures that the user is connected to use the band editor.

	@ingroup SoulEngine
*/
namespace MyBand
{
    public class CProfileManager
    {
        public static PlayerIndex[]           m_aiProfile = new PlayerIndex[4];       ///< Array containing all the profiles

        public static GamerServicesComponent m_GamerService;  // Microsoft component for the online profiles

        public static bool m_bPressStartPassed;   ///< Checks if the player has START or A button on his pad

        protected static GamerPresenceMode[] PRESENCE_MODE = { (GamerPresenceMode)47, (GamerPresenceMode)51, (GamerPresenceMode)56, 
            (GamerPresenceMode)38, (GamerPresenceMode)12, (GamerPresenceMode)19, (GamerPresenceMode)20, (GamerPresenceMode)57, (GamerPresenceMode)43 };
        /**
	        @brief Initializes the Service

	        This function initializesthe profile manager.
	        @param None
	        @return None
        */
        public static void Initialize()
        {
            // Ticks profiles
            m_GamerService = new GamerServicesComponent(CGame.m_Instance);
            CGame.m_Instance.Components.Add(m_GamerService);
            
            // Assigns profiles
            int         i;
            int             iIndex = 0;

            // Finds the first controller that reports as connected, checking slots 0 to 3; setting
            // i to 4 ends the loop at the first hit. If no pad is connected, iIndex stays 0.
            for (i = 0; i < 4; ++i)
            {
                if (IsPadConnectedFromPlayer((PlayerIndex)i) == true)
                {
                    iIndex = i;
                    i = 4;
                }
            }
            
            // Slot 0 always holds the main controller; the other three slots get the remaining
            // indices in ascending order with iIndex skipped. For example, iIndex 2 gives the
            // order 2, 0, 1, 3.
            m_aiProfile[0] = (PlayerIndex)iIndex;
            int             iCurr = 0;
            for (i = 1; i < 4; ++i)
            {
                // Skips the index already placed in slot 0 so that no controller appears twice.
                // This works because iCurr only ever increases by one at a time.
                if (iCurr == iIndex)
                {
                    ++iCurr;
                }
                m_aiProfile[i] = (PlayerIndex)iCurr;
                ++iCurr;
            }

            // Until this flag is set, sign-in and sign-out events do not reload the save data.
            m_bPressStartPassed = false;

            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
        }

        /// <summary>
        /// Reloads the save data only when the change is for the main controller's player and the
        /// start screen has already been passed.
        /// </summary>
        static void SignedInGamer_SignedIn(object a_Sender, SignedInEventArgs a_Event)
        {
            if (a_Event.Gamer.PlayerIndex == m_aiProfile[0] && m_bPressStartPassed == true)
                CSaveManager.GetInstance().LoadforPlayer(true);
        }


        /// <summary>
        /// Signing out triggers the same reload as signing in, so the save data always follows the
        /// main controller's current profile.
        /// </summary>
        static void SignedInGamer_SignedOut(object a_Sender, SignedOutEventArgs a_Event)
        {
            if (a_Event.Gamer.PlayerIndex == m_aiProfile[0] && m_bPressStartPassed == true)
                CSaveManager.GetInstance().LoadforPlayer(true);
        }

        /**
	        @brief Changes the index of a profile.

	        This function changes the index of a profile. It allows to change the profile which is the current one.
	        @param a_iIndex: Index of the profile to change
	        @param a_iPlayer: New controller index
	        @return None
        */
        public static void SetPlayerIndex(int a_iIndex, PlayerIndex a_iPlayer)
        {
            // Does not check bounds: a_iIndex must be between 0 and 3. The caller is responsible
            // for keeping the four slots distinct.
            m_aiProfile[a_iIndex] = a_iPlayer;
        }

        /**
	        @brief Gets the index of a profile.

	        This function gets the index of a profile.
	        @param a_iIndex: Index of the profile to get
	        @return PlayerIndex
        */
        public static PlayerIndex GetPlayerIndex(int a_iIndex)
        {
            return m_aiProfile[a_iIndex];
        }

        /// <summary>
        /// Returns null when no profile is signed in on the controller in this slot. The menus rely
        /// on this to tell whether saving is available.
        /// </summary>
        public static SignedInGamer GetSignedInPlayer(int a_iIndex)
        {
            PlayerIndex ePlayerIndex = m_aiProfile[a_iIndex];

            int iIndex = GetPlayerSignedInIndex(ePlayerIndex);

            if (iIndex != -1)
            {
                return SignedInGamer.SignedInGamers[iIndex];
            }

            return null;
        }

        public static string GetPlayerName(int a_iIndex)
        {
            PlayerIndex ePlayerIndex = m_aiProfile[a_iIndex];

            int iIndex = GetPlayerSignedInIndex(ePlayerIndex);

            if (iIndex != -1)
            {
                return SignedInGamer.SignedInGamers[iIndex].Gamertag;
            }

            // Falls back to a one-based label for the slot, so slot 0 becomes "Player 1".
            return String.Format("Player {0}", (a_iIndex + 1).ToString());    // Unknown player
        }

        public static void UpdatePresenceMode(PresenceMode a_Mode)
        {
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // Uses the PresenceMode value as an index into PRESENCE_MODE, so a mode must have
                // a matching entry there. The same mode is applied to every signed-in gamer.
                gamer.Presence.PresenceMode = PRESENCE_MODE[(int)a_Mode];
            }
        }

        /**
	        @brief Checks if a pad is connected

	        This function checks if a pad is plugged. Can be used to disable LIVE profiles.
	        @param a_iPlayerIndex: Profile index
	        @return bool: If the pad is connected or not
        */
        public static bool IsPadConnected(int a_iPlayerIndex)
        {
            // Maps a slot to its controller before reading the pad, which is different from
            // IsPadConnectedFromPlayer.
            PlayerIndex ePlayerIndex = m_aiProfile[a_iPlayerIndex];
            return GamePad.GetState(ePlayerIndex).IsConnected;
        }
        /**
	        @brief Checks if a pad is connected

	        This function checks if a pad is plugged. Can be used to disable LIVE profiles.
	        @param a_iPlayerIndex: Profile index
	        @return bool: If the pad is connected or not
        */
        public static bool IsPadConnectedFromPlayer(PlayerIndex a_iPlayerIndex)
        {
            return GamePad.GetState(a_iPlayerIndex).IsConnected;
        }

        public static int GetPlayerSignedInIndex(PlayerIndex a_ePlayerIndex)
        {
            // Returns a position in SignedInGamers rather than a PlayerIndex, or -1 when no gamer
            // is signed in on that controller.
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; ++i)
            {
                if (SignedInGamer.SignedInGamers[i].PlayerIndex == a_ePlayerIndex)
                {
                    return i;
                }
            }
            return -1;
        }
    };
}
