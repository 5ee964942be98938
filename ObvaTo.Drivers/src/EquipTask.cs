/*
 * Represents one unit of work against an equipment item, either an archive job or a read of a
 * parameter, and records its result value, error, timing and any result rows. Driver code fills it
 * in, and EquipRequest and EquipBase close it through Complete. Archive rows are converted to
 * contract time through the driver's type information and the equipment settings, and that
 * conversion object is cached per start time and span.
 */
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.ObvaTo3;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvaTo.Drivers
{
    public class EquipTask: EquipTaskBase
    {
        public EquipBase Equip { get; private set; }
        /// <summary>
		/// Менеджер оборудования <para></para>
		/// (EquipManager)
		/// </summary>
		internal EquipManagerDotNet EquipManager { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsOwnedOfGroupConnection { get; set; }
        public bool IsFirstRequestDone { get; set; }
        /// <summary>
        /// Признак что требуется прочитать последнюю запись аварийно-сбросных данных (ПС ОДУ)
        /// </summary>
        public bool IsLastASDVRecord { get; set; }
        public HashSet<object> References { get; set; }
        public int Phase;
        public RangeDef Range { get; set; }
        public ParamDef ReqParam { get; private set; }
        public byte[] RequestData;
        public uint? NoResponse;
        public byte[] ResponseData;
        public ArchJob ArchiveJob;
        public bool RowComplete;
        public object Tag;
        public int Priority;
        /// <summary>
		/// Информация о таблице. <para></para>
		/// (table information)
		/// </summary>
        public TableInfo TableInfo { get; set; }
        private TableContractTimeInfo tableContractTime;
        public override TableContractTimeInfo TableContractTime
        {
            get
            {
                // The cache is rebuilt when empty or when the settings' TimeStart or this task's
                // Span no longer match it; a null result is never kept, so it is recomputed on
                // each access.
                if (tableContractTime == null || tableContractTime.TimeStart != Equip.EquipDef.Settings.TimeStart || tableContractTime.TableSpan != this.Span)
                {
                    // Yields null when the driver has no type information, TableInfo is unset or
                    // Span is empty.
                    return tableContractTime = Equip.Driver?.EquipTypeInfo != null && TableInfo != null && Span != ArchiveTimeSpan.Empty ? 
                        Equip.Driver.EquipTypeInfo.GetTableContractTime(Equip.EquipDef.Settings, new TableInfoBag(TableInfo, Span)) : null;
                }
                else
                {
                    return tableContractTime;
                }
            }
        }

        public TableKey GetContractRowKey()
        {
            // Only default keys with a known contract time and a set row time stamp are converted;
            // everything else returns RowKey unchanged.
            if (RowKey != null && RowKey.Type == TableKeyTypeEnum.Default && TableContractTime != null && TimeStampRow != ArchiveTimeStamp.Empty)
            {
                var rowTimeType = Equip.Driver.EquipTypeInfo.GetTableRowTimeType(TableInfo);
                if (rowTimeType == TableRowTimeTypeEnum.End || rowTimeType == TableRowTimeTypeEnum.Begin)
                {
                    // As written, rows stamped at their end get the contract start time and rows
                    // stamped at their begin get the contract end time; other row time types keep
                    // RowKey.
                    return new TableKey(rowTimeType == TableRowTimeTypeEnum.End ? 
                        TableContractTime.ArchiveToContractStartTime(this.TimeStampRow) : 
                        TableContractTime.ArchiveToContractEndTime(this.TimeStampRow));
                }
            }
            return RowKey;
        }

        public ArchiveTimeStampInterval ArchiveRange { get; set; }
        public List<Row> Rows = new List<Row>();
        public ErrorEnum Error { get; private set; }
        public List<byte> TempData { get; private set; }
        public TimeSpan? BreakConnectionTimeout { get; set; }
		/// <summary>
        /// Метка начала выполнения задачи
        /// </summary>
        public uint? RequestTimeStamp { get; set; }
        /// <summary>
        /// Метка окончания выполнения задачи
        /// </summary>
        public uint? ResponseTimeStamp { get; private set; }
        /// <summary>
        /// Время начала выполнения задачи
        /// </summary>
        public DateTimeOffset? RequestTime { get; private set; }
        /// <summary>
        /// Время окончания выполнения задачи
        /// </summary>
        public DateTimeOffset? ResponseTime { get; private set; }

        public EquipTask(EquipBase equip, ArchJob archiveJob):base()
        {
            Error = ErrorEnum.Unknown;
            Equip = equip;
            References = new HashSet<object>();
            TempData = new List<byte>();
            ReqParam = new ParamDef();
            ArchiveJob = archiveJob;
        }

        public EquipTask(EquipBase equip, ParamDef myPar) : base()
        {
            Error = ErrorEnum.Unknown;
            Equip = equip;
            References = new HashSet<object>();
            TempData = new List<byte>();
            ReqParam = new ParamDef(myPar);
        }

        public void ClearError()
        {
            Error = ErrorEnum.Unknown;
        }

		public void Complete(ErrorEnum error)
        {
            // A response time is passed only when the task was started, so unstarted tasks get no
            // timing.
            Complete(error, RequestTimeStamp != null ? System.DateTimeOffset.Now : (System.DateTimeOffset?)null);
        }

        public void Complete(ErrorEnum error, DateTimeOffset? responseTime)
        {
            // Timing is recorded on the first completion that carries a time; later calls leave it
            // untouched.
            if (ResponseTimeStamp == null && responseTime != null)
            {
                ResponseTimeStamp = VspCommonHelper.GetTickCount();
                ResponseTime = responseTime.Value;
                if (RequestTimeStamp != null)
                {
                    // Tick counts are unsigned, so in unchecked arithmetic a counter rollover
                    // still gives the elapsed span. Example: request 1000, response 1250 gives
                    // 250, so RequestTime is ResponseTime minus 250 ms.
                    var dt = ResponseTimeStamp.Value - RequestTimeStamp.Value;
                    RequestTime = ResponseTime.Value.AddMilliseconds(-(long)dt);
                }
            }
            // Success only stores the error code and leaves Value, Rows and Phase as they are.
            if (error == ErrorEnum.Ok)
            {
                Error = error;
                return;
            }
            // A parameter with ArrayCode 0 carries the failure as its error description in Value
            // and returns before Phase changes.
            if (ReqParam.ArrayCode == 0)
            {
                Error = error;
                Value = error.GetDescription();
                return;
            }
            else
            {
                if (RowKey == null)
                {
                    Error = error;
                    Value = error.GetDescription();
                }
                else
                {
                    Error = error;
                    Value = error.GetDescription();
                    var row = new Row(RowKey);
                    row.Result = error;
                    row.Value = error.GetDescription();
                    this.Rows.Add(row);
                }
            }
            // Reached only for failures of parameters with a nonzero ArrayCode, with or without a
            // row key.
            Phase = 100;
        }
    }
}
