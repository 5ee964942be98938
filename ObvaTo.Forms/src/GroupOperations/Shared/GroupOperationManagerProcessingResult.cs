/*
 * Status of a group operation run, built through four factory methods that each set exactly one of
 * IsOk, IsWarning, IsError or IsCancelled. Warning and Error also carry a message, and Error
 * optionally the exception. All properties stay publicly settable, so the one-flag rule holds only
 * for factory-built instances.
 */
using System;

namespace ObvaTo.Forms.GroupOperations.Shared
{
	public class GroupOperationManagerProcessingResult
	{
		public bool IsError { get; set; }

		public bool IsOk { get; set; }

		public bool IsWarning { get; set; }

		public bool IsCancelled { get; set; }

		public Exception Exception { get; set; }

		public string Message { get; set; }

		public static GroupOperationManagerProcessingResult Ok()
		{
			return new GroupOperationManagerProcessingResult() { IsOk = true };
		}

		public static GroupOperationManagerProcessingResult Warning(string message)
		{
			return new GroupOperationManagerProcessingResult() { IsWarning = true, Message = message };
		}

		public static GroupOperationManagerProcessingResult Error(string message, Exception ex = null)
		{
			return new GroupOperationManagerProcessingResult() { IsError = true, Message = message, Exception = ex };
		}

		public static GroupOperationManagerProcessingResult Cancel()
		{
			return new GroupOperationManagerProcessingResult() { IsCancelled = true };
		}
	}
}
