using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Primitives;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Serialization
{
    /// <summary>
    /// Writes a StringValues as one JSON string when it holds one value, else as an array of
    /// strings (null when empty); reads either form back.
    /// </summary>
    public class StringValuesJsonConverter : JsonConverter<StringValues>
    {
        public static readonly StringValuesJsonConverter Instance = new StringValuesJsonConverter();

        public override StringValues Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Null:
                    return StringValues.Empty;
                case JsonTokenType.String:
                    return new StringValues(reader.GetString());
                case JsonTokenType.StartArray:
                    var values = new List<string>();
                    while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
                    {
                        values.Add(reader.TokenType == JsonTokenType.Null ? null : reader.GetString());
                    }
                    return new StringValues(values.ToArray());
                default:
                    throw new JsonException($"Unexpected token {reader.TokenType} for a string value.");
            }
        }

        public override void Write(Utf8JsonWriter writer, StringValues value, JsonSerializerOptions options)
        {
            if (value.Count == 0)
            {
                writer.WriteNullValue();
            }
            else if (value.Count == 1)
            {
                writer.WriteStringValue(value[0]);
            }
            else
            {
                writer.WriteStartArray();
                foreach (string item in value)
                {
                    writer.WriteStringValue(item);
                }
                writer.WriteEndArray();
            }
        }
    }
}
