/*
 * Describes one Modbus flow meter model to the framework. The constructor registers the device's
 * settings and live parameters. It also sets up one measuring system with one channel, three
 * status words with their event groups, and six archive tables. OnGetVersionGroup decides which
 * firmware is accepted, and OnCheckEquipSettings flags NoVersion for any other.
 * OnProcessEquipSettingResponses copies the values read from the device into the settings object.
 * OnDefineTable lays out each table's row fields, and OnGetEquipEvents names the bits of each
 * status word; both look parameters up by name in MeasureParams, so those names must match the
 * ones defined in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о параметрах модели прибора: ЭР-Lite-М
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_ER_Lite_M_bat : EquipTypeInfoGallezaModbus
	{
		/// <summary>
		/// Passes the GallezaModbus category to the base. Order matters below: parameters must be
		/// defined before the event groups look them up by key, and the system and channel group
		/// before the channel that uses them.
		/// </summary>
		internal EquipTypeInfo_Galleza_ER_Lite_M_bat(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			// Only this one version is listed; OnGetVersionGroup accepts any 41.85.x with x of 30
			// or more.
			DefineSettings(new EquipSettingParam(211143, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
				.values.Add("GALLEZA 41.85.30.00", "41.85.30.xx");
			DefineSettings(new EquipSettingParam(211067, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
			// Base and software checksums are read-only and also defined as measure parameters КС
			// and КСПО on the same ids.
			DefineSettings(new EquipSettingParam(211113, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
			DefineSettings(new EquipSettingParam(211114, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Time belongs to no system or channel and carries both the DateTime and SetDateTime
			// meanings.
			DefineMeasureParam(new MeasureParam("Time", 211069, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
			DefineMeasureParam(new MeasureParam("КС", 211113, CommonParamEnum.CrcSettings));
			DefineMeasureParam(new MeasureParam("КСПО", 211114, CommonParamEnum.CrcSoftware));

			MeasureSystem ms1 = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(ms1);
			MeasureChannelGroup mcg1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg1);
			// Channel number 1 links group mcg1 to system ms1 and lists the HVS, STV, GVS_in and
			// Refill channel types; OnGetEquipEvents finds it by this number.
			MeasureChannel mc1 = new MeasureChannel(mcg1, 1, string.Format("Канал {0}", 1), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc1);
			// Vплюс and Vминус carry the general Volume meaning besides their direction, and
			// OnDefineTable looks both up by these names for the time archives.
			DefineMeasureParam(new MeasureParam(mc1, "Vплюс", 211124, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc1, "Vминус", 211125, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc1, "Gv", 211133, CommonParamEnum.ExpenseVolume));
			// Tнар and TНС have no device id; their values come from the archive fields of the
			// same names.
			DefineMeasureParam(new MeasureParam(ms1, "Tнар", CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam(ms1, "TНС", CommonParamGroupEnum.TimeIdle));
			// НС_приб and НС_доп are non-main status words; НС, defined with true, repeats their
			// bits 0-7 and 8-15 (see OnGetEquipEvents).
			DefineMeasureParam(new MeasureParam(ms1, "НС_приб", 211095, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms1, "НС_доп", 211104, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms1, "НС", 211120, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			// Each group is keyed by its status-word parameter, which must already exist;
			// OnGetEquipEvents matches the group name to choose the bit list.
			DefineEquipEventGroup(MeasureParams["НС_приб"], new EquipEventGroup("НС_приб", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НС_доп"], new EquipEventGroup("НС_доп", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

			// Time archives: hourly 1560, daily 385, monthly 120 rows, with an extra argument of
			// 64. The index tables 211145 and 211146 hold 3000 and 7000 rows, and 211144 holds
			// 7000.
			DefineTable(new TableInfo(211147, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 64));
			DefineTable(new TableInfo(211148, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 385, 64));
			DefineTable(new TableInfo(211149, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 120, 64));
			// The index tables pass false where the time tables pass true, use
			// ArchiveTypeEnum.None and take no extra argument.
			DefineTable(new TableInfo(211145, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
			DefineTable(new TableInfo(211146, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000));
			DefineTable(new TableInfo(211144, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000));
		}

		/// <summary>
		/// Accepts a version whose first three parts are 41, 85 and at least 30. For example, parts
		/// 41, 85, 31 give group 0, while 41, 85, 29 or 41, 86, 30 give -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> vp = EquipTypeInfo.GetVersionParts(version, 3, 4);
			// A null result from GetVersionParts is treated as an unknown version.
			if (vp is null) return -1;
			if (vp[0] == 41 && vp[1] == 85 && vp[2] >= 30) return 0;
			return -1;
		}

		/// <summary>
		/// checkReason is not used; the result gains only the NoVersion flag, and only when
		/// OnGetVersionGroup returns -1.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
			return result;
		}

		/// <summary>
		/// Parses each response and keeps only its first value. Version and the two checksums go
		/// into the settings, the serial number only into TempData, and any other id is skipped.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
		{
			foreach (RequestDef r in responses)
			{
				ResponseData rd = ResponseData.Parse(r);
				switch (r.ParamId)
				{
					case 211143: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
					case 211067: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
					case 211113: esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0]; break;
					case 211114: esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0]; break;
				}
			}
		}

		/// <summary>
		/// Supplies row fields when a table is defined; a ParamId not handled in the switch gets no
		/// fields.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				// The hourly, daily and monthly archives share one row layout, so one case serves
				// all three.
				case 211147:
				case 211148:
				case 211149:
					{
						// Row layout: uint time at 0, double Vплюс at 4, double Vминус at 12, uint
						// Tнар at 20, uint TНС at 24, ushort НС at 28, ushort CRC at 30, so 32
						// bytes in all.
						args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime), new RealDeviceDataType(typeof(UInt32), 4)));
						// Volumes become per-interval deltas, with 2,000,000,000 passed as the
						// wrap value.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vплюс"]
							, "Vплюс"
							, MeasureUnitTypeEnum.MeterCubic
							, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(double), 8, 4)), 2_000_000_000);
						// Vминус has the same size and wrap value as Vплюс and starts eight bytes
						// further on.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vминус"]
							, "Vминус"
							, MeasureUnitTypeEnum.MeterCubic
							, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(double), 8, 12)), 2_000_000_000);
						// Operating and fault times are used as totals, not as deltas.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"]
							, "Tнар"
							, MeasureUnitTypeEnum.Second
							, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(UInt32), 4, 20)));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"]
							, "TНС"
							, MeasureUnitTypeEnum.Second
							, TableFieldDataType.Double
							, new RealDeviceDataType(typeof(UInt32), 4, 24)));
						// Uses the same НС parameter that keys the НС event group, so the row's
						// status word is tied to the bit names given in OnGetEquipEvents.
						args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 28)));
						// CRC is a plain field with no measure parameter attached.
						args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 30)));
					}
					break;
				// Both tables share a row of Tнар uint at 0, ИдентПарам ushort at 4 and ЗначПосл
				// uint at 6, which is 10 device bytes; Index has no device type.
				case 211145:
				case 211146:
					{
						args.Fields.Add(new TableFieldInfo("Index", typeof(int)));
						// Here Tнар is a raw uint field, not linked to the Tнар measure parameter
						// as in the time archives.
						args.Fields.Add(new TableFieldInfo("Tнар", typeof(UInt32), new RealDeviceDataType(typeof(UInt32), 4)));
						args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
						// НазвПарам has no device offset and is filled in by the program. The
						// value fields are read as uint but stored as strings.
						args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, typeof(string), new RealDeviceDataType(typeof(string))));
						args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, typeof(string), new RealDeviceDataType(typeof(UInt32), 4, 6)));
					}
					break;
				// Table 211144 starts with Time instead of Tнар and adds ЗначДо. The layout is
				// Time uint at 0, ИдентПарам at 4, ЗначДо at 6 and ЗначПосл at 10, so 14 device
				// bytes.
				case 211144:
					{
						args.Fields.Add(new TableFieldInfo("Index", typeof(int)));
						args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime), new RealDeviceDataType(typeof(UInt32), 4)));
						args.Fields.Add(new TableFieldInfo("ИдентПарам", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 4)));
						args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, typeof(string), new RealDeviceDataType(typeof(string))));
						args.Fields.Add(new TableFieldInfo("ЗначДо", MeasureUnitTypeEnum.None, typeof(string), new RealDeviceDataType(typeof(UInt32), 4, 6)));
						args.Fields.Add(new TableFieldInfo("ЗначПосл", MeasureUnitTypeEnum.None, typeof(string), new RealDeviceDataType(typeof(UInt32), 4, 10)));
					}
					break;
			}
		}

		/// <summary>
		/// Called once per event group; the group name picks one of three fixed bit lists, and any
		/// other name defines no events. None of these bits is given a common event meaning.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// First() throws if channel 1 is missing; mainChannel is not used in the definitions
			// below.
			MeasureChannel mainChannel = MeasureChannels.First(it => it.Number == 1);
			if (args.EquipEventGroup.Name == "НС")
			{
				// The bits of the combined НС word: 0-7 match НС_приб bits 0-7, and 8-15 match
				// НС_доп bits 0-7. Keep the three lists in step.
				args.DefineEquipEvent(0, "Пустая труба");
				args.DefineEquipEvent(1, "Ошибка памяти");
				args.DefineEquipEvent(2, "Ошибка выхода 1");
				args.DefineEquipEvent(3, "Ошибка выхода 2");
				args.DefineEquipEvent(4, "Устойчивый зашкал");
				args.DefineEquipEvent(5, "Превышение максимального расхода");
				args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
				args.DefineEquipEvent(7, "Разрушение базы параметров");
				args.DefineEquipEvent(8, "Низкое напряжение питания");
				args.DefineEquipEvent(9, "Нет нулевого потенциала");
				args.DefineEquipEvent(10, "Воздействие магнитом");
				args.DefineEquipEvent(11, "Загрязнение электродов");
				args.DefineEquipEvent(12, "Низкое напряжение питания внешнего адаптера");
				args.DefineEquipEvent(13, "Низкое напряжение питания внешней батареи");
				args.DefineEquipEvent(14, "Низкое напряжение питания внутренней батареи 1");
				args.DefineEquipEvent(15, "Низкое напряжение питания внутренней батареи 2");
			}
			// НС_приб bit n carries the same text as НС bit n.
			if (args.EquipEventGroup.Name == "НС_приб")
			{
				args.DefineEquipEvent(0, "Пустая труба");
				args.DefineEquipEvent(1, "Ошибка памяти");
				args.DefineEquipEvent(2, "Ошибка выхода 1");
				args.DefineEquipEvent(3, "Ошибка выхода 2");
				args.DefineEquipEvent(4, "Устойчивый зашкал");
				args.DefineEquipEvent(5, "Превышение максимального расхода");
				args.DefineEquipEvent(6, "Аппаратная неисправность (некорректная опора)");
				args.DefineEquipEvent(7, "Разрушение базы параметров");
			}
			// НС_доп bit n carries the same text as НС bit n + 8; for example, bit 2 and НС bit 10
			// are both Воздействие магнитом.
			if (args.EquipEventGroup.Name == "НС_доп")
			{
				args.DefineEquipEvent(0, "Низкое напряжение питания");
				args.DefineEquipEvent(1, "Нет нулевого потенциала");
				args.DefineEquipEvent(2, "Воздействие магнитом");
				args.DefineEquipEvent(3, "Загрязнение электродов");
				args.DefineEquipEvent(4, "Низкое напряжение питания внешнего адаптера");
				args.DefineEquipEvent(5, "Низкое напряжение питания внешней батареи");
				args.DefineEquipEvent(6, "Низкое напряжение питания внутренней батареи 1");
				args.DefineEquipEvent(7, "Низкое напряжение питания внутренней батареи 2");
			}
		}
	}
}
