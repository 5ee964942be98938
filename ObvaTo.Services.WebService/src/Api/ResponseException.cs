using System;
using ObvaTo.Api.Enums;

namespace ObvaTo.Api.Services.Models
{
    /// <summary>
    /// Error returned to the web client: ResponseErrorFilter answers it with Status and the message.
    /// </summary>
    public class ResponseException : Exception
    {
        public ErrorType Type { get; set; }

        /// <summary>
        /// HTTP status of the answer; 550 is the web service's error status (GallezaWebContants.Error).
        /// </summary>
        public int Status { get; set; } = 550;

        public ResponseException(string message) : base(message)
        {
        }
    }
}
