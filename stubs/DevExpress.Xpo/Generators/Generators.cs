// Stand-in for DevExpress XPO (not the vendor's code): builds insert statements for objects (DevExpress.Xpo.Generators).
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Generators
{
    /// <summary>
    /// State shared by the statements of one write: the identity parameter of every inserted
    /// object, so that a later statement referring to it gets the generated key.
    /// </summary>
    public class BatchWideDataHolder4Modification
    {
        int tag;
        internal readonly Dictionary<PersistentBase, ParameterValue> Identities = new Dictionary<PersistentBase, ParameterValue>();

        public Session Session { get; }
        public BatchWideDataHolder4Modification(Session session) { Session = session; }

        object DbValue(XPMemberInfo m, object value)
        {
            if (value is PersistentBase target)
                return Identities.TryGetValue(target, out var identity) ? (object)identity : target.ClassInfo.GetId(target);
            var converter = m.Converter;
            return converter != null ? converter.ConvertToStorageType(value) : value;
        }

        internal void AddColumns(ModificationStatement statement, PersistentBase obj, IEnumerable<XPMemberInfo> members)
        {
            foreach (var m in obj.ClassInfo.ColumnMembers(members))
            {
                statement.Operands.Add(new QueryOperand(m.MappingField, "N0", m.ColumnType));
                var value = DbValue(m, m.GetValue(obj));
                statement.Parameters.Add(value as ParameterValue ?? new OperandValue(value));
            }
        }

        /// <summary>
        /// An insert of the given members; an integer key numbered by the database becomes the
        /// identity column, another key is written as a value; the lock field starts at 0.
        /// </summary>
        internal InsertStatement BuildInsert(PersistentBase obj, IEnumerable<XPMemberInfo> members)
        {
            var ci = obj.ClassInfo;
            var insert = new InsertStatement(ci.Table, "N0");
            var key = ci.KeyProperty;
            if (key.IsAutoGenerate && !key.IsStruct && (key.ColumnType == DBColumnType.Int32 || key.ColumnType == DBColumnType.Int64))
            {
                insert.IdentityColumn = key.MappingField;
                insert.IdentityColumnType = key.ColumnType;
                insert.IdentityParameter = Identities[obj] = new ParameterValue(++tag);
            }
            else
            {
                if (key.IsAutoGenerate && key.MemberType == typeof(Guid) && (Guid)key.GetValue(obj) == Guid.Empty) key.SetValue(obj, Guid.NewGuid());
                AddColumns(insert, obj, new[] { key });
            }
            AddColumns(insert, obj, members);
            if (ci.OptimisticLockField != null && !members.Contains(ci.OptimisticLockField))
            {
                insert.Operands.Add(new QueryOperand(ci.OptimisticLockField.MappingField, "N0", DBColumnType.Int32));
                insert.Parameters.Add(new OperandValue(0));
            }
            return insert;
        }
    }

    public static class InsertQueryGenerator
    {
        public static List<ModificationStatement> GenerateInsert(XPDictionary dictionary, BatchWideDataHolder4Modification batchWideData, object theObject, MemberInfoCollection properties) =>
            new List<ModificationStatement> { batchWideData.BuildInsert((PersistentBase)theObject, properties) };
    }
}

namespace DevExpress.Xpo.Generators
{
    /// <summary>The condition of a bulk update or delete, written against the class's properties.</summary>
    public class ObjectGeneratorCriteriaSet
    {
        public CriteriaOperator Criteria { get; }
        ObjectGeneratorCriteriaSet(CriteriaOperator criteria) { Criteria = criteria; }
        public static ObjectGeneratorCriteriaSet GetCommonCriteriaSet(CriteriaOperator criteria) => new ObjectGeneratorCriteriaSet(criteria);
        internal CriteriaOperator ToStatementCondition(XPClassInfo classInfo) => new StatementBuilder(classInfo).TranslateExpression(Criteria);
    }

    public static class DeleteQueryGenerator
    {
        /// <summary>One delete of the rows matching the criteria (no joins: the criteria must name the class's own columns).</summary>
        public static List<ModificationStatement> GenerateDelete(XPClassInfo classInfo, ObjectGeneratorCriteriaSet criteriaSet, BatchWideDataHolder4Modification batchWideData) =>
            new List<ModificationStatement> { new DeleteStatement(classInfo.Table, "N0") { Condition = criteriaSet.ToStatementCondition(classInfo) } };
    }

    public static class UpdateQueryGenerator
    {
        /// <summary>One update of the given members; Parameters[i] holds the value for properties[i] and starts empty.</summary>
        public static List<ModificationStatement> GenerateUpdate(XPClassInfo classInfo, MemberInfoCollection properties, ObjectGeneratorCriteriaSet criteriaSet, BatchWideDataHolder4Modification batchWideData)
        {
            var update = new UpdateStatement(classInfo.Table, "N0") { Condition = criteriaSet.ToStatementCondition(classInfo) };
            foreach (var m in properties)
            {
                update.Operands.Add(new QueryOperand(m.MappingField, "N0", m.ColumnType));
                update.Parameters.Add(new OperandValue(null));
            }
            return new List<ModificationStatement> { update };
        }
    }
}
