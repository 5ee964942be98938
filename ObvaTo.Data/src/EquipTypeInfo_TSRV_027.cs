using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_TSRV_027 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Builds the whole static description in one pass, and order matters because later steps
        /// index earlier definitions by key. DefineEquipEventGroup reads MeasureParams[name], and
        /// the day and month tables read Tables[48057], so each must follow the definition it
        /// indexes.
        /// </summary>
        internal EquipTypeInfo_TSRV_027(EquipTypeInfoSettings settings)
			: base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params |
				EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Tsrv027.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
			AllowProtocolMerge = true;
			DataBufferSize = 171;
			#region GallezaDataBase
			// Only key 3 has entries here. Its six values are spaced 28 apart, from 49254 up to
			// 49394.
			Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>()
			{
				{ 3, new int[]{ 49254,49282,49310,49338,49366,49394 } }
			});
			// Gaps are listed per key (3 and 4) as start/end pairs in ascending order. Several
			// bounds are written in hex, such as 0x3fff, while the addresses below are decimal, so
			// convert before comparing.
			NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>()
			{
				{
					3, new Range<int>[]
					{
						new Range<int>(3,10),		new Range<int>(169,170),	new Range<int>(174,175),	new Range<int>(179,180),
						new Range<int>(184,185),	new Range<int>(189,190),	new Range<int>(194,195),	new Range<int>(205,210),
						new Range<int>(215,215),	new Range<int>(220,221),	new Range<int>(223,0x3fff),	new Range<int>(0x4001,0x4003),
						new Range<int>(0x4013,0x7fff),	new Range<int>(0x8022,0xc005),	new Range<int>(0xc00c,0xc011),	new Range<int>(0xc018,0xc01d),
						new Range<int>(0xc04a,0xc04d),	new Range<int>(0xc118,0xc11b)
					}
				},
				{
					4, new Range<int>[]
					{
						new Range<int>(1,7),		new Range<int>(9,0x3fff),	new Range<int>(0x4003,0x8001),	new Range<int>(0x8026,0xbfff),
						new Range<int>(0xc07a,0xc091)
					}
				}
			});
			#endregion GallezaDataBase

			#region Setting
			// A list-type setting: each key is paired with text describing the firmware numbering
			// it covers. The value read from register 48061 is stored as Version and parsed by
			// OnGetVersionGroup.
			EquipSettingParam ep = DefineSettings(new EquipSettingParam(48061, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			ep.values.Add("Galleza 76.40.00.00", "76.40.00.00-12");
			ep.values.Add("Galleza 76.40.00.13", "76.40.00.13-__, где __- две цифры");
			ep.values.Add("Galleza 76.40.10.00", "76.40.10.__, где __-две цифры");
			DefineSettings(new EquipSettingParam(47962, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// The operator journal is bound to table 48060 through TableKey(0) and is always read
			// from the device. Only its first row is parsed, in OnProcessEquipSettingResponses.
			DefineSettings(new EquipSettingParam(48060, EquipSettingParamPurposeEnum.All, new TableKey(0), string.Empty, "Журнал действий оператора")).AlwaysReadFromEquip = true;
			//Последняя запись журнала, хранится здесь, так как не может быть в архивах, но должен учитываться при выгрузке архивов, записываться в файлы выгрузок и считываться при перевыгрузке
			EquipSettingParam ep1 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UserActionsLastTime", "Журнал действий оператора: время последней записи", EquipSettingParamValueTypeEnum.String));
			// Both journal markers use id 0 and are hidden and read-only, so their values come
			// from code: either the journal row parsed in OnProcessEquipSettingResponses or the
			// defaults written at its end.
			ep1.ReadOnly = true;
			ep1.Visible = false;
			EquipSettingParam ep2 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UserActionsRowCount", "Журнал действий оператора: номер последней записи", EquipSettingParamValueTypeEnum.String));
			ep2.ReadOnly = true;
			ep2.Visible = false;
			//Параметры влияющие на настройки единиц измерения в архивах
			EquipSettingParam ep3 = DefineSettings(new EquipSettingParam(48068, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Масштаб измерений", EquipSettingParamValueTypeEnum.List));
			// Stored as Units2, this code picks the 1:1 or 1:1000 scale in GetTableFieldSettings
			// for both heat and mass fields.
			ep3.values.Add("0", "1:1");
			ep3.values.Add("1", "1:1000");

			// Stored as Units1, possibly after a shift of 5 (see OnProcessEquipSettingResponses).
			// A final 1 selects calories and any other value joules.
			EquipSettingParam ep4 = DefineSettings(new EquipSettingParam(48065, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Размерность теплоты", EquipSettingParamValueTypeEnum.List));
			ep4.values.Add("0", "ГДж (ТДж)");
			ep4.values.Add("1", "Гкал (Ткал)");
			// Stored as Units3 after an optional shift of 2, so that the list codes 0..2 above are
			// what remains.
			EquipSettingParam ep5 = DefineSettings(new EquipSettingParam(48066, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Размерность тепловой мощности", EquipSettingParamValueTypeEnum.List));
			ep5.values.Add("0", "МВт (ГВт)");
			ep5.values.Add("1", "ГДж/ч (ТДж/ч)");
			ep5.values.Add("2", "Гкал/ч (Ткал/ч)");
			// Stored as Units4 exactly as read, with no shift.
			EquipSettingParam ep6 = DefineSettings(new EquipSettingParam(48067, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Размерность объемного расхода", EquipSettingParamValueTypeEnum.List));
			ep6.values.Add("0", "л/мин");
			ep6.values.Add("1", "м3/ч");
			
			//Контрольная сумма ПО
			DefineSettings(new EquipSettingParam(48099, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
			#endregion Setting

			#region Scheme/Measure
			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS |
				SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV |
				SchemeSystemTypeEnum.STV;

			DefineMeasureParam(new MeasureParam("Time", 47932, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
			DefineMeasureParam(new MeasureParam("КСПО", 48099, CommonParamEnum.CrcSoftware));

			//Секция описания параметров каналов и точек
			// 0 - 76.40.00.00-12
			// 1 - 76.40.00.13-13+
			// 2 - 76.40.10.03+

			var dStatus = new[] { 48078, 48079, 48080 };
			// The per-system address arrays are indexed with i - 1 inside the 1..3 loop, so each
			// must hold exactly three entries in system order.
			var dEnergy1 = new[] { 47978, 47981, 47984 };
			var dEnergy2 = new[] { 47979, 47982, 47985 };
			var dEnergy3 = new[] { 47980, 47983, 47986 };
			// The per-channel address arrays are indexed with x - 1 or i - 1 for numbers 1..6.
			// Adding a channel means extending every array and the loop bounds together.
			var mass = new[] { 47998, 48008, 48018, 48028, 48038, 48048 };
			var volume = new[] { 48092, 48093, 48094, 48095, 48096, 48097 };
			var t = new[] { 47912, 47915, 47918, 47921, 47924, 47927 };
			var p = new[] { 47913, 47916, 47919, 47922, 47925, 47928 };
			var status = new[] { 47937, 47941, 47945, 47949, 47953, 47957 };
			var accum = new[] { 47914, 47917, 47920, 47923, 47926, 47929 };
			// These point-level addresses are used only by the Точки group defined further down.
			var expense_volume_13 = new[] { 47637, 47640, 47643, 47646, 47649, 47652 };
			var status_13 = new[] { 47790, 47795, 47800, 47805, 47810, 47815 };

			// Группа параметров каждой ТС
			for (int i = 1; i <= 3; i++)
			{
				// Systems are numbered 1..3 and named ТС1..ТС3.
				MeasureSystem ms = new MeasureSystem(i, string.Format( "ТС{0}", i));
				DefineMeasureSystem(ms);
				// Tраб and Tотк take no register number, but they must still be defined here
				// because OnDefineTable fetches them by these exact names.
				DefineMeasureParam(new MeasureParam(ms, "Tраб" + i,	CommonParamGroupEnum.TimeWork));
				DefineMeasureParam(new MeasureParam(ms, "Tотк" + i, CommonParamEnum.TimeIdle, CommonParamEnum.TimeIdleSO, CommonParamEnum.TimeIdleGVS));
				// Each name joins the energy index and then the system number: for system 2, W1
				// becomes W12. OnDefineTable rebuilds the name as W + j + i, so the digit order
				// must match here.
				DefineMeasureParam(new MeasureParam(ms, "W1" + i, dEnergy1[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
				DefineMeasureParam(new MeasureParam(ms, "W2" + i, dEnergy2[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
				DefineMeasureParam(new MeasureParam(ms, "W3" + i, dEnergy3[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
				DefineMeasureParam(new MeasureParam(ms, "СС_ТС" + i, dStatus[i - 1], true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
				// The event group wraps the status parameter defined just above. OnGetEquipEvents
				// recognises it by the СС_ТС prefix.
				DefineEquipEventGroup(MeasureParams["СС_ТС" + i], new EquipEventGroup("СС_ТС" + i, BitNumberStyleEnum.BitNumber));
			}
			

            //Группа для каналов
            MeasureChannelGroup mcgHard = new MeasureChannelGroup(1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // Group number 1 is the one OnGetEquipEvents searches when resolving channels for СС
            // groups.
            DefineMeasureChannelGroup(mcgHard);

            //Канал (точка)
            MeasureChannelGroup mcgRt = new MeasureChannelGroup(2, "Точки", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // Group number 2 is the one OnGetEquipEvents searches when resolving points for
            // ССточка groups.
            DefineMeasureChannelGroup(mcgRt);
            //канал 0
            MeasureChannel mcH = new MeasureChannel(
                mcgHard, 0, string.Format("Канал {0}", 0),
                SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Channel 0 offers fewer scheme types than channels 1..6. Its mass m0 takes no
            // register number, yet it is still archived as a delta field.
            DefineMeasureChannel(mcH);
            DefineMeasureParam(new MeasureParam(mcH, "t0", 47910, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(mcH, "P0", 47911, CommonParamEnum.PressureColdWater, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam(mcH, "tхв.удал", 47989, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam(mcH, "Pхв.удал", 47993, CommonParamEnum.SetDataPressureColdWater));
            DefineMeasureParam(new MeasureParam(mcH, "m0", CommonParamEnum.WeightColdWater, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(mcH, "СС0", 47933, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
            // СС0 falls into the plain СС branch of OnGetEquipEvents, which strips the prefix and
            // finds channel 0 in group 1.
            DefineEquipEventGroup(MeasureParams["СС0"], new EquipEventGroup("СС0", BitNumberStyleEnum.BitNumber));

            //каналы 1-6
            for (int x = 1; x <= 6; x++)
            {
                // mcH is reused. Each iteration defines the new channel before the parameters that
                // attach to it.
                mcH = new MeasureChannel(
                    mcgHard, x, string.Format("Канал {0}", x),
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mcH);
                DefineMeasureParam(new MeasureParam(mcH, "m" + x, mass[x - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mcH, "V" + x, volume[x - 1], CommonParamEnum.Volume));
                //Обычное измерение
                DefineMeasureParam(new MeasureParam(mcH, "t" + x, t[x - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mcH, "P" + x, p[x - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mcH, "СС" + x, status[x - 1], true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
                // The event group must come after the СС parameter, because it is fetched from
                // MeasureParams by name.
                DefineEquipEventGroup(MeasureParams["СС" + x], new EquipEventGroup("СС" + x, BitNumberStyleEnum.BitNumber));
                DefineMeasureParam(new MeasureParam(mcH, "Q" + x, accum[x - 1], CommonParamEnum.ExpenseWeight));
            }

            //каналы 1-6 По точкам
            for (int i = 1; i <= 6; i++)
            {
                // Points reuse the numbers 1..6 and are told apart from channels 1..6 only by
                // group number, which is how OnGetEquipEvents selects them.
                mcH = new MeasureChannel(
                    mcgRt, i, string.Format("Точка {0}", i),
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mcH);
                DefineMeasureParam(new MeasureParam(mcH, "F" + i, expense_volume_13[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mcH, "ССточка" + i, status_13[i - 1], false, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
                DefineEquipEventGroup(MeasureParams["ССточка" + i], new EquipEventGroup("ССточка" + i, BitNumberStyleEnum.BitNumber));
            }
			#endregion Scheme/Measure

			#region Archives
			// The hourly, daily and monthly tables get identical fields in OnDefineTable. The day
			// and month tables pass Tables[48057] as an extra argument, so the hourly table must
			// be defined first.
			DefineTable(new TableInfo(48057, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440));
			DefineTable(new TableInfo(48058, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), Tables[48057]);
			DefineTable(new TableInfo(48059, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48), Tables[48057]);
			// This index-keyed table has the same id as the journal setting above. It receives no
			// fields in OnDefineTable.
			DefineTable(new TableInfo(48060, TableKeyTypeEnum.Index, 2000, 0));
			AlgorithmCalcLengthArchiveRow = 0;
			#endregion Archives

			VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
			VersionPositions = new[] { 0xff, 0x00 };
			SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
			SerialNumberPositions = new[] { 0xff, 0x01 };
		}

		//определить версию алгоритма для разделения версий приборов
		protected override int OnGetVersionGroup(string version)
        {
			// Maps a version string to group 0, 1 or 2, matching the numbering noted in the
			// constructor, or to -1. A null result from GetVersionParts falls through to -1. For
			// example, parts 76,40,0,12 give 0; 76,40,0,13 give 1; 76,40,10,3 give 2; and
			// 76,41,0,0 give -1.
			List<int> ver;
			if ((ver = GetVersionParts(version,  3, 4)) != null)
			{
				if (ver[0] == 76 && ver[1] == 40 && ver[2] == 0)
					return ver[3] >= 13 ? 1 : 0;
				if (ver[0] == 76 && ver[1] == 40 && ver[2] == 10)
					return 2;
			}
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are combined with |, so one call can report both NoVersion and NoSettings, and
            // Ok remains only when no check adds a flag. NoSettings is raised when any unit code
            // is below zero or either journal marker key is null.
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
            //проверить версию
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                //не указана или указана неправильная версия прибора
                res |= EquipSettingsCheckResultEnum.NoVersion;
            }
            //проверить единицы измерения
            if (equipSettings.Units1 < 0 || equipSettings.Units2 < 0 || equipSettings.Units3 < 0 || equipSettings.Units4 < 0)
            {
                //единицы измерения не получены
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }
            //проверить наличие параметров в настройках (параметры, которые должны быть в настройках, но их могло не быть в прошлой версии настроек)
            if (equipSettings["UserActionsRowCount"] == null || equipSettings["UserActionsLastTime"] == null)
            {
                //параметры журнала не получены
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return res;
        }

		/// <summary>
		/// These are the seven setting ids read in the first stage of a CheckEquip read; any other
		/// setting returned by GetEquipSettingParams is queued in stage two. CrcSoftware (48099) is
		/// not in the list, so the first stage never requests it.
		/// </summary>
		static int[] alwaysExistParamIds = new int[] { 48061, 47962, 48060, 48068, 48065, 48066, 48067 };

        protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
        {
			//Принимать решения по наличию устройства или сбросу настроек только по параметрам заполненным по умолчанию,
			//Остальные параметры для разных версий нужно пробовать
			if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.CheckEquip)
			{
				// RemoveAll filters the request list in place, and only for CheckEquip. Every
				// other reason keeps the full list.
				esProcessInfo.Requests.RemoveAll(c => !alwaysExistParamIds.Contains(c.ParamId));
			}
		}

		//Некоторые нюансы логики для версий 76.40.00.13+, 76.40.10+
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
			// Computed before the main loop, so the 48065 and 48066 cases see this flag in
			// whatever order responses arrive. Both cases call .Value, so they expect a 48065
			// response in the same batch.
			bool? use_legacy_equip_scheme = null;

			//проверим версию
			var capp = responses.FirstOrDefault(c => c.ParamId == 48065);
			if (capp != null)
			{
				var dataObj = ResponseData.Parse(capp);
				// A raw UnitCode1 above 1 marks the shifted numbering. For example, raw 6 sets the
				// flag and later stores Units1 = 1, while raw 1 leaves the flag false and stores 1
				// unchanged.
				use_legacy_equip_scheme = int.Parse(dataObj.Values[0]) > 1;
			}

			foreach (var rd in responses)
			{
				var dataObj = ResponseData.Parse(rd);

				switch (rd.ParamId)
				{
					case 48061:
						// Version is kept in the settings themselves, while the serial number goes
						// into TempData.
						esProcessInfo.EquipSettingsInfo["Version"] = dataObj.Values[0];
						break;
					case 47962:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = dataObj.Values[0];
						break;
					case 48060:
						{
							// Only the first journal row is examined. With three cells or fewer
							// neither marker changes here, so the defaults at the end apply if
							// they are still null.
							if (dataObj.Rows[0].Length > 2)
							{
								//Уставки изменены
								var rsm1 = Regex.Match(dataObj.Rows[0][2], @"\d+");
								// Takes the first run of digits in the third cell, so "N 57"
								// yields 57. TryParse leaves the marker unchanged when the run is
								// too long for an int.
								if (rsm1.Success && int.TryParse(rsm1.Captures[0].Value, out int value))
								{
									esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = value.ToString();
								}
								// The time cell is read only when a fourth column exists.
								if ((dataObj.Rows[0].Length > 3) && (dataObj.Rows[0][3].Length > 3))
								{
									// Drops the first three characters and any trailing
									// whitespace. The length check above keeps Substring in range
									// and skips cells of three characters or fewer.
									esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = dataObj.Rows[0][3].Substring(3).TrimEnd();
								}
							}
						}
						break;
					case 48068:
						esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(dataObj.Values[0]);
						break;
					case 48065:
						// Under the shifted numbering the raw code drops by 5, bringing Units1
						// into the 0/1 range that GetTableFieldSettings tests; raw 5 gives 0.
						// Otherwise the code is stored as read.
						esProcessInfo.EquipSettingsInfo.Units1 = use_legacy_equip_scheme.Value ? int.Parse(dataObj.Values[0]) - 5 : int.Parse(dataObj.Values[0]);
						break;
					case 48066:
						// Uses the flag derived from 48065, not from 48066's own value, and shifts
						// by 2; under that flag raw 3 gives Units3 = 1.
						esProcessInfo.EquipSettingsInfo.Units3 = use_legacy_equip_scheme.Value ? int.Parse(dataObj.Values[0]) - 2 : int.Parse(dataObj.Values[0]);
						break;
					case 48067:
						esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(dataObj.Values[0]);
						break;
					case 48099:
						esProcessInfo.EquipSettingsInfo["CrcSoftware"] = dataObj.Values[0];
						break;
					// Responses 48062 to 48064 match a case but store nothing.
					case 48062:
						break;
					case 48063:
						break;
					case 48064:
						break;
				}
			}

			//Второй этап для версию 13 и новее
			if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.CheckEquip && esProcessInfo.Stage == 0)
			{
				List<int> versionPartsFriendly = GetVersionParts(esProcessInfo.EquipSettingsInfo.Version, 3, 4);
				if (versionPartsFriendly != null && versionPartsFriendly[0] == 76 && versionPartsFriendly[1] == 40)
				{
					if (versionPartsFriendly[2] == 0 && versionPartsFriendly[3] >= 13 || versionPartsFriendly[2] == 10)
					{
						//Готовим запросы второго этапа
						foreach (var esparam in GetEquipSettingParams(esProcessInfo.Reason))
						{
							if (!alwaysExistParamIds.Contains(esparam.ParamId))
							{
								// Queues one request for every setting outside
								// alwaysExistParamIds, built with this device's EquipId.
								esProcessInfo.Requests.Add(GetEquipSettingRequest(esparam, esProcessInfo.EquipId));
							}
						}
						// Advancing the stage and returning skips the defaults below. They are
						// written only on a pass that queues no further stage.
						esProcessInfo.Stage++;
						return;
					}
				}
			}
			//Завершающие действия в конце последнего этапа

			//В случае когда журнал пуст (флэшка не инициализирована), данные будут пустыми, но должны соблюдаться некоторые условия по проверке, поэтому запишем минимально необходимые значения.
			if (esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] == null)
			{
				// A blank journal leaves both markers null. Writing "0" and an empty time stops
				// the null checks in OnCheckEquipSettings from raising NoSettings.
				esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = "0";
			}
			if (esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] == null)
			{
				esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = "";
			}
			//Контрольная сумма есть только в версиях 76.40.00.13+, для более ранних записываем пустое значение
			if (esProcessInfo.EquipSettingsInfo["CrcSoftware"] == null)
			{
				esProcessInfo.EquipSettingsInfo["CrcSoftware"] = string.Empty;
			}
		}

        /// <summary>
        /// Дополнительная настройка таблиц архивов и их полей
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            //Настройки для всех архивов
            switch (args.Table.ParamId)
			{
                // All three time tables fall through to one body and so receive the same ordered
                // field list. Any other table id, including the journal, gets nothing here.
                case 48057: //час
                case 48058:  //сутки
                case 48059: //месяц
					//Создаем только раз, так как все одинаковые
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					//Создадим все поля архива. 
					for (int i = 1; i <= 3; i++)
					{
						// Each MeasureParams lookup here depends on a name defined in the
						// constructor, so renaming a parameter there means renaming it here too.
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + i], "Tраб" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
						for (int j = 1; j <= 3; j++)
						{
							// Energy names are built as W + j + i, so j = 2 and i = 3 give W23,
							// system 3's second energy. The TНС fields have no measure parameter
							// behind them.
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W" + j + i], "W" + j + i, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_1_000_000);
							args.DefineMakeTotal(new TableFieldInfo("TНС" + j + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
						}
					}
					args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m0"], "m0", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
					// Raw temperature and pressure values are divided by 100, so a raw 6523
					// becomes 65.23 °C.
					args.Fields.Add(new TableFieldInfo(MeasureParams["t0"], "t0", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
					args.Fields.Add(new TableFieldInfo(MeasureParams["P0"], "P0", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
					// Status words are added through DefineEventPair rather than as plain fields.
					// Their event groups were defined in the constructor.
					args.DefineEventPair(new TableFieldInfo(MeasureParams["СС0"], "СС0", TableFieldDataType.UInt32));
					for (int j = 1; j <= 6; j++)
					{
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m" + j], "m" + j, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
						args.Fields.Add(new TableFieldInfo(MeasureParams["t" + j], "t" + j,
							MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + j], "P" + j,
							MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
						args.DefineEventPair(new TableFieldInfo(MeasureParams["СС" + j], "СС" + j, TableFieldDataType.UInt32));
					}
					for (int j = 1; j <= 3; j++)
					{
						args.DefineEventPair(new TableFieldInfo(MeasureParams["СС_ТС" + j], "СС_ТС" + j, TableFieldDataType.UInt32));
					}
					// Wсум also starts with W, so GetTableFieldSettings gives it the same heat
					// units as W11..W33.
					args.DefineMakeDelta(new TableFieldInfo("Wсум", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_1_000_000);
					for (int j = 1; j <= 6; j++)
					{
						// Volumes use liters and the larger ZeroValue constant, unlike the mass
						// and energy deltas.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + j], "V" + j, MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), ZeroValue_1_000_000_000);
					}
					break;
            }
        }

		//Определим масштабы
		//Для прибора единицы отображения наследуются от архива, единицы измерения приготовленных данных в точности равны принятым по протоколу связи
		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			// Only names starting with W or m get explicit units; all others return null. Units1 =
			// 1 selects calories and any other value joules, and Units2 = 1 moves up one scale
			// step. For example, Units1 = 1 with Units2 = 0 gives GigaCalorie, and Units1 = 0 with
			// Units2 = 1 gives TeraJoule.
			if (tableField.Name.StartsWith("W"))
			{
				if (equipSettings.Units1 == 1)
				{
					if (equipSettings.Units2 == 1)
					{
						return new TableFieldSettings(MeasureUnitTypeEnum.TeraCalorie);
					}
					return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
				}
				if (equipSettings.Units2 == 1)
				{
					return new TableFieldSettings(MeasureUnitTypeEnum.TeraJoule);
				}
				return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
			}
			else if (tableField.Name.StartsWith("m"))
			{
				// Mass depends on Units2 alone: 1 selects KiloTon and any other value Ton. This
				// covers m0..m6.
				if (equipSettings.Units2 == 1)
				{
					return new TableFieldSettings(MeasureUnitTypeEnum.KiloTon);
				}
				return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
			}
			return null;
		}

        /// <summary>
        /// Дополнительная настройка групп событий и событий
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            EquipEvent ev;
            // Branch order matters: СС_ТС and ССточка both start with СС, so they must be tested
            // before the plain СС branch.
            if (args.EquipEventGroup.Name.StartsWith("СС_ТС"))
            {
                // Defines bits 0..19 of a system status word. Only bit 15 gets a common meaning,
                // through the DefineMeaning call that follows it.
                ev = args.DefineEquipEvent(0, "Отказ первого преобразователя расхода для W1");
                ev = args.DefineEquipEvent(1, "Отказ второго преобразователя расхода для W1"); 
                ev = args.DefineEquipEvent(2, "Отказ первого преобразователя расхода для W2"); 
                ev = args.DefineEquipEvent(3, "Отказ второго преобразователя расхода для W2");
                ev = args.DefineEquipEvent(4, "Отказ преобразователя температуры для первой энтальпии в формуле W1");
                ev = args.DefineEquipEvent(5, "Отказ преобразователя температуры для второй энтальпии в формуле W1");
                ev = args.DefineEquipEvent(6, "Отказ преобразователя температуры для первой энтальпии в формуле W2");
                ev = args.DefineEquipEvent(7, "Отказ преобразователя температуры для второй энтальпии в формуле W2");
                ev = args.DefineEquipEvent(8, "Отказ преобразователя давления для первой энтальпии в формуле W1");
                ev = args.DefineEquipEvent(9, "Отказ преобразователя давления для второй энтальпии в формуле W1");
                ev = args.DefineEquipEvent(10, "Отказ преобразователя давления для первой энтальпии в формуле W2");
                ev = args.DefineEquipEvent(11, "Отказ преобразователя давления для второй энтальпии в формуле W2");
                ev = args.DefineEquipEvent(12, "Нештатная ситуация 1");
                ev = args.DefineEquipEvent(13, "Нештатная ситуация 2");
                ev = args.DefineEquipEvent(14, "Нештатная ситуация 3");
                ev = args.DefineEquipEvent(15, "Отказ EEPROM");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_Equip);
				ev = args.DefineEquipEvent(16, "Простой теплосистемы");
                ev = args.DefineEquipEvent(17, "Нештатная ситуация 0");
                ev = args.DefineEquipEvent(18, "Прямой поток");
                ev = args.DefineEquipEvent(19, "Обратный поток");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ССточка"))
            {
                // Strips the seven-character ССточка prefix, so ССточка4 gives 4, then finds point
                // 4 in group 2. First throws if no point has that number.
                int num = int.Parse(args.EquipEventGroup.Name.Remove(0, 7));
                MeasureChannel mc = MeasureChannelGroups.First(it => it.Number == 2).Channels.First(it => it.Number == num);
                // Only bits 1, 3 and 5 are defined for points, each tied to that point's channel.
                ev = args.DefineEquipEvent(1, "Отказ преобразователя давления");
				if (mc != null)
				{
					ev.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mc);
				}
				ev = args.DefineEquipEvent(3, "Отказ преобразователя температуры");
				if (mc != null)
				{
					ev.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mc);
				}
				ev = args.DefineEquipEvent(5, "Отказ преобразователя расхода");
				if (mc != null)
				{
					ev.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				}
			}
			else if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                // Strips the two-character СС prefix, so СС0 maps to channel 0 and СС6 to channel
                // 6 of group 1.
                int num = int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
                MeasureChannel mc = MeasureChannelGroups.First(it => it.Number == 1).Channels.First(it => it.Number == num);
                ev = args.DefineEquipEvent(0, "Отказ преобразователя расхода");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
				ev = args.DefineEquipEvent(1, "Отказ преобразователя температуры");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mc);
				ev = args.DefineEquipEvent(2, "Отказ преобразователя давления");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mc);
				ev = args.DefineEquipEvent(3, "Отсутствие измерения минимума опорного напряжения");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc);
				ev = args.DefineEquipEvent(4, "Отсутствие измерения максимума опорного напряжения");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc);
				ev = args.DefineEquipEvent(5, "Недопустимое значение энтальпии");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc);
				ev = args.DefineEquipEvent(6, "Недопустимое значение плотности");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc);
				// Bit 7 is given a system failure meaning with no channel argument, unlike bits
				// 0..6.
				ev = args.DefineEquipEvent(7, "Отказ теплосистемы, в которую входит данный канал");
				ev.DefineMeaning(CommonEventTypeEnum.Failure_System);
			}
        }
    }
}
