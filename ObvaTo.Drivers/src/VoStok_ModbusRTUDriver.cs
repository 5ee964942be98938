/*
 * A read-only Modbus RTU driver for the ВоСток devices: replies are stripped of their header and
 * byte-swapped, then turned into a value-and-unit string chosen by the request format, while every
 * write is refused.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBusRTU для устройств ВоСток (КТ-5)
    /// </summary>
    public class VoStok_ModbusRTUDriver : GallezaModBusRTUDriver
    {
        // Константы:
        /// <summary>
        /// Формат времени работы устройства
        /// </summary>
        public const int FORMAT_VOSTOK_WORK_TIME = 313;
        /// <summary>
        /// Создание нового драйвера ModBusRTU для устройств Восток (КТ-5)
        /// </summary>
        public VoStok_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Skips the address, function and byte-count bytes and keeps as many data bytes as the
        /// count at offset 2 gives, so a count of 4 keeps bytes 3 to 6.
        /// </summary>
        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            byte[] buffer = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
            ModBusRTUProtocol.SwapByte(buffer, 1);

            return buffer;
        }
        /// <summary>
        /// No write format is supported, so each write request ends with this error and no frame.
        /// </summary>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            //исключение (запись невозможна)
            data.Error = ErrorEnum.INT_ERR_FORMAT_MAC_ADDRESS;
        }
        protected override string GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.RT_WRITE)
            {
                return data.EquipTask.ValueWrite;
            }

            object rawValue = null;
            TypeCode rawDataTypeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;

            //Восток (КТ-5)
            //swap bytes
            byte[] swappedData = GetClearedAndSwappedData(data);

            // The serial number and device type come from configuration; every other format is
            // decoded from the swapped reply bytes.
            if (data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER)
            {
                rawValue = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
            }
            else if (data.EquipTask.ReqParam.Format == 50)
            {
                rawValue = "ВоСток";
            }
            //Архив.Длительность работы устройства(с момента включения) вычисляем минуты
            else if (data.EquipTask.ReqParam.Format == FORMAT_VOSTOK_WORK_TIME)
            {
                // The counter is divided by 240 to give minutes: a reading of 2400 gives 10.
                rawValue = BitConverter.ToUInt32(swappedData, 0) / 240d;
            }
            //остальные регистры (определяются из тега)
            else if (rawDataTypeCode != TypeCode.Empty)
            {
                rawValue = VspCommonHelper.GetRawDataValue(swappedData, 0, rawDataTypeCode);
            }

            // No value is produced when the raw data type is Empty and no format branch matched.
            if (rawValue == null)
            {
                data.Error = ErrorEnum.ERR_NULL_OFFSET_AND_BIT;
                return string.Empty;
            }

            MeasureUnitInfo mui = GetMeasureUnitInfo(data);

            //если единицы измерения прочитали с устройства проверка что ед. измерения не равны -1,
            if (mui == null)
            {
                data.Error = ErrorEnum.INT_ERR_DIVIDE_BY_ZERO;
                return string.Empty;
            }
            // The result has the form value, tab, unit.
            string returnParse = string.Format("{0}\t{1}", ConvertDataValueToStrValue(rawValue, true), mui.MeasureUnitToString());

            return returnParse;
        }
    }
}
