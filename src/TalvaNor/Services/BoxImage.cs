namespace TalvaNor.Services
{
    using TalvaNor.Services.Models.Primitives;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Box art for a game in three fixed sizes, plus a template for other sizes.
    /// </summary>
    public class BoxImage : CoreModel
    {
        public BoxArtGameImageUri Large { get; set; }
        public BoxArtGameImageUri Medium { get; set; }
        public BoxArtGameImageUri Small { get; set; }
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
        public BoxArtGameImageUri Custom(int width, int height)
        {
            // Builds the address from the template for the given size, e.g. Custom(125, 125) for a
            // square thumbnail; a missing template is passed on unchanged.
            return new BoxArtGameImageUri(this.ImageTemplate, width, height);
        }
    }
}
