/*
 * Keeps waiters in arrival order, each a TaskCompletionSource whose Task goes to the caller, and
 * the owner grants a waiter with Dequeue and TrySetResult. The deque has no lock of its own, so
 * every call must run under the owner's mutex, which the cancel callback also takes.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Nito.Collections;

namespace ObvaTo { 
	internal sealed class AsyncWaitQueue<T>
		{
		internal bool IsEmpty => _queue.Count == 0;

		public Task<T> Enqueue(object mutex, CancellationToken token, object state)
			{
			// An already-cancelled token yields a cancelled task and queues nothing.
			if (token.IsCancellationRequested)
				return Task.FromCanceled<T>(token);

			Task<T> ret = Enqueue(state);
			if (!token.CanBeCanceled)
				return ret;

			var registration = token.Register(() =>
				{
				lock (mutex)
					TryCancel(ret, token);
				}, useSynchronizationContext: false);

			// The registration lives until the task ends, whether it was granted or cancelled.
			_ = ret.ContinueWith(_ => registration.Dispose(), CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
			return ret;
			}

		internal Task<T> Enqueue(object state)
			{
			var tcs = new TaskCompletionSource<T>(state, TaskCreationOptions.RunContinuationsAsynchronously);
			_queue.AddToBack(tcs);
			return tcs.Task;
			}

		internal TaskCompletionSource<T> Dequeue()
			{
			return _queue.RemoveFromFront();
			}


		internal bool TryCancel(Task task, CancellationToken cancellationToken)
			{
			// Returns false when the waiter was already dequeued, so a late cancel leaves a
			// granted waiter untouched.
			for (int i = 0; i != _queue.Count; ++i)
				{
				if (_queue[i].Task == task)
					{
					_queue[i].TrySetCanceled(cancellationToken);
					_queue.RemoveAt(i);
					return true;
					}
				}
			return false;
			}

		private readonly Deque<TaskCompletionSource<T>> _queue = new Deque<TaskCompletionSource<T>>();
		}
	}
