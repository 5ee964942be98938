using System;
using System.Threading;

namespace ObvaTo
	{
	public sealed partial class LockObject<T>
		{
		/// <summary>
		/// Билет на чтение; ждет не дольше LockTicketHelper.TimeSpanMax, затем LockTimeOutException.
		/// </summary>
		public LockTicket<T> Read()
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Read, true, CancellationToken.None);
			}

		public LockTicket<T> Read(in CancellationToken cancellationToken)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Read, true, cancellationToken);
			}

		/// <summary>
		/// При throwOnMaxTimeout = false вместо LockTimeOutException возвращает null.
		/// </summary>
		public LockTicket<T> Read(in bool throwOnMaxTimeout)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Read, throwOnMaxTimeout, CancellationToken.None);
			}

		/// <summary>
		/// Билет на запись; ждет не дольше LockTicketHelper.TimeSpanMax, затем LockTimeOutException.
		/// </summary>
		public LockTicket<T> Write()
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Write, true, CancellationToken.None);
			}

		public LockTicket<T> Write(in CancellationToken cancellationToken)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Write, true, cancellationToken);
			}

		/// <summary>
		/// Возвращает null, если блокировка не получена за указанное время (по умолчанию - сразу).
		/// </summary>
		public LockTicket<T> TryRead(int millisecondsTimeout = 0, CancellationToken cancellationToken = default)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Read, TimeSpan.FromMilliseconds(millisecondsTimeout), false, cancellationToken);
			}

		public LockTicket<T> TryRead(TimeSpan timeout, CancellationToken cancellationToken = default)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Read, timeout, false, cancellationToken);
			}

		public LockTicket<T> TryWrite(int millisecondsTimeout = 0, CancellationToken cancellationToken = default)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Write, TimeSpan.FromMilliseconds(millisecondsTimeout), false, cancellationToken);
			}

		public LockTicket<T> TryWrite(TimeSpan timeout, CancellationToken cancellationToken = default)
			{
			return LockTicket<T>.Create(this, LockTypeEnum.Write, timeout, false, cancellationToken);
			}
		}
	}
