using Microsoft.Xbox.Samples.Video.Models;
using System;
using System.Globalization;

namespace Microsoft.Xbox.Samples.Video.Services.SocialNetwork
{
    /// <summary>
    /// Provides links to bing to search the movie or tv show to view.
    /// </summary>
    public class BingSocialLinkPostProvider : ISocialLinkProvider
    {
        private const string BaseUri = "http://www.bing.com";
        private const string MovieUriExtension = "/movies/search/overview?q={0}";
        private const string EpisodeUriFormat = "/tv/episodes?q={0}&seasonnumber={1}&episodenumber={2}";
        private const string SeriesUriFormat = "/tv/overview?q={0}";
        private const string CastUriFormat = "/images/search?q={0}";
        private const string LiveUriFormat = "/search?q={0}";

        public Uri GetProgramUri(ProgramModel model)
        {
            // The title is lowercased with the current culture and escaped, and spaces become
            // '+', e.g. "The Matrix" gives "the+matrix". A null Title throws.
            string formatedTitle = Uri.EscapeDataString(model.Title.ToLower(System.Globalization.CultureInfo.CurrentCulture)).Replace("%20", "+");
            string bingSearchUriAppend = String.Format(CultureInfo.CurrentCulture, MovieUriExtension, formatedTitle);
            return new Uri(BaseUri + bingSearchUriAppend);
        }

    }
}
