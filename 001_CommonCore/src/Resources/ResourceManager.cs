/*
 * Holds one settable global IResourceManager, which stays null until assigned.
 */
namespace Common.Core.Resources
{
	public static class ResourceManager
	{
		public static IResourceManager Instance { get; set;}
	}
	
}
