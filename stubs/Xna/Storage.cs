// Stand-in for the XNA Framework 3.1 storage classes: the one device keeps each container in a real
// folder, SavedGames/<name> under the working folder. There are no user-chosen devices, quotas or
// title storage.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        /// <summary>Opens the container, creating its folder when it does not exist yet.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        /// <summary>Nothing is held open, so there is nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
