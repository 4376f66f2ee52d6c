// Part of the stand-in host: the user's hands and eyes. Reads one action a line (tap, drag,
// longtap, click, menu, type, back, shot, dump, wait) and does it on the screen.
using System;
using System.Globalization;
using System.IO;

namespace Android.Host
{
	public static class Script
	{
		/// <summary>How long a person takes between two actions; what the app queued meanwhile runs.</summary>
		public const int Pause = 500;

		public static void Run(TextReader input, TextWriter output)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (Device.TopActivity == null) { output.WriteLine("error: the app is closed"); break; }
				try
				{
					if (!Do(line, output)) output.WriteLine("error: cannot do: " + line);
				}
				catch (FormatException)
				{
					output.WriteLine("error: bad numbers: " + line);
				}
				Device.Pump(Pause);
			}
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Does one action; false if it can't be done (no such view, item or field).</summary>
		public static bool Do(string line, TextWriter output)
		{
			var space = line.IndexOf(' ');
			var verb = space < 0 ? line : line.Substring(0, space);
			var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
			var args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (verb)
			{
				case "tap":
					Device.Tap(F(args[0]), F(args[1]));
					return true;
				case "longtap":
					Device.LongTap(F(args[0]), F(args[1]));
					return true;
				case "drag":
					Device.Drag(F(args[0]), F(args[1]), F(args[2]), F(args[3]), args.Length > 4 ? int.Parse(args[4], CultureInfo.InvariantCulture) : 10);
					return true;
				case "click":
					return Device.Click(rest);
				case "menu":
					return Device.Menu(rest);
				case "type":
					return Device.Type(rest);
				case "back":
					Device.Back();
					return true;
				case "wait":
					Device.Wait(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1000);
					return true;
				case "shot":
					Device.Shot(rest);
					output.WriteLine("shot: " + rest);
					return true;
				case "dump":
					output.Write(Device.Dump());
					return true;
				default:
					return false;
			}
		}
	}
}
