/*
 * Turns a GallezaTSRV044 archive reply into one string per table column, reusing the Modbus RTU
 * base driver. GetParsedArchiveFromAsd returns the no-data strings when every reply block is an
 * exception, or when a time-keyed row has a zero or mismatched timestamp. Otherwise it may prepend
 * the row index, then asks GetArchiveFieldValue for each field that has both a device and a
 * storage type. That method picks the bytes the field's Offset refers to and decodes them by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class GallezaTSRV044Driver : GallezaModBusRTUDriver
    {
        #region Константы

        /// <summary>
        /// Each value is five more than the matching block buffer in GetArchiveFieldValue (215, 75,
        /// 242). The second block is read at 221, 222 and 223, one past 220, as the first is read
        /// at 1, 2 and 3.
        /// </summary>
        public const int ARCH_PART_1 = 220;

        public const int ARCH_PART_2 = 80;

        public const int ARCH_PART_3 = 247;

        #endregion

        public GallezaTSRV044Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) :
            base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Strings come back in column order: the optional index first, then one per filtered field
        /// in table order.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchiveFromAsd(ProcessResponseData data)
        {
            List<string> columnValues = new List<string>();

            //Список полей, которые есть на устройстве
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

            //ПРОВЕРКА, что при отправке запроса на получение данных из энергонезависимой памяти, устройство вместо них нам вернуло данные по пользовательскому набору
            if ((((data.ResponseData[1] & 128) > 0) && ((data.ResponseData[221] & 128) > 0) && ((data.ResponseData[FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT] & 128) > 0))
                    && ((data.ResponseData[2] == 3) && (data.ResponseData[222] == 3) && (data.ResponseData[FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION] == 3)))
            {
                // A Modbus exception reply sets bit 0x80 of the function byte and puts its code in
                // the next byte. Only when all three blocks carry code 3 is the row empty, so one
                // failed block still goes on to parsing.
                return GetStringsNoData(data.EquipTask);
            }

            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Time)
            {
                if (fields.Count > 0)
                {
                    if ( (fields[0].StoreNatural.DataType.Type == typeof(DateTime)) || (fields[0].StoreNatural.DataType.Type == typeof(DateTime?)))
                    {
                        var indicatedTime = new byte[fields[0].DataTypeRealDevice.Size];
                        // The bytes are reversed before BitConverter reads them, so on a
                        // little-endian host the first device byte becomes the most significant. A
                        // Size below 4 makes ToUInt32 throw.
                        Array.Copy(GetClearedData(data), fields[0].DataTypeRealDevice.Offset, indicatedTime, 0, fields[0].DataTypeRealDevice.Size);
                        Array.Reverse(indicatedTime);

                        uint ut = BitConverter.ToUInt32(indicatedTime, 0);
                        // A zero timestamp always means no data. A nonzero one is compared with
                        // the row key's time only when TableInfo exists with a non-empty Span, so
                        // otherwise any nonzero time is accepted.
                        if (ut == 0 || (data.EquipTask.TableInfo != null && data.EquipTask.TableInfo.Span != ArchiveTimeSpan.Empty && (!FillDateTimeFromTimestamp(data, ut, out DateTime indicatedTime2) || indicatedTime2 != data.EquipTask.RowKey.GetTime())))
                        {
                            return GetStringsNoData(data.EquipTask);
                        }
                    }
                }
            }

            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Index)
            {
                // The index becomes the first column unless the first field is itself named Index.
                // With no fields, the index is the only value.
                if (fields.Count == 0 || (fields.Count > 0 && fields[0].Name != "Index"))
                {
                    columnValues.Add(data.EquipTask.RowKey.GetIndex().ToString());
                }
            }

            for (int i = 0; i < fields.Count; i++)
            {
                object value = GetArchiveFieldValue(ref data, fields[i]);
                columnValues.Add(ConvertDataValueToStrValue(value, true));
            }

            return columnValues;
        }

        protected override object GetArchiveFieldValue(ref ProcessResponseData data, TableFieldInfo fieldInfo)
        {
            byte[] valueBuffer;
            object value = null;
            byte[] res;

            // In parse-only mode, offsets are relative to one block's data: archive number 0 uses
            // the count at byte 2 and data from byte 3, and 1 uses byte 222 and data from 223. A
            // count larger than the buffer makes Array.Copy throw, and bytes past the count stay
            // zero.
            if (data.EquipTask.IsParseOnly)
            {
                if (fieldInfo.DataTypeRealDevice.ArchiveNumber == 0)
                {
                    res = new byte[215];
                    
                    Array.Copy(data.ResponseData, 3, res, 0, data.ResponseData[2]);
                }
                else if (fieldInfo.DataTypeRealDevice.ArchiveNumber == 1)
                {
                    res = new byte[75];

                    Array.Copy(data.ResponseData, 223, res, 0, data.ResponseData[222]);
                }
                else
                {
                    res = new byte[242];

                    Array.Copy(data.ResponseData, FORMAT_USER_SERIAL_NUMBER, res, 0, data.ResponseData[FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION]);
                }
            }
            else
            {
                // Otherwise offsets refer to the array that GetClearedData builds from the whole
                // reply.
                res = GetClearedData(data);
            }

            if (fieldInfo.DataTypeRealDevice.Type == typeof(double))
            {
                value = GetFormattedLongFloat(res, fieldInfo.DataTypeRealDevice.Offset, true, 4);
            }
            else if (fieldInfo.DataTypeRealDevice.Type == typeof(byte[]) || fieldInfo.StoreNatural.DataType.Type == typeof(byte[]))
            {
                int size = fieldInfo.DataTypeRealDevice.Size;

                byte[] token = new byte[size];
                // Unlike the other branches, these bytes are not reversed before they become hex
                // text.
                Array.Copy(res, fieldInfo.DataTypeRealDevice.Offset, token, 0, size);

                IEnumerable<byte> tokenBytes = token;
                value = (value != null ? value.ToString() : null) + HexString.FromBytes(ref tokenBytes);
            }
            else
            {
                valueBuffer = new byte[fieldInfo.DataTypeRealDevice.Size];
                Array.Copy(res, fieldInfo.DataTypeRealDevice.Offset, valueBuffer, 0, fieldInfo.DataTypeRealDevice.Size);
                Array.Reverse(valueBuffer);

                if (fieldInfo.StoreNatural.DataType.Type == typeof(DateTime) || fieldInfo.StoreNatural.DataType.Type == typeof(DateTime?))
                {
                    value = EquipTypeHelper.UnixTimeStampToDateTime(BitConverter.ToUInt32(valueBuffer, 0));
                }
                else
                {
                    TypeCode typeCode = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                    // The buffer goes through GetNormalSizeBuffer with the size that
                    // VspCommonHelper gives for the type code, and GetRawDataValue then decodes it
                    // from offset 0.
                    valueBuffer = GetNormalSizeBuffer(valueBuffer, VspCommonHelper.GetDataSizeByTypeCode(typeCode));
                    value = VspCommonHelper.GetRawDataValue(valueBuffer, 0, typeCode);
                }
            }

            return value;
        }
    }
}
