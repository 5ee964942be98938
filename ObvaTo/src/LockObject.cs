/*
 * Pairs a value with its own recursive reader-writer lock; the accessors take a ticket and throw
 * SynchronizationLockException unless the ticket was issued for this same instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObvaTo
	{
	public sealed partial class LockObject<T>
		{
		internal readonly VspLockerSlim Locker;
		internal T Object;






		public LockObject(in String lockerName)
			{
			Locker = new VspLockerSlim(lockerName, LockRecursionPolicy.SupportsRecursion);
			}

		public LockObject(in String lockerName, in T obj)
			{
			Locker = new VspLockerSlim(lockerName, LockRecursionPolicy.SupportsRecursion);
			Object = obj;
			}



		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public T GetObject(in LockTicket<T> ticket)
			{
			// A reference check refuses a ticket issued for another LockObject; ticket.Object then
			// applies its own checks for a live grant and, on set, a write grant.
			if(this != ticket.LockObject)
				{
				throw new SynchronizationLockException();
				}
			return ticket.Object;
			}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetObject(in LockTicket<T> ticket, in T obj)
			{
			if(this != ticket.LockObject)
				{
				throw new SynchronizationLockException();
				}
			ticket.Object = obj;
			}
		}


	}
