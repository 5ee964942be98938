// Stand-in for DevExpress XPO (not the vendor's code): the statements, results and data store interfaces of DevExpress.Xpo.DB.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }
    public enum UpdateSchemaResult { SchemaExists, FirstTableNotExists }
    public enum SortingDirection { Ascending, Descending }
    public enum JoinType { Inner, LeftOuter }

    /// <summary>The storage behind a data layer: runs statements and keeps the schema up to date.</summary>
    public interface IDataStore : IDisposable
    {
        AutoCreateOption AutoCreateOption { get; }
        ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
        SelectedData SelectData(params SelectStatement[] selects);
        UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables);
    }

    public interface IDataStoreSchemaExplorer
    {
        string[] GetStorageTablesList(bool includeViews);
        DBTable[] GetStorageTables(params string[] tables);
    }

    public interface ICommandChannel
    {
        object Do(string command, object args);
    }

    /// <summary>A column of a table node in a statement, e.g. N0."Name".</summary>
    [Serializable]
    public class QueryOperand : CriteriaOperator
    {
        public string ColumnName { get; set; }
        public string NodeAlias { get; set; }
        public DBColumnType ColumnType { get; set; }
        public QueryOperand() { }
        public QueryOperand(string columnName, string nodeAlias) : this(columnName, nodeAlias, DBColumnType.Unknown) { }
        public QueryOperand(string columnName, string nodeAlias, DBColumnType columnType) { ColumnName = columnName; NodeAlias = nodeAlias; ColumnType = columnType; }
        public QueryOperand(DBColumn column, string nodeAlias) : this(column.Name, nodeAlias, column.ColumnType) { }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IQueryCriteriaVisitor<T>)visitor).Visit(this);
        /// <summary>Two operands are equal when they name the same column of the same node (as the vendor's).</summary>
        public override bool Equals(object obj) => obj is QueryOperand q && q.ColumnName == ColumnName && q.NodeAlias == NodeAlias;
        public override int GetHashCode() => (ColumnName ?? "").GetHashCode() ^ (NodeAlias ?? "").GetHashCode();
    }

    /// <summary>
    /// An aggregate inside a statement: over the statement's own rows when Node is null, or over
    /// the rows of a correlated sub-select when Node is set.
    /// </summary>
    [Serializable]
    public class QuerySubQueryContainer : CriteriaOperator
    {
        public BaseStatement Node { get; set; }
        public CriteriaOperator AggregateProperty { get; set; }
        public Aggregate AggregateFunction { get; set; }
        public QuerySubQueryContainer() { }
        public QuerySubQueryContainer(BaseStatement node, CriteriaOperator aggregateProperty, Aggregate aggregateFunction)
        {
            Node = node; AggregateProperty = aggregateProperty; AggregateFunction = aggregateFunction;
        }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) => ((IQueryCriteriaVisitor<T>)visitor).Visit(this);
    }

    public interface IQueryCriteriaVisitor<T> : ICriteriaVisitor<T>
    {
        T Visit(QueryOperand theOperand);
        T Visit(QuerySubQueryContainer theOperand);
    }

    /// <summary>A parameter whose value may be filled in while the statements run (an identity of an inserted row).</summary>
    [Serializable]
    public class ParameterValue : OperandValue
    {
        public int Tag { get; set; }
        public int Size { get; set; }
        public ParameterValue() { }
        public ParameterValue(int tag) { Tag = tag; }
    }

    public class QueryParameterCollection : List<OperandValue>
    {
        public QueryParameterCollection() { }
        public QueryParameterCollection(params OperandValue[] parameters) : base(parameters) { }
    }

    [Serializable]
    public class SortingColumn
    {
        public CriteriaOperator Property { get; set; }
        public SortingDirection Direction { get; set; }
        public SortingColumn() { }
        public SortingColumn(CriteriaOperator property, SortingDirection direction) { Property = property; Direction = direction; }
        public SortingColumn(string columnName, string nodeAlias, SortingDirection direction) : this(new QueryOperand(columnName, nodeAlias), direction) { }
    }

    public class QuerySortingCollection : List<SortingColumn> { }

    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(SelectStatement)), System.Xml.Serialization.XmlInclude(typeof(InsertStatement))]
    [System.Xml.Serialization.XmlInclude(typeof(UpdateStatement)), System.Xml.Serialization.XmlInclude(typeof(DeleteStatement))]
    public class JoinNode
    {
        public DBTable Table { get; set; }
        public string Alias { get; set; }
        public JoinType Type { get; set; }
        public CriteriaOperator Condition { get; set; }
        public JoinNodeCollection SubNodes { get; } = new JoinNodeCollection();
        public JoinNode() { }
        public JoinNode(DBTable table, string alias, JoinType type) { Table = table; Alias = alias; Type = type; }
    }

    /// <summary>The joined nodes of a statement; equal when they hold equal nodes in the same order.</summary>
    public class JoinNodeCollection : List<JoinNode>
    {
        public override bool Equals(object obj) => obj is JoinNodeCollection other && this.SequenceEqual(other);
        public override int GetHashCode() => Count;
    }

    [Serializable]
    public abstract class BaseStatement : JoinNode
    {
        public CriteriaOperatorCollection Operands { get; set; } = new CriteriaOperatorCollection();
        protected BaseStatement() { }
        protected BaseStatement(DBTable table, string alias) : base(table, alias, JoinType.Inner) { }
    }

    [Serializable]
    public class SelectStatement : BaseStatement
    {
        public QuerySortingCollection SortProperties { get; } = new QuerySortingCollection();
        public CriteriaOperatorCollection GroupProperties { get; } = new CriteriaOperatorCollection();
        public CriteriaOperator GroupCondition { get; set; }
        /// <summary>0 reads every row.</summary>
        public int TopSelectedRecords { get; set; }
        public int SkipSelectedRecords { get; set; }
        public SelectStatement() { }
        public SelectStatement(DBTable table, string alias) : base(table, alias) { }
        public override string ToString() => Helpers.SelectSqlGenerator.Describe(this);
    }

    [Serializable]
    public abstract class ModificationStatement : BaseStatement
    {
        public QueryParameterCollection Parameters { get; } = new QueryParameterCollection();
        /// <summary>Rows the statement must touch; 0 means any number. Another count throws LockingException.</summary>
        public int RecordsAffected { get; set; }
        protected ModificationStatement() { }
        protected ModificationStatement(DBTable table, string alias) : base(table, alias) { }
    }

    [Serializable]
    public class InsertStatement : ModificationStatement
    {
        public string IdentityColumn { get; set; }
        public DBColumnType IdentityColumnType { get; set; }
        public ParameterValue IdentityParameter { get; set; }
        public InsertStatement() { }
        public InsertStatement(DBTable table, string alias) : base(table, alias) { }
    }

    [Serializable]
    public class UpdateStatement : ModificationStatement
    {
        public UpdateStatement() { }
        public UpdateStatement(DBTable table, string alias) : base(table, alias) { }
    }

    [Serializable]
    public class DeleteStatement : ModificationStatement
    {
        public DeleteStatement() { }
        public DeleteStatement(DBTable table, string alias) : base(table, alias) { }
    }

    [Serializable]
    public class SelectStatementResultRow
    {
        public object[] Values { get; set; }
        public SelectStatementResultRow() { }
        public SelectStatementResultRow(object[] values) { Values = values; }
    }

    [Serializable]
    public class SelectStatementResult
    {
        public SelectStatementResultRow[] Rows { get; set; } = new SelectStatementResultRow[0];
        public SelectStatementResult() { }
        public SelectStatementResult(params SelectStatementResultRow[] rows) { Rows = rows ?? new SelectStatementResultRow[0]; }
        public SelectStatementResult(ICollection rows)
        {
            var list = new List<SelectStatementResultRow>();
            foreach (var r in rows) list.Add(r as SelectStatementResultRow ?? new SelectStatementResultRow((object[])r));
            Rows = list.ToArray();
        }
    }

    [Serializable]
    public class SelectedData
    {
        public SelectStatementResult[] ResultSet { get; set; }
        public SelectedData() { }
        public SelectedData(params SelectStatementResult[] resultSet) { ResultSet = resultSet; }
    }

    [Serializable]
    public class ModificationResult
    {
        public ParameterValue[] Identities { get; set; } = new ParameterValue[0];
        public ModificationResult() { }
        public ModificationResult(params ParameterValue[] identities) { Identities = identities ?? new ParameterValue[0]; }
        public ModificationResult(List<ParameterValue> identities) : this(identities?.ToArray()) { }
    }

    public delegate IDataStore DataStoreCreationFromStringDelegate(string connectionString, AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect);
    public delegate IDataStore DataStoreCreationFromConnectionDelegate(System.Data.IDbConnection connection, AutoCreateOption autoCreateOption);
}

namespace DevExpress.Xpo.DB
{
    /// <summary>Kinds of failure a remote data store reports.</summary>
    public enum ServiceException { None, Unknown, Schema, NotSupported, Locking, ObjectLayerSecurity }

    /// <summary>The outcome of a data store call made through a service.</summary>
    [Serializable]
    public class OperationResult
    {
        public ServiceException ErrorType { get; set; }
        public string Error { get; set; }
        public OperationResult() { }
        public OperationResult(ServiceException errorType, string error) { ErrorType = errorType; Error = error; }
        public static Exception DeserializeSecurityException(string message) => message == null ? null : new global::DevExpress.Xpo.Exceptions.ObjectLayerSecurityException(message);
    }

    [Serializable]
    public class OperationResult<T> : OperationResult
    {
        public T Result { get; set; }
        public OperationResult() { }
        public OperationResult(T result) { Result = result; }
        public OperationResult(ServiceException errorType, string error) : base(errorType, error) { }
    }
}

namespace DevExpress.Xpo.DB
{
    /// <summary>Holds the data store that a service hands its clients' calls to.</summary>
    public class DataStoreService
    {
        public IDataStore Provider { get; }
        public DataStoreService(IDataStore provider) { Provider = provider; }
    }
}
