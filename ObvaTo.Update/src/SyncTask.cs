/*
 * Holds the old and new database versions and a project path; all three start as null.
 */
using System;

namespace ObvaTo.Update
{
    public class SyncTask
    {
        public Version DBVersionOld { get; set; } = null;
        public Version DBVersionNew { get; set; } = null;
        public string ProjectPath { get; set; } = null;
    }
}
