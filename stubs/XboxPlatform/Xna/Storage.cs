// Stands in for XNA storage: each signed-in profile's containers are folders under its folder in
// the shell's data folder (XboxPlatform.ConsoleShell.DataFolder). As on the console, opening a
// container completes later: its callback runs on the dispatcher after the caller's own work.
using System;
using System.IO;
using System.Windows;
using Microsoft.Xna.Framework.GamerServices;
using XboxPlatform;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly PlayerIndex playerIndex;

        /// <summary>
        /// Built straight from a player index in this stub, unlike XNA, where a device comes only
        /// from StorageDevice.BeginShowSelector.
        /// </summary>
        public StorageDevice(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public IAsyncResult BeginOpenContainer(string displayName, string containerName, AsyncCallback callback, object state)
        {
            var profile = ConsoleShell.FindProfile(this.playerIndex);
            object container = profile == null
                ? (object)new InvalidOperationException("No profile is signed in for " + this.playerIndex)
                : new StorageContainer(displayName, Path.Combine(profile.StorageFolder, containerName));
            var result = CompletedResult.Complete(container, null, state);
            // A null callback throws here on the dispatcher in this stub, unlike XNA, which takes
            // a null callback and lets the caller wait on the result instead.
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() => callback(result)));
            return result;
        }

        /// <summary>
        /// The opened container; throws when no profile was signed in at the player index.
        /// </summary>
        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            var value = ((CompletedResult)result).Value;
            var error = value as Exception;
            if (error != null)
            {
                throw error;
            }

            return (StorageContainer)value;
        }

        public void DeleteContainer(string containerName)
        {
            var profile = ConsoleShell.FindProfile(this.playerIndex);
            if (profile == null)
            {
                throw new InvalidOperationException("No profile is signed in for " + this.playerIndex);
            }

            var folder = Path.Combine(profile.StorageFolder, containerName);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;
        private bool isDisposed;

        internal StorageContainer(string displayName, string folder)
        {
            this.DisplayName = displayName;
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public string DisplayName { get; private set; }

        public bool IsDisposed
        {
            get { return this.isDisposed; }
        }

        public bool FileExists(string file)
        {
            return File.Exists(this.PathOf(file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(this.PathOf(file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(this.PathOf(file), fileMode);
        }

        public void Dispose()
        {
            this.isDisposed = true;
        }

        private string PathOf(string file)
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("StorageContainer");
            }

            return Path.Combine(this.folder, file);
        }
    }
}
