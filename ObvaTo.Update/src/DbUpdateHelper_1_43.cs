/*
 * Creates the SetDataSource and SetDataSourceItem tables when a database older than 1.43.4 is
 * updated during the AfterRemoveTriggersAndKeys step. Other steps and newer databases return
 * without changes. Each table is created only if ExistTable reports it missing, so repeating the
 * update leaves existing tables alone.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Представляет вспомогательный класс для обновления базы данных (версия 1.43.7)
    /// </summary>
    public class DbUpdateHelper_1_43 : DbUpdateHelper {
        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="syncBase"><see cref="SyncBase"/></param>
        /// <param name="syncInfo">Данные, необходимые для синхронизации</param>
        public DbUpdateHelper_1_43(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 43, 7)) { }
        
        /// <summary>
        /// Выполнить шаг обновления
        /// </summary>
        /// <param name="step">Тип операции обновления</param>
        public override void WorkStep(SyncOperationStepEnum step) {
            XPDictionary dictionary = new ReflectionDictionary();
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) {
                using (Session session = new Session(dataLayer)) {
                    // The session and data layer are opened before this check and are simply
                    // disposed when another step is running.
                    if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys) return;
                    #region 1.43.4
                    // A negative VspCompareTo result means the old version is below 1.43.4.
                    // Version 1.43.4 itself and anything later skip both tables.
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 43, 4)) < 0) {
                        #region SetDataSource
                        if (!ExistTable("SetDataSource")) {
                            // Id is registered as the primary key before its column is added.
                            // Apart from Id, this table defines only Name, Purpose and RowVersion.
                            DBTable table = new DBTable("SetDataSource");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "Name", DBColumnType.String, false, 80);
                            AddColumn(table, "Purpose", DBColumnType.Int32);
                            AddColumn(table, "RowVersion", DBColumnType.Int32);
                            CreateTable(table);
                        }
                        #endregion

                        #region SetDataSourceItem
                        if (!ExistTable("SetDataSourceItem")) {
                            // SetDataSourceId is a plain integer column, and no key between the
                            // two tables is declared here. Value, MeasureUnit, EquipId and
                            // EquipTypeParamId are passed true, while SetDataSourceId, CommonParam
                            // and Type are not.
                            DBTable table = new DBTable("SetDataSourceItem");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "SetDataSourceId", DBColumnType.Int32);
                            AddColumn(table, "CommonParam", DBColumnType.Int32);
                            AddColumn(table, "Type", DBColumnType.Int32);
                            AddColumn(table, "Value", DBColumnType.String, true);
                            AddColumn(table, "MeasureUnit", DBColumnType.Int32, true);
                            AddColumn(table, "EquipId", DBColumnType.Int32, true);
                            AddColumn(table, "EquipTypeParamId", DBColumnType.Int32, true);
                            AddColumn(table, "RowVersion", DBColumnType.Int32);
                            CreateTable(table);
                        }
                        #endregion
                    }
                    #endregion
                }
            }
        }
    }
}
