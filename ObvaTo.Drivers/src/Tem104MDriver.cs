/*
 * Builds request frames and parses replies for a meter, handling clock, network address, current
 * parameter, glued two-part value and journal formats itself and passing every other format to the
 * TemTesmart base driver. A request is 0x55, the bus address and its complement, then a body
 * chosen by ReqParam.Format, then a trailing zero byte. A reply is first checked against the
 * request, and its payload, mostly from byte 6, is turned into strings stored in data.Value.
 * EquipTask.Tag carries state between calls: either the archive date finder or the first part of a
 * glued value until the second reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер для ТЭМ-104М
    /// </summary>
    public class Tem104MDriver : TemTesmartDriver
    {
        /// <summary>
        /// These format codes are matched against ReqParam.Format both when building requests and
        /// when parsing replies; the other formats use literal codes inline.
        /// </summary>
        public const int FORMAT_MACADDRESS = 300;
        public const int FORMAT_IPADDRESS = 301;
        public const int FORMAT_CURRENTPARAMETERS = 500;

        public Tem104MDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        protected override void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            // The finder is kept in EquipTask.Tag, the same slot that the glued-value requests
            // test for null.
            equipTask.Tag = new Tem104m_ADAF(equipTask, recordSize);
        }

        protected override int SizeOfArchiveRecord
        {
            // Archive record size in bytes, four times MaxBytesInRequest (4 × 88 = 352).
            get { return 352; }
        }

        protected override byte MaxBytesInRequest
        {
            get { return 88; }
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            var temp = new List<byte>();
            temp.Add(0x55);
            temp.Add((byte)Equip.EquipDef.BusAddress);
            // For bus address 5 the header is 0x55, 0x05, 0xFA.
            temp.Add((byte)(0xFF - Equip.EquipDef.BusAddress));

            // Format 100 sends a fixed body with no parameters; OnProcessResponse reads its reply
            // as a date and time.
            if (data.EquipTask.ReqParam.Format == 100)
            {
                temp.Add(0x0F);
                temp.Add(0x02);
                temp.Add(0x02);
                temp.Add(0x00);
                temp.Add(0x06);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_IPADDRESS || data.EquipTask.ReqParam.Format == FORMAT_MACADDRESS)
            {
                temp.Add(0x0F);
                temp.Add(0x01);
                temp.Add(0x03);
                // ReadCode is sent high byte first, so 0x1234 becomes 0x12, 0x34; only the low 8
                // bits of RawDataSize are sent as the byte count.
                temp.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                temp.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                temp.Add((byte)data.EquipTask.ReqParam.RawDataSize);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_CURRENTPARAMETERS)
            {
                temp.Add(0x0C);
                temp.Add(0x01);
                temp.Add(0x03);
                temp.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                temp.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                int dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                // The size must fit in one byte: 4 passes, while 0 or 256 (256 >> 8 = 1) marks a
                // request syntax error and no frame is built.
                if (dataSize == 0 || (dataSize >> 8) > 0)
                {
                    data.Error = ErrorEnum.equErrRequestSyntax;
                    return;
                }
                temp.Add((byte)dataSize);
            }
            else if (data.EquipTask.ReqParam.Format == 102 || data.EquipTask.ReqParam.Format == 103 ||
                     data.EquipTask.ReqParam.Format == 104)
            {
                temp.Add(0x0F);
                temp.Add(0x01);
                temp.Add(0x03);
                // Tag stays null until GetGluedLongFloat stores the first part, so one task yields
                // two requests: the first at ReadCode, the second at the address held in
                // RawDataSize.
                if (data.EquipTask.Tag == null) //первый запрос
                {
                    temp.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    temp.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                }
                else //второй запрос признака состояния дискретного параметра
                {
                    temp.Add((byte)(data.EquipTask.ReqParam.RawDataSize >> 8));
                    temp.Add((byte)(data.EquipTask.ReqParam.RawDataSize & 0xFF));
                }
                temp.Add((byte)VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType));
            }
            else if (data.EquipTask.ReqParam.Format == 222)
            {
                // A structure request sends three zero bytes; ParseJournalString answers it with
                // field names rather than decoding the reply.
                if (IsGetArchiveStructure(data))
                {
                    temp.Add(0x00);
                    temp.Add(0x00);
                    temp.Add(0x00);
                }
                else
                {
                    // Row address is the base address in RawDataSize plus row index times row
                    // length, e.g. 0x1000 + 3 × 64 = 0x10C0.
                    long address = data.EquipTask.ReqParam.RawDataSize + data.EquipTask.RowKey.GetIndex() * data.EquipTask.TableInfo.RowLength;
                    FillRequestReadJournal(data, temp, address);
                }
            }
            else
            {
                // The base driver builds the whole frame for any other format, so the header
                // collected in temp is discarded.
                base.OnProcessRequestReadInternal(data);
                return;
            }

            // Rejects a frame that holds only the three header bytes.
            if (temp.Count <= 3)
            {
                data.Error = ErrorEnum.equErrRequestSyntax;
                return;
            }

            // An error already set on data is kept and no RequestData is produced; Unknown counts
            // as not yet set.
            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            temp.Add(0x00);
            data.RequestData = new byte[temp.Count];
            temp.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected void FillRequestReadJournal(ProcessRequestData data, List<byte> request, long address)
        {
            request.Add(0x0F);
            request.Add(0x03);
            request.Add(0x05);
            request.Add(0x10);
            // The address is sent as four bytes, high byte first, so 0x10C0 becomes 00 00 10 C0;
            // bits above 32 are dropped.
            request.Add((byte)(address >> 24));
            request.Add((byte)(address >> 16));
            request.Add((byte)(address >> 8));
            request.Add((byte)(address & 0xFF));
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string frames = string.Empty;

            // Byte 4 of the reply must echo byte 4 of the request; otherwise the reply is rejected
            // and nothing else is read.
            if (data.EquipTask.RequestData[4] != data.EquipTask.ResponseData[4])
            {
                data.Error = ErrorEnum.equErrUnknownCmdId;
                return;
            }

            if (data.EquipTask.ReqParam.Format == 100)
            {
                try
                {
                    // Reply bytes 6 to 11 are second, minute, hour, day, month and year since
                    // 2000; an impossible date such as month 13 makes the constructor throw, which
                    // is reported as a response syntax error.
                    var time1970 = new DateTime(data.ResponseData[11] + 2000, data.ResponseData[10], data.ResponseData[9], data.ResponseData[8], data.ResponseData[7], data.ResponseData[6]);
                    frames = DriverHelper.SetFrames(ConvertDataValueToStrValue(time1970, true));
                }
                catch
                {
                    data.Error = ErrorEnum.equErrResponseSyntax;
                    return;
                }
            }
            else if (data.EquipTask.ReqParam.Format == 101)
            {
                var dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
                // The first bytes from offset 6 are read as a UInt32 in machine byte order and
                // converted with UnixTimeStampToDateTime.
                var time2000 = BitConverter.ToUInt32(data.ResponseData.Skip(6).Take(dataSize).ToArray(), 0);
                try
                {
                    var time1970 = EquipTypeHelper.UnixTimeStampToDateTime(time2000);
                    frames = DriverHelper.SetFrames(ConvertDataValueToStrValue(time1970, true));
                }
                catch
                {
                    data.Error = ErrorEnum.equErrResponseSyntax;
                    return;
                }
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_MACADDRESS)
            {
                // Byte 5 gives the payload length and the payload starts at byte 6; each byte is
                // hex-formatted on its own and the results are joined with "-".
                int len = data.ResponseData[5];
                var buffer = new byte[len];
                Array.Copy(data.ResponseData, 6, buffer, 0, len);
                frames = DriverHelper.SetFrames(string.Join("-", buffer.Select(bt =>
                {
                    IEnumerable<byte> bytes = new[] { bt };
                    return HexString.FromBytes(ref bytes);
                })));
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_IPADDRESS)
            {
                int len = data.ResponseData[5];
                var buffer = new byte[len];
                Array.Copy(data.ResponseData, 6, buffer, 0, len);
                frames = DriverHelper.SetFrames(string.Join(".", buffer));
            }
            else if (data.EquipTask.ReqParam.Format == 222)
            {
                frames = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
            }
            else
            {
                base.OnProcessResponse(data);
                return;
            }

            if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
                return;

            // The value is stored against the task's row key only after the chosen branch has
            // finished without an error.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = frames;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Reads a value split over two replies: the first reply's bytes are kept in Tag and the
        /// request is reissued through OnProcessRequest, which builds the second request from
        /// RawDataSize; the second reply's bytes are then joined with the first as an Int32 part
        /// and a Single part by GetFormattedLongFloat.
        /// </summary>
        protected override object GetGluedLongFloat(ProcessResponseData data)
        {
            int dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType); //структура склеенных данных. кол-во байт в каждой части
            if (data.EquipTask.Tag == null) //первый запрос
            {
                data.EquipTask.Tag = data.ResponseData.Skip(6).Take(dataSize).ToArray();
                OnProcessRequest(data); //повторим запрос для получения старщей части
                return string.Empty;
            }
            if (data.EquipTask.Tag is byte[]) //ответ на первый или второй запрос
            {
                byte[] part1 = (byte[])data.EquipTask.Tag;
                byte[] part2 = data.ResponseData.Skip(6).Take(dataSize).ToArray();
                return GetFormattedLongFloat(part1, part2, TypeCode.Int32, TypeCode.Single);
            }

            // A Tag holding anything other than a byte array, such as the archive date finder, is
            // treated as a response syntax error.
            data.Error = ErrorEnum.equErrResponseSyntax;
            return string.Empty;
        }

        protected override object GetRawDataValue(byte[] buffer, int startIndex, TypeCode typeCode)
        {
            // Decodes from index 0 of buffer; ParseGluedArchive passes a slice already cut at the
            // field offset.
            return VspCommonHelper.GetRawDataValue(buffer, 0, typeCode);
        }

        protected override string GetHEXStringParam(ProcessResponseData data)
        {
            // Byte 5 gives the payload length; the bytes are reversed before hex formatting, so
            // reply bytes 01 02 are formatted in the order 02, 01.
            return GetHexFromBuffer(data.ResponseData.Skip(6).Take(data.ResponseData[5]).Reverse().ToArray());
        }

        protected override IEnumerable<string> ParseGluedArchive(ProcessResponseData data)
        {
            var retval = new List<string>();

            // The first table field is skipped, and so is any field without DataTypeRealDevice or
            // StoreNatural, so the result holds one string per remaining field, in table order.
            foreach (var fieldInfo in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Skip(1))
            {
                if (fieldInfo.DataTypeRealDevice == null || fieldInfo.StoreNatural == null)
                    continue;

                object value = null;

                if (fieldInfo.DataTypeRealDevice.Type == typeof(double)) //special case
                {
                    if (fieldInfo.DataTypeRealDevice.Bag == null)
                        continue;
                    // A double field is stored in TempData as two 4-byte parts: the Int32 part at
                    // the offset held in Bag and the Single part at Offset; a null Bag drops the
                    // field.
                    var buffer1 = data.EquipTask.TempData.Skip((int)fieldInfo.DataTypeRealDevice.Bag).Take(4);
                    var buffer2 = data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(4);
                    value = GetFormattedLongFloat(buffer1, buffer2, TypeCode.Int32, TypeCode.Single);
                }
                else
                    value = GetRawDataValue(data.EquipTask.TempData.Skip(fieldInfo.DataTypeRealDevice.Offset).Take(fieldInfo.DataTypeRealDevice.Size).ToArray(), 0, Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type));
                retval.Add(ConvertDataValueToStrValue(value, true));
            }

            return retval;
        }

        protected override bool IsNoMonthlyArchive(ProcessResponseData data)
        {
            // Always reports that a monthly archive exists.
            return false;
        }

        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            List<string> retval = new List<string>();

            if (IsGetArchiveStructure(data))
                return GetFieldNameStrings(data, true);

            // Unlike ParseGluedArchive, the first field is not skipped; each field's bytes are
            // taken from the reply at 6 + Offset.
            foreach (var fieldInfo in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null))
            {
                //читаем только у которых определен тип в устройстве. 
                byte[] buffer = data.ResponseData.Skip(6 + fieldInfo.DataTypeRealDevice.Offset).Take(fieldInfo.DataTypeRealDevice.Size).ToArray();
                if (fieldInfo.StorePresent.DataType.Type == typeof(DateTime)) //специальный случай для времени
                {
                    // A DateTime field reads its first 4 bytes as a UInt32; if the conversion
                    // fails, a syntax error is set and the strings gathered so far are returned.
                    uint time2000 = BitConverter.ToUInt32(buffer, 0);
                    try
                    {
                        var time1970 = EquipTypeHelper.UnixTimeStampToDateTime(time2000);
                        retval.Add(ConvertDataValueToStrValue(time1970, true));
                    }
                    catch
                    {
                        data.Error = ErrorEnum.equErrResponseSyntax;
                        return retval;
                    }
                }
                else
                {
                    // Other fields are shown as hex with their byte order reversed, the same way
                    // GetHEXStringParam formats them.
                    var temp = buffer.Reverse();
                    retval.Add(GetHexFromBuffer(temp.ToArray()));
                }
            }

            data.Error = ErrorEnum.Ok;
            return retval;
        }
    }
}
