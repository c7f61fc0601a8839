// Stand-in for the Xbox One Storage plugin: the types the game names; its data would live in a folder under
// Application.persistentDataPath, which only the samples' examples write.
using System;
using System.IO;
using UnityEngine;

namespace Storage
{
    public enum ConnectedStorageCreationFlags
    {
        None = 0,
        UseNone = 0,
        OnDemand = 1,
        UseSamples = 2
    }

    // The game only holds these; it reads and writes nothing through them.
    public class ConnectedStorage : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class DataMap
    {
    }

    public static class StorageManager
    {
        internal static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "ConnectedStorage"); }
        }

        // Nothing to start: the folder is made when something is written.
        public static void Create()
        {
        }
    }
}
