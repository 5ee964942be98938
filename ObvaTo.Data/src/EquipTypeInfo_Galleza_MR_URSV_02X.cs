/*
 * Describes one device model to the equipment framework. The constructor declares its settings,
 * one system with two measuring channels and their parameters, failure and status event groups,
 * and archive tables, all keyed by numeric parameter ids. The base class then calls the overrides:
 * OnProcessEquipSettingResponses copies read setting values into the settings object,
 * OnGetVersionGroup and OnCheckEquipSettings judge those values, and OnDefineTable and
 * OnGetEquipEvents fill in table fields and event bits. Parameter and event group names built in
 * the constructor are looked up again by the same strings in the overrides, so a rename must be
 * made in both places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе оборудования URSV-02X
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_02X : EquipTypeInfoGallezaModbus
	{
		#region Construct & Destroy

		internal EquipTypeInfo_Galleza_MR_URSV_02X(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ursv020.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			AllowProtocolMerge = true;
			DataBufferSize = 80;

			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
			{
				[3] = new[] { 219, 223, 244, 248 }
			});

			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
			{
				[3] = new[]
				{
					new Range<int>(27, 30),
					new Range<int>(79, 79),
					new Range<int>(89, 95),
					new Range<int>(115, 118),
					new Range<int>(162, 162),
					new Range<int>(172, 179),
					new Range<int>(198, 201)
				}
			});

			#region Средства измерения: Параметры, Измерительные подсистемы и каналы

			// DefineSettings returns the parameter it defines, so the value list can be filled
			// inline. This id must match the case in OnProcessEquipSettingResponses that stores
			// "Version"; the same holds for 21301 and 21107 below.
			DefineSettings(new EquipSettingParam(21332, EquipSettingParamPurposeEnum.All, null, "Version",
				@"Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("Galleza 12.11.xx.xx", "12.11.xx.xx и выше");
			DefineSettings(new EquipSettingParam(21301, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The list offers the keys "0", "1" and "255", but OnCheckEquipSettings only requires
			// that some value is stored, not that it is one of these keys.
			EquipSettingParam q = DefineSettings(new EquipSettingParam(21107, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion",
				@"Тип прибора", EquipSettingParamValueTypeEnum.List));
			q.values.Add("0", @"Двухканальный");
			q.values.Add("1", @"Двухлучевой");
			q.values.Add("255", @"Неизвестно");

			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Per-channel ids indexed by channel number minus one. Channel 1 takes the first entry
			// of each array, for example 21310 for V1плюс, and channel 2 takes the second, 21315
			// for V2плюс.
			int[] Vplus = { 21310, 21315 };
			int[] Vminus = { 21311, 21316 };
			int[] Tmp = { 21321, 21322 };
			int[] HC = { 21318, 21319 };
			int[] Gv = { 21307, 21312 };

			DefineMeasureParam(new MeasureParam(@"Time", 21300, CommonParamEnum.DateTime));

			MeasureSystem ms = new MeasureSystem(1, @"ИС");
			DefineMeasureSystem(ms);

			// "Отказы" is attached to the system rather than to a channel, and its name is the key
			// used below to attach the failure event group.
			DefineMeasureParam(new MeasureParam(ms, @"Отказы", 21317, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
			DefineMeasureParam(new MeasureParam(ms, @"ВремяАварий", 21320, CommonParamEnum.TimeIdleFailure));

			MeasureChannelGroup mcg = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg);

			// Runs for channels 1 and 2. The id arrays hold exactly two entries, so raising this
			// bound would need a third id in each array.
			for (int i = 1; i <= 2; i++)
			{
				MeasureChannel mc = new MeasureChannel(mcg, i, string.Format(@"Канал {0}", i), ms, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
					SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
				DefineMeasureChannel(mc);

				// Builds names such as "V1плюс", "V2минус" and "НС1"; OnDefineTable and the event
				// group setup fetch the parameters by these exact strings.
				DefineMeasureParam(new MeasureParam(mc, @"V" + i.ToString() + @"плюс", Vplus[i - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mc, @"V" + i.ToString() + @"минус", Vminus[i - 1], CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mc, @"Tпр" + i.ToString(), Tmp[i - 1], CommonParamEnum.TimeIdleChannel));
				DefineMeasureParam(new MeasureParam(mc, @"НС" + i.ToString(), HC[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));
				DefineMeasureParam(new MeasureParam(mc, @"Gv" + i.ToString(), Gv[i - 1], CommonParamEnum.ExpenseVolume));
			}

			#endregion

			#region События

			// The parameters are fetched by name, so they must already be defined above. Each "НС"
			// group name carries its channel number, which OnGetEquipEvents parses back.
			DefineEquipEventGroup(MeasureParams[@"Отказы"], new EquipEventGroup(@"Отказы", BitNumberStyleEnum.BitNumberPlusOne));
			for (int i = 1; i <= 2; i++)
			{
				DefineEquipEventGroup(MeasureParams[@"НС" + i.ToString()], new EquipEventGroup(@"НС" + i.ToString(), BitNumberStyleEnum.BitNumberPlusOne));
			}
			#endregion

			#region Таблицы

			// The daily and monthly tables are linked to the hourly one through Tables[21325], so
			// the hourly table must be defined first for that lookup to find it.
			DefineTable(new TableInfo(21325, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 672));
			DefineTable(new TableInfo(21326, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 64), Tables[21325]);
			DefineTable(new TableInfo(21327, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), Tables[21325]);
			// These index-keyed tables have no archive type, and OnDefineTable adds no fields for
			// them.
			DefineTable(new TableInfo(21328, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32));
			DefineTable(new TableInfo(21329, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 64));
			DefineTable(new TableInfo(21330, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 128));
			DefineTable(new TableInfo(21331, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 128));

			#endregion
		}

		#endregion

		#region EquipTypeInfoGallezaModbus

		/// <summary>
		/// Returns 0 when GetVersionParts yields a list whose first two entries are 12 and 11, and
		/// -1 when it yields null or any other pair. For example, a list starting 12, 11 gives 0,
		/// while one starting 12, 10 gives -1.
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
		/// Each failed test ORs in the same NoVersion flag, so a missing version and a missing
		/// device type give the same result as either one alone. The result stays Ok only when both
		/// tests pass.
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
		/// Maps each response back to a setting by its parameter id and keeps only the first parsed
		/// value. The serial number goes to TempData rather than into the settings themselves, and
		/// responses with any other id are skipped.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
		{
			foreach (ObvaTo.Data.Transport.RequestDef request in responses)
			{
				ResponseData response = ResponseData.Parse(request);
				switch (request.ParamId)
				{
					case 21301:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
						break;
					case 21107:
						esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = response.Values[0];
						break;
					case 21332:
						esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Only the three time-keyed tables get fields: a Time column first, then for each channel
		/// delta fields for forward volume, reverse volume and Tпр. The volumes are passed
		/// MaxSingle and the idle times MaxUnsignedInt32 as their integrator maximum.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				case 21325: // Часовой
				case 21326: // Суточный
				case 21327: // Месячный
					args.Fields.Add(new TableFieldInfo(@"Time", typeof(DateTime)));

					for (int i = 1; i <= 2; i++)
					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V" + i.ToString() + @"плюс"], @"V" + i.ToString() + @"плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.MaxSingle);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V" + i.ToString() + @"минус"], @"V" + i.ToString() + @"минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.MaxSingle);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tпр" + i.ToString()], @"Tпр" + i.ToString(), MeasureUnitTypeEnum.Second, TableFieldDataType.Double), TableIntegratorMaxValue.MaxUnsignedInt32);
					}
					break;
			}
		}

		/// <summary>
		/// "Отказы" gets bits 0 to 6 and then returns, so it never reaches the second branch. For a
		/// group named "НС2", Remove(0, 2) leaves "2", so channel 2 is used; First throws if no
		/// channel has the parsed number. Bit 2 gets no meaning, and every other bit is bound to a
		/// common event type for that channel.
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
				MeasureChannel mc = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 2)));
				args.DefineEquipEvent(0, @"Превышение максимальной частоты").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				args.DefineEquipEvent(1, @"Превышение максимального расхода").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc);
				args.DefineEquipEvent(2, @"Недопустимое значение параметра");
				args.DefineEquipEvent(3, @"Нет УЗС").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				args.DefineEquipEvent(4, @"Превышение верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc);
				args.DefineEquipEvent(5, @"Принижение нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mc);
			}
		}

		#endregion
	}
}
