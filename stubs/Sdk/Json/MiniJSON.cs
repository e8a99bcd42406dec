// Stand-in for the MiniJSON library (namespace MiniJSON, class Json) that the game uses to read the
// master data and to store records in PlayerPrefs. The text is parsed by System.Text.Json; this file
// only converts between its documents and the plain object shapes the game casts to:
// object -> Dictionary<string, object>, array -> List<object>, whole number -> long,
// other number -> double, string, bool, null. LobiMiniJSON.Json hands on to this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Parses JSON text; returns null for null or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return Convert(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>Writes dictionaries, lists, strings, numbers, bools and null as JSON text;
        /// any other value is written as its ToString() text.</summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = Convert(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Convert(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    return;
                case string text:
                    writer.WriteStringValue(text);
                    return;
                case char character:
                    writer.WriteStringValue(character.ToString());
                    return;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    return;
                case float single:
                    // NaN and the infinities are written as null here. MiniJSON writes the
                    // number's round-trip text, such as NaN, as it stands.
                    if (float.IsFinite(single)) writer.WriteNumberValue(single); else writer.WriteNullValue();
                    return;
                case double number:
                    if (double.IsFinite(number)) writer.WriteNumberValue(number); else writer.WriteNullValue();
                    return;
                case decimal money:
                    writer.WriteNumberValue(money);
                    return;
                case sbyte or byte or short or ushort or int or long or Enum:
                    writer.WriteNumberValue(System.Convert.ToInt64(value));
                    return;
                case uint or ulong:
                    writer.WriteNumberValue(System.Convert.ToUInt64(value));
                    return;
                case IDictionary dictionary:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        Write(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    return;
                case IEnumerable items:
                    writer.WriteStartArray();
                    foreach (object item in items)
                    {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                    return;
                default:
                    writer.WriteStringValue(value.ToString());
                    return;
            }
        }
    }
}
