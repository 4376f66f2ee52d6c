// Stand-in for Android.Animation (ValueAnimator) and Android.Views.Animations (Animation,
// AnimationUtils) of Mono.Android. A value animation steps through its frames on the main
// thread's queue; a view animation shows no frames, the view stands where it ends.
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Animation
{
	public abstract class Animator : Java.Lang.Object
	{
		public abstract void Start();
	}

	public class ValueAnimator : Animator
	{
		const long FrameMillis = 16;
		float[] _values;
		long _duration = 300;

		public class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; private set; }
		}

		public event EventHandler<AnimatorUpdateEventArgs> Update;

		public static ValueAnimator OfFloat(params float[] values) { return new ValueAnimator { _values = values }; }

		public object AnimatedValue { get; private set; }

		public ValueAnimator SetDuration(long duration) { _duration = duration; return this; }

		public override void Start()
		{
			long frames = Math.Max(1, _duration / FrameMillis);
			for (long i = 0; i <= frames; i++)
			{
				var f = (float)i / frames;
				Looper.Main.Post(() => Step(f), i * FrameMillis);
			}
		}

		void Step(float fraction)
		{
			// Accelerate-decelerate, as Android's default interpolator.
			var t = (float)(Math.Cos((fraction + 1) * Math.PI) / 2 + 0.5);
			float v;
			if (_values.Length == 1) v = _values[0];
			else
			{
				var pos = t * (_values.Length - 1);
				int i = Math.Min((int)pos, _values.Length - 2);
				v = _values[i] + (_values[i + 1] - _values[i]) * (pos - i);
			}
			AnimatedValue = v;
			if (Update != null) Update(this, new AnimatorUpdateEventArgs(this));
		}
	}
}

namespace Android.Views.Animations
{
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		internal void Started(View view) { }
	}

	public static class AnimationUtils
	{
		/// <summary>
		/// Android inflates this XML into a real Animation that moves or fades the view; this stub
		/// keeps only Duration, the largest android:duration anywhere in the resource, or 0 if
		/// none.
		/// </summary>
		public static Animation LoadAnimation(Context context, int id)
		{
			var xml = context.Resources.Table.Load(id);
			var durations = xml.DescendantsAndSelf().Select(e => (string)e.Attribute(Android.Host.ResourceTable.AndroidNs + "duration")).Where(d => d != null).Select(long.Parse);
			return new Animation { Duration = durations.DefaultIfEmpty(0).Max() };
		}
	}
}
