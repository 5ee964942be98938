/*
 * Queues work on the shared thread pool and swallows every exception the callback throws.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace System.Threading
	{
	public static class VspThreadPool
		{
		public static bool QueueUserWorkItem(WaitCallback callBack)
			{
			bool success = ThreadPool.QueueUserWorkItem((state) =>
				{
				try
					{
					callBack(state);
					}
				catch
					{
					}
				});
			return success;
			}
		}
	}
