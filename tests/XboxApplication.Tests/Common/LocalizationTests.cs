/*
 * Checks lookups in the localized resources for a supported culture, the text returned for a
 * missing key, and the fallback to English for an unsupported culture.
 */
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Xunit;

namespace XboxApplication.Tests.Common
{
    public class LocalizationTests
    {
        public LocalizationTests()
        {
            new System.Windows.Application();
        }

        [Fact]
        public void KnownAndMissingKeys()
        {
            Localization.InitializeCultureInfo("en-us");

            Assert.Equal("Cancel", Localization.GetByLocalizationKey("Cancel"));
            Assert.Equal("Cancel", (string)Localize.Cancel);
            // A missing key yields a message built from the key rather than null or an exception.
            Assert.Equal("NoSuchKey resource key not found", Localization.GetByLocalizationKey("NoSuchKey"));
            Assert.False(Localization.UnsupportedUserLanguage);
        }

        [Fact]
        public void UnknownLanguageFallsBackToEnglish()
        {
            Localization.InitializeCultureInfo("fr-fr");

            Assert.True(Localization.UnsupportedUserLanguage);
            Assert.Equal("en", Localization.CurrentCulture);
            Assert.Equal("Cancel", Localization.GetByLocalizationKey("Cancel"));

            // The culture is static and tests run one at a time, so it is set back to en-us for
            // the tests that follow.
            Localization.InitializeCultureInfo("en-us");
        }
    }
}
