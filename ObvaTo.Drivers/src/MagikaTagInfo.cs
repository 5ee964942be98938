/*
 * Holds per-request state for collecting device archive records until the latest record's time
 * reaches the requested range start. ResponseAnswer drives the steps: it stops on a reply whose
 * first byte is zero, otherwise stores the first record, then keeps storing records and asking for
 * more until that time is at or before the start. Element 0 of the task's MagikaTagInfo array is
 * shared state. Its PreviousRecord is decoded and its PreviousRecordTime compared, whichever
 * instance handles the reply.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;


namespace ObvaTo.Drivers {
    public class MagikaTagInfo {
        int sysNumber { get; }
        public bool needRetry;

        public bool IsReceivedArchiveStart = false;
        public bool IsReceivedWholeArchive = false;

        public DateTime DeviceTime;
        public DateTime PreviousRecordTime;
        public byte[] PreviousRecord;
        public byte[] Data;
        /// <summary>
        /// Records keyed by the task span and record time. The first record stored for a key is
        /// kept, and later ones with the same key are ignored.
        /// </summary>
        public Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>> ArchiveResponsesDictionary { get; private set; }
        public string str;

        public bool isJournalExist;
        public bool MODEL_A2, MODEL_E2, MODEL_A_MTK;
        public string series;
        public ArchiveTimeStamp OldestRecordStamp;


        public MagikaTagInfo(int sysNumber) {
            this.sysNumber = sysNumber;
            this.ArchiveResponsesDictionary = new Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>>();
        }

        public bool NeedRetry() {
            return needRetry;
        }

        /// <summary>
        /// Both ParamNumber branches act the same way. The first reply stores a record and asks for
        /// more. Later replies stop once element 0's record time is at or before the task's range
        /// start; otherwise they store another record and ask again. A zero first byte, or
        /// needRetry already false, ends the exchange at once.
        /// </summary>
        public void ResponseAnswer(ProcessResponseData data) {
            var magikaTagInfo = (MagikaTagInfo[])data.EquipTask.Tag;
            if (data.ResponseData[0] == 0 || !needRetry) {
                needRetry = false;
                return;
            }
            if (data.EquipTask.ReqParam.ParamNumber == 1500) {
                if (!IsReceivedArchiveStart) {
                    FillResponseArchiveDictionary(data);
                    IsReceivedArchiveStart = true;
                    needRetry = true;
                } else if (!IsReceivedWholeArchive) {
                    var equipArchivePeriodStart = data.EquipTask.Range.Start.GetTime();
                    if (magikaTagInfo[0].PreviousRecordTime <= equipArchivePeriodStart.AddDays(0)) {
                        IsReceivedWholeArchive = true;
                        needRetry = false;
                    } else {

                        FillResponseArchiveDictionary(data);
                        needRetry = true;
                    }
                }
            }
            else {
                if (!IsReceivedArchiveStart) {
                    FillResponseArchiveDictionary(data);
                    IsReceivedArchiveStart = true;
                    needRetry = true;
                } else if (!IsReceivedWholeArchive) {
                    var equipArchivePeriodStart = data.EquipTask.Range.Start.GetTime();
                    if (magikaTagInfo[0].PreviousRecordTime <= equipArchivePeriodStart.AddDays(0)) {
                        IsReceivedWholeArchive = true;
                        needRetry = false;
                    } else {

                        FillResponseArchiveDictionary(data);
                        needRetry = true;
                    }
                }

            }
        }

        /// <summary>
        /// Reads element 0's PreviousRecord rather than the reply bytes, so that record must hold
        /// at least four bytes before this runs. A record whose date does not decode is not stored
        /// and leaves PreviousRecordTime unchanged.
        /// </summary>
        void FillResponseArchiveDictionary(ProcessResponseData data) {
            var magikaTagInfo = (MagikaTagInfo[])data.EquipTask.Tag;
            var previousRecord = magikaTagInfo[0].PreviousRecord;

            DateTime? PreviousRecordTimeValue;
            PreviousRecordTimeValue = null;
            if (FillDateTime(previousRecord, out PreviousRecordTimeValue)) {

                magikaTagInfo[0].PreviousRecordTime = (DateTime)PreviousRecordTimeValue;
                data.EquipTask.Tag = magikaTagInfo;

                var addArchiveTimeStamp = new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)PreviousRecordTimeValue, null);

                Tuple<DateTime?, byte[]> previousResponse;
                if (!ArchiveResponsesDictionary.TryGetValue(addArchiveTimeStamp, out previousResponse))
                    ArchiveResponsesDictionary.Add(addArchiveTimeStamp, new Tuple<DateTime?, byte[]>(PreviousRecordTimeValue, previousRecord));
            }
        }

        /// <summary>
        /// Decodes the first four bytes as BCD, in place. Each byte's hex text is parsed as
        /// decimal, so 0x23 becomes 23, while a nibble above 9, as in 0x1A, fails the parse and
        /// returns false. Byte 3 plus 2000 becomes the year, byte 1 the month, byte 0 the day and
        /// byte 2 the hour. Hour 24 becomes 00:00 of the following day, and an impossible date
        /// returns false.
        /// </summary>
        bool FillDateTime(byte[] buffer, out DateTime? archiveDate) {

            for (int i = 0; i < 4; i++) {
                string str = buffer[i].ToString("X");
                int value;
                if (!int.TryParse(str, out value)) {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
                buffer[i] = Convert.ToByte(value);
            }

            int day = buffer[3];
            int month = buffer[1];
            int year = buffer[0];
            int hour = buffer[2];
            int minute = 0;

            try {
                if (hour == 24)
                    archiveDate = new DateTime(2000 + day, month, year, 0, minute, 0).AddDays(1);
                else
                    archiveDate = new DateTime(2000 + day, month, year, hour, minute, 0);
                return true;
            } catch {
                archiveDate = DateTime.MinValue;

                return false;
            }
        }
    }
}
