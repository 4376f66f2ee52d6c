/*
 * Holds a touch array plus an active touch count, which the constructor leaves at zero.
 */
namespace Common.Core
{
	public class CommonTouchSequence
	{
		public CommonTouchSequence (CommonTouch[] touches)
		{
			this.Touches = touches;
		}
		
		public CommonTouch[] Touches { get; set; }
		public int ActiveTouchCount { get; set; }
	}
	
}
