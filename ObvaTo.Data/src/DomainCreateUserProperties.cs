/*
 * Holds an enabled flag, a domains string and a user-access mode, with no logic of its own.
 */
using System;

namespace ObvaTo.Data
{
    public class DomainCreateUserProperties
    {
        public Boolean Enabled { get; set; }
        public String Domains { get; set; }
        public CreateUserAccessEnum UserAccess { get; set; }
    }
}
