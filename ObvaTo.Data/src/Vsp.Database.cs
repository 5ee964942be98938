/*
 * Lets a database provider turn column, constraint, schema and table names into its own safe
 * forms, and report whether shrinking the database is allowed separately from doing it; both
 * shrink calls return bool.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System.Data.Common;

namespace ObvaTo.Data
{
    public interface ISafeNameMaker
    {
        string ComposeSafeColumnName(string columnName);
        string ComposeSafeConstraintName(string constraintName);
        string ComposeSafeSchemaName(string tableName);
        string ComposeSafeTableName(string tableName);
    }

    public interface IShrinkDBSupport
    {
        bool AllowShrinkDatabase();
        bool ShrinkDatabase();
    }
}
