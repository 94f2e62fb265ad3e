/*
 * Wraps a localization key, looks up its text lazily and converts implicitly to string.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Resources
{
    public class LocalizableString
    {
        private string value;
        public readonly string Key;

        public LocalizableString(string key)
        {
            this.Key = key;
        }

        public string Value
        {
            // The first lookup is cached, and a missing key becomes an empty string, so Value
            // never returns null.
            get { return this.value ?? (this.value = Localization.GetByLocalizationKey(this.Key) ?? ""); }
        }

        public string Format(params object[] args)
        {
            // Formats by key on every call, without using the cached Value.
            return Localization.Format(this.Key, args);
        }

        public static implicit operator string(LocalizableString localizableString)
        {
            return localizableString.Value;
        }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
