// Stand-in for the SimpleJSON library: JSON.Parse and a node's [key] and Value, on
// System.Text.Json. A missing key gives a node whose Value is empty.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement); }
    }

    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
            exists = true;
        }

        JSONNode() { }

        public JSONNode this[string key]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child))
                    return new JSONNode(child);
                return new JSONNode();
            }
        }

        public string Value
        {
            get
            {
                if (!exists) return string.Empty;
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }
    }
}
