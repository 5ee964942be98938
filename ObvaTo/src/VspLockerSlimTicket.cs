/*
 * Wraps the IDisposable grants of VspLockerSlim in tickets that release the lock once, on Dispose
 * or from the finalizer. LockTicketHelper.CreateLock turns a lock type, a timeout and a caller
 * token into one cancellation token for ReaderLock or WriterLock. With throwOnFail set, a wait
 * that times out at the default 45-second limit becomes a LockTimeOutException, which is logged to
 * a deadlock file while fewer than ten exist. With throwOnFail clear, failure yields null instead
 * of an exception, and every Create overload passes that null on. LockTicket<T> adds access to a
 * LockObject value, gated by the kind of grant held.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObvaTo
	{
	/// <summary>
	/// Releasing from the finalizer works because the release paths of VspLockerSlim do not check
	/// which thread is calling.
	/// </summary>
	public sealed class LockTicket : IDisposable
		{


		/// <summary>
		/// Reports None once the ticket has been disposed, since Ticket is then null and neither
		/// type test matches.
		/// </summary>
		public LockTypeEnum LockType
			{
			get
				{
				lock (this)
					{
					if(Ticket is VspLockerSlim.VspLockerSlimTicketRead)
						{
						return LockTypeEnum.Read;
						}
					if(Ticket is VspLockerSlim.VspLockerSlimTicketWrite)
						{
						return LockTypeEnum.Write;
						}
					return LockTypeEnum.None;
					}
				}
			}



		private IDisposable Ticket;
		public LockTicket(IDisposable ticket)
			{
			Ticket = ticket;
			}



		/// <summary>
		/// Runs only when Dispose was never called, so an abandoned ticket still frees its lock.
		/// </summary>
		~LockTicket()
			{
			if(Ticket != null)
				{
				DisposeInternal();
				}
			}

		/// <summary>
		/// The unlocked null check is only a shortcut; DisposeInternal repeats it under the lock,
		/// so two racing calls release once.
		/// </summary>
		public void Dispose()
			{
			if(Ticket != null)
				{
				DisposeInternal();
				}
			GC.SuppressFinalize(this);
			}

		private void DisposeInternal()
			{
			lock (this)
				{
				if(Ticket != null)
					{
					// Ticket is cleared before the inner Dispose, so a reentrant or later call
					// finds null and does nothing.
					IDisposable lt = Ticket;
					Ticket = null;
					lt.Dispose();
					}
				}
			}




		/// <summary>
		/// Without a timeout argument the wait is still bounded by TimeSpanMax, 45 seconds, and
		/// failures throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, LockTicketHelper.TimeSpanMax, true, CancellationToken.None);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in CancellationToken cancellationToken)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, LockTicketHelper.TimeSpanMax, true, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in bool throwOnFail)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, LockTicketHelper.TimeSpanMax, throwOnFail, CancellationToken.None);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in bool throwOnFail, in CancellationToken cancellationToken)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, LockTicketHelper.TimeSpanMax, throwOnFail, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		/// <summary>
		/// Timeout overloads pass throwOnFail as false, so any failed acquisition returns null
		/// rather than throwing.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in TimeSpan timeout)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, timeout, false, CancellationToken.None);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in TimeSpan timeout, in CancellationToken cancellationToken)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, timeout, false, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static LockTicket Create(in VspLockerSlim locker, in LockTypeEnum lockType, in TimeSpan timeout, in CancellationToken cancellationToken, in Boolean throwOnMaxTimeout, in Boolean throwOnFail)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(locker, lockType, timeout, throwOnFail, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket(lockTicket);
			}
		}


	/// <summary>
	/// Issued only through the internal Create methods, since the constructor is private; the
	/// ticket keeps the LockObject it guards, so LockObject can reject tickets from other
	/// instances.
	/// </summary>
	public sealed class LockTicket<T> : IDisposable
		{
		internal LockObject<T> LockObject { get; private set; }

		public LockTypeEnum LockType
			{
			get
				{
				lock (this)
					{
					if (Ticket is VspLockerSlim.VspLockerSlimTicketRead)
						{
						return LockTypeEnum.Read;
						}
					if (Ticket is VspLockerSlim.VspLockerSlimTicketWrite)
						{
						return LockTypeEnum.Write;
						}
					return LockTypeEnum.None;
					}
				}
			}


		/// <summary>
		/// Reading needs any live grant and setting needs a write grant; after Dispose both throw
		/// SynchronizationLockException.
		/// </summary>
		public T Object
			{
			get
				{
				if(Ticket == null)
					throw new SynchronizationLockException();

				return LockObject.Object;
				}

			set
				{
				if (Ticket is VspLockerSlim.VspLockerSlimTicketWrite == false)
					throw new SynchronizationLockException();

				LockObject.Object = value;
				}
			}




		private IDisposable Ticket;
		private LockTicket(LockObject<T> lockObject, IDisposable ticket)
			{
			Ticket = ticket;
			LockObject = lockObject;
			}



		~LockTicket()
			{
			if (Ticket != null)
				{
				DisposeInternal();
				}
			}

		public void Dispose()
			{
			if (Ticket != null)
				{
				DisposeInternal();
				}
			GC.SuppressFinalize(this);
			}

		private void DisposeInternal()
			{
			lock (this)
				{
				if (Ticket != null)
					{
					IDisposable lt = Ticket;
					Ticket = null;
					lt.Dispose();
					}
				}
			}








		/// <summary>
		/// throwOnMaxTimeout is passed on as throwOnFail, so false turns any failure, timeouts
		/// included, into a null result.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static LockTicket<T> Create(in LockObject<T> lockObject, in LockTypeEnum lockType, in Boolean throwOnMaxTimeout, in CancellationToken cancellationToken)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(lockObject.Locker, lockType, LockTicketHelper.TimeSpanMax, throwOnMaxTimeout, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket<T>(lockObject, lockTicket);
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static LockTicket<T> Create(in LockObject<T> lockObject, in LockTypeEnum lockType, in TimeSpan timeout, in Boolean throwOnMaxTimeout, in CancellationToken cancellationToken)
			{
			IDisposable lockTicket = LockTicketHelper.CreateLock(lockObject.Locker, lockType, timeout, throwOnMaxTimeout, cancellationToken);
			if(lockTicket == null)
				{
				return null;
				}
			return new LockTicket<T> (lockObject, lockTicket);
			}
		}



	public static class LockTicketHelper
		{
		private static readonly UInt32 MaxTimeout = 45000; //45 sec.
		/// <summary>
		/// Minus one millisecond is the value CreateLock treats as no timeout: the caller's token
		/// alone then ends the wait.
		/// </summary>
		public static readonly TimeSpan TimeSpanInfinite = TimeSpan.FromMilliseconds(-1);
		public static readonly TimeSpan TimeSpanMax = TimeSpan.FromMilliseconds(MaxTimeout);
		internal static IDisposable CreateLock(in VspLockerSlim locker, in LockTypeEnum lockType, in TimeSpan timeout, in Boolean throwOnFail, CancellationToken cancellationToken)
			{
			// This check sits outside the try, so an invalid lock type throws ArgumentException
			// even when throwOnFail is false.
			if(lockType != LockTypeEnum.Read && lockType != LockTypeEnum.Write)
				{
				throw new ArgumentException(nameof(lockType));
				}
			CancellationTokenSource ctsWithTimeout = null;
			CancellationTokenSource cts = null;
			try
				{
				CancellationToken token = CancellationToken.None;
				if(timeout != TimeSpanInfinite)
					{
					ctsWithTimeout = new CancellationTokenSource(timeout);
					// With no caller token the timeout source is used as is; otherwise a linked
					// source cancels when either the timeout elapses or the caller cancels.
					cts = cancellationToken == CancellationToken.None ? ctsWithTimeout : CancellationTokenSource.CreateLinkedTokenSource(ctsWithTimeout.Token, cancellationToken);
					token = cts.Token;
					}
				else
					{
					token = cancellationToken;
					}
				// Example: WriterLock with TimeSpanMax while another thread holds the lock; after
				// 45000 ms the token fires, the queued waiter is cancelled and removed, and Wait
				// either throws OperationCanceledException or returns null.
				return lockType == LockTypeEnum.Read ? locker.ReaderLock(token, throwOnFail) : locker.WriterLock(token, throwOnFail);
				}
			catch(Exception e)
				{
				// Any exception from the lock call, LockRecursionException included, becomes null
				// here when the caller asked not to throw.
				if(!throwOnFail)
					{
					return null;
					}
				else
					{
					const UInt32 MaxFilesForLogs = 10;
					// Only a cancellation caused by the timeout source at exactly TimeSpanMax
					// becomes a lock timeout; a custom timeout or a caller cancellation rethrows
					// the original exception.
					if(e is OperationCanceledException && ctsWithTimeout?.IsCancellationRequested == true && timeout == TimeSpanMax)
						{
						// Logging stops once the log folder holds ten or more files matching the
						// deadlock pattern; beyond that the timeout is thrown without a new log.
						if(ObvaTo.DirectoryHelper.GetFilesSafe(VspGlobal.GetPath(VspPathEnum.Logs, VspGlobal.GetDefaultPathStoreForLogs()), "*_Deadlock_*.log", System.IO.SearchOption.TopDirectoryOnly).Length < MaxFilesForLogs)
							{
							// Throwing and catching gives the exception a stack trace before it is
							// logged; the bare throw below then passes it on unchanged.
							try
								{
								throw new LockTimeOutException(locker);
								}
							catch(Exception ex)
								{
								if(ex is LockTimeOutException)
									{
									DateTime now = DateTime.Now;
									VspLog log = new VspLog(new VspLogConfiguration() { MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Debug }, $"_Deadlock_{now.Hour}_{now.Minute}_{now.Second}_{now.Millisecond}");
									log.Write(VspLogMessageType.Error, ex.Message, ex, true);
									log.Flush();
									log.Close();
									}
								throw;
								}
							}
						else
							{
							throw new LockTimeOutException(locker);
							}
						}
					else
						{
						throw;
						}
					}
				}
			finally
				{
				// When no caller token was given, cts and ctsWithTimeout are the same object, so
				// the second Dispose is skipped; with a linked source both are disposed.
				cts?.Dispose();
				if(cts != ctsWithTimeout)
					{
					ctsWithTimeout?.Dispose();
					}
				}
			}
		}
	}
