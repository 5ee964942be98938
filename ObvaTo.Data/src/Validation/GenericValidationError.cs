/*
 * Pairs an enum error code with a message; the one-argument constructor takes the message from
 * VspCommonHelper.GetDescription for that code.
 */
using System;

namespace ObvaTo.Data.Validation
{
	public class GenericValidationError<T> where T : Enum
	{
		public T Error { get; private set; }
		public string Message { get; private set; }

		public GenericValidationError(T error, string message)
		{
			this.Error = error;
			this.Message = message;
		}

		public GenericValidationError(T error)
			: this(error, VspCommonHelper.GetDescription(error))
		{
		}
	}
}
