// Stand-in for the MyJson plug-in: JSON parsed into nested nodes. Parsing hands on to
// System.Text.Json; a string value's ToString() is its text without quotes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class MyJson
{
    public interface IJsonNode
    {
        IList<IJsonNode> AsList();
        IDictionary<string, IJsonNode> asDict();
    }

    public class JsonNode_Object : Dictionary<string, IJsonNode>, IJsonNode
    {
        public IList<IJsonNode> AsList() { throw new System.InvalidCastException("not a list"); }
        public IDictionary<string, IJsonNode> asDict() { return this; }
    }

    public class JsonNode_Array : List<IJsonNode>, IJsonNode
    {
        public IList<IJsonNode> AsList() { return this; }
        public IDictionary<string, IJsonNode> asDict() { throw new System.InvalidCastException("not an object"); }
    }

    public class JsonNode_Value : IJsonNode
    {
        readonly string value;
        public JsonNode_Value(string value) { this.value = value; }
        public IList<IJsonNode> AsList() { throw new System.InvalidCastException("not a list"); }
        public IDictionary<string, IJsonNode> asDict() { throw new System.InvalidCastException("not an object"); }
        public override string ToString() { return value; }
    }

    /// <summary>The node tree of the text; text that is not JSON throws.</summary>
    public static IJsonNode Parse(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json)) return Node(doc.RootElement);
    }

    static IJsonNode Node(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var obj = new JsonNode_Object();
                foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Node(p.Value);
                return obj;
            case JsonValueKind.Array:
                var array = new JsonNode_Array();
                array.AddRange(e.EnumerateArray().Select(Node));
                return array;
            case JsonValueKind.String:
                return new JsonNode_Value(e.GetString());
            default:
                return new JsonNode_Value(e.GetRawText());
        }
    }
}
