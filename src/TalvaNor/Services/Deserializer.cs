namespace TalvaNor.Services
{
    using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using TalvaNor.Services.Models.Primitives;

    /// <summary>
    /// Turns JSON replies into models by type: CustomTypeParsers handles nested objects and
    /// PrimitaveTypeParsers handles single values.
    /// </summary>
    public class Deserializer
    {
        // Format: Thu Mar 27 00:28:24 2014
        public const string TwitchDateFormat = "ddd MMM dd HH:mm:ss yyyy";

        /// <summary>
        /// Nested model types map to their own Deserialize method, so ParseElement can recurse,
        /// e.g. a top game into its Game and then into its BoxImage.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, object>> CustomTypeParsers = new Dictionary<Type, Func<object, object>>()
        {
            {  typeof(Channel), (value) => { return Deserializer.DeserializeChannel((JObject)value); } },
            {  typeof(TopGame), (value) => { return Deserializer.DeserializeTopGame((JObject)value); } },
            {  typeof(Game), (value) => { return Deserializer.DeserializeGame((JObject)value); } },
            {  typeof(BoxImage), (value) => { return Deserializer.DeserializeBoxImage((JObject)value); } },
            {  typeof(LogoImage), (value) => { return Deserializer.DeserializeLogoImage((JObject)value); } },
        };

        /// <summary>
        /// Each entry casts a JSON value to one target type; a type missing here and from
        /// CustomTypeParsers falls through to a plain cast in ParseElement.
        /// </summary>
        private static readonly Dictionary<Type, Func<JObject, object>> PrimitaveTypeParsers = new Dictionary<Type, Func<JObject, object>>()
        {
            { typeof(Int32), (JObject value) => { return (int)value; } },
            { typeof(Decimal), (JObject value) => { return (decimal)value; } },
            { typeof(Int64), (JObject value) => { return (long)value; } },
            { typeof(Boolean), (JObject value) => { return Convert.ToBoolean(value.SingleValue); } },
            { typeof(bool?), (JObject value) => { return string.IsNullOrEmpty((string)value) ? (bool?)null : bool.Parse((string)value); } },
            { typeof(String), (JObject value) => { return (string)value; } },
            { typeof(DateTime), (JObject value) => { return DateTime.ParseExact((string)value.SingleValue, TwitchDateFormat, CultureInfo.InvariantCulture); } },
            { typeof(ChannelImageUri), (JObject value) => { return new ChannelImageUri((string)value); } },
            { typeof(BoxArtGameImageUri), (JObject value) => { return new BoxArtGameImageUri((string)value); } },
            { typeof(LogoArtGameImageUri), (JObject value) => { return new LogoArtGameImageUri((string)value); } },
        };

        /// <summary>
        /// Deserializes Json to a Stream object.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>A Stream.</returns>
        public static Stream DeserializeStream(JObject json)
        {
            // Stream's constructor runs IoC.Buildup, so streams made here get their service
            // injected.
            var deserializedStream = new Stream()
            {
                Id = Deserializer.ParseElement<string>(json["_id"], "_id"),
                Game = Deserializer.ParseElement<string>(json["game"], "game"),
                Name = Deserializer.ParseElement<string>(json["name"], "name"),
                Viewers = Deserializer.ParseElement<long>(json["viewers"], "viewers"),
                Channel = Deserializer.ParseElement<Channel>(json["channel"], "channel"),
                Preview = Deserializer.ParseElement<ChannelImageUri>(json["preview"], "preview"),
            };

            return deserializedStream;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing Stream objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing Stream objects.</returns>
        public static IEnumerable<Stream> DeserializeStreams(JObject json)
        {
            // Each member's value is parsed as one stream; the query is deferred, so parsing and
            // its casting errors happen only when the result is enumerated.
            return from item in json select DeserializeStream(item.Value);
        }
        /// <summary>
        /// Deserializes Json to a Channel object.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>A Channel object.</returns>
        public static Channel DeserializeChannel(JObject json)
        {
            // Status is read like the other fields and then cleaned below; a null status would
            // make the Replace calls throw.
            var deserializedChannel = new Channel()
            {
                Name = Deserializer.ParseElement<string>(json["name"], "name"),
                Game = Deserializer.ParseElement<string>(json["game"], "game"),
                LogoImage = Deserializer.ParseElement<ChannelImageUri>(json["logo"], "logo"),
                BannerImage = Deserializer.ParseElement<string>(json["banner"], "banner"),
                Url = Deserializer.ParseElement<string>(json["url"], "url"),
                IsMature = Deserializer.ParseElement<bool?>(json["mature"], "mature"),
                DisplayName = Deserializer.ParseElement<string>(json["display_name"], "display_name"),
                Status = Deserializer.ParseElement<string>(json["status"], "status"),

            };

            // All this nonsense is to replace the non-standard characters Twitch put into their status to make them look fancy
            deserializedChannel.Status = deserializedChannel.Status.Replace("ᴴ", "H");
            // The small capital marks become plain letters and the remaining decorative symbols
            // are removed, so a title like "ᴴᴰ" becomes "HD".
            deserializedChannel.Status = deserializedChannel.Status.Replace("ᴰ", "D");
            deserializedChannel.Status = deserializedChannel.Status.Replace("◉", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("◞", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("౪", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("◟", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("喳", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("嗎", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("啊", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("內", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("ლ", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("◄", string.Empty);
            deserializedChannel.Status = deserializedChannel.Status.Replace("►", string.Empty);

            return deserializedChannel;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing Channel objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing Channel objects.</returns>
        public static IEnumerable<Channel> DeserializeChannels(JObject json)
        {
            // Deferred like DeserializeStreams; every channel is cleaned as it is enumerated.
            return from item in json select DeserializeChannel(item.Value);
        }

        /// <summary>
        /// Deserializes Json to an TopGame object.
        /// </summary>
        /// <param name="json">Top Game Json object</param>
        public static TopGame DeserializeTopGame(JObject json)
        {
            // Game goes through the custom parser for Game, which in turn parses its box and logo
            // images.
            var deserializedGame = new TopGame()
            {
                Game = Deserializer.ParseElement<Game>(json["game"], "game"),
                Channels = Deserializer.ParseElement<int>(json["channels"], "channels"),
                Viewers = Deserializer.ParseElement<int>(json["viewers"], "viewers")
            };

            return deserializedGame;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing TopGame objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing TopGame objects.</returns>
        public static IEnumerable<TopGame> DeserializeTopGames(JObject json)
        {
            // Deferred; each element must be a top game object or the cast in ParseElement throws.
            return from item in json select DeserializeTopGame(item.Value);
        }

        /// <summary>
        /// Deserializes Json to an Game object.
        /// </summary>
        /// <param name="json">Top Game Json object</param>
        public static Game DeserializeGame(JObject json)
        {
            // Box and logo images are nested objects parsed through CustomTypeParsers.
            var deserializedGame = new Game()
            {
                Name = Deserializer.ParseElement<string>(json["name"], "name"),
                BoxImages = Deserializer.ParseElement<BoxImage>(json["box"], "box"),
                LogoImages = Deserializer.ParseElement<LogoImage>(json["logo"], "logo")
            };

            return deserializedGame;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing Game objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing Game objects.</returns>
        public static IEnumerable<Game> DeserializeGames(JObject json)
        {
            return from item in json select DeserializeGame(item.Value);
        }

        /// <summary>
        /// Deserializes Json to an Box Image object.
        /// </summary>
        /// <param name="json">Box Image Json object</param>
        public static BoxImage DeserializeBoxImage(JObject json)
        {
            // The template is stored raw so Custom can later build a size not among large, medium
            // or small.
            var deserializedImage = new BoxImage()
            {
                Large = Deserializer.ParseElement<BoxArtGameImageUri>(json["large"], "large"),
                Medium = Deserializer.ParseElement<BoxArtGameImageUri>(json["medium"], "medium"),
                Small = Deserializer.ParseElement<BoxArtGameImageUri>(json["small"], "small"),
                ImageTemplate = Deserializer.ParseElement<string>(json["template"], "template")
            };

            return deserializedImage;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing Box Image objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing Box Image objects.</returns>
        public static IEnumerable<BoxImage> DeserializeBoxImages(JObject json)
        {
            return from item in json select DeserializeBoxImage(item.Value);
        }

        /// <summary>
        /// Deserializes Json to an Logo Image object.
        /// </summary>
        /// <param name="json">Logo Image Json object</param>
        public static LogoImage DeserializeLogoImage(JObject json)
        {
            // Same layout as box images, with logo art URI types for the three fixed sizes.
            var deserializedImage = new LogoImage()
            {
                Large = Deserializer.ParseElement<LogoArtGameImageUri>(json["large"], "large"),
                Medium = Deserializer.ParseElement<LogoArtGameImageUri>(json["medium"], "medium"),
                Small = Deserializer.ParseElement<LogoArtGameImageUri>(json["small"], "small"),
                ImageTemplate = Deserializer.ParseElement<string>(json["template"], "template")
            };

            return deserializedImage;
        }

        /// <summary>
        /// Deserializes Json to an IEnumerable containing Logo Image objects.
        /// </summary>
        /// <param name="json">The input Json structure.</param>
        /// <returns>An IEnumerable object containing Logo Image objects.</returns>
        public static IEnumerable<LogoImage> DeserializeLogoImages(JObject json)
        {
            return from item in json select DeserializeLogoImage(item.Value);
        }

        /// <summary>
        /// Casts the json property to the type of the output value.
        /// </summary>
        /// <typeparam name="T">Output value type</typeparam>
        /// <param name="json">Json property value</param>
        /// <param name="propertyName">Name of json property being parsed. Only used to provide extra information in the case of errors.</param>
        public static T ParseElement<T>(object json, string propertyName)
        {
            // Check if the input Json value already of type T. Better to check for the Json value type here, rather
            // than relying on 'as' for instance because 'as' will mask mis-typed Json data.
            if (json is T)
            {
                // A value that already has type T is returned as it is, before any parser lookup.
                return (T)json;
            }

            Type destinationType = typeof(T);
            try
            {
                // Custom parsers are checked first, so a type listed in both tables always uses
                // the custom one.
                if (CustomTypeParsers.ContainsKey(destinationType))
                {
                    return (T)(CustomTypeParsers[destinationType](json));
                }
                else if (PrimitaveTypeParsers.ContainsKey(destinationType))
                {
                    // The cast to JObject throws for any other input, and the catch turns that
                    // into an InvalidCastException naming the property.
                    return (T)(PrimitaveTypeParsers[destinationType]((JObject)json));
                }
                else
                {
                    // Types in neither table need the JSON value to already be that type;
                    // otherwise this cast throws.
                    return (T)json;
                }
            }
            catch (Exception e)
            {
                // Every failure is rethrown as InvalidCastException with the property name,
                // keeping the first error as the inner exception.
                JObject jsonValue = json as JObject;
                if (jsonValue != null)
                {
                    // For single values the message shows the value itself; for objects it shows
                    // only the runtime type name.
                    if (jsonValue.IsValueType)
                    {
                        throw new InvalidCastException(string.Format("Could not cast JObject[{0}] to a [{1}] from propertyName[{2}]",
                            jsonValue.SingleValue, destinationType.FullName, propertyName), e);
                    }
                    else
                    {
                        throw new InvalidCastException(string.Format("Could not cast [{0}] to a [{1}] from propertyName[{2}]",
                            json.GetType().FullName, destinationType.FullName, propertyName), e);
                    }
                }
                else
                {
                    // Reached when the input is not a JObject, including when it is null, so the
                    // message shows "<NULL>".
                    throw new InvalidCastException(string.Format("Could not cast [{0}] to a [{1}] from propertyName[{2}]",
                                                "<NULL>", destinationType.FullName, propertyName), e);
                }
            }
        }
    }
}
