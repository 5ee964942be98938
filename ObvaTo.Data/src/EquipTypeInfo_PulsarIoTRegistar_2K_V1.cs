/*
 * Describes a two-channel pulse-input logging device: which settings it has, what it measures, how
 * its day and month archives are laid out, and how raw channel readings become unit-typed values.
 * The constructor registers the settings, measure params and table descriptors, and OnDefineTable
 * then fills in the fields of each table. Each archive row holds two raw float columns ("Канал1",
 * "Канал2") plus six derived fields per channel. The UnitCode4 and UnitCode5 settings connect
 * everything: GetTableFieldSettings and OnMakePresentRowBegin use them to choose the one derived
 * field per channel that gets the raw value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Пульсар-IoT-Pегистратор-2К-V1
  /// </summary>
  public class EquipTypeInfo_PulsarIoTRegistar_2K_V1 : EquipTypeInfo_Pulsar_IoT_Base
    {
        #region ===================PublicMethod=============================
        internal EquipTypeInfo_PulsarIoTRegistar_2K_V1(EquipTypeInfoSettings settings) : base(settings)
        {
            #region Настройки оборудования
            // Read-only because the value comes from the device reply to param 262000 in
            // OnProcessEquipSettingResponses. OnGetVersionGroup then checks it.
            EquipSettingParam spVersion = DefineSettings(new EquipSettingParam(262000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            spVersion.ReadOnly = true;
            EquipSettingParam spSn = DefineSettings(new EquipSettingParam(262001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // The loop counter runs 4..5, not 1..2, so the keys are "UnitCode4" and "UnitCode5"
            // and the labels show channels 1 and 2. The other methods map channel n to this key as
            // n + 3, so a renumbering must change all three places together.
            for (int chNo = 4; chNo <= 5; chNo++)
            {
                EquipSettingParam spUnitCode = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + $"{chNo}", $"Размерность канала {chNo - 3}", EquipSettingParamValueTypeEnum.List));
                // List keys are the unit type's integer code as a string, the same form that the
                // later int.TryParse on the setting value expects.
                foreach (var item in integralMeasureUnits)
                {
                    // Units in the duplicate set get a suffix naming their thermal or electric
                    // group, so list entries that would otherwise share a name stay distinct.
                    // Duplicates in any other group keep the bare name.
                    if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        spUnitCode.values.Add(((int)item.Type).ToString(), item.Name + " тепло");
                    }
                    else if (measureUnitsDublicate.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    {
                        spUnitCode.values.Add(((int)item.Type).ToString(), item.Name + " электр.");
                    }
                    else
                    {
                        spUnitCode.values.Add(((int)item.Type).ToString(), item.Name);
                    }
                }
                // Every newly created channel starts in cubic metres, so by default only the
                // V_канал fields receive data.
                spUnitCode.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }
            #endregion

            #region Измерения
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            MeasureSystem msIS = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msIS);

            DefineMeasureParam(new MeasureParam("Time", 262013, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            MeasureChannelGroup mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);
            // Index ch - 1 picks the device param id: 262007 for channel 1 and 262008 for channel
            // 2. All six params of one channel share that id and differ only by their
            // common-parameter kind.
            int[] paramsEnergy = new int[2] { 262007, 262008 };
            for (int ch = 1; ch <= 2; ch++)
            {
                MeasureChannel mcINX = new MeasureChannel(mcGroup, ch, $"Канал {ch}", msIS, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif });
                DefineMeasureChannel(mcINX);

                DefineMeasureParam(new MeasureParam(mcINX, $"M_канал{ch}", paramsEnergy[ch - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mcINX, $"V_канал{ch}", paramsEnergy[ch - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mcINX, $"Q_канал{ch}", paramsEnergy[ch - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mcINX, $"Qэл_акт_канал{ch}", paramsEnergy[ch - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(mcINX, $"Qэл_реакт_канал{ch}", paramsEnergy[ch - 1], CommonParamEnum.ElectricEnergyReactive));
                DefineMeasureParam(new MeasureParam(mcINX, $"Импульс_канал{ch}", paramsEnergy[ch - 1]));
            }
            #endregion

            #region Таблицы данных
            // Daily archive with depth 32, then monthly archive with depth 24, both keyed by time.
            // OnDefineTable fills their fields by matching these param ids.
            DefineTable(new TableInfo(262011, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32), null, null);
            DefineTable(new TableInfo(262012, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), null, null);
            #endregion
        }

        /// <summary>
        /// Only the version string "326" is recognised and maps to group 0. Null, blank or any
        /// other string gives -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            if (version == "326")
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Each response is parsed, and only its first value is used. The version goes into the
        /// settings themselves, while the serial number is put in TempData. Responses for other
        /// param ids are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef req in responses)
            {
                var res = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 262000:
                        esProcessInfo.EquipSettingsInfo["Version"] = res.Values[0];
                        break;
                    case 262001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = res.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Problems are OR-ed into flags instead of returning early, so a missing version and a
        /// missing unit setting can be reported together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) res |= EquipSettingsCheckResultEnum.NoVersion;
            for (int chNo = 4; chNo <= 5; chNo++)
            {
                // Both channel unit keys must be present. Without them GetTableFieldSettings and
                // OnMakePresentRowBegin would find no unit and would leave every derived field
                // unset.
                if (equipSettings["UnitCode" + chNo] == null) res |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return res;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 262011:
                    #region 
                    // Both tables share one layout: a time field, then for each channel one raw
                    // float column from the device followed by six derived fields. The derived
                    // fields have no device data type and are filled in OnMakePresentRowBegin.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // The raw column's numeric arguments change per channel and per table (2 and 6
                    // here, 10 and 14 in the monthly table), so a change to the device record
                    // layout must be made in both cases.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 2, new PulsarArchiveStructure(1))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    // Channel 2 repeats the channel 1 block with the channel number changed. Its
                    // measure param names must end in "2", because later code finds the channel by
                    // the first digit run in the field name.
                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 6, new PulsarArchiveStructure(2))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    #endregion
                    break;
                case 262012:
                    #region 
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // Same field set as the daily table, with the raw columns given 10 and 14
                    // where the daily table uses 2 and 6.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 10, new PulsarArchiveStructure(1))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 14, new PulsarArchiveStructure(2))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2", MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2", MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Gives a unit-group field the configured unit of its channel only when that unit belongs
        /// to the field's own group; every other case returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The first digit run in the field name is the channel number. For example,
                // "V_канал2" gives "2", and 2 + 3 selects "UnitCode5".
                var mtPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                // If the setting is missing or not numeric, TryParse leaves 0, and a unit is
                // matched only if some unit has type code 0.
                int.TryParse(equipSettings[$"UnitCode{int.Parse(mtPostfix) + 3}"], out int measureUnitSetting);
                var measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                var mu = measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // Because of the group comparison, at most one of the six derived fields per
                // channel gets settings. For example, if UnitCode5 holds the cubic-metre code
                // (Volume group), only V_канал2 does, and M_канал2, Q_канал2 and the rest get
                // null.
                if (mu != null && tableField.Settings.MeasureUnitGroup.Type == mu.Group.Type)
                {
                    return new TableFieldSettings(measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }
            return null;
        }

        /// <summary>
        /// Runs before a row is presented and copies each channel's raw reading into the one
        /// derived field that matches the configured unit.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Заполнение архивных полей
                var presentFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                var measureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (var presentField in presentFields)
                {
                    var mtPostfix = Regex.Match(presentField.Field.Name, @"\d+").Value;
                    // The channel-to-setting mapping here is the same as in GetTableFieldSettings
                    // (digit + 3), so both methods pick the same field.
                    int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(mtPostfix) + 3}"], out int measureUnitSetting);
                    var mu = measureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // Fields whose group differs from the configured unit are left as they are.
                    // For example, if UnitCode4 is a thermal-energy unit and the raw "Канал1"
                    // value is 123.4, only Q_канал1 becomes 123.4.
                    if (mu != null && presentField.Field.Settings.MeasureUnitGroup.Type == mu.Group.Type)
                    {
                        // The source is the raw column ("Канал" followed by the same digit). The
                        // derived names start with other letters and have lowercase "канал" in the
                        // middle, so they do not match this prefix test.
                        var field = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(mtPostfix));
                        // A null raw value leaves the derived field unchanged, not set to zero.
                        if (field != null && field.Value != null)
                        {
                            presentField.Value = (double)field.Value;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
