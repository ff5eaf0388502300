using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace MyBand
{
    /// <summary>
    /// Singleton handling the storage device, the player profile file and saved songs; all file
    /// errors are swallowed.
    /// </summary>
    public class CSaveManager
    {
        public StorageDevice m_Device;

        private const string m_szGameName = "MyBand";
        private const string m_szSongStorageName = "MyBandSongs";
        private const string m_szFileName = "MyBandProfile";

        public int m_CurrentPlayerIndex;

        public bool m_bProfileLoaded;
        public static bool m_bFirstTimePlaying;

        private static CSaveManager m_Instance = null;


        /// <summary>
        /// Private constructor
        /// </summary>
        private CSaveManager()
        {
            ResetProfile();
        }
        /// <summary>
        /// Reset for loading
        /// </summary>
        public void ResetProfile()
        {
            m_bProfileLoaded = false;
            m_bFirstTimePlaying = true;
        }
        /// <summary>
        /// Get the singleton
        /// </summary>
        /// <returns> CSaveManager </returns>
        public static CSaveManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new CSaveManager();
                // -1 means no player loaded, so the first LoadforPlayer call always selects a
                // device.
                m_Instance.m_CurrentPlayerIndex = -1;
                //known at this state that we dont need to load a profile
                m_Instance.m_bProfileLoaded = true;
            }

            return m_Instance;

        }

        /// <summary>
        /// Load Profile for this Session
        /// </summary>
        /// <param name="a_bForce"> if true, profile will be reloaded, otherwise if player is the same than previous no need to load again</param>
        public void LoadforPlayer(bool a_bForce)
        {
            // From the first load on, signing in or out on the main pad reloads the profile.
            CProfileManager.m_bPressStartPassed = true;
            PlayerIndex playerIndex = CProfileManager.GetPlayerIndex(0);
            // Without a_bForce the device selection is skipped when the same player index is
            // already loaded.
            if (a_bForce || (int)playerIndex != m_CurrentPlayerIndex)//no need to relaod something already loaded
            {
                m_Device = null;
                m_CurrentPlayerIndex = (int)playerIndex;

                // The selector is not opened while the Guide is already showing; in that case, or
                // when not signed in, the index is reset to -1 so a later call retries.
                if ((CProfileManager.GetPlayerSignedInIndex((PlayerIndex)m_CurrentPlayerIndex) != -1) && !Guide.IsVisible)
                {
                    //begin synched process
                    ResetProfile();

                    Guide.BeginShowStorageDeviceSelector(
                        (PlayerIndex)m_CurrentPlayerIndex,
                        new AsyncCallback(StorageDeviceSelectorCallback),
                        null);
                }
                else//player not signed do nothing
                {
                    m_Instance.m_CurrentPlayerIndex = -1;
                }
            }
        }


        /// <summary>
        /// asynch method. Called when the storage device has been selected.
        /// </summary>
        /// <param name="a_Result"> result of the device selection</param>
        public static void StorageDeviceSelectorCallback(IAsyncResult a_Result)
        {
            // The callback sets m_bProfileLoaded even when no device was chosen or it is
            // disconnected, so waiting code never stalls.
            if (a_Result != null && a_Result.IsCompleted)
            {
                m_Instance.m_Device = Guide.EndShowStorageDeviceSelector(a_Result);

                if (m_Instance.m_Device != null && m_Instance.m_Device.IsConnected)
                {
                    //load default profile
                    m_Instance.LoadProfile();
                }
            }
            m_Instance.m_bProfileLoaded = true;
        }

        /// <summary>
        /// save profile on the console
        /// </summary>
        public void SaveProfile()
        {
            // Saving needs a signed-in player and a chosen device; otherwise it returns silently.
            if (CProfileManager.GetPlayerSignedInIndex((PlayerIndex)m_CurrentPlayerIndex) == -1 || m_Device == null)
                return;

            try
            {
                //open the container
                using (StorageContainer container = m_Device.OpenContainer(m_szGameName))
                {
                    //determine where to save. Signed-in profiles only
                    String fileName = String.Format("{0}{1}", m_szFileName, CProfileManager.GetPlayerName(0));
                    String filePath = Path.Combine(container.Path, fileName);


                    //save information. Avoid exception
                    using (StreamWriter writer = File.CreateText(filePath))
                    {
                        CGame.m_RecordManager.Save(writer);

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// load profile from the console
        /// </summary>
        public void LoadProfile()
        {

            try
            {
                //open the container
                using (StorageContainer container = m_Device.OpenContainer(m_szGameName))
                {
                    //determine where to load from. Signed-in profiles only
                    String fileName = String.Format("{0}{1}", m_szFileName, CProfileManager.GetPlayerName(0));
                    String filePath = Path.Combine(container.Path, fileName);

                    //check if file exsit
                    if (File.Exists(filePath))
                    {
                        //Read file
                        FileStream fileStream = File.OpenRead(filePath);
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            CGame.m_RecordManager.Load(reader);
                        }

                        // Only an existing profile file clears the first-time flag.
                        m_bFirstTimePlaying = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// return list of song that are stored
        /// </summary>
        /// <returns> FileInfo[] </returns>
        public FileInfo[] GetSongList()
        {
            // Null means no device, no song folder, or an access failure; callers must check for
            // it.
            if (m_Device == null)//no device connected
            {
                return null;
            }

            try
            {
                using (StorageContainer container = m_Device.OpenContainer(m_szSongStorageName))
                {

                    DirectoryInfo dirInfo = new DirectoryInfo(container.Path);

                    if (!dirInfo.Exists)
                    {
                        return null;
                    }

                    FileInfo[] list = dirInfo.GetFiles("*.*");

                    return list;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Save a specific song
        /// </summary>
        /// <param name="a_strSongName"> name of the save </param>
        /// <param name="a_bForce"> true if erase previous file</param>
        /// <returns> 1 saved, 0 name already exist, -1 error </returns>
        public int SaveSong(string a_strSongName, bool a_bForce)
        {
            if (m_Device == null)
            {
                return -1;
            }

            try
            {

                using (StorageContainer container =
                    m_Device.OpenContainer(m_szSongStorageName))
                {
                    //determine where to save
                    String filePath = Path.Combine(container.Path, a_strSongName);


                    if (!a_bForce && File.Exists(filePath))
                    {
                        return 0;
                    }
                    

                     // File.CreateText overwrites an existing file, so a_bForce true replaces the
                     // previous song.
                     StreamWriter writer = File.CreateText(filePath);
                     try
                     {
                         CGame.m_RecordManager.Save(writer);

                     }
                     finally
                     {
                         if (writer != null)
                             writer.Dispose();
                     }

                   
                }
                return 1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// load a specific song
        /// </summary>
        /// <param name="a_strSongName"> name of the song to be loaded </param>
        public void LoadSong(string a_strSongName)
        {
            if (m_Device == null)
            {
                return;
            }

            try
            {

                using (StorageContainer container = m_Device.OpenContainer(m_szSongStorageName))
                {
                    //determine where to load from
                    String filePath = Path.Combine(container.Path, a_strSongName);

                    //check if file exsit
                    if (File.Exists(filePath))
                    {
                        //Read file
                        FileStream fileStream = File.OpenRead(filePath);
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            CGame.m_RecordManager.Load(reader);
                        }
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Delete a specific song
        /// </summary>
        /// <param name="a_strSongName">name of the song to be deleted</param>
        public void DeleteSong(string a_strSongName)
        {
            if (m_Device == null)
            {
                return;
            }

            try
            {
                using (StorageContainer container = m_Device.OpenContainer(m_szSongStorageName))
                {
                    //determine which file to delete
                    String filePath = Path.Combine(container.Path, a_strSongName);


                    // File.Delete does not throw for a missing file; any other failure is
                    // swallowed.
                    File.Delete(filePath);

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// update the ingame option that where changed in the options menu
        /// </summary>
        public void UpdateOptions()
        {
        }

    };
}
