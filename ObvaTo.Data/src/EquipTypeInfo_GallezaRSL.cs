/*
 * Describes one Modbus-based device type: its setting registers, measured parameters, status-word
 * event bits, archive tables and register gaps. The constructor declares all of this up front.
 * OnProcessEquipSettingResponses then reads device replies into EquipSettingsInfo, and
 * OnCheckEquipSettings validates what was read. GetTableFieldSettings and OnGetTableSpan consume
 * the stored "UnitCode1", "UnitCode2" and "UnitCode4" strings to pick field units and the
 * RAM-archive interval. The list keys declared in the constructor must therefore match the strings
 * these later methods switch on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	[EquipTypeInfo(Key = "GallezaRSL", Name = "РС-Л", Type = EquipTypeCodeEnum.GallezaRSL
		, FullName = "Имитатор открытого водомерного канала типа РС-Л"
		, ConnectionType = ConnectionTypeEnum.ASDV
		, Category = EquipCategoryEnum.Flow
		, Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives
		)]
	public sealed class EquipTypeInfo_GallezaRSL : EquipTypeInfoGallezaModbus
	{
		#region Constructors

		/// <summary>
		/// Order matters here: measure params must be defined before the MeasureParams lookups in
		/// DefineEquipEventGroup. The hourly table 33030 must also be defined before Tables[33030]
		/// is passed as the parent of the daily and monthly tables.
		/// </summary>
		internal EquipTypeInfo_GallezaRSL(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Rsl.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			AllowProtocolMerge = true;
			DataBufferSize = 28;

			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
			{
				{ 4, new[] {32768} },
			});

			// A single excluded address is written as a range with equal ends, as with 16392 under
			// key 3.
			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				{ 3, new[] { new Range<int>(14, 25), new Range<int>(27, 28), new Range<int>(34, 16383), new Range<int>(16392, 16392), new Range<int>(16541, 16544), new Range<int>(16548, 32767), } },
				{ 4, new[] { new Range<int>(1, 7), new Range<int>(11, 16383), new Range<int>(16391, 32767), } },
			});

			#region EquipSettings

			var esVersion = DefineSettings(new EquipSettingParam(33028, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			// OnGetVersionGroup accepts any version whose parsed parts start 18, 10, 0, matching
			// this listed 18.10.00.xx family.
			esVersion.values.Add("GALLEZA 18.10.00.04", "18.10.00.xx");

			DefineSettings(new EquipSettingParam(33027, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// These keys "1" to "6" are the strings GetTableFieldSettings maps to flow units. The
			// response handler stores the device value plus one under index 1, so a device value
			// of 0 becomes 1.
			var esUnitCode1 = DefineSettings(new EquipSettingParam(33007, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единица измерения расхода", EquipSettingParamValueTypeEnum.List));
			esUnitCode1.values.Add("1", "л/с");
			esUnitCode1.values.Add("2", "л/мин");
			esUnitCode1.values.Add("3", "л/ч");
			esUnitCode1.values.Add("4", "м3/с");
			esUnitCode1.values.Add("5", "м3/мин");
			esUnitCode1.values.Add("6", "м3/ч");

			var esUnitCode2 = 
			DefineSettings(new EquipSettingParam(33008, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Единица измерения объема", EquipSettingParamValueTypeEnum.List));
			esUnitCode2.values.Add("1", "л");
			esUnitCode2.values.Add("2", "м3");

			var esUnitCode3 = DefineSettings(new EquipSettingParam(33009, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Единица измерения заполнения", EquipSettingParamValueTypeEnum.List));
			esUnitCode3.values.Add("1", "%");
			esUnitCode3.values.Add("2", "h/D");

			// Stored as a plain string. TryGetTableSpanFromEquipSettings parses it as a whole
			// number of minutes, where 60 means one hour.
			DefineSettings(new EquipSettingParam(32807, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Период интервального архива", EquipSettingParamValueTypeEnum.String));

			#endregion

			#region Params

			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Level | SchemeSystemTypeEnum.STV;

			// Defined with no measure system or channel, unlike the parameters below.
			DefineMeasureParam(new MeasureParam("Time", 33025, new[] { CommonParamEnum.DateTime }));

			var ms = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(ms);

			// The two status-word params are looked up by these exact names when their event
			// groups are bound further down, so renaming one breaks that lookup.
			DefineMeasureParam(new MeasureParam(ms, "Уставки", 33000, true, StatusWordFormatEnum.BitStringLowAtRight, new[] { CommonParamEnum.StatusWord }));
			DefineMeasureParam(new MeasureParam(ms, "Ошибки", 33002, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));

			var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
			DefineMeasureChannelGroup(mcg);

			var mc1 = new MeasureChannel(mcg, 1, "Канал 1", SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc1);
			DefineMeasureParam(new MeasureParam(mc1, "Terr", 33026, new[] { CommonParamEnum.TimeIdleChannel }));
			// Params declared without a register number are filled through the archive fields
			// added in OnDefineTable rather than read directly.
			DefineMeasureParam(new MeasureParam(mc1, "hmin", new[] { CommonParamEnum.LevelMin }));
			DefineMeasureParam(new MeasureParam(mc1, "hmax", new[] { CommonParamEnum.LevelMax }));
			DefineMeasureParam(new MeasureParam(mc1, "h", 33011, new[] { CommonParamEnum.Level }));
			DefineMeasureParam(new MeasureParam(mc1, "Qmin", new[] { CommonParamEnum.ExpenseVolumeMin }));
			DefineMeasureParam(new MeasureParam(mc1, "Qmax", new[] { CommonParamEnum.ExpenseVolumeMax }));
			DefineMeasureParam(new MeasureParam(mc1, "Q", 33013, new[] { CommonParamEnum.ExpenseVolume }));
			DefineMeasureParam(new MeasureParam(mc1, "V", 33024, new[] { CommonParamEnum.Volume }));
			DefineMeasureParam(new MeasureParam(mc1, "Dmin"));
			DefineMeasureParam(new MeasureParam(mc1, "Dmax"));
			DefineMeasureParam(new MeasureParam(mc1, "Cmin"));
			DefineMeasureParam(new MeasureParam(mc1, "Cmax"));

			// The group names must equal the strings OnGetEquipEvents compares against, or no bits
			// get defined.
			DefineEquipEventGroup(MeasureParams["Уставки"], new EquipEventGroup("Уставки", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Tables

			DefineTable(new TableInfo(33030, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 60, 16), null, null);
			// The daily and monthly tables both take the hourly table as their parent argument.
			DefineTable(new TableInfo(33031, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 16), Tables[33030], null);
			DefineTable(new TableInfo(33032, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 16), Tables[33030], null);

			// The RAM archive has no fixed archive type. Its interval comes from OnGetTableSpan,
			// which reads the device's archive-period setting.
			DefineTable(new TableInfo(33029, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 16300, 32), null, null);

			DefineTable(new TableInfo(33033, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 16384, 4), null, null);
			DefineTable(new TableInfo(33034, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 8192, 8), null, null);
			
			#endregion
		}

		#endregion Constructors

		protected override int OnGetVersionGroup(string version)
		{
			var arr = GetVersionParts(version, 2, 4);
			if (arr == null)
				return -1;

			if (arr[0] == 18 && arr[1] == 10 && arr[2] == 0) return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			// Problems are OR-ed into flags, so one call can report both NoVersion and NoSettings.
			var result = EquipSettingsCheckResultEnum.Ok;

			var group = OnGetVersionGroup(equipSettings.Version);
			if (group == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// Any missing unit code fails the check. So does a numeric setting at index 4 that is
			// outside 2..60 or odd: 30 passes, while 15 and 62 fail.
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null
				|| equipSettings[4] < 2 || equipSettings[4] > 60 || equipSettings[4] % 2 == 1)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			// Each reply is dispatched by its register number. Replies for registers not listed
			// are ignored.
			foreach (var rd in responses)
			{
				var responseData = ResponseData.Parse(rd);

				var reg = rd.ParamId;
				switch (reg)
				{
					case 33028: //Версия прибора
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;

					case 33027: //Заводской номер прибора
						// The serial number goes to TempData, not to the regular settings read by
						// the check and unit methods.
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;

					case 33007: //Единица измерения расхода
						// int.Parse throws on a non-numeric reply. The +1 turns a device code of 2
						// into 3, which the unit list shows as л/ч.
						esProcessInfo.EquipSettingsInfo[1] = int.Parse(responseData.Values[0]) + 1;
						break;

					case 33008: //Единица измерения объема
						esProcessInfo.EquipSettingsInfo[2] = int.Parse(responseData.Values[0]) + 1;
						break;

					case 33009: //Единица измерения заполнения
						esProcessInfo.EquipSettingsInfo[3] = int.Parse(responseData.Values[0]) + 1;
						break;

					case 32807: //Период интервального архива
						// Stored unparsed. Validation and the archive-span parsing both happen
						// later.
						esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// The RAM archive 33029 gets the full field set. The hourly, daily and monthly tables
		/// share a shorter one. Each field gives a raw type followed by Double.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 33029: //RAM-архив
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// V and Terr are registered through DefineMakeTotal, while the other fields
					// are added directly.
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt64, TableFieldDataType.Double));
					// Qmax and Qmin carry a unit group instead of a fixed unit, so
					// GetTableFieldSettings resolves their unit from UnitCode1 at run time.
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qmax"]
														, "Qmax"
														, MeasureUnitGroupTypeEnum.VolumeExpense
														, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Qmin"]
														, "Qmin"
														, MeasureUnitGroupTypeEnum.VolumeExpense
														, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["hmax"], "hmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["hmin"], "hmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Dmax"], "Dmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Dmin"], "Dmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Cmax"], "Cmax", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["Cmin"], "Cmin", MeasureUnitTypeEnum.MeterSecond, TableFieldDataType.UInt16, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double));
					break;

				case 33030: //Часовой
				case 33031: //Суточный
				case 33032: //Месячный
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.UInt64, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["hmax"], "hmax", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["hmin"], "hmin", MeasureUnitTypeEnum.Meter, TableFieldDataType.Int16, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terr"], "Terr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double));
					break;
			}
		}

		/// <summary>
		/// Returns concrete unit settings only for fields that carry a unit group and whose setting
		/// matches a known code. For example, VolumeExpense with UnitCode1 "4" gives
		/// MeterCubicSecond. Any other case falls through to null.
		/// </summary>
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			if (tableField.Settings != null)
			{
				if (tableField.Settings.MeasureUnitGroup != null)
				{
					switch (tableField.Settings.MeasureUnitGroup.Type)
					{
						case MeasureUnitGroupTypeEnum.VolumeExpense:
							switch (equipSettings["UnitCode1"])
							{
								case "1": return new TableFieldSettings(MeasureUnitTypeEnum.LiterSecond);
								case "2": return new TableFieldSettings(MeasureUnitTypeEnum.LiterMinute);
								case "3": return new TableFieldSettings(MeasureUnitTypeEnum.LiterHour);
								case "4": return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicSecond);
								case "5": return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicMinute);
								case "6": return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour);
							}
							// An unmatched or missing code leaves the switch and ends at the null
							// return.
							break;

						case MeasureUnitGroupTypeEnum.Volume:
							switch (equipSettings["UnitCode2"])
							{
								case "1": return new TableFieldSettings(MeasureUnitTypeEnum.Liter);
								case "2": return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
							}
							break;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only the RAM archive gets a span from settings. Every other table, or a null argument,
		/// yields Empty.
		/// </summary>
		protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
		{
			//RAM-архив
			if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 33029)
				return TryGetTableSpanFromEquipSettings(equipSettingsInfo);

			return ArchiveTimeSpan.Empty;
		}

		/// <summary>
		/// Parses UnitCode4 as minutes. Suppose n = 60: hour is true and minute is 0, giving
		/// FromTimes(1, 0, 0). With n = 30 the call is FromTimes(0, 30, 0). The span is returned
		/// only if IsPartOf(86400) accepts it; otherwise the result is Empty.
		/// </summary>
		public ArchiveTimeSpan TryGetTableSpanFromEquipSettings(EquipSettingsInfo equipSettingsInfo)
		{
			if (equipSettingsInfo != null)
			{
				try
				{
					var unitCode4 = equipSettingsInfo["UnitCode4"];

					if (unitCode4 != null && int.TryParse(unitCode4, out var n))
					{
						var hour = n == 60;
						var minute = n == 60 ? 0 : n;
						var second = 0;
						var ts = ArchiveTimeSpan.FromTimes(hour ? 1 : 0, minute, second);
						if (ts.IsPartOf(86400))
							return ts;
					}
				}
				catch
				{
					// Any exception while reading or building the span is swallowed and reported
					// as Empty, like an unparsable value.
					return ArchiveTimeSpan.Empty;
				}
			}
			return ArchiveTimeSpan.Empty;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// The setpoint status word defines bits 0 to 7, one per setpoint.
			if (args.EquipEventGroup.Name == "Уставки")
			{
				args.DefineEquipEvent(0, "Срабатывание уставки 1");
				args.DefineEquipEvent(1, "Срабатывание уставки 2");
				args.DefineEquipEvent(2, "Срабатывание уставки 3");
				args.DefineEquipEvent(3, "Срабатывание уставки 4");
				args.DefineEquipEvent(4, "Срабатывание уставки 5");
				args.DefineEquipEvent(5, "Срабатывание уставки 6");
				args.DefineEquipEvent(6, "Срабатывание уставки 7");
				args.DefineEquipEvent(7, "Срабатывание уставки 8");
			}
			else if (args.EquipEventGroup.Name == "Ошибки")
			{
				// The error word defines bits 1 to 5 only, so bit 0 gets no event.
				args.DefineEquipEvent(1, "Нет УЗС");
				args.DefineEquipEvent(2, "Ошибка репера");
				args.DefineEquipEvent(3, "Ошибка дистанции");
				args.DefineEquipEvent(4, "Ошибка ожидания контроллера");
				args.DefineEquipEvent(5, "Ошибка ожидания SPI");
			}
		}
	}
}
