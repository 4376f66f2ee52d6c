/*
 * Base controller whose initialize and finalize hooks do nothing until overridden.
 */
namespace Common.Core
{
	public class UIController
	{
		public UIController ()
		{
		}
		
		public virtual void initialize()
		{
		}

		public virtual void finalize()
		{
		}
	}
}
