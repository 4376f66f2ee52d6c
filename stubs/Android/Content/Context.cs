// Stand-in for Android.Content.Context and ContextWrapper of Mono.Android: every context reaches
// the one app that the stand-in host runs (its resources, files and preferences).
using System;
using System.IO;
using Android.Content.Res;
using Android.Host;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }

	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";

		public virtual Resources Resources { get { return Device.Resources; } }

		public virtual Context ApplicationContext { get { return Device.App; } }

		public virtual ContentResolver ContentResolver { get { return ContentResolver.Instance; } }

		public virtual string PackageName { get { return (string)Device.Manifest.Root.Attribute("package"); } }

		public virtual Java.IO.File FilesDir
		{
			get
			{
				var dir = Path.Combine(Device.DataDir, "files");
				Directory.CreateDirectory(dir);
				return new Java.IO.File(dir);
			}
		}

		public virtual Java.IO.File GetFileStreamPath(string name)
		{
			return new Java.IO.File(FilesDir, name);
		}

		public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
		{
			var path = GetFileStreamPath(name).AbsolutePath;
			return new FileStream(path, (mode & FileCreationMode.Append) != 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
		}

		public string GetString(int resId) { return Resources.GetString(resId); }

		public virtual object GetSystemService(string name)
		{
			// Any other service name gives null in this stub, where Android returns the matching
			// system service.
			if (name == LayoutInflaterService)
				return Android.Views.LayoutInflater.From(this);
			return null;
		}

		public virtual void StartActivity(Intent intent)
		{
			Device.StartActivity(this, intent, -1);
		}

		public TypedArray ObtainStyledAttributes(int[] attrs) { return new TypedArray(this, attrs); }
	}

	public class ContextWrapper : Context
	{
	}

	/// <summary>Opens content by its Uri: file:// Uris and plain paths on this machine, content:// Uris of the app's FileProvider.</summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();

		public Stream OpenInputStream(Android.Net.Uri uri)
		{
			var scheme = uri.Scheme;
			if (scheme == "content")
				return File.OpenRead(Android.Support.V4.Content.FileProvider.PathOf(uri));
			if (scheme != null && scheme != "file")
				throw new Java.IO.FileNotFoundException("No content provider: " + uri);
			return File.OpenRead(uri.EncodedPath);
		}
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}
}
