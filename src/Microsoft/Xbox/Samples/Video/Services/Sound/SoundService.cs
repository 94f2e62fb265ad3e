using System;
using System.Windows;
using System.Windows.Resources;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xbox.Samples.Video.Common.Helpers;

namespace Microsoft.Xbox.Samples.Video.Services.Sound
{
    /// <summary>
    /// Service for playing sounds.
    /// </summary>
    public class SoundService : IAppService, ISoundService
    {
        private readonly Uri buttonBackUri = Microsoft.Xbox.Media.Sounds.DefaultButtonBackUri;
        private SoundEffect buttonBackSound;

        public void StartService()
        {
        }

        public void StopService()
        {
            // The field is cleared, so a play after stop loads the sound again.
            if ( buttonBackSound != null )
            {
                this.buttonBackSound.Dispose();
                this.buttonBackSound = null;
            }
        }

        /// <summary>
        /// This method sets the button click sound for the back button
        /// </summary>
        public void SetBackSound(UIElement element)
        {
            if ( element != null )
            {
                Microsoft.Xbox.Media.Sounds.SetButtonClickUri( element, buttonBackUri );
            }
        }

        /// <summary>
        /// This method sets the button click sound for the exit button
        /// </summary>
        public void SetExitButtonSound(UIElement element)
        {
            if ( element != null )
            {
                // A null address turns off the click sound for this element.
                Microsoft.Xbox.Media.Sounds.SetButtonClickUri( element, null );
            }
        }

        /// <summary>
        /// This method is play the sounds after initialize
        /// </summary>
        public void PlayNavigateBackSound()
        {
            Initialize();
            
            if ( buttonBackSound != null )
            {
                buttonBackSound.Play();
            }
        }

        public void PlayNavigateBackSound(Action callback)
        {
            Initialize();
            if ( buttonBackSound != null )
            {
                buttonBackSound.Play();
                if ( callback != null )
                {
                    // The callback runs after the sound's full length, so a following navigation
                    // does not cut it off.
                    DispatcherTimerHelper.On( buttonBackSound.Duration, callback );
                }
            }
            else if ( callback != null )
            {
                // If no sound loaded, the callback runs at once so callers never wait forever.
                callback();
            }
        }

        private void Initialize()
        {
            // Loaded lazily on first play; a load that throws leaves the field null and tries
            // again next time.
            if ( buttonBackSound == null )
            {
                StreamResourceInfo streamResourceInfo = null;
                try
                {
                    streamResourceInfo = Application.GetResourceStream( buttonBackUri );
                    buttonBackSound = SoundEffect.FromStream( streamResourceInfo.Stream );
                }
                finally
                {
                    if ( streamResourceInfo != null && streamResourceInfo.Stream != null )
                    {
                        // The stream is closed whether or not decoding worked.
                        streamResourceInfo.Stream.Dispose();
                    }
                }
            }
        }

    }
}
