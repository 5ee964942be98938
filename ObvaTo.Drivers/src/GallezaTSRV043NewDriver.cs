/*
 * Turns an archive response from a Modbus RTU device into a list of strings, one per decodable
 * table field. GetParsedArchiveFromAsd first returns no-data strings when both response parts
 * carry the 0x80 flag with byte count 3, or when the record timestamp is zero or does not match
 * the requested time. Otherwise it prepends the row index for index keys and calls
 * GetArchiveFieldValue for each field. That method chooses a byte source, one of two response
 * parts for parse-only tasks or GetClearedData otherwise, and decodes the field at its offset
 * according to its device and storage types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class GallezaTSRV043NewDriver : GallezaModBusRTUDriver
    {
        /// <summary>
        /// Byte sizes of the two archive parts. The second part's header begins ARCH_PART_1 bytes
        /// later in the response, so its byte count sits at ARCH_PART_1 + 2, which is 222.
        /// </summary>
        public const int ARCH_PART_1 = 220;
        public const int ARCH_PART_2 = 247;

        public GallezaTSRV043NewDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected override IEnumerable<string> GetParsedArchiveFromAsd(ProcessResponseData data)
        {
            var strings = new List<string>();
            // Only fields that have both a device layout and a storage type are decoded, and the
            // order of this list sets the order of the output strings.
            List<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();
            //esli kommustator v poljse prSm, to vozrasshaem NoData
            if ((data.ResponseData[1] & 0x80) > 0 && (data.ResponseData[221] & 0x80) > 0 &&
                data.ResponseData[2] == 3 && data.ResponseData[222] == 3) return GetStringsNoData(data.EquipTask);


            //proverka dannyh vremeni:
            //esli zapros vremeni
            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Time && fields.Count > 0)
            {
                //esli buduwee vremja, to oshibka
                if (fields[0].StoreNatural.DataType.Type == typeof(DateTime) || fields[0].StoreNatural.DataType.Type == typeof(DateTime?)) //esli zapros datyvremeni
                {
                    byte[] buff_time = new byte[fields[0].DataTypeRealDevice.Size];
                    Array.Copy(GetClearedData(data), fields[0].DataTypeRealDevice.Offset, buff_time, 0, fields[0].DataTypeRealDevice.Size);
                    // Reversing the bytes lets BitConverter read them in big-endian order on a
                    // little-endian machine. For example, bytes 00 00 01 02 become 02 01 00 00,
                    // which reads as 258.
                    Array.Reverse(buff_time); //Makes byte in 'correct' order (hight first)
                    uint timestamp = BitConverter.ToUInt32(buff_time, 0);
                    // A zero timestamp means there is no record. When the archive span is not
                    // empty, a timestamp that fails conversion or differs from the requested row
                    // time also yields no data.
                    if (timestamp == 0 || data.EquipTask.TableInfo != null && data.EquipTask.TableInfo.Span != ArchiveTimeSpan.Empty &&
                        (!FillDateTimeFromTimestamp(data, timestamp, out DateTime dt) || dt != data.EquipTask.RowKey.GetTime()))
                        return GetStringsNoData(data.EquipTask); //esli vremja prishlo bole poslednego dostupnogo vremeni
                }
            }
            //esli zapros indexa
            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Index)
            {
                // The index is prepended as the first string unless the first field is itself
                // named "Index", so the column does not appear twice.
                if (fields.Count == 0 || fields.Count > 0 && fields[0].Name != "Index") strings.Add(data.EquipTask.RowKey.GetIndex().ToString());
            }

            for (int i = 0; i < fields.Count; i++)
            {

                object val = GetArchiveFieldValue(ref data, fields[i]);

                strings.Add(ConvertDataValueToStrValue(val, true));
            }
            return strings;
        }

        protected override object GetArchiveFieldValue(ref ProcessResponseData data, TableFieldInfo fieldInfo)
        {
            object val = null;
            byte[] buff;
            byte[] resultData;
            if (data.EquipTask.IsParseOnly)
            {
                // Archive number 0 copies part one from byte 3, and any other number copies part
                // two from byte 223. The length comes from that part's byte-count byte. Buffers
                // are allocated at full part size, so a shorter count leaves trailing zeros.
                if (fieldInfo.DataTypeRealDevice.ArchiveNumber == 0)
                {
                    resultData = new byte[ARCH_PART_1];
                    Array.Copy(data.ResponseData, 3, resultData, 0, data.ResponseData[2]);
                }
                else
                {
                    resultData = new byte[ARCH_PART_2];
                    Array.Copy(data.ResponseData, 3 + ARCH_PART_1, resultData, 0, data.ResponseData[ARCH_PART_1 + 2]);
                }
            }
            else resultData = GetClearedData(data);

            if (fieldInfo.DataTypeRealDevice.Type == typeof(double))
            {
                //ot izveschennogo grafa vo vzljote prishla novaja versija firmi, v kotoroj tip dvojnogo slova zameschen na floating (kakogo 4yerta? ne ponyatno)
                //no takaya podmana nam oblegchija zadachu, znachit vsegda 4 bayta bydut short float
                val = GetFormattedLongFloat(resultData, fieldInfo.DataTypeRealDevice.Offset, true, 4);
            }
            else if (fieldInfo.DataTypeRealDevice.Type == typeof(byte[]) || fieldInfo.StoreNatural.DataType.Type == typeof(byte[]))
            {
                var real_size = fieldInfo.DataTypeRealDevice.Size;
                var buff_bytes = new byte[real_size];  // hз исходного массива выделяю только часть, описанную в схеме, по смещению.
                Array.Copy(resultData, fieldInfo.DataTypeRealDevice.Offset, buff_bytes, 0, real_size);
                // val is still null here, so strHex holds only the hex text of the field's bytes.
                string strHex = val?.ToString();
                var buff_bytes_ie = (IEnumerable<byte>)buff_bytes;
                strHex += HexString.FromBytes(ref buff_bytes_ie);
                val = strHex;
            }
            else
            {
                buff = new byte[fieldInfo.DataTypeRealDevice.Size];
                Array.Copy(resultData, fieldInfo.DataTypeRealDevice.Offset, buff, 0, fieldInfo.DataTypeRealDevice.Size);
                Array.Reverse(buff); //Makes byte in 'correct' order (hight first)
                if (fieldInfo.StoreNatural.DataType.Type == typeof(DateTime) ||
                    fieldInfo.StoreNatural.DataType.Type == typeof(DateTime?))
                {
                    // Date fields are read as the four reversed bytes taken as an unsigned Unix
                    // timestamp.
                    val = EquipTypeHelper.UnixTimeStampToDateTime(BitConverter.ToUInt32(buff, 0));
                }
                else
                {
                    var rt1 = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                    var ritmpsize = VspCommonHelper.GetDataSizeByTypeCode(rt1);
                    // The buffer is passed to GetNormalSizeBuffer with the size matching the
                    // device type code before GetRawDataValue decodes it from index 0.
                    buff = GetNormalSizeBuffer(buff, ritmpsize);
                    val = VspCommonHelper.GetRawDataValue(buff, 0, rt1);
                }
            }
            return val;
        }
    }
}
