using System;
using System.Linq;
using DevExpress.Xpo.DB;
using ObvaTo.Data;

namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// Connection to an SP3 ("ObvaTo3") database: its description database (SpDef) and its
    /// archive database (SpData, the same one when not given).
    /// The SP3 reader itself (which SP3 equipment type is which SP4 type, and how the SP3 archive
    /// tables map to SP4's) is not in the repository: this connection opens both databases, and
    /// loading the definitions reports that reading an SP3 database is not supported.
    /// </summary>
    public class ExternalConnectionObvaTo3 : ExternalConnection<ExternalConnectionSettingsObvaTo3>
    {
        private IDataStore dataStoreSpDef;
        private IDataStore dataStoreSpData;

        public ExternalConnectionObvaTo3(ExternalConnectionSettingsObvaTo3 connectionSettings)
            : base(connectionSettings)
        {
        }

        /// <summary>True when the archive database holds tables.</summary>
        public bool SpDataTablesExists { get; private set; }

        protected override bool OnOpen(bool throwOnError)
        {
            try
            {
                if (ConnectionSettings.DataSourceSpDef == null)
                    throw new InvalidOperationException("Не задан источник данных SP3.");
                dataStoreSpDef = VspDataHelper.GetConnectionProvider(ConnectionSettings.DataSourceSpDef.GetConnectionString(), AutoCreateOption.None, true);
                dataStoreSpData = ConnectionSettings.DataSourceSpData == null
                    ? dataStoreSpDef
                    : VspDataHelper.GetConnectionProvider(ConnectionSettings.DataSourceSpData.GetConnectionString(), AutoCreateOption.None, true);
                SpDataTablesExists = (dataStoreSpData as IDataStoreSchemaExplorer)?.GetStorageTablesList(false).Any() ?? false;
                return true;
            }
            catch (Exception exc)
            {
                if (throwOnError || VspCommonHelper.IsCancelException(exc))
                    throw;
                return false;
            }
        }

        protected override void OnClose()
        {
            (dataStoreSpData as IDisposable)?.Dispose();
            if (!ReferenceEquals(dataStoreSpData, dataStoreSpDef))
                (dataStoreSpDef as IDisposable)?.Dispose();
            dataStoreSpData = dataStoreSpDef = null;
        }

        public override ExternalData LoadDefines(ExternalWork work)
        {
            throw new UserException("Чтение описаний базы данных СП3 не поддерживается.");
        }

        /// <summary>
        /// Name of an SP3 archive field as SP4 names it. No SP3 renaming rules exist in the
        /// repository: the name is kept and the field is needed on both sides.
        /// </summary>
        internal static CorrectSp3FieldNameResult CorrectSp3FieldName(ExternalEquip equip, TableInfo tableInfo, ExternalEquipSourceTable equipSourceTable, string fieldName)
        {
            return new CorrectSp3FieldNameResult { FieldName = fieldName };
        }
    }
}
