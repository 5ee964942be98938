using System;
using System.Linq;
using System.IO.Ports;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Drivers.Ports;
using System.Linq.Expressions;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Общая реализация для Тэм-106.
    /// </summary>
    public class Tem106Driver : TemTesmartDriver
    {
        public Tem106Driver(ObvaTo.Data.EquipTypeInfo equipTypeInfo): base(equipTypeInfo)
        {
        }

        protected override void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            equipTask.Tag = new Tem106_ADAF(equipTask, recordSize);
        }
    }

    #region Tem05м
    /// <summary>
    /// Общая реализация для Тэм-05/05М*.
    /// </summary>
    public class Tem05МDriver : TemTesmartDriver
    {
        public Tem05МDriver(ObvaTo.Data.EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        protected override void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            equipTask.Tag = new Tem106_ADAF(equipTask, recordSize);
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> buf = new List<byte>();
            // Синхробайты.
            buf.Add(0x72);
            buf.Add(0x72);

            // Function 17 is checked before format 50, so a function 17 request with format 50
            // still gets the all-zero address.
            if (data.EquipTask.ReqParam.FunctionNumber == 17)
            {
                // В качестве адреса - 3 байта (ID блока - 16 битный регистр и если равен 0xFFFF, то индекс - 8 бит).
                buf.Add(0);
                buf.Add(0);
                buf.Add(0);
            }
            else if (data.EquipTask.ReqParam.Format == 50)
            {
                buf.Add(0);
                buf.Add(1);
                buf.Add(0);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 65)
            {
                // Отдельный метод для 65 функции.
                ProcessArchiveRequest(data, buf);
            }
            else if (data.EquipTask.ReqParam.FunctionNumber == 5)
            {
                // Префикс команды, код чтения и количество байт.
                buf.Add(0x0F);
                buf.Add(0x01);
                buf.Add(0x03);
                // Read code is sent high byte first.
                buf.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8)); // ADRHu
                buf.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xff)); // ADRLu

                int count;
                if (data.EquipTask.ReqParam.Format == 100)
                {
                    // 100 — 6 байт (время)
                    count = 6;
                }
                else if (data.EquipTask.ReqParam.Format == 102 || data.EquipTask.ReqParam.Format == 103 || data.EquipTask.ReqParam.Format == 104)
                {
                    // Размер типа + размер значения + размер типа.
                    count = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType) + data.EquipTask.ReqParam.RawDataSize + ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_HEXSTRING || data.EquipTask.ReqParam.Format == 10)
                {
                    count = data.EquipTask.ReqParam.RawDataSize;
                }
                else
                {
                    // byte sint short ushort int uint long ulong float и тд.
                    count = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                }
                // The count is sent as a single byte, so only 1..255 is allowed; a zero or a value
                // of 256 or more aborts the request.
                if (count == 0 || (count >> 8) > 0)
                {
                    // Нули при любом раскладе нельзя оставлять, потому как контроллер не ответит и будет ждать ответа.
                    data.Error = ErrorEnum.ERR_UNEXPECTED_COMM_BEHAVIOR;
                    return;
                }
                buf.Add((byte)(count));
            }

            // An error set by the archive branch is kept and no request data is produced.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
            {
                return;
            }

            // Only the two sync bytes were added when no branch matched, so the request is
            // rejected instead of being sent without a body.
            if (buf.Count <= 2)
            {
                data.Error = ErrorEnum.ERR_UNEXPECTED_COMM_BEHAVIOR;
                return;
            }
            // Reserved tail byte, later replaced by the checksum in OnCompleteRequestData.
            buf.Add(0);

            data.RequestData = new byte[buf.Count];
            buf.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // Заполнение резервных полей ШИ.
            if (Protocol.StuffRequest.Before > 0)
            {
                // The bus address overwrites the leading bytes of the request, which hold the two
                // sync bytes when the request is built by this driver.
                var addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(addr, 0, data.RequestData, 0, addr.Length);
            }

            // Пересчет CRC.
            if (Protocol.StuffRequest.After > 0)
            {
                // The checksum covers every byte before the trailing reserved bytes; for a 9-byte
                // request with After = 1 it is computed over bytes 0..7.
                var sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - Protocol.StuffRequest.After);
                // The first checksum byte is incremented by one before it is written, so the value
                // sent is the library sum plus one in its low byte.
                sum[0]++;
                // The checksum is written right-aligned at the end of the request, over the
                // reserved tail byte appended when the request was built.
                Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length, sum.Length);
            }
        }

        protected override void OnSetComPortCondition(TsSerialProperties portProperties)
        {
            // Установка сигнала RTS в высокий уровень (для работы по RS-485-2w).
            portProperties.RtsEnable = true;

            // Переопределение параметров порта для Тэм-05М*.
            if ((int)EquipTypeInfo.Code == 317)
            {
                portProperties.DataBits = 8;
                portProperties.StopBits = StopBits.Two;
            }
        }
    }
    #endregion

    /// <summary>
    /// Общие параметры об архиве.
    /// </summary>
    internal class TmkArchiveBagInfo
    {
        /// <summary>
        /// Кол-во записей в архиве.
        /// </summary>
        internal int recordNum { get; set; }

        /// <summary>
        /// Ответы по архивным записям (ключ - мгновение, значение - кол-во записей и сырые данные).
        /// </summary>
        internal Dictionary<ArchiveTimeStamp, Tuple<int, byte[]>> Responses { get; private set; }

        internal TmkArchiveBagInfo()
        {
            // Starts empty; each key holds at most one entry, and a record count paired with its
            // raw answer bytes.
            Responses = new Dictionary<ArchiveTimeStamp, Tuple<int, byte[]>>();
        }
    }
}
