/*
 * Drives a request/response exchange that locates one archive record, for one zero-based system
 * number, in a device archive that holds records in a ring. FillRequest builds each outgoing
 * request from the current state, and ResponseAnswer decodes the reply, updates the search state
 * and sets the flag that NeedRetry reports. The first exchange reads the archive's indexes and
 * counts. Later exchanges search by a direct offset guess (SearchAlgorithm 0), then by halving
 * between LeftIndex and RightIndex (1), then by stepping one record at a time (2). Refresh clears
 * only the per-result outputs, so search state carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class MKTSTagInfo
    {
        /// <summary>
        /// Reference time for the offset guess: the target row's distance from this time, in
        /// archive spans, gives the first record offset tried.
        /// </summary>
        public DateTime DeviceTime;
        /// <summary>
        /// The next four fields are decoded from the first reply. Record offsets used elsewhere
        /// count back from YoungestRecordIndex, so offset 0 is the youngest record.
        /// </summary>
        public Int16 YoungestRecordIndex;
        public Int16 OldestRecordIndex;
        public Int16 CurrentRecordsCount;
        public Int16 ArchiveCapacity;
        /// <summary>
        /// 0 = direct offset guess, 1 = halving search, 2 = sequential scan; ResponseAnswer only
        /// ever moves it forward through these values.
        /// </summary>
        public int SearchAlgorithm;
        /// <summary>
        /// Record offset counted back from the youngest record; larger values are older records.
        /// </summary>
        public Int16 SearchIndex;
        /// <summary>
        /// Bounds of the halving search as offsets: LeftIndex starts at the oldest end (count - 1)
        /// and RightIndex at the youngest end (0).
        /// </summary>
        public Int16 LeftIndex;
        public Int16 RightIndex;

        /// <summary>
        /// Date parsed from the record handed back in ReceivedBuffer; Refresh resets it to null.
        /// </summary>
        public DateTime? RequiredArchiveDate;
        public DateTime? PreviousArchiveDate;

        /// <summary>
        /// Set when the halving search ends without a match and in several parameter-1500 branches;
        /// for parameter 1500 the sequential scan reads it to choose between its two comparisons.
        /// </summary>
        public bool IsNotRequired;
        /// <summary>
        /// False until the first reply has been decoded; while false, FillRequest only asks for the
        /// archive's indexes and counts.
        /// </summary>
        public bool IsReceivedSettings;
        public bool IsNotSavedInDB = false;
        /// <summary>
        /// Result of the last ResponseAnswer call, read through NeedRetry.
        /// </summary>
        bool needRetry;
        /// <summary>
        /// Set only when the parameter-1500 scan finds no record for the span before the target.
        /// </summary>
        public bool IsEmptyIntegrator = false;
        /// <summary>
        /// Copy of the reply bytes for the found record, or, for parameter 1500, the earlier saved
        /// record.
        /// </summary>
        public byte[] ReceivedBuffer;
        /// <summary>
        /// For parameter 1500, the most recently saved reply; it is handed over to ReceivedBuffer
        /// when the following record is read.
        /// </summary>
        public byte[] PreviousArchiveValues;

        /// <summary>
        /// Zero-based; on the wire and in the UnitCode setting name it appears as HSNumber + 1.
        /// </summary>
        int HSNumber { get; }

        public MKTSTagInfo()
        {
        }

        public MKTSTagInfo(System.DateTime deviceTime, int hSNumber)
        {
            this.DeviceTime = deviceTime;
            this.HSNumber = hSNumber;
        }

        public MKTSTagInfo(int hSNumber)
        {
            this.HSNumber = hSNumber;
        }

        /// <summary>
        /// Maps an offset counted back from the youngest record to an absolute ring position,
        /// wrapping through CurrentRecordsCount. With YoungestRecordIndex 5 and 100 records, offset
        /// 3 gives 2 and offset 8 gives 5 + 100 - 8 = 97.
        /// </summary>
        public Int16 GetDisplacedIndexByOffset(Int16 offset)
        {
            if (this.YoungestRecordIndex >= offset)
                return (Int16)(this.YoungestRecordIndex - offset);
            else
                return (Int16)(this.YoungestRecordIndex + this.CurrentRecordsCount - offset);
        }

        /// <summary>
        /// Appends one 9-byte request whose kind depends on whether the system is configured,
        /// whether the settings reply has arrived, and on the current search step.
        /// </summary>
        public void FillRequest(ProcessRequestData data, List<byte> request)
        {
            EquipSettingsInfo settings = data.EquipTask.Equip.EquipDef.Settings;
            // The || short-circuits, so SystemsCount is parsed only when the unit code is not "0".
            if (settings["UnitCode" + (this.HSNumber + 1)] == "0" || (this.HSNumber + 1) > Int32.Parse(data.EquipTask.Equip.EquipDef.Settings["SystemsCount"]))
            {
                // Unconfigured system: a fixed request with no system number or index.
                request.Add(0x47);
                request.Add(0x00);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                return;
            }
            if (this.IsReceivedSettings == false)
            {
                // Layout: command, 0x00, system number, read code, then five zero bytes.
                request.Add(0x34);
                request.Add(0x00);
                request.Add((Byte)(this.HSNumber + 1));
                request.Add((Byte)data.EquipTask.ReqParam.ReadCode);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                request.Add(0);
                return;
            }

            // Picks the record offset to ask for; with an unknown SearchAlgorithm it stays 0.
            Int16 readIndex = 0;
            if (this.SearchAlgorithm == 0)
            {
                // Direct guess: span distance minus 1. A target two spans before DeviceTime gives
                // offset 1, the second-youngest record.
                this.SearchIndex = (Int16)(ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow,
                    new ArchiveTimeStamp(data.EquipTask.Span, DeviceTime, null)) - 1);
                // Parameter 1500 also adds the distance counted in TU spans. ResponseAnswer
                // repeats this same sum, so both sides agree on which record was asked for.
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    Int16 addElementsCount = (Int16)ArchiveTimeStamp.GetDifferenceAbs(
                        new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.TU], data.EquipTask.TimeStampRow.Time, null),
                        new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.TU], DeviceTime, null));
                    readIndex = (Int16)(SearchIndex + addElementsCount);
                    SearchIndex += addElementsCount;
                    readIndex = SearchIndex;
                }
                else
                    readIndex = this.SearchIndex;
            }
            else if (this.SearchAlgorithm == 1)
            {
                // Same midpoint that ResponseAnswer recomputes to know which record answered.
                readIndex = (Int16)((LeftIndex + RightIndex) / 2);
            }
            else if (this.SearchAlgorithm == 2)
            {
                // Past the end of the scan, read offset 0 instead.
                if (this.SearchIndex >= this.CurrentRecordsCount)
                    readIndex = 0;
                else
                    readIndex = this.SearchIndex;
            }

            request.Add(0x35);
            request.Add(0x00);
            request.Add((Byte)(this.HSNumber + 1));
            request.Add((Byte)(data.EquipTask.ReqParam.ReadCode));
            // Clamp to the oldest record: with 100 records an offset of 120 becomes 99.
            if (readIndex >= this.CurrentRecordsCount)
                readIndex = (Int16)(this.CurrentRecordsCount - 1);
            // On a little-endian host, writing index[1] and then index[0] sends the high byte
            // first, the same order ResponseAnswer reverses when it reads.
            Byte[] index = BitConverter.GetBytes(this.GetDisplacedIndexByOffset(readIndex));
            request.Add(index[1]);
            request.Add(index[0]);

            // Trailing bytes: 0x01 followed by two zeros.
            request.Add(0x01);
            request.Add(0);
            request.Add(0);
        }

        /// <summary>
        /// Builds a 9-byte request that depends only on the read code and system number, not on the
        /// search state.
        /// </summary>
        public void FillRequestJournal(ProcessRequestData data, List<byte> request)
        {
            request.Add((Byte)(data.EquipTask.ReqParam.ReadCode));
            request.Add(0x00);
            request.Add((Byte)(this.HSNumber + 1));
            request.Add(0);
            request.Add(0);
            request.Add(0);
            request.Add(0);
            request.Add(0);
            request.Add(0);
        }

        public bool NeedRetry()
        {
            return needRetry;
        }

        /// <summary>
        /// Clears the per-result outputs only; SearchAlgorithm, SearchIndex, IsReceivedSettings,
        /// IsNotRequired and PreviousArchiveValues keep their values.
        /// </summary>
        public void Refresh()
        {
            this.needRetry = false;
            this.IsEmptyIntegrator = false;
            this.ReceivedBuffer = null;
            this.RequiredArchiveDate = null;
        }

        /// <summary>
        /// Advances the search by one step from a reply to the request FillRequest built from the
        /// same state, so the two must be called in turn without changing the fields in between.
        /// </summary>
        public void ResponseAnswer(ProcessResponseData data)
        {
            if (this.IsReceivedSettings == false)
            {
                // Each field is a big-endian Int16, reversed before BitConverter reads it on a
                // little-endian host: capacity at byte 9, count at 11, oldest at 13, youngest at
                // 15.
                this.OldestRecordIndex = BitConverter.ToInt16(data.ResponseData.Skip(13).Take(2).Reverse().ToArray(), 0);
                this.YoungestRecordIndex = BitConverter.ToInt16(data.ResponseData.Skip(15).Take(2).Reverse().ToArray(), 0);
                this.ArchiveCapacity = BitConverter.ToInt16(data.ResponseData.Skip(9).Take(2).Reverse().ToArray(), 0);
                this.CurrentRecordsCount = BitConverter.ToInt16(data.ResponseData.Skip(11).Take(2).Reverse().ToArray(), 0);
                // The halving search starts by covering the whole archive.
                this.LeftIndex = (Int16)(this.CurrentRecordsCount - 1);
                this.RightIndex = 0;
                this.IsReceivedSettings = true;
                this.needRetry = true;
                return;
            }

            if (this.SearchAlgorithm == 0)
            {
                // Recomputes the offset that FillRequest used for the direct guess.
                Int16 elementsOffset = (Int16)(ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow,
                    new ArchiveTimeStamp(data.EquipTask.Span, DeviceTime, null)) - 1);

                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    Int16 addElementsCount = (Int16)ArchiveTimeStamp.GetDifferenceAbs(
                        new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.TU], data.EquipTask.TimeStampRow.Time, null),
                        new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.TU], DeviceTime, null));
                    elementsOffset += addElementsCount;
                }
                // The guess points beyond the stored records, so fall back to the halving search.
                if (elementsOffset >= this.CurrentRecordsCount)
                {
                    this.SearchAlgorithm = 1;
                    needRetry = true;
                    return;
                }
                DateTime archiveDate;
                if (FillDateTimeFromArchive(data.ResponseData, out archiveDate) == false)
                {
                    this.SearchAlgorithm = 1;
                    needRetry = true;
                    return;
                }
                ArchiveTimeStamp aTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, archiveDate, null);
                // A zero span distance means the record falls in the target span.
                if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, aTimeStamp) == 0)  //Нашли нужный элемент!
                {
                    this.SearchAlgorithm = 2;
                    if (data.EquipTask.ReqParam.ParamNumber == 1500)
                    {
                        // Parameter 1500 never finishes here: it moves one record older and keeps
                        // the retry flag set so the sequential scan continues.
                        if (IsZeroRecord(data) == true)
                        {
                            SearchIndex++;
                            IsNotRequired = true;
                            needRetry = true;
                            return;
                        }
                        SearchIndex++;
                        ReceivedBuffer = new Byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                        needRetry = true;
                    }
                    else
                    {
                        // Other parameters finish at once with the copied reply and its date.
                        SearchIndex++;
                        ReceivedBuffer = new Byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                        this.RequiredArchiveDate = archiveDate;
                        needRetry = false;
                    }
                    return;
                }
                else
                {   // продолжаем выбирать элементы
                    this.SearchAlgorithm = 1;
                    needRetry = true;
                }
            }
            else if (this.SearchAlgorithm == 1)
            {
                // The bounds are adjacent, so no record matched: for example Left 5 and Right 4
                // make the scan start at offset 4 with IsNotRequired set.
                if ((LeftIndex - RightIndex) <= 1)
                {
                    SearchIndex = RightIndex;
                    this.SearchAlgorithm = 2;
                    this.IsNotRequired = true;
                    needRetry = true;
                    return;
                }
                // With Left 99 and Right 0 this is 49, the same record FillRequest asked for.
                Int16 elementOffset = (Int16)((LeftIndex + RightIndex) / 2);
                DateTime archiveDate;
                if (FillDateTimeFromArchive(data.ResponseData, out archiveDate) == false)
                {
                    // An unreadable record date is handled by narrowing the search toward the
                    // younger half.
                    this.LeftIndex = elementOffset;
                    needRetry = true;
                    return;
                }
                ArchiveTimeStamp aTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, archiveDate, null);
                if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, aTimeStamp) == 0)
                {
                    this.SearchAlgorithm = 2;
                    this.SearchIndex = elementOffset;

                    if (data.EquipTask.ReqParam.ParamNumber == 1500)
                    {
                        if (IsZeroRecord(data) == true)
                        {
                            SearchIndex++;
                            IsNotRequired = true;
                            needRetry = true;
                            return;
                        }
                        SearchIndex++;
                        ReceivedBuffer = new Byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                        needRetry = true;
                    }
                    else
                    {
                        SearchIndex++;
                        ReceivedBuffer = new Byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                        this.RequiredArchiveDate = archiveDate;
                        needRetry = false;
                    }
                    return;
                }
                else
                {
                    // The record is newer than the target, so the target lies at larger, older
                    // offsets: RightIndex moves up to the midpoint.
                    if (data.EquipTask.TimeStampRow < aTimeStamp)
                        RightIndex = elementOffset;
                    else
                        LeftIndex = elementOffset;
                    needRetry = true;
                    return;
                }
            }
            else if (this.SearchAlgorithm == 2)
            {
                // The scan ran past every stored record, so it ends without a result.
                if (SearchIndex > CurrentRecordsCount)
                {
                    needRetry = false;
                    return;
                }

                if (SearchIndex < 0)
                {
                    SearchIndex = 0;
                    needRetry = true;
                    return;
                }
                DateTime archiveDate;
                // An unparseable date ends the scan without a result.
                if (FillDateTimeFromArchive(data.ResponseData, out archiveDate) == false)
                {
                    needRetry = false;
                    return;
                }
                ArchiveTimeStamp aTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, archiveDate, null);
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    // In this branch the record for the target span has been handled and the scan
                    // looks for the record one span earlier.
                    if (this.IsNotRequired == false)
                    {
                        ArchiveTimeStamp sTimeStamp = data.EquipTask.TimeStampRow;

                        // Match on the span before the target: the saved target record moves into
                        // ReceivedBuffer and this reply becomes the new PreviousArchiveValues.
                        if (ArchiveTimeStamp.GetDifferenceAbs(sTimeStamp - 1, aTimeStamp) == 0)
                        {
                            if (IsZeroRecord(data) == true)
                            {
                                SearchIndex++;
                                if (this.PreviousArchiveValues != null)
                                {
                                    ReceivedBuffer = new Byte[data.ResponseData.Length];
                                    Array.Copy(PreviousArchiveValues, ReceivedBuffer, PreviousArchiveValues.Length);
                                }
                                this.PreviousArchiveValues = new Byte[data.ResponseData.Length];
                                Array.Copy(data.ResponseData, this.PreviousArchiveValues, data.ResponseData.Length);
                                IsNotRequired = true;
                                // If ReceivedBuffer is still null, the parse fails and
                                // RequiredArchiveDate becomes DateTime.MinValue.
                                MKTSTagInfo.FillDateTimeFromArchive(this.ReceivedBuffer, out archiveDate);
                                this.RequiredArchiveDate = archiveDate;
                                needRetry = false;
                                return;
                            }
                            SearchIndex++;

                            if (this.PreviousArchiveValues != null)
                            {
                                ReceivedBuffer = new Byte[data.ResponseData.Length];
                                Array.Copy(PreviousArchiveValues, ReceivedBuffer, PreviousArchiveValues.Length);
                            }
                            this.PreviousArchiveValues = new Byte[data.ResponseData.Length];
                            Array.Copy(data.ResponseData, this.PreviousArchiveValues, data.ResponseData.Length);
                            MKTSTagInfo.FillDateTimeFromArchive(this.ReceivedBuffer, out archiveDate);
                            this.RequiredArchiveDate = archiveDate;
                            needRetry = false;

                            return;
                        }
                        else if ((sTimeStamp - 1) < aTimeStamp && SearchIndex < CurrentRecordsCount)
                        {
                            SearchIndex++;
                            needRetry = true;
                            return;
                        }
                        else
                        {
                            // No record exists for the previous span; the branch finishes with
                            // IsEmptyIntegrator set and the same buffer handover.
                            IsEmptyIntegrator = true;
                            IsNotRequired = true;
                            if (this.PreviousArchiveValues != null)
                            {
                                ReceivedBuffer = new Byte[data.ResponseData.Length];
                                Array.Copy(PreviousArchiveValues, ReceivedBuffer, PreviousArchiveValues.Length);
                            }
                            this.PreviousArchiveValues = new Byte[data.ResponseData.Length];
                            Array.Copy(data.ResponseData, this.PreviousArchiveValues, data.ResponseData.Length);
                            MKTSTagInfo.FillDateTimeFromArchive(this.ReceivedBuffer, out archiveDate);
                            this.RequiredArchiveDate = archiveDate;
                            needRetry = false;

                            return;
                        }

                    }
                    else  //this.IsNotRequired==true
                    {
                        ArchiveTimeStamp sTimeStamp = data.EquipTask.TimeStampRow;

                        // In this branch the scan looks for the target span itself; a zero record
                        // there is skipped, and the scan stays in this branch.
                        if (ArchiveTimeStamp.GetDifferenceAbs(sTimeStamp, aTimeStamp) == 0)
                        {
                            if (IsZeroRecord(data) == true)
                            {
                                SearchIndex++;
                                IsNotRequired = true;
                                needRetry = true;
                                return;
                            }
                            SearchIndex++;
                            // Saves the target record and switches to looking for the previous
                            // span.
                            this.PreviousArchiveValues = new Byte[data.ResponseData.Length];
                            Array.Copy(data.ResponseData, this.PreviousArchiveValues, data.ResponseData.Length);
                            IsNotRequired = false;
                            needRetry = true;
                            return;
                        }
                        else if (sTimeStamp < aTimeStamp)
                        {
                            SearchIndex++;
                            needRetry = true;
                            return;
                        }
                        else
                        {
                            needRetry = false;
                            return;
                        }
                    }
                }
                else
                {
                    // Other parameters: an exact match finishes, a newer record steps older, and
                    // an older one ends with no result.
                    if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, aTimeStamp) == 0)
                    {
                        SearchIndex++;
                        ReceivedBuffer = new Byte[data.ResponseData.Length];
                        Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                        this.RequiredArchiveDate = archiveDate;
                        needRetry = false;
                        return;
                    }
                    else if (data.EquipTask.TimeStampRow < aTimeStamp)
                    {
                        SearchIndex++;
                        needRetry = true;
                        return;
                    }
                    else
                    {
                        needRetry = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the record time from bytes 18 to 21, read big-endian as a bit-packed value: year
        /// offset from 2000 in bits 26 to 31, month in bits 22 to 25, day in 17 to 21, hour in 12
        /// to 16, minute in 6 to 11, second in 0 to 5.
        /// </summary>
        public static bool FillDateTimeFromArchive(byte[] receivedBuffer, out DateTime archiveDate)
        {
            try
            {
                UInt32 receivedTimeOfSecondsFrom2000 = BitConverter.ToUInt32(receivedBuffer.Skip(18).Take(4).Reverse().ToArray(), 0);
                int year = (byte)((receivedTimeOfSecondsFrom2000 & 0xFC000000) >> 26);
                int month = (byte)((receivedTimeOfSecondsFrom2000 & 0x03C00000) >> 22);
                int day = (byte)((receivedTimeOfSecondsFrom2000 & 0x003E0000) >> 17);
                int hour = (byte)((receivedTimeOfSecondsFrom2000 & 0x0001F000) >> 12);
                // For example, the low bits 0x780 give minute field 30 and second field 0.
                int min = (byte)((receivedTimeOfSecondsFrom2000 & 0x00000FC0) >> 6);
                int sec = (byte)(receivedTimeOfSecondsFrom2000 & 0x0000003F);
                // A month or day field of 0, or out-of-range hour, minute or second values, make
                // DateTime throw.
                archiveDate = new DateTime(2000 + year, month, day, hour, min, sec);
                return true;
            }
            catch
            {
                // A short or null buffer and any invalid field all end here, as false with
                // DateTime.MinValue.
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Reads a big-endian UInt16 from bytes 22 and 23 of data.EquipTask.ResponseData, not of
        /// data.ResponseData, and reports whether it is zero.
        /// </summary>
        public static bool IsZeroRecord(ProcessResponseData data)
        {
            UInt16 aTAStateeast = BitConverter.ToUInt16(data.EquipTask.ResponseData.Skip(22).Take(2).Reverse().ToArray(), 0);

            return (aTAStateeast == 0x00) ? true : false;
        }
    }
}
