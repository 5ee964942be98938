/*
 * Maps one row of the table named "Узлы" to an XPO object that DevExpress Session code can load,
 * edit and save. Every property stores its value in a private field and writes through
 * SetPropertyValue, so the owning session is notified of each change. Properties with a Persistent
 * attribute bind to a column whose name differs from the property name. All others bind to a
 * column named exactly like the property. The class holds only columns, with no behaviour of its
 * own.
 */
namespace ObvaTo.External.ObvaTo3
{
	using DevExpress.Xpo;
	using DevExpress.Data.Filtering;
	using DevExpress.Xpo.Metadata;

    /// <summary>
    /// The Persistent attribute on the class sets the table name; without it XPO would look for a
    /// table named after the class. Because XPLiteObject is the base, XPO adds no
    /// optimistic-locking or deferred-deletion columns, so the table needs only the columns
    /// declared here.
    /// </summary>
    [Persistent("Узлы")]
	public class DbSp3Node : XPLiteObject
	{
		/// <summary>
		/// XPO builds loaded objects through this Session constructor, so it must stay; each
		/// instance belongs to the session passed in and is saved through that session or unit of
		/// work.
		/// </summary>
		public DbSp3Node(Session session) : base(session) { }
		/// <summary>
		/// AfterConstruction runs for objects created in code, not for rows loaded from the
		/// database, so defaults for new nodes belong here after the base call.
		/// </summary>
		public override void AfterConstruction() { base.AfterConstruction(); }

		/// <summary>
		/// Backing field read by the getter; write it only through the property so change tracking
		/// sees the new value.
		/// </summary>
		int fId;
		[Key(true)]
		[Persistent("КодУзла")]
		public int Id
		{
			get => fId;
			// SetPropertyValue assigns the field and raises the change notification the session
			// uses to know this object is modified; a plain field assignment would skip that
			// notification.
			set => SetPropertyValue<int>(nameof(Id), ref fId, value);
		}		string fName;
		/// <summary>
		/// Size(80) sets the column length XPO uses for this string; string properties without a
		/// Size attribute get XPO's default length of 100 instead.
		/// </summary>
		[Size(80)]
		[Persistent("ИмяУзла")]
		public string Name
		{
			get => fName;
			set => SetPropertyValue<string>(nameof(Name), ref fName, value);
		}		int fКодПодключения;
		/// <summary>
		/// No Persistent attribute here, so the column name is the property name itself; renaming
		/// the property changes the column XPO binds to.
		/// </summary>
		public int КодПодключения
		{
			get => fКодПодключения;
			set => SetPropertyValue<int>(nameof(КодПодключения), ref fКодПодключения, value);
		}		string fLabel;
		[Size(20)]
		[Persistent("Метка")]
		public string Label
		{
			get => fLabel;
			set => SetPropertyValue<string>(nameof(Label), ref fLabel, value);
		}		int fEquipTypeId;
		/// <summary>
		/// The column name differs from the property name, and XPO criteria and sorting use the
		/// property name EquipTypeId, not the column name.
		/// </summary>
		[Persistent("КодТипаПрибора")]
		public int EquipTypeId
		{
			get => fEquipTypeId;
			set => SetPropertyValue<int>(nameof(EquipTypeId), ref fEquipTypeId, value);
		}		int fEquipId;
		/// <summary>
		/// Bound to a different column from EquipTypeId even though both are plain ints; a node
		/// carries both values independently.
		/// </summary>
		[Persistent("КодПрибораSpnet")]
		public int EquipId
		{
			get => fEquipId;
			set => SetPropertyValue<int>(nameof(EquipId), ref fEquipId, value);
		}		string fTableNameDay;
		/// <summary>
		/// Holds a table name as text of up to 50 characters; this class does nothing with the
		/// value beyond storing it.
		/// </summary>
		[Size(50)]
		[Persistent("ИмяТаблицыСуточной")]
		public string TableNameDay
		{
			get => fTableNameDay;
			set => SetPropertyValue<string>(nameof(TableNameDay), ref fTableNameDay, value);
		}		string fTableNameHour;
		/// <summary>
		/// Same length limit and storage as TableNameDay, in its own column.
		/// </summary>
		[Size(50)]
		[Persistent("ИмяТаблицыЧасовой")]
		public string TableNameHour
		{
			get => fTableNameHour;
			set => SetPropertyValue<string>(nameof(TableNameHour), ref fTableNameHour, value);
		}		int fContractDay;
		/// <summary>
		/// A non-nullable int, so a node created in code and never assigned saves 0 here rather
		/// than NULL.
		/// </summary>
		[Persistent("РасчетныйДень")]
		public int ContractDay
		{
			get => fContractDay;
			set => SetPropertyValue<int>(nameof(ContractDay), ref fContractDay, value);
		}		int fContractHour;
		/// <summary>
		/// Like ContractDay, a plain int column that defaults to 0 on new objects.
		/// </summary>
		[Persistent("РасчетныйЧас")]
		public int ContractHour
		{
			get => fContractHour;
			set => SetPropertyValue<int>(nameof(ContractHour), ref fContractHour, value);
		}		string fТлфНомер;
		/// <summary>
		/// Stored in a column named after the property, with a limit of 50 characters.
		/// </summary>
		[Size(50)]
		public string ТлфНомер
		{
			get => fТлфНомер;
			set => SetPropertyValue<string>(nameof(ТлфНомер), ref fТлфНомер, value);
		}		int fКодСезона;
		public int КодСезона
		{
			get => fКодСезона;
			set => SetPropertyValue<int>(nameof(КодСезона), ref fКодСезона, value);
		}		int fКодЧасовогоОтчета1;
		public int КодЧасовогоОтчета1
		{
			get => fКодЧасовогоОтчета1;
			set => SetPropertyValue<int>(nameof(КодЧасовогоОтчета1), ref fКодЧасовогоОтчета1, value);
		}		int fКодСуточногоОтчета1;
		public int КодСуточногоОтчета1
		{
			get => fКодСуточногоОтчета1;
			set => SetPropertyValue<int>(nameof(КодСуточногоОтчета1), ref fКодСуточногоОтчета1, value);
		}		int fCOM;
		/// <summary>
		/// Plain int column named after the property; a node not given a value saves 0.
		/// </summary>
		public int COM
		{
			get => fCOM;
			set => SetPropertyValue<int>(nameof(COM), ref fCOM, value);
		}		int fСкоростьПорта;
		public int СкоростьПорта
		{
			get => fСкоростьПорта;
			set => SetPropertyValue<int>(nameof(СкоростьПорта), ref fСкоростьПорта, value);
		}		int? fVersionGroup;
		/// <summary>
		/// Nullable int, so unlike the plain int columns above an unset value is stored as NULL,
		/// and readers must handle a null value.
		/// </summary>
		[Persistent("КодВерсииПрибора")]
		public int? VersionGroup
		{
			get => fVersionGroup;
			set => SetPropertyValue<int?>(nameof(VersionGroup), ref fVersionGroup, value);
		}		int? fIntUnitCode1;
		/// <summary>
		/// First of ten nullable unit-code columns numbered 1 to 10; each one is independent and
		/// may be NULL on its own.
		/// </summary>
		[Persistent("КодЕдиниц1")]
		public int? IntUnitCode1
		{
			get => fIntUnitCode1;
			set => SetPropertyValue<int?>(nameof(IntUnitCode1), ref fIntUnitCode1, value);
		}		int? fIntUnitCode2;
		[Persistent("КодЕдиниц2")]
		public int? IntUnitCode2
		{
			get => fIntUnitCode2;
			set => SetPropertyValue<int?>(nameof(IntUnitCode2), ref fIntUnitCode2, value);
		}		int? fIntUnitCode3;
		[Persistent("КодЕдиниц3")]
		public int? IntUnitCode3
		{
			get => fIntUnitCode3;
			set => SetPropertyValue<int?>(nameof(IntUnitCode3), ref fIntUnitCode3, value);
		}		int? fIntUnitCode4;
		[Persistent("КодЕдиниц4")]
		public int? IntUnitCode4
		{
			get => fIntUnitCode4;
			set => SetPropertyValue<int?>(nameof(IntUnitCode4), ref fIntUnitCode4, value);
		}		int? fIntUnitCode5;
		[Persistent("КодЕдиниц5")]
		public int? IntUnitCode5
		{
			get => fIntUnitCode5;
			set => SetPropertyValue<int?>(nameof(IntUnitCode5), ref fIntUnitCode5, value);
		}		int? fIntUnitCode6;
		[Persistent("КодЕдиниц6")]
		public int? IntUnitCode6
		{
			get => fIntUnitCode6;
			set => SetPropertyValue<int?>(nameof(IntUnitCode6), ref fIntUnitCode6, value);
		}		int? fIntUnitCode7;
		[Persistent("КодЕдиниц7")]
		public int? IntUnitCode7
		{
			get => fIntUnitCode7;
			set => SetPropertyValue<int?>(nameof(IntUnitCode7), ref fIntUnitCode7, value);
		}		int? fIntUnitCode8;
		[Persistent("КодЕдиниц8")]
		public int? IntUnitCode8
		{
			get => fIntUnitCode8;
			set => SetPropertyValue<int?>(nameof(IntUnitCode8), ref fIntUnitCode8, value);
		}		int? fIntUnitCode9;
		[Persistent("КодЕдиниц9")]
		public int? IntUnitCode9
		{
			get => fIntUnitCode9;
			set => SetPropertyValue<int?>(nameof(IntUnitCode9), ref fIntUnitCode9, value);
		}		int? fIntUnitCode10;
		[Persistent("КодЕдиниц10")]
		public int? IntUnitCode10
		{
			get => fIntUnitCode10;
			set => SetPropertyValue<int?>(nameof(IntUnitCode10), ref fIntUnitCode10, value);
		}		bool fAutoGetUnits;
		/// <summary>
		/// Boolean column; new nodes save false unless it is set.
		/// </summary>
		[Persistent("ПолучитьЕдиницы")]
		public bool AutoGetUnits
		{
			get => fAutoGetUnits;
			set => SetPropertyValue<bool>(nameof(AutoGetUnits), ref fAutoGetUnits, value);
		}		int? fMode;
		/// <summary>
		/// Nullable like VersionGroup, so a missing value stays NULL instead of becoming 0.
		/// </summary>
		[Persistent("КодРежима")]
		public int? Mode
		{
			get => fMode;
			set => SetPropertyValue<int?>(nameof(Mode), ref fMode, value);
		}		string fФормула1;
		/// <summary>
		/// String column named after the property, with a limit of 50 characters.
		/// </summary>
		[Size(50)]
		public string Формула1
		{
			get => fФормула1;
			set => SetPropertyValue<string>(nameof(Формула1), ref fФормула1, value);
		}		string fФормула2;
		[Size(50)]
		public string Формула2
		{
			get => fФормула2;
			set => SetPropertyValue<string>(nameof(Формула2), ref fФормула2, value);
		}		string fТекст1М;
		/// <summary>
		/// First of twenty text columns suffixed М, numbered 1 to 20, each limited to 50 characters
		/// and bound to the column of the same name.
		/// </summary>
		[Size(50)]
		public string Текст1М
		{
			get => fТекст1М;
			set => SetPropertyValue<string>(nameof(Текст1М), ref fТекст1М, value);
		}		string fТекст2М;
		[Size(50)]
		public string Текст2М
		{
			get => fТекст2М;
			set => SetPropertyValue<string>(nameof(Текст2М), ref fТекст2М, value);
		}		string fТекст3М;
		[Size(50)]
		public string Текст3М
		{
			get => fТекст3М;
			set => SetPropertyValue<string>(nameof(Текст3М), ref fТекст3М, value);
		}		string fТекст4М;
		[Size(50)]
		public string Текст4М
		{
			get => fТекст4М;
			set => SetPropertyValue<string>(nameof(Текст4М), ref fТекст4М, value);
		}		string fТекст5М;
		[Size(50)]
		public string Текст5М
		{
			get => fТекст5М;
			set => SetPropertyValue<string>(nameof(Текст5М), ref fТекст5М, value);
		}		string fТекст6М;
		[Size(50)]
		public string Текст6М
		{
			get => fТекст6М;
			set => SetPropertyValue<string>(nameof(Текст6М), ref fТекст6М, value);
		}		string fТекст7М;
		[Size(50)]
		public string Текст7М
		{
			get => fТекст7М;
			set => SetPropertyValue<string>(nameof(Текст7М), ref fТекст7М, value);
		}		string fТекст8М;
		[Size(50)]
		public string Текст8М
		{
			get => fТекст8М;
			set => SetPropertyValue<string>(nameof(Текст8М), ref fТекст8М, value);
		}		string fТекст9М;
		[Size(50)]
		public string Текст9М
		{
			get => fТекст9М;
			set => SetPropertyValue<string>(nameof(Текст9М), ref fТекст9М, value);
		}		string fТекст10М;
		[Size(50)]
		public string Текст10М
		{
			get => fТекст10М;
			set => SetPropertyValue<string>(nameof(Текст10М), ref fТекст10М, value);
		}		string fТекст11М;
		[Size(50)]
		public string Текст11М
		{
			get => fТекст11М;
			set => SetPropertyValue<string>(nameof(Текст11М), ref fТекст11М, value);
		}		string fТекст12М;
		[Size(50)]
		public string Текст12М
		{
			get => fТекст12М;
			set => SetPropertyValue<string>(nameof(Текст12М), ref fТекст12М, value);
		}		string fТекст13М;
		[Size(50)]
		public string Текст13М
		{
			get => fТекст13М;
			set => SetPropertyValue<string>(nameof(Текст13М), ref fТекст13М, value);
		}		string fТекст14М;
		[Size(50)]
		public string Текст14М
		{
			get => fТекст14М;
			set => SetPropertyValue<string>(nameof(Текст14М), ref fТекст14М, value);
		}		string fТекст15М;
		[Size(50)]
		public string Текст15М
		{
			get => fТекст15М;
			set => SetPropertyValue<string>(nameof(Текст15М), ref fТекст15М, value);
		}		string fТекст16М;
		[Size(50)]
		public string Текст16М
		{
			get => fТекст16М;
			set => SetPropertyValue<string>(nameof(Текст16М), ref fТекст16М, value);
		}		string fТекст17М;
		[Size(50)]
		public string Текст17М
		{
			get => fТекст17М;
			set => SetPropertyValue<string>(nameof(Текст17М), ref fТекст17М, value);
		}		string fТекст18М;
		[Size(50)]
		public string Текст18М
		{
			get => fТекст18М;
			set => SetPropertyValue<string>(nameof(Текст18М), ref fТекст18М, value);
		}		string fТекст19М;
		[Size(50)]
		public string Текст19М
		{
			get => fТекст19М;
			set => SetPropertyValue<string>(nameof(Текст19М), ref fТекст19М, value);
		}		string fТекст20М;
		[Size(50)]
		public string Текст20М
		{
			get => fТекст20М;
			set => SetPropertyValue<string>(nameof(Текст20М), ref fТекст20М, value);
		}		float fЧисло1М;
		/// <summary>
		/// First of ten single-precision float columns suffixed М; float keeps about seven
		/// significant digits, so a value such as 0.1 is stored inexactly and equality tests on it
		/// can fail.
		/// </summary>
		public float Число1М
		{
			get => fЧисло1М;
			set => SetPropertyValue<float>(nameof(Число1М), ref fЧисло1М, value);
		}		
		float fЧисло2М;
		public float Число2М
		{
			get => fЧисло2М;
			set => SetPropertyValue<float>(nameof(Число2М), ref fЧисло2М, value);
		}		
		float fЧисло3М;
		public float Число3М
		{
			get => fЧисло3М;
			set => SetPropertyValue<float>(nameof(Число3М), ref fЧисло3М, value);
		}		
		float fЧисло4М;
		public float Число4М
		{
			get => fЧисло4М;
			set => SetPropertyValue<float>(nameof(Число4М), ref fЧисло4М, value);
		}		
		float fЧисло5М;
		public float Число5М
		{
			get => fЧисло5М;
			set => SetPropertyValue<float>(nameof(Число5М), ref fЧисло5М, value);
		}		
		float fЧисло6М;
		public float Число6М
		{
			get => fЧисло6М;
			set => SetPropertyValue<float>(nameof(Число6М), ref fЧисло6М, value);
		}		
		float fЧисло7М;
		public float Число7М
		{
			get => fЧисло7М;
			set => SetPropertyValue<float>(nameof(Число7М), ref fЧисло7М, value);
		}		
		float fЧисло8М;
		public float Число8М
		{
			get => fЧисло8М;
			set => SetPropertyValue<float>(nameof(Число8М), ref fЧисло8М, value);
		}		
		float fЧисло9М;
		public float Число9М
		{
			get => fЧисло9М;
			set => SetPropertyValue<float>(nameof(Число9М), ref fЧисло9М, value);
		}		
		float fЧисло10М;
		public float Число10М
		{
			get => fЧисло10М;
			set => SetPropertyValue<float>(nameof(Число10М), ref fЧисло10М, value);
		}		string fТекст1С;
		/// <summary>
		/// First of twenty text columns suffixed С. This set mirrors the М text set in count and
		/// length but binds to separate columns.
		/// </summary>
		[Size(50)]
		public string Текст1С
		{
			get => fТекст1С;
			set => SetPropertyValue<string>(nameof(Текст1С), ref fТекст1С, value);
		}		string fТекст2С;
		[Size(50)]
		public string Текст2С
		{
			get => fТекст2С;
			set => SetPropertyValue<string>(nameof(Текст2С), ref fТекст2С, value);
		}		string fТекст3С;
		[Size(50)]
		public string Текст3С
		{
			get => fТекст3С;
			set => SetPropertyValue<string>(nameof(Текст3С), ref fТекст3С, value);
		}		string fТекст4С;
		[Size(50)]
		public string Текст4С
		{
			get => fТекст4С;
			set => SetPropertyValue<string>(nameof(Текст4С), ref fТекст4С, value);
		}		string fТекст5С;
		[Size(50)]
		public string Текст5С
		{
			get => fТекст5С;
			set => SetPropertyValue<string>(nameof(Текст5С), ref fТекст5С, value);
		}		string fТекст6С;
		[Size(50)]
		public string Текст6С
		{
			get => fТекст6С;
			set => SetPropertyValue<string>(nameof(Текст6С), ref fТекст6С, value);
		}		string fТекст7С;
		[Size(50)]
		public string Текст7С
		{
			get => fТекст7С;
			set => SetPropertyValue<string>(nameof(Текст7С), ref fТекст7С, value);
		}		string fТекст8С;
		[Size(50)]
		public string Текст8С
		{
			get => fТекст8С;
			set => SetPropertyValue<string>(nameof(Текст8С), ref fТекст8С, value);
		}		string fТекст9С;
		[Size(50)]
		public string Текст9С
		{
			get => fТекст9С;
			set => SetPropertyValue<string>(nameof(Текст9С), ref fТекст9С, value);
		}		string fТекст10С;
		[Size(50)]
		public string Текст10С
		{
			get => fТекст10С;
			set => SetPropertyValue<string>(nameof(Текст10С), ref fТекст10С, value);
		}		string fТекст11С;
		[Size(50)]
		public string Текст11С
		{
			get => fТекст11С;
			set => SetPropertyValue<string>(nameof(Текст11С), ref fТекст11С, value);
		}		string fТекст12С;
		[Size(50)]
		public string Текст12С
		{
			get => fТекст12С;
			set => SetPropertyValue<string>(nameof(Текст12С), ref fТекст12С, value);
		}		string fТекст13С;
		[Size(50)]
		public string Текст13С
		{
			get => fТекст13С;
			set => SetPropertyValue<string>(nameof(Текст13С), ref fТекст13С, value);
		}		string fТекст14С;
		[Size(50)]
		public string Текст14С
		{
			get => fТекст14С;
			set => SetPropertyValue<string>(nameof(Текст14С), ref fТекст14С, value);
		}		string fТекст15С;
		[Size(50)]
		public string Текст15С
		{
			get => fТекст15С;
			set => SetPropertyValue<string>(nameof(Текст15С), ref fТекст15С, value);
		}		string fТекст16С;
		[Size(50)]
		public string Текст16С
		{
			get => fТекст16С;
			set => SetPropertyValue<string>(nameof(Текст16С), ref fТекст16С, value);
		}		string fТекст17С;
		[Size(50)]
		public string Текст17С
		{
			get => fТекст17С;
			set => SetPropertyValue<string>(nameof(Текст17С), ref fТекст17С, value);
		}		string fТекст18С;
		[Size(50)]
		public string Текст18С
		{
			get => fТекст18С;
			set => SetPropertyValue<string>(nameof(Текст18С), ref fТекст18С, value);
		}		string fТекст19С;
		[Size(50)]
		public string Текст19С
		{
			get => fТекст19С;
			set => SetPropertyValue<string>(nameof(Текст19С), ref fТекст19С, value);
		}		string fТекст20С;
		[Size(50)]
		public string Текст20С
		{
			get => fТекст20С;
			set => SetPropertyValue<string>(nameof(Текст20С), ref fТекст20С, value);
		}		float fЧисло1С;
		/// <summary>
		/// First of ten float columns suffixed С, with the same precision limits as the М numbers.
		/// </summary>
		public float Число1С
		{
			get => fЧисло1С;
			set => SetPropertyValue<float>(nameof(Число1С), ref fЧисло1С, value);
		}		
		float fЧисло2С;
		public float Число2С
		{
			get => fЧисло2С;
			set => SetPropertyValue<float>(nameof(Число2С), ref fЧисло2С, value);
		}		
		float fЧисло3С;
		public float Число3С
		{
			get => fЧисло3С;
			set => SetPropertyValue<float>(nameof(Число3С), ref fЧисло3С, value);
		}		
		float fЧисло4С;
		public float Число4С
		{
			get => fЧисло4С;
			set => SetPropertyValue<float>(nameof(Число4С), ref fЧисло4С, value);
		}		
		float fЧисло5С;
		public float Число5С
		{
			get => fЧисло5С;
			set => SetPropertyValue<float>(nameof(Число5С), ref fЧисло5С, value);
		}		
		float fЧисло6С;
		public float Число6С
		{
			get => fЧисло6С;
			set => SetPropertyValue<float>(nameof(Число6С), ref fЧисло6С, value);
		}		
		float fЧисло7С;
		public float Число7С
		{
			get => fЧисло7С;
			set => SetPropertyValue<float>(nameof(Число7С), ref fЧисло7С, value);
		}		
		float fЧисло8С;
		public float Число8С
		{
			get => fЧисло8С;
			set => SetPropertyValue<float>(nameof(Число8С), ref fЧисло8С, value);
		}		
		float fЧисло9С;
		public float Число9С
		{
			get => fЧисло9С;
			set => SetPropertyValue<float>(nameof(Число9С), ref fЧисло9С, value);
		}		
		float fЧисло10С;
		public float Число10С
		{
			get => fЧисло10С;
			set => SetPropertyValue<float>(nameof(Число10С), ref fЧисло10С, value);
		}		string fРезультатОбмена;
		/// <summary>
		/// Result text limited to 80 characters, in a column named after the property.
		/// </summary>
		[Size(80)]
		public string РезультатОбмена
		{
			get => fРезультатОбмена;
			set => SetPropertyValue<string>(nameof(РезультатОбмена), ref fРезультатОбмена, value);
		}		int fПример;
		/// <summary>
		/// Plain int column named after the property; it defaults to 0 on new objects.
		/// </summary>
		public int Пример
		{
			get => fПример;
			set => SetPropertyValue<int>(nameof(Пример), ref fПример, value);
		}		int fКодОтчетаМесячного;
		/// <summary>
		/// Separate from the report codes higher up: this column and КодОтчетаСуточного below are
		/// different columns from КодСуточногоОтчета1, so setting one leaves the others unchanged.
		/// </summary>
		public int КодОтчетаМесячного
		{
			get => fКодОтчетаМесячного;
			set => SetPropertyValue<int>(nameof(КодОтчетаМесячного), ref fКодОтчетаМесячного, value);
		}		int fКодОтчетаСуточного;
		/// <summary>
		/// Last column of the class; like the other plain ints it saves 0 when never assigned.
		/// </summary>
		public int КодОтчетаСуточного
		{
			get => fКодОтчетаСуточного;
			set => SetPropertyValue<int>(nameof(КодОтчетаСуточного), ref fКодОтчетаСуточного, value);
		}	}

}
