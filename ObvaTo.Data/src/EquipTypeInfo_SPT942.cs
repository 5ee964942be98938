/*
 * Describes a two-system heat meter with three channels per system. The constructor adds the
 * systems and channels straight into the internal lists, then registers the settings and two
 * time-keyed archives, with the daily one linked to the hourly one. Device replies are copied into
 * the settings object under named keys, and the settings check requires four of those keys to be
 * present. OnDefineTable builds a per-system column block for the table ids it handles.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data {
	public sealed class EquipTypeInfo_SPT942 : EquipTypeInfoM4 {
		#region ctor

		internal EquipTypeInfo_SPT942(EquipTypeInfoSettings settings)
			: base(settings) {
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

			MeasureChannelGroup mecg;
			// All six channels share one unnamed group. Channel numbers restart at 1 for each
			// system, giving 1, 2, 3, 1, 2, 3. They are added to measureChannels directly rather
			// than through DefineMeasureChannel, and no measure system is passed to them.
			DefineMeasureChannelGroup(mecg = new MeasureChannelGroup());
			for (int systemNumber = 1; systemNumber <= 2; ++systemNumber) {
				this.measureSystems.Add(new MeasureSystem(systemNumber, String.Format("ТВ{0}", systemNumber)));
				for (int channelNumber = 1; channelNumber <= 3; ++channelNumber) {
					this.measureChannels.Add(new MeasureChannel(mecg, channelNumber, String.Format("ТВ{0}: Канал {1}", systemNumber, channelNumber)));
				}
			}

			// параметры
			DefineSettings(new EquipSettingParam(0x88C2, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
			DefineSettings(new EquipSettingParam(0x88BA, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			// Each code selects a pair of heat and pressure units; for example, "1" means GJ with
			// MPa.
			EquipSettingParam esNum07 = DefineSettings(new EquipSettingParam(0x88BC, EquipSettingParamPurposeEnum.All, null, "UnitHeatMeter", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
			esNum07.values.Add("0", "Гкал, кгс/см2");
			esNum07.values.Add("1", "ГДж, МПа");
			esNum07.values.Add("2", "МВт*ч, бар");
			DefineSettings(new EquipSettingParam(0x88C1, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Расширенный идентификатор", EquipSettingParamValueTypeEnum.List));
			// Scheme codes "0" to "10". Response processing stores the system 1 value under
			// "Mode1" and the system 2 value (id 0x88B9) under "Mode2".
			EquipSettingParam esNum09 = DefineSettings(new EquipSettingParam(0x88B8, EquipSettingParamPurposeEnum.Equip, null, "Mode1", "Схема потребления ТВ1", EquipSettingParamValueTypeEnum.List));
			esNum09.values.Add("0", "СП0");
			esNum09.values.Add("1", "СП1");
			esNum09.values.Add("2", "СП2");
			esNum09.values.Add("3", "СП3");
			esNum09.values.Add("4", "СП4");
			esNum09.values.Add("5", "СП5");
			esNum09.values.Add("6", "СП6");
			esNum09.values.Add("7", "СП7");
			esNum09.values.Add("8", "СП8");
			esNum09.values.Add("9", "СП9");
			esNum09.values.Add("10", "СП10");
			EquipSettingParam esNum10 = DefineSettings(new EquipSettingParam(0x88B9, EquipSettingParamPurposeEnum.Equip, null, "Mode1", "Схема потребления ТВ2", EquipSettingParamValueTypeEnum.List));
			esNum10.values.Add("0", "СП0");
			esNum10.values.Add("1", "СП1");
			esNum10.values.Add("2", "СП2");
			esNum10.values.Add("3", "СП3");
			esNum10.values.Add("4", "СП4");
			esNum10.values.Add("5", "СП5");
			esNum10.values.Add("6", "СП6");
			esNum10.values.Add("7", "СП7");
			esNum10.values.Add("8", "СП8");
			esNum10.values.Add("9", "СП9");
			esNum10.values.Add("10", "СП10");

			// таблицы
			DefineTable(new TableInfo(0x11945, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0x8A));
			// The already registered hourly table is passed as an argument. Tables[0x11945] only
			// resolves because the hourly definition above runs first.
			DefineTable(new TableInfo(0x11946, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 0x8A), Tables[0x11945], null);
		}

		#endregion ctor

		#region Члены EquipTypeInfo

		public override int GetFirstStage() {
			return 1;
		}

		#endregion Члены EquipTypeInfo

		#region Члены EquipTypeInfoM4

		/// <summary>
		/// Handles ids 0x88BD and 0x88BE; any other id gets no fields. After Time, each system adds
		/// 14 columns named with the "_Тв" + system suffix, so two systems give 29 columns in
		/// total. Every device type is built with ConstructWithArchiveNumber and the system number:
		/// 3 for НС, 1 for СП and 4 for the rest.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args) {
			int tableId = args.Table.ParamId;
			switch (tableId) {
				case 0x88BD:
				case 0x88BE:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (int systemNumber = 1; systemNumber <= 2; ++systemNumber) {
						args.Fields.Add(new TableFieldInfo("НС_Тв" + systemNumber, TableFieldDataType.Int32, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 3, systemNumber)));
						args.Fields.Add(new TableFieldInfo("СП_Тв" + systemNumber, TableFieldDataType.Int32, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 1, systemNumber)));
						// Pressures and temperatures cover channels 1 and 2 only, while volumes
						// and masses cover channels 1 to 3.
						for (int chnum = 1; chnum <= 2; ++chnum) {
							args.Fields.Add(new TableFieldInfo("P" + chnum + "_Тв" + systemNumber, MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
						}
						for (int chnum = 1; chnum <= 2; ++chnum) {
							args.Fields.Add(new TableFieldInfo("t" + chnum + "_Тв" + systemNumber, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
						}
						for (int chnum = 1; chnum <= 3; ++chnum) {
							args.DefineMakeTotal(new TableFieldInfo("V" + chnum + "_Тв" + systemNumber, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
						}
						for (int chnum = 1; chnum <= 3; ++chnum) {
							args.DefineMakeTotal(new TableFieldInfo("M" + chnum + "_Тв" + systemNumber, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
						}
						// Heat and operating time are totalled per system in GCal and hours, with
						// no per-channel split.
						args.DefineMakeTotal(new TableFieldInfo("Q_Тв" + systemNumber, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
						args.DefineMakeTotal(new TableFieldInfo("Ти_Тв" + systemNumber, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(float), 4, systemNumber)));
					}
					break;
			}
		}

		/// <summary>
		/// Returns NoSettings if any of the four keys is null; the values themselves are not
		/// range-checked.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (equipSettings["UnitHeatMeter"] == null || equipSettings["UnitHeatMeter2"] == null || equipSettings["Mode1"] == null || equipSettings["Mode2"] == null) {
				result |= EquipSettingsCheckResultEnum.NoSettings;
			}
			return result;
		}

		/// <summary>
		/// Each reply is parsed and only its first value is stored, under the key chosen by its
		/// parameter id; ids with no case are ignored. Serial numbers go to TempData, and
		/// everything else goes to the settings indexer as raw strings.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Data.Transport.RequestDef> responses) {
			foreach (var response in responses) {
				ResponseData rd = ResponseData.Parse(response);
				switch (response.ParamId) {
					case 0x88C2:
						esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
						break;
					case 0x88BA:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
						break;
					case 0x88BB:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber2"] = rd.Values[0];
						break;
					case 0x88BC:
						esProcessInfo.EquipSettingsInfo["UnitHeatMeter"] = rd.Values[0];
						break;
					// The reply for this id is stored as "UnitHeatMeter2", one of the four keys
					// the settings check requires.
					case 0x88C1:
						esProcessInfo.EquipSettingsInfo["UnitHeatMeter2"] = rd.Values[0];
						break;
					case 0x88B8:
						esProcessInfo.EquipSettingsInfo["Mode1"] = rd.Values[0];
						break;
					case 0x88B9:
						esProcessInfo.EquipSettingsInfo["Mode2"] = rd.Values[0];
						break;
				}
			}
		}

		#endregion Члены EquipTypeInfoM4
	}
}
