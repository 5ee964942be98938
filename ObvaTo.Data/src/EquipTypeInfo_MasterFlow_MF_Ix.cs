/*
 * Describes a Modbus device type. The constructor registers a device clock, two settings, one
 * measuring system with its status word and operating-time parameters, one channel with forward
 * and reverse volume, flow and pressure, and three time-keyed archive tables. The base class then
 * calls the overrides. Settings responses fill Version and SerialNumber, and the version text
 * decides whether the settings check passes. Status bits are turned into events, and OnDefineTable
 * lays out each archive record's fields by byte position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о параметрах модели прибора: Электромагнитный расходомер MasterFlow МФ-ХХХ
	/// </summary>
	public sealed class EquipTypeInfo_MasterFlow_MF_Ix : EquipTypeInfoModbus
	{
		public const int MaxRowCountHour = 1_600;
		/// <summary>
		/// Table parameter ids; the same constants choose the field layout in OnDefineTable, so
		/// they must match the ids passed to DefineTable.
		/// </summary>
		private const int HourlyArchive = 204029;
		private const int DailyArchive = 204030;
		private const int MonthlyArchive = 204031;
		private const int LogArchive = 204033;

		internal EquipTypeInfo_MasterFlow_MF_Ix(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.STV;

			// The clock parameter belongs to no measuring system or channel.
			DefineMeasureParam(new MeasureParam("Time", 204019, CommonParamEnum.DateTime));
			DefineEquipSettings();

			// ИС-1
			MeasureSystem ms1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(ms1);
			// НС must be defined before the next line, because the event group is attached by
			// looking it up by name in MeasureParams.
			DefineMeasureParam(new MeasureParam(ms1, "НС", 204004, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
			// Tраб and Tпит get no ms1 argument, unlike НС.
			DefineMeasureParam(new MeasureParam("Tраб", 204011, CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam("Tпит", 204010, CommonParamEnum.TimeIdlePowerLack));
			// Канал
			MeasureChannelGroup mcg1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg1);
			// Channel 1 may be bound to any of five scheme channel types, matching the system
			// types set above.
			MeasureChannel mc1 = new MeasureChannel(mcg1, 1, string.Format("Канал {0}", 1), ms1, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc1);
			DefineMeasureParam(new MeasureParam(mc1, "Vплюс", 204017, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc1, "Vминус", 204018, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc1, "g", 204014, CommonParamEnum.ExpenseVolume));
			DefineMeasureParam(new MeasureParam(mc1, "P", 204008, CommonParamEnum.Pressure));

			// Row limits are 1600 hourly rows, 730 daily rows and 48 monthly rows.
			DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour));
			DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
			DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
		}

		private void DefineEquipSettings()
		{
			// The parameter returned by DefineSettings is marked read-only, so the version is only
			// read from the device.
			DefineSettings(new EquipSettingParam(204000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(204009, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
		}

		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef r in responses)
			{
				// Each response is parsed on its own, and only its first value is kept.
				ResponseData rd = ResponseData.Parse(r);
				switch (r.ParamId)
				{
					case 204000: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
					// The serial number goes into TempData rather than the main settings
					// dictionary used for Version.
					case 204009: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
				}
			}
		}

		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
		{
			// Keeps only the part of the version that matches the pattern; for example, "1.2 Ver
			// 3.4" is kept out of a longer string.
			return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
		}

		protected override int OnGetVersionGroup(string version)
		{
			// Null or blank versions and versions without "MFBI" give group -1, and any version
			// containing "MFBI" gives group 0.
			if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
			if (version.Contains("MFBI")) return 0;
			return -1;
		}

		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			// Group -1 adds the NoVersion flag to Ok, so an unknown version fails the check
			// whatever the check reason is.
			if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
			return result;
		}

		protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
		{
			// Every table's row time marks the end of its interval.
			return TableRowTimeTypeEnum.EndOfInterval;
		}

		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			Dictionary<int, MeasureChannel> mcDic = MeasureChannels.ToDictionary(it => it.Number);
			// Only the НС group gets events, on bits 0 to 3; bit 1 is defined without a common
			// meaning.
			if (args.EquipEventGroup.Name == "НС")
			{
				args.DefineEquipEvent(0, "Неисправность").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				args.DefineEquipEvent(1, "g < 0");
				args.DefineEquipEvent(2, "g < g_пор").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
				args.DefineEquipEvent(3, "g > g_макс").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
			}
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case HourlyArchive:
				case DailyArchive:
				case MonthlyArchive:
					{
						// Time has no device data type, while each later field names its raw type,
						// size and byte position within the record.
						args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime)));
						// Vплюс is a Single at byte 4 and Vминус at byte 8; both go through
						// DefineMakeDelta with ZeroValue_1_000_000_000.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(Single), 4, new Dictionary<int, int>() { { 0, 4 } })), ZeroValue_1_000_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(Single), 4, new Dictionary<int, int>() { { 0, 8 } })), ZeroValue_1_000_000_000);
						// Tраб is read as a UInt32 at byte 12 in minutes, with ZeroValue_UInt32.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 12 } })), ZeroValue_UInt32);
						// The status byte at byte 27 is registered as an event pair rather than a
						// plain field.
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Byte
							, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>() { { 0, 27 } })));
						// P is a UInt16 at byte 28 that is divided by ZeroValue_10_000 to give
						// megapascals.
						args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.MegaPascal
							, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double
							, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 28 } })));
					}
					break;
				case LogArchive:
					{
						// Index and Время are not given device offsets.
						args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
						args.Fields.Add(new TableFieldInfo("Время", typeof(DateTime)));
						// Log records hold a UInt16 at byte 6, then old and new Int32 values at
						// bytes 8 and 12.
						args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 6)));
						args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 8)));
						args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 12)));
					}
					break;
			}
		}
	}
}
