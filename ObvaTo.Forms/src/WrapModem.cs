/*
 * Holds an editable copy of a DbModem's name, COM port, speeds and init string. SaveData writes
 * the copy back, or deletes the record when the wrapper is marked removed. CompareTo orders modems
 * by COM port, then by count of distinct speeds, then by sum of those speeds. SaveData expects
 * args[0] to be a DbSystemNode and args[1] a DbModemPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapModem : WrapObjectEx, IComparable
    {
        public int Id;

        public WrapModem(DbModem obj, WrapModemPool wrapModemPool) : base(obj)
        {
            if (Object != null)
            {
                Name = Object.Name;
                ComPort = Object.ComPortName;
                // Speeds are stored packed in one string; with no database object the list stays
                // empty from its initializer.
                ComSpeeds = SerialPortHelper.UnpackSpeedsFromString(Object.ComSpeeds);
                ModemInitString = Object.ModemInitString;
            }

            ModemPool = wrapModemPool;
        }

        #region Properties

        public new DbModem Object
        {
            get => (DbModem)base.Object;
            protected set => base.Object = value;
        }

        public WrapModemPool ModemPool { get; set; }

        public string Name { get; set; }

        public string ComPort { get; set; }

        public string ModemInitString { get; set; }

        public List<ComPortSpeedEnum> ComSpeeds { get; private set; } = new List<ComPortSpeedEnum>();

        #endregion

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(object obj)
        {
            // Null or any other runtime type always sorts as "this first" (-1).
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var other = (WrapModem)obj;

            var ret = string.Compare(ComPort, other.ComPort);
            if (ret == 0)
            {
                // Duplicate speeds are ignored. Example: [9600, 9600, 19200] against [9600]
                // compares 2 with 1, so this modem sorts after.
                ret = ComSpeeds.Distinct().Count().CompareTo(other.ComSpeeds.Distinct().Count());
                // The sum of enum integer values breaks ties; it is skipped when both lists are
                // empty.
                if (ret == 0 && ComSpeeds.Count > 0)
                {
                    ret = ComSpeeds.Distinct().Sum(c => (int)c).CompareTo(other.ComSpeeds.Distinct().Sum(c => (int)c));
                }
            }

            return ret;
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // Group connections pointing at this modem have ModemId cleared first, so none keep a
            // reference to the deleted record.
            if (IsRemoved && !saveAs)
            {
                if (Object != null)
                {
                    foreach (var it in session.Query<DbGroupConnection>().Where(it => it.ModemId == Object))
                    {
                        it.ModemId = null;
                        session.Save(it);
                    }
                }

                Delete();
                return;
            }

            // A removed modem is skipped entirely during save-as.
            if (IsRemoved)
            {
                return;
            }

            // Save-as always makes a new record and leaves the original untouched.
            if (saveAs || Object == null)
            {
                Object = new DbModem(session);
            }

            Object.SystemNodeId = (DbSystemNode)args[0];
            Object.ModemPoolId = (DbModemPool)args[1];
            Object.Name = Name;
            Object.ComPortName = ComPort;
            // An empty speed list is stored as null rather than as an empty packed string.
            Object.ComSpeeds = ComSpeeds.Count > 0 ? SerialPortHelper.PackSpeedsToString(ComSpeeds) : null;
            Object.ModemInitString = ModemInitString;

            // Only a session that is not a UnitOfWork gets an explicit Save; a UnitOfWork persists
            // its tracked objects when committed.
            if (!(session is UnitOfWork))
            {
                session.Save(Object);
            }
        }
    }
}
