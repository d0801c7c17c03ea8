/*
 * Converts JSON values to bool more loosely than the default reader. The text of the token is
 * lower-cased and trimmed, then matched against accepted spellings, with anything unmatched passed
 * on to normal deserialization. Writing is left to the default serializer.
 */
using Newtonsoft.Json;
using System;

namespace ClickSnap
{
    public class BooleanJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A boolean token such as true becomes "true" here, because bool.ToString gives "True"
            // and it is then lower-cased.
            var val = reader.Value.ToString().ToLower().Trim();

            switch (val)
            {
                case "true":
                case "yes":
                case "t":
                case "y":
                case "1":
                    return true;
                case "0":
                    return false;
                default:
                    // Any other text, such as "false" or "no", is read by a new default
                    // JsonSerializer, not the one passed in, so the caller's settings and
                    // converters do not apply to it.
                    return new JsonSerializer().Deserialize(reader, objectType);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        /// <summary>
        /// Returning false makes Newtonsoft write bool values itself, so WriteJson is not called.
        /// </summary>
        public override bool CanWrite => false;
    }
}
