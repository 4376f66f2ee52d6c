/*
 * Returns a string for a bundle and id, taking extra string values.
 */
namespace Common.Core.Resources {
	public interface IResourceManager
	{
		string getString(string bundleId, string id, params string[] values);
	}
}
