/*
 * Exception type for service errors, and ServiceHelper.IsCritical treats every instance of it as
 * critical.
 */
using System;

namespace ObvaTo.Services
{
    public class VspServiceException: Exception
    {
        public VspServiceException(string message) : base(message) {
        }
    }
}
