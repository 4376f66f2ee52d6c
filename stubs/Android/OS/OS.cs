// Stand-in for Android.OS of Mono.Android: build facts of the stand-in device, Bundle, Handler.
using System;
using System.Collections.Generic;

namespace Android.OS
{
	public enum BuildVersionCodes { IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19, Lollipop = 21 }

	/// <summary>Build facts of the stand-in device: a tablet of Android 4.4, whose processors were 32-bit.</summary>
	public static class Build
	{
		public static string Model { get { return "stand-in"; } }
		public static string CpuAbi { get { return "armeabi-v7a"; } }
		public static string CpuAbi2 { get { return "armeabi"; } }

		public static class VERSION
		{
			public static string Release { get { return "4.4"; } }
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.Kitkat; } }
		}
	}

	public interface IParcelable { }

	/// <summary>A map of saved values handed to OnCreate and OnSaveInstanceState.</summary>
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public void PutString(string key, string value) { _values[key] = value; }
		public string GetString(string key) { object v; return _values.TryGetValue(key, out v) ? v as string : null; }
	}

	/// <summary>Posts actions to the main thread's queue, which the host runs.</summary>
	public class Handler : Java.Lang.Object
	{
		public bool Post(Action action) { return PostDelayed(action, 0); }

		public bool PostDelayed(Action action, long delayMillis)
		{
			Looper.Main.Post(action, delayMillis);
			return true;
		}
	}

	/// <summary>
	/// The main thread's queue of posted actions. The host runs the due ones between the user's
	/// actions; the clock moves on as the user waits.
	/// </summary>
	public class Looper
	{
		public static readonly Looper Main = new Looper();

		readonly object _lock = new object();
		readonly List<KeyValuePair<long, Action>> _queue = new List<KeyValuePair<long, Action>>();
		long _now;
		long _sequence;

		public void Post(Action action, long delayMillis)
		{
			lock (_lock)
			{
				// ordered by due time, then by order of posting
				var due = (_now + Math.Max(0, delayMillis)) * 1000000 + (_sequence++ % 1000000);
				int i = _queue.Count;
				while (i > 0 && _queue[i - 1].Key > due)
					i--;
				_queue.Insert(i, new KeyValuePair<long, Action>(due, action));
			}
		}

		/// <summary>Drops what is queued (the app has ended).</summary>
		internal void Clear()
		{
			lock (_lock) _queue.Clear();
		}

		/// <summary>Runs every action due within the given time, moving the clock on.</summary>
		public void RunFor(long millis)
		{
			long end;
			lock (_lock)
				end = _now + millis;
			for (int guard = 0; guard < 10000; guard++)
			{
				Action action = null;
				lock (_lock)
				{
					if (_queue.Count > 0 && _queue[0].Key / 1000000 <= end)
					{
						_now = Math.Max(_now, _queue[0].Key / 1000000);
						action = _queue[0].Value;
						_queue.RemoveAt(0);
					}
					else
					{
						_now = end;
						return;
					}
				}
				action();
			}
		}
	}
}
