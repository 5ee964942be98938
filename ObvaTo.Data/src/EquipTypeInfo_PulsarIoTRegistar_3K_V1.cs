/*
 * Describes a three-channel Pulsar IoT device type to the data layer: its settings, measure
 * parameters and day and month archive tables. The constructor registers the version and serial
 * settings, one unit-choice setting per channel, three channels with six measure parameters each,
 * and both archive tables. OnDefineTable later fills each table with a raw value field per channel
 * followed by six derived fields, which it looks up by the parameter names the constructor gave.
 * When a row is built, OnMakePresentRowBegin copies each channel's raw value into the derived
 * field whose unit group matches the unit chosen for that channel, and GetTableFieldSettings
 * reports that same unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarIoTRegistar_3K_V1: EquipTypeInfo_Pulsar_IoT_Base
    {
        // Предельное значение интегратора для архивных полей
        private const float IntegratorMaxValue = 999999936f;

        #region <    Constructors    >

        /// <summary>
        /// Everything defined here is later looked up by name or id. OnDefineTable reads
        /// MeasureParams by the exact names built in the channel loop, and both
        /// OnCheckEquipSettings and the row code read the UnitCode4..UnitCode6 keys built below.
        /// Renaming in one place alone breaks the other.
        /// </summary>
        internal EquipTypeInfo_PulsarIoTRegistar_3K_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The version is read from the device, not typed in, so it is marked read-only.
            // OnProcessEquipSettingResponses stores it under the key "Version".
            DefineSettings(new EquipSettingParam(260000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Id 260001 is also the id OnProcessEquipSettingResponses matches. That method writes
            // the value to TempData rather than to the settings themselves.
            DefineSettings(new EquipSettingParam(260001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Both lists are read once here and reused by all three unit-choice settings.
            var measureUnitList = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitDublicateList = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // Counter i runs 4..6, so the keys are UnitCode4, UnitCode5 and UnitCode6 and the
            // shown channel number is i - 3. For example, i = 5 gives UnitCode5, labelled as
            // channel 2. The row and field-settings code reverses this by adding 3 to the channel
            // digit.
            for (var i = 4; i <= 6; i++)
            {
                // Id 0 is passed here, unlike the fixed ids of the version and serial settings.
                // The list values are keyed by the integer value of the unit type, written as a
                // string.
                var parUnitCode = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode" + $"{i}", $"Размерность канала {i - 3}", EquipSettingParamValueTypeEnum.List));
                foreach (var item in measureUnitList)
                {
                    // A unit type on the duplicate list gets a suffix naming its group, heat or
                    // electric, so the two entries read apart in the list. A duplicate-listed unit
                    // of any other group falls through to its plain name.
                    if (measureUnitDublicateList.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        parUnitCode.values.Add(((int)item.Type).ToString(), $"{item.Name} тепло");
                    }
                    else if (measureUnitDublicateList.Contains(item.Type) && item.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    {
                        parUnitCode.values.Add(((int)item.Type).ToString(), $"{item.Name} электр.");
                    }
                    else
                    {
                        parUnitCode.values.Add(((int)item.Type).ToString(), item.Name);
                    }
                }
                // Each unit setting defaults to the cubic-metre unit type, stored in the same
                // integer-string form as the list keys.
                parUnitCode.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            // Схемы узла
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS |
                               SchemeSystemTypeEnum.STV;

            // Представление ИС
            var measureSystem = new MeasureSystem(1, "ИС");
            // The measure system must be registered before the channels that reference it. The
            // Time parameter, id 260017, is attached to the system rather than to a channel.
            DefineMeasureSystem(measureSystem);
            DefineMeasureParam(new MeasureParam("Time", 260017, CommonParamEnum.DateTime));

            // One group holds all three channels.
            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);
            // param id для каналов
            var channelArray = new int[] { 260009, 260010, 260011 }; // перечисление параметров для каждого канала
            // Представление каналов прибора
            for (var i = 1; i <= 3; i++)
            {
                // Each channel may be wired into any of the listed scheme channel types. The
                // overall node schemes allowed are set just above.
                var measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GS,
                    SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(measureChannel);
                // All six parameters of a channel share that channel's id from channelArray
                // (channel 1 → 260009, channel 3 → 260011). They differ only in name and
                // CommonParamEnum kind, and the pulse parameter has no kind.
                DefineMeasureParam(new MeasureParam(measureChannel, $"M_канал{i}", channelArray[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, $"V_канал{i}", channelArray[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Q_канал{i}", channelArray[i - 1],
                    CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_акт_канал{i}", channelArray[i - 1],
                    CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_реакт_канал{i}", channelArray[i - 1],
                    CommonParamEnum.ElectricEnergyReactive));
                // These names, with the channel number as their only digit, are what the row code
                // parses to find the channel.
                DefineMeasureParam(new MeasureParam(measureChannel, $"Импульс_канал{i}", channelArray[i - 1]));
            }

            // Куст архива суточных значений
            DefineTable(new TableInfo(260015, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32, 0));
            // Куст архива месячных значений
            DefineTable(new TableInfo(260016, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0));
        }

        #endregion


        #region Overrides of EquipTypeInfoBase

        /// <summary>
        /// Maps a version string to a version group. Only "415" is known and gives group 0. Null,
        /// blank or any other string gives -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version == "415")
                return 0;
            return -1;
        }


        /// <summary>
        /// Handles the device's replies to the setting reads. Each response is parsed, and only its
        /// first value is used.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 260000:
                        // The version goes into the settings themselves, so OnCheckEquipSettings
                        // can later test it through equipSettings.Version.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 260001:
                        // The serial number only goes to TempData, not to the stored settings
                        // keys.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    // Replies for any other parameter id are ignored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Problems are combined as flags on top of Ok, so one call can report both NoVersion and
        /// NoSettings. Several missing unit settings still set only the single NoSettings flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // This reuses the version mapping, so any version other than "415" counts as no
            // version.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Each of the three channel unit choices is required, because the row code and the
            // field settings read them for every channel.
            for (var i = 4; i <= 6; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            // The result is Ok only when neither flag was added.
            return result;
        }

        /// <summary>
        /// Fills the fields of the two tables the constructor defined. Any other table id falls
        /// through the switch and gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Day archive. Time comes first, then for each channel a raw "КаналN" field read
                // from the device, followed by six derived fields with no device type, one per
                // unit group.
                case 260015:
                    // Time is added directly, not through DefineMakeDelta, so no delta is made for
                    // it.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(DateTime), 6)));
                    // The raw channel value carries the device read description. Its third
                    // argument is 2, 6 and 10 for channels 1 to 3, rising by 4 each time, and
                    // PulsarArchiveStructure receives the channel number. Every channel field in
                    // both tables uses the same IntegratorMaxValue cap.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 2, new PulsarArchiveStructure(1))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    // Derived fields have no device type and are stored as Double.
                    // OnMakePresentRowBegin fills them from the raw channel field. The
                    // MeasureParams key must equal a name built in the constructor.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);

                    // Channel 2 uses the same layout as channel 1, with its third argument at 6.
                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 6, new PulsarArchiveStructure(2))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo("Канал3", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 10, new PulsarArchiveStructure(3))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал3"], "M_канал3",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал3"], "V_канал3",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал3"], "Q_канал3",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал3"], "Qэл_акт_канал3",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал3"], "Qэл_реакт_канал3",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал3"], "Импульс_канал3",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    break;
                // Month archive. The field layout matches the day archive, but the raw channel
                // fields use the values 14, 18 and 22.
                case 260016:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(DateTime), 6)));
                    // Month-archive channel 1 uses 14, where the day archive used 2. The third
                    // argument again rises by 4 per channel.
                    args.DefineMakeDelta(new TableFieldInfo("Канал1", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 14, new PulsarArchiveStructure(1))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал1"], "M_канал1",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал1"], "V_канал1",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал1"], "Q_канал1",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал1"], "Qэл_акт_канал1",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал1"], "Qэл_реакт_канал1",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал1"], "Импульс_канал1",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo("Канал2", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 18, new PulsarArchiveStructure(2))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал2"], "M_канал2",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал2"], "V_канал2",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал2"], "Q_канал2",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал2"], "Qэл_акт_канал2",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал2"], "Qэл_реакт_канал2",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал2"], "Импульс_канал2",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo("Канал3", TableFieldDataType.Double,
                                             new RealDeviceDataType(typeof(float), 4, 22, new PulsarArchiveStructure(3))),(TableIntegratorMaxValue)IntegratorMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал3"], "M_канал3",
                        MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал3"], "V_канал3",
                        MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал3"], "Q_канал3",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал3"], "Qэл_акт_канал3",
                        MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал3"], "Qэл_реакт_канал3",
                        MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал3"], "Импульс_канал3",
                        MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double),(TableIntegratorMaxValue)IntegratorMaxValue);
                    break;
            }
        }

        /// <summary>
        /// Returns the unit a field should be shown in, taken from that channel's unit setting. The
        /// result is null for a field without a unit group, when the setting names no known
        /// integral unit, or when the unit belongs to another group.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField,
            EquipSettingsInfo equipSettings)
        {
            // Fields whose Settings or unit group is null skip the lookup and get null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The first run of digits in the field name is the channel number. For example,
                // "V_канал2" gives "2".
                var channelString = System.Text.RegularExpressions.Regex.Match(tableField.Name, @"\d+").Value;

                // Channel 2 plus 3 selects UnitCode5. If the setting is missing or not a number,
                // TryParse leaves 0 and the search below runs with 0. A field name without digits
                // would make int.Parse throw, so names must keep their channel digit.
                int.TryParse(equipSettings[string.Format("UnitCode{0}", int.Parse(channelString) + 3)], out int measureUnitSetting);
                // выбрать из настроек и задать
                var measureUnitList = MeasureUnitHelper.GetIntegralMeasureUnits();

                // Only the integral unit list is searched, the same list the constructor offered
                // as choices.
                var measureUnitObj = measureUnitList.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (measureUnitObj != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitObj.Group.Type)
                {
                    // A channel has one unit setting, so among its six derived fields only the one
                    // whose group matches gets a unit here.
                    return new TableFieldSettings(measureUnitList.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }

            // Returning null leaves the field's unit to the caller.
            return null;
        }

        /// <summary>
        /// Операции при формировании строки данных по дате.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows are only processed when a table is present.
            if (args.Table != null)
            {
                // пройти по всем полям с индивидуальными единицами измерения и присвоить каждому
                var objectList = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null
                                                        && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value);
                // сначала вывести и получить необходимые настройки 
                var measureUnitList = MeasureUnitHelper.GetIntegralMeasureUnits();
                // The selection keeps fields with no device type, no natural storage and no total
                // postfix. In these tables that means the derived fields defined in OnDefineTable.
                foreach (var field in objectList)
                {
                    // This parses the channel the same way GetTableFieldSettings does, so both
                    // always pick the same unit setting for a field.
                    var channelNumber = System.Text.RegularExpressions.Regex.Match(field.Field.Name, @"\d+").Value;
                    
                    // Channel 3 reads UnitCode6. A missing or non-numeric setting leaves 0.
                    int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(channelNumber) + 3)], out int measureUnitSetting);

                    // выбрать из настроек и задать
                    var measureUnitObj = measureUnitList.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // Only the derived field whose unit group matches the chosen unit gets a
                    // value. With UnitCode4 set to a volume unit, "V_канал1" receives channel 1's
                    // raw value, and "M_канал1", "Q_канал1" and the rest are left untouched.
                    if (measureUnitObj != null && field.Field.Settings.MeasureUnitGroup.Type ==
                                               measureUnitObj.Group.Type)
                    {
                        // The raw field is found by the capitalised "Канал" prefix, which no
                        // derived name starts with, and by ending in the channel digit.
                        var fieldObject = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал"))
                            .FirstOrDefault(c => c.Field.Name.EndsWith(channelNumber));

                        // A missing raw field or an empty raw value leaves the derived field as it
                        // was.
                        if (fieldObject != null && fieldObject.Value != null)
                        {
                            // The raw value is copied unchanged. Only the unit assigned through
                            // GetTableFieldSettings says what it means.
                            field.Value = (double)fieldObject.Value;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
