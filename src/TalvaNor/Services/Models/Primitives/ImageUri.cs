namespace TalvaNor.Services.Models.Primitives
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Microsoft.Xbox.Samples.Video.Common;

    /// <summary>
    /// Primitive User.avatar.image and  Channel.logo.image
    /// </summary>
    [TypeConverter(typeof(CustomImageSourceConverter))]
    public class ImageUri
    {
        /// <summary>
        /// These patterns match the literal placeholders "{width}" and "{height}" in an image URL
        /// template.
        /// </summary>
        private static readonly Regex regexWidth = new Regex("{width}");
        private static readonly Regex regexHeight = new Regex("{height}");

        private string baseFallbackUrl;
        private string baseUrl;
        private string url;

        public string FallbackBaseUrl { get; private set; }

        private string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                // An empty URL falls back to the fallback template. With a size set, both URLs get
                // the size, e.g. "a-{width}x{height}.jpg" at 320x180 becomes "a-320x180.jpg".
                this.url = string.IsNullOrEmpty(value) ? this.FallbackBaseUrl : value;
                if (this.CustomWidth != null && this.CustomHeight != null)
                {
                    this.url = CustomImageSize(this.url, this.CustomWidth.Value, this.CustomHeight.Value);
                    this.FallbackBaseUrl = CustomImageSize(this.FallbackBaseUrl, this.CustomWidth.Value, this.CustomHeight.Value);
                }
            }
        }

        public virtual int? CustomWidth { get; private set; }

        public virtual int? CustomHeight { get; private set; }

        /// <summary>
        /// The raw URL and fallback are kept in baseUrl and baseFallbackUrl, so Custom always works
        /// from the templates and never from URLs that were already sized.
        /// </summary>
        protected ImageUri(string fallbackBaseUrl, string url, int? customWidth = null, int? customHeight = null)
        {
            // In the past ago we have various logo.url's that end in .gif which cannot be scaled
            if (!string.IsNullOrEmpty(url) && url.EndsWith(".gif", StringComparison.OrdinalIgnoreCase))
            {
                url = null;
            }

            this.CustomWidth = customWidth;
            // Width and height must be set before Url, which reads them.
            this.CustomHeight = customHeight;

            this.baseFallbackUrl = this.FallbackBaseUrl = fallbackBaseUrl;
            Url = baseUrl = url;
        }

        /// <summary>
        /// Implicit cast to string
        /// </summary>
        /// <param name="value">An instance of ImageUri</param>
        /// <returns>An string that contains the url</returns>
        public static implicit operator string(ImageUri value)
        {
            if (value == null)
            {
                return null;
            }

            return value.Url;
        }

        public static implicit operator Uri(ImageUri value)
        {
            if (value == null)
            {
                return null;
            }

            // A null Url is passed straight on to ToUri.
            return value.Url.ToUri();
        }

        public static string CustomImageSize(string baseUrl, int width, int height)
        {
            // Null gives an empty string; a custom size also changes "fit=scale" to "fit=crop".
            string val = baseUrl ?? string.Empty;
            val = regexWidth.Replace(val, width.ToString(CultureInfo.InvariantCulture));
            val = regexHeight.Replace(val, height.ToString(CultureInfo.InvariantCulture));

            return val.Replace("fit=scale", "fit=crop");
        }

        /// <summary>
        /// Creates a copy of this image uri with a custom size
        /// </summary>
        /// <param name="width">The width of the image</param>
        /// <param name="height">The height of the image</param>
        /// <returns>The Imageuri in custom sizing</returns>
        public ImageUri Custom(int width, int height)
        {
            return new ImageUri(this.baseFallbackUrl, this.baseUrl, width, height);
        }
    }
}
