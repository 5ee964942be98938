/*
 * Collects validation errors for an enum error type; the result is valid exactly when the Errors
 * list, created empty in the constructor, has no entries.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace ObvaTo.Data.Validation
{
	public class GenericValidationResult<T> where T : Enum
	{
		public bool IsValid
		{
			get
			{
				return Errors.Any() == false;
			}
		}
		public List<GenericValidationError<T>> Errors { get; private set; }

		public GenericValidationResult()
		{
			Errors = new List<GenericValidationError<T>>();
		}
	}
}
