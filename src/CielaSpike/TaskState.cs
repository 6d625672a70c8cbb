/*
 * States of a task: initial, running, done, cancelled or errored.
 */
namespace CielaSpike
{
	public enum TaskState
	{
		Init,
		Running,
		Done,
		Cancelled,
		Error
	}
}
