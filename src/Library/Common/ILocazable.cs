/*
 * Single-method contract: implementers provide a parameterless Localize call.
 */
namespace Library.Common
{
	public interface ILocazable
	{
		void Localize();
	}
}
