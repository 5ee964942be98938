using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using ObvaTo.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описатель типа прибора Пульсар 2М
    /// </summary>
    public class EquipTypeInfo_Pulsar_2M : EquipTypeInfo_Pulsar_Base
    {
        #region Defines

        /// <summary>
        /// Инициализировать описатель
        /// </summary>
        /// <param name="settings">Конфигурация типа</param>
        internal EquipTypeInfo_Pulsar_2M
        (
            EquipTypeInfoSettings settings
        ) : base(settings)
        {

            //Считать настройки прибора - начало
            
            //Чтение хардкодных настроек
            var esParamVersion = DefineSettings(new EquipSettingParam(166100,EquipSettingParamPurposeEnum.All,null,"Version","Идентификатор прибора", EquipSettingParamValueTypeEnum.String)); esParamVersion.ReadOnly=true;//значение определяется фиксированно
            // Serial number is defined with the default value type, unlike the version and unit
            // codes, which are declared as strings.
            var esParamSerialNumber = DefineSettings(new EquipSettingParam(166101,EquipSettingParamPurposeEnum.All,null,"SerialNumber","Заводской номер прибора"));
            //Чтение настроек из таблиц прибора
            var esParamUnitCode1= DefineSettings(new EquipSettingParam(166108,EquipSettingParamPurposeEnum.All,null,"UnitCode1", "Вес импульса 1",EquipSettingParamValueTypeEnum.String));
            // UnitCode1 and UnitCode2 are filled from device responses; UnitCode3 and UnitCode4
            // below are list settings chosen by the user, so the numbering of unit settings is
            // channel number plus 2.
            var esParamUnitCode2= DefineSettings(new EquipSettingParam(166109,EquipSettingParamPurposeEnum.All,null,"UnitCode2", "Вес импульса 2",EquipSettingParamValueTypeEnum.String));

            {
            //Размерности каналов ("esParamUnitCode3" и "esParamUnitCode4") - начало
            //Получаем список коллекции имеющих и не имеющих дубликаты MeasureUnitTypeEnum
            List<MeasureUnitInfo> IntegralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            // Unit types that appear in more than one group get a group suffix in the list text,
            // so the user can tell the thermal and electric entries apart.
            List<MeasureUnitTypeEnum> DublicateMeasureUnits = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // UnitCode3 holds the unit for channel 1 and UnitCode4 the unit for channel 2; the
            // read paths below rely on this offset of 2.
            for (int i = 3; i <= 4; i++)
            {
                // Param id 0 marks a setting that is never requested from the device, so the
                // response handler has no case for it.
                var esParamUnitCode = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + string.Format("{0}", i), string.Format("Размерность канала {0}", i - 2), EquipSettingParamValueTypeEnum.List));

                foreach (MeasureUnitInfo tmp in IntegralMeasureUnits)
                {
                    // List keys are the integer value of MeasureUnitTypeEnum as text; the read
                    // paths parse them back with int.TryParse and compare them to (int)item.Type.
                    if (DublicateMeasureUnits.Contains(tmp.Type) && (tmp.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)) esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name + " тепло");
                    else if (DublicateMeasureUnits.Contains(tmp.Type) && (tmp.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)) esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name + " электр.");
                    else esParamUnitCode.values.Add(((int)tmp.Type).ToString(), tmp.Name);
                }

                // Default is cubic metres, so a new device reports its channels as volume until
                // the user changes the unit.
                esParamUnitCode.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }
            //Размерности каналов - конец
            }

            //Считать настройки прибора - конец


            //Типы систем, для которых может использоваться данный тип прибора
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;
                                

            //ИС - начало
            var msIs = new MeasureSystem(1, "ИС");
            // The system must be registered before the channels that reference it.
            DefineMeasureSystem(msIs);

            //Параметры ИС - начало
            DefineMeasureParam(new MeasureParam("Time", 166102, CommonParamEnum.DateTime));
            // The status word is read in binary format; its bit numbers are the event codes
            // defined in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(msIs, "НС", 166107, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The event group name must start with "НС", because OnGetEquipEvents filters on that
            // prefix.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            //Параметры ИС - конец
            //Группы каналов систем учета - начало
            var cg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cg);

            // One device parameter id per channel. The loop below indexes this array by channel
            // number minus 1, so its length must equal the channel count.
            int[] ParamIdFields = { 166112, 166113 };
            // All six parameters of a channel share the same device parameter id. Only the one
            // whose unit group matches the configured unit is filled in OnMakePresentRowBegin.
            for (int CHANNEL_NUMBER = 1; CHANNEL_NUMBER <= 2; CHANNEL_NUMBER++)
            {
                //Каналы ИС - начало
                var mc = new MeasureChannel(cg, CHANNEL_NUMBER, string.Format("Канал {0}", CHANNEL_NUMBER), msIs,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(mc);

                //Параметры каналов ИС - начало
                //Параметры, разные с точки зрения чтения из прибора
                DefineMeasureParam(new MeasureParam(mc, string.Format("M_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.Weight));
                // Volume shares the raw pulse value with weight and the other quantities. The
                // configured unit decides which one is meaningful.
                DefineMeasureParam(new MeasureParam(mc, string.Format("V_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Q_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_акт_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(mc, string.Format("Qэл_реакт_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1], CommonParamEnum.ElectricEnergyReactive));

                // This pulse parameter has no common parameter kind, unlike the five above.
                DefineMeasureParam(new MeasureParam(mc, string.Format("Импульс_канал{0}", CHANNEL_NUMBER), ParamIdFields[CHANNEL_NUMBER - 1]));
                //Параметры каналов - конец
                //Каналы ИС - конец
            }
            //Группы каналов систем учета - конец
            //ИС - конец
            //Определение таблиц - начало
            //Часовой архив
            DefineTable(new TableInfo(166114, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0), null, null);
            //Суточный архив
            DefineTable(new TableInfo(166115, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180, 0), null, null);
            //Месячный архив
            DefineTable(new TableInfo(166116, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), null, null);
            //Определение таблиц - конец
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnGetVersionGroup(string)"/>
        protected override int OnGetVersionGroup(string version)
        {
            // Null or blank versions are unsupported, the same as any unknown string.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // Only firmware "154" is supported; it maps to version group 0.
            if (version=="154")
                return 0;
            // -1 is what OnCheckEquipSettings treats as an unsupported version.
            return -1;
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnProcessEquipSettingResponses(EquipSettingProcessInfo, List{RequestDef})" />
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Only the first parsed value of each response is used.
                var data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case  166100: esProcessInfo.EquipSettingsInfo["Version"   ]   =data.Values[0];break;
                    // The serial number goes to TempData, not to the persisted settings, unlike
                    // the version and unit codes.
                    case  166101: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"]       =data.Values[0];break;
                    case  166108: esProcessInfo.EquipSettingsInfo["UnitCode1"       ] =data.Values[0]; break;
                    case  166109: esProcessInfo.EquipSettingsInfo["UnitCode2"       ] =data.Values[0]; break;
                }
            }
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnCheckEquipSettings(EquipSettingsInfo, EquipSettingsCheckReasonEnum)" />
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The flags are OR-ed, so a single check can report both NoVersion and NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;
            //Проверить, что указанная версия поддерживается
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            //Проверить, что присутствующие настройки по данной версии прибора правильно заполнены

            for (int i = 1; i <= 2; i++)
            {
                // Only the device-read codes are checked. UnitCode3 and UnitCode4 have defaults,
                // so they are not required here.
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
            // Only the three archive tables get fields; any other table id gets none.
            switch (args.Table.ParamId)
            {
                case 166114:                                    //"Часовой архив"
                case 166115:                                    //"Суточный архив"
                case 166116:                                    //"Месячный архив"
                    // Time is 6 raw bytes on the device.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));   //166102 "Время" (6)

                    for (int i = 1; i <= 2; i++)//КАНАЛОВ
                    {
                        // The raw channel field is a 4-byte float read through
                        // PulsarArchiveStructure for channel i. Its name "Канал" + i is matched by
                        // prefix and suffix in OnMakePresentRowBegin.
                        args.DefineMakeDelta(new TableFieldInfo("Канал" + i.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure((byte)i))), ZeroValue_Int32);
                        // Поля для имитации счетчика (можно использовать для таблиц, для которых не нужно осуществлять проверку того, был ли сброс у прибора)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + i.ToString()], "M_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + i.ToString()], "V_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + i.ToString()], "Q_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + i.ToString()], "Qэл_акт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + i.ToString()], "Qэл_реакт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_Int32);

                        // The fields above have no device data type, so OnMakePresentRowBegin
                        // selects them as targets to fill from the raw "Канал" field.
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
            // Fields without a unit group get no extra settings and null is returned.
            if ((tableField.Settings != null)
             && (tableField.Settings.MeasureUnitGroup != null))
            {
                int measureUnitSetting; //номер ед. измерения, хранящийся в настройках прибора

                //Считывание численного значения после заглавной строки (номер канала)
                string ChannelPostfix = Regex.Match(tableField.Name, @"\d+").Value;
                
                // The first digits in the field name are the channel number; adding 2 gives the
                // unit setting, so "V_канал2" reads UnitCode4. A name with no digits makes
                // int.Parse throw. A missing or non-numeric setting leaves measureUnitSetting at
                // 0.
                int.TryParse(equipSettings[string.Format("UnitCode{0}", int.Parse(ChannelPostfix) + 2)], out measureUnitSetting);

                var IntegralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                var measureUnit=IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // Settings are returned only when the configured unit belongs to this field's
                // group. The other quantity fields of the channel get null.
                if (measureUnit!=null)
                if (tableField.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
                        return new TableFieldSettings(IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
            }
            return null;
        }

        /// <inheritdoc cref="EquipTypeInfoBase.OnMakePresentRowBegin(MakePresentRowEventArgs)" />
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Calls with no table leave the row unchanged.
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
                    
                    // Same channel-to-setting mapping as in GetTableFieldSettings: the channel
                    // number plus 2.
                    int.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(ChannelPostfix) + 2)], out measureUnitSetting);

                    //Находится первая (и предположительно единственная) ед. изм. с таким же типом, как у считанной ед. изм. из настроек прибора
                    var measureUnit = IntegralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);

                    //Проверка принадлежности ед. изм. к данной группе ед. измерений
                    if (measureUnit != null)
                    {
                        // This relies on every selected field having Settings with a
                        // MeasureUnitGroup. A field without them would throw here.
                        if (field.Field.Settings.MeasureUnitGroup.Type == measureUnit.Group.Type)
                        {
                            //Заполнение поля - начало
                            var field2 = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c=>c.Field.Name.EndsWith(ChannelPostfix));//Загоняем колонку "Имульметр" в колонку "Количество"

                            if (field2 != null)
                            {
                                // A missing raw value leaves the target field untouched.
                                if (field2.Value != null)
                                {
                                    // The raw pulse value is copied as-is into the one quantity
                                    // field whose group matches the configured unit.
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
            // Events are defined only for the "НС" status-word group.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
#pragma warning disable CS0618 // Do not use this overload of DefineEquipEvent method      
                // Numbers are bit positions in the status word, because the group uses BitNumber
                // style.
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
#pragma warning restore CS0618 // Do not use this overload of DefineEquipEvent method  
            }
        }
        #endregion

    }

}
