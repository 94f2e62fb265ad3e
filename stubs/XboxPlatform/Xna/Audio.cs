// Stands in for XNA audio: a sound effect loads from a WAV stream and plays silently; its
// duration comes from the WAV header (zero when it holds no sound).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect : IDisposable
    {
        private SoundEffect(TimeSpan duration)
        {
            this.Duration = duration;
        }

        public TimeSpan Duration { get; private set; }

        public bool IsDisposed { get; private set; }

        public static SoundEffect FromStream(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            var data = bytes.ToArray();

            // The canonical WAV header: the byte rate at offset 28, the data chunk's size at 40.
            var duration = TimeSpan.Zero;
            if (data.Length >= 44 && BitConverter.ToInt32(data, 28) > 0)
            {
                duration = TimeSpan.FromSeconds((double)BitConverter.ToInt32(data, 40) / BitConverter.ToInt32(data, 28));
            }

            return new SoundEffect(duration);
        }

        public bool Play()
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException("SoundEffect");
            }

            return true;
        }

        public void Dispose()
        {
            this.IsDisposed = true;
        }
    }
}
