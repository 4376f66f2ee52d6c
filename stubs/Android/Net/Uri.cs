// Stand-in for Android.Net.Uri of Mono.Android.
using System;

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		public abstract string Scheme { get; }
		public abstract string EncodedPath { get; }

		/// <summary>
		/// Null text gives an empty URI in this stub, unlike Android, which throws a
		/// NullPointerException.
		/// </summary>
		public static Uri Parse(string text) { return new StringUri(text ?? string.Empty); }

		public static Uri FromFile(Java.IO.File file) { return new StringUri("file://" + file.AbsolutePath); }

		sealed class StringUri : Uri
		{
			readonly string _text;
			public StringUri(string text) { _text = text; }
			public override string Scheme
			{
				get { var i = _text.IndexOf(':'); return i > 0 ? _text.Substring(0, i) : null; }
			}
			public override string EncodedPath
			{
				get
				{
					var rest = Scheme == null ? _text : _text.Substring(Scheme.Length + 1);
					if (rest.StartsWith("//"))
					{
						var slash = rest.IndexOf('/', 2);
						rest = slash >= 0 ? rest.Substring(slash) : string.Empty;
					}
					var q = rest.IndexOfAny(new[] { '?', '#' });
					return q >= 0 ? rest.Substring(0, q) : rest;
				}
			}
			public override string ToString() { return _text; }
		}
	}
}
