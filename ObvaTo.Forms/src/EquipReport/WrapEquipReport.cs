/*
 * Wraps one stored equipment-report link as editable properties for the forms layer. The
 * constructor copies fields from the database object, and SaveData or CreateNewObject writes them
 * back to a session. CompareTo orders wrappers by creation sequence, and Clone produces a detached
 * copy with no database object behind it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.EquipReport
{
    public class WrapEquipReport : WrapObjectEx, IComparable
    {
        public new DbEquipReport Object
        {
            get => (DbEquipReport)base.Object;
            protected set => base.Object = value;
        }

        /// <summary>
        /// Shared counter across all instances; each new wrapper takes the next value, so the first
        /// wrapper built gets 1, the second 2, and so on.
        /// </summary>
        private static long _id;

        private readonly long id = ++_id;

        public EquipTypeInfo EquipTypeInfo { get; set; }
        public int ReportId { get; set; }

        public ReportTableInfo ReportTableInfo { get; set; }

        public ReportDataSourceEnum DataSource { get; set; }

        public bool IsWorkInSummer { get; set; }

        public bool IsWorkInWinter { get; set; }

        public bool? Landscape { get; set; }

        public WrapEquipReport(DbEquipReport obj)
            : base(obj)
        {
            if (Object != null)
            {
                // The equipment type is resolved from the owning equipment's type code, so a
                // loaded object must have EquipId and its type set.
                EquipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Object.EquipId.EquipTypeId.Code);
                ReportId = Object.ReportId.Id;
                // ReportTableInfo stays null when the template name is blank or when no table
                // listed for this equipment type with the Array source has that exact name.
                ReportTableInfo = !Object.ReportTemplateName.IsNullOrWhiteSpace()
                    ? ReportHelper.FindReportTables(EquipTypeInfo.Code, ReportDataSourceEnum.Array)
                        .FirstOrDefault(c => c.Name == Object.ReportTemplateName)
                    : null;
                DataSource = (ReportDataSourceEnum)Object.DataSource;
                IsWorkInSummer = Object.IsWorkInSummer;
                IsWorkInWinter = Object.IsWorkInWinter;
                Landscape = Object.Landscape;
            }
        }

        /// <summary>
        /// args[0] must be the owning DbEquip. A removed wrapper saved as a copy writes nothing at
        /// all.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs) // При созданиии копии объект удалять не нужно.
                {
                    Delete();
                    return;
                }
            }
            else
            {
                // Saving as a copy, or saving a wrapper that never had a database object, creates
                // a fresh row instead of overwriting the loaded one.
                if (saveAs || Object == null)
                {
                    Object = new DbEquipReport(session);
                }

                Object.EquipId = (DbEquip)args[0];
                // Passing true makes XPO read the report from the data store rather than only from
                // the session cache.
                Object.ReportId = session.GetObjectByKey<DbReport>(ReportId, true);
                Object.ReportTemplateName = ReportTableInfo?.Name;
                Object.DataSource = (int)DataSource;
                Object.IsWorkInSummer = IsWorkInSummer;
                Object.IsWorkInWinter = IsWorkInWinter;
                Object.Landscape = Landscape;
                // A UnitOfWork persists tracked changes on commit, so an explicit Save is needed
                // only for a plain Session.
                if (!(session is UnitOfWork))
                {
                    session.Save(Object);
                }
            }
        }

        /// <summary>
        /// Builds a new row for dbEquip without touching this wrapper's Object. It returns null
        /// when the wrapper is removed or its report is not found.
        /// </summary>
        public DbEquipReport CreateNewObject(Session session, DbEquip dbEquip, Dictionary<int, DbReport> reportCache)
        {
            if (IsRemoved)
            {
                return null;
            }

            // Lookups are shared through reportCache across calls, and a null result is cached
            // too, so a missing report id is queried only once.
            if (!reportCache.TryGetValue(ReportId, out var report))
            {
                report = session.GetObjectByKey<DbReport>(ReportId, true);
                reportCache[ReportId] = report;
            }

            if (report == null)
            {
                return null;
            }

            return new DbEquipReport(session)
            {
                EquipId = dbEquip,
                ReportId = report,
                ReportTemplateName = ReportTableInfo?.Name,
                DataSource = (int)DataSource,
                IsWorkInSummer = IsWorkInSummer,
                IsWorkInWinter = IsWorkInWinter,
                Landscape = Landscape,
            };
        }


        /// <summary>
        /// Sorting by id keeps wrappers in the order they were created. Ids 3 and 7 compare as -1.
        /// Any other object type also yields -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is WrapEquipReport item))
            {
                return -1;
            }

            return id.CompareTo(item.id);
        }

        public WrapEquipReport Clone()
        {
            // Passing null skips the copy in the constructor, and the clone gets a new id, so a
            // later SaveData creates a new row.
            return new WrapEquipReport(null)
            {
                ReportId = ReportId,
                EquipTypeInfo = EquipTypeInfo,
                DataSource = DataSource,
                ReportTableInfo = ReportTableInfo,
                IsWorkInSummer = IsWorkInSummer,
                IsWorkInWinter = IsWorkInWinter,
                Landscape = Landscape,
            };
        }
    }
}
