/*
 * Describes the two-beam variant of the device model as one measuring channel under one system. It
 * has its own parameter ids, a single "НС" status word and two idle time parameters. The
 * constructor defines settings, parameters, event groups and tables. The base class then calls the
 * overrides to store read setting values, check the version and device type, add archive fields
 * and name event bits. Names given in the constructor, such as "V1плюс", "Tпр2" and "НС", are
 * looked up again by those strings in the overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе оборудования URSV-02X (двухлучевой)
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_02X_2L : EquipTypeInfoGallezaModbus
	{
		#region Construct & Destroy

		internal EquipTypeInfo_Galleza_MR_URSV_02X_2L(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ursv020.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			#region Средства измерения: Параметры, Измерительные подсистемы и каналы

			// This id must match the "Version" case in OnProcessEquipSettingResponses; the same
			// holds for 21601 and 21407 below.
			DefineSettings(new EquipSettingParam(21625, EquipSettingParamPurposeEnum.All, null, "Version",
				@"Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("Galleza 12.11.xx.xx", "12.11.xx.xx и выше");
			DefineSettings(new EquipSettingParam(21601, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// Any stored device type value satisfies OnCheckEquipSettings, which only tests for
			// null.
			EquipSettingParam q = DefineSettings(new EquipSettingParam(21407, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion",
				@"Тип прибора", EquipSettingParamValueTypeEnum.List));
			q.values.Add("0", @"Двухканальный");
			q.values.Add("1", @"Двухлучевой");
			q.values.Add("255", @"Неизвестно");

			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			DefineMeasureParam(new MeasureParam(@"Time", 21600, CommonParamEnum.DateTime));

			MeasureSystem ms = new MeasureSystem(1, @"ИС");
			DefineMeasureSystem(ms);

			DefineMeasureParam(new MeasureParam(ms, @"Отказы", 21612, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms, @"ВремяАварий", 21614, CommonParamEnum.TimeIdleFailure));

			MeasureChannelGroup mcg = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg);

			// The only channel is number 1, and OnGetEquipEvents finds it again by that number.
			MeasureChannel mc = new MeasureChannel(mcg, 1, string.Format(@"Канал {0}", 1), ms, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
				SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
			DefineMeasureChannel(mc);

			DefineMeasureParam(new MeasureParam(mc, @"V1плюс", 21610, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
			DefineMeasureParam(new MeasureParam(mc, @"V1минус", 21611, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
			// Both idle time parameters belong to the same single channel; OnDefineTable gives
			// each one its own delta field.
			DefineMeasureParam(new MeasureParam(mc, @"Tпр1", 21615, CommonParamEnum.TimeIdleChannel));
			DefineMeasureParam(new MeasureParam(mc, @"Tпр2", 21616, CommonParamEnum.TimeIdleChannel));
			DefineMeasureParam(new MeasureParam(mc, @"НС", 21613, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
			DefineMeasureParam(new MeasureParam(mc, @"Gv", 21607, CommonParamEnum.ExpenseVolume));

			#endregion

			#region События

			// The parameters are fetched by name, so they must be defined above. The group names
			// "Отказы" and "НС" select the branches in OnGetEquipEvents.
			DefineEquipEventGroup(MeasureParams[@"Отказы"], new EquipEventGroup(@"Отказы", BitNumberStyleEnum.BitNumberPlusOne));
			DefineEquipEventGroup(MeasureParams[@"НС"], new EquipEventGroup(@"НС", BitNumberStyleEnum.BitNumberPlusOne));
			#endregion

			#region Таблицы

			// The daily and monthly tables reference the hourly table through Tables[21619], so
			// the hourly table must be defined before them.
			DefineTable(new TableInfo(21619, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 672));
			DefineTable(new TableInfo(21620, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 64), Tables[21619]);
			DefineTable(new TableInfo(21621, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), Tables[21619]);
			// These index-keyed tables have no archive type and get no fields in OnDefineTable.
			DefineTable(new TableInfo(21622, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
			DefineTable(new TableInfo(21623, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 64));
			DefineTable(new TableInfo(21624, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 128));

			#endregion
		}

		#endregion

		#region EquipTypeInfoGallezaModbus

		/// <summary>
		/// Returns 0 when GetVersionParts yields a list starting 12, 11, and -1 for null or any
		/// other start. For example, a list starting 12, 12 gives -1.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			List<int> parts = GetVersionParts(version, 2, 4);
			if (parts != null)
			{
				if ((parts[0] == 12) && (parts[1] == 11))
				{
					return 0; // Galleza 12.11.xx.xx
				}
			}
			return -1;
		}

		/// <summary>
		/// Both failures set the same NoVersion flag. The result is Ok only when the version group
		/// is known and a device type is stored.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;
			if (equipSettings["ExtendedVersion"] == null)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			return result;
		}

		/// <summary>
		/// Matches each response to a setting by parameter id and takes only its first parsed
		/// value. The serial number goes to TempData, while the device type and version go into the
		/// settings; other ids are skipped.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (ObvaTo.Data.Transport.RequestDef request in responses)
			{
				ResponseData response = ResponseData.Parse(request);
				switch (request.ParamId)
				{
					case 21601:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;
					case 21407:
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = response.Values[0];
						break;
					case 21625:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// For the hourly, daily and monthly tables, adds a Time field followed by delta fields.
		/// The two volumes are passed MaxSingle and the two idle times MaxUnsignedInt32 as their
		/// integrator maximum.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 21619: // Часовой
				case 21620: // Суточный
				case 21621: // Месячный
					args.Fields.Add(new TableFieldInfo(@"Time", typeof(DateTime)));
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V1плюс"], @"V1плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.MaxSingle);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V1минус"], @"V1минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.MaxSingle);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tпр1"], @"Tпр1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), TableIntegratorMaxValue.MaxUnsignedInt32);
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tпр2"], @"Tпр2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), TableIntegratorMaxValue.MaxUnsignedInt32);
					break;
			}
		}

		/// <summary>
		/// "Отказы" defines bits 0 to 6 and returns. Every group whose name starts with "НС" is
		/// tied to channel 1, found with First, which throws if that channel is absent. Bits 0, 3,
		/// 6 and 7 map to the same sensor failure type, and bit 2 gets no meaning.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			if (args.EquipEventGroup.Name == @"Отказы")
			{
				args.DefineEquipEvent(0, @"Ошибка часов");
				args.DefineEquipEvent(1, @"Отсутствует прерывание часов");
				args.DefineEquipEvent(2, @"Некорректные данные часов");
				args.DefineEquipEvent(3, @"Ошибка импульсного генератора");
				args.DefineEquipEvent(4, @"Отсутствует прерывание БПГС в 1 канале");
				args.DefineEquipEvent(5, @"Отсутствует прерывание БПГС во 2 канале");
				args.DefineEquipEvent(6, @"Неисправность ОЗУ");
				return;
			}
			if (args.EquipEventGroup.Name.StartsWith(@"НС"))
			{
				MeasureChannel mc = MeasureChannels.First(it => it.Number == 1);
				args.DefineEquipEvent(0, @"Превышение максимальной частоты").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				args.DefineEquipEvent(1, @"Превышение максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc);
				args.DefineEquipEvent(2, @"Недопустимое значение параметра");
				args.DefineEquipEvent(3, @"Нет УЗС в 1 луче").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				args.DefineEquipEvent(4, @"Превышение верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc);
				args.DefineEquipEvent(5, @"Принижение нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mc);
				args.DefineEquipEvent(6, @"Нет УЗС во 2 луче").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				args.DefineEquipEvent(7, @"Нет УЗС в обоих лучах").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
			}
		}

		#endregion
	}
}
