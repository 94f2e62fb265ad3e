/*
 * Stores and reads text files per player in XNA storage containers, caching one open container per
 * PlayerIndex. Each public operation wraps its work in a request that receives a completion
 * action, and PlaybackActionOrQueue runs these one at a time. A request must call that action once
 * when done, or later requests wait. Containers open asynchronously through StorageDevice, are
 * cached on success, and are disposed and dropped when an XboxLiveUserSignedOutMessage arrives
 * after StartService. Text goes to disk as FileEncoding bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Services.UserStorage
{
    public class UserStorageService : IUserStorageService, IAppService
    {
        /// <summary>
        /// Passed with ContainerKey to BeginOpenContainer, and alone to DeleteContainer when an
        /// open fails.
        /// </summary>
        private const string ContainerFileKey = "ContainerKeyFile";
        private const string ContainerKey = "ContainerKey";
        /// <summary>
        /// Guards containers, isPlayingBackItem and requestQueue, which both callers and completion
        /// callbacks touch.
        /// </summary>
        private object sync = new object();
        /// <summary>
        /// Filled by OpenContainer and emptied per player by OnUserSignedOut.
        /// </summary>
        private readonly Dictionary<PlayerIndex, StorageContainer> containers =
            new Dictionary<PlayerIndex, StorageContainer>();
        /// <summary>
        /// True while a request runs; only PlaybackActionOrQueue and its completion action change
        /// it.
        /// </summary>
        private bool isPlayingBackItem = false;
        /// <summary>
        /// Requests waiting in arrival order, each expecting the completion action that starts the
        /// next.
        /// </summary>
        private readonly Queue<Action<Action>> requestQueue = new Queue<Action<Action>>();

        /// <summary>
        /// Reads and writes both use this, so files hold UTF-16 little-endian bytes; GetBytes
        /// writes no byte order mark. Each access returns a new instance.
        /// </summary>
        internal static System.Text.Encoding FileEncoding
        {
            get
            {
                // Note that the UTF32Encoding type exists, but apparently UnicodeEncoding works better in practice 
                // (e.g. UTF32 with a byte order mark) for reading in a file with the correct encoding.
                return new System.Text.UnicodeEncoding();
            }
        }

        /// <summary>
        /// Injected; StartService and StopService use it for sign-out messages.
        /// </summary>
        [Inject]
        public IMessenger Messenger { get; set; }

        /// <summary>
        /// Deletes the specified file
        /// </summary>
        /// <param name="isolatedStorageFileKey"></param>
        public void DeleteFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, Action<bool> callback)
        {
            // A missing file still reports true, so true means the file is absent afterwards. An
            // exception from the success lambda on a cached container lands in the outer catch; on
            // a freshly opened one, OpenContainer routes it to the failure lambda. Every path ends
            // in completedCallback.
            Action<Action> request = completedCallback =>
                {
                    try
                    {
                        GetOrCreatedStorageContainerByPlayer((PlayerIndex)playerIndex,
                            container =>
                            {
                                if (container.FileExists(isolatedStorageFileKey))
                                {
                                    container.DeleteFile(isolatedStorageFileKey);
                                }

                                if (callback != null)
                                {
                                    callback(true);
                                }

                                completedCallback();
                            },
                            ex =>
                            {
                                try
                                {
                                    if (callback != null)
                                    {
                                        callback(false);
                                    }
                                }
                                finally
                                {
                                    completedCallback();
                                }
                            });
                    }
                    catch (Exception)
                    {
                        try
                        {
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }
                        finally
                        {
                            completedCallback();
                        }
                    }
                };

            // Runs now if no request is running, otherwise waits behind earlier ones.
            this.PlaybackActionOrQueue(request);
        }

        /// <summary>
        /// Retrieve the file data from isolated storage.  In production, the caller is responsible for understanding the format of the data.
        /// </summary>
        /// <param name="isolatedStorageFileKey">The key for the file to retrieve.</param>
        public void GetFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, Action<string> callback)
        {
            // result only changes after a full read, so a missing file, a failed open and a read
            // error all give the callback an empty string.
            Action<Action> request = completedCallback =>
                {
                    {
                        string result = string.Empty;
                        try
                        {
                            GetOrCreatedStorageContainerByPlayer((PlayerIndex)playerIndex,
                                container =>
                                    {
                                        if (container.FileExists(isolatedStorageFileKey))
                                        {
                                            // The using block closes the stream before the
                                            // callbacks run.
                                            using (var stream = container.OpenFile(isolatedStorageFileKey, FileMode.Open))
                                            {
                                                result = UserStorageService.ReadToEnd(stream, isolatedStorageFileKey);
                                            }
                                        }
                                        else
                                        {
                                            result = string.Empty;
                                        }

                                        if (callback != null)
                                        {
                                            callback(result);
                                        }

                                        completedCallback();
                                    },
                                ex =>
                                {
                                    try
                                    {
                                        // In DEBUG builds this may throw; the finally still
                                        // delivers the result and frees the queue first.
                                        UserStorageService.CheckForContainerDisposeExceptionAndThrowInDebugMode(ex);
                                    }
                                    finally
                                    {
                                        if (callback != null)
                                        {
                                            callback(result);
                                        }

                                        completedCallback();
                                    }
                                });
                        }
                        catch (Exception)
                        {
                            try
                            {
                                if (callback != null)
                                {
                                    callback(result);
                                }
                            }
                            finally
                            {
                                completedCallback();
                            }
                        }
                    }
                };

            this.PlaybackActionOrQueue(request);
        }

        /// <summary>
        /// Set the file data in isolated storage.  In production, the caller is responsible for choosing the format of the data.
        /// </summary>
        /// <param name="isolatedStorageFileKey">The key for the file to store/overwrite.</param>
        /// <param name="data">The data to store.</param>
        public void SetFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, string data, Action<bool> callback)
        {
            // result turns true only after the bytes are written and flushed. FileMode.Create
            // replaces any earlier file, so writing "ab" leaves exactly 4 bytes even over longer
            // old content.
            Action<Action> request = completedCallback =>
                    {
                        {
                            bool result = false;
                            try
                            {
                                this.GetOrCreatedStorageContainerByPlayer((PlayerIndex)playerIndex,
                                    (container) =>
                                    {
                                        using (Stream stream = container.OpenFile(isolatedStorageFileKey, FileMode.Create))
                                        {
                                            System.Text.Encoding encoder = UserStorageService.FileEncoding;
                                            // Null data makes GetBytes throw, which ends in
                                            // callback(false) by either the outer catch or the
                                            // failure lambda.
                                            byte[] bytesToWrite = encoder.GetBytes(data);

                                            stream.Write(bytesToWrite, 0, bytesToWrite.Length);
                                            stream.Flush();
                                            result = true;
                                        }

                                        if (callback != null)
                                        {
                                            callback(result);
                                        }

                                        completedCallback();
                                    },
                                (exception) =>
                                {
                                    try
                                    {
                                        UserStorageService.CheckForContainerDisposeExceptionAndThrowInDebugMode(exception);
                                    }
                                    finally
                                    {
                                        if (callback != null)
                                        {
                                            callback(result);
                                        }

                                        completedCallback();
                                    }
                                });
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    if (callback != null)
                                    {
                                        callback(result);
                                    }
                                }
                                finally
                                {
                                    completedCallback();
                                }
                            }
                        }
                };

            this.PlaybackActionOrQueue(request);
        }

        /// <summary>
        /// Needed before sign-outs can release cached containers.
        /// </summary>
        public void StartService()
        {
            Messenger.Register<XboxLiveUserSignedOutMessage>(this, this.OnUserSignedOut);
        }

        /// <summary>
        /// Afterwards, containers stay cached across sign-outs.
        /// </summary>
        public void StopService()
        {
            Messenger.Unregister<XboxLiveUserSignedOutMessage>(this, this.OnUserSignedOut);
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls from non-DEBUG builds, so there this never throws. It
        /// matches two fragments of the error raised when a container is opened while another is
        /// undisposed, and rethrows with the original as inner exception.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal static void CheckForContainerDisposeExceptionAndThrowInDebugMode(Exception ex)
        {
            var isDisposeException = ex is InvalidOperationException && ex.Message.Contains("A new container cannot be opened until all") && ex.Message.Contains("disposed");
            if (isDisposeException)
            {
                // Hopefully this will warn devs they are doing something stupid.
                throw new InvalidOperationException("Attempt to open isolated storage container before disposing the currently open container!", ex);
            }
        }

        /// <summary>
        /// Reads byte by byte into a buffer that starts at 9999 bytes and doubles when full, then
        /// copies the filled part and decodes it. A 10000-byte file grows the buffer once, to
        /// 19998, and decodes 10000 bytes; an empty stream yields an empty string.
        /// </summary>
        internal static string ReadToEnd(Stream stream, string fileNameForLogging)
        {
            byte[] bytes = new byte[9999];
            bool keepReading = true;
            int currentBytePosition = 0;

            while (keepReading)
            {
                int readInt = stream.ReadByte();
                if (readInt == -1)
                {
                    keepReading = false;
                }
                else
                {
                    // Growing before the store keeps currentBytePosition inside the array.
                    if (currentBytePosition == bytes.Length)
                    {
                        Array.Resize(ref bytes, bytes.Length * 2);
                    }

                    bytes[currentBytePosition] = (byte)readInt;
                    currentBytePosition++;
                }
            }

            byte[] convertBytes = new byte[currentBytePosition];
            for (int i = 0; i < currentBytePosition; i++)
            {
                convertBytes[i] = bytes[i];
            }

            return UserStorageService.FileEncoding.GetString(convertBytes, 0, convertBytes.Length);
        }

        /// <summary>
        /// A cached container goes to onSuccess before this returns; otherwise one is opened
        /// asynchronously. If starting the open throws, the container named ContainerFileKey is
        /// deleted and the open tried once more, and only a second failure reaches onFailure here.
        /// Failures inside the asynchronous open reach onFailure through OpenContainer.
        /// </summary>
        private void GetOrCreatedStorageContainerByPlayer(PlayerIndex playerIndex, Action<StorageContainer> onSuccess, Action<Exception> onFailure)
        {
            StorageContainer container;
            lock (this.sync)
            {
                this.containers.TryGetValue(playerIndex, out container);
            }

            if (container != null)
            {
                onSuccess(container);
                return;
            }

            StorageDevice storageDevice = new StorageDevice(playerIndex);
            try
            {
                this.OpenContainer((SmoothPlayerIndex)playerIndex, onSuccess, onFailure, storageDevice);
            }
            catch (Exception)
            {
                try
                {
                    storageDevice.DeleteContainer(UserStorageService.ContainerFileKey);
                    this.OpenContainer((SmoothPlayerIndex)playerIndex, onSuccess, onFailure, storageDevice);
                }
                catch (Exception ex)
                {
                    onFailure(ex);
                }
            }
        }

        /// <summary>
        /// Disposes and forgets the player's container, so that player's next request opens a fresh
        /// one; players with nothing cached are ignored.
        /// </summary>
        private void OnUserSignedOut(XboxLiveUserSignedOutMessage message)
        {
            lock (this.sync)
            {
                if (this.containers.ContainsKey(message.PlayerIndex))
                {
                    this.containers[message.PlayerIndex].Dispose();
                    this.containers.Remove(message.PlayerIndex);
                }
            }
        }

        /// <summary>
        /// The completion callback caches the container and hands it to onSuccess. If the player
        /// already has a cached container, the cache keeps it but onSuccess still gets the new one.
        /// Exceptions from EndOpenContainer or from onSuccess are logged and passed to onFailure.
        /// </summary>
        private void OpenContainer(
            SmoothPlayerIndex playerIndex,
            Action<StorageContainer> onSuccess,
            Action<Exception> onFailure,
            StorageDevice storageDevice)
        {
            storageDevice.BeginOpenContainer(UserStorageService.ContainerKey, UserStorageService.ContainerFileKey, asyncResult =>
            {
                try
                {
                    var container = storageDevice.EndOpenContainer(asyncResult);
                    lock (this.sync)
                    {
                        if (!this.containers.ContainsKey((PlayerIndex)playerIndex))
                        {
                            this.containers.Add((PlayerIndex)playerIndex, container);
                        }
                    }

                    onSuccess(container);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex, "UserStorageService - OpenContainer: Isolated Storage Container failed to open.");
                    onFailure(ex);
                }
            }, null);
        }

        /// <summary>
        /// If no request is running, this claims the slot and starts the action with a completion
        /// action; otherwise it queues it. The completion action clears the flag, dequeues the next
        /// request and feeds it back here. If another caller claims the slot in between, the
        /// dequeued request is queued again behind it.
        /// </summary>
        private void PlaybackActionOrQueue(Action<Action> action)
        {
            Action callback = null;
            bool isIdle;

            // Checking and claiming under one lock keeps two callers from both starting.
            lock (this.sync)
            {
                isIdle = !this.isPlayingBackItem;
                if (isIdle)
                {
                    this.isPlayingBackItem = true;
                }
                else
                {
                    this.requestQueue.Enqueue(action);
                }
            }

            if (isIdle)
            {
                // A second call would start another queued request while one still runs, so each
                // request calls this exactly once.
                callback = () =>
                {
                    Action<Action> next = null;
                    lock (this.sync)
                    {
                        this.isPlayingBackItem = false;
                        if (this.requestQueue.Count > 0)
                        {
                            next = this.requestQueue.Dequeue();
                        }
                    }

                    if (next != null)
                    {
                        this.PlaybackActionOrQueue(next);
                    }
                };

                // Runs outside the lock; with a cached container the whole request may finish
                // before this returns.
                action(callback);
            }
        }

        /// <summary>
        /// Starts opening the container with empty handlers and does not wait: callback and
        /// completedCallback run once BeginOpenContainer returns, and a later successful open
        /// caches the container. A thrown InvalidOperationException whose text contains the error
        /// code string deletes the container; one without it is swallowed.
        /// </summary>
        public void ValidateContainer(SmoothPlayerIndex playerIndex, Action callback)
        {
            Action<Action> request = completedCallback =>
            {
                StorageDevice storageDevice = new StorageDevice((PlayerIndex)playerIndex);
                try
                {
                    OpenContainer(playerIndex, container =>
                    {
                    }, exception =>
                    {
                    }, storageDevice);
                }
                catch (InvalidOperationException ex)
                {
                    if(ex.ToString().Contains("ErrorCode=0x00000005"))
                    {
                        try
                        {
                            storageDevice.DeleteContainer(UserStorageService.ContainerFileKey);

                        }
                        catch(Exception)
                        {
                            throw;
                        }
                    }
                }

                if (callback != null)
                {
                    callback();
                }

                completedCallback();
            };

            PlaybackActionOrQueue(request);
        }
    }
}
