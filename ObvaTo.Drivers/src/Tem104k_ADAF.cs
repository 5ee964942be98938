/*
 * Supplies the device-specific pieces that the inherited archive search needs to find records by
 * date. Record counts and start addresses depend on the parameter number (1500, 1501 or any other)
 * and on whether the "SoftwareVersion" setting is below 2.08. Request builders add the bytes that
 * read a record's date or the next-write pointer. Parsers turn those replies into a BCD-decoded
 * date, a 16-bit address or an empty-record check.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Tem104k_ADAF : ArchiveDateAddressFinder
    {
        public Tem104k_ADAF(EquipTask equipTask, int recordSize) : base(equipTask, recordSize) { }

        protected override int maxRecordsCount
        {
            get
            {
                var versionParts = Data.EquipTypeInfo.GetVersionParts(this.equipTask.Equip.EquipDef.Settings["SoftwareVersion"], 2, 2);
                var version = new Version(versionParts[0], versionParts[1]);

                // A nonzero calculated count overrides the version table. The version is still
                // parsed before this check, so the setting must be readable either way.
                if (this.calculatedRecordsCount != 0) return this.calculatedRecordsCount;
                if (version < Version.Parse("2.08")) // На данной прошивке поддерживается только 2й архив всегда за текущий день
                {
                    // Below 2.08, parameter 1500 gets 0 records, 1501 gets 400 and any other
                    // parameter gets 12. From 2.08 on, 1500 gets 800.
                    if (this.equipTask.ReqParam.ParamNumber == 1500) return 0;
                    else if (this.equipTask.ReqParam.ParamNumber == 1501) return 400;
                    else return 12;
                }
                else // На данной прошивке поддерживаются 2й и 3й архивы всегда суточные
                {
                    if (this.equipTask.ReqParam.ParamNumber == 1500) return 800;
                    else if (this.equipTask.ReqParam.ParamNumber == 1501) return 400;
                    else return 12;
                }
            }
        }
        public override bool FillDateTimeFromBuffer(out DateTime dateToBeFilled, byte[] buffer)
        {
            int year, month, day, hours;
            // The buffer holds BCD values: day at [0], month at [1], two-digit year at [2], and
            // for 1500 the hour at [3]. For example, 0x15 0x03 0x24 0x10 gives 15 March 2024,
            // 10:00.
            if (this.equipTask.ReqParam.ParamNumber == 1500)
            {
                hours = BitwiseHelper.BcdToDec(buffer[3]);
                day = BitwiseHelper.BcdToDec(buffer[0]);
            }
            else if (this.equipTask.ReqParam.ParamNumber == 1501)
            {
                // Parameter 1501 carries no hour byte, so its records are taken at midnight.
                hours = 0;
                day = BitwiseHelper.BcdToDec(buffer[0]);
            }
            else
            {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
            month = BitwiseHelper.BcdToDec(buffer[1]);
            year = BitwiseHelper.BcdToDec(buffer[2]);
            // Two-digit years up to 70 map to 2000–2070, and 71–99 map to 1971–1999.
            year += year <= 70 ? 2000 : 1900;
            // Impossible BCD combinations, such as month 13, make the DateTime constructor throw.
            // That is caught here and reported as false with MinValue.
            try
            {
                dateToBeFilled = new DateTime(year: year, month: month, day: day, hour: hours,
                    minute: 0, second: 0);
                return true;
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
                var versionParts = Data.EquipTypeInfo.GetVersionParts(this.equipTask.Equip.EquipDef.Settings["SoftwareVersion"], 2, 2);
                var version = new Version(versionParts[0], versionParts[1]);
                // Below 2.08, only 1501 starts at 0x0000 and every other parameter starts at
                // 0x6000. From 2.08 on, each archive has its own region.
                if (version < Version.Parse("2.08"))
                {
                    if (this.equipTask.ReqParam.ParamNumber == 1501) return 0x0000;
                    else return 0x6000;
                }
                else
                {
                    if (this.equipTask.ReqParam.ParamNumber == 1500) return 0x0000;
                    else if (this.equipTask.ReqParam.ParamNumber == 1501) return 0x9600;
                    else return 0xe100;
                }
            }
        }

        protected override bool FillBufferRequestReadDate(List<byte> request, long? someAddress = null)
        {
            request.Add(0x0f);  // Функция ModBusRTU
            request.Add(0x03);  // Код регистра HIGH
            request.Add(0x03);  // Код регистра LOW
            // An explicit address wins; otherwise the address is derived from the current offset.
            // Only its low 16 bits are written, high byte first.
            var address = someAddress ?? GetDisplacedAddressByOffset(offset: this.offset);
            request.Add((byte)(address >> 8));    // Регистры ко-во HIGH
            request.Add((byte)(address & 0xff));  // Регистры ко-во LOW
            request.Add(0x04);  // Количество байт
            return true;
        }
        protected override bool FillBufferRequestNextWriteRecord(List<byte> request)
        {
            request.Add(0x0f);  // Функция ModBusRTU
            request.Add(0x01);  // Код регистра HIGH
            request.Add(0x03);  // Код регистра LOW
            request.Add(0x00);  // Регистры ко-во HIGH

            // Parameters other than 1500 and 1501 return false, leaving the request only partly
            // filled.
            if (this.equipTask.ReqParam.ParamNumber == 1500) request.Add(0x9f);  // Регистры ко-во LOW
            else if (this.equipTask.ReqParam.ParamNumber == 1501) request.Add(0x96);  // Регистры ко-во LOW
            else return false;

            request.Add(0x02);  // Количество байт
            return true;
        }
        protected override long ParseNextWriteRecordAddress(IEnumerable<byte> buffer)
        {
            byte[] bufferArray = buffer.ToArray();
            var bufferField = new byte[2];
            // The reply stores the pointer high byte first. The bytes are reversed for
            // BitConverter, so 0x12 0x34 yields 0x1234 on a little-endian host.
            bufferField[0] = bufferArray[1];
            bufferField[1] = bufferArray[0];

            return BitConverter.ToUInt16(bufferField, 0);
        }
        /// <summary>
        /// Unwritten memory reads as 0xFF. An empty sequence also counts as empty, because All
        /// returns true when there are no elements.
        /// </summary>
        protected override bool IsEmptyBuffer(IEnumerable<byte> buffer) => buffer.ToArray().All(elem => elem == 0xff);

        public override void ResponseAnswer(ProcessResponseData data)
        {
            // The byte at index 5 gives the payload length, and the payload itself starts at index
            // 6.
            byte responseDataByteLenght = data.ResponseData[5];
            byte[] responseDataByteArray = new byte[responseDataByteLenght];
            Array.Copy(data.ResponseData, 6, responseDataByteArray, 0, responseDataByteLenght);
            Data.ErrorEnum error = this.ResponceAnswerAlgorithm(responseDataByteArray);
            data.Error = error;
        }
    }
}
