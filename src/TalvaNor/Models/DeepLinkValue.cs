namespace TalvaNor.Models
{
    /// <summary>
    /// The key and value of a deep link from the launch data; valid when both are given.
    /// </summary>
    public class DeepLinkValue
    {
        public DeepLinkValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Key) && !string.IsNullOrEmpty(Value); }
        }
    }
}
