using Microsoft.Xbox.Samples.Video.Common;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalvaNor.Services.Models.Primitives
{
    /// <summary>
    /// Defines a custom type converter for ImageUri
    /// </summary>
    public class CustomImageSourceConverter : TypeConverter
    {
        #region Public Methods

       /// <summary>
       /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
       /// </summary>
       /// <param name="context"></param>
       /// <param name="destinationType"></param>
       /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(ImageSource) ? true : base.CanConvertTo(context, destinationType);
        }

       /// <summary>
       /// Converts the given value object to the specified type, using the specified context and culture information.
       /// </summary>
       /// <param name="context"></param>
       /// <param name="culture"></param>
       /// <param name="value"></param>
       /// <param name="destinationType"></param>
       /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var imageUri = value as ImageUri;

            if (imageUri != null)
            {
                // Each bitmap gets its own pair of handlers, and they capture imageUri so the
                // failure path can reach its fallback address.
                var imageBitmap = new BitmapImage { UriSource = (Uri)imageUri };

                // One-element arrays let each lambda refer to both handlers, including itself,
                // before either has been assigned.
                var imageOpenHandler = new EventHandler<RoutedEventArgs>[1];
                var imageFailedHandler = new EventHandler<ExceptionRoutedEventArgs>[1];

                // After a successful open both handlers detach, so a later failure on the same
                // bitmap does not swap in the fallback.
                imageOpenHandler[0] = (sender, args) =>
                    {
                        imageBitmap.ImageFailed -= imageFailedHandler[0];
                        imageBitmap.ImageOpened -= imageOpenHandler[0];
                    };

                // Both handlers detach before the source is changed, so a failure of the fallback
                // image itself does not trigger a second swap.
                imageFailedHandler[0] = (sender, args) =>
                    {
                        imageBitmap.ImageFailed -= imageFailedHandler[0];
                        imageBitmap.ImageOpened -= imageOpenHandler[0];

                        var bitmapImage = (BitmapImage)sender;

                        var fallbackUri = imageUri.FallbackBaseUrl.ToUri();
                        // This stops a fallback address that has already been tried from being set
                        // again and reloaded in a loop.
                        if (bitmapImage.UriSource == fallbackUri)
                        {
                            return;
                        }

                        bitmapImage.UriSource = fallbackUri;
                    };

                // The handlers are attached after UriSource is set but before the bitmap is
                // returned.
                imageBitmap.ImageFailed += imageFailedHandler[0];
                imageBitmap.ImageOpened += imageOpenHandler[0];

                return imageBitmap;
            }

            // Values other than ImageUri are left to the base TypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
