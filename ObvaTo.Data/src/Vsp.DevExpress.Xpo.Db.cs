/*
 * Declares the provider contracts for the database layer: IVspProvider joins the XPO IDataStore
 * with schema editing, trigger handling, name making, shrink support and explicit transaction
 * calls, and a factory checks connections and backs up or restores a database named by its
 * DataSourceConfiguration. Small enums name foreign key rules, the two levels of database settings
 * and the way a foreign key is enforced.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Объединение IDataStore и банка сеансов XpoDefault.DataLayer
    /// </summary>
    public interface IVspProvider : IVspProviderSimple, IDataStore, IShrinkDBSupport, ISafeNameMaker, IDisposable
    {
        bool DontCloseInnerConnectionOnDispose { get; set; }
        int CommandTimeOut { get; set; }

        /// <summary>
        /// Each schema edit takes the DBTable that the column, key or index belongs to, so the
        /// caller always supplies the table context for a change.
        /// </summary>
        void CreateColumn(DBTable table, DBColumn column);
        void AlterColumn(DBTable table, DBColumn column, AlterColumnTypeEnum alterColumnType);
        void DropColumn(DBTable table, DBColumn column);
        void RenameColumn(DBTable table, string oldName, string newName);
        /// <summary>
        /// Takes one FkRule for delete and one for update, so both actions are chosen per key.
        /// </summary>
        void CreateForeignKey(DBTable table, DBForeignKey fk, FkRule delete, FkRule update);
        void DropForeignKey(DBTable table, DBForeignKey fk);
        void CreateIndex(DBTable table, DBIndex index);
        void DropIndex(DBTable table, DBIndex index);
        void CreatePrimaryKey(DBTable table);
        void DropPrimaryKey(DBTable table);
        void CreateTable(DBTable table);
        void DropTable(DBTable table);
        string[] GetStorageTablesList(bool includeViews);
        DBTable[] GetStorageTables(params string[] tables);
        void GetTableSchema(DBTable table, bool checkIndexes, bool checkForeignKeys);
        void RenameTable(string oldName, string newName);

        void CreateTrigger(DbTrigger trigger);
        void DropTrigger(DbTrigger trigger);
        bool ExistTrigger(DbTrigger trigger);
        DbTrigger[] GetAllTriggers();


        /// <summary>
        /// Takes one of the two DataBaseParamsLevel steps, Query or Maintenance.
        /// </summary>
        void SetDataBaseParams(DataBaseParamsLevel step);
        /// <summary>
        /// The transaction is driven by three separate calls rather than a scope object, so code
        /// that begins one has to end it with commit or rollback itself.
        /// </summary>
        void ExplicitBeginTransaction();
        void ExplicitCommitTransaction();
        void ExplicitRollbackTransaction();

        void KillAllClientSQLProcess(string database);

        bool HasSize(DBColumnType columnType);
    }

    public interface IVspProviderFactory
    {
        CheckDatabaseConnectResult CheckDatabaseConnect(DataSourceConfiguration configuration);

        void Backup(DataSourceConfiguration configuration, string fileName);
        string GetDefaultBackupFileName(string database);
        void Restore(DataSourceConfiguration configuration, string fileName);
    }

    /// <summary>
    /// NoAction, Cascade, SetNULL and SetDefault are 0 to 3 and match the four SQL referential
    /// actions a foreign key can take on delete or update.
    /// </summary>
    public enum FkRule { NoAction, Cascade, SetNULL, SetDefault }
    /// <summary>
    /// Level of database parameters: Query before an update, Maintenance after the schema changes
    /// and before the data load.
    /// </summary>
    public enum DataBaseParamsLevel { Query, Maintenance }
    /// <summary>
    /// Trigger is a third choice beside None and ForeignKey, numbered 2.
    /// </summary>
    public enum ForeignKeyType { None, ForeignKey, Trigger }

    public interface IVspProviderSimple
    {
        DBTable GetDBTableFromBase(string tableName);
        /// <summary>
        /// Takes and returns the non-generic ICollection, so its elements come back as object and
        /// need a cast.
        /// </summary>
        ICollection CollectTablesToCreate(ICollection tables);
    }

    /// <summary>
    /// Adds temp table naming to the XPO SQL formatter contract.
    /// </summary>
    public interface IVspSqlGeneratorFormatter : ISqlGeneratorFormatter
    {
        string ComposeTempTableName(string tableName);
    }
}
