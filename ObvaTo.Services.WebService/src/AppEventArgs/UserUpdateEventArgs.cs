/*
 * Event data carrying one database user record, which can be set only through the constructor.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class UserUpdateEventArgs : EventArgs
    {
        public DbUser User { get; private set; }

        public UserUpdateEventArgs(DbUser user)
        {
	        User = user;
        }
    }
}
