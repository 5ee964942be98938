/*
 * Maps one archived measurement-scheme row, keyed by scheme id and an integer time stamp, and
 * reads numeric values out of it with optional unit conversion. XPO persists the typed properties
 * through SetPropertyValue. The nested name classes supply column names and criteria operands for
 * building queries. The GetValue overloads form a chain: a scheme parameter is resolved to a
 * column name, the name to XPO member metadata, and the member's value is read. When that value is
 * a double, it is converted to the requested measurement unit.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System.Collections.Concurrent;
using System.Xml.Serialization;
#pragma warning disable CS1591
namespace ObvaTo.Data.SpData {
    /// <summary>
    /// Marked non-persistent, so XPO maps no table to this class itself. The optimistic-locking
    /// attribute names RowVersion as the concurrency field, and the custom NotNull attribute
    /// records Property and RowVersion as metadata.
    /// </summary>
    [DevExpress.Xpo.NonPersistentAttribute()]
    [OptimisticLocking("RowVersion")]
    [CustomAttribute("NotNull", "Property,RowVersion")]
    [System.Reflection.Obfuscation]
    public class DbArchiveMeasureScheme : DevExpress.Xpo.XPLiteObject {
        /// <summary>
        /// Caches behind StoreFields and Fields; each is created on first access and reused for
        /// every later call.
        /// </summary>
        static DbArchiveMeasureSchemeStoreFields storeFields;
        static FieldsClass fields;
        int fProperty;
        /// <summary>
        /// Composite key stored as a struct; XPO maps its two fields to the MeasureSchemeId and
        /// TimeStamp columns. Criteria reach them through the Key. path used in FieldsClass.
        /// </summary>
        [KeyAttribute()]
        [PersistentAttribute()]
        public KeyStruct Key;
        public int Property {
            get {
                return fProperty;
            }
            set {
                SetPropertyValue("Property", ref fProperty, value);
            }
        }
        DateTime fSourceTime;
        public DateTime SourceTime {
            get {
                return fSourceTime;
            }
            set {
                SetPropertyValue("SourceTime", ref fSourceTime, value);
            }
        }
        string fSourceEvents;
        /// <summary>
        /// Size -1 asks XPO for an unlimited-length text column, so event text is not bound to a
        /// fixed width.
        /// </summary>
        [Size(-1)]
        public string SourceEvents {
            get {
                return fSourceEvents;
            }
            set {
                SetPropertyValue("SourceEvents", ref fSourceEvents, value);
            }
        }
        int? fSourceRowVersion;
        public int? SourceRowVersion {
            get {
                return fSourceRowVersion;
            }
            set {
                SetPropertyValue("SourceRowVersion", ref fSourceRowVersion, value);
            }
        }
        DateTime fTime;
        public DateTime Time {
            get {
                return fTime;
            }
            set {
                SetPropertyValue("Time", ref fTime, value);
            }
        }
        string fEvents;
        [Size(-1)]
        public string Events {
            get {
                return fEvents;
            }
            set {
                SetPropertyValue("Events", ref fEvents, value);
            }
        }
        public DbArchiveMeasureScheme(Session session) : base(session) { }
        public DbArchiveMeasureScheme(Session session, XPClassInfo classInfo) : base(session, classInfo) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// Returns the shared name holder, creating it on the first call. Its strings are the
        /// single source for the operand paths in FieldsClass.
        /// </summary>
        public static DbArchiveMeasureSchemeStoreFields StoreFields {
            get {
                if(object.ReferenceEquals(storeFields, null))
                    storeFields = new DbArchiveMeasureSchemeStoreFields();
                return storeFields;
            }
        }
        public static FieldsClass Fields {
            get {
                if(object.ReferenceEquals(fields, null))
                    fields = new FieldsClass();
                return fields;
            }
        }
        /// <summary>
        /// Each getter returns its column name as a literal string; FieldsClass wraps these in
        /// criteria operands.
        /// </summary>
        public class DbArchiveMeasureSchemeStoreFields {
            public string MeasureSchemeId {
                get {
                    return "MeasureSchemeId";
                }
            }
            public string TimeStamp {
                get {
                    return "TimeStamp";
                }
            }
            public string Property {
                get {
                    return "Property";
                }
            }
            public string RowVersion {
                get {
                    return "RowVersion";
                }
            }
            public string SourceTime {
                get {
                    return "SourceTime";
                }
            }
            public string SourceEvents {
                get {
                    return "SourceEvents";
                }
            }
            public string SourceRowVersion {
                get {
                    return "SourceRowVersion";
                }
            }
            public string Time {
                get {
                    return "Time";
                }
            }
            public string Events {
                get {
                    return "Events";
                }
            }
            public string OnOffRecords {
                get {
                    return "OnOffRecords";
                }
            }
            public string CAARecords {
                get {
                    return "CAARecords";
                }
            }
            public string InvalidData {
                get {
                    return "InvalidData";
                }
            }
        }
        /// <summary>
        /// Criteria operands for building XPO queries; the propertyName constructor is passed
        /// straight to the XPO base class.
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// Key members need the Key. path: MeasureSchemeId becomes the operand
            /// Key.MeasureSchemeId, because the column lives inside KeyStruct. Each access builds a
            /// new operand.
            /// </summary>
            public OperandProperty MeasureSchemeId {
                get {
                    return new OperandProperty("Key." + DbArchiveMeasureScheme.StoreFields.MeasureSchemeId);
                }
            }
            public OperandProperty TimeStamp {
                get {
                    return new OperandProperty("Key." + DbArchiveMeasureScheme.StoreFields.TimeStamp);
                }
            }
            public OperandProperty Property {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.Property);
                }
            }
            public OperandProperty RowVersion {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.RowVersion);
                }
            }
            public OperandProperty SourceTime {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.SourceTime);
                }
            }
            public OperandProperty SourceEvents {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.SourceEvents);
                }
            }
            public OperandProperty SourceRowVersion {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.SourceRowVersion);
                }
            }
            public OperandProperty Time {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.Time);
                }
            }
            public OperandProperty Events {
                get {
                    return new OperandProperty(DbArchiveMeasureScheme.StoreFields.Events);
                }
            }
        }
        /// <summary>
        /// The two int columns together form the key, so there is one row per pair of scheme id and
        /// TimeStamp. The Persistent names fix the column names.
        /// </summary>
        public struct KeyStruct {
            [PersistentAttribute("MeasureSchemeId")]
            public int MeasureSchemeId;
            [PersistentAttribute("TimeStamp")]
            public int TimeStamp;
        }

		/// <summary>
		/// Resolves the scheme's parameter for the given common parameter and channel to a column
		/// name, then defers to the string overload. A null schemeInfo throws, while a parameter
		/// that is not found, or that has no field name, yields null.
		/// </summary>
		public double? GetValue(SchemeInfo schemeInfo, CommonParamEnum commonParamType, SchemeChannelKey channel, MeasureUnitTypeEnum measureUnitType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null) {
			#region 2014-02-12 Контроль входного параметра
			if (null == schemeInfo) {
				throw new ArgumentNullException("schemeInfo");
			}
			#endregion

			// The null-conditional call turns a missing parameter into a null column name instead
			// of an exception.
			string columnName = schemeInfo.FindParam(commonParamType, channel)?.GetFieldName();

			if (null != columnName) {
				return GetValue(columnName, measureUnitType, MeasureUnitsForView);
			}

			return null;
		}

		/// <summary>
		/// Извлечение значения из архивного свойства
		/// </summary>
		/// <param name="columnName">название колонки с переменной</param>
		/// <param name="measureUnitType">единица измерения приведения</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">
		/// Не указано свойство
		/// </exception>
		public double? GetValue(string columnName, MeasureUnitTypeEnum measureUnitType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null) {
			#region 2014-02-12 Контроль входного параметра
			if (null == columnName) {
				throw new ArgumentNullException("columnName");
			}
			#endregion

			// Looks the column up in this object's XPO class metadata; when no member comes back,
			// the result is null.
			XPMemberInfo memberInfo = this.ClassInfo.GetMember(columnName);
			if (null != memberInfo) {
				return GetValue(memberInfo, measureUnitType, MeasureUnitsForView);
			}

			return null;
		}

		/// <summary>
		/// Извлечение значения из архивного свойства
		/// </summary>
		/// <param name="memberInfo">параметр типа оборудования</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">
		/// Вы должны указать параметр типа оборудования
		/// </exception>
		public double? GetValue(XPMemberInfo memberInfo, MeasureUnitTypeEnum measureUnitType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null) {
			#region 2014-02-12 Контроль входного параметра
			if (null == memberInfo) {
				throw new ArgumentNullException("memberInfo");
			}
			#endregion

			double? result = null;

			// Reads the raw stored value through VspDataHelper. Only a boxed double is used, so
			// null or any other type, such as a boxed int, gives a null result.
			object value = VspDataHelper.GetValue(this, memberInfo);
			if (value is double) {
				result = (double)value;

				MeasureUnitInfo muinfo;
				// Conversion happens only when the requested unit type is registered and has a
				// group; otherwise the stored double is returned unchanged.
				if (MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType, out muinfo) && null != muinfo.Group) {
					switch (memberInfo.Name) {

						default:
							// Every member name reaches the default branch. The unit for the group
							// comes from ReportHelper, which is given MeasureUnitsForView even
							// when it is left at its null default. Its ConvertTo then receives the
							// double and the requested unit info.
							result = ReportHelper.GetMeasureUnit(MeasureUnitsForView, muinfo.Group.Type).ConvertTo(result.Value, muinfo);
							break;
					}
				}
			}

			return result;
		}
	}
}
#pragma warning restore CS1591
