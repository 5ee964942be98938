/*
 * Describes a Galleza-RO hot-water regulator to the data layer and reads its settings back from
 * the device. The constructor builds the device model in a fixed order: the connection group, two
 * device settings, a measuring system and its parameters, two channel groups with their channels
 * and parameters, and three word parameters that each get an event group. The numeric ids given to
 * the settings come back as ParamId values when device responses are processed. The version check
 * feeds CheckEquipSettings, and bit labels for the three word groups are filled in when event info
 * is initialised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Раегулятор горячего водоснабжения Galleza-RO
    /// </summary>
    public sealed class EquipTypeInfo_GallezaRO : EquipTypeInfoGallezaModbus
    {
        #region Constructors

        /// <summary>
        /// Passes the fixed device codes to the base and builds the whole parameter model. It takes
        /// no input, so every instance describes the same device layout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_GallezaRO()
            : base(EquipTypeCodeEnum.GallezaRO, ReprealCodeEnum.GallezaRO)
        {
            this.Capability = EquipTypeCapabilityEnum.Params;
            this.State = UsageStateEnum.Release;
            this.Name = @"GallezaRO-mod";
            this.DriverFileName = @"drv_GallezaRO";
            this.Purpose = EquipTypePurposeEnum.Regulator;

            //Группы разьемов описываем сразу
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.None);

            // The baud rate setting uses id 34132 and is a list with exactly one entry, which
            // pairs the shown text "9600" with the stored value "0x0002". A response carrying id
            // 34132 is written back into this setting.
            this.DefineSettings(new EquipSettingParam(
                    34132, EquipSettingParamPurposeEnum.Equip, null,
                    EquipSettingParams.BaudRate,
                    EquipSettingParams.BaudRate, EquipSettingParamValueTypeEnum.List)).AvailableValues
                    .Add("9600", "0x0002"); //На RO4 доступна только одна скорость обмена
            // The address setting uses id 34106. A value read back from the device for this id is
            // stored in TempData, not in the settings indexer.
            this.DefineSettings(new EquipSettingParam(
                34106, EquipSettingParamPurposeEnum.All, null,
                EquipSettingParams.Address, EquipSettingParams.Address));

            this.SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;

            // The device clock is defined without a measuring system or channel, unlike every
            // parameter after it.
            this.DefineMeasureParam(
                new MeasureParam(EventParams.Time, 34108, CommonParamEnum.DateTime));

            //Параметры, связанные с системой целиком
            var msSystem = new MeasureSystem(1, "Времена опроса");
            // The system must be registered before the parameters and channels below that refer to
            // msSystem.
            this.DefineMeasureSystem(msSystem);
            this.DefineMeasureParam(
                new MeasureParam(msSystem, EventParams.TemperatureOutside, 34121, CommonParamEnum.TemperatureOutside));
            this.DefineMeasureParam(
                new MeasureParam(msSystem, EventParams.TemperatureInside, 34122, CommonParamEnum.TemperatureInside));

            //Измерения по каналам
            //Группа каналов
            var mgTss = new MeasureChannelGroup(1, "Температуры");
            this.DefineMeasureChannelGroup(mgTss);
            //Канал 1: Вход
            var mchTss1 = new MeasureChannel(mgTss, 1, String.Format(@"Вх. [{0}]", 1),
                msSystem, SchemeChannelTypeEnum.SO_in);
            // Channel numbers restart at 1 in each group, and each channel is tied to msSystem and
            // to the scheme channel types it may be bound to.
            this.DefineMeasureChannel(mchTss1);

            this.DefineMeasureParam(
                new MeasureParam(mchTss1, EventParams.Temperature, 34124, CommonParamEnum.Temperature));

            //Канал 2: Выход
            var mchTss2 = new MeasureChannel(mgTss, 2, String.Format(@"Вх. [{0}]", 2),
                msSystem, SchemeChannelTypeEnum.SO_out);
            this.DefineMeasureChannel(mchTss2);

            this.DefineMeasureParam(
                new MeasureParam(mchTss2, EventParams.Temperature, 34125, CommonParamEnum.Temperature));

            //Канал 3: Вход
            var mchTss3 = new MeasureChannel(mgTss, 3, String.Format(@"Вх. [{0}]", 3),
                msSystem, SchemeChannelTypeEnum.GVS_in);
            this.DefineMeasureChannel(mchTss3);

            this.DefineMeasureParam(
                new MeasureParam(mchTss3, EventParams.Temperature, 34123, CommonParamEnum.Temperature));

            //Группа каналов
            var mgOther = new MeasureChannelGroup(1, "Прочие");
            this.DefineMeasureChannelGroup(mgOther);
            //Канал 1: Вход
            var mchTss11 = new MeasureChannel(mgOther, 1, String.Format(@"Вх. [{0}]", 1),
                msSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
            // This channel accepts all five scheme channel types, so it can be placed at any SO,
            // GVS or HVS point. It carries only the volume flow parameter, id 34130.
            this.DefineMeasureChannel(mchTss11);

            this.DefineMeasureParam(
                new MeasureParam(mchTss11, EventParams.ExpenseVolume, 34130, CommonParamEnum.ExpenseVolume));

            //Параметры
            this.DefineMeasureParam(
                new MeasureParam(msSystem, EventParams.StatusWord, 34118, CommonParamEnum.StatusWord));

            this.DefineMeasureParam(
                new MeasureParam(msSystem, EventParams.ErrorWord, 34119, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(
                new MeasureParam(msSystem, EventParams.DiagnosticWord, 34120, CommonParamEnum.StatusWord));

            //События
            this.DefineEquipEventGroup(
                this.MeasureParams[EventParams.StatusWord],
                new EquipEventGroup(EventParams.StatusWord, BitNumberStyleEnum.BitNumber));
            // Each event group is attached to the word parameter found by name in MeasureParams,
            // so the three words defined above must already exist. With the BitNumber style, the
            // keys later given in OnInitEquipEventInfo are bit positions.
            this.DefineEquipEventGroup(
                this.MeasureParams[EventParams.ErrorWord],
                new EquipEventGroup(EventParams.ErrorWord, BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(
                this.MeasureParams[EventParams.DiagnosticWord],
                new EquipEventGroup(EventParams.DiagnosticWord, BitNumberStyleEnum.BitNumber));
        }

        #endregion Constructors

        /// <summary>
        /// Returns group 0 only when the first two version parts are 14 and 11. Anything else
        /// returns -1, including a string for which GetVersionParts returns null. For example,
        /// parts [14, 11] give 0 and parts [14, 12] give -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override Int32 OnGetVersionGroup(String version)
        {
            List<Int32> vp = GetVersionParts(version, 2, 4);

            if (vp != null)
            {
                if (vp[0] == 14 && vp[1] == 11)
                {
                    return 0;
                }
            }

            return -1;
        }

        /// <summary>
        /// Starts from Ok and ORs in NoVersion when the version does not fall into a known group,
        /// so the result is a flag set. No other setting is checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override EquipSettingsCheckResultEnum CheckEquipSettings(
            EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            //Версия прибора
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return result;
        }

        /// <summary>
        /// Parses each response and copies its first value into the setting that matches its
        /// ParamId. Ids other than 34106 and 34132 are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnProcessEquipSettingResponses(
            EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var resp in responses)
            {
                var v = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 34106:
                        // The address goes into TempData, whereas the baud rate just below goes
                        // through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData[EquipSettingParams.Address] = v.Values[0];
                        break;

                    case 34132:
                        esProcessInfo.EquipSettingsInfo[EquipSettingParams.BaudRate] = v.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Supplies bit labels for the event group being initialised, chosen by the group's name.
        /// The three checks are independent, so a group whose name matches none of them gets no
        /// labels. The status word labels bits 0–7, the error word labels only bit 0, and the
        /// diagnostic word labels bits 0–23.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void OnInitEquipEventInfo(OnInitEquipEventInfoArgs args)
        {
            if (args.EquipEventGroup.Name == EventParams.StatusWord)
            {
                //Состояние ключей аппарата
                args.SetValueMap(0, "Переход на летнее время");
                args.SetValueMap(1, "Переход на зимнее время");
                args.SetValueMap(2, "Авторегулирование");
                args.SetValueMap(3, "Вкл./выкл. регулятора");
                args.SetValueMap(4, "Режим автоработы");
                args.SetValueMap(5, "Управление нагрузкой");
                args.SetValueMap(6, "Энергосбережение");
                args.SetValueMap(7, "Оборудование ГВС");
            }

            if (args.EquipEventGroup.Name == EventParams.ErrorWord)
            {
                //Ошибки регулятора
                args.SetValueMap(0, "Авария первоначального пуска");
            }

            if (args.EquipEventGroup.Name == EventParams.DiagnosticWord)
            {
                args.SetValueMap(0, "Ошибка ARR1 или PRS1");
                args.SetValueMap(1, "Ошибка ARR2 или PRS2");
                args.SetValueMap(2, "Ошибка ARR3");
                args.SetValueMap(3, "Ошибка RDO1");
                args.SetValueMap(4, "Ошибка RDO2");
                args.SetValueMap(5, "Ошибка DIMEAS1");
                args.SetValueMap(6, "Ошибка DIMEAS2");
                args.SetValueMap(7, "Ошибка DIMEAS3");
                args.SetValueMap(8, "Ошибка RFDIN1");
                args.SetValueMap(9, "Ошибка RFDIN2");
                args.SetValueMap(10, "Ошибка RFDIN3");
                args.SetValueMap(11, "Ошибка RFDIN4");
                args.SetValueMap(12, "Ошибка RFDIN5");
                args.SetValueMap(13, "Ошибка RFDIN6");
                args.SetValueMap(14, "Ошибка RFDIN7");
                args.SetValueMap(15, "Ошибка RFDIN8");
                args.SetValueMap(16, "Ошибка AIN1");
                args.SetValueMap(17, "Ошибка AIN2");
                args.SetValueMap(18, "Ошибка AIN3");
                args.SetValueMap(19, "Ошибка AIN4");
                args.SetValueMap(20, "Ошибка AIN5");
                args.SetValueMap(21, "Ошибка AIN6");
                args.SetValueMap(22, "Ошибка AIN7");
                args.SetValueMap(23, "Ошибка AIN8");
            }
        }
    }
}
