/*
 * Builds the ADO.NET data set that feeds reports. Init reads the Alritro flag from the common
 * properties in the session and then calls the virtual OnInit. OnInit creates the shared tables,
 * links each of them by an Id column to the single-row Report table and to Archive, and adds the
 * fixed rows and columns. ReportDataSetBalance overrides OnInit, calls the base version first and
 * adds its own tables in the same way. Static ReportDataMember fields hold the names of the tables
 * and relations. As a DevExpress display name provider it gives no name for key columns and lets
 * subclasses supply their own names.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ObvaTo.Data.SpDef;

using Resources = ObvaTo.Data.Properties.Resources;

namespace ObvaTo.Data
{
    public class ReportDataSet : DataSet, DevExpress.Data.IDisplayNameProvider
    {
        /// <summary>
        /// Key column that every relation made by AddRelationId joins on. GetFieldDisplayName also
        /// gives no name for it.
        /// </summary>
        public const string IdFieldName = "Id";

        /// <summary>
        /// Makes Dispose run Reset only once.
        /// </summary>
        private bool disposed = false;

        #region Помечено атрибутом [Browsable(false)]

        [Browsable(false)]
        public bool AllowCalcAlritro { get; private set; }

        [Browsable(false)]
        public DataTable Report { get; private set; }

        [Browsable(false)]
        public DataTable Common { get; private set; }

        [Browsable(false)]
        public DataTable Archive { get; private set; }

        [Browsable(false)]
        public DataTable Settings { get; private set; }

        [Browsable(false)]
        public DataTable CustomProperty { get; private set; }

        [Browsable(false)]
        public DataTable UnitGroup { get; private set; }

        /// <summary>
        /// Starts as ArchiveTimeSpan.Empty and is set back to it by Reset.
        /// </summary>
        [Browsable(false)]
        public ArchiveTimeSpan ArchiveSpan { get; set; } = ArchiveTimeSpan.Empty;

        #endregion Помечено атрибутом [Browsable(false)]

        #region Объявления

        /// <summary>
        /// Names of the top-level tables. Members built with a parent member as second argument
        /// name relations instead, for example ReportCommonMember for the Report-to-Common
        /// relation.
        /// </summary>
        public static readonly ReportDataMember ReportMember = new ReportDataMember("Report");
        public static readonly ReportDataMember CommonMember = new ReportDataMember("CommonTable");
        public static readonly ReportDataMember ArchiveMember = new ReportDataMember("ArchiveTable");
        public static readonly ReportDataMember CustomPropertyMember = new ReportDataMember("CustomPropertyTable");
        public static readonly ReportDataMember SettingsMember = new ReportDataMember("SettingsTable");
        public static readonly ReportDataMember UnitGroupMember = new ReportDataMember("UnitGroupTable");


        public static readonly ReportDataMember ReportCommonMember = new ReportDataMember("Common", ReportMember);
        public static readonly ReportDataMember ReportArchiveMember = new ReportDataMember("Archive", ReportMember);
        public static readonly ReportDataMember ReportCustomPropertyMember = new ReportDataMember("CustomProperty", ReportMember);
        public static readonly ReportDataMember ReportSettingsMember = new ReportDataMember("Settings", ReportMember);
        public static readonly ReportDataMember ReportUnitGroupMember = new ReportDataMember("UnitGroup", ReportMember);


        /// <summary>
        /// Relations from Archive to the same child tables, so these tables are reachable under
        /// both Report and Archive.
        /// </summary>
        public static readonly ReportDataMember CustomPropertyOfArchiveMember = new ReportDataMember("CustomPropertyOfArchive", ReportArchiveMember);
        public static readonly ReportDataMember SettingsOfArchiveMember = new ReportDataMember("SettingsOfArchive", ReportArchiveMember);
        public static readonly ReportDataMember UnitGroupOfArchiveMember = new ReportDataMember("UnitGroupOfArchive", ReportArchiveMember);

        #endregion Объявления

        /// <summary>
        /// Names the data set "Data", which GetDataSourceDisplayName returns. No tables exist until
        /// Init is called.
        /// </summary>
        public ReportDataSet() : base("Data") { }

        #region Public Methods

        /// <summary>
        /// Call once per instance. OnInit adds tables under fixed names, so a second call would
        /// fail on a duplicate table name.
        /// </summary>
        public void Init(Session session, IReportInfo reportInfo)
        {
            // Read before OnInit so that table creation in overrides can depend on the flag.
            AllowCalcAlritro = CommonProperties.FromDb(session).AllowCalcAlritro;

            OnInit(session, reportInfo);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Order matters: tables first, then relations, which add the Id columns, then rows. Rows
        /// added after that already carry the Id column with its default of 0.
        /// </summary>
        protected virtual void OnInit(Session session, IReportInfo reportInfo)
        {
            #region Создание таблиц

            Tables.Add(Report = new DataTable(ReportMember.Name));
            Tables.Add(Common = new DataTable(CommonMember.Name));
            Tables.Add(Archive = new DataTable(ArchiveMember.Name));
            Tables.Add(CustomProperty = new DataTable(CustomPropertyMember.Name));
            Tables.Add(Settings = new DataTable(SettingsMember.Name));
            Tables.Add(UnitGroup = new DataTable(UnitGroupMember.Name));

            #endregion Создание таблиц

            #region Связи

            // Each call adds an int Id column with default 0 to both tables if it is missing.
            // Report gets one row with Id 0, so any child row whose Id is left unset links to that
            // row.
            AddRelationId(ReportCommonMember.Name, Common, Report);
            AddRelationId(ReportArchiveMember.Name, Archive, Report);
            AddRelationId(ReportCustomPropertyMember.Name, CustomProperty, Report);
            AddRelationId(ReportSettingsMember.Name, Settings, Report);
            AddRelationId(ReportUnitGroupMember.Name, UnitGroup, Report);

            // Archive gets the same Id column, which makes these tables children of both Report
            // and Archive.
            AddRelationId(CustomPropertyOfArchiveMember.Name, CustomProperty, Archive);
            AddRelationId(SettingsOfArchiveMember.Name, Settings, Archive);
            AddRelationId(UnitGroupOfArchiveMember.Name, UnitGroup, Archive);

            #endregion Связи

            #region Добавление строк

            // The single Report row is the root of every relation. Its Id is 0 from the column
            // default.
            Report.Rows.Add(Report.NewRow());

            Common.Columns.Add("CopyrightImage", typeof(byte[]));
            Common.Columns.Add("CopyrightText", typeof(string));
            // One row holds the logo as PNG bytes and the caption text. Its Id defaults to 0,
            // matching the Report row.
            var row = Common.NewRow();
            using (var ms = new MemoryStream()) {
                Resources.GallezaLogo_48x48.Save(ms, ImageFormat.Png);
                row["CopyrightImage"] = ms.ToArray();
            }
            row["CopyrightText"] = $"Подготовлен программным комплексом «Энергоучёт». www.energy-report.example";
            Common.Rows.Add(row);

            //Заполнение единиц измерения тепла, массы, объема
            foreach (var item in VspCommonHelper.GetEnumValues<MeasureUnitGroupTypeEnum>().Where(c => c != MeasureUnitGroupTypeEnum.None).ToArray()) {
                // Each group value except None adds two columns: a value X gives an int column XId
                // and a string column X. No UnitGroup row is added here.
                UnitGroup.Columns.Add($"{item}{IdFieldName}", typeof(int));
                UnitGroup.Columns.Add(item.ToString(), typeof(string));
            }

            #endregion Добавление строк

            #region Вычисляемые поля в таблице "Настройки"

            // Columns for the report period. No values are set here.
            VspDataHelper.AddColumn(Settings, "Report_TimeStart", typeof(DateTime), true);
            VspDataHelper.AddColumn(Settings, "Report_TimeEnd", typeof(DateTime), true);
            VspDataHelper.AddColumn(Settings, "Report_TimeRangeText", typeof(string), true);

            #endregion Вычисляемые поля в таблице "Настройки"
        }

        #region Методы и свойства

        /// <summary>
        /// Returns the relation already registered under this name, so repeated calls add nothing.
        /// Otherwise it joins parent Id to child Id without constraints, so duplicate Ids and child
        /// rows with no matching parent are allowed. The child table comes first in the argument
        /// list and the parent second.
        /// </summary>
        public DataRelation AddRelationId(string name, DataTable child, DataTable parent) => Relations[name] ?? Relations.Add(name, GetColumnId(parent), GetColumnId(child), false);
        /// <summary>
        /// Finds the Id column, or adds it as int with DefaultValue 0 so that new rows join the
        /// Report row by default.
        /// </summary>
        private static DataColumn GetColumnId(DataTable table)
        {
            var column = table.Columns[IdFieldName];
            if (column == null) {
                column = VspDataHelper.AddColumn(table, IdFieldName, typeof(int), false);
                column.DefaultValue = 0;
            }
            return column;
        }

        /// <summary>
        /// Unlike AddRelationId, this does not look up the name first, so the name must not already
        /// be in Relations.
        /// </summary>
        public DataRelation AddRelationTimeStamp(string name, DataTable child, DataTable parent) => Relations.Add(name, GetColumnTimeStamp(parent), GetColumnTimeStamp(child), false);
        /// <summary>
        /// Finds or adds an int TimeStamp column. GetFieldDisplayName gives no name for it, as with
        /// Id.
        /// </summary>
        public DataColumn GetColumnTimeStamp(DataTable table)
        {
            var column = table.Columns["TimeStamp"];
            if (column == null) {
                column = VspDataHelper.AddColumn(table, "TimeStamp", typeof(int), true);
            }
            return column;
        }

        public DataRelation AddRelationIndex(string name, DataTable child, DataTable parent) => Relations.Add(name, GetColumnIndex(parent), GetColumnIndex(child), false);
        /// <summary>
        /// Finds or adds an int Index column, another key that GetFieldDisplayName gives no name
        /// for.
        /// </summary>
        public DataColumn GetColumnIndex(DataTable table)
        {
            var column = table.Columns["Index"];
            if (column == null) {
                column = VspDataHelper.AddColumn(table, "Index", typeof(int), true);
            }
            return column;
        }

        /// <summary>
        /// Returns the table with this name, adding an empty one if none exists.
        /// </summary>
        public DataTable GetTable(string name) => Tables[name] ?? Tables.Add(name);

        #endregion Методы и свойства

        /// <summary>
        /// base.Reset removes all tables and relations. ArchiveSpan is also set back to Empty.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ArchiveSpan = ArchiveTimeSpan.Empty;
        }

        #endregion Protected Methods

        #region Dispose

        /// <summary>
        /// Resets only on explicit disposal and only the first time, while the base Dispose runs on
        /// every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (!disposed) {
                    disposed = true;

                    Reset();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region IDisplayNameProvider

        public string GetDataSourceDisplayName() => DataSetName;
        public string GetFieldDisplayName(string[] fieldAccessors)
        {
            //Если первый раз или поля нет, или не начинается на отчет
            if (fieldAccessors == null || fieldAccessors.Length == 0 || fieldAccessors[0] != ReportMember.Name) {
                return null;
            }

            // Join keys get null, for example ["Report","Common","Id"].
            if (fieldAccessors[fieldAccessors.Length - 1] == IdFieldName
                || fieldAccessors[fieldAccessors.Length - 1] == "TimeStamp"
                || fieldAccessors[fieldAccessors.Length - 1] == "Index"
                ) {
                return null;
            }

            //Проверка своих полей
            if (OnGetFieldDisplayName(fieldAccessors, out string result)) {
                // When the subclass hook returns true, its name wins over the default.
                return result;
            }

            return fieldAccessors[fieldAccessors.Length - 1];
        }
        /// <summary>
        /// Override to supply custom names. The base returns false, which leaves the raw field
        /// name.
        /// </summary>
        protected virtual bool OnGetFieldDisplayName(string[] fieldAccessors, out string result)
        {
            result = null;
            return false;
        }

        #endregion IDisplayNameProvider
    }

    /// <summary>
    /// Balance report data set: adds sum and calculated subgroup tables, plus contract and leak
    /// tables when calculation by the Alritro method is allowed.
    /// </summary>
    public class ReportDataSetBalance : ReportDataSetSummaryBase
    {
        #region Помечено атрибутом [Browsable(false)]

        /// <summary>
        /// IsSumDataTable returns true for this table and SubGroupSum2, and for no others.
        /// </summary>
        [Browsable(false)]
        public DataTable SubGroupSum1 { get; private set; }

        [Browsable(false)]
        public DataTable SubGroupSum2 { get; private set; }

        [Browsable(false)]
        public DataTable SubGroupSumCalc1 { get; private set; }

        [Browsable(false)]
        public DataTable SubGroupSumCalc2 { get; private set; }

        /// <summary>
        /// Null unless AllowCalcAlritro was true during Init. The same holds for
        /// SubGroupSumCalcAlritro2, ContractValues and LeakValues.
        /// </summary>
        [Browsable(false)]
        public DataTable SubGroupSumCalcAlritro1 { get; private set; }

        [Browsable(false)]
        public DataTable SubGroupSumCalcAlritro2 { get; private set; }


        [Browsable(false)]
        public DataTable ContractValues { get; private set; }
        [Browsable(false)]
        public DataTable LeakValues { get; private set; }

        #endregion Помечено атрибутом [Browsable(false)]

        #region Объявления

        /// <summary>
        /// Names of the balance tables. The members below use ReportMember or ReportArchiveMember
        /// as their second argument and name the relations to these tables.
        /// </summary>
        public static readonly ReportDataMember SubGroupSum1Member = new ReportDataMember("SubGroupSum1Table");
        public static readonly ReportDataMember SubGroupSum2Member = new ReportDataMember("SubGroupSum2Table");
        public static readonly ReportDataMember SubGroupSumCalc1Member = new ReportDataMember("SubGroupSumCalc1Table");
        public static readonly ReportDataMember SubGroupSumCalc2Member = new ReportDataMember("SubGroupSumCalc2Table");
        public static readonly ReportDataMember SubGroupSumCalcAlritro1Member = new ReportDataMember("SubGroupSumCalcAlritro1Table");
        public static readonly ReportDataMember SubGroupSumCalcAlritro2Member = new ReportDataMember("SubGroupSumCalcAlritro2Table");
        public static readonly ReportDataMember ContractValuesMember = new ReportDataMember("ContractValuesTable");
        public static readonly ReportDataMember LeakValuesMember = new ReportDataMember("LeakValuesTable");


        public static readonly ReportDataMember ReportSubGroupSum1Member = new ReportDataMember("SubGroupSum1", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportSubGroupSum2Member = new ReportDataMember("SubGroupSum2", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportSubGroupSumCalc1Member = new ReportDataMember("SubGroupSumCalc1", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportSubGroupSumCalc2Member = new ReportDataMember("SubGroupSumCalc2", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportSubGroupSumCalcAlritro1Member = new ReportDataMember("SubGroupSumCalcAlritro1", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportSubGroupSumCalcAlritro2Member = new ReportDataMember("SubGroupSumCalcAlritro2", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportContractValuesMember = new ReportDataMember("ContractValues", ReportDataSet.ReportMember);
        public static readonly ReportDataMember ReportLeakValuesMember = new ReportDataMember("LeakValues", ReportDataSet.ReportMember);



        public static readonly ReportDataMember SubGroupSum1OfArchive = new ReportDataMember("SubGroupSum1OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember SubGroupSum2OfArchive = new ReportDataMember("SubGroupSum2OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember SubGroupSumCalc1OfArchive = new ReportDataMember("SubGroupSumCalc1OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember SubGroupSumCalc2OfArchive = new ReportDataMember("SubGroupSumCalc2OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember SubGroupSumCalcAlritro1OfArchive = new ReportDataMember("SubGroupSumCalcAlritro1OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember SubGroupSumCalcAlritro2OfArchive = new ReportDataMember("SubGroupSumCalcAlritro2OfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember ContractValuesOfArchive = new ReportDataMember("ContractValuesOfArchive", ReportDataSet.ReportArchiveMember);
        public static readonly ReportDataMember LeakValuesOfArchive = new ReportDataMember("LeakValuesOfArchive", ReportDataSet.ReportArchiveMember);

        #endregion Объявления

        #region Protected Methods

        /// <summary>
        /// Calls the base first so that Report, Archive and the shared tables exist before
        /// relations to them are added. Every field generation uses ReportItems[0], so reportInfo
        /// must hold at least one report item.
        /// </summary>
        protected override void OnInit(Session session , IReportInfo reportInfo)
        {
            base.OnInit(session, reportInfo);

            #region Создание таблиц

            Tables.Add(SubGroupSum1 = new DataTable(SubGroupSum1Member.Name));
            Tables.Add(SubGroupSum2 = new DataTable(SubGroupSum2Member.Name));
            Tables.Add(SubGroupSumCalc1 = new DataTable(SubGroupSumCalc1Member.Name));
            Tables.Add(SubGroupSumCalc2 = new DataTable(SubGroupSumCalc2Member.Name));

            #endregion Создание таблиц

            #region Связи

            // Each table joins Report and Archive by Id, in the same way as the base tables.
            AddRelationId(ReportSubGroupSum1Member.Name, SubGroupSum1, Report);
            AddRelationId(ReportSubGroupSum2Member.Name, SubGroupSum2, Report);
            AddRelationId(ReportSubGroupSumCalc1Member.Name, SubGroupSumCalc1, Report);
            AddRelationId(ReportSubGroupSumCalc2Member.Name, SubGroupSumCalc2, Report);

            AddRelationId(SubGroupSum1OfArchive.Name, SubGroupSum1, Archive);
            AddRelationId(SubGroupSum2OfArchive.Name, SubGroupSum2, Archive);
            AddRelationId(SubGroupSumCalc1OfArchive.Name, SubGroupSumCalc1, Archive);
            AddRelationId(SubGroupSumCalc2OfArchive.Name, SubGroupSumCalc2, Archive);

            #endregion Связи

            #region Генерация полей

            // Both sum tables get identical data fields from the first item's system type and
            // channels. The two calculated tables likewise get identical calculated fields.
            GenerateDataFields(SubGroupSum1, reportInfo.ReportItems[0].SystemType, reportInfo.ReportItems[0].Channels, reportInfo.DataSource);
            GenerateDataFields(SubGroupSum2, reportInfo.ReportItems[0].SystemType, reportInfo.ReportItems[0].Channels, reportInfo.DataSource);
            ReportItemDataSetHelper.GenerateCalcFields(SubGroupSumCalc1, reportInfo.ReportItems[0], false);
            ReportItemDataSetHelper.GenerateCalcFields(SubGroupSumCalc2, reportInfo.ReportItems[0], false);

            #endregion Генерация полей

            // AllowCalcAlritro was set in Init before this override ran, so the Alritro tables
            // exist only when the common properties allow them.
            if (AllowCalcAlritro) {
                Tables.Add(SubGroupSumCalcAlritro1 = new DataTable(SubGroupSumCalcAlritro1Member.Name));
                Tables.Add(SubGroupSumCalcAlritro2 = new DataTable(SubGroupSumCalcAlritro2Member.Name));
                AddRelationId(ReportSubGroupSumCalcAlritro1Member.Name, SubGroupSumCalcAlritro1, Report);
                AddRelationId(ReportSubGroupSumCalcAlritro2Member.Name, SubGroupSumCalcAlritro2, Report);
                AddRelationId(SubGroupSumCalcAlritro1OfArchive.Name, SubGroupSumCalcAlritro1, Archive);
                AddRelationId(SubGroupSumCalcAlritro2OfArchive.Name, SubGroupSumCalcAlritro2, Archive);
                // Passes the session as well, unlike GenerateCalcFields, and again gives both
                // tables identical fields.
                ReportItemDataSetHelper.GenerateCalcAlritroFields(session, SubGroupSumCalcAlritro1, reportInfo.ReportItems[0], false);
                ReportItemDataSetHelper.GenerateCalcAlritroFields(session, SubGroupSumCalcAlritro2, reportInfo.ReportItems[0], false);

                // Like the other tables this one is added to Tables and related to Report and
                // Archive, so it is reachable through the data set.
                Tables.Add(ContractValues = new DataTable(ContractValuesMember.Name));
                AddRelationId(ReportContractValuesMember.Name, ContractValues, Report);
                AddRelationId(ContractValuesOfArchive.Name, ContractValues, Archive);
                // The name and subgroup columns are added as plain columns. The four contract
                // values below are added through VspDataHelper.AddColumn.
                var columns = new Dictionary<string, Type> {
                    { ReportHelper.FieldOfName, typeof(string) }, //Наименование контракта
                    { ReportHelper.FieldOfSubGroup, typeof(int) }, //Подгруппа
                };
                foreach (var column in columns) {
                    ContractValues.Columns.Add(column.Key, column.Value);
                }
                VspDataHelper.AddColumn(ContractValues, "Qhcontr", typeof(double), true);
                VspDataHelper.AddColumn(ContractValues, "Qhwscontr", typeof(double), true);
                VspDataHelper.AddColumn(ContractValues, "Mhwscontr", typeof(double), true);
                VspDataHelper.AddColumn(ContractValues, "Vhwscontr", typeof(double), true);

                Tables.Add(LeakValues = new DataTable(LeakValuesMember.Name));
                AddRelationId(ReportLeakValuesMember.Name, LeakValues, Report);
                AddRelationId(LeakValuesOfArchive.Name, LeakValues, Archive);
                // Holds two double columns plus the Id column added by the relations above.
                VspDataHelper.AddColumn(LeakValues, "Qleak", typeof(double), true);
                VspDataHelper.AddColumn(LeakValues, "Gleak", typeof(double), true);
            }
        }

        /// <summary>
        /// Only the two plain sum tables count. The calculated, Alritro, contract and leak tables
        /// do not.
        /// </summary>
        protected override bool IsSumDataTable(DataTable table) => table == SubGroupSum1 || table == SubGroupSum2;

        #endregion Protected Methods
    }
}
