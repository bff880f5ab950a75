// Stand-in for org.json's binding, on System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        internal readonly JsonObject Json;

        public JSONObject() : this(new JsonObject())
        {
        }

        internal JSONObject(JsonObject json) : base(json)
        {
            Json = json;
        }

        public JSONObject Put(string name, object value)
        {
            Json[name] = JsonSerializer.SerializeToNode(value is JSONObject o ? o.Json : value);
            return this;
        }

        public JSONObject Put(string name, double value)
        {
            return Put(name, (object)value);
        }

        public Java.Lang.Object Get(string name)
        {
            // A missing name gives an object whose casts throw here, not org.json's JSONException.
            return Wrap(Json[name]);
        }

        internal static Java.Lang.Object Wrap(JsonNode node)
        {
            return node is JsonObject o ? new JSONObject(o) : new Java.Lang.Object(node);
        }
    }
}
