/*
 * Builds request frames for a bus device and turns its replies into text cells, each a tab, the
 * text and a form feed. A task runs in stages. Stage 0 sends a fixed 0x46 frame led by
 * StartSequence. OnProcessResponse then raises Stage and answers configuration reads from that
 * reply, returns a column-name header for archive codes 0x42/0x43, or rebuilds the request for
 * other codes. Later stages send a frame carrying the task's ReadCode and parse archive rows or
 * single values. OnCompleteRequestData patches the address and checksum at offsets that match the
 * frames OnProcessRequest builds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Vkt4Driver : Driver
    {
        /// <summary>
        /// Sixteen 0xFF bytes that lead only the stage-0 frame; OnCompleteRequestData uses its
        /// length to find where that frame's body starts.
        /// </summary>
        public static byte[] StartSequence;

        static Vkt4Driver()
        {
            StartSequence = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        }

        public Vkt4Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Vkt4)
        {
        }

        /// <summary>
        /// Writes the bus address just after the body's first byte and sums from there up to the
        /// last two bytes. The checksum is placed so it ends one byte before the end, keeping the
        /// closing 0x16. The stage-0 frame is 27 bytes, so the sum starts at 17 with length 27 - 16
        /// - 3 = 8, covering bytes 17 to 24.
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            var addressBytes = Protocol.GetAddress(Equip.EquipDef.BusAddress);
            if (data.EquipTask.Stage == 0)
            {
                Array.Copy(addressBytes, 0, data.RequestData, StartSequence.Length + 1, addressBytes.Length);
                var chksum = Protocol.GetSum(ref data.RequestData, StartSequence.Length + 1, data.RequestData.Length - StartSequence.Length - 3);
                Array.Copy(chksum, 0, data.RequestData, data.RequestData.Length - chksum.Length - 1, chksum.Length);
            }
            else
            {
                Array.Copy(addressBytes, 0, data.RequestData, 1, addressBytes.Length);
                // For an 11-byte 0x42 frame the sum covers bytes 1 to 8, with length 11 - 3 = 8.
                var chksum = Protocol.GetSum(ref data.RequestData, 1, data.RequestData.Length - 3);
                Array.Copy(chksum, 0, data.RequestData, data.RequestData.Length - chksum.Length - 1, chksum.Length);
            }
        }
        protected override void OnProcessRequest(ProcessRequestData data)
        {
            EquipTask cr = data.EquipTask;
            // A write with no value is rejected before any frame is built, so RequestData keeps
            // its old content.
            if (cr.RequestType == RequestTypeEnum.Write && cr.ValueWrite == null)
            {
                data.Error = ErrorEnum.InvalidParameter;
                return;
            }
            List<byte> request = new List<byte>();
            // The stage-0 frame ignores the task's ReadCode and always asks with 0x46. Its zero
            // bytes leave room for the address and checksum written later.
            if (data.EquipTask.Stage == 0)
            {
                request.AddRange(StartSequence);
                request.Add(0x10);
                request.Add(0x00);
                request.Add(0x46);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x00);
                request.Add(0x16);
            }
            else
            {
                request.Add(0x10);
                request.Add(0x00);
                // The 0x00 before this byte is where OnCompleteRequestData puts the address.
                request.Add((byte)data.EquipTask.ReqParam.ReadCode);
                if (data.EquipTask.ReqParam.ReadCode == 0x42 || data.EquipTask.ReqParam.ReadCode == 0x43)
                {
                    // The row key's time picks the record: year as high then low byte, then month,
                    // day and hour, then 0x01.
                    var date = data.EquipTask.RowKey.GetTime();
                    request.Add((byte)(date.Year >> 8));
                    request.Add((byte)(date.Year & 0xFF));
                    request.Add((byte)date.Month);
                    request.Add((byte)date.Day);
                    request.Add((byte)date.Hour);
                    request.Add(0x01);
                }
                else if (data.EquipTask.ReqParam.ReadCode == 0x44 || data.EquipTask.ReqParam.ReadCode == 0x45)
                {
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x00);
                }
                // Checksum slot, then the closing 0x16.
                request.Add(0x00);
                request.Add(0x16);
            }
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        #region Вспомогательные методы
        /// <summary>
        /// Picks a model name by the tens digit of the BCD byte: 0x23 decodes to 23, and 23 / 10 =
        /// 2 selects the second case. An unmatched digit returns the empty string.
        /// </summary>
        internal static string GetNameDevice(byte ver)
        {
            string result = "";
            switch (BitwiseHelper.BcdToDec(ver) / 10)
                {
                    case 1:
                        result = "ВКТ-4";
                        break;
                    case 2:
                        result = "ВКТ4М-1.2";
                        break;
                    case 3:
                        result = "ВКТ4М-2.2";
                        break;
                    case 4:
                        result = "ВКТ4М-3.2";
                        break;
                }
            return result;
        }
        #endregion
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string result = "";
            // Byte 2 of the reply is checked first: 0xC4 fails the task, and 0xC2/0xC3 yield a row
            // with the requested time and a no-data cell.
            if (data.ResponseData[2] == 0xC4)
            {
                data.Error = ErrorEnum.InvalidObjectType;
                return;
            }
            if (data.ResponseData[2] == 0xC2 || data.ResponseData[2] == 0xC3)
            {
                result = GetEmptyArchiveString(data.EquipTask.RowKey.GetTime());
            }
            else
            {
                if (data.EquipTask.Stage == 0)
                {
                    // Stage is raised before branching, so every path below leaves the task at the
                    // next stage.
                    data.EquipTask.Stage++;
                    if (data.EquipTask.ReqParam.ReadCode == 0x46)
                    {
                        // Byte 5 is BCD; 0x23 gives the model name for tens digit 2 and " Ver
                        // 2.3".
                        if (data.EquipTask.ReqParam.Format == 0x1CD) // Конфигурация
                        {
                            result = result + '\t' + GetNameDevice(data.ResponseData[5]) + " Ver " + (BitwiseHelper.BcdToDec(data.ResponseData[5]) / 10) + '.' + (BitwiseHelper.BcdToDec(data.ResponseData[5]) % 10) + '\f';
                        }
                        else if (data.EquipTask.ReqParam.Format == 0x1CE)     // Канал регистрации
                        {
                            result = result + '\t' + data.ResponseData[6] + '\f';
                        }
                        else if (data.EquipTask.ReqParam.Format == 0x1CF)      // Скорость обмена
                        {
                            // Each nibble is appended as a decimal number, high nibble first, from
                            // byte 9 down to byte 7. Bytes 0x00, 0x96, 0x00 give "009600".
                            result = result + '\t' + (data.ResponseData[9] >> 4) + (data.ResponseData[9] & 0xF) + (data.ResponseData[8] >> 4) + (data.ResponseData[8] & 0xF) + (data.ResponseData[7] >> 4) + (data.ResponseData[7] & 0xF) + '\f';
                        }
                        else if (data.EquipTask.ReqParam.Format == 0x1D0)      // Загрузка при регистрации
                        {
                            result = result + '\t' + data.ResponseData[10] + '\f';
                        }
                        else     // Избранные отсчеты
                        {
                            // Selected readings map formats 0x1D1 and up to bytes 11 and up: byte
                            // = 11 + (Format - 0x1D1).
                            result = result + '\t' + data.ResponseData[11 + (data.EquipTask.ReqParam.Format - 0x1D1)] + '\f';
                        }

                        // These returns leave TableKey unset, unlike the path at the end.
                        data.Value = result;
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    if (data.EquipTask.ReqParam.ReadCode == 0x42 || data.EquipTask.ReqParam.ReadCode == 0x43)
                    {
                        // Stage is now 1, so the archive frame is built next while this reply
                        // yields only the header.
                        result = GetFieldNameString(data);
                        data.Value = result;
                        data.Error = ErrorEnum.Ok;
                        return;
                    }
                    else
                    {
                        // Builds the stage-1 frame into this same object's RequestData;
                        // OnProcessRequest sets Error, and Value stays unset.
                        OnProcessRequest(data);
                        return;
                    }
                }
                else
                {
                    if (data.EquipTask.ReqParam.ReadCode == 0x42 || data.EquipTask.ReqParam.ReadCode == 0x43)
                    {
                        // The date takes five bytes from AlgorithmCode + 5, so with AlgorithmCode
                        // 0 it ends at byte 9, just before ParseArchive's first value at byte 10.
                        result += ParseDateTime(data);
                        result += ParseArchive(data);
                    }
                    else if (data.EquipTask.ReqParam.ReadCode == 0x44 || data.EquipTask.ReqParam.ReadCode == 0x45)
                    {
                        // AlgorithmCode + 5 is the value's offset, so AlgorithmCode 3 reads from
                        // byte 8. An unmatched Format leaves the result empty.
                        switch (data.EquipTask.ReqParam.Format)
                        {
                            case 1:
                                // The 16-bit value is read at the offset and passed through
                                // BitwiseHelper.Reverse before printing.
                                result += "\t" + BitwiseHelper.Reverse(BitConverter.ToInt16(data.ResponseData, data.EquipTask.ReqParam.AlgorithmCode + 5)) + "\f";
                                break;
                            case 2:
                                result += '\t' + GetSingle(data.ResponseData, data.EquipTask.ReqParam.AlgorithmCode + 5).ToString(System.Globalization.CultureInfo.InvariantCulture) + '\f';
                                break;
                            case 3:
                                result += ParseDateTime(data);
                                break;
                            case 4:
                                int i = BitwiseHelper.Reverse(BitConverter.ToInt16(data.ResponseData, data.EquipTask.ReqParam.AlgorithmCode + 5));
                                // Format 4 is a fixed-point value in hundredths. For example, 1234
                                // gives 12.34, formatted with the invariant culture.
                                Double d = i / 100.0;
                                result += '\t' + d.ToString(System.Globalization.CultureInfo.InvariantCulture) + '\f';
                                break;
                        }
                    }
                }
            }
            // Only this path tags the value with the task's row key.
            data.TableKey = data.EquipTask.RowKey;
            data.Value = result;
            data.Error = ErrorEnum.Ok;
        }
        /// <summary>
        /// Reads the year as two bytes, then month, day and hour, and prints the time with minutes
        /// and seconds set to zero.
        /// </summary>
        private string ParseDateTime(ProcessResponseData data)
        {
            int i = data.EquipTask.ReqParam.AlgorithmCode + 5;
            int year = BitwiseHelper.Reverse(BitConverter.ToInt16(data.ResponseData, i));
            int month = data.ResponseData[i + 2];
            int day = data.ResponseData[i + 3];
            int hour = data.ResponseData[i + 4];
            // The DateTime constructor throws ArgumentOutOfRangeException on impossible values,
            // such as a month byte of 0.
            DateTime dateArchive = new DateTime(year, month, day, hour, 0, 0);
            string result = '\t' + dateArchive.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu) + '\f';
            return result;
        }

        private string ParseArchive(ProcessResponseData data)
        {
            // A 12-byte reply holds no record and gives a single no-data cell.
            if (data.ResponseData.Length == 12)
                return "\tНет данных\f";
            string result = "";
            int startIndex = 0;
            int start = 10;
            ReadOnlyCollection<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields;
            // Only fields with both DataTypeRealDevice and StoreNatural set take a cell and
            // consume bytes, in table order.
            for (int i = startIndex; i < EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Count; i++)
            {
                if (fields[i].DataTypeRealDevice != null && fields[i].StoreNatural != null)
                {
                    result += '\t';

                    if (fields[i].DataTypeRealDevice.Type == typeof(byte) || fields[i].DataTypeRealDevice.Type == typeof(short))
                    {
                        Int32 val;
                        switch (fields[i].DataTypeRealDevice.Size)
                        {
                            case 1:
                                val = data.ResponseData[start];
                                break;
                            case 2:
                                val = BitwiseHelper.Reverse(BitConverter.ToInt16(data.ResponseData, start));
                                break;
                            default:
                                // Any size other than 1 or 2 reads four bytes as Int32.
                                val = BitwiseHelper.Reverse(BitConverter.ToInt32(data.ResponseData, start));
                                break;
                        }
                        result += val.ToString();
                    }
                    else if (fields[i].DataTypeRealDevice.Type == typeof(float))
                        result += GetSingle(data.ResponseData, start).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // The offset grows by Size even when the type is neither integer nor float,
                    // which leaves that cell empty but keeps later fields aligned.
                    start += fields[i].DataTypeRealDevice.Size;
                    result += '\f';
                }
            }
            return result;
        }

        /// <summary>
        /// Copies four bytes and rebuilds the first two. Byte 0 takes its bits 7 to 1 shifted down,
        /// plus bit 7 of byte 1. Byte 1 keeps its bits 6 to 0 and gains byte 0's bit 0 as bit 7.
        /// For example, 0x81 0x00 becomes 0x40 0x80 before the BitwiseHelper.Reverse call and the
        /// conversion.
        /// </summary>
        private static Single GetSingle(byte[] buf, int position)
        {
            byte[] data = new byte[] { buf[position], buf[position + 1], buf[position + 2], buf[position + 3] };

            int c1 = (data[0] >> 1) | (data[1] & 0x80);
            int c2 = (data[1] & 0x7F) | ((data[0] & 0x01) << 7);
            data[0] = (byte)c1;
            data[1] = (byte)c2;
            return BitConverter.ToSingle(BitwiseHelper.Reverse(data), 0);
        }

        private string GetFieldNameString(ProcessResponseData data)
        {
            string result = "";
            // Names fields in table order: the same ones ParseArchive reads, plus any whose
            // StoreNatural type is DateTime, which provides a header cell for the date column.
            foreach (TableFieldInfo field in EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => (info.StoreNatural != null && info.DataTypeRealDevice != null) || (info.StoreNatural != null && info.StoreNatural.DataType.Type == typeof(DateTime))))
            {
                result += '\t';
                result += field.Name;
                result += '\f';
            }
            return result;
        }

        private string GetEmptyArchiveString(DateTime dateTime)
        {
            // Returns a time cell followed by a no-data cell, matching the two-column shape of an
            // empty archive row.
            return string.Format("\t{0}\f\tНет данных\f", dateTime.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
        }
    }
}
