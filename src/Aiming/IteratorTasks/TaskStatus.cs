/*
 * Lifecycle states of an iterator task: created, running, completed, canceled or faulted.
 */
namespace Aiming.IteratorTasks
{
	public enum TaskStatus
	{
		Created,
		Running,
		RanToCompletion,
		Canceled,
		Faulted
	}
}
