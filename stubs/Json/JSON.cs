// Replacement for the WyrmTale JSON plug-in: a JSON object whose parsing and writing are handed on
// to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WyrmTale
{
    public class JSON
    {
        JsonObject node = new JsonObject();

        JSON(JsonObject node) { this.node = node ?? new JsonObject(); }
        public JSON() { }

        public string serialized
        {
            get => node.ToJsonString();
            set => node = string.IsNullOrEmpty(value) ? new JsonObject() : JsonNode.Parse(value) as JsonObject ?? new JsonObject();
        }

        public object this[string key]
        {
            set
            {
                node[key] = value switch
                {
                    null => null,
                    JSON j => j.node.DeepClone(),
                    IEnumerable<JSON> list => new JsonArray(list.Select(j => (JsonNode)j.node.DeepClone()).ToArray()),
                    _ => JsonValue.Create(value),
                };
            }
        }

        public T[] ToArray<T>(string key)
        {
            if (!(node[key] is JsonArray array)) return new T[0];
            return array.Select(n => (T)(object)new JSON(n as JsonObject)).ToArray();
        }

        public JSON ToJSON(string key) => new JSON(node[key] as JsonObject);

        /// <summary>The value as text (a number's digits); null when the key is missing.</summary>
        public string ToString(string key)
        {
            var v = node[key];
            if (v == null) return null;
            return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }
    }
}
