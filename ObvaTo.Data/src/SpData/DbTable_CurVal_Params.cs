/*
 * Maps rows of the "Table_CurVal_Params" table to objects through DevExpress XPO. Each row is
 * identified by a composite key of equipment id, poll time and equipment-type parameter id, and
 * carries a time, an error code, a text value and an optional measure unit. StoreFields supplies
 * the column-name strings that both the property setters and Fields use, and Fields turns them
 * into criteria operands. The second namespace adds enums for sensor type, season confirmation,
 * season mode and measure system.
 */
using System;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data.SpData {
    /// <summary>
    /// The table name comes from this attribute, not from the class name.
    /// </summary>
    [Persistent("Table_CurVal_Params")]
    public class DbTable_CurVal_Params:DevExpress.Xpo.XPLiteObject {
        public DbTable_CurVal_Params(Session session) : base(session) { }

        public DbTable_CurVal_Params(Session session, XPClassInfo classInfo) : base(session, classInfo) { }

        public override void AfterConstruction() { base.AfterConstruction(); }


        #region StoreFields

        /// <summary>
        /// Keeping the member names as strings in one place lets the setters and the criteria
        /// operands refer to the same names.
        /// </summary>
        public class DbTable_CurVal_ParamsStoreFields {

            public string EquipId { get { return "EquipId"; } }
            public string PollTimeUtc { get { return "PollTimeUtc"; } }
            public string EquipTypeParamId { get { return "EquipTypeParamId"; } }

            public string TimeUtc { get { return "TimeUtc"; } }
            public string MeasureUnit { get { return "MeasureUnit"; } }
				
        }
        static DbTable_CurVal_ParamsStoreFields storeFields;

        /// <summary>
        /// The instance is created on first access and reused afterwards.
        /// </summary>
        public static DbTable_CurVal_ParamsStoreFields StoreFields {
            get {
                if (storeFields == null) {
                    storeFields = new DbTable_CurVal_ParamsStoreFields();
                }
                return storeFields;
            }
        }

        #endregion StoreFields

        #region Fields

        /// <summary>
        /// Builds criteria operands for queries. Key members are reached through the struct, so
        /// EquipId yields the path "Key.EquipId", while TimeUtc and MeasureUnit use their bare
        /// names. Error and Value have no operand here.
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass {

            public FieldsClass() : base() { }

            public FieldsClass(string propertyName):base(propertyName) { }

            public DevExpress.Data.Filtering.OperandProperty EquipId {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty("Key." +  StoreFields.EquipId);
                }
            }

            public DevExpress.Data.Filtering.OperandProperty PollTimeUtc {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty("Key." +  StoreFields.PollTimeUtc);
                }
            }

            public DevExpress.Data.Filtering.OperandProperty EquipTypeParamId {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty("Key." +  StoreFields.EquipTypeParamId);
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TimeUtc {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(StoreFields.TimeUtc);
                }
            }

            public DevExpress.Data.Filtering.OperandProperty MeasureUnit {
                get {
                    return new DevExpress.Data.Filtering.OperandProperty(StoreFields.MeasureUnit);
                }
            }

        }
        static FieldsClass fields;

        public static FieldsClass Fields {
            get {
                // Casting to object makes this a plain reference null check, so no == overload on
                // the operand type takes part.
                if (((object)fields) == null) {
                    fields = new FieldsClass();
                }
                return fields;
            }
        }

        #endregion Fields

        /// <summary>
        /// These three columns together form the object's identity; no single member identifies a
        /// row.
        /// </summary>
        public struct KeyStruct {

            [Persistent("EquipId")]
            public int EquipId;
            [Persistent("PollTimeUtc")]
            public System.DateTime PollTimeUtc;
            [Persistent("EquipTypeParamId")]
            public int EquipTypeParamId;
        }

        /// <summary>
        /// The unique index over the key struct keeps each combination of equipment, poll time and
        /// parameter to one row.
        /// </summary>
        [Indexed(Unique = true, Name="iTable_CurVal_Params1")]
        [Persistent]        [DevExpress.Xpo.Key()]
        public KeyStruct Key;

        private DateTime timeUtc;
        private int error;
        private string value;
        private Nullable<int> measureUnit;

        public DateTime TimeUtc {
            get {
                return timeUtc;
            }
            set {
                // SetPropertyValue stores the value and records the change under this name so that
                // XPO saves it; Error and Value pass literal names instead.
                SetPropertyValue<DateTime>(StoreFields.TimeUtc, ref timeUtc, value);
            }
        }

        public int Error {
            get {
                return error;
            }
            set {
                SetPropertyValue<int>("Error", ref error, value);
            }
        }

        /// <summary>
        /// A size of -1 maps Value to a column of unlimited length.
        /// </summary>
        [Size(-1)]

        public string Value {
            get {
                return value;
            }
            set {
                // The parameter named value hides the field, so this.value is needed to write to
                // the field.
                SetPropertyValue<string>("Value", ref this.value, value);
            }
        }

        /// <summary>
        /// Null means no measure unit is set for the row.
        /// </summary>
        public Nullable<int> MeasureUnit {
            get {
                return measureUnit;
            }
            set {
                SetPropertyValue<Nullable<int>>(StoreFields.MeasureUnit, ref measureUnit, value);
            }
        }

    }

}
namespace ObvaTo.Data
{
/// <summary>
/// None is 0, which is also the default value of the enum.
/// </summary>
public enum CommonEventSensorTypeEnum : int {
        None = 0,

        Pressure = 1,

        Temperature = 2,

        Expense = 3,

}

/// <summary>
/// The Description attributes hold display text for each state; None has none.
/// </summary>
public enum EquipSeasonConfirmEnum : int {
        None = 0,

        [Description("Предложен")]
        Suggest = 1,

        [Description("Отклонен")]
        Reject = 2,

        [Description("Подтвержден")]
        Confirm = 3,

}

/// <summary>
/// Flags lets Winter and Summer combine, giving 3 when both are set; None is 0.
/// </summary>
[Flags]
public enum EquipSeasonTypeEnum : int {
        None = 0,

        [Description("Зимний режим")]
        Winter = 1,

        [Description("Летний режим")]
        Summer = 2,

}

/// <summary>
/// Each member's number equals its suffix, running from 0 to 10.
/// </summary>
public enum RealMeasureSystem : int {
        MS0 = 0,

        MS1 = 1,

        MS2 = 2,

        MS3 = 3,

        MS4 = 4,

        MS5 = 5,

        MS6 = 6,

        MS7 = 7,

        MS8 = 8,

        MS9 = 9,

        MS10 = 10,

}
}
