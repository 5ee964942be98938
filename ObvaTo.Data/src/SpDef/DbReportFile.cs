/*
 * Stores one produced report file in table ReportFile. A row records the report task, report and
 * template that produced it, the scheme or equipment and time range it covers, its format and
 * store type, an error code, a file path, and the file content and signature as byte arrays. The
 * two byte arrays are delayed properties, so loading a row does not fetch them until they are
 * read. A wide unique index identifies a file by task, report, template, data source, period,
 * scheme, equipment, format and store type. A second index covers ReportTaskId with IsMailingDone.
 * StoreFields and Fields supply member names and query operands.
 */
namespace ObvaTo.Data.SpDef {
    using System;
    using DevExpress.Xpo;

    /// <summary>
    /// RowVersion is the optimistic lock column, so two sessions updating the same file row cannot
    /// both commit.
    /// </summary>
    [DevExpress.Xpo.OptimisticLockingAttribute("RowVersion")]
    [DevExpress.Xpo.IndicesAttribute("ReportTaskId;IsMailingDone")]
    [DevExpress.Xpo.CustomAttribute("NotNull", @"ReportId,")]
    [DevExpress.Xpo.PersistentAttribute("ReportFile")]
    [System.Reflection.Obfuscation]
    public class DbReportFile : DevExpress.Xpo.XPLiteObject {
        /// <summary>
        /// The instance is created on the first read of StoreFields and reused afterwards. It holds
        /// no state, only constant names.
        /// </summary>
        private static StoreFieldsClass storeFields;
        /// <summary>
        /// Returns all property/field names for the DbReportFile class.
        /// </summary>
        public static StoreFieldsClass StoreFields {
            get {
                if(storeFields == null) {
                    storeFields = new StoreFieldsClass();
                }
                return storeFields;
            }
        }
        /// <summary>
        /// This field is cached the same way as storeFields. Its instance has no name prefix, so
        /// its operands resolve to plain member names such as ReportId.
        /// </summary>
        static FieldsClass fields;
        /// <summary>
        /// Returns all property/field names that can be used within a query.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if(ReferenceEquals(fields, null)) {
                    fields = new FieldsClass();
                }
                return fields;
            }
        }
        private int fId;
        DbReportTask fReportTaskId;
        DbMeasureScheme fMeasureSchemeId;
        DbEquip fEquipId;
        int fDataSource;
        DateTime fTimeStart;
        DateTime fTimeEnd;
        DbReport fReportId;
        string fReportTemplateName;
        int fStoreType;
        int fFileFormat;
        int fError;
        string fFilePath;
        bool fIsMailingDone;
        public DbReportFile(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [DevExpress.Xpo.KeyAttribute(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The unique index puts ReportTaskId first and adds the nine columns named here. Two files
        /// of the same task can coexist only if at least one of these values differs, for example
        /// the same report and period saved in two FileFormat values.
        /// </summary>
        [DevExpress.Xpo.IndexedAttribute("ReportId;ReportTemplateName;DataSource;TimeStart;TimeEnd;MeasureSchemeId;EquipId;FileFormat;StoreType", Name = @"iReportFile1", Unique = true)]
        [DevExpress.Xpo.AssociationAttribute("DbReportFileReferencesDbReportTask")]
        public DbReportTask ReportTaskId {
            get { return fReportTaskId; }
            set { SetPropertyValue<DbReportTask>("ReportTaskId", ref fReportTaskId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbReportFileReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbReportFileReferencesDbEquip")]
        public DbEquip EquipId {
            get { return fEquipId; }
            set { SetPropertyValue<DbEquip>("EquipId", ref fEquipId, value); }
        }
        /// <summary>
        /// DataSource, StoreType, FileFormat and Error are plain integer codes whose meaning is set
        /// by the code that fills them.
        /// </summary>
        public int DataSource {
            get { return fDataSource; }
            set { SetPropertyValue<int>("DataSource", ref fDataSource, value); }
        }
        /// <summary>
        /// Both times are non-nullable and part of the unique key. An unset value is
        /// DateTime.MinValue, and that still counts as a key value.
        /// </summary>
        public DateTime TimeStart {
            get { return fTimeStart; }
            set { SetPropertyValue<DateTime>("TimeStart", ref fTimeStart, value); }
        }
        public DateTime TimeEnd {
            get { return fTimeEnd; }
            set { SetPropertyValue<DateTime>("TimeEnd", ref fTimeEnd, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbReportFileReferencesDbReport")]
        public DbReport ReportId {
            get { return fReportId; }
            set { SetPropertyValue<DbReport>("ReportId", ref fReportId, value); }
        }
        /// <summary>
        /// The limit is 50 characters, the same as DbMeasureSchemeReport.ReportTemplateName, so a
        /// template name copied from there fits.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(50)]
        public string ReportTemplateName {
            get { return fReportTemplateName; }
            set { SetPropertyValue<string>("ReportTemplateName", ref fReportTemplateName, value); }
        }
        public int StoreType {
            get { return fStoreType; }
            set { SetPropertyValue<int>("StoreType", ref fStoreType, value); }
        }
        public int FileFormat {
            get { return fFileFormat; }
            set { SetPropertyValue<int>("FileFormat", ref fFileFormat, value); }
        }
        /// <summary>
        /// The error code is stored as given, and this class checks no value.
        /// </summary>
        public int Error {
            get { return fError; }
            set { SetPropertyValue<int>("Error", ref fError, value); }
        }
        /// <summary>
        /// Data is read through GetDelayedPropertyValue, so the content is fetched from the
        /// database on first access rather than with the row. The true argument makes an update
        /// write this column only when it was changed.
        /// </summary>
        [DevExpress.Xpo.DelayedAttribute(true)]
        [DevExpress.Xpo.SizeAttribute(DevExpress.Xpo.SizeAttribute.Unlimited)]
        [DevExpress.Xpo.MemberDesignTimeVisibilityAttribute(true)]
        public byte[] Data {
            get { return GetDelayedPropertyValue<byte[]>("Data"); }
            set { SetDelayedPropertyValue<byte[]>("Data", value); }
        }
        /// <summary>
        /// The path has unlimited length and is stored alongside Data. The class requires neither
        /// of the two to be set.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(DevExpress.Xpo.SizeAttribute.Unlimited)]
        public string FilePath {
            get { return fFilePath; }
            set { SetPropertyValue<string>("FilePath", ref fFilePath, value); }
        }
        /// <summary>
        /// SignFile is loaded on demand like Data and written only when it was modified. Unlimited
        /// size lets it hold a signature of any length.
        /// </summary>
        [DevExpress.Xpo.DelayedAttribute(true)]
        [DevExpress.Xpo.SizeAttribute(DevExpress.Xpo.SizeAttribute.Unlimited)]
        [DevExpress.Xpo.MemberDesignTimeVisibilityAttribute(true)]
        public byte[] SignFile {
            get { return GetDelayedPropertyValue<byte[]>("SignFile"); }
            set { SetDelayedPropertyValue<byte[]>("SignFile", value); }
        }
        /// <summary>
        /// This flag is part of the composite index with ReportTaskId declared on the class.
        /// </summary>
        public bool IsMailingDone {
            get { return fIsMailingDone; }
            set { SetPropertyValue<bool>("IsMailingDone", ref fIsMailingDone, value); }
        }
        /// <summary>
        /// Provides access to the names of persistent fields for the DbReportFile persistent class. 
        /// </summary>
        public class StoreFieldsClass {
            /// <summary>
            /// Each getter returns the literal member name, so callers can refer to columns without
            /// typing strings. Renaming a property also requires changing the matching literal
            /// here, since nothing ties the two together.
            /// </summary>
            public string ReportTaskId {
                get { 
						return "ReportTaskId";
				}
            }
            public string ReportId {
                get { 
						return "ReportId";
				}
            }
            public string ReportTemplateName {
                get { 
						return "ReportTemplateName";
				}
            }
            public string Error {
                get { 
						return "Error";
				}
            }
            public string DataSource {
                get { 
						return "DataSource";
				}
            }
            public string TimeStart {
                get { 
						return "TimeStart";
				}
            }
            public string TimeEnd {
                get { 
						return "TimeEnd";
				}
            }
            public string MeasureSchemeId {
                get { 
						return "MeasureSchemeId";
				}
            }
            public string EquipId {
                get { 
						return "EquipId";
				}
            }
            public string StoreType {
                get { 
						return "StoreType";
				}
            }
            public string FileFormat {
                get { 
						return "FileFormat";
				}
            }
            public string FilePath {
                get { 
						return "FilePath";
				}
            }
            public string Data {
                get { 
						return "Data";
				}
            }
            public string SignFile {
                get { 
						return "SignFile";
				}
            }
        }
        
        /// <summary>
        /// Provides access to the names of persistent fields and collections as strongly-typed OperandProperty instances, which can be used within a query. 
        /// </summary>
        public class FieldsClass : DevExpress.Xpo.PersistentBase.FieldsClass {
            /// <summary>
            /// The parameterless form yields operands for members of DbReportFile itself. The
            /// string form takes a path prefix for use through a reference to a report file.
            /// </summary>
            public FieldsClass() : 
                    base() {
            }
            public FieldsClass(string propertyName) : 
                    base(propertyName) {
            }
            /// <summary>
            /// GetNestedName joins the constructor's prefix with the stored name. With no prefix
            /// the operand is "ReportTaskId"; with the prefix "ReportFile" it is
            /// "ReportFile.ReportTaskId". Every read builds a new OperandProperty.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty ReportTaskId { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.ReportTaskId)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty ReportId { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.ReportId)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty ReportTemplateName { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.ReportTemplateName)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty Error { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.Error)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty DataSource { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.DataSource)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty TimeStart { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.TimeStart)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty TimeEnd { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.TimeEnd)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty MeasureSchemeId { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.MeasureSchemeId)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty EquipId { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.EquipId)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty StoreType { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.StoreType)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty FileFormat { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.FileFormat)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty FilePath { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.FilePath)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty Data { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.Data)); 
				}
            }
            public DevExpress.Data.Filtering.OperandProperty SignFile { 
						get { 
						return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StoreFields.SignFile)); 
				}
            }
        }
    }

}
