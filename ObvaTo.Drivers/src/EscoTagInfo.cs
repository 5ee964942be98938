/*
 * Holds per-tag state for reading a device archive and gathers archive records keyed by their time
 * stamp. ResponseAnswer acts on a response only while needRetry is set. It stores the decoded
 * record and stops at once when reading by date-time; otherwise it stops once the first tag's
 * CurrentRecordIndex reaches the end of the requested range. FillResponseArchiveDictionary decodes
 * the record time through FillDateTime, updates the first tag's PreviousRecordTime and adds the
 * record unless its stamp is already present.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services;
namespace ObvaTo.Drivers
{
    public class EscoTagInfo
    {
        public bool needRetry;
        public bool IsReceivedArchiveStart;
        public bool IsReceivedWholeArchive;

        public DateTime DeviceTime;

        public DateTime PreviousRecordTime;

        public DateTime CurrentDateTime;
        public int CurrentRecordIndex;

        public DateTime FirstRecordDateTime;
        public int FirstRecordIndex;

        public DateTime OldRecordDateTime;
        public int OldRecordIndex;

        public DateTime LastRecordDateTime;
        public int LastRecordIndex;

        /// <summary>
        /// Keys combine the task span with the decoded record time, so each span and minute holds
        /// one record.
        /// </summary>
        public Dictionary<ArchiveTimeStamp, Tuple<DateTime?, Byte[]>> ArchiveResponsesDictionary { get; private set; }

        public bool IsOldAndLastRecordsFound;

        public bool readArchiveByDateTime=true;

        public Byte[] PreviousRecord;
        public Byte[] Data;
        public string str;

        public ArchiveTimeStamp OldestRecordStamp;

        public EscoTagInfo()
        {
            ArchiveResponsesDictionary = new Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>>();
        }

        public bool NeedRetry() { return needRetry; }

        public void ResponseAnswer(ProcessResponseData data)
        {
            var tags = (EscoTagInfo[])data.EquipTask.Tag;
            if (needRetry == false) return;

            // Because needRetry is still set here, this call stores the first tag's PreviousRecord
            // rather than the new response.
            FillResponseArchiveDictionary(data);

            if (readArchiveByDateTime == true)
            {
                // Clearing needRetry before the second call makes it store data.ResponseData
                // instead of PreviousRecord.
                needRetry = false;
                FillResponseArchiveDictionary(data);
                return;
            }

            // The last requested index is ArrayCount + RawDataOffset - 1; for example, 10 records
            // from offset 5 end at index 14.
            if (tags[0].CurrentRecordIndex >= data.EquipTask.ReqParam.ArrayCount + data.EquipTask.ReqParam.RawDataOffset.Value - 1)
            {
                needRetry = false;
                FillResponseArchiveDictionary(data);
                tags[0].CurrentRecordIndex--;
            }
        }

        void FillResponseArchiveDictionary(ProcessResponseData data)
        {
            var tags = (EscoTagInfo[])data.EquipTask.Tag;
            Byte[] buffer = tags[0].PreviousRecord;

            if (needRetry == false) buffer = data.ResponseData;

            DateTime? archiveDate = null;

            // Если не получилось то не нужно вносить результат в словарь
            if (FillDateTime(buffer, out archiveDate) == false) return;

            // Надо обновить дату последней записи в архиве в теге, иначе будем повторно запрашивать данные
            tags[0].PreviousRecordTime = archiveDate.Value;
            data.EquipTask.Tag = tags;

            var ts = new ArchiveTimeStamp(data.EquipTask.Span, archiveDate.Value, null);
            Tuple<DateTime?, Byte[]> tsPoint;
            // On a duplicate stamp, the buffer stored first is kept.
            if (!ArchiveResponsesDictionary.TryGetValue(ts, out tsPoint))
            {
                ArchiveResponsesDictionary.Add(ts, new Tuple<DateTime?, byte[]>(archiveDate, buffer));
            }
        }

        bool FillDateTime(Byte[] buffer, out DateTime? archiveDate)
        {
            try
            {
                int year, month, date, hour, min;

                // Bytes 4 to 8 are turned from BCD to binary in place, so 0x23 becomes "23" and
                // then 23. A byte such as 0x0A yields "A", which fails to parse.
                for (int i = 4; i < 9; i++)
                {
                    string hex = buffer[i].ToString("X");
                    buffer[i] = (Byte)Convert.ToInt32(hex, 10);
                }

                year = buffer[4];
                month = buffer[5];
                date = buffer[6];
                hour = buffer[7];
                min = buffer[8];

                // Если время равно 24, значит архивное значение записано после полуночи
                if (hour == 24) { archiveDate = new DateTime(year + 2000, month, date, 00, min, 0).AddDays(1); }
                else            { archiveDate = new DateTime(year + 2000, month, date, hour, min, 0); }

                return true;
            }
            catch { archiveDate = DateTime.MinValue; return false; }
        }
    }
}
