namespace Microsoft.Xbox.Samples.Video.Services.Sound
{
    using System;
    using System.Windows;

    /// <summary>
    /// Sound service for SmoothStreaming.
    /// </summary>
    public interface ISoundService
    {
        /// <summary>
        /// Sets the back button's sound property.
        /// </summary>
        /// <param name="element">The element to set the back sound property to.</param>
        void SetBackSound(UIElement element);

        /// <summary>
        /// Sets the exit button's sound property.
        /// </summary>
        /// <param name="element">The element to set the back sound property to.</param>
        void SetExitButtonSound(UIElement element);

        /// <summary>
        /// Plays the navigate back sound.
        /// </summary>
        void PlayNavigateBackSound();

        /// <summary>
        /// Plays the navigate back sound.
        /// </summary>
        /// <param name="callback">The call back.</param>
        void PlayNavigateBackSound(Action callback);
    }
}
