/*
 * Describes a four-channel Pulsar GPRS recorder: the constructor registers its settings, measure
 * channels, measure parameters and hour, day and month archive tables, and the overrides interpret
 * device data against those definitions. Channels 1 and 2 each offer weight, volume, thermal
 * energy, active and reactive electric energy and impulse views, while channels 3 and 4 carry
 * pressure. The list settings UnitCode3 to UnitCode6 choose one measure unit per channel.
 * GetTableFieldSettings gives that unit only to the view whose unit group matches, and
 * OnMakePresentRowBegin copies the raw channel reading into that same view.
 * OnProcessEquipSettingResponses stores values read from the device, and OnCheckEquipSettings
 * flags a missing version or unit code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
	/// <summary>
	/// Регистратор накопительный GPRS.
	/// </summary>
	public class EquipTypeInfo_PulsarGPRSRegistar_V2 : EquipTypeInfo_Pulsar_Base
	{

		#region Constructors

		/// <summary>
		/// The measure parameter names defined here, such as "V_канал1" and "P_канал3", are the
		/// keys OnDefineTable looks up in MeasureParams, so renaming one needs the same change
		/// there.
		/// </summary>
		internal EquipTypeInfo_PulsarGPRSRegistar_V2(EquipTypeInfoSettings settings)
			: base(settings)
		{
			EquipSettingParam param;

			#region Define Settings

			// Read-only; OnProcessEquipSettingResponses fills it from the reply to parameter
			// 164100.
			param = DefineSettings(new EquipSettingParam(164100, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)); param.ReadOnly = true;
			// The reply for this parameter goes into TempData rather than the settings indexer, so
			// OnCheckEquipSettings does not see it.
			param = DefineSettings(new EquipSettingParam(164101, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
			param = DefineSettings(new EquipSettingParam(164102, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
			param = DefineSettings(new EquipSettingParam(164103, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));

			// Units whose type is in dublicateTypes get a suffix for their thermal or active
			// electric group, so their list text differs. Any other unit keeps its plain name.
			var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
			var dublicateTypes = MeasureUnitHelper.GetMeasureUnitsDublicate();

			// List keys are the unit type's integer code as text. For channel 1 fields,
			// GetTableFieldSettings and OnMakePresentRowBegin parse this stored key back with
			// int.TryParse.
			param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Размерность канала 1",
				EquipSettingParamValueTypeEnum.List));
			foreach (var item in integralMeasureUnits)
			{
				if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
				{
					param.values.Add(((int)item.Type).ToString(), $"{item.Name} тепло");
				}
				else if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
				{
					param.values.Add(((int)item.Type).ToString(), $"{item.Name} электр.");
				}
				else
				{
					param.values.Add(((int)item.Type).ToString(), item.Name);
				}
			}
			// Defaults to the code of MeterCubic, as text, so that list entry is preselected.
			param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

			// Built exactly like UnitCode3, but it serves channel 2 fields.
			param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Размерность канала 2",
				EquipSettingParamValueTypeEnum.List));
			foreach (var item in integralMeasureUnits)
			{
				if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
				{
					param.values.Add(((int)item.Type).ToString(), $"{item.Name} тепло");
				}
				else if (dublicateTypes.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
				{
					param.values.Add(((int)item.Type).ToString(), $"{item.Name} электр.");
				}
				else
				{
					param.values.Add(((int)item.Type).ToString(), item.Name);
				}
			}
			param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();

			// Channels 3 and 4 choose from the pressure group instead of the integral units.
			var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

			param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Размерность канала 3",
				EquipSettingParamValueTypeEnum.List));
			foreach (var item in pressureMeasureUnits)
				param.values.Add(((int)item.Type).ToString(), item.Name);
			// Besides the pressure units, the list gets an entry keyed "1" showing the EmptyDash
			// name. GetTableFieldSettings has a matching fallback that compares Units5 with 1.
			param.values.Add(1.ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Name);
			param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Type).ToString();

			param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Размерность канала 4",
				EquipSettingParamValueTypeEnum.List));
			foreach (var item in pressureMeasureUnits)
				param.values.Add(((int)item.Type).ToString(), item.Name);
			param.values.Add(1.ToString(), MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Name);
			param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash].Type).ToString();
			#endregion

			#region Define Table&Channels
			// The flags are combined with |, so the device can be used for each of these five
			// scheme system types.
			SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

			var measureSystem = new MeasureSystem(1, "ИС");
			DefineMeasureSystem(measureSystem);

			// The time parameter belongs to no channel and reads parameter 164104.
			DefineMeasureParam(new MeasureParam("Time", 164104, CommonParamEnum.DateTime));

			var measureGroups = new MeasureChannelGroup();
			DefineMeasureChannelGroup(measureGroups);

			// Indexed by channel number minus one: channel 1 uses 164113, channel 2 uses 164114,
			// channel 3 uses 164136 and channel 4 uses 164137.
			var paramWithOutUnitIds = new[] { 164113, 164114, 164136, 164137 };
			for (int i = 1; i <= 4; i++)
			{
				// All four channels accept the same six scheme channel types.
				var measureChannel = new MeasureChannel(measureGroups, i, $"Канал {i}", measureSystem, new[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif });
				DefineMeasureChannel(measureChannel);

				// Channels 1 and 2 each get six parameters that share one id and differ only in
				// their CommonParamEnum kind. The impulse parameter has no kind.
				if (i <= 2)
				{
					DefineMeasureParam(new MeasureParam(measureChannel, $"M_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.Weight));
					DefineMeasureParam(new MeasureParam(measureChannel, $"V_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.Volume));
					DefineMeasureParam(new MeasureParam(measureChannel, $"Q_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.ThermalEnergy));
					DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_акт_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.ElectricEnergyActive));
					DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_реакт_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.ElectricEnergyReactive));
					DefineMeasureParam(new MeasureParam(measureChannel, $"Импульс_канал{i}", paramWithOutUnitIds[i - 1]));
				}

				// Channels 3 and 4 get a single pressure parameter each.
				if (i > 2)
					DefineMeasureParam(new MeasureParam(measureChannel, $"P_канал{i}", paramWithOutUnitIds[i - 1], CommonParamEnum.Pressure));
			}

			// These three time-keyed archives differ in archive type and size: hour uses 24 * 45 =
			// 1080, day uses 180 and month uses 24. Their ids 164115–164117 are the cases
			// OnDefineTable handles.
			DefineTable(new TableInfo(164115, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 45, 0), null, null);
			DefineTable(new TableInfo(164116, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180, 0), null, null);
			DefineTable(new TableInfo(164117, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), null, null);
			#endregion
		}

		#endregion

		#region EquipTypeInfo_Pulsar members

		/// <summary>
		/// Only a version string equal to "311" maps to group 0. Null, blank or any other text,
		/// such as "311 " or "3.11", returns -1, and OnCheckEquipSettings treats -1 as no version.
		/// </summary>
		protected override int OnGetVersionGroup(string version)
		{
			if (StringHelper.IsNullOrWhiteSpace(version))
				return -1;

			if (version == "311")
				return 0;
			else
				return -1;
		}

		/// <summary>
		/// Each reply is parsed, and its first value is stored under the name matching its
		/// parameter id. Replies with other ids are ignored.
		/// </summary>
		protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Data.Transport.RequestDef> responses)
		{
			foreach (var response in responses)
			{
				var data = ResponseData.Parse(response);

				switch (response.ParamId)
				{
					case 164100:
						esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
						break;
					case 164101:
						esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
						break;
					case 164102:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
					case 164103:
						esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
						break;
				}
			}
		}

		/// <summary>
		/// Problems are OR-ed into the Ok starting value, so one result can carry both NoVersion
		/// and NoSettings.
		/// </summary>
		protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
		{
			EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

			if (OnGetVersionGroup(equipSettings.Version) == -1)
				result |= EquipSettingsCheckResultEnum.NoVersion;

			// Проверяем, загружены ли все параметры, которые можно проверить.
			for (int i = 1; i <= 6; i++)
			{
				// Checks UnitCode1 to UnitCode6. Any null value sets NoSettings, and repeated
				// misses leave the same flag.
				if (equipSettings["UnitCode" + i] == null)
					result |= EquipSettingsCheckResultEnum.NoSettings;
			}

			return result;
		}

		/// <summary>
		/// The hour, day and month tables share one field layout. Any other table id adds no fields
		/// here.
		/// </summary>
		internal override void OnDefineTable(DefineTableEventArgs args)
		{
			switch (args.Table.ParamId)
			{
				#region Hour/Day/Month

				case 164115: // Hour
				case 164116: // Day
				case 164117: // Month
					{
						// The time is taken from 6 device bytes as a DateTime.
						args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));
						// The raw channel 1 reading is a 4-byte float located by
						// PulsarArchiveStructure(1) and stored as double. Channels 1 and 2 and
						// their views go through DefineMakeDelta with ZeroValue_Int32, unlike
						// channels 3 and 4.
						args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_Int32);

						// These views get no RealDeviceDataType. OnMakePresentRowBegin selects
						// such fields and fills them from the raw "Канал1" value.
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

						args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(2))), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
						args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

						// The pressure channels and their views are added as plain fields, without
						// DefineMakeDelta.
						args.Fields.Add(new TableFieldInfo("Канал3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P_канал3"], "P_канал3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));

						args.Fields.Add(new TableFieldInfo("Канал4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
						args.Fields.Add(new TableFieldInfo(MeasureParams["P_канал4"], "P_канал4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.None, TableFieldDataType.Double));

						break;
					}

				#endregion
			}
		}

        /// <summary>
        /// Picks the unit for a field from the channel digit at the end of its name. The field gets
        /// a unit only when the unit chosen for that channel belongs to the field's own unit group.
        /// For example, if UnitCode3 holds the MeterCubic code, "V_канал1" gets cubic metres and
        /// "M_канал1" gets null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
		{
			if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
			{
				// For a name ending with TotalFieldPostfix, the character just before the postfix
				// is taken; otherwise the last character is used. For example, "Q_канал2" gives
				// "2".
				string chPostfix = tableField.Name.EndsWith(TotalFieldPostfix) ? tableField.Name.Substring(tableField.Name.Length - TotalFieldPostfix.Length - 1, 1) : tableField.Name.Substring(tableField.Name.Length - 1);
				int measureUnitSetting = 0;

				switch (chPostfix)
				{
					case "1":
						// Channel N reads UnitCode(N+2). A missing or non-numeric value leaves
						// measureUnitSetting at 0, and 0 is then looked up like any other code.
						int.TryParse(equipSettings["UnitCode3"], out measureUnitSetting);
						break;
					case "2":
						int.TryParse(equipSettings["UnitCode4"], out measureUnitSetting);
						break;
					case "3":
						int.TryParse(equipSettings["UnitCode5"], out measureUnitSetting);
						break;
					case "4":
						int.TryParse(equipSettings["UnitCode6"], out measureUnitSetting);
						break;
				}

				var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

				// Integral units are tried first, then pressure units. The group comparison keeps,
				// for example, a thermal unit from being applied to a volume field.
				var measureUnit = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
				if (measureUnit != null && tableField.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
					return new TableFieldSettings(integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));

				var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

				var pressureMeasureUnit = pressureMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
				if (pressureMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == pressureMeasureUnit.Group.Type)
					return new TableFieldSettings(pressureMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));

				// If neither unit list matched, channels 3 and 4 fall back to EmptyDash when
				// Units5 or Units6 equals 1.
				if (chPostfix == "3" && equipSettings.Units5 == 1)
					return new TableFieldSettings(MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash]);
				if (chPostfix == "4" && equipSettings.Units6 == 1)
					return new TableFieldSettings(MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.EmptyDash]);

			}

			// Null is returned for fields without a unit group or when no unit matched.
			return null;
		}

        /// <summary>
        /// Before a row is presented, each view field whose unit group matches its channel's chosen
        /// unit receives that channel's raw reading. The other views of that channel keep their
        /// values.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
		{
			if (args.Table != null) //Пересчет значений расчетных параметров
			{
				// Selects fields without a device data type or StoreNatural, which are the channel
				// views, and excludes names ending in TotalFieldPostfix.
				var pressureFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
				var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
				var pressureMeasureUnits = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false).MeasureUnits;

				foreach (var item in pressureFields)
				{
					// The last character is the channel digit; total-postfixed names were filtered
					// out above.
					string chPostfix = item.Field.Name.Substring(item.Field.Name.Length - 1);
					int measureUnitSetting = 0;

					switch (chPostfix)
					{
						case "1":
							int.TryParse(args.EquipSettings["UnitCode3"], out measureUnitSetting);
							break;
						case "2":
							int.TryParse(args.EquipSettings["UnitCode4"], out measureUnitSetting);
							break;
						case "3":
							int.TryParse(args.EquipSettings["UnitCode5"], out measureUnitSetting);
							break;
						case "4":
							int.TryParse(args.EquipSettings["UnitCode6"], out measureUnitSetting);
							break;
					}

					// Integral units are tried first. The pressure branch runs only when no
					// integral unit matches the field's group.
					var measureUnit = integralMeasureUnits.FirstOrDefault(unit => (int)unit.Type == measureUnitSetting);
					if (measureUnit != null && item.Field.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
					{
						// Finds the raw field, such as "Канал2" for postfix "2". The copy is
						// skipped when that field is absent or has no value.
						PresentField field = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
						if (field != null && field.Value != null)
							item.Value = (double)field.Value;
					}
					else
					{
						// Same copy as above for pressure views, using the pressure unit list.
						var pressureMeasureUnit = pressureMeasureUnits.FirstOrDefault(unit => (int)unit.Type == measureUnitSetting);
						if (pressureMeasureUnit != null && item.Field.Settings.MeasureUnitGroup.Type == pressureMeasureUnit.Group.Type)
						{
							PresentField field = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
							if (field != null && field.Value != null)
								item.Value = (double)field.Value;
						}
					}
				}
			}
		}

        #endregion
    }
}
