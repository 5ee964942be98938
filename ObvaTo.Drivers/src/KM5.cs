/*
 * Maps a device's archive and journal records to named fields, and builds and decodes the byte
 * requests and replies used to read them. KM5Field holds fixed tables of field names and
 * positions, chosen by model number, the Version setting and a channel number. The intersection
 * methods cut a caller's TableFieldInfo list down to those names, in table order. KM5TagInfo keeps
 * per-task state across a two-step archive exchange: the first request sends a start date, and its
 * reply supplies SearchIndex and sets NeedRetry. The second request sends that index back, and the
 * record's BCD date is then parsed; Refresh returns to the first step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;


namespace ObvaTo.Drivers {
    /// <summary>
    /// Pairs a field name with the position that GetPositionByName hands back for that name.
    /// </summary>
    public class KM5Field {
        private string name { get; }
        private int position { get; }

        public KM5Field(string name, int position) {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.position = position;
        }

        /// <summary>
        /// Keeps each field from fields whose Name equals a header of the selected archive layout,
        /// in header order rather than the order of fields. Headers with no matching field are
        /// dropped, and if two fields share a name the first one wins. hsNumber is passed on as the
        /// channel used by model 7.
        /// </summary>
        public static List<TableFieldInfo> GetIntersectionOfArchiveFieldsByVersion(int model, ProcessRequestData data, IEnumerable<TableFieldInfo> fields, int hsNumber) {
            var result = new List<TableFieldInfo>();

            var archiveFieldHeaders = GetKM5ArchiveFieldHeaders(model, data, hsNumber);
            if (archiveFieldHeaders == null)
                return null;

            foreach (var header in archiveFieldHeaders) {
                var fieldInfo = fields.FirstOrDefault(f => f.Name == header);
                if (fieldInfo != null)
                    result.Add(fieldInfo);
            }

            return result;
        }

        public static string[] GetKM5ArchiveFieldHeaders(int model, ProcessRequestData data, int hsNumber) {
            return GetAllNames(GetKM5ArchiveFieldsByVersion(model, data, hsNumber));
        }

        /// <summary>
        /// A Version setting containing "RM-5" is checked before model, so for such devices model
        /// and ch are ignored. Otherwise model 1 to 7 selects a table. Any other model sets
        /// ReadFieldsStructureFailed on data and returns an empty array, so callers get no headers
        /// rather than null.
        /// </summary>
        public static KM5Field[] GetKM5ArchiveFieldsByVersion(int model, ProcessRequestData data, int ch) {
            if (data.EquipTask.Equip.EquipDef.Settings["Version"].Contains("RM-5")) {
                return new[] {
                    new KM5Field("tприб", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("P1", 17),
                    new KM5Field("M1", 41),
                    new KM5Field("V1", 53),
                    new KM5Field("Vи", 49),
                    new KM5Field("Tр", 65)
                };
            }


            switch (model) {
                case 1:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("P1", 17),
                    new KM5Field("P2", 21),
                    new KM5Field("M1", 41),
                    new KM5Field("M2", 45),
                    new KM5Field("V1", 53),
                    new KM5Field("Vи", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65)
                    };
                // Model 2 is the model 1 layout plus V2 at position 57.
                case 2:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("P1", 17),
                    new KM5Field("P2", 21),
                    new KM5Field("M1", 41),
                    new KM5Field("M2", 45),
                    new KM5Field("V1", 53),
                    new KM5Field("V2", 57),
                    new KM5Field("Vи", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65),
                    };
                // Models 3 and 4 share one layout: model 2's plus t3 at 37 and P3 at 25.
                case 3:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("t3", 37),
                    new KM5Field("P1", 17),
                    new KM5Field("P2", 21),
                    new KM5Field("P3", 25),
                    new KM5Field("M1", 41),
                    new KM5Field("M2", 45),
                    new KM5Field("V1", 53),
                    new KM5Field("V2", 57),
                    new KM5Field("Vи", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65)
                    };
                case 4:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("t3", 37),
                    new KM5Field("P1", 17),
                    new KM5Field("P2", 21),
                    new KM5Field("P3", 25),
                    new KM5Field("M1", 41),
                    new KM5Field("M2", 45),
                    new KM5Field("V1", 53),
                    new KM5Field("V2", 57),
                    new KM5Field("Vи", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65)
                    };
                // Model 5 gives position 25 to t3 and 49 to Qгвс, puts t4 at 37, and has no P3 or
                // Vи.
                case 5:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("t3", 25),
                    new KM5Field("t4", 37),
                    new KM5Field("P1", 17),
                    new KM5Field("P2", 21),
                    new KM5Field("M1", 41),
                    new KM5Field("M2", 45),
                    new KM5Field("V1", 53),
                    new KM5Field("V2", 57),
                    new KM5Field("Qгвс", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65)
                    };
                // Model 6 matches model 5, except that positions 53 and 57 carry M3 and M4 instead
                // of V1 and V2.
                case 6:
                    return new[] {
                    new KM5Field("tа", 13),
                    new KM5Field("t1", 29),
                    new KM5Field("t2", 33),
                    new KM5Field("t3", 25),
                    new KM5Field("t4", 37),
                    new KM5Field("P1",17),
                    new KM5Field("P2",21),
                    new KM5Field("M1",41),
                    new KM5Field("M2",45),
                    new KM5Field("M3", 53),
                    new KM5Field("M4", 57),
                    new KM5Field("Qгвс", 49),
                    new KM5Field("Q", 61),
                    new KM5Field("Tр", 65)
                    };
                // Every name carries the channel as a suffix, so ch 2 yields "t1_2" and "Q_2".
                // This layout uses tприб at 13 and has no Vи.
                case 7:
                    return new[] {
                        new KM5Field("tприб_" + ch, 13),
                        new KM5Field("t1_" + ch, 29),
                        new KM5Field("t2_" + ch, 33),
                        new KM5Field("t3_" + ch, 37),
                        new KM5Field("P1_" + ch, 17),
                        new KM5Field("P2_" + ch, 21),
                        new KM5Field("P3_" + ch, 25),
                        new KM5Field("M1_" + ch, 41),
                        new KM5Field("M2_" + ch, 45),
                        new KM5Field("V1_" + ch, 53),
                        new KM5Field("V2_" + ch, 57),
                        new KM5Field("Q_" + ch, 61),
                        new KM5Field("Tр_" + ch, 65)
                    };
                default:
                    data.Error = ErrorEnum.ReadFieldsStructureFailed;
                    return new KM5Field[0];
            }
        }

        /// <summary>
        /// Same filtering as the archive intersection, applied to the journal layout chosen by the
        /// firmware version.
        /// </summary>
        public static List<TableFieldInfo> GetIntersectionOfJournalFieldsByVersion(ProcessRequestData data, IEnumerable<TableFieldInfo> fields) {
            var result = new List<TableFieldInfo>();

            var journalFieldHeaders = GetKM5JournalFieldHeaders(data);
            if (journalFieldHeaders == null)
                return null;

            foreach (var header in journalFieldHeaders) {
                var fieldInfo = fields.FirstOrDefault(f => f.Name == header);
                if (fieldInfo != null)
                    result.Add(fieldInfo);
            }

            return result;
        }

        public static string[] GetKM5JournalFieldHeaders(ProcessRequestData data) {
            return GetAllNames(GetKM5JournalFieldsByVersion(data));
        }

        public static KM5Field[] GetKM5JournalFieldsByVersion(ProcessRequestData data) {
            // The first two entries of the parsed Version setting are used as major and minor. A
            // null result sets ReadFieldsStructureFailed and yields an empty layout.
            var result = EquipTypeInfo.GetVersionParts(data.EquipTask.Equip.EquipDef.Settings["Version"], 2, 2);
            if (result == null) {
                data.Error = ErrorEnum.ReadFieldsStructureFailed;
                return new KM5Field[0];
            }

            var version = new Version(result[0], result[1]);
            // System.Version compares part by part. Parts 1 and 96 give 1.96, which is below 1.97
            // and returns only the two fault fields. Parts 1 and 100 give 1.100, which is above
            // 1.97 and adds Спец_признак at position 9. Both fault fields share position 5.
            if (version < new Version(1, 97))
                return new[] {
                       new KM5Field("НС", 5),
                       new KM5Field("Флаг_устр_НС", 5),
                        };
            else
                return new[] {
                       new KM5Field("НС", 5),
                       new KM5Field("Флаг_устр_НС", 5),
                       new KM5Field("Спец_признак", 9),
                       };
        }

        /// <summary>
        /// Projects the names in table order; both header methods use it.
        /// </summary>
        static string[] GetAllNames(IEnumerable<KM5Field> fields) {
            return fields.Select(f => f.name).ToArray();
        }

        /// <summary>
        /// Returns the position of the first field with exactly that name; -1 marks a name that is
        /// not in the table.
        /// </summary>
        public static int GetPositionByName(IEnumerable<KM5Field> fields, string name) {
            var field = fields.FirstOrDefault(f => f.name == name);
            if (field != null)
                return field.position;
            else
                return -1;
        }
    }

    public class KM5TagInfo {
        int hSNumber { get; }
        /// <summary>
        /// When true, the archive commands become 0x34 and 0x41 instead of 0x3D and 0x44; Refresh
        /// leaves this flag as it is.
        /// </summary>
        public bool needOldCommand = false;
        /// <summary>
        /// Becomes true once the first archive reply has supplied SearchIndex, and decides which of
        /// the two archive requests FillRequestArchive builds.
        /// </summary>
        public bool IsReceivedTaskNumber = false;
        /// <summary>
        /// Set by the archive date parser when a record's hour is not 24 on a table other than
        /// 1500; only Refresh clears it.
        /// </summary>
        public bool IncorrectRowEndDate = false;
        /// <summary>
        /// Record index taken from the first archive reply and sent back, low byte first, in the
        /// second request.
        /// </summary>
        public ushort SearchIndex = 0;
        bool needRetry;
        /// <summary>
        /// Date parsed from the latest second-step reply; it stays null when that parse fails.
        /// </summary>
        public DateTime? RequiredArchiveDate;

        public byte[] ReceivedBuffer;

        public static byte[] CommandsNew = { 0x3A, 0x3B, 0x3D, 0x44 };

        public KM5TagInfo(int hSNumber) {
            this.hSNumber = hSNumber;
        }

        public bool NeedRetry() {
            return this.needRetry;
        }

        /// <summary>
        /// Returns the state to the first archive step for a new row; needOldCommand and the
        /// constructor's number are kept.
        /// </summary>
        public void Refresh() {
            needRetry = false;
            RequiredArchiveDate = null;
            SearchIndex = 0;
            IsReceivedTaskNumber = false;
            ReceivedBuffer = null;
            IncorrectRowEndDate = false;
        }

        /// <summary>
        /// request must already hold at least ten bytes for the first step and eight for the
        /// second, because bytes are written by index. Bytes 0 to 3 are left as the caller set
        /// them.
        /// </summary>
        public void FillRequestArchive(ProcessRequestData data, List<byte> request) {
            if (!IsReceivedTaskNumber) {
                if (needOldCommand)
                    request[4] = 0x34;
                else
                    request[4] = 0x3D;

                // The table index is ParamNumber minus 1500, cast to a byte: 1502 gives 2. 1500
                // gives 0, which also forces the hour-24 form below.
                request[5] = (byte)(data.EquipTask.ReqParam.ParamNumber - 1500);
                var startDateTime = data.EquipTask.RowKey.GetTime();
                var incorrectTime = false;
                // A start exactly at midnight is sent as the previous day. If the version lacks
                // "new", or the index is 0, the hour byte becomes 24, so 00:00 on the 1st of a
                // month goes out as the previous month's last day at hour 24. Otherwise the
                // previous day is sent with hour 0.
                if (startDateTime.Hour == 0 && startDateTime.Minute == 0 && startDateTime.Second == 0) {
                    if (!data.EquipTask.Equip.EquipDef.Settings.Version.Contains("new") || request[5] == 0) {
                        incorrectTime = true;
                        startDateTime = startDateTime.AddDays(-1);
                        startDateTime = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, startDateTime.Hour, startDateTime.Minute, startDateTime.Second);
                    } else {
                        incorrectTime = false;
                        startDateTime = startDateTime.AddDays(-1);
                        startDateTime = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, 0, startDateTime.Minute, startDateTime.Second);
                    }
                }

                // Day, month, two-digit year and hour are packed as BCD, so day 15 is sent as
                // 0x15.
                request[6] = (byte)BitwiseHelper.Dec2Bcd(startDateTime.Day);
                request[7] = (byte)BitwiseHelper.Dec2Bcd(startDateTime.Month);
                // Years 1970 to 1999 have 1900 subtracted and later years have 2000 subtracted, so
                // 2023 is sent as 0x23. Earlier years leave byte 8 as the caller set it.
                if (startDateTime.Year >= 1970 && startDateTime.Year <= 1999) {
                    request[8] = (byte)BitwiseHelper.Dec2Bcd(startDateTime.Year - 1900);
                }
                else if (startDateTime.Year > 1999) {
                    request[8] = (byte)BitwiseHelper.Dec2Bcd(startDateTime.Year - 2000);
                }
                request[9] = incorrectTime ? (byte)BitwiseHelper.Dec2Bcd(24) : (byte)BitwiseHelper.Dec2Bcd(startDateTime.Hour);
            } else {
                if (needOldCommand)
                    request[4] = 0x41;
                else
                    request[4] = 0x44;

                request[5] = (byte)(data.EquipTask.ReqParam.ParamNumber - 1500);
                // SearchIndex is sent low byte first: 0x1234 becomes 0x34, then 0x12.
                request[6] = (byte)(SearchIndex & 0xFF);
                request[7] = (byte)((SearchIndex & 0xFF00) >> 8);
            }
        }

        /// <summary>
        /// Journal records are requested by index with command 0x37 and the same table index as
        /// archives. The row key's index is sent low byte first, and bits above 16 are dropped.
        /// </summary>
        public void FillRequestJournal(ProcessRequestData data, List<byte> request) {
            request[4] = 0x37;
            request[5] = (byte)(data.EquipTask.ReqParam.ParamNumber - 1500);
            var recordIndex = data.EquipTask.RowKey.GetIndex();
            request[6] = (byte)(recordIndex & 0xFF);
            request[7] = (byte)((recordIndex & 0xFF00) >> 8);
        }

        /// <summary>
        /// On the first reply, bytes 6 and 7 become SearchIndex and NeedRetry turns true, so the
        /// caller sends the second request. On the second reply, the buffer is copied to
        /// ReceivedBuffer and the date at offset 6 fills RequiredArchiveDate when it decodes.
        /// NeedRetry then turns false, which ends the exchange.
        /// </summary>
        public void ResponseAnswer(ProcessResponseData data) {
            if (!IsReceivedTaskNumber) {
                // BitConverter reads in machine byte order, which on little-endian hosts matches
                // the low-byte-first order used when the index is sent back.
                SearchIndex = BitConverter.ToUInt16(data.ResponseData.Skip(6).Take(2).ToArray(), 0);
                IsReceivedTaskNumber = true;
                needRetry = true;
            } else {
                ReceivedBuffer = new byte[data.ResponseData.Length];
                Array.Copy(data.ResponseData, ReceivedBuffer, data.ResponseData.Length);
                DateTime archiveDateTimeValue;
                if (GetParsedKM5ArchiveDateTimeFromBCD(data, data.ResponseData, 6, out archiveDateTimeValue)) {
                    RequiredArchiveDate = archiveDateTimeValue;
                }
                needRetry = false;
            }
        }

        /// <summary>
        /// Reads a BCD date-time starting at dateTimeOffset. Day, month and year sit at +0 to +2,
        /// byte +3 is skipped, and hour, minute and second sit at +4 to +6; the year is 2000 plus
        /// the decoded value. Hour 24 means the midnight that ends the day, so day 31 of month 12
        /// at hour 24 rolls over to the first day of the next year at 00:00. A short buffer or an
        /// impossible date is caught and reported as false with MinValue.
        /// </summary>
        public static bool GetParsedKM5DateTimeFromBCD(ProcessResponseData data, byte[] receivedBuffer, int dateTimeOffset, out DateTime dateTimeValue) {
            try {
                var additionTimeSpan = new TimeSpan(0, 0, 0, 0);
                var day = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset]);
                var month = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 1]);
                var year = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 2]);
                var hours = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 4]);
                var minutes = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 5]);
                var seconds = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 6]);
                if (hours == 24) {
                    hours = 0;
                    minutes = 0;
                    seconds = 0;
                    additionTimeSpan = TimeSpan.FromDays(1);
                }
                dateTimeValue = new DateTime(2000 + year, month, day, hours, minutes, seconds);
                dateTimeValue += additionTimeSpan;
                return true;
            } catch {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }
        /// <summary>
        /// Decodes the same layout as GetParsedKM5DateTimeFromBCD. In addition, any hour other than
        /// 24 on a table other than 1500 sets IncorrectRowEndDate. The flag is set before the date
        /// is built, so it can stay set even when this method returns false.
        /// </summary>
        public bool GetParsedKM5ArchiveDateTimeFromBCD(ProcessResponseData data, byte[] receivedBuffer, int dateTimeOffset, out DateTime dateTimeValue) {
            try {
                var additionTimeSpan = new TimeSpan(0, 0, 0, 0);
                var day = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset]);
                var month = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 1]);
                var year = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 2]);
                var hours = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 4]);
                var minutes = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 5]);
                var seconds = BitwiseHelper.BcdToDec(receivedBuffer[dateTimeOffset + 6]);
                if (hours == 24) {
                    hours = 0;
                    minutes = 0;
                    seconds = 0;
                    additionTimeSpan = TimeSpan.FromDays(1);
                }
                else if (data.EquipTask.ReqParam.ParamNumber != 1500) {
                    IncorrectRowEndDate = true;
                }
                dateTimeValue = new DateTime(2000 + year, month, day, hours, minutes, seconds);
                dateTimeValue += additionTimeSpan;
                return true;
            } catch {
                dateTimeValue = DateTime.MinValue;
                return false;
            }
        }
    }
}
