/*
 * Event data holding one flag for an opened-or-closed state change, fixed by the constructor.
 */
using System;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class OpenStateChaneEventArgs : EventArgs
    {
        public bool IsOpened { get; private set; }

        public OpenStateChaneEventArgs(bool isOpened)
        {
	        IsOpened = isOpened;
        }
    }
}
