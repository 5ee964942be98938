/*
 * Persists one report-generation task as an XPO object in the ReportTask table. It holds its
 * schedule, data source, run, storage and mailing settings as plain columns, and links to child
 * rows through six association collections. Every setter goes through SetPropertyValue, so the
 * owning Session tracks each change and saves it on commit, while the RowVersion column guards
 * against concurrent updates. MeasureUnits stores XML text, and GetMeasureUnits turns it into a
 * map from unit group type to unit info by resolving numeric ids through MeasureUnitHelper. The
 * child classes in this folder point back here by the association names used on the collections.
 */
#region using

using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

#endregion

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Задание для формирования отчетов
	/// </summary>
	[Obfuscation]
	[Persistent("ReportTask"), OptimisticLocking("RowVersion")]
	[Custom("NotNull", "Name")]
	public class DbReportTask : XPLiteObject
	{
		/// <summary>
		/// Backing fields for the persistent properties below; inside this class they are assigned
		/// only through SetPropertyValue in the setters, so the session sees each change.
		/// </summary>
		private int fId;
		private string fName;
		private Boolean fActive;
		private DateTime fTimeStart;
		private DateTime? fTimeEnd;
		private int fDataSource;
		private int fPeriodType;
		private string fPeriodTimeSpan;
		private int? fPeriodDay;
		private int? fPeriodMonth;
		private int fTimeType;
		private int fSourceEquip;
		private int fSourceMeasureScheme;
		private Boolean fAddEmptyRows;
		private Boolean fEnableCalcWhenIdle;
		private Boolean fAverageMassTemperature;
		private string fMeasureUnits;
		private int fSeasons;
		private int fStoreType;
		private int fRunType;
		private string fRunDataWaitTimeSpan;
		private int? fRunPeriod;
		private int? fRunDay;
		private int? fRunMonth;
		private string fRunTimeSpan;
		private Boolean fIsMailingEnabled;
		private int? fMailingFileFormat;
		private string fMailingSubject;
		private Boolean fMailingAllowZip;
		private DbReportFileNameTemplate fNameTemplateIdEqParSheet;
		private DbReportFileNameTemplate fNameTemplateIdMsParSheet;

		/// <summary>
		/// Each instance is bound to the given Session, which loads, tracks and commits it.
		/// </summary>
		public DbReportTask(Session session) : base(session) { }
		
		/// <summary>
		/// XPO calls AfterConstruction only for objects newly created in code, not for objects
		/// loaded from the database, so defaults for new tasks belong here; it adds nothing beyond
		/// the base behaviour.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }

		/// <summary>
		/// Builds a new dictionary on every call; changing the returned map does not write anything
		/// back to MeasureUnits.
		/// </summary>
		public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> GetMeasureUnits()
		{
			var ret = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
			// A MeasureUnits value that fails this check returns an empty dictionary without any
			// parsing.
			if (!StringHelper.IsNullOrWhiteSpace(MeasureUnits))
			{
				// XElement.Parse throws on malformed XML, so a bad stored value surfaces as an
				// exception here rather than as an empty result.
				XElement element = XElement.Parse(MeasureUnits);
				// Reads only direct children named MeasureUnit; the root element's own name is not
				// checked and deeper nested elements are ignored.
				foreach (XElement xMeasureUnit in element.Elements("MeasureUnit"))
				{
					XAttribute xGroup = xMeasureUnit.Attribute("Group");
					// A missing or non-integer Group attribute skips the element silently, with no
					// error.
					if (xGroup != null)
						if (Int32.TryParse(xGroup.Value, out var intGroupId))
						{
							// An element whose group id is not found is skipped as well.
							MeasureUnitGroupInfo measureUnitGroupInfo = MeasureUnitHelper.FindMeasureUnitGroup(intGroupId, false);
							if (measureUnitGroupInfo != null)
							{
								XAttribute xType = xMeasureUnit.Attribute("Type");
								if (xType != null)
									if (Int32.TryParse(xType.Value, out var intTypeId))
									{
										// The Type attribute gets the same treatment: if it is
										// missing, is not an integer or has no matching unit, the
										// element is skipped.
										var measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(intTypeId, false);
										if (measureUnitInfo != null)
										{
											// The key is the resolved group's Type, not the parsed
											// id, and a later element for the same group type
											// overwrites an earlier one. For example, Group="3"
											// Type="7" maps group 3's Type to unit 7, and a
											// following element whose group has the same Type
											// replaces that entry.
											ret[measureUnitGroupInfo.Type] = measureUnitInfo;
										}
									}
							}
						}
				}
			}
			return ret;
		}

		/// <summary>
		/// Integer key generated automatically; a new task receives its value when it is saved.
		/// </summary>
		[Key(AutoGenerate = true)]
		public int Id
        {
			get { return fId; }
			set { SetPropertyValue<int>("Id", ref fId, value); }
		}

		/// <summary>
		/// Column length is 50 characters, and the class-level Custom attribute marks Name as
		/// NotNull.
		/// </summary>
		[Size(50)]
		public string Name
        {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}

		public Boolean Active
        {
			get { return fActive; }
			set { SetPropertyValue<Boolean>("Active", ref fActive, value); }
		}
		
		public DateTime TimeStart
        {
			get { return fTimeStart; }
			set { SetPropertyValue<DateTime>("TimeStart", ref fTimeStart, value); }
		}

		/// <summary>
		/// Nullable, so a task can be stored with no end time.
		/// </summary>
		public DateTime? TimeEnd
        {
			get { return fTimeEnd; }
			set { SetPropertyValue<DateTime?>("TimeEnd", ref fTimeEnd, value); }
		}
		
		/// <summary>
		/// DataSource and the other integer settings below are stored as plain integers, and
		/// nothing in this class checks their range.
		/// </summary>
		public int DataSource
        {
			get { return fDataSource; }
			set { SetPropertyValue<int>("DataSource", ref fDataSource, value); }
		}

		public int PeriodType
        {
			get { return fPeriodType; }
			set { SetPropertyValue<int>("PeriodType", ref fPeriodType, value); }
		}

		/// <summary>
		/// Stored as text of at most 8 characters rather than as a TimeSpan; RunDataWaitTimeSpan
		/// and RunTimeSpan use the same form.
		/// </summary>
		[Size(8)]
		public string PeriodTimeSpan
        {
			get { return fPeriodTimeSpan; }
			set { SetPropertyValue<string>("PeriodTimeSpan", ref fPeriodTimeSpan, value); }
		}

		/// <summary>
		/// PeriodDay and PeriodMonth are nullable, so either one can be left unset.
		/// </summary>
		public int? PeriodDay
        {
			get { return fPeriodDay; }
			set { SetPropertyValue<int?>("PeriodDay", ref fPeriodDay, value); }
		}

		public int? PeriodMonth
        {
			get { return fPeriodMonth; }
			set { SetPropertyValue<int?>("PeriodMonth", ref fPeriodMonth, value); }
		}

		public int TimeType
        {
			get { return fTimeType; }
			set { SetPropertyValue<int>("TimeType", ref fTimeType, value); }
		}

		public int SourceEquip
		{
			get { return fSourceEquip; }
			set { SetPropertyValue<int>("SourceEquip", ref fSourceEquip, value); }
		}

		public int SourceMeasureScheme
		{
			get { return fSourceMeasureScheme; }
			set { SetPropertyValue<int>("SourceMeasureScheme", ref fSourceMeasureScheme, value); }
		}

		public Boolean AddEmptyRows
		{
			get { return fAddEmptyRows; }
			set { SetPropertyValue<Boolean>("AddEmptyRows", ref fAddEmptyRows, value); }
		}

		public Boolean EnableCalcWhenIdle
		{
			get { return fEnableCalcWhenIdle; }
			set { SetPropertyValue<Boolean>("EnableCalcWhenIdle", ref fEnableCalcWhenIdle, value); }
		}

		/// <summary>
		/// Считать средневзвешенную по массе температуру.
		/// </summary>
		public Boolean AverageMassTemperature
		{
			get { return fAverageMassTemperature; }
			set { SetPropertyValue<Boolean>("AverageMassTemperature", ref fAverageMassTemperature, value); }
		}

		/// <summary>
		/// Unlimited size maps to a large text column; GetMeasureUnits reads it as XML whose
		/// MeasureUnit elements carry integer Group and Type attributes.
		/// </summary>
		[Size(SizeAttribute.Unlimited)]
		public string MeasureUnits
        {
			get { return fMeasureUnits; }
			set { SetPropertyValue<string>("MeasureUnits", ref fMeasureUnits, value); }
		}

		public int Seasons
		{
			get { return fSeasons; }
			set { SetPropertyValue<int>("Seasons", ref fSeasons, value); }
		}

		public int StoreType
		{
			get { return fStoreType; }
			set { SetPropertyValue<int>("StoreType", ref fStoreType, value); }
		}
		
		public int RunType
        {
			get { return fRunType; }
			set { SetPropertyValue<int>("RunType", ref fRunType, value); }
		}
		
		[Size(8)]
		public string RunDataWaitTimeSpan
        {
			get { return fRunDataWaitTimeSpan; }
			set { SetPropertyValue<string>("RunDataWaitTimeSpan", ref fRunDataWaitTimeSpan, value); }
		}
		
		/// <summary>
		/// RunPeriod, RunDay and RunMonth are nullable and can be left unset.
		/// </summary>
		public int? RunPeriod
        {
			get { return fRunPeriod; }
			set { SetPropertyValue<int?>("RunPeriod", ref fRunPeriod, value); }
		}

		public int? RunDay
        {
			get { return fRunDay; }
			set { SetPropertyValue<int?>("RunDay", ref fRunDay, value); }
		}

		public int? RunMonth
        {
			get { return fRunMonth; }
			set { SetPropertyValue<int?>("RunMonth", ref fRunMonth, value); }
		}
		
		[Size(8)]
		public string RunTimeSpan
        {
			get { return fRunTimeSpan; }
			set { SetPropertyValue<string>("RunTimeSpan", ref fRunTimeSpan, value); }
		}

		public Boolean IsMailingEnabled
		{
			get { return fIsMailingEnabled; }
			set { SetPropertyValue<Boolean>("IsMailingEnabled", ref fIsMailingEnabled, value); }
		}
		/// <summary>
		/// Nullable, so a task can have mailing enabled with no file format; nothing in this class
		/// ties the two values together.
		/// </summary>
		public int? MailingFileFormat
		{
			get { return fMailingFileFormat; }
			set { SetPropertyValue<int?>("MailingFileFormat", ref fMailingFileFormat, value); }
		}

		/// <summary>
		/// Subject text is limited to 255 characters.
		/// </summary>
		[Size(255)]
		public string MailingSubject
		{
			get { return fMailingSubject; }
			set { SetPropertyValue<string>("MailingSubject", ref fMailingSubject, value); }
		}

		public Boolean MailingAllowZip
		{
			get { return fMailingAllowZip; }
			set { SetPropertyValue<Boolean>("MailingAllowZip", ref fMailingAllowZip, value); }
		}

		/// <summary>
		/// Two separate associations to DbReportFileNameTemplate need distinct names, which is why
		/// this one and the next differ only by a trailing 1; renaming either one breaks its
		/// pairing with the template side.
		/// </summary>
		[Association("DbReportTaskReferencesDbReportFileNameTemplate")]
		public DbReportFileNameTemplate NameTemplateIdEqParSheet
        {
			get { return fNameTemplateIdEqParSheet; }
			set { SetPropertyValue<DbReportFileNameTemplate>("NameTemplateIdEqParSheet", ref fNameTemplateIdEqParSheet, value); }
		}

		[Association("DbReportTaskReferencesDbReportFileNameTemplate1")]
		public DbReportFileNameTemplate NameTemplateIdMsParSheet
        {
			get { return fNameTemplateIdMsParSheet; }
			set { SetPropertyValue<DbReportFileNameTemplate>("NameTemplateIdMsParSheet", ref fNameTemplateIdMsParSheet, value); }
		}

		/// <summary>
		/// Each association name here must equal the one on the child class's back-reference
		/// property, or XPO cannot pair the two ends; GetCollection loads the children when the
		/// collection is first accessed.
		/// </summary>
		[Association("DbReportTaskMeasureSchemeReferencesDbReportTask")]
		public XPCollection<DbReportTaskMeasureScheme> ReportTaskMeasureSchemes
		{
			get { return GetCollection<DbReportTaskMeasureScheme>("ReportTaskMeasureSchemes"); }
		}

		[Association("DbReportTaskEquipReferencesDbReportTask")]
		public XPCollection<DbReportTaskEquip> ReportTaskEquips
		{
			get { return GetCollection<DbReportTaskEquip>("ReportTaskEquips"); }
		}

		[Association("DbReportTaskEquipListReferencesDbReportTask")]
		public XPCollection<DbReportTaskEquipList> ReportTaskEquipLists
		{
			get { return GetCollection<DbReportTaskEquipList>("ReportTaskEquipLists"); }
		}

		[Association("DbReportTaskMeasureSchemeListReferencesDbReportTask")]
		public XPCollection<DbReportTaskMeasureSchemeList> ReportTaskMeasureSchemeLists
		{
			get { return GetCollection<DbReportTaskMeasureSchemeList>("ReportTaskMeasureSchemeLists"); }
		}

		[Association("DbReportTaskMailingItemReferencesDbReportTask")]
		public XPCollection<DbReportTaskMailingItem> ReportTaskMailingItems
		{
			get { return GetCollection<DbReportTaskMailingItem>("ReportTaskMailingItems"); }
		}

		[Association("DbReportFileReferencesDbReportTask")]
		public XPCollection<DbReportFile> ReportFiles
		{
			get { return GetCollection<DbReportFile>("ReportFiles"); }
		}
	}
}
