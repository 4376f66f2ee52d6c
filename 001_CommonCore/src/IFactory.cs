/*
 * Declares a factory contract whose newInstance method yields a value of type T.
 */
namespace Common.Core
{
	public interface IFactory<T>
	{
		T newInstance();
		
	}
}
