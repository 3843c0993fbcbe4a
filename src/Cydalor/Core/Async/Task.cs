/*
 * A promise-style task that starts Pending and moves once to Succeeded or Failed. Callbacks
 * registered while pending wait in three lists (continuations, failure handlers and finally
 * actions), and completion runs the matching list, then the finally actions; callbacks registered
 * on a completed task run at once. Each Then overload returns a new task that follows both its
 * callback and this task's failure, so errors pass down a chain. WhenAll and WhenAny combine
 * several tasks, and no lock is taken anywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydalor.Core.Async
{
	public class Task : System.Collections.IEnumerable
	{
		public Task ()
		{
			State = TaskState.Pending;
		}

		/// <summary>
		/// The new task completes only through the inner task's callbacks. Because _innerTask is
		/// set, its own Succeed and Fail do nothing beyond the state check.
		/// </summary>
		public Task (Task innerTask) 
		{
			this._innerTask = innerTask;
			this._innerTask.Then((() => {
				this.SucceedImpl();
			}));

			this._innerTask.OnFailed((err) => {
				this.FailImpl(err);
			});
		}

		public TaskState State
		{
			get
			{
				return this._taskState;
			}
			protected set
			{
				this._taskState = value;
			}
		}

		public Exception Error 
		{
			get 
			{
				return this._failureException;
			}
			protected set
			{
				this._failureException = value;
			}
		}

		/// <summary>
		/// The non-generic result is a Task&lt;bool&gt; holding true.
		/// </summary>
		public static Task FromResult() 
		{
			return FromResult<bool>(true);
		}

		public static Task<T> FromResult <T>(T result) 
		{
			return new Task<T> { Result = result, State = TaskState.Succeeded };
		}

		public static Task FromError(Exception e) 
		{
			return FromError<bool>(e);
		}

		public static Task<T> FromError <T>(Exception e) 
		{
			return new Task<T> { State = TaskState.Failed, Error = e };
		}

		/// <summary>
		/// On a succeeded task the action runs now, and the returned task is already complete
		/// (failed if the action threw). Otherwise the action waits in _continuations; if this task
		/// fails, or has already failed, the returned task fails with the same error.
		/// </summary>
		public Task Then (Action action) 
		{
			if(this.State == TaskState.Succeeded)
			{
				try 
				{
					action();
					return Task.FromResult();
				} 
				catch (Exception e) 
				{
					return Task.FromError(e);
				}
			} 
			else 
			{
				Task task = new Task ();
				this._continuations.Add (() => {
					try 
					{
						action();
						task.Succeed();
					}
					catch (Exception e)
					{
						task.Fail(e);
					}
					finally 
					{
						// Several continuations may get here; each finally action still runs once.
						RunFinallyContinuations();
					}
				});
				
				this.OnFailed(delegate(Exception e) {
					task.Fail(e);
					this.RunFinallyContinuations();
				});
				
				return task;
			}
		}

		/// <summary>
		/// Built on Then(Action): if func throws, that inner task fails and its failure handler
		/// fails newTask.
		/// </summary>
		public virtual Task<T> Then<T>(Func<T> func) 
		{
			Task<T> newTask = new Task<T> ();
			this.Then(() => {
				newTask.Succeed(func());
			}).OnFailed(delegate(Exception e) {
				newTask.Fail(e);
			});
			return newTask;
		}

		/// <summary>
		/// A null task from func counts as success. While this task is pending, the returned task
		/// waits for the task func returns, not just for func to run.
		/// </summary>
		public Task Then (Func<Task> func) 
		{
			if(this.State == TaskState.Succeeded) 
			{
				Task task = null;

				try 
				{
					task = func();
					return task ?? Task.FromResult();
				}
				catch(Exception e) 
				{
					return Task.FromError(e);
				}
			} 
			else 
			{
				Task newTask = new Task();
				this._continuations.Add(() => {
					try 
					{
						Task task = func();
						if (task != null) 
						{
							task.Then(delegate {
								newTask.Succeed ();
								this.RunFinallyContinuations();
							});
							task.OnFailed(delegate(Exception err) {
								newTask.Fail(err);
								this.RunFinallyContinuations();
							});
						}
						else 
						{
							newTask.Succeed();
							this.RunFinallyContinuations();
						}
					} 
					catch (Exception e) 
					{
						newTask.Fail(e);
						this.RunFinallyContinuations();
					}
				});

				this.OnFailed(delegate(Exception e) {
					newTask.Fail(e);
					this.RunFinallyContinuations();
				});

				return newTask;
			}
		}

		/// <summary>
		/// A null from func gives success with default(T). In the pending case, Succeed() leaves
		/// _result untouched, so Result also reads default(T).
		/// </summary>
		public Task<T> Then<T>(Func<Task<T>> func) 
		{
			if(this.State == TaskState.Succeeded) 
			{
				Task<T> task = null;

				try 
				{
					task = func();
					return task ?? Task.FromResult<T>(default(T));
				}
				catch(Exception e) 
				{
					return Task.FromError<T>(e);
				}
			} 
			else 
			{
				Task<T> newTask = new Task<T>();
				this._continuations.Add(() => {
					try 
					{
						Task<T> task = func();
						if (task != null) 
						{
							task.Then(delegate(T result) {
								newTask.Succeed (result);
								this.RunFinallyContinuations();
							});
							task.OnFailed(delegate(Exception err) {
								newTask.Fail(err);
								this.RunFinallyContinuations();
							});
						}
						else 
						{
							newTask.Succeed();
							this.RunFinallyContinuations();
						}
					} 
					catch (Exception e) 
					{
						newTask.Fail(e);
						this.RunFinallyContinuations();
					}
				});

				this.OnFailed(delegate(Exception e) {
					newTask.Fail(e);
					this.RunFinallyContinuations();
				});
				
				return newTask;
			}
		}

		/// <summary>
		/// Returns this while not failed, so handlers chain. On an already failed task the handler
		/// runs now and a new failed task with the same error is returned.
		/// </summary>
		public Task OnFailed (Action<Exception> failAction) 
		{
			if(this.State == TaskState.Failed) 
			{
				failAction(Error);
				return Task.FromError(Error);
			}

			this._failContinuations.Add(failAction);
			return this;
		}

		/// <summary>
		/// Runs at once if the task has already succeeded or failed.
		/// </summary>
		public Task Finally (Action finallyAction) 
		{
			if(this.State != TaskState.Pending) 
			{
				finallyAction();
				return this;
			} 
			else 
			{
				this._finallyContinuations.Add(finallyAction);
				return this;
			}
		}

		/// <summary>
		/// Throws on a second completion. On a wrapper task nothing else happens, because the inner
		/// task decides the outcome.
		/// </summary>
		public void Succeed () 
		{
			if(State != TaskState.Pending) 
			{
				throw new InvalidOperationException ("Task is already completed");
			}
			
			if(this._innerTask == null)
				SucceedImpl();
		}

		protected void SucceedImpl() 
		{
			// State is set before the continuations run, so a continuation that calls Then on this
			// task runs its callback immediately.
			State = TaskState.Succeeded;
			foreach(Action action in _continuations) 
			{
				action();
			}

			RunFinallyContinuations();
		}

		public void Fail () 
		{
			Fail (new Exception ("Task was failed manually"));
		}

		public void Fail (Exception error) 
		{
			if(State != TaskState.Pending) 
			{
				throw new InvalidOperationException ("Task is already completed");
			}

			if(this._innerTask == null)
				FailImpl(error);
		}

		protected void FailImpl(Exception error)
		{
			// Error is set first so each failure handler, and any later OnFailed call, reads it.
			this.Error = error;
			State = TaskState.Failed;
			
			foreach(Action <Exception> action in _failContinuations) 
			{
				action(Error);
			}

			RunFinallyContinuations();
		}

		/// <summary>
		/// The exception is thrown from inside whichever call fails the task, or from this call if
		/// the task has already failed.
		/// </summary>
		public Task ThrowOnFailed()
		{
			OnFailed(delegate(Exception e)
			{
				throw e;
			});

			return this;
		}

		/// <summary>
		/// Iterating yields null once per step while pending and ends once the task completes.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() 
		{
			while (State == TaskState.Pending) 
			{
				yield return null;
			}
		}

		/// <summary>
		/// Each task is wrapped in a Task&lt;bool&gt;, so the tasks in the result are those
		/// wrappers, not the originals.
		/// </summary>
		public static Task<IEnumerable<Task>> WhenAll(IEnumerable<Task> tasks) 
		{
			Task<IEnumerable<Task>> task = new Task<IEnumerable<Task>>();
			Task<IEnumerable<Task<bool>>> allTask = Task.WhenAll<bool>(tasks.Select<Task, Task<bool>>(
				f => new Task<bool>(f)));

			allTask.Then(delegate(IEnumerable<Task<bool>> results) {
				task.Succeed(results.Cast<Task>());
			});

			allTask.OnFailed(delegate(Exception err) {
				task.Fail(err);
			});

			return task;
		}

		public static Task<IEnumerable<Task>> WhenAny(IEnumerable<Task> tasks) 
		{
			Task<IEnumerable<Task>> task = new Task<IEnumerable<Task>>();
			Task<IEnumerable<Task<bool>>> allTask = Task.WhenAny<bool>(tasks.Select<Task, Task<bool>>(f => new Task<bool>(f)));

			allTask.Then(delegate(IEnumerable<Task<bool>> results) {
				task.Succeed(results.Cast<Task>());
			});

			allTask.OnFailed(delegate(Exception err) {
				task.Fail(err);
			});
			
			return task;
		}

		public static Task<IEnumerable<Task<T>>> WhenAll<T>(IEnumerable<Task<T>> tasks) 
		{
			// An empty input succeeds at once with the same empty sequence.
			if (tasks.Count () <= 0) 
			{
				return Task.FromResult(tasks);
			}

			Task<IEnumerable<Task<T>>> aggregateTask = new Task<IEnumerable<Task<T>>>();
			
			List<Task<T>> results = new List<Task<T>>();
			// The counter drops on every completion, success or failure, and the last completion
			// decides. Example: with three tasks where the second fails with E, ctr goes 3, 2, 1,
			// 0, and the last completion fails the aggregate with the kept E.
			int ctr = tasks.Count();
			Exception error = null;
			
			foreach (Task<T> task in tasks) 
			{
				results.Add(task);
				
				task.Then(delegate {
					ctr--;
					
					if(ctr <= 0) 
					{
						if(error == null) 
						{
							aggregateTask.Succeed(results);
						} 
						else 
						{
							aggregateTask.Fail(error);
						}
					}
				});
				
				task.OnFailed(delegate(Exception err) {
					if(error == null) 
					{
						error = err;
					}
					ctr--;
					
					if(ctr <= 0) 
					{
						aggregateTask.Fail(error);
					}
				});
			}
			
			return aggregateTask;
		}
		
		public static Task<IEnumerable<Task<T>>> WhenAny<T>(IEnumerable<Task<T>> tasks) 
		{
			if (tasks.Count () <= 0) 
			{
				return Task.FromResult(tasks);
			}

			Task<IEnumerable<Task<T>>> aggregateTask = new Task<IEnumerable<Task<T>>>();
			
			List<Task<T>> results = new List<Task<T>>();
			int ctr = tasks.Count();
			
			foreach (Task<T> task in tasks) 
			{
				results.Add(task);
				
				// The first success completes the aggregate with the whole list; later successes
				// find it no longer pending and do nothing.
				task.Then(delegate {
					if(aggregateTask.State == TaskState.Pending) 
					{
						aggregateTask.Succeed(results);
					}
				});
				
				// Fails only when every task has failed, using the last error. Example: two tasks
				// that both fail take ctr 2, 1, 0, and the second error is reported.
				task.OnFailed(delegate(Exception err) {
					ctr--;
					
					if(ctr <= 0) 
					{
						aggregateTask.Fail(err);
					}
				});
			}
			
			return aggregateTask;
		}

		/// <summary>
		/// Each finally action runs once: the list is emptied before they run.
		/// </summary>
		protected void RunFinallyContinuations () 
		{
			List<Action> finallyActions = _finallyContinuations;
			_finallyContinuations = new List<Action>();
			foreach (Action action in finallyActions) 
			{
				action ();
			}
		}

		protected TaskState _taskState;
		protected Exception _failureException;
		protected Task _innerTask;

		protected List <Action> _continuations = new List<Action>();
		protected List <Action<Exception>> _failContinuations = new List<Action<Exception>>();
		protected List <Action> _finallyContinuations = new List<Action>();
	}

	/// <summary>
	/// A task that also returns a result on success.
	/// </summary>
	public class Task <T> : Task
	{
		private T _result;

		public Task () {}

		/// <summary>
		/// Wrapping a non-generic task gives default(T) as the result on success.
		/// </summary>
		public Task (Task innerTask) 
		{ 
			this._innerTask = innerTask;
			innerTask.Then(delegate {
				this.SucceedImpl(default(T));
			});
			innerTask.OnFailed(delegate(Exception err) {
				this.FailImpl(err);
			});
		}

		public Task(Task<T> innerTask) 
		{
			this._innerTask = innerTask;
			innerTask.Then(delegate(T result) {
				this.SucceedImpl(result);
			});
			innerTask.OnFailed(delegate(Exception err) {
				this.FailImpl(err);
			});
		}

		/// <summary>
		/// Reading throws unless the task has succeeded. The setter has no check, which lets
		/// FromResult fill it.
		/// </summary>
		public T Result 
		{
			get 
			{
				if (State != TaskState.Succeeded)
					throw new InvalidOperationException ("Cannot retrieve the result of a task that is pending or failed.");

				return _result;
			}
			set 
			{
				_result = value;
			}
		}

		public void Succeed (T result) 
		{
			if(State != TaskState.Pending) 
			{
				throw new InvalidOperationException ("Task is already completed");
			}
			
			if(_innerTask == null)
				SucceedImpl(result);
		}
		
		private void SucceedImpl(T result) 
		{
			State = TaskState.Succeeded;
			// Result is stored before the continuations run, because Then(Action<T>) and the other
			// typed overloads read it inside them.
			this.Result = result;
			
			foreach(Action continuation in _continuations) 
			{
				continuation();
			}

			RunFinallyContinuations();
		}

		public Task Then(Action<T> action) 
		{
			return base.Then(delegate {
				action(Result);
			});
		}

		public virtual Task Then(Func<T, Task> func) 
		{
			return base.Then(delegate {
				return func(Result);
			});
		}

		/// <summary>
		/// Forwards to the base Then&lt;R&gt;(Func&lt;Task&lt;R&gt;&gt;), so a null inner task
		/// yields default(R).
		/// </summary>
		public virtual Task<R> Then<R>(Func<T, Task<R>> func) 
		{
			return Then<R>(() => {
				return func(Result);
			});
		}

		public virtual Task<R> Then<R>(Func<T, R> func) 
		{
			Task<R> newTask = new Task<R> ();
			base.Then(delegate {
				// If func throws, the base Then fails its own task, and that failure is passed on.
				R result = func(Result);
				newTask.Succeed(result);
			}).OnFailed(delegate(Exception e) {
				newTask.Fail(e);
			});
			return newTask;
		}

		/// <summary>
		/// Behaves like the base Finally but returns Task&lt;T&gt;, so a chain keeps its type. A
		/// call through a plain Task reference uses the base version.
		/// </summary>
		public new Task<T> Finally (Action finallyAction) 
		{
			if(this.State != TaskState.Pending) 
			{
				finallyAction();
			} 
			else 
			{
				this._finallyContinuations.Add(finallyAction);
			}
			return this;
		}

		public new Task <T> ThrowOnFailed()
		{
			OnFailed(delegate(Exception e)
			         {
				throw e;
			});
			
			return this;
		}
	}
}
