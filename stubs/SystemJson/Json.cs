// Stand-in for System.Json (JsonValue, JsonObject): a JSON tree handed on to System.Text.Json's nodes.
using System.Collections.Generic;
using System.Linq;
using Nodes = System.Text.Json.Nodes;

namespace System.Json
{
	/// <summary>
	/// Wraps System.Text.Json nodes; unlike System.Json, a JSON array comes back as a
	/// JsonPrimitive, with no JsonArray and no index access.
	/// </summary>
	public abstract class JsonValue
	{
		internal abstract Nodes.JsonNode Node { get; }

		public static JsonValue Parse(string jsonString) { return From(Nodes.JsonNode.Parse(jsonString)); }

		internal static JsonValue From(Nodes.JsonNode node)
		{
			if (node == null) return null;
			var o = node as Nodes.JsonObject;
			return o != null ? new JsonObject(o) : (JsonValue)new JsonPrimitive(node);
		}

		public virtual JsonValue this[string key]
		{
			get { throw new InvalidOperationException("The JSON value is not an object."); }
			set { throw new InvalidOperationException("The JSON value is not an object."); }
		}

		/// <summary>The value as JSON text.</summary>
		public override string ToString() { return Node.ToJsonString(); }

		public static implicit operator JsonValue(string value) { return new JsonPrimitive(Nodes.JsonValue.Create(value)); }

		/// <summary>A JSON string's text; any other kind of value cannot be cast.</summary>
		public static implicit operator string(JsonValue value) { return value == null ? null : value.Node.GetValue<string>(); }
	}

	public class JsonObject : JsonValue
	{
		readonly Nodes.JsonObject _object;

		public JsonObject() : this(new Nodes.JsonObject()) { }
		internal JsonObject(Nodes.JsonObject node) { _object = node; }

		internal override Nodes.JsonNode Node { get { return _object; } }

		public ICollection<string> Keys { get { return _object.Select(p => p.Key).ToList(); } }

		public override JsonValue this[string key]
		{
			get { return From(_object[key]); }
			set { _object[key] = value == null ? null : value.Node.DeepClone(); }
		}
	}

	sealed class JsonPrimitive : JsonValue
	{
		readonly Nodes.JsonNode _node;
		internal JsonPrimitive(Nodes.JsonNode node) { _node = node; }
		internal override Nodes.JsonNode Node { get { return _node; } }
	}
}
