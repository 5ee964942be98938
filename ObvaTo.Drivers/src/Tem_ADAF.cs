/*
 * Computes the device-specific details that ArchiveDateAddressFinder needs to locate archive
 * records by date for several meter types. TemTesmart_ADAF holds the shared logic: capacity and
 * start-address tables, request bytes for reading the next-write pointer and a record date,
 * parsing that pointer, decoding BCD dates, detecting erased records and unwrapping responses.
 * Tem104m_ADAF, Tem116_ADAF and Tem106_ADAF derive from it and replace the tables; Tem104m_ADAF
 * also reads the pointer and the date differently. Every table and request is keyed on
 * ReqParam.ParamNumber, where 1500, 1501 and 1502 select an archive and any other value falls into
 * the default branch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObvaTo.Data; using ObvaTo;

namespace ObvaTo.Drivers
{

    /// <summary>
    /// Uses one fixed table regardless of the InstalledMemory setting, reads the write pointer
    /// without byte swapping or masking, and stores dates as Unix timestamps instead of BCD fields.
    /// </summary>
    public class Tem104m_ADAF : TemTesmart_ADAF
    {
        public Tem104m_ADAF(EquipTask equipTask, int recordSize) : base(equipTask, recordSize)
        {
        }

        protected override int maxRecordsCount
        {
            get
            {
                if (calculatedRecordsCount != 0)
                    return calculatedRecordsCount;
                switch (equipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        return 1600;
                    case 1501:
                        return 800;
                    default:
                        return 60;
                }
            }
        }

        protected override long archiveStartAddressInMemory
        {
            get
            {

                switch (equipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        return 0;
                    case 1501:
                        return 563200;
                    default:
                        return 844800;
                }
            }
        }

        protected override long ParseNextWriteRecordAddress(IEnumerable<byte> buffer)
        {
            // Reads the first four bytes in machine byte order, which is little-endian on common
            // platforms, so the full 32-bit value is kept, unlike the base class, which reverses
            // the bytes and keeps only 20 bits.
            return BitConverter.ToInt32(((buffer).ToArray()), 0);
        }

        protected override bool FillBufferRequestNextWriteRecord(List<byte> request)
        {
            request.Add(0x0F);
			request.Add(0x01);
			request.Add(0x03);
			request.Add(0x04);
            // Only the selector byte differs from the base request; any parameter other than 1500
            // to 1502 returns false after the four leading bytes have already been added to the
            // list.
            if (equipTask.ReqParam.ParamNumber == 1500)            
                request.Add(0x40);
            else if (equipTask.ReqParam.ParamNumber == 1501)
                request.Add(0x44);
            else if (equipTask.ReqParam.ParamNumber == 1502)
                request.Add(0x48);
            else
                return false;
            request.Add(0x04);
            return true;
        }
        public override bool FillDateTimeFromBuffer(out DateTime dateToBeFilled, byte[] buffer)
        {
            // The first four bytes become seconds since the Unix epoch; a value the helper cannot
            // convert lands in the catch and reports failure instead of throwing.
            uint uintDate = BitConverter.ToUInt32(buffer.ToArray() , 0);
            try
            {
                DateTime dt = EquipTypeHelper.UnixTimeStampToDateTime(uintDate);
                // The parsed time is routed through ArchiveTimeStamp with the task's Span, and its
                // Time is returned rather than the raw converted value.
                ArchiveTimeStamp newTimeStamp = new ArchiveTimeStamp(equipTask.Span, dt);
                dateToBeFilled = newTimeStamp.Time;
                return true;
                // Сообщение в журнал не пишем, чтобы много лишнего не было
            }
            catch
            {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
        }
    }

    /// <summary>
    /// Same request and parsing logic as the base class, with one fixed capacity and address table
    /// that ignores the InstalledMemory setting.
    /// </summary>
    public class Tem116_ADAF : TemTesmart_ADAF
    {
        public Tem116_ADAF(EquipTask equipTask, int recordSize) : base(equipTask, recordSize)
        {
        }

        protected override int maxRecordsCount
        {
            get
            {
                if (calculatedRecordsCount != 0)
                    return calculatedRecordsCount;
                switch (equipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        return 1440;
                    case 1501:
                        return 366;
                    default:
                        return 36;
                }
            }
        }

        protected override long archiveStartAddressInMemory
        {
            get
            {
                switch (equipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        return 0;
                    case 1501:
                        return 737280;
                    default:
                        return 924672;
                }
            }
        }
    }

    /// <summary>
    /// Default implementation for this meter family; derived classes reuse its request building,
    /// BCD date parsing and response handling unless they override them.
    /// </summary>
    public class TemTesmart_ADAF : ArchiveDateAddressFinder
    {
        public TemTesmart_ADAF(EquipTask equipTask, int recordSize) : base(equipTask, recordSize)
        {
        }

        protected override int maxRecordsCount
        {
            get
            {
                // A nonzero calculatedRecordsCount overrides the table; only while it is zero is
                // the capacity taken from the parameter number.
                if (calculatedRecordsCount != 0)
                    return calculatedRecordsCount;
                // Any InstalledMemory value other than exactly "1Mb" selects the smaller table.
                if (equipTask.Equip.EquipDef.Settings["InstalledMemory"] == "1Mb")
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 1728;
                        case 1501:
                            return 736;
                        default:
                            return 256;
                    }
                else
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 864;
                        case 1501:
                            return 368;
                        default:
                            return 122;
                    }
            }
        }
        /// <summary>
        /// Byte 0 holds the hour, byte 1 the day, byte 2 the month and byte 3 the year, each in
        /// BCD; archive 1501 ignores the hour and archive 1502 ignores both hour and day, so those
        /// records resolve to midnight and, for 1502, to the first of the month.
        /// </summary>
        public override bool FillDateTimeFromBuffer(out DateTime dateToBeFilled, byte[] buffer)
        {
            int hour, day, year, month;
            switch (equipTask.ReqParam.ParamNumber)
            {
                case 1500:
                    hour = BitwiseHelper.BcdToDec(buffer[0]);
                    day = BitwiseHelper.BcdToDec(buffer[1]);
                    break;
                case 1501:
                    hour = 0;
                    day = BitwiseHelper.BcdToDec(buffer[1]);
                    break;
                case 1502:
                    hour = 0;
                    day = 1;
                    break;
                default:
                    dateToBeFilled = DateTime.MinValue;
                    return false;
            }
            month = BitwiseHelper.BcdToDec(buffer[2]);
            year = BitwiseHelper.BcdToDec(buffer[3]);
            // Two-digit years pivot at 70: a stored 70 becomes 2070 and 71 becomes 1971.
            year += year <= 70 ? 2000 : 1900;
            try
            {
                // Impossible combinations, such as month 13 or February 30, make the DateTime
                // constructor throw; the catch turns that into a false result.
                dateToBeFilled = new DateTime(year, month, day, hour, 0, 0);
                return true;
                // Сообщение в журнал не пишем, чтобы много лишнего не было
            }
            catch
            {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }

        }

        protected override long archiveStartAddressInMemory
        {
            get
            {
                // Both layouts start archive 1500 at 0; with "1Mb" the 1501 and default archives
                // start at exactly twice the other layout's addresses (663552 against 331776,
                // 946176 against 473088).
                if (equipTask.Equip.EquipDef.Settings["InstalledMemory"] == "1Mb")
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 0;
                        case 1501:
                            return 663552;
                        default:
                            return 946176;
                    }
                else
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 0;
                        case 1501:
                            return 331776;
                        default:
                            return 473088;
                    }
            }
        }

        protected override bool FillBufferRequestReadDate(List<byte> request, long? someAddress = null)
        {
            request.Add(0x0F);
            request.Add(0x03);
            request.Add(0x05);
            request.Add(0x04);
            // An explicit address wins; otherwise the base class's current offset is converted to
            // a memory address.
            long address = someAddress ?? GetDisplacedAddressByOffset(offset);
            // The address is written most significant byte first; 663552 (0x000A2000) becomes
            // 0x00, 0x0A, 0x20, 0x00.
            request.Add((byte)(address >> 24));
            request.Add((byte)(address >> 16));
            request.Add((byte)(address >> 8));
            request.Add((byte)(address >> 0));
            return true;
        }

        protected override bool FillBufferRequestNextWriteRecord(List<byte> request)
        {
            request.Add(0x0F);
            request.Add(0x01);
            request.Add(0x03);
            request.Add(0x04);
            // The fifth byte selects which archive's pointer is read; any parameter outside 1500
            // to 1502 returns false after the four leading bytes have been added.
            if (equipTask.ReqParam.ParamNumber == 1500)
                request.Add(0xF4);
            else if (equipTask.ReqParam.ParamNumber == 1501)
                request.Add(0xF8);
            else if (equipTask.ReqParam.ParamNumber == 1502)
                request.Add(0xFC);
            else
                return false;
            request.Add(0x04);
            return true;
        }

        protected override long ParseNextWriteRecordAddress(IEnumerable<byte> buffer)
        {
            // Swapping bytes 0↔3 and 1↔2 reverses the order, so on a little-endian machine the
            // buffer is read as big-endian: 00 0A 20 00 gives 0x000A2000 = 663552.
            byte[] bufferArray = buffer.ToArray();
            byte tempByte = bufferArray[0];
            bufferArray[0] = bufferArray[3];
            bufferArray[3] = tempByte;
            tempByte = bufferArray[1];
            bufferArray[1] = bufferArray[2];
            bufferArray[2] = tempByte;
            // The mask keeps only the low 20 bits, so the result lies between 0 and 1048575
            // whatever the top bits hold.
            return BitConverter.ToInt32(bufferArray, 0) & 0x000FFFFF;
        }

        protected override bool IsEmptyBuffer(IEnumerable<byte> buffer)
        {
            // A record whose bytes are all 0xFF counts as empty; an empty buffer also counts as
            // empty, because All returns true for no elements.
            return buffer.ToArray().All(elem => elem == 0xFF);
        }

        public override void ResponseAnswer(ProcessResponseData data)
        {
            byte[] buffer;
            // Byte 5 of the response gives the payload length and the payload begins at byte 6;
            // with a length of 4, bytes 6 to 9 are copied, so the response must hold at least 6 +
            // len bytes.
            int len = data.ResponseData[5];
            buffer = new byte[len];
            Array.Copy(data.ResponseData, 6, buffer, 0, len);
            // The extracted payload goes to the base algorithm, and its result becomes the
            // response's error state.
            data.Error = ResponceAnswerAlgorithm(buffer);
        }

    }

    /// <summary>
    /// Identical to the base tables except that without "1Mb" the default archive holds 128 records
    /// instead of 122.
    /// </summary>
    public class Tem106_ADAF : TemTesmart_ADAF
    {
        public Tem106_ADAF (EquipTask equipTask, int recordSize) : base (equipTask, recordSize)
        {
        }

        protected override int maxRecordsCount
        {
            get
            {
                if (calculatedRecordsCount != 0)
                    return calculatedRecordsCount;
                if (equipTask.Equip.EquipDef.Settings["InstalledMemory"] == "1Mb")
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 1728;
                        case 1501:
                            return 736;
                        default:
                            return 256;
                    }
                else
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 864;
                        case 1501:
                            return 368;
                        default:
                            return 128;
                    }
            }
        }

        protected override long archiveStartAddressInMemory
        {
            get
            {
                if (equipTask.Equip.EquipDef.Settings["InstalledMemory"] == "1Mb")
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 0;
                        case 1501:
                            return 663552;
                        default:
                            return 946176;
                    }
                else
                    switch (equipTask.ReqParam.ParamNumber)
                    {
                        case 1500:
                            return 0;
                        case 1501:
                            return 331776;
                        default:
                            return 473088;
                    }
            }
        }
    }

#pragma warning restore CS1591
}
