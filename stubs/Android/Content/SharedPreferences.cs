// Stand-in for Android.Content.ISharedPreferences of Mono.Android: values kept in a JSON file in
// the app's data folder; listeners hear of each key a commit changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Android.Content
{
	public interface ISharedPreferencesOnSharedPreferenceChangeListener
	{
		void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
	}

	public interface ISharedPreferences
	{
		bool Contains(string key);
		bool GetBoolean(string key, bool defValue);
		float GetFloat(string key, float defValue);
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
		IDictionary<string, object> All { get; }
		ISharedPreferencesEditor Edit();
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	/// <summary>
	/// Unlike Android's editor this one has no PutFloat, PutLong, PutStringSet or Clear, so a float
	/// can only come from the file.
	/// </summary>
	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
		void Apply();
	}

	/// <summary>One preferences file: a JSON object of typed values.</summary>
	public class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
	{
		readonly string _path;
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		public SharedPreferencesFile(string path)
		{
			_path = path;
			if (File.Exists(path))
			{
				using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
					foreach (var p in doc.RootElement.EnumerateObject())
						_values[p.Name] = FromJson(p.Value);
			}
		}

		static object FromJson(JsonElement e)
		{
			// Stored as {"type": value} so that ints and floats keep their type.
			var p = e.EnumerateObject().First();
			switch (p.Name)
			{
				case "bool": return p.Value.GetBoolean();
				case "int": return p.Value.GetInt32();
				case "float": return p.Value.GetSingle();
				default: return p.Value.GetString();
			}
		}

		T Get<T>(string key, T defValue)
		{
			object v;
			if (!_values.TryGetValue(key, out v))
				return defValue;
			// A value of another type throws InvalidCastException, where Android throws
			// ClassCastException.
			if (!(v is T))
				throw new InvalidCastException(string.Format("Preference {0} holds a {1}, not a {2}", key, v.GetType().Name, typeof(T).Name));
			return (T)v;
		}

		public bool Contains(string key) { return _values.ContainsKey(key); }
		public bool GetBoolean(string key, bool defValue) { return Get(key, defValue); }
		public float GetFloat(string key, float defValue) { return Get(key, defValue); }
		public int GetInt(string key, int defValue) { return Get(key, defValue); }
		public string GetString(string key, string defValue) { return Get(key, defValue); }
		public IDictionary<string, object> All { get { return new Dictionary<string, object>(_values); } }

		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			if (!_listeners.Contains(listener))
				_listeners.Add(listener);
		}

		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
		{
			_listeners.Remove(listener);
		}

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			using (var stream = File.Create(_path))
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (var p in _values.OrderBy(p => p.Key, StringComparer.Ordinal))
				{
					w.WriteStartObject(p.Key);
					var v = p.Value;
					if (v is bool) w.WriteBoolean("bool", (bool)v);
					else if (v is int) w.WriteNumber("int", (int)v);
					else if (v is float) w.WriteNumber("float", (float)v);
					else w.WriteString("string", (string)v);
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferencesFile _owner;
			readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
			static readonly object Removed = new object();

			public Editor(SharedPreferencesFile owner) { _owner = owner; }

			ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutString(string key, string value) { return value == null ? Remove(key) : Put(key, value); }
			public ISharedPreferencesEditor Remove(string key) { return Put(key, Removed); }

			public bool Commit()
			{
				var changed = new List<string>();
				foreach (var c in _changes)
				{
					object old;
					bool had = _owner._values.TryGetValue(c.Key, out old);
					if (c.Value == Removed)
					{
						if (had) { _owner._values.Remove(c.Key); changed.Add(c.Key); }
					}
					else if (!had || !Equals(old, c.Value))
					{
						_owner._values[c.Key] = c.Value;
						changed.Add(c.Key);
					}
				}
				_changes.Clear();
				// The file is rewritten even when no key changed, and a write error throws;
				// Android skips the write then and returns false on failure.
				_owner.Save();
				foreach (var key in changed)
					foreach (var l in _owner._listeners.ToArray())
						l.OnSharedPreferenceChanged(_owner, key);
				return true;
			}

			/// <summary>
			/// Writes at once through Commit, whereas Android's Apply changes memory at once and
			/// writes the file in the background.
			/// </summary>
			public void Apply() { Commit(); }
		}
	}
}
