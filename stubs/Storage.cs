// Replacement for the console's storage (Microsoft.Xna.Framework.Storage), which MonoGame does
// not have: the device is this machine's disk, and a container is a folder under the save root,
// set by MYBAND_SAVE_ROOT (by default the user's local application data folder).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public const string SAVE_ROOT_SETTING = "MYBAND_SAVE_ROOT";

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the container of that name, creating its folder if missing.
        /// </summary>
        public StorageContainer OpenContainer(string a_strName)
        {
            string strRoot = Environment.GetEnvironmentVariable(SAVE_ROOT_SETTING);
            if (string.IsNullOrEmpty(strRoot))
                strRoot = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string strPath = System.IO.Path.Combine(strRoot, a_strName);
            Directory.CreateDirectory(strPath);
            return new StorageContainer(strPath);
        }
    }

    public class StorageContainer : IDisposable
    {
        public StorageContainer(string a_strPath)
        {
            Path = a_strPath;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
