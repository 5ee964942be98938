using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ObvaTo
	{
	/// <summary>
	/// Блокировка "много читателей / один писатель". Ожидающие стоят в очередях AsyncWaitQueue,
	/// поэтому ожидание снимается токеном (LockTicketHelper передает токен с таймаутом), а билет
	/// можно освободить из любого потока (в том числе из финализатора LockTicket).
	/// При SupportsRecursion поток, уже держащий блокировку, входит в нее повторно без ожидания.
	/// </summary>
	public sealed class VspLockerSlim
		{
		public string Name { get; private set; }

		public LockRecursionPolicy RecursionPolicy { get; private set; }

		public VspLockerSlim(string name, LockRecursionPolicy recursionPolicy = LockRecursionPolicy.NoRecursion)
			{
			Name = name;
			RecursionPolicy = recursionPolicy;
			}

		#region Захват

		public LockTicket ReadTicket(CancellationToken cancellationToken = default)
			{
			return LockTicket.Create(this, LockTypeEnum.Read, cancellationToken);
			}

		public LockTicket WriteTicket(CancellationToken cancellationToken = default)
			{
			return LockTicket.Create(this, LockTypeEnum.Write, cancellationToken);
			}

		internal IDisposable ReaderLock(CancellationToken cancellationToken, bool throwOnFail)
			{
			int threadId = Environment.CurrentManagedThreadId;
			Task<IDisposable> task;
			lock (mutex)
				{
				bool recursion = RecursionPolicy == LockRecursionPolicy.SupportsRecursion;
				if (writerThreadId == threadId)
					{
					if (!recursion)
						throw new LockRecursionException();
					// Чтение внутри собственной записи.
					writerRecursion++;
					return new VspLockerSlimTicketRead(this, threadId, true);
					}
				if (readers.TryGetValue(threadId, out int count) && !recursion)
					throw new LockRecursionException();
				// Повторное чтение проходит и при ждущем писателе, иначе поток ждал бы сам себя.
				if (count > 0 || (locksHeld >= 0 && writerQueue.IsEmpty))
					{
					AddReader(threadId);
					return new VspLockerSlimTicketRead(this, threadId, false);
					}
				task = readerQueue.Enqueue(mutex, cancellationToken, threadId);
				}
			return Wait(task, throwOnFail);
			}

		internal IDisposable WriterLock(CancellationToken cancellationToken, bool throwOnFail)
			{
			int threadId = Environment.CurrentManagedThreadId;
			Task<IDisposable> task;
			lock (mutex)
				{
				if (writerThreadId == threadId)
					{
					if (RecursionPolicy != LockRecursionPolicy.SupportsRecursion)
						throw new LockRecursionException();
					writerRecursion++;
					return new VspLockerSlimTicketWrite(this);
					}
				// Переход от чтения к записи в одном потоке не поддерживается (как у ReaderWriterLockSlim).
				if (readers.ContainsKey(threadId))
					throw new LockRecursionException();
				if (locksHeld == 0)
					{
					SetWriter(threadId);
					return new VspLockerSlimTicketWrite(this);
					}
				task = writerQueue.Enqueue(mutex, cancellationToken, threadId);
				}
			// Снятый с очереди писатель мог задерживать читателей.
			task.ContinueWith(t => { lock (mutex) ReleaseWaiters(); }, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler.Default);
			return Wait(task, throwOnFail);
			}

		private static IDisposable Wait(Task<IDisposable> task, bool throwOnFail)
			{
			try
				{
				// GetResult бросает OperationCanceledException, а не AggregateException.
				return task.GetAwaiter().GetResult();
				}
			catch (OperationCanceledException) when (!throwOnFail)
				{
				return null;
				}
			}

		#endregion Захват

		#region Освобождение

		private void ReleaseRead(int threadId, bool insideWrite)
			{
			lock (mutex)
				{
				if (insideWrite)
					{
					writerRecursion--;
					if (writerRecursion == 0)
						ReleaseWriterState();
					}
				else
					{
					int count = readers[threadId] - 1;
					if (count == 0)
						readers.Remove(threadId);
					else
						readers[threadId] = count;
					locksHeld--;
					}
				ReleaseWaiters();
				}
			}

		private void ReleaseWrite()
			{
			lock (mutex)
				{
				writerRecursion--;
				if (writerRecursion == 0)
					ReleaseWriterState();
				ReleaseWaiters();
				}
			}

		private void ReleaseWriterState()
			{
			writerThreadId = 0;
			locksHeld = 0;
			}

		/// <summary>
		/// Вызывается под mutex. Писатель имеет приоритет; читатели входят все сразу, когда
		/// писателей в очереди нет.
		/// </summary>
		private void ReleaseWaiters()
			{
			if (locksHeld == 0 && !writerQueue.IsEmpty)
				{
				var waiter = writerQueue.Dequeue();
				SetWriter((int)waiter.Task.AsyncState);
				waiter.TrySetResult(new VspLockerSlimTicketWrite(this));
				return;
				}
			if (locksHeld >= 0 && writerQueue.IsEmpty)
				{
				while (!readerQueue.IsEmpty)
					{
					var waiter = readerQueue.Dequeue();
					int threadId = (int)waiter.Task.AsyncState;
					AddReader(threadId);
					waiter.TrySetResult(new VspLockerSlimTicketRead(this, threadId, false));
					}
				}
			}

		private void SetWriter(int threadId)
			{
			locksHeld = -1;
			writerThreadId = threadId;
			writerRecursion = 1;
			}

		private void AddReader(int threadId)
			{
			readers.TryGetValue(threadId, out int count);
			readers[threadId] = count + 1;
			locksHeld++;
			}

		#endregion Освобождение

		#region Билеты

		public sealed class VspLockerSlimTicketRead : IDisposable
			{
			private VspLockerSlim locker;
			private readonly int threadId;
			private readonly bool insideWrite;

			internal VspLockerSlimTicketRead(VspLockerSlim locker, int threadId, bool insideWrite)
				{
				this.locker = locker;
				this.threadId = threadId;
				this.insideWrite = insideWrite;
				}

			public void Dispose()
				{
				Interlocked.Exchange(ref locker, null)?.ReleaseRead(threadId, insideWrite);
				}
			}

		public sealed class VspLockerSlimTicketWrite : IDisposable
			{
			private VspLockerSlim locker;

			internal VspLockerSlimTicketWrite(VspLockerSlim locker)
				{
				this.locker = locker;
				}

			public void Dispose()
				{
				Interlocked.Exchange(ref locker, null)?.ReleaseWrite();
				}
			}

		#endregion Билеты

		#region private

		private readonly object mutex = new object();
		private readonly AsyncWaitQueue<IDisposable> writerQueue = new AsyncWaitQueue<IDisposable>();
		private readonly AsyncWaitQueue<IDisposable> readerQueue = new AsyncWaitQueue<IDisposable>();
		/// <summary>
		/// Читатели по потокам (поток -> число входов).
		/// </summary>
		private readonly Dictionary<int, int> readers = new Dictionary<int, int>();
		/// <summary>
		/// -1 - держит писатель, 0 - свободно, больше 0 - число входов читателей.
		/// </summary>
		private int locksHeld;
		private int writerThreadId;
		private int writerRecursion;

		#endregion private
		}
	}
