namespace ObvaTo.Drivers
{
    #region Usings
    using Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    #endregion
    /// <summary>
    ///     Драйвер для АвиаТех ModBusRTU.
    /// </summary>
    public class AviaTech_ModBusRTUDriver : GallezaModBusRTUDriver
    {
        #region constants

        public const int FORMAT_SOFTWARE_VERSION = 300;

        #endregion

        #region constructors and destructors

        /// <summary>
        ///     Конструктор драйвера.
        /// </summary>
        public AviaTech_ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }


        #endregion

        #region methods

        /// <summary>
        ///     Чтение количество записей, запись глубины.
        /// </summary>
        /// <param name="data"></param>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> request = new List<byte>();
            // This leading byte sits where Modbus RTU puts the device address.
            request.Add(0);

            // For 1001 at stage 0 the request is only this one function byte between the leading
            // and trailing bytes.
            if ((data.EquipTask.ReqParam.ParamNumber == 1001) && (data.EquipTask.Stage == 0))
                request.Add(0x7);
            if ((data.EquipTask.ReqParam.ParamNumber == 1002) && (data.EquipTask.Stage == 0))
            {
                request.Add(0x10); // функция ModBusRTU
                request.Add(0); // код регистра HIGH
                request.Add(8); // код регистра LOW
                request.Add(0); // регистры ко-во HIGH
                request.Add(1); // регистры ко-во LOW
                request.Add(0x2); // Количество байт
                request.Add(0xFF);
                request.Add(0);
            }
            else
            if (((data.EquipTask.ReqParam.ParamNumber == 1001) && (data.EquipTask.Stage == 1))
                || ((data.EquipTask.ReqParam.ParamNumber == 1002) && (data.EquipTask.Stage == 1))
                || ((data.EquipTask.Stage == 0) && (data.EquipTask.ReqParam.ParamNumber == 1000) &&
                    ((data.EquipTask.ReqParam.FunctionNumber == 3) || (data.EquipTask.ReqParam.FunctionNumber == 4))))
            {
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                int rawDataSizeLocal;
                if (data.EquipTask.ReqParam.RawDataSize > 0)
                    rawDataSizeLocal = data.EquipTask.ReqParam.RawDataSize;
                else
                    rawDataSizeLocal = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.RawDataType);
                // When neither RawDataSize nor the type gives a size, this returns before
                // RequestData is assigned.
                if (rawDataSizeLocal == 0)
                {
                    data.Error = ErrorEnum.CANNOT_DETERMINE_RAW_DATA_SIZE;
                    return;
                }
                // Bytes are rounded up to whole 16-bit registers, so 4 bytes give 2 registers and
                // 3 bytes also give 2.
                rawDataSizeLocal = rawDataSizeLocal % 2 == 0 ? rawDataSizeLocal >> 1 : (rawDataSizeLocal + 1) >> 1;
                request.Add((byte)(rawDataSizeLocal >> 8));
                request.Add((byte)(rawDataSizeLocal & 0xFF));
            }

            // These two trailing bytes occupy the Modbus RTU CRC position and are left zero here.
            request.Add(0);
            request.Add(0);


            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        ///     Здесь формируется запрос на запись параметров оборудования.
        /// </summary>
        /// <param name="data">
        ///     Класс для передачи параметром, в котором есть все возможные нужные поля для произведения запроса.
        ///     <para>[RequestData] - возвращаемый вариант запроса на запись.</para>
        /// </param>
        protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
        {
            data.Error = (ErrorEnum)FORMAT_MAC_ADDRESS;
        }

        /// <summary>
        ///     Обработка полученного ответа от устройства.
        /// </summary>
        /// <param name="data">Класс, в который передаём всю информацию, а так же в котром будем возвращать всю информацию.</param>
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string s = string.Empty;
            // A set high bit in the function code marks a Modbus exception reply, and byte 2 holds
            // the exception code, which is added to MBE_READ_FIRST to pick the error.
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                return;
            }

            if (((data.EquipTask.ReqParam.ParamNumber == 1001) && (data.EquipTask.Stage == 0))
                || ((data.EquipTask.ReqParam.ParamNumber == 1002) && (data.EquipTask.Stage == 0)))
            {
                // This is step one of two: the stage moves to 1 and the request is rebuilt on the
                // same data, so the next exchange sends the read built in the stage-1 branch.
                data.EquipTask.Stage++;
                OnProcessRequest(data);
            }
            else
            {
                // The stage goes back to 0 before parsing, so the next exchange starts at step one
                // even when parsing fails below.
                data.EquipTask.Stage = 0;
                s = DriverHelper.SetFrames(GetParsedParam(data));
                // Both NONE and NO count as success here; any other error set during parsing is
                // kept.
                if ((data.Error != ErrorEnum.Ok) && (data.Error != ErrorEnum.Ok))
                    return;
                data.TableKey = data.EquipTask.RowKey;
                data.Value = s;
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        ///     Метод для парсинга полученных данных с устройства.
        /// </summary>
        /// <param name="data">
        ///     Параметр класса в котором передаём полученные данные, а так же от куда берём необходиму дополнительную информацию
        ///     так
        ///     и в куда возвращаем распарсенные данные.
        /// </param>
        /// <returns>Возвращаем полученные данные с переставленными байтами.</returns>
        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            // This skips address, function and byte count and takes as many bytes as the count in
            // byte 2 says.
            byte[] toCopyField = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
            ModBusRTUProtocol.SwapByte(toCopyField, 1);
            return toCopyField;
        }

        /// <summary>
        ///     Обработка значения из переданных данных.
        /// </summary>
        /// <param name="data">
        ///     Параметр класса в котором передаём полученные данные, а так же от куда берём необходиму дополнительную информацию
        ///     так
        ///     и в куда возвращаем распарсенные данные.
        /// </param>
        /// <returns>Обработанные данные для выведения необходимого значения.</returns>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            if (data.EquipTask.RequestType == RequestTypeEnum.Write)
                return data.EquipTask.ValueWrite;

            // парсинг входного значения в десятичное число
            object val = null;
            TypeCode rawDataType = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            byte[] toCopyField = GetClearedAndSwappedData(data);
            if (data.EquipTask.ReqParam.RawDataOffset.HasValue)
                toCopyField = toCopyField.Skip(toCopyField.Length - data.EquipTask.ReqParam.RawDataOffset.Value).Take(4).ToArray();
            // Формат парсинга
            if (data.EquipTask.ReqParam.Format == FORMAT_UNIX_TIME_STAMP)
            {
                val = VspCommonHelper.GetRawDataValue(toCopyField, 0, TypeCode.UInt32);
                val = EquipTypeHelper.UnixTimeStampToDateTime(
                    (uint)val);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_MAC_ADDRESS)
                val = $"{toCopyField[3]}.{toCopyField[2]}.{toCopyField[1]}.{toCopyField[0]}";
            else if (data.EquipTask.ReqParam.Format == FORMAT_HEX_WITHOUT_INDICATOR)
            {
                // Only the first two bytes are rendered in this format.
                var toCopyBytes = toCopyField.Take(2);
                var trueHere = false;
                val = HexString.FromBytes(ref toCopyBytes, ref trueHere);
            }
            else if (rawDataType != TypeCode.String && rawDataType != TypeCode.Object)
                val = VspCommonHelper.GetRawDataValue(toCopyField, 0, rawDataType);
            if (val == null)
            {
                data.Error = ErrorEnum.FORMAT_DATA_DEFINE_EXCEPTION;
                return string.Empty;
            }

            // получение меры измерения
            MeasureUnitInfo mi = GetMeasureUnitInfo(data);
            if (mi == null)
            {
                data.Error = ErrorEnum.MEASURE_UNIT_DEFINE_EXCEPTION;
                return string.Empty;
            }

            // совмещение значения и меры измерения в строку ответа
            return
                $"{ConvertDataValueToStrValue(val, true)}\t{MeasureUnitHelper.MeasureUnitToString(mi)}";
        }

        #endregion
    }
}
