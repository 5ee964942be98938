/*
 * Describes one Modbus metering device type. The constructor registers settings, six numbered
 * measure systems, six lettered ones, their parameters and three time-keyed archive tables, and
 * every override later finds these by name. Settings replies are stored under setting names by id.
 * The stored version gives a version group, and that group picks the pressure unit for archive
 * fields. OnDefineTable lays out archive columns with the constructor's names; for the month
 * table, OnMakePresentRowBegin and OnMakePresentRowEnd move values between each accumulator field
 * and its "_итог" twin, so all three must agree on field names. The status word bits of each "Er"
 * group become events of their system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {

	/// <summary>
	/// <para><see cref="ModbusTypeInfo"/> для ELF.</para>
	/// </summary>
	public sealed class EquipTypeInfo_ELF : EquipTypeInfoModbus {

		#region < methods >

		/// <summary>
		/// Builds the whole model of the device once. Order matters: later calls look parameters up
		/// by name in MeasureParams, so each parameter has to be defined before the event group or
		/// table field that refers to it.
		/// </summary>
		internal EquipTypeInfo_ELF(EquipTypeInfoSettings settings) : base(settings) {
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Elf.dll";
			SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
			#region настройки опроса и параметры

			// Holds the returned setting so list values can be added to it after DefineSettings.
			EquipSettingParam esp;

			// OnProcessEquipSettingResponses stores the value read for this id in TempData, not
			// among the regular settings.
			DefineSettings(new EquipSettingParam(43261, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

			// These two list values are the versions that OnGetVersionGroup sorts into group 0
			// ("10.10.10", third part 10) and group 1 ("20.10.15", third part 15).
			esp = DefineSettings(new EquipSettingParam(43270, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
			esp.values.Add("10.10.10", "до версии 20.10.15");
			esp.values.Add("20.10.15", "с версии 20.10.15");

			// Hidden but still read and required by OnCheckEquipSettings. Its bit with value 4
			// decides whether month archive rows are rearranged in OnMakePresentRowBegin and
			// OnMakePresentRowEnd.
			DefineSettings(new EquipSettingParam(43266, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Дополнительные настройки", EquipSettingParamValueTypeEnum.String)).Visible = false;
			DefineSettings(new EquipSettingParam(43265, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Схема потребления", EquipSettingParamValueTypeEnum.String));
			// UnitCode3 shares id 43277 with the ContractDay parameter below. Only UnitCode1 and
			// UnitCode2 are required by OnCheckEquipSettings.
			DefineSettings(new EquipSettingParam(43277, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Отчетный день", EquipSettingParamValueTypeEnum.String));

			SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
			#region ТВ1-6

			// Parameters given without a system belong to the device as a whole.
			DefineMeasureParam(new MeasureParam("Time", 43200, CommonParamEnum.DateTime));
			DefineMeasureParam(new MeasureParam("ContractDay", 43277, CommonParamEnum.ContractDay));
			// One channel group is shared by all twelve systems, and each system numbers its own
			// channels from 1.
			MeasureChannelGroup mcg0 = new MeasureChannelGroup();
			DefineMeasureChannelGroup(mcg0);
			// Reused for each channel in turn; each value is handed to DefineMeasureChannel before
			// being replaced.
			MeasureChannel measureChannel = null;
			// Numbered systems 1 to 6 each take a block of ten addresses starting at 43201: offset
			// 0 is the status word, offset 1 the operating time, then supply and return values.
			// For i = 3 the block starts at 43221, so Q3под is at 43223 and P3обр is at 43230.
			for (int i = 1; i <= 6; i++) {
				MeasureSystem ms = new MeasureSystem(i, string.Format("ТВ{0}", i));
				DefineMeasureSystem(ms);
				// Defined before its event group, because the next line finds it through
				// MeasureParams under the same name.
				DefineMeasureParam(new MeasureParam(ms, "Er" + i, 43201 + (10 * (i - 1)), true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
				DefineEquipEventGroup(MeasureParams["Er" + i], new EquipEventGroup("Er" + i, BitNumberStyleEnum.BitNumber));
				// This name uses the Cyrillic letter Н. OnDefineTable and the month row handlers
				// look it up with the same character, while the lettered systems use a Latin H.
				DefineMeasureParam(new MeasureParam(ms, "Н" + i, 43202 + (10 * (i - 1)), CommonParamGroupEnum.TimeWork));

				// Channel 1 carries the supply-side values. OnGetEquipEvents finds it by number 1
				// and ties supply-pipe events to it.
				measureChannel = new MeasureChannel(mcg0, 1, string.Format("Канал {0}", 1), ms, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(measureChannel);
				DefineMeasureParam(new MeasureParam(measureChannel, "Q" + i + "под", 43203 + (10 * (i - 1)), CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
				// G, V and F of a channel share one address (43205 in the first block) and differ
				// only in the kind of value they are declared as.
				DefineMeasureParam(new MeasureParam(measureChannel, "G" + i + "под", 43205 + (10 * (i - 1)), CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(measureChannel, "V" + i + "под", 43205 + (10 * (i - 1)), CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(measureChannel, "F" + i + "под", 43205 + (10 * (i - 1)), CommonParamEnum.ElectricEnergyActiveDirect));
				DefineMeasureParam(new MeasureParam(measureChannel, "T" + i + "под", 43207 + (10 * (i - 1)), CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(measureChannel, "P" + i + "под", 43209 + (10 * (i - 1)), CommonParamEnum.Pressure));

				// Channel 2 carries the return-side values, and OnGetEquipEvents looks it up as
				// number 2.
				measureChannel = new MeasureChannel(mcg0, 2, string.Format("Канал {0}", 2), ms, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(measureChannel);
				DefineMeasureParam(new MeasureParam(measureChannel, "Q" + i + "обр", 43204 + (10 * (i - 1)), CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
				DefineMeasureParam(new MeasureParam(measureChannel, "G" + i + "обр", 43206 + (10 * (i - 1)), CommonParamEnum.Weight));
				DefineMeasureParam(new MeasureParam(measureChannel, "V" + i + "обр", 43206 + (10 * (i - 1)), CommonParamEnum.Volume));
				DefineMeasureParam(new MeasureParam(measureChannel, "F" + i + "обр", 43206 + (10 * (i - 1)), CommonParamEnum.ElectricEnergyActiveReverse));
				DefineMeasureParam(new MeasureParam(measureChannel, "T" + i + "обр", 43208 + (10 * (i - 1)), CommonParamEnum.Temperature));
				DefineMeasureParam(new MeasureParam(measureChannel, "P" + i + "обр", 43210 + (10 * (i - 1)), CommonParamEnum.Pressure));
			}

			#endregion
			#region ТВ_C-N

			// Lettered systems get numbers 7 to 12 in the order of the letter array, so "C" is 7
			// and "U" is 11. OnGetEquipEvents recomputes the same number from the event group
			// name. These systems have a single channel, and their parameters carry no address.
			for (int i = 1; i <= letter.Length; i++) {
				MeasureSystem ms = new MeasureSystem(i + 6, string.Format("ТВ_{0}", letter[i - 1]));
				DefineMeasureSystem(ms);

				measureChannel = new MeasureChannel(mcg0, 1, string.Format("Канал {0}", 1), ms, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
				DefineMeasureChannel(measureChannel);
				DefineMeasureParam(new MeasureParam(ms, "Er" + letter[i - 1], CommonParamEnum.StatusWord));
				DefineEquipEventGroup(MeasureParams["Er" + letter[i - 1]], new EquipEventGroup("Er" + letter[i - 1], BitNumberStyleEnum.BitNumber));
				DefineMeasureParam(new MeasureParam(ms, "H" + letter[i - 1], CommonParamGroupEnum.TimeWork));
				// Which lettered systems get V, T and Q is decided here and repeated in
				// OnDefineTable and in both month row handlers, so all four places must stay in
				// step. "U" has no volume, only "C" and "U" have temperature, and only "C" has
				// energy.
				if (letter[i - 1] != "U") DefineMeasureParam(new MeasureParam(measureChannel, "V" + letter[i - 1], CommonParamEnum.Volume));
				if (letter[i - 1] == "C" || letter[i - 1] == "U") DefineMeasureParam(new MeasureParam(measureChannel, "T" + letter[i - 1], CommonParamEnum.Temperature));
				if (letter[i - 1] == "C") DefineMeasureParam(new MeasureParam(measureChannel, "Q" + letter[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
			}

			#endregion

			// архивы прибора
			DefineTable(new TableInfo(43267, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 960, 0));
			// The day table uses the same column layout as the hour table in OnDefineTable. The
			// month table at 43269 gets its own layout with paired "_итог" columns.
			DefineTable(new TableInfo(43268, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 128, 0));
			DefineTable(new TableInfo(43269, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 37, 0));
			#endregion
		}

		// чтение настроек прибора
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
			// Each reply is parsed, and its first value is stored under the setting whose id
			// matches. Ids not listed in the switch are skipped without error.
			foreach (RequestDef response in responses) {
				ResponseData respData = ResponseData.Parse(response);
				switch (response.ParamId) {
					case 43270:
						esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
						break;
					case 43261:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
						break;
					case 43266:
						esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
						break;
					case 43265:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0];
						break;
					case 43277:
						esProcessInfo.EquipSettingsInfo["UnitCode3"] = respData.Values[0];
						break;
				}
			}
		}
		public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) {
			// Keeps the part of the stored version that matches three dot-separated digit groups,
			// the form used by the Version list values.
			return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.\d+", 0);
		}
		protected override int OnGetVersionGroup(string version) {
			// Returns 1 when the third part is 15 or more, 0 when it is lower, and -1 when
			// GetVersionParts gives null. For "20.10.15" the third part is 15, giving group 1; for
			// "10.10.10" it is 10, giving group 0.
			List<int> versionParts = GetVersionParts(version, 2, 3);
			if (versionParts != null) {
				if (versionParts[2] >= 15) return 1;
				else return 0;
			}
			return -1;
		}
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
			// Flags are combined with |=, so a missing version and missing settings are reported
			// together. A missing UnitCode1 or a missing UnitCode2 sets the same NoSettings flag,
			// and UnitCode3 is not checked.
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
			if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
			if (equipSettings["UnitCode1"].IsNullOrDefaultValue()) result |= EquipSettingsCheckResultEnum.NoSettings;
			if (equipSettings["UnitCode2"].IsNullOrDefaultValue()) result |= EquipSettingsCheckResultEnum.NoSettings;
			return result;
		}


		// архивы прибора
		internal override void OnDefineTable(DefineTableEventArgs args) {
			// Hour and day tables share one layout. It starts with a Time column, then for each
			// system its status word as an event pair, accumulated values as totals, and
			// temperatures and pressures as plain fields. Each MeasureParams lookup needs the
			// parameter the constructor defined under exactly that name.
			switch (args.Table.ParamId) {
				case 43267:
				case 43268:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					// Repeats the constructor's naming: for i = 2 it reads "Q2под", "G2обр" and so
					// on, which exist because the constructor defined them for every i from 1 to
					// 6.
					for (int i = 1; i <= 6; i++) {
						// Status words are stored as UInt32 and defined through DefineEventPair
						// rather than as plain fields.
						args.DefineEventPair(new TableFieldInfo(MeasureParams["Er" + i], "Er" + i, TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Н" + i], "Н" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i + "под"], "Q" + i + "под", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i + "обр"], "Q" + i + "обр", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i + "под"], "G" + i + "под", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i + "обр"], "G" + i + "обр", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "под"], "V" + i + "под", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "обр"], "V" + i + "обр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["F" + i + "под"], "F" + i + "под", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["F" + i + "обр"], "F" + i + "обр", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i + "под"], "T" + i + "под", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i + "обр"], "T" + i + "обр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						// Pressure columns carry only a unit group. The concrete unit is chosen
						// per device by GetTableFieldSettings.
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i + "под"], "P" + i + "под", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i + "обр"], "P" + i + "обр", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					foreach (string s in letter) {
						args.DefineEventPair(new TableFieldInfo(MeasureParams["Er" + s], "Er" + s, TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["H" + s], "H" + s, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						if (s != "U") args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + s], "V" + s, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						if (s == "C" || s == "U") args.Fields.Add(new TableFieldInfo(MeasureParams["T" + s], "T" + s, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						if (s == "C") args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + s], "Q" + s, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
					}
					break;
				// The month table defines each accumulator twice, both bound to the same
				// parameter: a delta field whose name ends in "_итог" and a total field with the
				// plain name. OnMakePresentRowBegin and OnMakePresentRowEnd shift values between
				// these two fields, so any name added here must be added there too.
				case 43269:
					args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
					for (int i = 1; i <= 6; i++) {
						args.DefineEventPair(new TableFieldInfo(MeasureParams["Er" + i], "Er" + i, TableFieldDataType.UInt32));
						// Unlike the hour and day tables, operating time here also gets a delta
						// field besides its total.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Н" + i], "Н" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Н" + i], "Н" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i + "под"], "Q" + i + "под_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i + "обр"], "Q" + i + "обр_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G" + i + "под"], "G" + i + "под_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G" + i + "обр"], "G" + i + "обр_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i + "под"], "V" + i + "под_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i + "обр"], "V" + i + "обр_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["F" + i + "под"], "F" + i + "под_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["F" + i + "обр"], "F" + i + "обр_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i + "под"], "Q" + i + "под", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + i + "обр"], "Q" + i + "обр", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i + "под"], "G" + i + "под", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G" + i + "обр"], "G" + i + "обр", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "под"], "V" + i + "под", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i + "обр"], "V" + i + "обр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["F" + i + "под"], "F" + i + "под", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["F" + i + "обр"], "F" + i + "обр", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i + "под"], "T" + i + "под", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["T" + i + "обр"], "T" + i + "обр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i + "под"], "P" + i + "под", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i + "обр"], "P" + i + "обр", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
					}
					foreach (string s in letter) {
						args.DefineEventPair(new TableFieldInfo(MeasureParams["Er" + s], "Er" + s, TableFieldDataType.UInt32));
						args.DefineMakeTotal(new TableFieldInfo(MeasureParams["H" + s], "H" + s, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
						// For lettered systems the total is defined before the delta, the reverse
						// of the numbered ones. The row handlers address fields by name only.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["H" + s], "H" + s + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						if (s != "U") {
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + s], "V" + s, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + s], "V" + s + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
						}
						if (s == "C" || s == "U") {
							args.Fields.Add(new TableFieldInfo(MeasureParams["T" + s], "T" + s, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
						}
						if (s == "C") {
							args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + s], "Q" + s + "_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_10_000_000);
							args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + s], "Q" + s, MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
						}
					}
					break;
			}
		}
		internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args) {
			// Acts only on the month table, and only when UnitCode1's bit with value 4 is clear. A
			// UnitCode1 that does not parse leaves unitCode1 at 0, so the bit counts as clear: "3"
			// or a non-number moves values, while "4" or "5" leaves the row as it was read.
			if (args.Table.ParamId == 43269) {
				int unitCode1 = 0;
				int.TryParse(args.EquipSettings["UnitCode1"], out unitCode1);
				if ((unitCode1 & 4) == 0) {
					for (int i = 1; i <= 6; i++) {
						// For each accumulator, the value read into the plain field is moved into
						// its "_итог" twin and the plain field is cleared. Between this call and
						// OnMakePresentRowEnd, only the delta field holds the reading.
						args.Fields["Н" + i + "_итог"].Value = args.Fields["Н" + i].Value;
						args.Fields["Н" + i].Value = null;
						args.Fields["Q" + i + "под_итог"].Value = args.Fields["Q" + i + "под"].Value;
						args.Fields["Q" + i + "под"].Value = null;
						args.Fields["Q" + i + "обр_итог"].Value = args.Fields["Q" + i + "обр"].Value;
						args.Fields["Q" + i + "обр"].Value = null;
						args.Fields["G" + i + "под_итог"].Value = args.Fields["G" + i + "под"].Value;
						args.Fields["G" + i + "под"].Value = null;
						args.Fields["G" + i + "обр_итог"].Value = args.Fields["G" + i + "обр"].Value;
						args.Fields["G" + i + "обр"].Value = null;
						args.Fields["V" + i + "под_итог"].Value = args.Fields["V" + i + "под"].Value;
						args.Fields["V" + i + "под"].Value = null;
						args.Fields["V" + i + "обр_итог"].Value = args.Fields["V" + i + "обр"].Value;
						args.Fields["V" + i + "обр"].Value = null;
						args.Fields["F" + i + "под_итог"].Value = args.Fields["F" + i + "под"].Value;
						args.Fields["F" + i + "под"].Value = null;
						args.Fields["F" + i + "обр_итог"].Value = args.Fields["F" + i + "обр"].Value;
						args.Fields["F" + i + "обр"].Value = null;
					}
					// Does the same move for lettered systems, under the same V and Q rules the
					// constructor used.
					foreach (string s in letter) {
						args.Fields["H" + s + "_итог"].Value = args.Fields["H" + s].Value;
						args.Fields["H" + s].Value = null;
						if (s != "U") { // Up не имеет расхода
							args.Fields["V" + s + "_итог"].Value = args.Fields["V" + s].Value;
							args.Fields["V" + s].Value = null;
						}
						if (s == "C") { // тепловой канал имеет мощность
							args.Fields["Q" + s + "_итог"].Value = args.Fields["Q" + s].Value;
							args.Fields["Q" + s].Value = null;
						}
					}
				}
			}
		}
		internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args) {
			// Restores the fields cleared by OnMakePresentRowBegin, under the same table and bit
			// condition: each plain field receives whatever its "_итог" twin holds by now. The two
			// conditions must stay identical, or plain fields would be cleared without being
			// refilled.
			if (args.Table.ParamId == 43269) {
				int unitCode1 = 0;
				int.TryParse(args.EquipSettings["UnitCode1"], out unitCode1);
				if ((unitCode1 & 4) == 0) {
					for (int i = 1; i <= 6; i++) {
						args.Fields["Н" + i].Value = args.Fields["Н" + i + "_итог"].Value;
						args.Fields["Q" + i + "под"].Value = args.Fields["Q" + i + "под_итог"].Value;
						args.Fields["Q" + i + "обр"].Value = args.Fields["Q" + i + "обр_итог"].Value;
						args.Fields["G" + i + "под"].Value = args.Fields["G" + i + "под_итог"].Value;
						args.Fields["G" + i + "обр"].Value = args.Fields["G" + i + "обр_итог"].Value;
						args.Fields["V" + i + "под"].Value = args.Fields["V" + i + "под_итог"].Value;
						args.Fields["V" + i + "обр"].Value = args.Fields["V" + i + "обр_итог"].Value;
						args.Fields["F" + i + "под"].Value = args.Fields["F" + i + "под_итог"].Value;
						args.Fields["F" + i + "обр"].Value = args.Fields["F" + i + "обр_итог"].Value;
					}
					foreach (string s in letter) {
						args.Fields["H" + s].Value = args.Fields["H" + s + "_итог"].Value;
						if (s != "U") { // Up не имеет расхода
							args.Fields["V" + s].Value = args.Fields["V" + s + "_итог"].Value;
						}
						if (s == "C") { // тепловой канал имеет мощность
							args.Fields["Q" + s].Value = args.Fields["Q" + s + "_итог"].Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Suffixes of the lettered systems in numbering order: index k becomes system 7 + k. Being
		/// static, it is initialized before any instance constructor runs, so the constructor loops
		/// can read it.
		/// </summary>
		private static string[] letter = { "C", "O", "B", "D", "U", "N" };


		public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) {
			// Only fields whose unit group is pressure get settings. Version group 1 shows
			// megapascals; any other group, including -1 for an unrecognised version, shows
			// kgf/cm². All other fields get null.
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure) {
				if (OnGetVersionGroup(equipSettings.Version) == 1) {
					return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
				} else {
					return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
				}
			}
			return null;
		}


		internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {// = "Er*"
			// Maps the status word bits of one "Er" group to events. The text after the first two
			// characters is the system suffix: "Er3" gives system 3, while "ErU" is not a number,
			// so its index 4 in the letter array gives 4 + 1 + 6 = 11.
			if (args.EquipEventGroup.Name.Contains("Er")) {
				int systemNumber;
				string postfix = args.EquipEventGroup.Name.Remove(0, 2);
				if (!int.TryParse(postfix, out systemNumber)) {
					systemNumber = Array.FindIndex(letter, it => it == postfix) + 1 + 6;
				}
				// First throws if no system has that number. With the names the constructor
				// creates, each group maps to an existing system.
				MeasureSystem ms = MeasureSystems.First(it => it.Number == systemNumber);
				MeasureChannel mcP = ms.Channels.First(it => it.Number == 1);
				// Lettered systems define only channel 1, so mcT is null for them, and the
				// return-side events below are given a null channel.
				MeasureChannel mcT = ms.Channels.FirstOrDefault(it => it.Number == 2);

				// Bit numbers index the status word. Bits 11, 15, 25 and 28 get no event here, and
				// events without DefineMeaning carry only their text.
				args.DefineEquipEvent(0, "Давление в подающей магистрали больше допустимого (P > Pmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, mcP);
				args.DefineEquipEvent(1, "Давление в подающей магистрали меньше допустимого (P < Pmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, mcP);
				args.DefineEquipEvent(2, "Обрыв или короткое замыкание измерительной линии давления в подающей магистрали").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mcP);
				args.DefineEquipEvent(3, "Используется договорное давление подающей магистрали");

				args.DefineEquipEvent(4, "Давление в обратной магистрали больше допустимого (P > Pmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, mcT);
				args.DefineEquipEvent(5, "Давление в обратной магистрали меньше допустимого (P < Pmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, mcT);
				args.DefineEquipEvent(6, "Обрыв или короткое замыкание измерительной линии давления в обратной магистрали").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mcT);
				args.DefineEquipEvent(7, "Используется договорное давление обратной магистрали");

				args.DefineEquipEvent(8, "Температура подающей магистрали больше допустимой (T > Tmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, mcP);
				args.DefineEquipEvent(9, "Температура подающей магистрали меньше допустимой (T < Tmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, mcP);
				args.DefineEquipEvent(10, "Обрыв или короткое замыкание измерительной линии температуры подающей магистрали").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mcP);

				args.DefineEquipEvent(12, "Температура обратной магистрали больше допустимой (T > Tmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, mcT);
				args.DefineEquipEvent(13, "Температура обратной магистрали меньше допустимой (T < Tmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, mcT);
				args.DefineEquipEvent(14, "Обрыв или короткое замыкание измерительной линии температуры обратной магистрали").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mcT);

				args.DefineEquipEvent(16, "Значение расхода подающей магистрали больше допустимого (V > Vmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcP);
				args.DefineEquipEvent(17, "Значение расхода подающей магистрали меньше допустимого (V < Vmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcP);
				args.DefineEquipEvent(18, "Пропало питание сетевых расходомеров подающей магистрали").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcP);
				args.DefineEquipEvent(19, "Невозможно вычислить массу воды подающей магистрали");

				args.DefineEquipEvent(20, "Значение расхода обратной магистрали больше допустимого (V > Vmax)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcT);
				args.DefineEquipEvent(21, "Значение расхода обратной магистрали меньше допустимого (V < Vmin)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcT);
				args.DefineEquipEvent(22, "Пропало питание сетевых расходомеров обратной магистрали").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcT);
				args.DefineEquipEvent(23, "Невозможно вычислить массу воды обратной магистрали");

				args.DefineEquipEvent(24, "Низкий уровень напряжения батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
				args.DefineEquipEvent(26, "Темп. подающей магистрали меньше темп. обратной (Тпод < Тобр)");
				args.DefineEquipEvent(27, "В открытой схеме тепловая мощность подающей трубы меньше обратной");
				args.DefineEquipEvent(29, "Вычислитель включали");
				args.DefineEquipEvent(30, "Вычислитель выключали").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
				args.DefineEquipEvent(31, "Общая ошибка системы").DefineMeaning(CommonEventTypeEnum.Failure_System);
			}
		}

		#endregion
	}
}
