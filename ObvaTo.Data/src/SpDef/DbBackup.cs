/*
 * Maps one row of the Backup table, recording when a backup was made, the file it was written to
 * and its database version string.
 */
using DevExpress.Xpo;
using System;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("Backup")]
    [Custom("NotNull", "Time,FileName,DbVersion")]
    public class DbBackup : XPLiteObject
    {
        public DbBackup(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        /// <summary>
        /// Key(true) has the value generated on first save instead of being assigned in code.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DateTime fTime;
        public DateTime Time
        {
            get { return fTime; }
            set { SetPropertyValue(nameof(Time), ref fTime, value); }
        }

        string fFileName;
        /// <summary>
        /// Unlimited size maps the file name to an unbounded text column, unlike DbVersion, which
        /// is capped at 50 characters.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string FileName
        {
            get { return fFileName; }
            set { SetPropertyValue(nameof(FileName), ref fFileName, value); }
        }

        string fDbVersion;
        [Size(50)]
        public string DbVersion
        {
            get { return fDbVersion; }
            set { SetPropertyValue(nameof(DbVersion), ref fDbVersion, value); }
        }
    }
}
