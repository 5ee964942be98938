/*
 * Tracks one read or write of a device parameter from creation to result. It copies id, type,
 * value and priority from a TransportTask, then moves through stages whose changes stamp the
 * owning session's activity time. Whichever Complete overload runs first fixes the outcome, and
 * later calls are ignored. Needed and received response counts are recomputed at most once per 500
 * ms unless forced; Prepare and PrepareParts force it.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    internal class TsOpcEquipTask
    {
        public Int32? RequestId; //Id по нумерации прибора
        internal TsOpcEquip Equip { get; private set; }
        /// <summary>
        /// Starts New; Run moves only New to Completion, and once Complete is set neither Run nor
        /// Complete changes it again.
        /// </summary>
        internal TaskStateEnum State { get; private set; } = TaskStateEnum.New;
        /// <summary>
        /// Stays Unknown until one of the Complete overloads runs.
        /// </summary>
        internal ErrorEnum Error { get; private set; } = ErrorEnum.Unknown;
        internal TransportTaskTypeEnum Type { get; private set; }
        internal List<ITsOpcEquipTaskSubscription> Subscriptions { get; private set; } = new List<ITsOpcEquipTaskSubscription>();
        internal int SetParamId { get; private set; }
        internal string Value { get; private set; }
        internal MeasureUnitInfo MeasureUnit { get; private set; }
        internal DateTimeOffset? ResponseTime { get; private set; }
        internal int Priority { get; private set; }
        /// <summary>
        /// Функция смены своего состояния должна менять время последней транзакции сеанса <see cref="TsOpcSession.LastTransaction"/>
        /// </summary>
        private TsOpcEquipTaskStageEnum stage = TsOpcEquipTaskStageEnum.Init;


        /// <summary>
        /// Setting the stage refreshes Equip.Session.LastTransaction with local time, so a stage
        /// change counts as session activity; nothing is stamped when the task has no device or the
        /// device has no session.
        /// </summary>
        internal TsOpcEquipTaskStageEnum Stage
        {
            get
            {
                return stage;
            }
            set
            {
                stage = value;
                if (Equip != null && Equip.Session != null)
                {
                    Equip.Session.LastTransaction = DateTime.Now;
                }
            }
        }
        //Информация для процесса запроса настроек ПУ
        internal EquipSettingProcessInfo EquipSettingProcessInfo { get; set; }
        internal List<RequestDef> EquipSettingResponses { get; set; }
        
        #region Пересчет полноты различных параметров задания
        /// <summary>
        /// Starts at DateTime.MinValue, so the first unforced UpdateCounts call always recomputes.
        /// </summary>
        private DateTime lastUpdateCountsTime { get; set; }
        /// <summary>
        /// Необходимое количество ответов для завершения задания. Вычисляется в <see cref="UpdateCounts(bool)"/>.
        /// </summary>
        internal int ResponseCountNeed { get; private set; }
        /// <summary>
        /// Количество полученных ответов для задания. Вычисляется в <see cref="UpdateCounts(bool)"/>
        /// </summary>
        internal int ResponseCountReceived { get; private set; }
        #endregion
        internal bool IsAsdvFormat { get; set; }
        internal TsOpcEquipTask(TsOpcEquip equip, TransportTask transportTask)
        {
            Equip = equip;
            SetParamId = transportTask.SetParamId;
            Type = transportTask.Type;
            Value = transportTask.WriteValue;
            Priority = transportTask.Priority;
            IsAsdvFormat = false;
        }
        internal void Prepare()
        {
            UpdateCounts(true);
        }
        internal void PrepareParts()
        {
            UpdateCounts(true);
        }
        internal void Run()
        {
            if (State == TaskStateEnum.New)
            {
                State = TaskStateEnum.Completion;
            }
        }
        internal void Complete(ErrorEnum error)
        {
            if (State != TaskStateEnum.Complete)
            {
                // A failed task drops its value and unit, so a write task's value is lost here;
                // ResponseTime keeps whatever it held.
                Value = null;
                MeasureUnit = null;
                State = TaskStateEnum.Complete;
                Error = error;
            }
        }
        internal void Complete(string value, MeasureUnitInfo measureUnitInfo, DateTimeOffset responseTime)
        {
            if (State != TaskStateEnum.Complete)
            {
                Value = value;
                MeasureUnit = measureUnitInfo;
                State = TaskStateEnum.Complete;
                Error = ErrorEnum.Ok;
                ResponseTime = responseTime;
            }
        }
        /// <summary>
        /// With immediately false, a call within 500 ms of the last recomputation returns
        /// unchanged; e.g. calls at 0 ms and 300 ms recompute once, and a third at 600 ms
        /// recomputes again.
        /// </summary>
        internal void UpdateCounts(bool immediately)
        {
            if (immediately == false)
            {
                if ((DateTime.Now - lastUpdateCountsTime).TotalMilliseconds < 500)
                {
                    return;
                }
            }
            lastUpdateCountsTime = DateTime.Now;
            // Only read tasks get counts, one needed and zero received, reset on every
            // recomputation; write tasks keep their earlier values, which start at zero.
            switch (Type)
            {
                case TransportTaskTypeEnum.ReadParam:
                    ResponseCountNeed = 1;
                    ResponseCountReceived = 0;
                    break;
            }
        }

    }
}
