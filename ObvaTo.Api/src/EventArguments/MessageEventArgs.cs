/*
 * Wraps one Message in standard EventArgs form so event handlers can receive it.
 */
using ObvaTo.Api.Services.Models;
using System;

namespace ObvaTo.Api.EventArguments
{
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// The public setter lets handlers replace the message after construction.
        /// </summary>
        public Message Message { get; set; }

        public MessageEventArgs(Message result)
        {
            Message = result;
        }
    }
}
