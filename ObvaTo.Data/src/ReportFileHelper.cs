/*
 * Finds a stored report file through DevExpress XPO by ANDing one condition per key column: report
 * id, template name, archive granularity, period start and end, measure scheme, equipment, storage
 * type and file format. A column that does not apply to the request is matched with IS NULL
 * instead of being left out, so a report without a template or object only finds rows that also
 * lack them. The first matching DbReportFile is returned, or null.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class ReportFileHelper
    {

        /// <summary>
        /// reportParameters and its ReportObject must be non-null, because ArchiveType and
        /// ReportObject.Type are read without a null check; storage type and file format default to
        /// Database and Prnx.
        /// </summary>
        public static DbReportFile FindReportFileInDb(ReportParameters reportParameters, Session session, ReportTaskStoreTypeEnum reportTaskStore = ReportTaskStoreTypeEnum.Database, FileFormatEnum fileFormat = FileFormatEnum.Prnx)
        {
            ReportDataSourceEnum dataSource;
            switch (reportParameters.ArchiveType)
            {
                case ArchiveTypeEnum.Hour:
                    dataSource = ReportDataSourceEnum.Hour;

                    break;

                // Day and any value other than Hour or Month map to the Day source.
                case ArchiveTypeEnum.Day:
                default:

                    dataSource = ReportDataSourceEnum.Day;

                    break;

                case ArchiveTypeEnum.Month:
                    dataSource = ReportDataSourceEnum.Month;

                    break;
            }

            CriteriaOperator criteria = new BinaryOperator(
                 DbReportFile.Fields.ReportId, new ConstantValue(reportParameters.DbReportId), BinaryOperatorType.Equal);

            // A report with no table info only matches rows whose template name is NULL.
            if (reportParameters.ReportTableInfo != null)
                criteria = CriteriaOperator.And(criteria,
                                             new BinaryOperator(
                                                                DbReportFile.Fields.ReportTemplateName,
                                                                new ConstantValue(reportParameters.ReportTableInfo.Name),
                                                                BinaryOperatorType.Equal));
            else
                criteria = CriteriaOperator.And(criteria,
                                             new NullOperator(
                                                                DbReportFile.Fields.ReportTemplateName));

            // Enum columns are compared as their int values.
            criteria = CriteriaOperator.And(criteria,
                                         new BinaryOperator(
                                                            DbReportFile.Fields.DataSource,
                                                            new ConstantValue((int)dataSource),
                                                            BinaryOperatorType.Equal));

            // The period bounds are compared for exact equality, so the stored times must match to
            // the tick.
            criteria = CriteriaOperator.And(criteria,
                                         new BinaryOperator(DbReportFile.Fields.TimeStart,
                                                            new ConstantValue(reportParameters.PeriodTimeStart),
                                                            BinaryOperatorType.Equal));
            criteria = CriteriaOperator.And(criteria,
                                         new BinaryOperator(DbReportFile.Fields.TimeEnd,
                                                            new ConstantValue(reportParameters.PeriodTimeEnd),
                                                            BinaryOperatorType.Equal));
            // For a measure-scheme report, Object must be a DbMeasureScheme or the cast throws
            // InvalidCastException; for any other object type the scheme column must be NULL.
            if (reportParameters?.ReportObject.Type == ReportObjectTypeEnum.MeasureScheme)
                criteria = CriteriaOperator.And(criteria,
                                              new BinaryOperator(
                                                                 DbReportFile.Fields.MeasureSchemeId,
                                                                 new ConstantValue(
                                                                                   ((DbMeasureScheme)
                                                                                    reportParameters?.ReportObject
                                                                                       .Object)
                                                                                   .Id),
                                                                 BinaryOperatorType.Equal));
            else
                criteria = CriteriaOperator.And(criteria,
                                             new NullOperator(
                                                              DbReportFile.Fields.MeasureSchemeId));

            // Together with the step above, a measure-scheme report asks for scheme id = X and
            // equipment id IS NULL, and an equipment report asks for the reverse.
            if (reportParameters?.ReportObject.Type == ReportObjectTypeEnum.Equip)
                criteria = CriteriaOperator.And(criteria,
                                              new BinaryOperator(
                                                                 DbReportFile.Fields.EquipId,
                                                                 new ConstantValue(
                                                                                   ((DbEquip)reportParameters
                                                                                    ?.ReportObject
                                                                                       .Object)
                                                                                   .Id),
                                                                 BinaryOperatorType.Equal));
            else
                criteria = CriteriaOperator.And(criteria,
                                             new NullOperator(
                                                              DbReportFile.Fields.EquipId));

            criteria = CriteriaOperator.And(criteria,
                                         new BinaryOperator(
                                                            DbReportFile.Fields.StoreType,
                                                            new ConstantValue((int)reportTaskStore),
                                                            BinaryOperatorType.Equal));

            criteria = CriteriaOperator.And(criteria,
                                         new BinaryOperator(
                                                            DbReportFile.Fields.FileFormat,
                                                            new ConstantValue((int)fileFormat),
                                                            BinaryOperatorType.Equal));

            // Passes no sorting and no top limit, excludes deleted objects, and forces a reload
            // from the database; with several matches, FirstOrDefault takes whichever row the
            // database returns first.
            return session.GetObjects(VspDataHelper.XpoClasses.DbReportFile, criteria, null, 0, false, true).Cast<DbReportFile>().FirstOrDefault();
        }
    }
}
