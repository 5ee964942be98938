/*
 * Maps a row of the Report table: a named report with its binary Template, descriptive text,
 * several int columns and a unique Guid string. Collections give the link rows from other tables
 * that reference the report. Saves are version-checked on RowVersion, and the Template column is
 * read from the database only when its getter is first used.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbReport.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[PersistentAttribute(@"Report"), CustomAttribute(@"NotNull", @"RowVersion,Name,Guid,Template"), OptimisticLocking(@"RowVersion")]
	public class DbReport : XPLiteObject, IIdProvider {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		string fName;
		[Size(128)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
		}
		bool fIsSystem;
		public bool IsSystem {
			get { return fIsSystem; }
			set { SetPropertyValue<bool>(nameof(IsSystem), ref fIsSystem, value); }
		}
		int fDataSource;
		public int DataSource {
			get { return fDataSource; }
			set { SetPropertyValue<int>(nameof(DataSource), ref fDataSource, value); }
		}
		string fDescription;
		[Size(128)]
		public string Description {
			get { return fDescription; }
			set { SetPropertyValue<string>(nameof(Description), ref fDescription, value); }
		}
		/// <summary>
		/// Stored as a plain int. Nothing in this class computes or checks it against Template, so
		/// the code that writes Template has to keep it in step.
		/// </summary>
		int fCrc;
		public int Crc {
			get { return fCrc; }
			set { SetPropertyValue<int>(nameof(Crc), ref fCrc, value); }
		}
		/// <summary>
		/// The unique index iReport1 allows one report per Guid value. Size(36) fits a GUID written
		/// in its hyphenated text form, e.g. 8-4-4-4-12 hex digits.
		/// </summary>
		string fGuid;
		[Indexed(Name = @"iReport1", Unique = true), Size(36)]
		public string Guid {
			get { return fGuid; }
			set { SetPropertyValue<string>(nameof(Guid), ref fGuid, value); }
		}
		/// <summary>
		/// Delayed(true) leaves the bytes out of the normal row load and fetches them with a
		/// separate query on first read. That is why this property has no backing field and goes
		/// through the delayed-value helpers. MemberDesignTimeVisibility(true) keeps it visible in
		/// designers.
		/// </summary>
		[Delayed(true), MemberDesignTimeVisibility(true), Size(SizeAttribute.Unlimited)]
		public byte[] Template {
			get { return GetDelayedPropertyValue<byte[]>(nameof(Template)); }
			set { SetDelayedPropertyValue<byte[]>(nameof(Template), value); }
		}
		int fReportObjectType;
		public int ReportObjectType {
			get { return fReportObjectType; }
			set { SetPropertyValue<int>(nameof(ReportObjectType), ref fReportObjectType, value); }
		}
		int fReportType;
		public int ReportType {
			get { return fReportType; }
			set { SetPropertyValue<int>(nameof(ReportType), ref fReportType, value); }
		}
		[Association("DbEquipReportReferencesDbReport")]
		public XPCollection<DbEquipReport> EquipReports { get { return GetCollection<DbEquipReport>(nameof(EquipReports)); } }
		[Association("DbUserReportReferencesDbReport")]
		public XPCollection<DbUserReport> UserReports { get { return GetCollection<DbUserReport>(nameof(UserReports)); } }
		[Association("DbMeasureSchemeReportReferencesDbReport")]
		public XPCollection<DbMeasureSchemeReport> MeasureSchemeReports { get { return GetCollection<DbMeasureSchemeReport>(nameof(MeasureSchemeReports)); } }
		[Association("DbReportFileReferencesDbReport")]
		public XPCollection<DbReportFile> ReportFiles { get { return GetCollection<DbReportFile>(nameof(ReportFiles)); } }
		[Association("DbReportItemReferencesDbReport")]
		public XPCollection<DbReportItem> ReportItems { get { return GetCollection<DbReportItem>(nameof(ReportItems)); } }
		[Association("DbSchemeReportReferencesDbReport")]
		public XPCollection<DbSchemeReport> SchemeReports { get { return GetCollection<DbSchemeReport>(nameof(SchemeReports)); } }
		public DbReport(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
