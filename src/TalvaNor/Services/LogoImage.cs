namespace TalvaNor.Services
{
    using TalvaNor.Services.Models.Primitives;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Logo art for a game in three fixed sizes, plus a template for other sizes.
    /// </summary>
    public class LogoImage : CoreModel
    {
        public LogoArtGameImageUri Large { get; set; }
        public LogoArtGameImageUri Medium { get; set; }
        public LogoArtGameImageUri Small { get; set; }
        /// <summary>
        /// Raw template read from the "template" field; Custom uses it for any other size.
        /// </summary>
        public string ImageTemplate { get; set; }

        /// <summary>
        /// Returns a gamearturi.
        /// </summary>
        /// <param name="width">Width of the thumbnail.</param>
        /// <param name="height">Height of the thumbnail.</param>
        /// <returns>Game art URI</returns>
        public LogoArtGameImageUri Custom(int width, int height)
        {
            // Works like BoxImage.Custom, but returns the logo art URI type for the requested
            // width and height.
            return new LogoArtGameImageUri(this.ImageTemplate, width, height);
        }
    }
}
