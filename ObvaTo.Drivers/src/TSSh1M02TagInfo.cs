/*
 * Tracks the state of a two-phase archive read for one tag. The first request uses the task's
 * function number and yields the youngest record. After that, requests with function code 7 keep
 * collecting records until the range start or the block limit is reached. FillRequestArchive picks
 * the function byte from the two received flags. ResponseAnswer parses each reply's BCD date,
 * stores the record keyed by its timestamp, and updates the flags and the retry state that callers
 * read through NeedRetry. Refresh resets the flags and counter before a new read but does not
 * clear the stored records.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TSSh1M02TagInfo
    {	
        private bool needRetry;

        public int RequestId { get; set; }

        public bool IsReceivedArchiveYoungestRecord;

        public bool IsReceivedRequiredArchiveRange;

        public ArchiveTimeStamp YoungestRecordStamp;

        internal Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[], int>> ArchiveResponsesDictionary { get; private set; }

        public TSSh1M02TagInfo()
        {
            ArchiveResponsesDictionary = new Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[], int>>();
        }

        /// <summary>
        /// Archive capacity in records: 2048 when the parameter number is 1500, otherwise 1024. The
        /// second phase ends once RequestId reaches this value minus one.
        /// </summary>
        public static int CountOfBlocksInArchive(ProcessRequestData data)
        {
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
                return 2048;
            return 1024;
        }

        public bool NeedRetry()
        {
            return needRetry;
        }

        /// <summary>
        /// Leaves ArchiveResponsesDictionary and YoungestRecordStamp intact, so records kept from
        /// earlier reads are skipped as duplicates and do not advance RequestId.
        /// </summary>
        public void Refresh()
        {
            needRetry = false;
            IsReceivedArchiveYoungestRecord = false;
            IsReceivedRequiredArchiveRange = false;
            RequestId = 0;
        }
		
        /// <summary>
        /// Appends exactly one function byte: the task's function number until the youngest record
        /// is known, 7 while the range is being collected, and 3 once both flags are set.
        /// </summary>
        public void FillRequestArchive(ProcessRequestData data, List<byte> request)
        {
            if (!IsReceivedArchiveYoungestRecord)
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            else if (IsReceivedArchiveYoungestRecord && !IsReceivedRequiredArchiveRange)
                request.Add(7);
            else
                request.Add(3);
        }

        /// <summary>
        /// If the date cannot be parsed, no state changes and needRetry keeps its previous value.
        /// </summary>
        public void ResponseAnswer(ProcessResponseData data)
        {
            if (!IsReceivedArchiveYoungestRecord)
            {
                ArchiveTimeStamp ar_stamp = data.EquipTask.TimeStampRow;
                DateTime? archiveDate = null;
                if (FillDateTime(data, out archiveDate))
                {
                    YoungestRecordStamp = new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)archiveDate, null);
                    FillResponseArchiveDictionary(data, archiveDate);
                    // The task's row stamp is newer than the youngest archived record, so the flag
                    // stays false and the next request asks for the youngest record again.
                    if (ar_stamp > YoungestRecordStamp)
                    {
                        needRetry = false;
                        IsReceivedArchiveYoungestRecord = false;
                        return;
                    }
                    // The youngest record is already the range start, so retrying stops even
                    // though IsReceivedArchiveYoungestRecord remains false.
                    if (YoungestRecordStamp == data.EquipTask.ArchiveRange.TimeStart)
                    {
                        needRetry = false;
                        return;
                    }

                    needRetry = true;
                    IsReceivedArchiveYoungestRecord = true;
                    return;
                }
            }
            else if (IsReceivedArchiveYoungestRecord && !IsReceivedRequiredArchiveRange)
            {
                DateTime? __archiveDate = null;
                var id = RequestId;
                int countOfBlocksInArchive = CountOfBlocksInArchive(data);

                if (FillDateTime(data, out __archiveDate))
                {
                    // The phase ends when the record is not newer than the range start, or when id
                    // hits the limit (1023 for 1024 blocks). id was read before
                    // FillResponseArchiveDictionary increments RequestId.
                    if (!(new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)__archiveDate, null) > data.EquipTask.ArchiveRange.TimeStart) || id >= (countOfBlocksInArchive - 1))
                    {
                        IsReceivedRequiredArchiveRange = true;
                        needRetry = false;
                    }
                    FillResponseArchiveDictionary(data, __archiveDate);
                    return;
                }
            }
        }

        /// <summary>
        /// A duplicate timestamp is ignored and does not advance RequestId. A new entry stores the
        /// parsed date, the 16 leading response bytes and the id at insertion.
        /// </summary>
        private void FillResponseArchiveDictionary(ProcessResponseData data, DateTime? archiveRowTime)
        {
            Tuple<DateTime?, byte[], int> outT;
            var dataWithoutDateTime = GetCleanedRecordData(data);
            var id = RequestId;
            var ar_stamp = new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)archiveRowTime, null);
            if (!ArchiveResponsesDictionary.TryGetValue(ar_stamp, out outT))
            {
                ArchiveResponsesDictionary.Add(ar_stamp, new Tuple<DateTime?, byte[], int>(archiveRowTime, dataWithoutDateTime, id));
                RequestId++;
            }
        }

        /// <summary>
        /// Bytes 0, 1 and 2 are BCD day, month and year since 2000; hourly archives read byte 3 as
        /// the hour. For example, 0x15,0x03,0x24,0x10 gives 15 March 2024 10:00. A short response
        /// or an invalid date throws and returns false. Other archive types return true with
        /// MinValue.
        /// </summary>
        private bool FillDateTime(ProcessResponseData data, out DateTime? archiveDate)
        {
            try
            {
                var year = data.ResponseData[2].BcdToDec();
                var month = data.ResponseData[1].BcdToDec();
                var day = data.ResponseData[0].BcdToDec();
                switch (data.EquipTask.TableInfo.GetArchiveType())
                {
                    case ArchiveTypeEnum.Hour:
                        var hour = data.ResponseData[3].BcdToDec();
                        archiveDate = new DateTime(2000 + year, month, day, hour, 0, 0);
                        break;
                    case ArchiveTypeEnum.Day:
                        archiveDate = new DateTime(2000 + year, month, day, 0, 0, 0);
                        break;
                    default:
                        archiveDate = DateTime.MinValue;
                        break;
                }
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Copies from offset 0, so the leading date bytes are kept. Array.Copy throws if the
        /// response is shorter than 16 bytes.
        /// </summary>
        private byte[] GetCleanedRecordData(ProcessResponseData data)
        {
            var length = 16;
            var dataWithoutDateTime = new byte[length];
            Array.Copy(data.ResponseData, 0, dataWithoutDateTime, 0, length);
            return dataWithoutDateTime;
        }
    }

    /// <summary>
    /// Plain holder for the oldest and youngest record times, with no logic of its own.
    /// </summary>
    public class TST_1MTagInfo
    {
        public DateTime OldestRecordDateTime;

        public DateTime YoungestRecordDateTime;
    }
}
