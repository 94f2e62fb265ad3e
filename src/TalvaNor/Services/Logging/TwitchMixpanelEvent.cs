/*
 * Builds a named analytics event with string properties and turns it into a JSON object with an
 * "event" entry and an optional "properties" object. The JSON can then be base64-encoded from its
 * UTF-8 bytes. The Add methods return the same instance so calls can be chained.
 */
using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvaNor.Services.Logging
{
    public class TwitchMixpanelEvent
    {
        #region Private Fields

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each property name can
        /// appear only once per event.
        /// </summary>
        private readonly IDictionary<string, JObject> properties = new Dictionary<string, JObject>();

        #endregion

        #region Constructors

        public TwitchMixpanelEvent(string eventName, IEnumerable<KeyValuePair<string, string>> extraProperties = null)
        {
            EventName = eventName;

            if (extraProperties != null)
            {
                foreach (var prop in extraProperties)
                {
                    // Extra properties go into the same dictionary as later AddProperty calls, so
                    // a key repeated across the two sources throws.
                    Properties.Add(prop.Key, (JObject)prop.Value);
                }
            }
        }

        #endregion

        #region Public Properties
        public string EventName { get; set; }

        /// <summary>
        /// Exposes the live dictionary, so changes made by callers appear in later serialization.
        /// </summary>
        public IDictionary<string, JObject> Properties
        {
            get
            {
                return this.properties;
            }
        }

        #endregion
        
        #region Public Methods
        /// <summary>
        /// Adds property for this particular event
        /// </summary>
        /// <param name="key">key of property</param>
        /// <param name="value">value of property</param>
        public TwitchMixpanelEvent AddProperty(string key, string value)
        {
            // Each value is converted to the JSON library's JObject through an explicit cast from
            // string.
            Properties.Add(key, (JObject)value);
            return this;
        }

        /// <summary>
        /// Turns the event into a JSON string
        /// </summary>
        public string ToJsonString()
        {
            var root = new JObject();
            root.Add("event", (JObject)this.EventName);

            // An event with no properties serializes with only the "event" entry; no empty
            // "properties" object is written.
            if (Properties.Any())
            {
                var properties = new JObject(Properties);
                root.Add("properties", properties);
            }

            return root.ToString();
        }

        /// <summary>
        /// Encodes the event into a base64 encoded string
        /// </summary>
        public string ToBase64EncodedString()
        {
            var json = this.ToJsonString();            
            var bytes = Encoding.UTF8.GetBytes(json);
            // Base64 output has 4 characters for each started 3-byte group, so 10 bytes of JSON
            // give 16 characters.
            return System.Convert.ToBase64String(bytes);
        }

        public TwitchMixpanelEvent AddPromotional(bool isPromotional)
        {
            // The boolean is first turned into a string by ToJsonStringValue and then stored like
            // any other property.
            AddProperty("promotional", isPromotional.ToJsonStringValue());
            return this;
        }

        public TwitchMixpanelEvent AddChannel(string channelName)
        {
            // Calling this twice on one event throws, because "channel" would be added again; the
            // same holds for "game" below.
            AddProperty("channel", channelName);
            return this;
        }

        public TwitchMixpanelEvent AddGame(string gameName)
        {
            AddProperty("game", gameName);
            return this;
        }

        #endregion
    }
}
