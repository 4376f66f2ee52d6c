/*
 * Adapts System.Timers.Timer to INativeTimer: each Elapsed raises Tick with this timer as sender,
 * and AutoReset, Start and Stop pass straight through to the base timer.
 */
namespace Geometry.UI.Core
{
	using System;
	using Geometry.Core.UI;

	public class NativeTimer : System.Timers.Timer, INativeTimer
	{
		public event EventHandler Tick;

		public NativeTimer (double timeout) : base(timeout)
		{
			Elapsed += (sender, e) => {
				if (Tick != null)
					Tick(this, EventArgs.Empty);
			};
		}

		#region INativeTimer implementation
		bool INativeTimer.AutoReset
		{
			get { return AutoReset;}
			set { AutoReset = value;}
		}

		void INativeTimer.Start ()
		{
			Start ();
		}

		void INativeTimer.Stop ()
		{
			Stop ();
		}
		#endregion
		
	}
}
