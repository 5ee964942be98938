/*
 * Describes a four-channel pulse-counting device type: the constructor registers its settings,
 * measuring system, channels, parameters and three time-keyed archives, and the overrides answer
 * later framework callbacks. Device responses fill Version and the pulse weights
 * UnitCode1–UnitCode4, while UnitCode5–UnitCode8 are list settings picking each channel's measure
 * unit. Each archive gets, per channel, one raw float column read from the device plus six derived
 * columns. When a row is presented, the unit chosen for channel N in UnitCode(N+4) decides which
 * derived column receives the raw reading, and GetTableFieldSettings uses the same mapping to
 * attach that unit to the matching column.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using ObvaTo.Data;
using System.Linq;
using System.Text.RegularExpressions;


namespace ObvaTo.Data
{
    /// <summary>
    /// Описатель типа прибора Пульсар
    /// </summary>
    public class EquipTypeInfo_Pulsar_4M : EquipTypeInfo_Pulsar_Base
    {
        #region Defines

        /// <summary>
        /// Инициализировать описатель
        /// </summary>
        /// <param name="settings">Конфигурация типа</param>
        internal EquipTypeInfo_Pulsar_4M
        (
            EquipTypeInfoSettings settings
        ) : base(settings)
        {

            //Считать настройки прибора - начало
            
            //Чтение хардкодных настроек
            var esParamVersion = DefineSettings(new EquipSettingParam(166200,EquipSettingParamPurposeEnum.All,null,"Version","Идентификатор прибора", EquipSettingParamValueTypeEnum.String)); esParamVersion.ReadOnly=true;//значение определяется фиксированно
            // OnProcessEquipSettingResponses stores the serial number in TempData, not among the
            // settings themselves, unlike the other values read from the device.
            var esParamSerialNumber = DefineSettings(new EquipSettingParam(166201,EquipSettingParamPurposeEnum.All,null,"SerialNumber","Заводской номер прибора"));
            //Чтение настроек из таблиц прибора
            var esParamUnitCode1= DefineSettings(new EquipSettingParam(166208,EquipSettingParamPurposeEnum.All,null,"UnitCode1", "Вес импульса 1",EquipSettingParamValueTypeEnum.String));
            var esParamUnitCode2= DefineSettings(new EquipSettingParam(166209,EquipSettingParamPurposeEnum.All,null,"UnitCode2", "Вес импульса 2",EquipSettingParamValueTypeEnum.String));
            var esParamUnitCode3= DefineSettings(new EquipSettingParam(166210,EquipSettingParamPurposeEnum.All,null,"UnitCode3", "Вес импульса 3",EquipSettingParamValueTypeEnum.String));
            // UnitCode1–UnitCode4 are strings read from the device, and OnCheckEquipSettings
            // requires all four; the channel units UnitCode5–UnitCode8 below are not checked
            // there.
            var esParamUnitCode4= DefineSettings(new EquipSettingParam(166211,EquipSettingParamPurposeEnum.All,null,"UnitCode4", "Вес импульса 4",EquipSettingParamValueTypeEnum.String));
            
            {
                //Размерности каналов ("esParamUnitCode5" - "esParamUnitCode8") - начало
                //Получаем список коллекции имеющих и не имеющих дубликаты MeasureUnitTypeEnum
                List<MeasureUnitInfo> IntegralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                // Units are offered under their own name, but those whose type is also in the
                // duplicate list get a suffix, so same-named thermal and active-electric units
                // stay distinguishable in the choice list.
                List<MeasureUnitTypeEnum> DublicateMeasureUnits = MeasureUnitHelper.GetMeasureUnitsDublicate();

                // i runs 5..8, so channel k (1..4) gets setting UnitCode(k+4) captioned with k;
                // GetTableFieldSettings and OnMakePresentRowBegin rely on this +4 offset, e.g.
                // channel 3 uses UnitCode7.
                for (int i = 5; i <= 8; i++)
                {
                    // These list settings have parameter id 0 and no case in
                    // OnProcessEquipSettingResponses fills them, so they hold the chosen value or
                    // the default set below.
                    var esParamUnitCode = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + string.Format("{0}", i), string.Format("Размерность канала {0}", i - 4), EquipSettingParamValueTypeEnum.List));

                    foreach (MeasureUnitInfo tmp in IntegralMeasureUnits)
                    {
                        // The key is the unit's numeric type as a string, the same form that
                        // int.TryParse turns back into a number when the setting is used.
                        if (DublicateMeasureUnits.Contains(tmp.Type) && (tmp.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)) esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name + " тепло");
                        else if (DublicateMeasureUnits.Contains(tmp.Type) && (tmp.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)) esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name + " электр.");
                        else esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name);
                    }

                    // Every channel defaults to the cubic-metre unit, stored as its numeric type
                    // string.
                    esParamUnitCode.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
                }
                //Размерности каналов - конец
            }
            //Считать настройки прибора - конец


            //Типы систем, для которых может использоваться данный тип прибора
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;
                                

            //ИС - начало
            var msIs = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msIs);

            //Параметры ИС - начало
            DefineMeasureParam(new MeasureParam("Time", 166202, CommonParamEnum.DateTime));
            // The status word is read in binary form, and its bits are described as events through
            // the group defined on the next line.
            DefineMeasureParam(new MeasureParam(msIs, "НС", 166207, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // OnGetEquipEvents matches this group by the 'НС' name prefix, so renaming it here
            // would leave the status bits without descriptions.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            //Параметры ИС - конец
            //Группы каналов систем учета - начало
            var cg = new MeasureChannelGroup();
            // A single group holds all four channels created in the loop below.
            DefineMeasureChannelGroup(cg);

            // One device parameter id per channel, indexed by channel number minus one; all six
            // parameters of a channel share that id and differ only by their common-parameter
            // kind.
            int[] ParamIdFields = { 166216, 166217, 166218, 166219 };
            for (int CHANNEL_NUMBER = 1; CHANNEL_NUMBER <= 4; CHANNEL_NUMBER++)
            {
                //Каналы ИС - начало
                var mc = new MeasureChannel(cg, CHANNEL_NUMBER, string.Format("Канал {0}", CHANNEL_NUMBER), msIs,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(mc);

                //Параметры каналов ИС - начало
                //Параметры, разные с точки зрения чтения из прибора
                DefineMeasureParam(new MeasureParam(mc, string.Format("M_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, string.Format("V_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Q_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_акт_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_реакт_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ElectricEnergyReactive));

                // The pulse parameter has no common-parameter kind; OnDefineTable looks all six
                // parameters up by these exact names, so both name formats must stay in step.
                DefineMeasureParam(new MeasureParam(mc, string.Format("Импульс_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1]));
                //Параметры каналов - конец
                //Каналы ИС - конец
            }
            //Группы каналов систем учета - конец
            //ИС - конец
            //Определение таблиц - начало
            //Часовой архив
            DefineTable(new TableInfo(166220, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0), null, null);
            //Суточный архив
            DefineTable(new TableInfo(166221, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180, 0), null, null);
            //Месячный архив
            DefineTable(new TableInfo(166222, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), null, null);
            //Определение таблиц - конец
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnGetVersionGroup(string)"/>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace versions are reported as unsupported.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // Only the exact string '153' is supported and forms version group 0;
            // OnCheckEquipSettings turns the -1 result into NoVersion.
            if (version=="153")
                return 0;
            return -1;
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnProcessEquipSettingResponses(EquipSettingProcessInfo, List{RequestDef})" />
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each response is parsed, but only its first value is used, and responses with
                // ids not listed below are parsed and then ignored.
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    // The version arrives from the device here even though the setting is
                    // read-only for the user; OnGetVersionGroup later checks it.
                    case 166200: esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0]; break;
                    case 166201: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"]      = data.Values[0]; break;
                    case 166208: esProcessInfo.EquipSettingsInfo["UnitCode1"      ] = data.Values[0]; break;
                    case 166209: esProcessInfo.EquipSettingsInfo["UnitCode2"      ] = data.Values[0]; break;
                    case 166210: esProcessInfo.EquipSettingsInfo["UnitCode3"      ] = data.Values[0]; break;
                    case 166211: esProcessInfo.EquipSettingsInfo["UnitCode4"      ] = data.Values[0]; break;
                }
            }
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnCheckEquipSettings(EquipSettingsInfo, EquipSettingsCheckReasonEnum)" />
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags combine with bitwise OR, so an unsupported version and missing pulse weights
            // are reported together; Ok stays only when neither applies.
            var result = EquipSettingsCheckResultEnum.Ok;
            //Проверить, что указанная версия поддерживается
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            //Проверить, что присутствующие настройки по данной версии прибора правильно заполнены

            for (int i = 1; i <= 4; i++)
            {
                // Only UnitCode1–UnitCode4 are checked, and any number of missing ones sets the
                // same single NoSettings flag.
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }
        #endregion

        #region Работа с таблицами

        /// <inheritdoc cref="EquipTypeInfoBase.OnDefineTable(DefineTableEventArgs)" />
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // All three archives share one field layout; tables with other ids fall to default
                // and get no fields here.
                case 166220:                                    //"Часовой архив"
                case 166221:                                    //"Суточный архив"
                case 166222:                                    //"Месячный архив"
                    // The time key is a 6-byte device value mapped to DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));   //166202 "Время" (6)

                    for (int i = 1; i <= 4; i++)//КАНАЛОВ
                    {
                        // Raw channel column: a 4-byte float from the device, located through
                        // PulsarArchiveStructure by channel byte i; OnMakePresentRowBegin finds it
                        // by the 'Канал' prefix and the channel number at the end of its name.
                        args.DefineMakeDelta(new TableFieldInfo("Канал" + i.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure((byte)i))), ZeroValue_Int32);
                        // Поля для имитации счетчика (можно использовать для таблиц, для которых не нужно осуществлять проверку того, был ли сброс у прибора)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + i.ToString()], "M_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        // Derived columns have no device data type and carry a measure unit group,
                        // which is how OnMakePresentRowBegin selects them; their groups all
                        // differ, so at most one per channel matches the configured unit.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + i.ToString()], "V_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + i.ToString()], "Q_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + i.ToString()], "Qэл_акт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + i.ToString()], "Qэл_реакт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

                        // The pulse column uses the Impulse group, so it is filled when the
                        // channel's unit belongs to that group.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал" + i.ToString()], "Импульс_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Возвращает дополнительные настройки описателя поля архива
        /// на основании текущих настроек по основному прибору.
        /// </summary>
        /// 
        /// <param name="tableField">Описатель поля архива, для которого возвращаются дополнительные настройки.</param>
        /// <param name="equipSettings">Настройки прибора, для которого будут применяться дополнительные настройки.
        /// В том числе это текущие настройки прибора по параметрам, связанным со столбцами таблицы.</param>
        /// <returns>Настройки описателя поля архива</returns>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Columns without settings or without a unit group get no extra settings and fall
            // through to null.
            if ((tableField.Settings != null)
             && (tableField.Settings.MeasureUnitGroup != null))
            {
                int measureUnitSetting; //номер ед. измерения, хранящийся в настройках прибора

                //Считывание численного значения после заглавной строки (номер канала)
                string ChannelPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                
                // The first run of digits in the column name is the channel number, e.g.
                // 'Q_канал2' gives 2 and reads UnitCode6; if the stored string is not a number,
                // TryParse leaves 0.
                int.TryParse(equipSettings[string.Format("UnitCode{0}", int.Parse(ChannelPostfix) + 4)], out measureUnitSetting);

                var IntegralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                // The unit is looked up by numeric type, and a column receives it only when its
                // group equals the unit's group, so for one channel just the matching derived
                // column gets a unit.
                var measureUnit=IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                if (measureUnit!=null)
                    if (tableField.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
                        return new TableFieldSettings(IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
            }
            // Null is returned when no unit matches the stored value or the groups differ.
            return null;
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnMakePresentRowBegin(MakePresentRowEventArgs)" />
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows without a table are left unchanged.
            if (args.Table != null)
            {
                //Получение полей, для которых есть ед. измерений
                var fields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !(f.Value.Field.Name.EndsWith(TotalFieldPostfix))).Select(f => f.Value);
                //Получение доступных ед. измерй
                var IntegralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                //Заполнение полей считанными значениями
#pragma warning disable CS1030    // compiler warning #1030 - Ошибка соответствия единиц измерения
                foreach (var field in fields)
                {
                    int measureUnitSetting;
                    //Считывание численного значения после заглавной строки (номер канала)
                    string ChannelPostfix = Regex.Match(field.Field.Name, @"\d+").Value;
                    
                    // Same channel-to-setting mapping as GetTableFieldSettings: channel N reads
                    // UnitCode(N+4).
                    int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(ChannelPostfix) + 4)], out measureUnitSetting);

                    //Находится первая (и предположительно единственная) ед. изм. с таким же типом, как у считанной ед. изм. из настроек прибора
                    var measureUnit = IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

                    //Проверка принадлежности ед. изм. к данной группе ед. измерений
                    if (measureUnit != null)
                    {
                        // The group match picks which derived column of the channel gets the
                        // reading, e.g. with a Volume-group unit in UnitCode5 only V_канал1 is
                        // filled from Канал1, while M_, Q_ and the others keep their values.
                        if (field.Field.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
                        {
                            //Заполнение поля - начало
                            var field2 = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c=>c.Field.Name.EndsWith(ChannelPostfix));//Загоняем колонку "Имульметр" в колонку "Количество"

                            // A missing raw column for this channel, or an empty reading in it,
                            // leaves the derived column untouched.
                            if (field2 != null)
                            {
                                if (field2.Value != null)
                                {
                                    // The raw value is cast to double and copied as is; no scaling
                                    // by the pulse weight happens in this method.
                                    field.Value = (double)field2.Value;
                                }
                            }
                            //Заполнение поля - конец
                        }
                    }
                }
#pragma warning restore CS1030 // compiler warning #1030	  
            }
        }
        #endregion

        #region События прибора

        /// <inheritdoc cref="EquipTypeInfoBase.OnGetEquipEvents(DefineEquipEventGroupEventArgs)" />
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matches the status-word group defined in the constructor by its 'НС' name prefix.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
#pragma warning disable CS0618 // Do not use this overload of DefineEquipEvent method      
                // Event numbers are bit positions in the status word, following the BitNumber
                // style chosen when the group was defined.
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
#pragma warning restore CS0618 // Do not use this overload of DefineEquipEvent method  
            }
        }
        #endregion
    }

}
