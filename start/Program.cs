// The start: hands the app's launcher activity to the stand-in host, which plays the device, then
// does the user's actions (from --script FILE or standard input) and prints what the app showed.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;

static class Program
{
	static int Main(string[] args)
	{
		int width = 1280, height = 800;
		string data = "appdata", open = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			var value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--size":
					var wh = value.Split('x');
					width = int.Parse(wh[0]);
					height = int.Parse(wh[1]);
					i++;
					break;
				case "--data": data = value; i++; break;
				case "--open": open = value; i++; break;
				case "--script": script = value; i++; break;
				default:
					Console.Error.WriteLine("usage: start [--size WxH] [--data DIR] [--open FILE.geom] [--script FILE]");
					return 2;
			}
		}
		var launcher = typeof(Geometry.Resource).Assembly.GetTypes().First(t =>
			t.GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().Any(a => a.MainLauncher));
		Intent intent = null;
		if (open != null)
			intent = new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(open))));
		Device.Launch(launcher, width, height, data, intent);
		using (var input = script != null ? (TextReader)new StreamReader(script) : Console.In)
			Script.Run(input, Console.Out);
		Device.End();
		return 0;
	}
}
