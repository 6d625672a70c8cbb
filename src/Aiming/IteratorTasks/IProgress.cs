/*
 * Receives progress updates of type T through a single Report call.
 */
namespace Aiming.IteratorTasks
{
	public interface IProgress<T>
	{
		void Report(T value);
	}
}
