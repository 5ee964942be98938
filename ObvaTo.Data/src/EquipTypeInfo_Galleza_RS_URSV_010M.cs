/*
 * Describes a single-channel device model whose status words "НС" and "Отказы" and idle time "TНС"
 * sit on the system rather than on the channel. The constructor declares version and serial
 * settings, parameters, event groups and tables by numeric id. The base class later calls the
 * overrides to store read settings, check the version group, add archive fields and name event
 * bits. Archive fields here are totals rather than deltas, and event bits carry names only, with
 * no mapping to common event types. Names defined in the constructor are looked up again by string
 * in the overrides.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе оборудования URSV-010M
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_RS_URSV_010M : EquipTypeInfoGallezaModbus
	{
		#region Construct & Destroy

		internal EquipTypeInfo_Galleza_RS_URSV_010M(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ursv010m.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			AllowProtocolMerge = true;
			DataBufferSize = 80;

			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				[3] = new[]
				{
					new Range<int>(104, 105),
					new Range<int>(108, 109),
					new Range<int>(120, 120),
					new Range<int>(126, 207),
					new Range<int>(232, 255)
				}
			});

			#region Средства измерения: Параметры, Измерительные подсистемы и каналы

			// Ids 21000 and 21036 must match the cases in OnProcessEquipSettingResponses, or the
			// read values are never stored.
			DefineSettings(new EquipSettingParam(21000, EquipSettingParamPurposeEnum.All, null, "Version",
				@"Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("Galleza 35.12.xx.xx", "35.12.xx.xx и выше");
			DefineSettings(new EquipSettingParam(21036, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			DefineMeasureParam(new MeasureParam(@"Time", 21005, CommonParamEnum.DateTime));

			MeasureSystem ms = new MeasureSystem(1, @"ИС");
			DefineMeasureSystem(ms);

			MeasureChannelGroup mcg = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg);

			MeasureChannel mc = new MeasureChannel(mcg, 1, string.Format(@"Канал {0}", 1), ms, SchemeChannelTypeEnum.HVS,
				SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc);

			// V carries only Volume, while Vплюс and Vминус also carry the direct and reverse
			// roles. Only Vплюс and Vминус are archived in OnDefineTable.
			DefineMeasureParam(new MeasureParam(mc, @"V", 21004, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc, @"Vплюс", 21002, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc, @"Vминус", 21003, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));

			// TНС belongs to the system and is tagged with a parameter group rather than a single
			// common parameter. It is archived as a total alongside the volumes.
			DefineMeasureParam(new MeasureParam(ms, @"TНС", 21019, CommonParamGroupEnum.TimeIdle));

			DefineMeasureParam(new MeasureParam(mc, @"Gv", 21001, CommonParamEnum.ExpenseVolume));

			DefineMeasureParam(new MeasureParam(ms, @"НС", 21017, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms, @"Отказы", 21018, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

			#endregion

			#region События

			// Both parameters must exist before this lookup by name. Their group names select the
			// branches of OnGetEquipEvents, and BitNumber is the bit numbering style passed for
			// both groups.
			DefineEquipEventGroup(MeasureParams[@"НС"], new EquipEventGroup(@"НС", BitNumberStyleEnum.BitNumber));
			DefineEquipEventGroup(MeasureParams[@"Отказы"], new EquipEventGroup(@"Отказы", BitNumberStyleEnum.BitNumber));

			#endregion

			#region Таблицы

			// The daily and monthly tables are linked to the hourly one through Tables[21020], so
			// the hourly table has to be defined first.
			DefineTable(new TableInfo(21020, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 768));
			DefineTable(new TableInfo(21021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 64), Tables[21020]);
			DefineTable(new TableInfo(21022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64), Tables[21020]);
			// Index-keyed tables with an empty archive time span; OnDefineTable adds no fields for
			// them.
			DefineTable(new TableInfo(21024, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 128));
			DefineTable(new TableInfo(21025, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 64));

			#endregion
		}

		#endregion

		#region EquipTypeInfoGallezaModbus

		/// <summary>
		/// Returns 0 when GetVersionParts yields a list starting 35, 12. It returns -1 for null or
		/// any other start, e.g. 35, 11.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> parts = GetVersionParts(version, 2, 4);
			if (parts != null)
			{
				if ((parts[0] == 35) && (parts[1] == 12))
				{
					return 0; // Galleza 35.12.xx.xx
				}
			}
			return -1;
		}

		/// <summary>
		/// Only the version group is checked. NoVersion is set when OnGetVersionGroup returns -1;
		/// otherwise the result stays Ok.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		/// <summary>
		/// Stores only the first parsed value of each response. The version goes into the settings
		/// and the serial number into TempData; other ids are skipped.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (ObvaTo.Data.Transport.RequestDef request in responses)
			{
				ResponseData response = ResponseData.Parse(request);

				switch (request.ParamId)
				{
					case 21000:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;
					case 21036:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// The hourly, daily and monthly tables get a Time field, then total fields for Vплюс,
		/// Vминус and TНС, built with DefineMakeTotal and no integrator maximum.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 21020: // Часовой
				case 21021: // Суточный
				case 21022: // Месячный
					args.Fields.Add(new TableFieldInfo(@"Time", typeof(System.DateTime)));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vплюс"], @"Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Vминус"], @"Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
					args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"TНС"], @"TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
					break;
			}
		}

		/// <summary>
		/// "Отказы" names all bits 0 to 15, several of them reserved, and returns. "НС" names bits
		/// 0 to 7. Any other group name produces no events.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == @"Отказы")
			{
				args.DefineEquipEvent(0, @"Резерв (не используется)");
				args.DefineEquipEvent(1, @"Ошибка чтения регистров БПГС");
				args.DefineEquipEvent(2, @"Нет прерывания от БПГС");
				args.DefineEquipEvent(3, @"Нет прерывания от часов реального времени");
				args.DefineEquipEvent(4, @"Ошибка чтения часов реального времени");
				args.DefineEquipEvent(5, @"Резерв (не используется)");
				args.DefineEquipEvent(6, @"Резерв (не используется)");
				args.DefineEquipEvent(7, @"Резерв (не используется)");
				args.DefineEquipEvent(8, @"Резерв (не используется)");
				args.DefineEquipEvent(9, @"Сбой ОЗУ");
				args.DefineEquipEvent(10, @"Ошибка на шине I2C");
				args.DefineEquipEvent(11, @"Ошибка шины I2C порта 1 (PCF8574)");
				args.DefineEquipEvent(12, @"Ошибка шины I2C порта 2 (PCF8574)");
				args.DefineEquipEvent(13, @"Ошибка шины I2C часов реального времени");
				args.DefineEquipEvent(14, @"Ошибка шины I2C EEPROM");
				args.DefineEquipEvent(15, @"Резерв (не используется)");
				return;
			}
			if (args.EquipEventGroup.Name == @"НС")
			{
				args.DefineEquipEvent(0, @"Расход больше верхнего порога");
				args.DefineEquipEvent(1, @"Расход меньше нижнего порога");
				args.DefineEquipEvent(2, @"Коррекция часов реального времени");
				args.DefineEquipEvent(3, @"Превышение частоты на импульсном выходе");
				args.DefineEquipEvent(4, @"Сбой внутреннего EEPROM микропроцессора");
				args.DefineEquipEvent(5, @"Нет УЗС");
				args.DefineEquipEvent(6, @"Нет питания");
				args.DefineEquipEvent(7, @"Q > Qнаиб.");
				return;
			}
		}

		#endregion
	}
}
