// Stand-in for MiniJSON (MiniJSON.Json): Deserialize turns JSON text into plain objects: an object
// becomes a Dictionary<string, object>, an array a List<object>, and the values string, long,
// double, bool or null. The parsing is handed on to Newtonsoft.Json. Text that is not JSON gives null.
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!reader.Read())
                    {
                        return null;
                    }
                    return ReadValue(reader);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // Reads the value at the reader's current token.
        private static object ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var dict = new Dictionary<string, object>();
                    while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                    {
                        string key = (string)reader.Value;
                        reader.Read();
                        dict[key] = ReadValue(reader);
                    }
                    return dict;
                case JsonToken.StartArray:
                    var list = new List<object>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                    {
                        list.Add(ReadValue(reader));
                    }
                    return list;
                case JsonToken.Integer:
                    if (reader.Value is BigInteger big)
                    {
                        return (double)big;
                    }
                    return (long)reader.Value;
                case JsonToken.Float:
                    return (double)reader.Value;
                case JsonToken.String:
                case JsonToken.Boolean:
                    return reader.Value;
                default:
                    return null;
            }
        }
    }
}
