/*
 * Wraps a stored measurement-scheme report so its settings can be edited in memory and written
 * back. The constructor copies fields from the record and derives the scheme info, equipment type
 * and chosen report table from it. SaveData writes the edited values to the same record or a new
 * one, or deletes it. CreateNewObject builds a fresh record for another scheme, and Clone copies
 * the edited values into a wrapper with no record. Instances sort by creation order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.MeasureSchemeReport
{
    /// <summary>
    /// Оболочка отчета схемы измерений
    /// </summary>
    public class WrapMeasureSchemeReport : WrapObjectEx, IComparable
    {
        /// <summary>
        /// Мнемосхема
        /// </summary>
        public SchemeInfo SchemeInfo;
        /// <summary>
        /// Код типа комплекса
        /// </summary>
        public EquipTypeInfo EquipTypeInfo;

        /// <summary>
        /// База данных
        /// </summary>
        public new DbMeasureSchemeReport Object
        {
            get { return (DbMeasureSchemeReport)base.Object; }
            protected set { base.Object = value; }
        }
        /// <summary>
        /// Шаблон отчета
        /// </summary>
        public int ReportId { get; set; }
        /// <summary>
        /// Выбранная таблица
        /// </summary>
        public ReportTableInfo ReportTableInfo { get; set; }
        /// <summary>
        /// Где получать данные
        /// </summary>
        public ReportDataSourceEnum DataSource { get; set; }
        /// <summary>
        /// Отчет для работы летом
        /// </summary>
        public bool IsWorkInSummer { get; set; }
        /// <summary>
        /// Отчет для работы зимой
        /// </summary>
        public bool IsWorkInWinter { get; set; }
        /// <summary>
        /// Альбомная ориентация
        /// </summary>
        public bool? Landscape { get; set; }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="obj"></param>
        public WrapMeasureSchemeReport(DbMeasureSchemeReport obj) : base(obj)
        {
            // A null record, as Clone passes, leaves every property at its default for the caller
            // to fill.
            if (Object != null)
            {
                // Шаблон отчета
                ReportId = Object.ReportId.Id;
                // Источник данных
                this.DataSource = (ReportDataSourceEnum)Object.DataSource;

                // Мнемосхема
                this.SchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(Object.MeasureSchemeId.SchemeId));

                // Тип комплекса
                if (Object.MeasureSchemeId.NodeEquipId != null)
                {
                    // Only schemes with a node equipment get a type; otherwise EquipTypeInfo stays
                    // null and the table lookup below passes a null code.
                    this.EquipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Object.MeasureSchemeId.NodeEquipId.EquipId.EquipTypeId.Code);
                }

                // Шаблон отчета
                if (!StringHelper.IsNullOrWhiteSpace(Object.ReportTemplateName))
                {
                    // Relies on SchemeInfo, DataSource and EquipTypeInfo being set above; if no
                    // table carries the stored name, ReportTableInfo stays null.
                    this.ReportTableInfo = ReportHelper.FindReportTables(SchemeInfo, DataSource, EquipTypeInfo?.Code).FirstOrDefault(c => c.Name == Object.ReportTemplateName);
                }
                // Отчет для работы летом
                this.IsWorkInSummer = Object.IsWorkInSummer;
                // Отчет для работы зимой
                this.IsWorkInWinter = Object.IsWorkInWinter;
                // Альбомная ориентация
                this.Landscape = Object.Landscape;
            }
        }

        /// <summary>
        /// Сохранение данных в БД
        /// </summary>
        /// <param name="session"></param>
        /// <param name="saveAs">Сохранить как новый</param>
        public override void SaveData(DevExpress.Xpo.Session session, bool saveAs, params object[] args)
        {
            // A removed wrapper deletes its record only on a plain save; under saveAs nothing is
            // written or deleted.
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
            }
            else
            {
                // saveAs always creates a new record in the given session and leaves the loaded
                // one unchanged; a wrapper without a record also gets a new one.
                if (saveAs || Object == null)
                {
                    this.Object = new DbMeasureSchemeReport(session);
                }

                // args[0] must be the owning DbMeasureScheme; empty args throws
                // IndexOutOfRangeException, another type InvalidCastException.
                Object.MeasureSchemeId = (DbMeasureScheme)args[0];
                // The report is fetched by key in this session rather than taken from the loaded
                // record.
                Object.ReportId = session.GetObjectByKey<DbReport>(ReportId);
                Object.ReportTemplateName = ReportTableInfo?.Name;
                Object.DataSource = (int)this.DataSource;
                Object.IsWorkInSummer = IsWorkInSummer;
                Object.IsWorkInWinter = IsWorkInWinter;
                Object.Landscape = Landscape;

                // A UnitOfWork is left to commit the changes itself; any other session saves the
                // record at once.
                if (!(session is DevExpress.Xpo.UnitOfWork))
                {
                    session.Save(Object);
                }
            }
        }

        /// <summary>
        /// Создать образец
        /// </summary>
        /// <param name="session"></param>
        /// <param name="dbMeasureScheme"></param>
        /// <param name="reportCache"></param>
        /// <returns></returns>
        public DbMeasureSchemeReport CreateNewObject(DevExpress.Xpo.Session session, DbMeasureScheme dbMeasureScheme, Dictionary<int, DbReport> reportCache)
        {
            if (IsRemoved)
            {
                return null;
            }

            // The cache shares report lookups across calls, including null results for missing
            // ids, so a missing report returns null again without another query.
            if (!reportCache.TryGetValue(ReportId, out DbReport report))
            {
                report = session.GetObjectByKey<DbReport>(ReportId);
                reportCache[ReportId] = report;
            }
            if (report == null)
            {
                return null;
            }

            // The new record is created in the session but not saved here.
            return new DbMeasureSchemeReport(session)
            {
                MeasureSchemeId = dbMeasureScheme,
                ReportId = report,
                ReportTemplateName = ReportTableInfo?.Name,
                DataSource = (int)this.DataSource,
                IsWorkInSummer = this.IsWorkInSummer,
                IsWorkInWinter = this.IsWorkInWinter,
                Landscape = this.Landscape,
            };
        }

        /// <summary>
        /// Each instance takes the next value of a static counter at construction: the first
        /// wrapper gets 1, the next 2, so CompareTo orders wrappers by creation.
        /// </summary>
        private readonly long id = ++_id;
        private static long _id = 0;
        public int CompareTo(object obj)
        {
            if (obj is WrapMeasureSchemeReport it)
                return id.CompareTo(it.id);
            // Any object that is not a wrapper, null included, makes this instance sort first.
            return -1;
        }

        /// <summary>
        /// Скопировать
        /// </summary>
        /// <returns></returns>
        public WrapMeasureSchemeReport Clone()
        {
            // The clone has no record, so saving it creates a new one; it still takes a new id
            // from the counter.
            return new WrapMeasureSchemeReport(null)
            {
                ReportId = this.ReportId,
                EquipTypeInfo = this.EquipTypeInfo,
                SchemeInfo = this.SchemeInfo,
                DataSource = this.DataSource,
                ReportTableInfo = this.ReportTableInfo,
                IsWorkInSummer = this.IsWorkInSummer,
                IsWorkInWinter = this.IsWorkInWinter,
                Landscape = this.Landscape,
            };
        }
    }
}
