namespace Cydalor.Core.Async
{
	/// <summary>
	/// Where a Task stands: waiting, or settled one way or the other.
	/// </summary>
	public enum TaskState
	{
		Pending,
		Succeeded,
		Failed
	}
}
