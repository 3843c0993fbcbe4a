using System;

namespace Cydalor.Core.Async
{
	/// <summary>
	/// Actions queued from anywhere and run together when the owner flushes.
	/// </summary>
	public interface IActionQueue
	{
		void QueueAction(Action action);
		void Flush();
	}
}
