/*
 * Tracks one system's progress through a multi-step archive or journal download and builds each
 * request from that progress. FillRequestArchive or FillRequestJournal appends bytes chosen by the
 * two received flags. ResponseAnswer then reads the reply, stores its records in
 * ArchiveResponsesDictionary and advances the flags, and NeedRetry tells the caller whether
 * another request should follow. The flags move from start, to continuation, to whole archive
 * received. Each reply carries a record count at byte 5 and fixed-length records from byte 6.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class IrvisTagInfo
    {
        /// <summary>
        /// Zero-based system number; requests carry it as sysNumber + 1 in a single byte.
        /// </summary>
        private int sysNumber { get; }
        /// <summary>
        /// ResponseAnswer sets this true after a reply that carried records and false after a reply
        /// with a zero count; a reply whose first date cannot be parsed leaves it unchanged.
        /// </summary>
        private bool needRetry = false;
        /// <summary>
        /// Set once the first reply with records has been accepted; while false, requests ask for
        /// the start of the data.
        /// </summary>
        public bool IsReceivedArchiveStart = false;
        /// <summary>
        /// Set when a continuation reply reports zero records; while true, requests shrink to the
        /// short form that carries only the password.
        /// </summary>
        public bool IsReceivedWholeArchive = false;
        /// <summary>
        /// Stamp of the first record of the first reply for parameter 1500; a later reply older
        /// than this restarts the download.
        /// </summary>
        public ArchiveTimeStamp OldestRecordStamp;
        /// <summary>
        /// Records keyed by stamp, each holding the parsed date and the raw record bytes; the first
        /// record seen for a stamp is kept and later duplicates are dropped.
        /// </summary>
        public Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>>
            ArchiveResponsesDictionary { get; private set; }

        public IrvisTagInfo(int sysNumber)
        {
            this.sysNumber = sysNumber;
            ArchiveResponsesDictionary = new Dictionary<ArchiveTimeStamp, Tuple<DateTime?, byte[]>>();
        }



        public bool NeedRetry()
        {
            return needRetry;
        }
        /// <summary>
        /// Clears only the progress flags, so the next request starts again from the first step;
        /// stored records, OldestRecordStamp and the retry flag keep their values.
        /// </summary>
        public void Refresh()
        {
            IsReceivedArchiveStart = false;
            IsReceivedWholeArchive = false;
        }
        /// <summary>
        /// Appends one archive request to the caller's list. The second byte is 0x01 followed by a
        /// date for parameter 1500, and 0x00 with no date for any other parameter. The fourth byte
        /// is 0x00 before the start is received and 0x01 afterwards, and once the whole archive is
        /// in, both branches send the same short form.
        /// </summary>
        public void FillRequestArchive(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
            {
                if (IsReceivedArchiveStart == false)
                {
                    request.Add(0x46);
                    request.Add(0x01);
                    request.Add((byte)(sysNumber + 1));
                    request.Add(0x00);
                    // Times at or before the contract hour belong to the previous reporting day:
                    // with a contract hour of 10, a row time at hour 8 or 10 sends the previous
                    // day, and one at hour 11 sends the same day.
                    var date = data.EquipTask.RowKey.GetTime();
                    var contractHour = data.EquipTask.TableContractTime.ContractTime.TimeSpan.Hours;
                    if (date.Hour <= contractHour)
                        date = date.AddDays(-1);
                    request.Add((byte)date.Day);
                    request.Add((byte)date.Month);
                    request.Add((byte)(date.Year - 2000));
                    // The password must convert to at least two bytes, and they are sent in
                    // reverse order with index 1 first.
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
                else if (IsReceivedWholeArchive == false)
                {
                    request.Add(0x46);
                    request.Add(0x01);
                    request.Add((byte)(sysNumber + 1));
                    request.Add(0x01);
                    var date = data.EquipTask.RowKey.GetTime();
                    var contractHour = data.EquipTask.TableContractTime.ContractTime.TimeSpan.Hours;
                    if (date.Hour <= contractHour)
                        date = date.AddDays(-1);
                    request.Add((byte)date.Day);
                    request.Add((byte)date.Month);
                    request.Add((byte)(date.Year - 2000));
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
                else if (IsReceivedWholeArchive == true)
                {
                    request.Add(0x46);
                    request.Add(0x04);
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
            }
            else
            {
                if (IsReceivedArchiveStart == false)
                {
                    request.Add(0x46);
                    request.Add(0x00);
                    request.Add((byte)(sysNumber + 1));
                    request.Add(0x00);
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
                else if (IsReceivedWholeArchive == false)
                {
                    request.Add(0x46);
                    request.Add(0x00);
                    request.Add((byte)(sysNumber + 1));
                    request.Add(0x01);
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
                else if (IsReceivedWholeArchive == true)
                {
                    request.Add(0x46);
                    request.Add(0x04);
                    var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                    request.Add(passwordArr[1]);
                    request.Add(passwordArr[0]);
                }
            }
        }
        /// <summary>
        /// Builds the journal request like the dated archive request, with 0x02 as the second byte
        /// and the same contract-hour shift, and falls back to the same short form after the whole
        /// journal is received.
        /// </summary>
        public void FillRequestJournal(ProcessRequestData data, List<byte> request)
        {
            if (IsReceivedArchiveStart == false)
            {
                request.Add(0x46);
                request.Add(0x02);
                request.Add((byte)(sysNumber + 1));
                request.Add(0x00);
                var date = data.EquipTask.RowKey.GetTime();
                var contractHour = data.EquipTask.TableContractTime.ContractTime.TimeSpan.Hours;
                if (date.Hour <= contractHour)
                    date = date.AddDays(-1);
                request.Add((byte)date.Day);
                request.Add((byte)date.Month);
                request.Add((byte)(date.Year - 2000));
                var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                request.Add(passwordArr[1]);
                request.Add(passwordArr[0]);
            }
            else if (IsReceivedWholeArchive == false)
            {
                request.Add(0x46);
                request.Add(0x02);
                request.Add((byte)(sysNumber + 1));
                request.Add(0x01);
                var date = data.EquipTask.RowKey.GetTime();
                var contractHour = data.EquipTask.TableContractTime.ContractTime.TimeSpan.Hours;
                if (date.Hour <= contractHour)
                    date = date.AddDays(-1);
                request.Add((byte)date.Day);
                request.Add((byte)date.Month);
                request.Add((byte)(date.Year - 2000));
                var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                request.Add(passwordArr[1]);
                request.Add(passwordArr[0]);
            }
            else if (IsReceivedWholeArchive == true)
            {
                request.Add(0x46);
                request.Add(0x04);
                var passwordArr = HexString.ToBytes(ref data.EquipTask.Equip.EquipDef.Password);
                request.Add(passwordArr[1]);
                request.Add(passwordArr[0]);
            }
        }
        /// <summary>
        /// Advances the download state from one reply; only replies with array format 0x3F are
        /// processed, and others leave every field unchanged. Byte 5 is the number of records in
        /// the reply, and zero ends the current step.
        /// </summary>
        public void ResponseAnswer(ProcessResponseData data)
        {
            var responseCode = data.ResponseData[5];
            if (data.EquipTask.ReqParam.ArrayFormat == 0x3F)
            {
                if (data.EquipTask.ReqParam.ParamNumber == 1500)
                {
                    if (IsReceivedArchiveStart == false)
                    {
                        if (responseCode == 0)
                            needRetry = false;
                        else
                        {
                            // The first record's date becomes the oldest stamp; if it cannot be
                            // parsed, nothing is stored and the flags stay put, so the same start
                            // request is built again.
                            var date = GetCleanedRecordData(data, 0);
                            if (FillDateTime(date, out var archiveDate))
                            {
                                OldestRecordStamp = new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)archiveDate);
                                FillResponseArchiveDictionary(data);
                                IsReceivedArchiveStart = true;
                                needRetry = true;
                            }
                        }
                    }
                    else if (IsReceivedWholeArchive == false)
                    {
                        if (responseCode == 0)
                        {
                            IsReceivedWholeArchive = true;
                            needRetry = false;
                        }
                        else
                        {
                            FillResponseArchiveDictionary(data);
                            needRetry = true;
                        }
                    }
                    else if (IsReceivedWholeArchive == true)
                    {
                        // After the whole archive is in, only a stamp that is not stored and is
                        // older than OldestRecordStamp clears both flags and restarts the
                        // download; stamps already stored or newer change nothing.
                        ArchiveTimeStamp dataBuffStamp = data.EquipTask.TimeStampRow;
                        if (ArchiveResponsesDictionary.ContainsKey(dataBuffStamp) == false)
                        { //если получили отсутствующий архив ( до начала )
                            if (dataBuffStamp < OldestRecordStamp)
                            {//значит получен новый архив до начала старого
                                needRetry = true;
                                IsReceivedArchiveStart = false;
                                IsReceivedWholeArchive = false;
                            }
                        }
                    }
                }
                else
                {
                    // Other parameters store records without tracking an oldest stamp, and once
                    // the whole archive is received, further replies change nothing.
                    if (IsReceivedArchiveStart == false)
                    {
                        if (responseCode == 0)
                            needRetry = false;
                        else
                        {
                            FillResponseArchiveDictionary(data);
                            IsReceivedArchiveStart = true;
                            needRetry = true;
                        }
                    }
                    else if (IsReceivedWholeArchive == false)
                    {
                        if (responseCode == 0)
                        {
                            IsReceivedWholeArchive = true;
                            needRetry = false;
                        }
                        else
                        {
                            FillResponseArchiveDictionary(data);
                            needRetry = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the record count from byte 5, parses each record's date and adds the record under
        /// a stamp built from the task span, skipping records with an invalid date. The reply must
        /// hold at least 6 + count × record length bytes, or Array.Copy throws.
        /// </summary>
        private void FillResponseArchiveDictionary(ProcessResponseData data)
        {
            var responseCode = data.ResponseData[5];
            for (int i = 0; i < responseCode; i++)
            {
                var cleanedData = GetCleanedRecordData(data, i);
                if (FillDateTime(cleanedData, out DateTime? archiveDate))
                {
                    var buffArchiveStamp = new ArchiveTimeStamp(data.EquipTask.Span, (DateTime)archiveDate);
                    if (ArchiveResponsesDictionary.TryGetValue(buffArchiveStamp, out _) == false)
                        ArchiveResponsesDictionary.Add(buffArchiveStamp,
                            new Tuple<DateTime?, byte[]>(archiveDate, cleanedData));
                }
            }
        }
        private byte[] GetCleanedRecordData(ProcessResponseData data, int blockNumber)
        {
            // Records are 33 bytes for array format 0x3F and 12 bytes otherwise, laid end to end
            // after a 6-byte header; block 2 of the 33-byte format starts at 6 + 2 × 33 = 72.
            int structureLength = data.EquipTask.ReqParam.ArrayFormat == 0x3F ? 33 : 12;
            int offset = 6 + blockNumber * structureLength;
            var cleanedData = new byte[structureLength];
            Array.Copy(data.ResponseData, offset, cleanedData, 0, structureLength);
            return cleanedData;
        }
        /// <summary>
        /// Reads minute, hour, day, month and year from the first five bytes, with the year counted
        /// from 2000 and seconds fixed at zero. An impossible value such as month 13 makes the
        /// constructor throw, so false is returned and archiveDate is set to DateTime.MinValue
        /// rather than null.
        /// </summary>
        private bool FillDateTime(byte[] receivedBuffer, out DateTime? archiveDate)
        {
            var year = receivedBuffer[4];
            var mon = receivedBuffer[3];
            var day = receivedBuffer[2];
            var hour = receivedBuffer[1];
            var min = receivedBuffer[0];

            try
            {
                archiveDate = new DateTime(2000 + year, mon, day, hour, min, 0);
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }
    }
}
