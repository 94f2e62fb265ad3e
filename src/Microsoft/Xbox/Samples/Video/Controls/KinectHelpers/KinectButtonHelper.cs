/*
 * Attached bool IsSmallButton for Button elements: setting it to true turns on the button's
 * IsMagnetic, except inside a design tool. The change callback is the only place the flag has any
 * effect; the Get and Set accessors just read and write the attached value.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.KinectHelpers
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public static class KinectButtonHelper
    {
        public static readonly DependencyProperty IsSmallButtonProperty =
            DependencyProperty.RegisterAttached(
                "IsSmallButton",
                typeof(bool),
                typeof(KinectButtonHelper),
                new PropertyMetadata(false, OnIsSmallButtonPropertyChanged));

        public static bool GetIsSmallButton(Button element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(KinectButtonHelper.IsSmallButtonProperty);
        }

        public static void SetIsSmallButton(Button element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(KinectButtonHelper.IsSmallButtonProperty, value);
        }

        private static void OnIsSmallButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button button = d as Button;
            bool isSmallButton = (bool)e.NewValue;

            // Non-Button targets and a change to false are ignored, so IsMagnetic stays true once
            // set, even if the flag is later cleared.
            if (isSmallButton && button != null)
            {
                ApplyAsSmallButton(button);
            }
        }

        private static void ApplyAsSmallButton(Button button)
        {
            // Skipped in a design tool, so the designer surface never changes IsMagnetic.
            if (!DesignerProperties.IsInDesignTool)
            {
                button.IsMagnetic = true;
            }
        }
    }
}
