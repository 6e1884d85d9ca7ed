/*
 * Lets Newtonsoft.Json read and write System.Version as a plain string.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    internal class VersionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Version) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // A null token yields null instead of a Version.
            var value = reader.Value?.ToString();

            if (value == null)
            {
                return null;
            }

            // Version.Parse needs at least major.minor, so "3" is widened to "3.0".
            if (!value.Contains('.'))
            {
                value += ".0";
            }

            return value != null ? Version.Parse(value) : null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Written back through Version.ToString, so "3.0" stays "3.0".
            writer.WriteValue(((Version)value).ToString());
        }
    }
}
