using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Xbox.Core;

namespace Microsoft.Xbox.Samples.Video.Common.Resources
{
    /// <summary>
    /// Turns resource keys into console-language text, both from code and through the Key attached
    /// property in XAML. Outside the console it returns keys or placeholder formats instead of
    /// loading resource files.
    /// </summary>
    public static class Localization
    {
        private const string DefaultCultureName = "en";

        private const string DefaultCultureLocaleName = "en-us";
        private const string ResourceBaseName = "Strings";
        private const string ResourceDir = "GAME:\\";

        static readonly bool IsXboxEnvironment;

        private static CultureInfo activeCultureInfo = null;
        private static CultureInfo activeCultureLocaleInfo = null;
        private static ResourceManager resourcesManager = null;
        private static ResourceSet resourceSet = null;

        /// <summary>
        /// Localization Key dependency property.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.RegisterAttached("Key", typeof(string), typeof(Localization), new PropertyMetadata(OnKeyChanged));

        /// <summary>
        /// The console environment is decided once, here. Anything hosted from an http source or
        /// opened in the designer counts as not a console, so no resources are read there.
        /// </summary>
        static Localization()
        {
            if (DesignerProperties.IsInDesignTool || Application.Current.Host.Source.ToString().StartsWith("http://"))
            {
                IsXboxEnvironment = false;
            }
            else
            {
                IsXboxEnvironment = true;
            }

            // The default locale stays in place unless both the language and the region are known.
            // Language "ja" with region "JP" gives "ja-jp", but an unknown region keeps "en-us".
            UnsupportedUserLanguage = false;
            ConsoleCultureLocale = DefaultCultureLocaleName;

            if (IsXboxEnvironment)
            {
                string consoleLanguage = GetConsoleLanguage();
                string consoleLocation = GetConsoleRegion();

                if (!string.IsNullOrEmpty(consoleLanguage) && !string.IsNullOrEmpty(consoleLocation))
                {
                    // The locale is lowercased so comparisons and culture creation see one
                    // spelling, e.g. "ja-jp".
                    ConsoleCultureLocale = string.Format("{0}-{1}", consoleLanguage, consoleLocation).ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// Sets the value of the Key attached property.
        /// </summary>
        /// <param name="o">The object to which the property is written.</param>
        /// <param name="value">The needed property value.</param>
        public static void SetKey(DependencyObject o, string value)
        {
            o.SetValue(KeyProperty, value);
        }

        /// <summary>
        /// Gets the value of the Key attached property.
        /// </summary>
        /// <param name="o">The object from which the property value is read.</param>
        /// <returns>The Localization Key property value.</returns>
        public static string GetKey(DependencyObject o)
        {
            return (string)o.GetValue(KeyProperty);
        }

        /// <summary>
        /// Called when [resource key changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or empty key leaves the target's current text as it is.
            var key = e.NewValue as string;

            if (!string.IsNullOrEmpty(key))
            {
                var newText = GetByLocalizationKey(key);
                UpdateLocalizedText(d, newText);
            }
        }

        /// <summary>
        /// Updates the localized text of the dependency object.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="newText">The text to update with.</param>
        private static void UpdateLocalizedText(DependencyObject d, string newText)
        {
            // Order matters: the specific control types must be tested before ContentControl,
            // because a more specific type could also pass the ContentControl test. A type that
            // matches none of the branches is silently left unchanged.
            if (d is TextBlock)
            {
                var c = (TextBlock)d;
                c.Text = newText;
            }
            else if (d is Microsoft.Xbox.Controls.PivotItem)
            {
                var c = (Microsoft.Xbox.Controls.PivotItem)d;
                c.Header = newText;
            }
            else if (d is TextBox)
            {
                var c = (TextBox)d;
                c.Text = newText;
            }
            else if (d is ContentControl)
            {
                // In the designer a PivotItem is matched by name, and its Header is set through
                // reflection.
                if (DesignerProperties.IsInDesignTool && d.GetType().Name == "PivotItem")
                {
                    var prop = d.GetType().GetProperty("Header");
                    prop.SetValue(d, newText, null);
                }
                else
                {
                    var c = (ContentControl)d;
                    c.Content = newText;
                }
            }
            else if (d is ContentPresenter)
            {
                var c = (ContentPresenter)d;
                c.Content = newText;
            }
            else if (d is Run)
            {
                var c = (Run)d;
                c.Text = newText;
            }
            else if (d is Microsoft.Xbox.Controls.Rune)
            {
                var c = (Microsoft.Xbox.Controls.Rune)d;
                c.EmptyTextString = newText;
            }
        }

        /// <summary>
        /// Updates the localized header/content text of specified dependency object
        /// based on the Localization Key attached property with which the dependency object has been decorated.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        public static void RefreshLocalizedText(DependencyObject d)
        {
            var key = Localization.GetKey(d);

            if (!string.IsNullOrEmpty(key))
            {
                var localizedText = Localization.GetByLocalizationKey(key);
                UpdateLocalizedText(d, localizedText);
            }
        }

        /// <summary>
        /// Gets the value of a resource string by its resource key.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <returns>The value of the resource string.</returns>
        public static string GetByLocalizationKey(string resourceKey)
        {
            // Outside the console the key itself is shown as the text, so layouts in the designer
            // and in tests stay readable.
            if (!IsXboxEnvironment)
            {
                return resourceKey;
            }

            // Resources are loaded lazily on first lookup, using the locale chosen in the static
            // constructor.
            if (!initCultureInfoHasBeenCalled)
            {
                InitializeCultureInfo(ConsoleCultureLocale);
            }

            string s = null;
            if (resourceSet != null)
            {
                s = resourceSet.GetString(resourceKey);
            }
            // A missing or empty entry produces a visible "... resource key not found" string
            // instead of null. Bindings and string.Format therefore always receive text.
            if (string.IsNullOrEmpty(s))
            {
                s = string.Format(CultureInfo.InvariantCulture, "{0} resource key not found", resourceKey);
            }
            return s;
        }

        /// <summary>
        /// Performs a string.Format() on the specified resource key value.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <param name="args">The args.</param>
        /// <returns>The format string.</returns>
        public static string Format(string resourceKey, params object[] args)
        {
            string formatString;
            if (IsXboxEnvironment)
            {
                formatString = GetByLocalizationKey(resourceKey);
            }
            else
            {
                // Off the console, a format of "{0}{1}..." is built to match the argument count,
                // so formatting never throws for a missing placeholder.
                formatString = GetFormatForUnitTestEnvironment(args.Length);
            }
            // The invariant culture is used because the localized pattern is expected to carry any
            // culture-specific layout.
            return string.Format(CultureInfo.InvariantCulture, formatString, args);
        }

        /// <summary>
        /// Formats the specified value to format.
        /// </summary>
        /// <param name="valueToFormat">The value to format.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(int valueToFormat)
        {
            var formatString = IsXboxEnvironment ? GetByLocalizationKey("FormatIntegerPattern") : "{0:0}";
            return string.Format(CultureInfo.InvariantCulture, formatString, valueToFormat);
        }

        /// <summary>
        /// Formats the specified value to format.
        /// </summary>
        /// <param name="valueToFormat">The value to format.</param>
        /// <param name="isCurrency">if set to true [is currency].</param>
        /// <returns>The formatted string.</returns>
        public static string Format(decimal valueToFormat, bool isCurrency)
        {
            string resourceKeyName = isCurrency ? "FormatDecimalCurrencyPattern" : "FormatDecimalPattern";

            var formatString = IsXboxEnvironment ? GetByLocalizationKey(resourceKeyName) : "{0:0}";
            return string.Format(CultureInfo.InvariantCulture, formatString, valueToFormat);
        }

        /// <summary>
        /// Formats the specified value to format.
        /// </summary>
        /// <param name="valueToFormat">The value to format.</param>
        /// <returns>The formatted string.</returns>
        public static string Format(DateTime valueToFormat)
        {
            // An empty format string gives DateTime's general format when running off the console.
            var formatString = IsXboxEnvironment ? GetByLocalizationKey("FormatDateTimePattern") : string.Empty;
            return valueToFormat.ToString(formatString, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This is a workaround to return a format string for a specified number of arguments.
        /// This method should be only used in a unit test environment.
        /// </summary>
        /// <param name="placeholderCount">The number of placeholders.</param>
        /// <returns>string.</returns>
        private static string GetFormatForUnitTestEnvironment(Int32 placeholderCount)
        {
            // Example: a count of 3 gives "{0}{1}{2}". A count of 0 gives an empty string.
            var result = string.Empty;

            for (var i = 0; i < placeholderCount; i++)
            {
                result += "{" + i + "}";
            }

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a locale US.
        /// </summary>
        /// <value><c>true</c> if this instance is a locale US; otherwise, <c>false</c>.</value>
        public static bool IsLocaleUs
        {
            get
            {
                // This compares the raw locale code with the value that GetConsoleRegion maps to
                // "US".
                return RuntimeHelpers.GetLocale() == 36u;
            }
        }

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        /// <value>The current culture.</value>
        public static string CurrentCulture
        {
            get
            {
                if (activeCultureInfo != null)
                {
                    return activeCultureInfo.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the console culture locale.
        /// </summary>
        /// <value>The console culture locale.</value>
        public static string ConsoleCultureLocale { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Localization"/> is unsupported user language.
        /// </summary>
        /// <value><c>true</c> if unsupported user language; otherwise, <c>false</c>.</value>
        public static bool UnsupportedUserLanguage { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [VUI bar loaded].
        /// </summary>
        /// <value><c>true</c> if [VUI bar loaded]; otherwise, <c>false</c>.</value>
        public static bool VuiBarLoaded { get; set; }

        private static bool initCultureInfoHasBeenCalled = false;

        /// <summary>
        /// Cultures the culture differs from active culture.
        /// </summary>
        /// <param name="liveLocale">The live locale.</param>
        /// <returns><c>true</c> if the locale differs from the active culture or no culture has been set yet, <c>false</c> otherwise</returns>
        public static bool CultureDiffersFromActiveCulture(string liveLocale)
        {
            // Until resources have been initialized, any locale is reported as different, so the
            // first call always triggers initialization.
            if (!initCultureInfoHasBeenCalled)
            {
                return true;
            }
            else
            {
                return !(0 == string.Compare(liveLocale, Microsoft.Xbox.Controls.Localization.Culture.Name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Initializes the culture info.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        public static void InitializeCultureInfo(string cultureName)
        {
            // The control library's culture is set even if the resource lookup below falls back to
            // English.
            var ci = RuntimeHelpers.CreateCustomCultureInfoForResources(cultureName);
            Microsoft.Xbox.Controls.Localization.Culture = ci;
            initCultureInfoHasBeenCalled = true;

            // The resource manager is created only once; later calls reuse it when the culture
            // changes.
            if (resourcesManager == null)
            {
                resourcesManager = RuntimeHelpers.CreateFileBasedResourceManager(ResourceBaseName, ResourceDir, null);
            }

            if (ci != null)
            {
                // Resources are looked up by language only. For example, "fr-ca" loads the "fr"
                // resources while the full "fr-ca" culture is kept as the locale.
                var ssi = ci.Name.Split('-');
                if (ssi != null && ssi.Length > 1)
                {
                    var tmpCultureInfo = RuntimeHelpers.CreateCustomCultureInfoForResources(ssi[0].ToLower());
                    // The flags load the set if needed but do not fall back to parent cultures. A
                    // null result therefore means this language has no resources.
                    var tmpResourceSet = resourcesManager.GetResourceSet(tmpCultureInfo, true, false);
                    if (tmpResourceSet != null)
                    {
                        activeCultureLocaleInfo = ci;
                        activeCultureInfo = tmpCultureInfo;
                        resourceSet = tmpResourceSet;
                        UnsupportedUserLanguage = false;
                        return;
                    }
                }
            }

            // Fallback for a single-part name, a null culture, or a language without resources:
            // English text is used, the language is flagged unsupported, and the VUI bar is
            // disabled.
            activeCultureInfo = RuntimeHelpers.CreateCustomCultureInfoForResources(DefaultCultureName);
            activeCultureLocaleInfo = RuntimeHelpers.CreateCustomCultureInfoForResources(DefaultCultureLocaleName);
            resourceSet = resourcesManager.GetResourceSet(activeCultureInfo, true, false);
            UnsupportedUserLanguage = true;
            if (Microsoft.Xbox.Controls.VuiBar.Current != null)
            {
                Microsoft.Xbox.Controls.VuiBar.Current.IsEnabled = false;
            }
        }

        /// <summary>
        /// Gets the console language.
        /// </summary>
        /// <returns>System.String.</returns>
        private static string GetConsoleLanguage()
        {
            // Maps the console language code to a two-letter language name. Unmapped codes return
            // an empty string, which makes the constructor keep the default locale.
            var locale = RuntimeHelpers.GetLanguage();
            switch (locale)
            {
                case 2:
                    return "ja";

                case 1:
                    return DefaultCultureName;

                case 5:
                    return "es";

                case 4:
                    return "fr";

                case 3:
                    return "de";

                case 6:
                    return "it";

                case 7:
                    return "ko";

                case 11:
                    return "pl";

                case 9:
                    return "pt";

                case 12:
                    return "ru";

                // Codes 8 and 10 both map to "zh"; only the region then tells them apart.
                case 10:
                case 8:
                    return "zh";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the console location.
        /// </summary>
        /// <returns>System.String.</returns>
        private static string GetConsoleRegion()
        {
            // Maps the console region code to a region suffix. Code 0 and unmapped codes return an
            // empty string, which leaves the default locale in place.
            var region = RuntimeHelpers.GetLocale();
            switch (region)
            {
                case 20:
                    return "JP";

                case 36:
                    return "US";

                case 22:
                    return "MX";

                case 1:
                    return "AU";

                case 2:
                    return "AT";

                case 4:
                    return "BR";

                case 3:
                    return "BE";

                case 5:
                    return "CA";

                case 6:
                    return "CL";

                case 7:
                    return "CN";

                case 8:
                    return "CO";

                case 9:
                    return "CZ";

                case 10:
                    return "DN";

                case 11:
                    return "FI";

                case 12:
                    return "FR";

                case 13:
                    return "DE";

                case 35:
                    return "GB";

                case 14:
                    return "GR";

                case 15:
                    return "HK";

                case 16:
                    return "HU";

                case 17:
                    return "IN";

                case 18:
                    return "IE";

                case 19:
                    return "IT";

                case 21:
                    return "KR";

                case 23:
                    return "NE";

                case 24:
                    return "NZ";

                case 25:
                    return "NO";

                case 26:
                    return "PL";

                case 27:
                    return "PT";

                case 28:
                    return "SG";

                case 29:
                    return "SL";

                case 30:
                    return "ZA";

                case 31:
                    return "ES";

                case 32:
                    return "SE";

                case 33:
                    return "CH";

                case 34:
                    return "TW";

                case 37:
                    return "RU";

                case 0:
                    return string.Empty;

                default:
                    return string.Empty;
            }
        }
    }
}
