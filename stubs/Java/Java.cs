// Stand-in for the Java side of Mono.Android (Java.Lang, Java.IO, Java.Util): plain .NET classes.
using System;

namespace Java.Lang
{
	/// <summary>The root of every Java-side type; here a plain .NET object that can be disposed.</summary>
	public class Object : IDisposable
	{
		public Object() { }
		/// <summary>
		/// Handle and transfer are ignored here; Mono.Android would wrap that JNI handle.
		/// </summary>
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public virtual void Dispose() { }

		public static implicit operator Object(int value) { return new Integer(value); }
	}

	public sealed class Integer : Object
	{
		readonly int _value;
		public Integer(int value) { _value = value; }
		public static explicit operator int(Integer value) { return value._value; }
		public override string ToString() { return _value.ToString(); }
	}

	public class Exception : System.Exception
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message) { }
	}

	public class File : Java.Lang.Object
	{
		readonly string _path;
		public File(string path) { _path = path; }
		public File(File parent, string name) { _path = System.IO.Path.Combine(parent._path, name); }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(_path); } }
		public string Path { get { return _path; } }
		public override string ToString() { return _path; }
	}
}

namespace Java.Util
{
	public class Date : Java.Lang.Object
	{
		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public long Time { get; set; }
		public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
		public Date(long time) { Time = time; }
	}

	public sealed class Locale : Java.Lang.Object
	{
		public static Locale Default
		{
			get
			{
				var name = System.Globalization.CultureInfo.CurrentCulture.Name;
				var dash = name.IndexOf('-');
				// Country comes from the .NET current culture, after the name's first dash, not
				// from Java's default locale; a name with no dash gives an empty string.
				return new Locale { Country = dash >= 0 ? name.Substring(dash + 1) : string.Empty };
			}
		}
		public string Country { get; private set; }
	}
}
