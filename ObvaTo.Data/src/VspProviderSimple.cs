/*
 * Small metadata holders for the SQL provider. XpoFieldInfo keeps a field's name, type and
 * attributes, and ForeignKeyInfo holds foreign key rules. InTableInfo builds insert, select and
 * delete statements for a temporary two-column table based on the name InTable, which maps an
 * operator number to Int64 values.
 */
namespace ObvaTo.Data {

    using System;
    using System.Collections.Generic;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo.DB;


    internal class XpoFieldInfo {
        internal string Name { get; set; }
        internal Type Type { get; set; }
        internal bool NonPersistent { get; set; }

        internal List<Attribute> Attributes { get; private set; }

        internal bool IsProcessedType { get; set; }

        internal XpoFieldInfo() {
            Attributes = new List<Attribute>();
        }
    }


    public class ForeignKeyInfo {
        public FkRule OnUpdate { get; set; }
        public FkRule OnDelete { get; set; }
        public ForeignKeyType Type { get; set; } = ForeignKeyType.ForeignKey;
    }

    public class InTableInfo {
        public List<ModificationStatement> InsertStatements { get; private set; } = new List<ModificationStatement>();

        public DBTable DbTable { get; private set; }

        public InTableInfo(IVspSqlGeneratorFormatter VspFormartter) {
            DbTable = GetDbTable(VspFormartter);
        }

        /// <summary>
        /// Queues one row pairing operatorNumber with the value; nothing is executed here. The
        /// parameters are added in operand order, Number first and then Value.
        /// </summary>
        public void AddInsertStatement(int operatorNumber, OperandValue operandValue) {
            var insert = new InsertStatement(DbTable, null) {
                Operands = { new QueryOperand("Number", null) }
            };
            insert.Operands.Add(new QueryOperand("Value", null));
            insert.Parameters.Add(new OperandValue(operatorNumber));
            insert.Parameters.Add(operandValue);

            InsertStatements.Add(insert);
        }

        /// <summary>
        /// Reads back the Value column of every row whose Number equals operatorNumber, so several
        /// values queued under one number come back together.
        /// </summary>
        public SelectStatement GetSelectStatement(int operatorNumber) {
            var select = new SelectStatement(DbTable, null) {
                Operands = { new QueryOperand("Value", null) },
                Condition = new BinaryOperator(new QueryOperand("Number", null), new ConstantValue(operatorNumber), BinaryOperatorType.Equal),
            };

            return select;
        }

        /// <summary>
        /// The constant 1 = 1 condition deletes every row in the table. RecordsAffected is set to
        /// the number of queued inserts.
        /// </summary>
        public DeleteStatement GetDeleteStatement() {
            return new DeleteStatement(DbTable, null) {
                RecordsAffected = InsertStatements.Count,
                Condition = new BinaryOperator(new ConstantValue(1), new ConstantValue(1), BinaryOperatorType.Equal)
            };
        }

        public static DBTable GetDbTable(IVspSqlGeneratorFormatter VspFormartter) {
            // The formatter builds the final table name from the base name InTable. Number is an
            // Int32 column and Value an Int64 column.
            var table = new DBTable(VspFormartter.ComposeTempTableName("InTable"));
            table.AddColumn(new DBColumn("Number", true, null, 0, DBColumnType.Int32));
            table.AddColumn(new DBColumn("Value", true, null, 0, DBColumnType.Int64));
            return table;
        }
    }
}
