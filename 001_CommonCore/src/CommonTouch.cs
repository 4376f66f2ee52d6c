namespace Common.Core
{
	public enum CommonTouchPhase {
        Began,      // Whenever a finger touches the surface.
        Moved,      // Whenever a finger moves on the surface.
        Stationary, // Whenever a finger is touching the surface but hasn't moved since the previous event.
        Ended,      // Whenever a finger leaves the surface.
        Canceled    // Whenever a touch doesn't end but we need to stop tracking (e.g. putting device to face)
	}
	
	/// <summary>
	/// One touch point; a new touch counts as a single tap until TapCount is set.
	/// </summary>
	public class CommonTouch
	{
		public CommonTouch (double x, double y)
		{
			this.X = x;
			this.Y = y;
			this.TapCount = 1; 
		}
		
		public double X { get; set; }
		
		public double Y { get; set; }
		
		/// <summary>
		/// Phase defaults to Began, the first enum member, until it is assigned.
		/// </summary>
		public double TapCount { get; set; }
		
		public CommonTouchPhase Phase { get; set; }
		
		public long Id  { get; set; }
		
	}
	
}
