/*
 * Describes one metering device type to the shared equipment framework. The constructor declares
 * the device's settings, one measuring system with a single channel, its parameters, register
 * layout and archive tables. Later the framework calls the overrides below: they map a version
 * string to a version group and check settings against it, copy serial number and version from
 * device responses, lay out archive fields, and decode the status word bits into events. Parameter
 * ids given to the constructor's definitions are the ones the overrides switch on or look up by
 * name, so both places must change together.
 */
using System;
using ObvaTo.Data.Transport;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описание типа ТИ
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_MR_URSV_322 : EquipTypeInfoGallezaModbus
    {
        #region ctor().

        /// <summary>
        /// Создать объект
        /// </summary>
        /// <param name="settings"></param>
        internal EquipTypeInfo_Galleza_MR_URSV_322(EquipTypeInfoSettings settings) : base(settings)
        {
            // The device type offers current parameters and archives; no other capability flag is
            // set.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The framework loads this driver file name for the device type.
            DriverFileName = "Ursv322.dll";

            SetConnectionType(ConnectionTypeEnum.ASDV);
            SetConnectionGroupType(ConnectionGroupTypeEnum.SPD);

            // The merge flag and the buffer size of 120 are passed as given; their effect lies in
            // the base class.
            AllowProtocolMerge = true;
            DataBufferSize = 120;

            // Key 4 lists three register addresses that are treated as a group.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                [4] = new[] {32972, 32976, 32980}
            });

            // Registers in these ranges, given per key (3 and 4), are declared as not existing on
            // the device. Editing a range changes which addresses the base class regards as
            // readable.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                [3] = new[]
                {
                     new Range<int>((19), (25)),
                     new Range<int>((27), (32)),
                     new Range<int>((37), (44)),
                     new Range<int>((49), (16383)),
                     new Range<int>((16385), (16483)),
                     new Range<int>((16485), (16493)),
                     new Range<int>((16495), (16498)),
                     new Range<int>((16500), (16500)),
                     new Range<int>((16504), (32767)),
                     new Range<int>((32770), (32777)),
                     new Range<int>((32784), (49351)),
                     new Range<int>((49368), (49379)),
                     new Range<int>((49382), (49391)),
                     new Range<int>((49394), (49407)),
                     new Range<int>((49418), (49427))
                },
                [4] = new[]
                {
                     new Range<int>((1), (99)),
                     new Range<int>((103), (103)),
                     new Range<int>((105), (16398)),
                     new Range<int>((16402), (16483)),
                     new Range<int>((16485), (32969)),
                     new Range<int>((32984), (49151)),
                     new Range<int>((49154), (49351)),
                     new Range<int>((49378), (49397)),
                     new Range<int>((49414), (49423))
                }
            });

            #region Настройки.

            // The version setting is a list. OnProcessEquipSettingResponses fills it from a
            // response to id 62358, and OnGetVersionGroup judges it.
            DefineSettings(
                new EquipSettingParam(62358, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                    EquipSettingParamValueTypeEnum.List)
                {
                    values =
                    {
                        {"GALLEZA 78.01.00.00", "78.01.00.xx"},
                    }
                });
            // The serial number read in answer to id 62285 is stored in TempData, not as a regular
            // setting.
            DefineSettings(
                new EquipSettingParam(62285, EquipSettingParamPurposeEnum.All,null, "SerialNumber","Заводской номер прибора")
            );

            #endregion

            #region Хвосты

            //Схемы СО, используемые типом ТИ
            SchemeSystemType =
                SchemeSystemTypeEnum.GVS |
                SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill |
                SchemeSystemTypeEnum.STV;

            // Device clock, defined without a channel or system.
            DefineMeasureParam(new MeasureParam("Time", 62286, CommonParamEnum.DateTime));

            #region Тепловые Системы и Группы каналов
            // The one measuring system; status word, idle time and operating time hang on it.
            var msHeat = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msHeat);

            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            // Channel 1 is the only channel. It can serve cold water, STV, hot water supply and
            // refill schemes, and OnGetEquipEvents finds it by its number 1.
            var mc1 = new MeasureChannel(mcg, 1, $"Канал {1}", msHeat, SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);

            DefineMeasureChannel(mc1);
            #endregion

            #region Параметры каналов

            // Forward and reverse volumes are both tagged as Volume as well as their direction.
            // OnDefineTable looks them up by the names "Vплюс" and "Vминус".
            DefineMeasureParam(new MeasureParam(mc1, "Vплюс", 62322, CommonParamEnum.VolumeDirect,
                CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(mc1, "Vминус", 62324, CommonParamEnum.VolumeReverse,
                CommonParamEnum.Volume));

            DefineMeasureParam(new MeasureParam(mc1, "Q", 62334, CommonParamEnum.ExpenseVolume));

            #endregion

            #region Параметры Тепловых систем

            // Status word, read in binary format. Its bits are turned into events by
            // OnGetEquipEvents through the "НС" event group defined below.
            DefineMeasureParam(new MeasureParam(msHeat, "НС", 62317, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));

            // Unlike the other parameters, idle time is given no id here, only its parameter
            // group.
            DefineMeasureParam(new MeasureParam(msHeat, "TНС", CommonParamGroupEnum.TimeIdle));

            // Pressure belongs to channel 1 even though it sits among the system parameters.
            DefineMeasureParam(new MeasureParam(mc1, "P", 62348, CommonParamEnum.Pressure));

            DefineMeasureParam(new MeasureParam(msHeat, "Tнар", 62319, CommonParamGroupEnum.TimeWork));

            #endregion

            //События внутренние
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumberPlusOne));

            // Hourly, daily and monthly archives are keyed by time; OnDefineTable gives these
            // three ids one shared field layout.
            DefineTable(new TableInfo(62354, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 960, 28));
            DefineTable(new TableInfo(62355, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 40));
            DefineTable(new TableInfo(62356, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 40));
            // An index-keyed table with no archive type; OnDefineTable adds no fields for id
            // 62357.
            DefineTable(new TableInfo(62357, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 100));
            #endregion

        }
        #endregion

        #region Переопределяемые методы.

        /// <summary>
        /// Возвращает индекс группы версий к которой относятся заданная версия
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // The version string is split into numeric parts; a null result means it could not be
            // parsed.
            var n = GetVersionParts(version, 2, 4);
            // Group 0 needs the first part to be 78 and the second to be 1; for example, a version
            // starting "78.01" qualifies.
            if (n != null && n[0] == 78 && n[1] == 1)
                return 0;

            // Any other version, or one that fails to parse, gives -1, which OnCheckEquipSettings
            // treats as an unknown version.
            return -1;
        }

        /// <summary>
        /// Проверка и исправление параметров ТИ
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason">Причина проверки</param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and gains flags by bitwise OR, so further checks could add
            // more flags.
            var result = EquipSettingsCheckResultEnum.Ok;

            //Отсутствует группа версий
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Обработать значения параметров полученные от ТИ
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<RequestDef> responses)
        {
            // Responses are handled one by one; ids other than the two cases leave the settings
            // untouched.
            foreach (var rd in responses)
            {
                // Only the first parsed value of each response is used.
                var rdat = ResponseData.Parse(rd);
                switch (rd.ParamId)
                {
                    case 62285:
                        //Заводской номер
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdat.Values[0];
                        break;
                    // Writing Version here feeds the next OnCheckEquipSettings, which looks it up
                    // through OnGetVersionGroup.
                    case 62358:
                        //Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = rdat.Values[0];
                        break;
                }
            }
        }


        /// <summary>
        /// Переопределяет дополнительные параметры при определении архива
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the three time-keyed archive tables get fields; the index table and any other
            // id fall through unchanged.
            switch (args.Table.ParamId)
            {
                case 62354:
                case 62355:
                case 62356:
                    // The time field comes first, stored as a DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Volumes and the two time counters are defined through DefineMakeTotal, while
                    // the status word uses DefineEventPair, so each field goes through a different
                    // base-class path.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС",
                        TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double));
                    // Pressure and its minimum and maximum arrive as UInt32 and are stored as
                    // double megapascals after division by ZeroValue_10_000. Only P is tied to a
                    // measure parameter; Pmin and Pmax are plain fields.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.MegaPascal,
                        new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                        TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo("Pmin", MeasureUnitTypeEnum.MegaPascal,
                        new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                        TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo("Pmax", MeasureUnitTypeEnum.MegaPascal,
                        new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                        TableFieldDataType.UInt32, TableFieldDataType.Double));
                    break;
            }
        }

        /// <summary>
        /// Возвращает описание событий ТИ
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matched by prefix, so any group whose name starts with "НС" gets these event
            // definitions; the constructor defines one such group.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // First throws if no channel has number 1; the constructor always defines channel
                // 1, so this lookup finds mc1.
                var mc = MeasureChannels.First(it => it.Number == 1);

                // Event numbers 0 to 9 are the status word bits. The group was defined with
                // BitNumberPlusOne, so the numbering shown to users is shifted by one.
                args.DefineEquipEvent(0, "Напряжение батареи ниже заданного")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);

                // Both beam events map to the same flow-sensor failure meaning on channel 1.
                args.DefineEquipEvent(1, "Нет УЗС в луче 1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);

                args.DefineEquipEvent(2, "Нет УЗС в луче 2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);

                args.DefineEquipEvent(3, "Текущий расход больше максимального")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc);

                args.DefineEquipEvent(4, "Расход больше верхнего порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, mc);

                args.DefineEquipEvent(5, "Расход меньше нижнего порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, mc);

                args.DefineEquipEvent(6, "Давление больше верхнего порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, mc);

                args.DefineEquipEvent(7, "Давление меньше нижнего порога")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, mc);

                args.DefineEquipEvent(8, "Сбой датчика давления (некорректный сигнал)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mc);

                // Like the battery event at bit 0, loss of external power is tied to the device
                // itself, not to a channel.
                args.DefineEquipEvent(9, "Отсутствие внешнего питания")
                    .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);

            }
        }

        #endregion

    }
}
