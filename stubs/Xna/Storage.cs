// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Storage): a storage device
// is a folder on this machine, SavedGames beside the program unless RootDirectory is set.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// Not in XNA: the folder that holds every container.
        /// </summary>
        public static string RootDirectory = System.IO.Path.Combine(AppContext.BaseDirectory, "SavedGames");

        public bool IsConnected { get { return true; } }

        /// <summary>
        /// Opens the container's folder, creating it when it does not exist.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(RootDirectory, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string path)
        {
            Path = path;
        }

        public void Dispose() { }
    }
}
