/*
 * Describes one metering device model to the framework inherited from EquipTypeInfo_VTE_Base. The
 * constructor registers setting parameters, two measure systems with three channels each,
 * status-word event groups, and an hourly and a daily archive table. Measure params get generated
 * names such as "Q_1" or "ErrorCode_2", and later code finds them again by those exact strings
 * through MeasureParams, so the constructor's definitions must exist before OnDefineTable or the
 * event-group lookups run. OnProcessEquipSettingResponses copies setting replies into
 * EquipSettingsInfo, and OnCheckEquipSettings then validates the version, the reporting day and
 * both unit codes. OnDefineTable lays out one record shared by both archive tables, and
 * OnGetEquipEvents supplies the event texts for the three status words.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{ 
	public sealed class EquipTypeInfo_VTE_1_P14XM_234 : EquipTypeInfo_VTE_Base
	{

		#region Исполнения

		/// <summary>
		/// Every definition here goes into base-class registries, and the steps run in dependency
		/// order: params that DefineEquipEventGroup and OnDefineTable look up by name must already
		/// be defined when those calls happen.
		/// </summary>
		internal EquipTypeInfo_VTE_1_P14XM_234(EquipTypeInfoSettings settings)
			: base(settings)
		{
			// Serial number and reporting day are plain strings; OnProcessEquipSettingResponses
			// stores the serial number in TempData instead of the settings indexer.
			DefineSettings(new EquipSettingParam(171000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
			// DefineSettings returns the registered parameter, so its values collection can be
			// filled inline; this list has a single entry keyed "234", which is also the only
			// string OnGetVersionGroup accepts.
			DefineSettings(new EquipSettingParam(171001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("234", "ВТЭ-1 П14xМ тип 234");
			// The same id 171067 is reused below for the ContractDay measure param, so the
			// reporting day is registered both as a setting and as a measured value.
			DefineSettings(new EquipSettingParam(171067, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
			// Both unit-code lists offer the same four keys, "0" to "3". Keep them in step,
			// because OnProcessEquipSettingResponses parses the device reply with int.Parse into
			// Units1 and Units2.
			var p171045 = DefineSettings(new EquipSettingParam(171045, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления (1-я система)", EquipSettingParamValueTypeEnum.List));
			p171045.values.Add("0", "закрытая система расходомер на подаче");
			p171045.values.Add("1", "закрытая система расходомер на обратке");
			p171045.values.Add("2", "открытая обычная система");
			p171045.values.Add("3", "открытая тупиковая");
			var p171046 = DefineSettings(new EquipSettingParam(171046, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Тип системы отопления (2-я система)", EquipSettingParamValueTypeEnum.List));
			p171046.values.Add("0", "закрытая система расходомер на подаче");
			p171046.values.Add("1", "закрытая система расходомер на обратке");
			p171046.values.Add("2", "открытая обычная система");
			p171046.values.Add("3", "открытая тупиковая");

			// The flags are combined with bitwise OR, so the device advertises all five scheme
			// system types at once.
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | 
				SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

			// Each array holds the param id for system 1 at index 0 and for system 2 at index 1.
			// The loop below picks one with systemNo - 1, so for systemNo 2 the Q_2 param gets
			// 171003. A third system would need a third element in every array, or the index would
			// run past the end.
			int[] p01a_010a_ParamIds = new int[] { 171002, 171003 };
			int[] p02a_060a_ParamIds = new int[] { 171004, 171006 };
			int[] p02b_060b_ParamIds = new int[] { 171005, 171007 };
			int[] p03a_030a_ParamIds = new int[] { 171008, 171009 };
			int[] p04a_100a_ParamIds = new int[] { 171010, 171011 };
			int[] p04b_100b_ParamIds = new int[] { 171012, 171013 };
			int[] p06a_020a_ParamIds = new int[] { 171014, 171017 };
			int[] p06b_020b_ParamIds = new int[] { 171015, 171018 };
			int[] p06c_020c_ParamIds = new int[] { 171016, 171019 };
			int[] p07a_040a_ParamIds = new int[] { 171020, 171021 };
			int[] p08a_080a_ParamIds = new int[] { 171023, 171026 };
			int[] p08b_080b_ParamIds = new int[] { 171024, 171027 };
			int[] p08c_080c_ParamIds = new int[] { 171025, 171028 };
			int[] p09a_090a_ParamIds = new int[] { 171029, 171032 };
			int[] p09b_090b_ParamIds = new int[] { 171030, 171033 };
			int[] p09c_090c_ParamIds = new int[] { 171031, 171034 };

			// Params defined before the loop have no measure system, so their names carry no
			// system suffix.
			DefineMeasureParam(new MeasureParam("Time", 171035, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 171067, CommonParamEnum.ContractDay));

			DefineMeasureParam(new MeasureParam("DeviceErrorCode", 171022, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord)); // слово "Оборудование"!=байт оборудования
			// Tnorm and TerrorPwr get no param id, only a common group or param; OnDefineTable
			// refers to them by these exact names.
			DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
			DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));

			// Both systems share this single channel group, so each system's channels 1, 2 and 3
			// sit in the same group with the same numbers and differ only by their MeasureSystem.
			var measureChannelGroup1 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(measureChannelGroup1);

			// The loop runs for systemNo 1 and 2 and builds each name by appending the system
			// number. Changing a name pattern here breaks the string lookups in OnDefineTable and
			// in the DefineEquipEventGroup calls after the loop.
			for (int systemNo = 1; systemNo <= 2; systemNo++)
			{
				var msystem = new MeasureSystem(systemNo, $"ТC{systemNo}");
				DefineMeasureSystem(msystem);

				// The error-time counters and the heat counters for error conditions take no param
				// id; OnDefineTable references them only by name.
				DefineMeasureParam(new MeasureParam(msystem, $"Terror_{systemNo}", CommonParamGroupEnum.TimeIdle));
				DefineMeasureParam(new MeasureParam(msystem, $"TerrorMinExp_{systemNo}", CommonParamGroupEnum.TimeGLessGmin));
				DefineMeasureParam(new MeasureParam(msystem, $"TerrorMaxExp_{systemNo}", CommonParamGroupEnum.TimeGMoreGmax));
				DefineMeasureParam(new MeasureParam(msystem, $"TerrorDeltaT_{systemNo}", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
				DefineMeasureParam(new MeasureParam(msystem, $"TerrorRev_{systemNo}", CommonParamGroupEnum.TimeReverseMoreDirect));
				DefineMeasureParam(new MeasureParam(msystem, $"Q_{systemNo}", p01a_010a_ParamIds[systemNo - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
				DefineMeasureParam(new MeasureParam(msystem, $"QMinExp_{systemNo}", CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
				DefineMeasureParam(new MeasureParam(msystem, $"QMaxExp_{systemNo}", CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
				DefineMeasureParam(new MeasureParam(msystem, $"QDeltaT_{systemNo}", CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));
				// The per-system status word takes its id from p07a_040a_ParamIds; an event group
				// is attached to it after the loop, once both systems exist.
				DefineMeasureParam(new MeasureParam(msystem, $"ErrorCode_{systemNo}", p07a_040a_ParamIds[systemNo - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

				// All three channels accept the same six scheme channel types, so this definition
				// does not fix a channel to one role.
				var mchannel1 = new MeasureChannel(measureChannelGroup1, 1, "Канал 1",
					msystem, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
				DefineMeasureChannel(mchannel1);
				// Channels 1 and 2 each carry flow, volume, mass, a temperature and a pressure,
				// each taking the id for the current system from its matching array.
				DefineMeasureParam(new MeasureParam(mchannel1, $"Gv1_{systemNo}", p08a_080a_ParamIds[systemNo - 1], CommonParamEnum.ExpenseVolume));
				DefineMeasureParam(new MeasureParam(mchannel1, $"V1_{systemNo}", p06a_020a_ParamIds[systemNo - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mchannel1, $"M1_{systemNo}", p09a_090a_ParamIds[systemNo - 1], CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(mchannel1, $"tпод_{systemNo}", p02a_060a_ParamIds[systemNo - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(mchannel1, $"Pпод_{systemNo}", p04a_100a_ParamIds[systemNo - 1], CommonParamEnum.Pressure));

				var mchannel2 = new MeasureChannel(measureChannelGroup1, 2, "Канал 2",
					msystem, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
				DefineMeasureChannel(mchannel2);
				DefineMeasureParam(new MeasureParam(mchannel2, $"Gv2_{systemNo}", p08b_080b_ParamIds[systemNo - 1], CommonParamEnum.ExpenseVolume));
				DefineMeasureParam(new MeasureParam(mchannel2, $"V2_{systemNo}", p06b_020b_ParamIds[systemNo - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mchannel2, $"M2_{systemNo}", p09b_090b_ParamIds[systemNo - 1], CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(mchannel2, $"tобр_{systemNo}", p02b_060b_ParamIds[systemNo - 1], CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(mchannel2, $"Pобр_{systemNo}", p04b_100b_ParamIds[systemNo - 1], CommonParamEnum.Pressure));

				// Channel 3 has flow, volume, mass and the tдоп temperature but no pressure param,
				// so OnDefineTable defines no pressure field for it.
				var mchannel3 = new MeasureChannel(measureChannelGroup1, 3, "Канал 3",
					msystem, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
				DefineMeasureChannel(mchannel3);
				DefineMeasureParam(new MeasureParam(mchannel3, $"Gv3_{systemNo}", p08c_080c_ParamIds[systemNo - 1], CommonParamEnum.ExpenseVolume));
				DefineMeasureParam(new MeasureParam(mchannel3, $"V3_{systemNo}", p06c_020c_ParamIds[systemNo - 1], CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(mchannel3, $"M3_{systemNo}", p09c_090c_ParamIds[systemNo - 1], CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(mchannel3, $"tдоп_{systemNo}", p03a_030a_ParamIds[systemNo - 1], CommonParamEnum.Temperature));
			}

			// These lookups have to come after the loop, because ErrorCode_1 and ErrorCode_2 are
			// created only inside it; the group names given here are what OnGetEquipEvents matches
			// on.
			DefineEquipEventGroup(MeasureParams["ErrorCode_1"], new EquipEventGroup("ErrorCode_1"));
			DefineEquipEventGroup(MeasureParams["ErrorCode_2"], new EquipEventGroup("ErrorCode_2"));
			DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode"));

			// Both archive tables are keyed by time and take their field layout from
			// OnDefineTable, which handles ids 171037 and 171038 identically.
			DefineTable(new TableInfo(171037, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
			DefineTable(new TableInfo(171038, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366));
		}

		/// <summary>
		/// Parses each response and routes it by ParamId. Ids not listed in the switch are ignored,
		/// and each case uses only the first parsed value.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
		{
			foreach (var request in responses)
			{
				var responseData = ResponseData.Parse(request);

				switch (request.ParamId)
				{
					case 171000:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
						break;

					case 171001:
						// Stored as the raw string; OnCheckEquipSettings later passes the version
						// to OnGetVersionGroup, which accepts only "234".
						esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
						break;

					case 171067:
						esProcessInfo.EquipSettingsInfo["ReportingDay"] = responseData.Values[0];
						break;

					case 171045:
						// int.Parse throws FormatException if the first value is not an integer
						// and ArgumentNullException if it is null; either exception stops
						// processing of the remaining responses.
						esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(responseData.Values[0]);
						break;
					case 171046:
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(responseData.Values[0]);
						break;

				}
			}
		}

		#endregion

		#region Версии

		/// <summary>
		/// Maps a version string to a group number. Exactly "234" gives 0. Null, whitespace or any
		/// other text gives -1, including "234 " with a trailing space, since == compares
		/// ordinally. OnCheckEquipSettings treats -1 as a missing version.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version == ("234"))
				return 0;

			return -1;
		}

		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			// Passed with each UInt16 counter to DefineMakeDelta; the float counters pass the
			// inherited ZeroValue_10_000_000 instead.
			const int invalidMaxValue = 65534;

			switch (args.Table.ParamId)
			{
					// The hourly and daily tables share one record layout, so any change here
					// affects both archives.
					case 171037:
						case 171038:
						{
							args.Fields.Add(new TableFieldInfo("Time", typeof(System.DateTime), new RealDeviceDataType(typeof(uint), 6, 215)));
							// From here to the last status byte, each RealDeviceDataType's third
							// argument grows by the size given in the second argument of the field
							// before it. For example, 5 plus 2 gives 7, and 11 plus 4 gives 15.
							// Inserting or resizing a field means shifting every later value.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 5)), invalidMaxValue);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 7)), invalidMaxValue);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 9)), invalidMaxValue);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_1"], "Q_1_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 11)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_2"], "Q_2_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 15)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_1"], "V1_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 19)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_1"], "V2_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 23)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_1"], "V3_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 27)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_2"], "V1_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 31)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2"], "V2_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 35)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_2"], "V3_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 39)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_1"], "M1_1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 43)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_1"], "M2_1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 47)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_1"], "M3_1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 51)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_2"], "M1_2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 55)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_2"], "M2_2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 59)), ZeroValue_10_000_000);
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_2"], "M3_2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)), ZeroValue_10_000_000);

							// Tnorm is in minutes here but in hours in the Tnorm_итог field above,
							// so the two registrations of this param use different units.
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 67)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_1"], "Q_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_2"], "Q_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 73)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_1"], "V1_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 77)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_1"], "V2_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 81)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_1"], "V3_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 85)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_2"], "V1_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 89)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_2"], "V2_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 93)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_2"], "V3_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 97)));


							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_1"], "M1_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 101)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_1"], "M2_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 105)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_1"], "M3_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 109)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_2"], "M1_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 113)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_2"], "M2_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 117)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_2"], "M3_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 121)));

							// Temperatures and pressures are added straight to Fields, without
							// DefineMakeDelta or DefineMakeTotal.
							args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_1"], "tпод_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 125)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_1"], "tобр_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 129)));

							args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_2"], "tпод_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 133)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_2"], "tобр_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 137)));

							args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_1"], "tдоп_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 141)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_2"], "tдоп_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 145)));

							// Only channels 1 and 2 get pressure fields, matching the pressure
							// params defined in the constructor.
							args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_1"], "Pпод_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 149)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_1"], "Pобр_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 153)));

							args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_2"], "Pпод_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 157)));
							args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_2"], "Pобр_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 161)));

							// Error-time counters use 2-byte ushort values in minutes, while the
							// heat counters for the same conditions use 4-byte floats in
							// gigacalories.
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 165)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 167)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_1"], "TerrorMinExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 169)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_2"], "TerrorMinExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 171)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_1"], "QMinExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 173)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_2"], "QMinExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 177)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_1"], "TerrorMaxExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 181)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_2"], "TerrorMaxExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 183)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_1"], "QMaxExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 185)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_2"], "QMaxExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 189)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_1"], "TerrorDeltaT_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 193)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_2"], "TerrorDeltaT_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 195)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_1"], "QDeltaT_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 197)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_2"], "QDeltaT_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(float), 4, 201)));

							// TerrorPwr has no system suffix because it is defined before the
							// per-system loop, so there is one field for the whole device.
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"], "TerrorPwr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 205)));

							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_1"], "TerrorRev_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 207)));
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_2"], "TerrorRev_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
								new RealDeviceDataType(typeof(ushort), 2, 209)));


							// Status words are single bytes registered through DefineEventPair.
							// Their params carry the event groups created in the constructor,
							// whose names OnGetEquipEvents matches.
							args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_1"], "ErrorCode_1", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 211)));
							args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_2"], "ErrorCode_2", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 212)));
							args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 213)));
						}
						break;
			}
		}


    #endregion

    #region Проверка устройства


    /// <summary>
    /// Starts from Ok and ORs in a flag for each failed check, so several problems can be reported
    /// together. For example, version "235" with ReportingDay "0" sets both NoVersion and
    /// NoSettings.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			var result = EquipSettingsCheckResultEnum.Ok;

			// Any version outside group 0 adds NoVersion, regardless of the other checks.
			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			var reportingDay = equipSettings["ReportingDay"];
			int reportingDayVal;
			// The conditions short-circuit left to right: int.TryParse runs only on a non-default
			// value, and the range check runs only on a parsed one. "32", "abc" and "0" all add
			// NoSettings, while "1" and "31" pass.
			if (VspCommonHelper.IsNullOrDefaultValue(reportingDay) || !int.TryParse(reportingDay, out reportingDayVal) || reportingDayVal < 1 || reportingDayVal > 31)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			// Only presence is checked here, not whether the value is one of the list keys "0" to
			// "3".
			if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
				result |= EquipSettingsCheckResultEnum.NoSettings;

			return result;
		}
		#endregion

		#region События приборов

		/// <summary>
		/// The two checks are independent. Each group receives its events by index, and the group
		/// names come from the DefineEquipEventGroup calls in the constructor.
		/// </summary>
		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
		{
			// StartsWith matches both "ErrorCode_1" and "ErrorCode_2", so both systems share the
			// same eight events, indices 0 to 7. "DeviceErrorCode" does not start with this
			// prefix, so it is handled only by the next check.
			if (args.EquipEventGroup.Name.StartsWith("ErrorCode"))
			{
				args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
				args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
				args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
				args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
				args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
				args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
				args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
				args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
			}


			// The device-level status word has its own five events, indices 0 to 4, separate from
			// the per-system list.
			if (args.EquipEventGroup.Name == "DeviceErrorCode")
			{
				args.DefineEquipEvent(0, "Ошибка АЦП");
				args.DefineEquipEvent(1, "Ошибка записи архива");
				args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
				args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
				args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
			}
		}
		#endregion
	}
}
