/*
 * Describes one equipment type to the rest of the program: the constructor fills in its
 * capabilities, driver file, connection types, register maps, device settings, measurement
 * parameters, event groups and archive tables, and the overrides answer later questions about that
 * description. Settings read from the device pass through OnProcessEquipSettingResponses into an
 * EquipSettingsInfo, which OnCheckEquipSettings validates and OnGetTableSpan uses to pick one
 * archive's record interval. Parameter ids and names are the shared keys: responses are matched by
 * the ids given to DefineSettings, and OnDefineTable and OnGetEquipEvents find parameters and
 * event groups by the names registered in the constructor. Within the constructor, every lookup by
 * name or id comes after the matching definition.
 */
using System;

namespace ObvaTo.Data
{
	/// <summary>
	/// Класс с информацией о типе оборудования РБП
	/// </summary>
	public sealed class EquipTypeInfo_GallezaRBP : EquipTypeInfoGallezaModbus
	{
        #region Constructors

        /// <summary>
        /// Builds the whole description in one pass; the steps are ordered so that the
        /// MeasureParams and Tables lookups further down find entries already defined above them.
        /// </summary>
        internal EquipTypeInfo_GallezaRBP(EquipTypeInfoSettings settings) : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = "Rbp.dll";
            // ASDV is enabled for every connection case, while Ethernet_TFTP is registered only
            // with the AsAlone case.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            this.AllowProtocolMerge = true;
            this.DataBufferSize = 176;

			#region Group4Registers
			#region Группа 4
			// Only key 4 has entries here; 32790 and 32794 fall in the gap between the key-4
			// ranges 32774–32787 and 32798–49151 below, and 49268 and 49274 lie past the last
			// key-4 range, so none of the four is listed as absent.
			this.Group4Registers = new ReadOnlyDictionary<int, int[]>(new System.Collections.Generic.Dictionary<int, int[]>
			{
                {4, new int[] { 32790, 32794, 49268, 49274 } }
			});
			#endregion

			#region Не существующие регистры
			// Addresses to treat as absent, under keys 3 and 4; a single address is written as a
			// range whose start and end are equal, such as 7–7 or 16387–16387, while wide spans
			// such as 385–16383 cover whole blocks between the populated areas.
			this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new System.Collections.Generic.Dictionary<int, Range<int>[]>
			{
				{ 3, new Range<int>[]
				{
					new Range<int>(7, 7),
					new Range<int>(96, 106),
					new Range<int>(110, 112),
					new Range<int>(116, 118),
					new Range<int>(122, 127),
					new Range<int>(130, 141),
					new Range<int>(171, 197),
					new Range<int>(213, 213), new Range<int>(216, 217),
					new Range<int>(226, 227), new Range<int>(230, 231),
					new Range<int>(240, 241), new Range<int>(244, 245),
					new Range<int>(254, 255), new Range<int>(258, 259),
					new Range<int>(268, 269), new Range<int>(272, 273),
					new Range<int>(282, 283), new Range<int>(286, 287),
					new Range<int>(296, 297), new Range<int>(300, 301),
					new Range<int>(310, 311), new Range<int>(314, 315),
					new Range<int>(324, 325),
					new Range<int>(330, 333),
					new Range<int>(341, 341), new Range<int>(344, 344),
					new Range<int>(347, 347),
					new Range<int>(350, 356),
					new Range<int>(358, 366),
					new Range<int>(369, 369), new Range<int>(372, 372),
					new Range<int>(385, 16383),
					new Range<int>(16387, 16387),
					new Range<int>(16397, 16416),
					new Range<int>(16418, 16418),
					new Range<int>(16424, 16456),
					new Range<int>(16459, 16460),
					new Range<int>(16463, 16464),
					new Range<int>(16467, 16468),
					new Range<int>(16471, 16472),
					new Range<int>(16475, 16476),
					new Range<int>(16479, 16480),
					new Range<int>(16483, 16484),
					new Range<int>(16487, 16500),
					new Range<int>(16504, 33051),
					new Range<int>(33058, 33059),
					new Range<int>(33078, 33091),
					new Range<int>(33096, 33101),
					new Range<int>(33118, 33181),
					new Range<int>(33196, 33219),
					new Range<int>(33236, 33243),
					new Range<int>(33260, 33267),
					new Range<int>(33284, 33291),
					new Range<int>(33308, 33315),
					new Range<int>(33332, 33339),
					new Range<int>(33356, 33363),
					new Range<int>(33380, 33387),
					new Range<int>(33404, 33411),
					new Range<int>(33416, 33419),
					new Range<int>(33436, 49151),
					new Range<int>(49270, 49273),
					new Range<int>(49280, 49285), new Range<int>(49292, 49297), new Range<int>(49304, 49309), new Range<int>(49316, 49321),
                    new Range<int>(49328, 49333), new Range<int>(49340, 49345), new Range<int>(49352, 49357), new Range<int>(49364, 49369),
                    new Range<int>(49376, 49381), new Range<int>(49388, 49393), new Range<int>(49400, 49405), new Range<int>(49412, 49417),
                    new Range<int>(49430, 49431),
					new Range<int>(49440, 49469),
					new Range<int>(49492, 49493),
					new Range<int>(49520, 49837),
					new Range<int>(49840, 49845), new Range<int>(49848, 49853), new Range<int>(49856, 49861), new Range<int>(49864, 49869),
                    new Range<int>(49872, 49877), new Range<int>(49880, 49885), new Range<int>(49888, 49893), new Range<int>(49896, 49901),
                    new Range<int>(49924, 49929),
					new Range<int>(49952, 49975),
					new Range<int>(50040, 50167),
				} },
				{ 4, new Range<int>[]
				{
					new Range<int>(22, 30), new Range<int>(35, 39), new Range<int>(41, 41), new Range<int>(45, 49), new Range<int>(53, 60),
                    new Range<int>(65, 16383),
					new Range<int>(16387, 16393),
					new Range<int>(16397, 16397),
					new Range<int>(16401, 16402),
					new Range<int>(16411, 16418),
					new Range<int>(16425, 32767),
					new Range<int>(32774, 32787),
					new Range<int>(32798, 49151),
                    new Range<int>(49188, 49191), new Range<int>(49198, 49203), new Range<int>(49210, 49221), new Range<int>(49226, 49227),
                    new Range<int>(49240, 49241)
				} }
			});
			#endregion
			#endregion

			#region Параметры прибора
			this.DefineSettings(new EquipSettingParam(72456, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("GALLEZA 76.18.01.01", "76.18.01.01");
			// The answer to this parameter is stored in TempData rather than as a setting, so
			// OnCheckEquipSettings does not look at it.
			this.DefineSettings(new EquipSettingParam(72385, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			var p = this.DefineSettings(new EquipSettingParam(71911, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
				p.values.Add("1", "м3");
				p.values.Add("2", "л");
            // Codes 0 to 20 must stay in step with the switch in OnGetTableSpan, which turns the
            // same stored code into the record interval of table 72455; a code added here without
            // a case there gives that table an Empty span.
            p = this.DefineSettings(new EquipSettingParam(71754, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Период архивирования", EquipSettingParamValueTypeEnum.List));
			    p.values.Add("0", "5 сек");
				p.values.Add("1", "10 сек");
				p.values.Add("2", "15 сек");
				p.values.Add("3", "20 сек");
				p.values.Add("4", "30 сек");
				p.values.Add("5", "1 мин");
				p.values.Add("6", "2 мин");
				p.values.Add("7", "5 мин");
				p.values.Add("8", "6 мин");
				p.values.Add("9", "10 мин");
				p.values.Add("10", "15 мин");
				p.values.Add("11", "20 мин");
				p.values.Add("12", "30 мин");
				p.values.Add("13", "1 час");
				p.values.Add("14", "2 часа");
				p.values.Add("15", "3 часа");
				p.values.Add("16", "4 часа");
				p.values.Add("17", "6 часов");
				p.values.Add("18", "8 часов");
				p.values.Add("19", "12 часов");
				p.values.Add("20", "24 часа");
			p = this.DefineSettings(new EquipSettingParam(71910, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
				p.values.Add("0", "м3/с");
				p.values.Add("1", "м3/мин");
				p.values.Add("2", "м3/ч");
				p.values.Add("3", "л/с");
				p.values.Add("4", "л/мин");
				p.values.Add("5", "л/ч");
			// Id 72361 is also given to the КСПО measure parameter below; the setting is marked
			// ReadOnly on the object that DefineSettings returns.
			this. DefineSettings(new EquipSettingParam(72361, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
			#endregion

            // These flags cover the same kinds of system as the scheme channel types accepted by
            // channel 1 below.
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Level | 
				SchemeSystemTypeEnum.STV;

			#region Параметры измерений
			// Time and КСПО are defined without a measure system, unlike every parameter after
			// them.
			this.DefineMeasureParam(new MeasureParam("Time", 72384, new[] { CommonParamEnum.DateTime }));
			this.DefineMeasureParam(new MeasureParam("КСПО", 72361, new[] { CommonParamEnum.CrcSoftware }));
			// The measure system has to be defined before the parameters that take it as their
			// owner.
			var measureSystem_1 = new MeasureSystem(1, "ИС");
			this.DefineMeasureSystem(measureSystem_1);
            // ОбщиеНС gets no parameter id, while Отказы and ФлИзменНС are given ids and the
            // Binary status word format.
            this.DefineMeasureParam(new MeasureParam(measureSystem_1, "ОбщиеНС", new[] { CommonParamEnum.StatusWord }));
            this.DefineMeasureParam(new MeasureParam(measureSystem_1, "Отказы", 72364, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            this.DefineMeasureParam(new MeasureParam(measureSystem_1, "ФлИзменНС", 72387, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
			// Tпр has no parameter id; in the archive tables it is added through DefineMakeTotal.
			this.DefineMeasureParam(new MeasureParam(measureSystem_1, "Tпр", new[] { CommonParamGroupEnum.TimeIdle }));
			var measureChannelGroup_1 = new MeasureChannelGroup();
			this.DefineMeasureChannelGroup(measureChannelGroup_1);
			// A single channel numbered 1, named "Канал 1" by string.Format, accepting five scheme
			// channel types.
			var measureChannel = new MeasureChannel(measureChannelGroup_1, 1, string.Format("Канал {0}", 1), new[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill });
			this.DefineMeasureChannel(measureChannel);
			// Hмин and Hмакс have no parameter id, unlike Hср; all three appear as archive columns
			// in OnDefineTable.
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Hмин", new[] { CommonParamEnum.LevelMin }));
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Hмакс", new[] { CommonParamEnum.LevelMax }));
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Hср", 72431, new[] { CommonParamEnum.Level }));
			// Vплюс and Vминус each carry the general Volume tag besides their own direction tag.
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 72437, new[] { CommonParamEnum.VolumeDirect, CommonParamEnum.Volume }));
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 72439, new[] { CommonParamEnum.VolumeReverse, CommonParamEnum.Volume }));
			this.DefineMeasureParam(new MeasureParam(measureChannel, "Gv", 72417, new[] { CommonParamEnum.ExpenseVolume }));
			#endregion

			#region События оборудования
			// Each group is tied to the status-word parameter of the same name, looked up here
			// after its definition above; the group names must match the strings OnGetEquipEvents
			// compares, or the group gets no events.
			this.DefineEquipEventGroup(this.MeasureParams["ОбщиеНС"], new EquipEventGroup("ОбщиеНС", BitNumberStyleEnum.BitNumber));
			this.DefineEquipEventGroup(this.MeasureParams["Отказы"], new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumber));
			this.DefineEquipEventGroup(this.MeasureParams["ФлИзменНС"], new EquipEventGroup("ФлИзменНС", BitNumberStyleEnum.BitNumber));
			#endregion

			#region Таблицы
			// Tables 72452–72454 are time-keyed with Hour, Day and Month archive types and share
			// one field layout in OnDefineTable.
			this.DefineTable(new TableInfo(72452, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1_440, 48));
			this.DefineTable(new TableInfo(72453, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 48));
			this.DefineTable(new TableInfo(72454, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 48));
			// The only table given ArchiveTimeSpan.Empty as its period; its span comes from
			// OnGetTableSpan and the stored UnitCode2 code.
			this.DefineTable(new TableInfo(72455, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 12_960, 72));
			// Index-keyed tables 72466–72470 get no fields from OnDefineTable.
			this.DefineTable(new TableInfo(72466, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 12));
			// 72467 is passed the table 72466 fetched from Tables, so it has to be defined after
			// that table.
			this.DefineTable(new TableInfo(72467, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 12), this.Tables[72466]);
			this.DefineTable(new TableInfo(72468, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 60, 12));
			this.DefineTable(new TableInfo(72469, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 512, 6));
			this.DefineTable(new TableInfo(72470, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1_000, 0));
			#endregion
		}
		#endregion

		#region Base overrides
		protected override int OnGetVersionGroup(string version)
		{
			// GetVersionParts may return null, which the check below treats as an unknown version.
			var versions = EquipTypeInfo.GetVersionParts(version, 2, 4);
			if (versions != null && versions[0] == 76 && versions[1] == 18 && versions[2] == 01 && versions[3] == 01)
			{
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Starts from Ok and ORs in one flag per problem, so an unknown version together with a
		/// missing UnitCode3 yields NoVersion | NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var rv = EquipSettingsCheckResultEnum.Ok;
			// Reuses the version rule from OnGetVersionGroup, so a version accepted there also
			// passes here.
			if (this.OnGetVersionGroup(equipSettings.Version) == -1) rv |= EquipSettingsCheckResultEnum.NoVersion;
			// Only the three unit codes are required; SerialNumber and CrcSoftware are not
			// checked.
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null) rv |= EquipSettingsCheckResultEnum.NoSettings;
			return rv;
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<Transport.RequestDef> responses)
		{
			// Each response is parsed on its own, and only its first value is used.
			foreach (var response in responses)
			{
				var respData = ResponseData.Parse(response);
				// Cases match the ids passed to DefineSettings in the constructor; a response with
				// any other id is skipped without error.
				switch (response.ParamId)
				{
					case 72456: esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0]; break;
					// Kept in TempData, away from the stored settings.
					case 72385: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0]; break;
					case 71911: esProcessInfo.EquipSettingsInfo[1] = int.Parse(respData.Values[0]) + 1; break;
					// Stored as the raw code string, which OnGetTableSpan switches on directly.
					case 71754: esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0]; break;
					case 71910: esProcessInfo.EquipSettingsInfo["UnitCode3"] = respData.Values[0]; break;
					case 72361: esProcessInfo.EquipSettingsInfo["CrcSoftware"] = respData.Values[0]; break;
				}
			}
		}

		/// <summary>
		/// Метод устанавливает описание таблой архива
		/// </summary>
		/// <param name="args">Параметры для определения таблицы</param>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Tables 72452–72454 share one layout, 72455 extends it, and every other table gets no
			// fields here.
			switch (args.Table.ParamId)
			{
				case 72452:
				case 72453:
				case 72454:
					{
						// The status words go in through DefineEventPair, the totals Tпр, Vплюс
						// and Vминус through DefineMakeTotal, and the levels straight into Fields
						// bound to their measure parameters.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ФлИзменНС"], "ФлИзменНС", TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hмин"], "Hмин", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hмакс"], "Hмакс", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hср"], "Hср", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						// Vмин, Vмакс and Vср are not bound to any measure parameter, so they are
						// added by name with a unit only.
						args.Fields.Add(new TableFieldInfo("Vмин", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Vмакс", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Vср", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					}
					break;
				// Same fields in the same order as the group above, followed by three C and three
				// W fields.
				case 72455:
					{
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ОбщиеНС"], "ОбщиеНС", TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Отказы"], "Отказы", TableFieldDataType.UInt32));
						args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ФлИзменНС"], "ФлИзменНС", TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hмин"], "Hмин", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hмакс"], "Hмакс", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(this.MeasureParams["Hср"], "Hср", MeasureUnitTypeEnum.Meter, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Vмин", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Vмакс", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Vср", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						// Like the V fields, the C and W fields have no measure parameter behind
						// them.
						args.Fields.Add(new TableFieldInfo("Cмин", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Cмакс", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Cср", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Wмин", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Wмакс", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo("Wср", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.Double));
					}
					break;
			}
		}

		/// <summary>
		/// Only table 72455 gets a span here; a null argument, any other table, or a UnitCode2
		/// value outside "0" to "20" (null included) returns Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			if (equipSettingsInfo != null && tableInfo != null)
			{
				if (tableInfo.ParamId == 72455)
				{
					// Switches on the raw code string stored by OnProcessEquipSettingResponses,
					// following the same code list as the UnitCode2 setting.
					switch (equipSettingsInfo["UnitCode2"])
					{
						// For example, a stored code of "7" skips to FromTimes(0, 5, 0), matching
						// the "5 мин" label of that code; "13" gives FromTimes(1, 0, 0) for "1
						// час".
						case "0": return ArchiveTimeSpan.FromTimes(0, 0, 5);
						case "1": return ArchiveTimeSpan.FromTimes(0, 0, 10);
						case "2": return ArchiveTimeSpan.FromTimes(0, 0, 15);
						case "3": return ArchiveTimeSpan.FromTimes(0, 0, 20);
						case "4": return ArchiveTimeSpan.FromTimes(0, 0, 30);
						case "5": return ArchiveTimeSpan.FromTimes(0, 1, 0);
						case "6": return ArchiveTimeSpan.FromTimes(0, 2, 0);
						case "7": return ArchiveTimeSpan.FromTimes(0, 5, 0);
						case "8": return ArchiveTimeSpan.FromTimes(0, 6, 0);
						case "9": return ArchiveTimeSpan.FromTimes(0, 10, 0);
						case "10": return ArchiveTimeSpan.FromTimes(0, 15, 0);
						case "11": return ArchiveTimeSpan.FromTimes(0, 20, 0);
						case "12": return ArchiveTimeSpan.FromTimes(0, 30, 0);
						case "13": return ArchiveTimeSpan.FromTimes(1, 0, 0);
						case "14": return ArchiveTimeSpan.FromTimes(2, 0, 0);
						case "15": return ArchiveTimeSpan.FromTimes(3, 0, 0);
						case "16": return ArchiveTimeSpan.FromTimes(4, 0, 0);
						case "17": return ArchiveTimeSpan.FromTimes(6, 0, 0);
						case "18": return ArchiveTimeSpan.FromTimes(8, 0, 0);
						case "19": return ArchiveTimeSpan.FromTimes(12, 0, 0);
						// The "24 часа" code is the only one built with FromDays rather than
						// FromTimes.
						case "20": return ArchiveTimeSpan.FromDays(0, 0, 1);
					}
				}
			}
			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Метод вызывается для регистрации описаний событий оборудования
		/// </summary>
		/// <param name="args">Аргументы для определения описаний событий</param>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// Group names are compared as exact strings against the names given to the groups in
			// the constructor; a group with any other name gets no events.
			if (args.EquipEventGroup.Name == "ОбщиеНС")
			{
				// The first argument is the bit number in the status word, as
				// BitNumberStyleEnum.BitNumber on the group suggests, here bits 0 to 12.
				args.DefineEquipEvent(0, "Ошибка на дискретном выходе 0");
				args.DefineEquipEvent(1, "Ошибка на дискретном выходе 1");
				args.DefineEquipEvent(2, "Ошибка на дискретном выходе 2");
				args.DefineEquipEvent(3, "Ошибка на дискретном выходе 3");
				args.DefineEquipEvent(4, "Ошибка на дискретном выходе 4");
				args.DefineEquipEvent(5, "Ошибка на дискретном выходе 5");
				args.DefineEquipEvent(6, "Ошибка на дискретном выходе 6");
				args.DefineEquipEvent(7, "Ошибка на дискретном выходе 7");
				args.DefineEquipEvent(8, "Ошибка на дискретном выходе 8");
				args.DefineEquipEvent(9, "Ошибка токового выхода 1 – расход меньше нижнего порога");
				args.DefineEquipEvent(10, "Ошибка токового выхода 1 – расход больше верхнего порога");
				args.DefineEquipEvent(11, "Ошибка токового выхода 2 – расход меньше нижнего порога");
				args.DefineEquipEvent(12, "Ошибка токового выхода 2 – расход больше верхнего порога");
			}
			else if (args.EquipEventGroup.Name == "Отказы")
			{
				// Only bits 0 to 3 have events for this group.
				args.DefineEquipEvent(0, "Сбой связи с первичником");
				args.DefineEquipEvent(1, "Сбой часов");
				args.DefineEquipEvent(2, "Сбой FRAM");
				args.DefineEquipEvent(3, "Сбой FLASH");
			}
			else if (args.EquipEventGroup.Name == "ФлИзменНС")
			{
				args.DefineEquipEvent(0, "Отсутствие питания");
				args.DefineEquipEvent(1, "Отсутствие сигнала в канале уровня");
				args.DefineEquipEvent(2, "Отсутствие датчика в канале уровня");
				args.DefineEquipEvent(3, "Отсутствие термокоррекции (по измеряемой температуре) в канале уровня");
				args.DefineEquipEvent(4, "Отсутствие термокоррекции (по реперу) в канале уровня");
				args.DefineEquipEvent(5, "Некорректный уровень по результатам измерений");
				args.DefineEquipEvent(6, "Превышение максимальной частоты в частотном выходе");
				args.DefineEquipEvent(7, "Превышение верхнего порога по току");
				args.DefineEquipEvent(8, "Принижение нижнего порога по току");
				args.DefineEquipEvent(9, "Расход меньше нижнего номинального");
				args.DefineEquipEvent(10, "Расход меньше нижнего критического");
				args.DefineEquipEvent(11, "Расход больше верхнего номинального");
				args.DefineEquipEvent(12, "Расход больше верхнего критического");
				// Bits 13 to 15 have no event in this group, and numbering resumes at 16.
				args.DefineEquipEvent(16, "Уровень меньше установленного минимального уровня в канале скорости");
				args.DefineEquipEvent(17, "Отсутствие сигнала датчика скорости");
				args.DefineEquipEvent(18, "Остановка потока");
				args.DefineEquipEvent(19, "Обратное направление потока");
                args.DefineEquipEvent(20, "Отсутствие термокоррекции скорости звука в воде");
            }
        }
        #endregion
    }
}
