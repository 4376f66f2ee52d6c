// Stand-in for System.Json (JsonValue, JsonObject): a JSON tree read and written through System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace System.Json
{
	public abstract class JsonValue
	{
		/// <summary>Reads any JSON text: an object, an array, a string, a number, true, false or null (gives null).</summary>
		public static JsonValue Parse(string jsonString)
		{
			if (jsonString == null) throw new ArgumentNullException("jsonString");
			using (var doc = JsonDocument.Parse(jsonString))
				return From(doc.RootElement);
		}

		static JsonValue From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var o = new JsonObject();
					foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
					return o;
				case JsonValueKind.Array:
					var a = new JsonArray();
					foreach (var item in e.EnumerateArray()) a.Add(From(item));
					return a;
				case JsonValueKind.String: return new JsonPrimitive(e.GetString());
				case JsonValueKind.Number: return new JsonPrimitive(e.GetRawText(), true);
				case JsonValueKind.True: return new JsonPrimitive(true);
				case JsonValueKind.False: return new JsonPrimitive(false);
				default: return null;
			}
		}

		public virtual JsonValue this[string key]
		{
			get { throw new InvalidOperationException("The JSON value is not an object."); }
			set { throw new InvalidOperationException("The JSON value is not an object."); }
		}

		internal abstract void Write(Utf8JsonWriter writer);

		internal static void Write(Utf8JsonWriter writer, JsonValue value)
		{
			if (value == null) writer.WriteNullValue();
			else value.Write(writer);
		}

		/// <summary>The value as JSON text.</summary>
		public override string ToString()
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static implicit operator JsonValue(string value) { return new JsonPrimitive(value); }

		/// <summary>A JSON string's text; any other kind of value cannot be cast.</summary>
		public static implicit operator string(JsonValue value)
		{
			if (value == null) return null;
			var p = value as JsonPrimitive;
			if (p != null && p.Value == null) return null;
			if (p == null || !(p.Value is string) || p.IsNumber) throw new InvalidCastException("The JSON value is not a string.");
			return (string)p.Value;
		}
	}

	public class JsonObject : JsonValue
	{
		readonly Dictionary<string, JsonValue> _map = new Dictionary<string, JsonValue>();
		readonly List<string> _order = new List<string>();

		public JsonObject() { }

		public ICollection<string> Keys { get { return _order.AsReadOnly(); } }

		public override JsonValue this[string key]
		{
			get { return _map[key]; }
			set
			{
				if (key == null) throw new ArgumentNullException("key");
				if (!_map.ContainsKey(key)) _order.Add(key);
				_map[key] = value;
			}
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (var key in _order)
			{
				writer.WritePropertyName(key);
				Write(writer, _map[key]);
			}
			writer.WriteEndObject();
		}
	}

	public class JsonArray : JsonValue
	{
		readonly List<JsonValue> _items = new List<JsonValue>();
		public int Count { get { return _items.Count; } }
		public JsonValue this[int index] { get { return _items[index]; } }
		public void Add(JsonValue item) { _items.Add(item); }

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (var item in _items) Write(writer, item);
			writer.WriteEndArray();
		}
	}

	public class JsonPrimitive : JsonValue
	{
		public JsonPrimitive(string value) { Value = value; }
		public JsonPrimitive(bool value) { Value = value; }
		internal JsonPrimitive(string number, bool isNumber) { Value = number; IsNumber = isNumber; }

		internal object Value { get; private set; }
		// A number is kept as its JSON text.
		internal bool IsNumber { get; private set; }

		internal override void Write(Utf8JsonWriter writer)
		{
			if (IsNumber) writer.WriteRawValue((string)Value);
			else if (Value is bool) writer.WriteBooleanValue((bool)Value);
			else if (Value == null) writer.WriteNullValue();
			else writer.WriteStringValue((string)Value);
		}
	}
}
