/*
 * Describes a three-channel Modbus gas-metering device to the framework: the constructor registers
 * device settings, device-level and per-channel measured parameters, and two time-keyed archive
 * tables, and the overrides serve the framework's later callbacks. Setting responses are routed by
 * parameter id into the settings object, where OnCheckEquipSettings later validates the reporting
 * hour and OnGetSoftwareVersion reads the version back. OnDefineTable builds the columns of both
 * archive tables from parameters looked up by name in MeasureParams, so every name it asks for
 * must have been defined by the constructor. Archive rows of every table are stamped at the end of
 * their interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описание класса для вычислителя "ВКГ-2"
    /// </summary>
    public sealed class EquipTypeInfo_VKG_2 : EquipTypeInfoModbus
    {
        #region construction

        /// <summary>
        /// Registration order matters here: each channel is defined before the parameters bound to
        /// it, and the hour table before the day table that refers to it.
        /// </summary>
        internal EquipTypeInfo_VKG_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Combined flags, so the device is declared to offer both current parameters and
            // archives.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            //Версия
            this.DefineSettings(new EquipSettingParam(67800, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            //Заводской номер
            this.DefineSettings(new EquipSettingParam(67801, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            //Отчетный час
            this.DefineSettings(new EquipSettingParam(67806, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Отчетный час"));

            this.SchemeSystemType = SchemeSystemTypeEnum.GS;

            // Each array holds one id per channel, indexed by channel number minus one; for
            // example channel 2 takes element 1, so its temperature id is 67824. Every array needs
            // three entries to match the loop bound of 3, or indexing for channel 3 throws.
            int[] p_избParamIds = new int[] { 67817, 67826, 67835 };
            int[] p_absParamIds = new int[] { 67816, 67825, 67834 };
            int[] dPParamIds = new int[] {67818, 67827, 67836};
            int[] tParamIds = new int[] { 67815, 67824, 67833 };
            int[] VР_ParamIds = new int[] { 67843, 67845, 67847 };
            int[] VС_ParamIds = new int[] { 67842, 67844, 67846 };
            int[] GP_ParamIds = new int[] { 67820, 67829, 67838 };
            int[] GS_ParamIds = new int[] { 67819, 67828, 67837 };
            int[] ROParamIds = new int[] { 67821, 67830, 67839 };
            int[] CO2ParamIds = new int[] { 67822, 67831, 67840 };
            int[] N2ParamIds = new int[] { 67823, 67832, 67841 };

            // Device-level parameters, created without a channel before any channel exists.
            this.DefineMeasureParam(new MeasureParam("Time", 67805, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            this.DefineMeasureParam(new MeasureParam("ContractTime", 67806, new CommonParamEnum[] { CommonParamEnum.ContractTime }));

            // One measure system, id 1, and one channel group below are shared by all three
            // channels created in the loop.
            MeasureSystem ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);

            MeasureChannelGroup mcg1 = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcg1);

            // ch runs from 1 to 3 and becomes both the channel number and the suffix of every
            // parameter name, e.g. channel 3 gets "t_Тр3"; OnDefineTable rebuilds the same names
            // to look them up, so a rename here must be mirrored there.
            for (int ch = 1; ch <= 3; ch++)
            {
                MeasureChannel mc = new MeasureChannel(mcg1, ch, string.Format("Канал {0}", ch), ms, SchemeChannelTypeEnum.GS);
                this.DefineMeasureChannel(mc);

                this.DefineMeasureParam(new MeasureParam(mc, "t_Тр" + ch.ToString(), tParamIds[ch - 1], CommonParamEnum.Temperature));
                // P_Тр and Pб_Тр are defined without a device id, unlike the Pизб and Pабс
                // parameters next to them; the archive tables reference P_Тр and Pб_Тр, not Pизб
                // or Pабс.
                this.DefineMeasureParam(new MeasureParam(mc, "P_Тр" + ch.ToString(), CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(mc, "Pизб_Тр" + ch.ToString(), p_избParamIds[ch - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(mc, "Pабс_Тр" + ch.ToString(), p_absParamIds[ch - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(mc, "dP_Тр" + ch.ToString(), dPParamIds[ch - 1], CommonParamEnum.DifferenceOfPressure));
                this.DefineMeasureParam(new MeasureParam(mc, "Pб_Тр" + ch.ToString(), CommonParamEnum.PressureBarometric));
                this.DefineMeasureParam(new MeasureParam(mc, "Gр_Тр" + ch.ToString(), GP_ParamIds[ch - 1], CommonParamEnum.ExpenseVolumeWork));
                this.DefineMeasureParam(new MeasureParam(mc, "Gс_Тр" + ch.ToString(), GS_ParamIds[ch - 1], CommonParamEnum.ExpenseVolumeStandart));
                this.DefineMeasureParam(new MeasureParam(mc, "Vр_Тр" + ch.ToString(), VР_ParamIds[ch - 1], CommonParamEnum.VolumeWork));
                this.DefineMeasureParam(new MeasureParam(mc, "Vс_Тр" + ch.ToString(), VС_ParamIds[ch - 1], CommonParamEnum.VolumeStandart));
                // These counters carry only a name, with neither an id nor a common-parameter
                // mapping, yet they still get table columns in OnDefineTable.
                this.DefineMeasureParam(new MeasureParam(mc, "Ttmin_Тр" + ch.ToString()));
                this.DefineMeasureParam(new MeasureParam(mc, "Ttmax_Тр" + ch.ToString()));
                this.DefineMeasureParam(new MeasureParam(mc, "TPmin_Тр" + ch.ToString(), CommonParamEnum.TimePLessPminChannel));
                this.DefineMeasureParam(new MeasureParam(mc, "TPmax_Тр" + ch.ToString(), CommonParamEnum.TimePMorePmaxChannel));
                this.DefineMeasureParam(new MeasureParam(mc, "TGmin_Тр" + ch.ToString(), CommonParamEnum.TimeGLessGminChannel));
                this.DefineMeasureParam(new MeasureParam(mc, "TGmax_Тр" + ch.ToString(), CommonParamEnum.TimeGMoreGmaxChannel));
                this.DefineMeasureParam(new MeasureParam(mc, "TG_Тр" + ch.ToString()));
                this.DefineMeasureParam(new MeasureParam(mc, "TGsost_Тр" + ch.ToString()));
                this.DefineMeasureParam(new MeasureParam(mc, "Tbalanced_Тр" + ch.ToString()));
                this.DefineMeasureParam(new MeasureParam(mc, "TNoCnt_Тр" + ch.ToString(), CommonParamEnum.TimeIdleChannel));
                this.DefineMeasureParam(new MeasureParam(mc, "TNoPower_Тр" + ch.ToString(), CommonParamEnum.TimeIdlePowerLack));
                // Composition parameters carry a device id but no common-parameter mapping.
                this.DefineMeasureParam(new MeasureParam(mc, "RO_Тр" + ch.ToString(), ROParamIds[ch - 1]));
                this.DefineMeasureParam(new MeasureParam(mc, "CO2_Тр" + ch.ToString(), CO2ParamIds[ch - 1]));
                this.DefineMeasureParam(new MeasureParam(mc, "N2_Тр" + ch.ToString(), N2ParamIds[ch - 1]));
            }

            // Hour archive, keyed by time, with a depth of 24 * 45 = 1080 records, i.e. 45 days of
            // hourly rows, matching the 45 records of the day archive.
            this.DefineTable(new TableInfo(67804, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 45, 0));
            // The day table receives the hour table as its second argument through Tables[67804],
            // which only resolves because the hour table was defined on the previous line.
            this.DefineTable(new TableInfo(67803, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 45, 0), Tables[67804]);
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Процедура проверки настроек оборудования.
        /// </summary>
        /// <param name="equipSettings">Настройки оборудования.</param>
        /// <param name="checkReason">причина</param>
        /// <returns>Результат проверки настроек.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result is a flag set: each failed check is OR-ed into it, so Ok survives only
            // when no check fails.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            string unitCode1Setting = equipSettings["UnitCode1"];
            int intV;
            // The reporting hour must be an integer from 0 to 23: "7" passes, while "24", "-1" or
            // "7a" add NoSettings. The || chain short-circuits, so TryParse is not reached for a
            // value IsNullOrDefaultValue rejects, and the range checks only run on a successfully
            // parsed number.
            if (unitCode1Setting.IsNullOrDefaultValue() || !int.TryParse(unitCode1Setting, out intV) || intV < 0 || intV > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Событие, возникающее после обработки ответов для запросов для настроек оборудования.
        /// </summary>
        /// <param name="esProcessInfo">Информация по обработке настроек оборудования.</param>
        /// <param name="responses">Ответы.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and dispatched by the parameter id of its request; only the
            // first parsed value is stored.
            foreach (RequestDef response in responses)
            {
                ResponseData respData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    //Версия прибора
                    case 67800:
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;

                    //Заводской номер
                    case 67801:
                        // Unlike the version and the reporting hour, the serial number goes into
                        // TempData rather than into the settings themselves.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;

                    //Отчетный час
                    case 67806:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
                        break;

                    // Responses for any other id are ignored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Процедура получения версии ПО из настроек оборудования.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки оборудования.</param>
        /// <returns>Версия ПО.</returns>
        public override String OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the Version property of the settings as it stands, with no parsing and no
            // device request.
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Событие, которое происходит каждый раз при запросе описания таблицы.
        /// </summary>
        /// <param name="args">Параметр события.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The hour and day tables share one column layout; any other table id gets no fields
            // from here.
            switch (args.Table.ParamId)
            {
                //Час
                case 67804:
                //Сутки
                case 67803:
                    // The time key column comes first, followed by one block of columns per
                    // channel in channel order 1 to 3.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    for (int i = 1; i <= 3; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t_Тр" + i.ToString()], "t_Тр" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P_Тр" + i.ToString()], "P_Тр" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pб_Тр" + i.ToString()], "Pб_Тр" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dP_Тр" + i.ToString()], "dP_Тр" + i.ToString(), MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                        // Volumes are added through DefineMakeTotal instead of Fields.Add, as are
                        // the minute counters below, while temperature, pressures, density and
                        // composition go straight into Fields.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vс_Тр" + i.ToString()], "Vс_Тр" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vр_Тр" + i.ToString()], "Vр_Тр" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["RO_Тр" + i.ToString()], "RO_Тр" + i.ToString(), MeasureUnitTypeEnum.KilogramPerMeterCubic, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["CO2_Тр" + i.ToString()], "CO2_Тр" + i.ToString(), MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["N2_Тр" + i.ToString()], "N2_Тр" + i.ToString(), MeasureUnitTypeEnum.Percent, TableFieldDataType.Double));

                        // The same Vс and Vр parameters also feed DefineMakeDelta under the
                        // separate column names Vс_итог_Тр and Vр_итог_Тр, each with
                        // ZeroValue_1_000_000_000 as its extra argument.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vс_Тр" + i.ToString()],
                            "Vс_итог_Тр" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vр_Тр" + i.ToString()],
                            "Vр_итог_Тр" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                        // Counters in minutes, each added through DefineMakeTotal; all of them
                        // were defined in the constructor under the same per-channel names.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ttmax_Тр" + i.ToString()], "Ttmax_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ttmin_Тр" + i.ToString()], "Ttmin_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TPmax_Тр" + i.ToString()], "TPmax_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TPmin_Тр" + i.ToString()], "TPmin_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TGmax_Тр" + i.ToString()], "TGmax_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TGmin_Тр" + i.ToString()], "TGmin_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TG_Тр" + i.ToString()], "TG_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TGsost_Тр" + i.ToString()], "TGsost_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tbalanced_Тр" + i.ToString()], "Tbalanced_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TNoCnt_Тр" + i.ToString()], "TNoCnt_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TNoPower_Тр" + i.ToString()], "TNoPower_Тр" + i.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Процедура возвращает признак того, что значение времени записи измеренных значений является окончанием интервала.
        /// </summary>
        /// <param name="tableInfo">Объект таблицы.</param>
        /// <returns>
        /// Признак того, что интервал, за который записаны значения в архиве, учитывается по времени окончания интервала.
        /// </returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, hour or day, is reported as end-of-interval whatever tableInfo holds,
            // so a row's time marks when its interval closes.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
        #endregion
    }
}
