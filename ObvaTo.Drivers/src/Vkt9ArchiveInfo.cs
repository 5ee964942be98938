/*
 * Maps abstract archive kinds, numbered 1500 to 1519, to device-specific numbers, and carries the
 * state of one archive read. GetParamIdByArchiveType picks a parameter id table by equipment type,
 * and GetRealArchiveCode picks an archive number table, with TVK devices using their own
 * numbering. Either lookup yields 0 for an unknown device or an unmapped kind. Vkt9ArchiveBagInfo
 * groups an archive description with its request list and with responses grouped by timestamp and
 * an integer key, and Vkt9ArchiveRequestInfo describes a single request.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.Collections.Generic;

    using ObvaTo.Data;

    /// <summary>
    /// Holds the working state of one archive read: the archive description, the list of requests
    /// and the responses, keyed first by record timestamp and then by an integer key.
    /// </summary>
    internal class Vkt9ArchiveBagInfo
    {
        /// <summary>
        /// ArchiveInfo and both collections start non-null. Requests and Responses have private
        /// setters, so outside code can only fill them, not replace them.
        /// </summary>
        internal Vkt9ArchiveBagInfo()
        {
            this.ArchiveInfo = new Vkt9ArchiveInfo();
            this.Requests = new List<Vkt9ArchiveRequestInfo>();
            this.Responses = new Dictionary<ArchiveTimeStamp, Dictionary<int,byte[]>>();
        }

        internal Vkt9ArchiveInfo ArchiveInfo { get; set; }

        internal bool HourReadFlag { get; set; }

        internal DateTime? HourDate { get; set; }

        internal int CurrentRequestNumber { get; set; }

        internal List<Vkt9ArchiveRequestInfo> Requests { get; private set; }

        internal Dictionary<ArchiveTimeStamp, Dictionary<int, byte[]>> Responses { get; private set; }
    }

    public class Vkt9ArchiveInfo
    {
        public const int ArchiveCommonHour = 1500;
        public const int ArchiveCommonDay = 1501;
        public const int ArchiveCommonMonth = 1502;
        public const int ArchiveTs1Hour = 1503;
        public const int ArchiveTs1Day = 1504;
        public const int ArchiveTs1Month = 1505;
        public const int ArchiveTs2Hour = 1506;
        public const int ArchiveTs2Day = 1507;
        public const int ArchiveTs2Month = 1508;
        public const int ArchiveCommonTotalDay = 1509;
        public const int ArchiveCommonTotalMonth = 1510;
        public const int ArchiveTs1TotalDay = 1511;
        public const int ArchiveTs1TotalMonth = 1512;
        public const int ArchiveTs2TotalDay = 1513;
        public const int ArchiveTs2TotalMonth = 1514;
        public const int ArchiveSummaryHour = 1515;
        public const int ArchiveSummaryDay = 1516;
        public const int ArchiveSummaryMonth = 1517;
        public const int LogArchive = 1518;
        public const int NsArchive = 1519;

        /// <summary>
        /// In the default archive numbers, each period maps to the same number whether the archive
        /// is common, Ts1 or Ts2. The summary kinds have no entry and so resolve to 0. For example,
        /// ArchiveTs2Day gives 1 and LogArchive gives 5.
        /// </summary>
        private readonly Dictionary<int, int> _innerTypeArchiveMap = new Dictionary<int, int>() {
            { ArchiveCommonHour, 0 },
            { ArchiveCommonDay, 1 },
            { ArchiveCommonTotalDay, 3 },
            { ArchiveCommonMonth, 2 },
            { ArchiveCommonTotalMonth, 6 },
            { ArchiveTs1Hour, 0 },
            { ArchiveTs2Hour, 0 },
            { ArchiveTs1Day, 1 },
            { ArchiveTs2Day, 1 },
            { ArchiveTs1Month, 2 },
            { ArchiveTs2Month, 2 },
            { ArchiveTs1TotalDay, 3 },
            { ArchiveTs2TotalDay, 3 },
            { ArchiveTs1TotalMonth, 6 },
            { ArchiveTs2TotalMonth, 6 },
            { LogArchive, 5 },
            { NsArchive, 4 },
        };

        /// <summary>
        /// TVK numbering differs from the default for the last three kinds: total month is 4, NS is
        /// 5 and log is 6, instead of 6, 4 and 5. The Ts1 and Ts2 kinds are absent.
        /// </summary>
        private readonly Dictionary<int, int> _innerTypeArchiveMap_TVK = new Dictionary<int, int>() {
            { ArchiveCommonHour, 0 },
            { ArchiveCommonDay, 1 },
            { ArchiveCommonMonth, 2 },
            { ArchiveCommonTotalDay, 3 },
            { ArchiveCommonTotalMonth, 4 },
            { NsArchive, 5 },
            { LogArchive, 6 }
        };

        /// <summary>
        /// For VKT_9, summary hour, day and month share the parameter ids of the common archives,
        /// 84002 to 84004.
        /// </summary>
        private static readonly Dictionary<int, int> _innerMapVKT_9 = new Dictionary<int, int>()
        {
            {ArchiveCommonHour,84002 },
            {ArchiveCommonDay,84003 },
            {ArchiveCommonTotalDay,84005 },
            {ArchiveCommonMonth,84004 },
            {ArchiveCommonTotalMonth,84008 },
            {ArchiveTs1Hour,84544 },
            {ArchiveTs2Hour,84545 },
            {ArchiveTs1Day,84546 },
            {ArchiveTs2Day,84547 },
            {ArchiveTs1Month,84548 },
            {ArchiveTs2Month,84549 },
            {ArchiveTs1TotalDay, 84550 },
            {ArchiveTs2TotalDay,84551 },
            {ArchiveTs1TotalMonth,84552 },
            {ArchiveTs2TotalMonth,84553 },
            { ArchiveSummaryHour, 84002 },
            { ArchiveSummaryDay, 84003 },
            { ArchiveSummaryMonth, 84004 },
            { LogArchive, 84007 },
            { NsArchive, 84006 } 
        };

        /// <summary>
        /// TMK_N90 likewise reuses the common ids for its summary kinds.
        /// </summary>
        private static readonly Dictionary<int, int> _innerMapTMK_N90 = new Dictionary<int, int>()
        {
            {ArchiveCommonHour,189002 },
            {ArchiveCommonDay,189003 },
            {ArchiveCommonTotalDay,189005 },
            {ArchiveCommonMonth,189004 },
            {ArchiveCommonTotalMonth,189008 },
            {ArchiveTs1Hour,189502 },
            {ArchiveTs2Hour,189503 },
            {ArchiveTs1Day,189504 },
            {ArchiveTs2Day,189505 },
            {ArchiveTs1Month,189506 },
            {ArchiveTs2Month,189507 },
            {ArchiveTs1TotalDay, 189508 },
            {ArchiveTs2TotalDay,189509 },
            {ArchiveTs1TotalMonth,189510 },
            {ArchiveTs2TotalMonth,189511 },
            { ArchiveSummaryHour, 189002 },
            { ArchiveSummaryDay, 189003 },
            { ArchiveSummaryMonth, 189004 },
            { LogArchive, 189007 },
            { NsArchive, 189006 }
        };

        /// <summary>
        /// TMK_N60 has no Ts2 entries, so those kinds resolve to 0, and it gives its summary kinds
        /// ids of their own.
        /// </summary>
        private static readonly Dictionary<int, int> _innerMapTMK_N60 = new Dictionary<int, int>()
        {
            {ArchiveCommonHour,203002 },
            {ArchiveCommonDay,203003 },
            {ArchiveCommonTotalDay,203005 },
            {ArchiveCommonMonth,203004 },
            {ArchiveCommonTotalMonth,203008 },
            {ArchiveTs1Hour,203353 },
            {ArchiveTs1Day,203354 },
            {ArchiveTs1Month,203355 },
            {ArchiveTs1TotalDay, 203356 },
            {ArchiveTs1TotalMonth,203357 },
            { ArchiveSummaryHour, 203358 },
            { ArchiveSummaryDay, 203359 },
            { ArchiveSummaryMonth, 203360 },
            { LogArchive, 203007 },
            { NsArchive, 203006 }
        };

        /// <summary>
        /// Only four kinds exist here; any other kind resolves to 0.
        /// </summary>
        private static readonly Dictionary<int, int> _innerMapTMK_MasterFlow_MF_Ix = new Dictionary<int, int>()
        {
            { ArchiveCommonHour,204029 },
            { ArchiveCommonDay,204030 },
            { ArchiveCommonMonth,204031 },
            { LogArchive, 204033 }
        };

        /// <summary>
        /// The TVK maps have no hour summary and no Ts1 or Ts2 entries.
        /// </summary>
        private static readonly Dictionary<int, int> _innerMapTVK_01 = new Dictionary<int, int>()
        {
            {ArchiveCommonHour,232580 },
            {ArchiveCommonDay,232581 },
            {ArchiveCommonMonth,232582 },
            {ArchiveCommonTotalDay,232583 },
            {ArchiveCommonTotalMonth,232584 },
            { ArchiveSummaryDay, 232585 },
            { ArchiveSummaryMonth, 232586 },
        };

        private static readonly Dictionary<int, int> _innerMapTVK_02 = new Dictionary<int, int>()
        {
            {ArchiveCommonHour,233580 },
            {ArchiveCommonDay,233581 },
            {ArchiveCommonMonth,233582 },
            {ArchiveCommonTotalDay,233583 },
            {ArchiveCommonTotalMonth,233584 },
            { ArchiveSummaryDay, 233585 },
            { ArchiveSummaryMonth, 233586 },
        };

        public int PageNumber { get; set; }

        public bool IsSummaryArchive { get; set; }

        internal TableKey RowKey { get; set; }

        internal int BlockNumber { get; set; }


        /// <summary>
        /// The equipment type is resolved first, and the switch uses the code it returns. An
        /// unknown type, a code without a map, or a kind missing from the map leaves 0, since
        /// TryGetValue writes 0 on a miss. ArchiveSummaryDay for VKT_9 gives 84003, the same id as
        /// the common day archive.
        /// </summary>
        public static int GetParamIdByArchiveType(int archiveType, EquipTypeCodeEnum equipTypeCode)
        {
            var result = 0;
            var equipTypeInfo = EquipTypeHelper.FindEquipType(equipTypeCode);
            if (equipTypeInfo != null)
            {
                switch (equipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.VKT_9:
                        {
                            _innerMapVKT_9.TryGetValue(archiveType, out result);
                            break;
                        }
                    case EquipTypeCodeEnum.TMK_N90:
                        {
                            _innerMapTMK_N90.TryGetValue(archiveType, out result);
                            break;
                        }
                    case EquipTypeCodeEnum.TMK_N60:
                        {
                            _innerMapTMK_N60.TryGetValue(archiveType, out result);
                            break;
                        }
                    // TMK_Mass and MasterFlow_MF_Ix share one map.
                    case EquipTypeCodeEnum.TMK_Mass:
                    case EquipTypeCodeEnum.MasterFlow_MF_Ix:
                        {
                            _innerMapTMK_MasterFlow_MF_Ix.TryGetValue(archiveType, out result);
                            break;
                        }
                    case EquipTypeCodeEnum.TVK_01:
                        {
                            _innerMapTVK_01.TryGetValue(archiveType, out result);
                            break;
                        }
                    case EquipTypeCodeEnum.TVK_02:
                        {
                            _innerMapTVK_02.TryGetValue(archiveType, out result);
                            break;
                        }
                }
            }
            
            return result;
        }

        /// <summary>
        /// TVK_01 and TVK_02 use the TVK numbering, and every other type that is found uses the
        /// default map; an unfound type gives 0. LogArchive gives 6 for TVK and 5 otherwise, and
        /// ArchiveSummaryHour gives 0 in both.
        /// </summary>
        public int GetRealArchiveCode(int archiveNumber, EquipTypeCodeEnum equipTypeCode)
        {
            var result = 0;
            var equipTypeInfo = EquipTypeHelper.FindEquipType(equipTypeCode);
            if (equipTypeInfo != null)
            {
                switch (equipTypeInfo.Code)
                {
                    case EquipTypeCodeEnum.TVK_01:
                    case EquipTypeCodeEnum.TVK_02:
                        {
                            this._innerTypeArchiveMap_TVK.TryGetValue(archiveNumber, out result);
                            break;
                        }
                    default:
                        {
                            this._innerTypeArchiveMap.TryGetValue(archiveNumber, out result);
                            break;
                        }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Describes one device request by algorithm code and parameter number. Size is 0 when the
    /// constructor is not given one.
    /// </summary>
    public class Vkt9ArchiveRequestInfo
    {
        public Vkt9ArchiveRequestInfo(int algorithmCode, int paramNumber, int size = 0)
        {
            AlgorithmCode = algorithmCode;
            ParamNumber = paramNumber;
            this.Size = size;
        }

        public int AlgorithmCode { get; set; }

        public int ParamNumber { get; set; }

        public int Size { get; set; }
    }
}
