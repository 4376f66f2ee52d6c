// Stand-in for Android.Runtime of Mono.Android.
namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	/// <summary>
	/// On a device this copies the app's resource ids into the libraries' Resource classes. Here the
	/// libraries' resources are the app's own, so there is nothing to copy.
	/// </summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}
