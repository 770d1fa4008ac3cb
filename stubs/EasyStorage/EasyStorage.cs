// Stand-in for the EasyStorage library (save devices over XNA storage): the game's profile is
// saved and loaded through it. Here it works on real files through the Storage stand-in: a
// container is a folder, opened for each call and disposed after it.
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes one file; the stream is the open file.
    /// </summary>
    public delegate void FileAction(Stream stream);

    public interface ISaveDevice
    {
        /// <summary>Creates (or replaces) the file and lets saveAction write it.</summary>
        void Save(string containerName, string fileName, FileAction saveAction);

        /// <summary>Opens the file and lets loadAction read it.</summary>
        void Load(string containerName, string fileName, FileAction loadAction);

        bool FileExists(string containerName, string fileName);
    }

    public interface IAsyncSaveDevice : ISaveDevice
    {
    }

    /// <summary>
    /// One storage device for every player, chosen when it is made.
    /// </summary>
    public class SharedSaveDevice : IAsyncSaveDevice
    {
        StorageDevice device;

        public SharedSaveDevice()
        {
            device = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(null, null));
        }

        StorageContainer abrir(string containerName)
        {
            return device.EndOpenContainer(device.BeginOpenContainer(containerName, null, null));
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            using (StorageContainer container = abrir(containerName))
            using (Stream stream = container.CreateFile(fileName))
                saveAction(stream);
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (StorageContainer container = abrir(containerName))
            using (Stream stream = container.OpenFile(fileName, FileMode.Open))
                loadAction(stream);
        }

        public bool FileExists(string containerName, string fileName)
        {
            using (StorageContainer container = abrir(containerName))
                return container.FileExists(fileName);
        }
    }
}
