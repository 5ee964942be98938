/*
 * Heat-meter specialisation of PulsarBaseDriver. It builds the bytes of archive requests, decodes
 * configuration values packed into bit fields, picks measurement units from the equipment
 * settings, and turns stored archive answers into strings. Archive reading runs in stages: each
 * stage asks for one channel, and EquipTask.Stage selects that channel's field from the field list
 * of the PulsarTagInfo held in EquipTask.Tag. GetActualArchiveFields narrows the table fields to
 * the channels the device reports. ParseArchive later reads back the answers the tag has stored
 * for those fields, in field order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Services;
 
namespace ObvaTo.Drivers
{
    /// <summary>
    /// Format codes 300–314 pick which packed setting ParseSpecificParamInternal extracts.
    /// FORMAT_THERMAL_ENERGY_PULSE_WEIGHT is checked only by OnGetMeasureUnitInfo, and the codes
    /// skip 310 and 312.
    /// </summary>
    public class PulsarHeatMeterDriver : PulsarBaseDriver
    {
        #region Consts

        /// <summary>
        /// Поле для первого формата
        /// </summary>
        public const int FORMAT_ENERGY_ACCOUNTING = 300;
        /// <summary>
        /// Поле для второго формата
        /// </summary>
        public const int FORMAT_REVERSE_PIPE_SET = 301;
        /// <summary>
        /// Поле для третьего формата
        /// </summary>
        public const int FORMAT_VIRTUAL_FEEDING_THERMOMETER = 302;
        /// <summary>
        /// Поле для четвертого формата
        /// </summary>
        public const int FORMAT_VIRTUAL_REVERSE_THERMOMETER = 303;

        /// <summary>
        /// Поле для пятого формата
        /// </summary>
        public const int FORMAT_UNIVERSAL_MODE = 304;

        /// <summary>
        /// Поле для шестого формата
        /// </summary>
        public const int FORMAT_DISPLAY_LANGUAGE = 305;

        /// <summary>
        /// Поле для седьмого формата
        /// </summary>
        public const int FORMAT_DISPLAY_MODEL = 306;

        /// <summary>
        /// Поле для восьмого формата
        /// </summary>
        public const int FORMAT_THERMAL_ENERGY_MEASURE = 307;

        /// <summary>
        /// Поле для девятого формата
        /// </summary>
        public const int FORMAT_THERMAL_POWER_MEASURE = 308;

        /// <summary>
        /// Поле для десятого формата
        /// </summary>
        public const int FORMAT_THERMAL_ENERGY_PULSE_WEIGHT = 309;

        /// <summary>
        /// Поле для одиннадцатого формата
        /// </summary>
        public const int FORMAT_NETWORK_ADDRESS_BCD = 311;

        /// <summary>
        /// Поле для двенадцатого формата
        /// </summary>
        public const int FORMAT_UNITED_FIRMWARE_VERSION = 313;

        /// <summary>
        /// Поле для тринадцатого формата
        /// </summary>
        public const int FORMAT_REVERSE_FLOW_ACCOUNTING = 314;

        #endregion Consts



        #region CtorAndDtor

        /// <summary>
        /// Passes the equipment type description to the base driver; the heat driver keeps no state
        /// of its own.
        /// </summary>
        public PulsarHeatMeterDriver(EquipTypeInfo equipTypeInfo)
            :base(equipTypeInfo)
        { }

        #endregion CtorAndDtor


        #region Methods

        /// <summary>
        /// Appends the body of an archive request to request, in one of two layouts: a fixed
        /// structure query, or a value query for the channel of the current stage.
        /// </summary>
        protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // The structure query is a fixed six-byte body: function 0x0A, format 0x0C and the
            // bytes 1B 00 00 01. No request number follows it.
            if (IsGetArchiveStructure(data))
            {
                //функция 10 формат 12                        
                request.Add(0x0a);
                request.Add(0x0c);

                request.Add(0x1b); // 1b
                request.Add(0); // 0
                request.Add(0); // 0
                request.Add(1); // 1
                return;
            }

            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);

            // This byte is the constant 28 (0x1C). After it come a 4-byte channel mask, a 2-byte
            // read code, two 6-byte times and a 2-byte request number, so this branch appends 22
            // bytes in total.
            request.Add(28); //1c 28 байт            
            PulsarTagInfo tagInfo = (PulsarTagInfo)data.EquipTask.Tag;
            List<TableFieldInfo> tableFieldInfos = new List<TableFieldInfo>();
            tableFieldInfos = tagInfo.ArchiveFields.ToList();

            int stage = data.EquipTask.Stage;

            // Field 0 of the tag's list is never requested. Stage 0 selects index 1, stage 1 index
            // 2, and so on, which matches the 1 + stage key PulsarTagInfo uses when it stores the
            // answer; a stage past the end of the list throws ArgumentOutOfRangeException.
            var bag = (PulsarArchiveStructure)tableFieldInfos[stage + 1].DataTypeRealDevice.Bag;
            // Channel numbers start at 1 and become a one-bit mask: channel 3 gives 1 << 2 = 4,
            // sent below as 04 00 00 00.
            uint byteToSet = (uint)1 << (bag.ChannelNumber - 1);

            // The mask is written least significant byte first.
            request.Add((byte)byteToSet);
            request.Add((byte)(byteToSet >> 8));
            request.Add((byte)(byteToSet >> 16));
            request.Add((byte)(byteToSet >> 24));

            // The read code is also written low byte first.
            request.Add((byte)data.EquipTask.ReqParam.ReadCode);
            request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));

            // The row key's time is used for both ends of the range, so the start and end written
            // below are the same moment. The year is sent as one byte counting from 2000, so 2000
            // to 2255 fit.
            DateTime dateTime = data.EquipTask.RowKey.GetTime();

            // дата начала  архива
            request.Add((byte)(dateTime.Year - 2000));
            request.Add((byte)dateTime.Month);
            request.Add((byte)dateTime.Day);
            request.Add((byte)dateTime.Hour);
            request.Add((byte)dateTime.Minute);
            request.Add((byte)dateTime.Second);

            // дата конца архива
            request.Add((byte)(dateTime.Year - 2000));
            request.Add((byte)dateTime.Month);
            request.Add((byte)dateTime.Day);
            request.Add((byte)dateTime.Hour);
            request.Add((byte)dateTime.Minute);
            request.Add((byte)dateTime.Second);

            data.EquipTask.Tag = tagInfo;

            //Номер запроса
            RequestId++;
            // The counter is incremented before use and only its low 16 bits are sent, high byte
            // first, unlike the mask and read code above; for example 0x1234 goes out as 12 34.
            uint reqId = RequestId;
            request.Add((byte)(reqId >> 8));
            request.Add((byte)(reqId & 0xff));

        }


        /// <summary>
        /// Разбор ответа для специфичных параметров 
        /// </summary>
        /// <param name="data">Информация</param>
        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            // Each format extracts one field of the packed settings in buffer. Values come back as
            // int, the firmware version as a string, and any unknown format as null.
            switch (data.EquipTask.ReqParam.Format)
            {
                //Учет энергии
                case FORMAT_ENERGY_ACCOUNTING:
                    // This takes bits 0–2 of the first byte. For example, 0b01011010 gives 2 here,
                    // and the same byte gives 1 for bit 3, 1 for bit 4, 0 for bit 5, 1 for bit 6
                    // and 0 for bit 7 in the cases below.
                    return buffer[0] & 0b111;

                //Задание реверсивности трубопровода
                case FORMAT_REVERSE_PIPE_SET:
                    return (buffer[0] & 0b1000) >> 3;

                //Виртуальный термометр подачи
                case FORMAT_VIRTUAL_FEEDING_THERMOMETER:
                    return (buffer[0] & 0b10000) >> 4;

                //Виртуальный  термометр обратки
                case FORMAT_VIRTUAL_REVERSE_THERMOMETER:
                    return (buffer[0] & 0b100000) >> 5;

                //Учет реверсивного потока
                case FORMAT_REVERSE_FLOW_ACCOUNTING:
                    return (buffer[0] & 0b1000000) >> 6;

                //Универсальный режим
                case FORMAT_UNIVERSAL_MODE:
                    return (buffer[0] & 0b10000000) >> 7;

                //Язык рес
                case FORMAT_DISPLAY_LANGUAGE:
                    // The formats from here on read the first two bytes as one 16-bit value, so
                    // buffer needs at least two bytes. The display language is bits 0–1.
                    return BitConverter.ToUInt16(buffer, 0) & 0b11;

                //Модели вывода
                case FORMAT_DISPLAY_MODEL:
                    // This takes bits 2–7, a value from 0 to 63.
                    return (BitConverter.ToUInt16(buffer, 0) & 0b11111100) >> 2;

                //Единица измерения тепловой энергии
                case FORMAT_THERMAL_ENERGY_MEASURE:
                    // This takes bits 8–11, which come from buffer[1] on a little-endian host. For
                    // example, 0x2C05 gives 12 here and 2 for the power unit below.
                    return (BitConverter.ToUInt16(buffer, 0) & 0xF00) >> 0x8;

                //Единица измерения тепловой мощности
                case FORMAT_THERMAL_POWER_MEASURE:
                    // This takes bits 12–15, the top nibble of the 16-bit value.
                    return (BitConverter.ToUInt16(buffer, 0) & 0xF000) >> 0xC;




                //Сетевой адрес
                case FORMAT_NETWORK_ADDRESS_BCD:
                    // The bytes are reversed before GetLongFromBCD, so the last byte of buffer is
                    // handed over first.
                    return GetLongFromBCD(buffer.Reverse().ToArray());

                //Версия встроенного ПО
                case FORMAT_UNITED_FIRMWARE_VERSION:
                    // This needs at least eight bytes: three 16-bit numbers followed by two single
                    // bytes.
                    int header = BitConverter.ToUInt16(buffer, 0);
                    int bodyNumber = BitConverter.ToUInt16(buffer, 2);
                    int bodyLiter = BitConverter.ToUInt16(buffer, 4);
                    int displayNumber = buffer[6];
                    int displayLiter = buffer[7];

                    // Each part is zero-padded to a minimum width and wider numbers print in full;
                    // for example 1, 5, 12, 3, 4 gives 001-05.012-03.04.
                    return string.Format("{0:D3}-{1:D2}.{2:D3}-{3:D2}.{4:D2}", header, bodyNumber, bodyLiter, displayNumber, displayLiter);

                default:
                    return null;
            }
        }



        /// <summary>
        /// Returns null without setting an error unless MeasureUnitCode is 36. In that case the
        /// unit comes from the equipment settings Units6 or Units7, chosen by format and unit
        /// group, and is then looked up in MeasureUnitHelper.MeasureUnits.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                MeasureUnitInfo unitInfo;
                MeasureUnitTypeEnum measureUnit;
                // The pulse-weight format is checked before the unit group and maps Units6 with
                // its own set of units.
                if (data.EquipTask.ReqParam.Format == FORMAT_THERMAL_ENERGY_PULSE_WEIGHT)
                {
                    switch (data.EquipTask.Equip.EquipDef.Settings.Units6)
                    {
                        case 0:
                            measureUnit = MeasureUnitTypeEnum.АВ;
                            break;
                        case 1:
                            measureUnit = MeasureUnitTypeEnum.AW;
                            break;
                        case 2:
                            measureUnit = MeasureUnitTypeEnum.ВТВ;
                            break;
                        case 3:
                            measureUnit = MeasureUnitTypeEnum.WТ;
                            break;
                        case 4:
                            measureUnit = MeasureUnitTypeEnum.ВПВ;
                            break;
                        case 5:
                            measureUnit = MeasureUnitTypeEnum.WP;
                            break;
                        // Any settings value outside 0–5 sets ДанныеНеДоступны on data and returns
                        // null; the two switches below do the same.
                        default:
                            data.Error = ErrorEnum.ДанныеНеДоступны;
                            return null;
                    }
                }
                else
                {
                    // Group 3 maps Units6 and group 4 maps Units7; any other group is reported as
                    // unavailable data.
                    if (data.EquipTask.ReqParam.MeasureUnitGroup == 3)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings.Units6)
                        {
                            case 0:
                                measureUnit = MeasureUnitTypeEnum.кВт;
                                break;
                            case 1:
                                measureUnit = MeasureUnitTypeEnum.КВт;
                                break;
                            case 2:
                                measureUnit = MeasureUnitTypeEnum.МВт;
                                break;
                            case 3:
                                measureUnit = MeasureUnitTypeEnum.Гкал;
                                break;
                            case 4:
                                measureUnit = MeasureUnitTypeEnum.кДж;
                                break;
                            case 5:
                                measureUnit = MeasureUnitTypeEnum.ГДж;
                                break;
                            default:
                                data.Error = ErrorEnum.ДанныеНеДоступны;
                                return null;
                        }
                    }
                    else if (data.EquipTask.ReqParam.MeasureUnitGroup == 4)
                    {
                        switch (data.EquipTask.Equip.EquipDef.Settings.Units7)
                        {
                            case 0:
                                measureUnit = MeasureUnitTypeEnum.м3;
                                break;
                            case 1:
                                measureUnit = MeasureUnitTypeEnum.л;
                                break;
                            case 2:
                                measureUnit = MeasureUnitTypeEnum.кг;
                                break;
                            case 3:
                                measureUnit = MeasureUnitTypeEnum.т;
                                break;
                            case 4:
                                measureUnit = MeasureUnitTypeEnum.куб_м;
                                break;
                            case 5:
                                measureUnit = MeasureUnitTypeEnum.ТОн;
                                break;
                            default:
                                data.Error = ErrorEnum.ДанныеНеДоступны;
                                return null;
                        }
                    }
                    else
                    {
                        data.Error = ErrorEnum.ДанныеНеДоступны;
                        return null;
                    }
                }
                // An enum value with no entry in the helper's table is reported as an unknown unit
                // rather than as unavailable data.
                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnit, out unitInfo))
                {
                    data.Error = ErrorEnum.НеизвестнаяЕдиницаИзмерения;
                    return null;
                }
                return unitInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns the table's complete fields, keeping the first one unconditionally and each
        /// later one only if its channel bit is set in the mask the device sends.
        /// </summary>
        protected override IEnumerable<TableFieldInfo> GetActualArchiveFields(ProcessResponseData data)
        {
            List<TableFieldInfo> onlyPresentChannelFields = new List<TableFieldInfo>();
            List<TableFieldInfo> fullFieldList = new List<TableFieldInfo>();

            // Only fields with both StoreNatural and DataTypeRealDevice set are considered.
            fullFieldList = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
            var bytes = new byte[4];

            const int InputPos = 6;

            // Response bytes 6–9 form a 32-bit channel mask, decoded by BitConverter in host byte
            // order.
            Array.Copy(data.ResponseData, InputPos, bytes, 0, 4);
            uint value = BitConverter.ToUInt32(bytes, 0);

            // The first field is kept without a channel test; an empty field list throws here.
            onlyPresentChannelFields.Add(fullFieldList[0]);

            foreach (var el in fullFieldList.Skip(1))
            {
                var archieveStruct = (PulsarArchiveStructure)el.DataTypeRealDevice.Bag;
                // For example, mask 0x05 keeps the fields of channels 1 and 3 and drops channel 2.
                uint byteToSet = (uint)1 << (archieveStruct.ChannelNumber - 1);
                if ((value & byteToSet) == byteToSet)
                {
                    onlyPresentChannelFields.Add(el);
                }
            }
            return onlyPresentChannelFields;
        }

        /// <summary>
        /// Builds one string per field after the first, in the order of the tag's ArchiveFields,
        /// from the raw bytes stored in its ArchiveResponsesDictionary.
        /// </summary>
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var result = new List<string>();


            PulsarTagInfo tagInfo = (PulsarTagInfo)data.EquipTask.Tag;

            IEnumerable<TableFieldInfo> tableFieldInfos = new List<TableFieldInfo>();

            List<TableFieldInfo> fullFieldList = new List<TableFieldInfo>();
            fullFieldList = tagInfo.ArchiveFields.ToList();


            object dataValue = null;
            foreach (var info in fullFieldList.Skip(1))
            {
                // Fields missing a device type or StoreNatural are skipped without adding output.
                if (info.DataTypeRealDevice == null || info.StoreNatural == null) continue;

                // A field with no stored answer also adds nothing, so the result can be shorter
                // than the field list; the water driver adds a null entry instead.
                if (tagInfo.ArchiveResponsesDictionary.TryGetValue(info, out var list))
                {
                    // The stored bytes are copied, so decoding works on a separate array.
                    var bytes = new byte[list.Item2.Length];
                    Array.Copy(list.Item2, bytes, list.Item2.Length);

                    // The field's device type decides how GetRawDataValue decodes the bytes,
                    // starting at offset 0.
                    var typeCode = Type.GetTypeCode(info.DataTypeRealDevice.Type);
                    if (typeCode != TypeCode.Empty) dataValue = bytes.GetRawDataValue(0, typeCode);
                    result.Add(ConvertDataValueToStrValue(dataValue, true));

                }
            }
            return result;
        }

        #endregion Methods
    }
}
