/*
 * Represents one communication session over a group connection and the devices polled through it.
 * The session owns its device list and each device owns its tasks. Complete passes one error down
 * to every device and task before emptying the list, while CompleteEquip finishes and drops a
 * single device. Tasks update LastTransaction whenever their stage changes, and per-gateway
 * settings objects are carried here alongside the connection definitions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    internal class TsOpcSession
    {
        /// <summary>
        /// Lets the same thread re-enter the lock, as set by LockRecursionPolicy.SupportsRecursion.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim(nameof(TsOpcSession), LockRecursionPolicy.SupportsRecursion);
        internal GroupConnectionDef GroupConnection { get; private set; }
        internal SipAccountDef SipAccount { get; private set; }
        internal RedirectEndpointDef RedirectEndpoint { get; private set; }
        internal Int32? CommSessionId { get; set; }
        /// <summary>
        /// Null until assigned, which keeps the not-yet-known case apart from true and false;
        /// TransportError follows the same rule.
        /// </summary>
        internal bool? IsAlive { get; set; } = null;
        internal ErrorEnum? TransportError { get; set; } = null;
        internal List<TsOpcEquip> Equips { get; set; }
        internal TsOpcEquipTask CurrentEquipTask { get; set; }
        //Информация о настройках сеанса, для упрощения передачи параметров
        internal AssvSysInfo AssvSysInfo { get; set; }
        internal SpdSysInfo SpdSysInfo { get; set; }
        internal TeleofisSysInfo TeleofisSysInfo { get; set; }
        internal EscoGPRSSysInfo EscoGPRSSysInfo { get; set; }
        internal EldisGPRSSysInfo EldisGPRSSysInfo { get; set; }
        internal GPRSSysInfo GPRSSysInfo { get; set; }
        internal Bars02MultiportGPRSSysInfo Bars02MultiportGPRSSysInfo { get; set; }
        internal UsrGprs730SysInfo UsrGprs730SysInfo { get; set; }
        internal iRZSysInfo iRZSysInfo { get; set; }
        internal BitCordSprutNetGPRSSysInfo BitCordSprutNetSysInfo { get; set; }
        internal PulsarGPRSSysInfo PulsarGPRSSysInfo { get; set; }
        internal RobustelGPRSSysInfo RobustelGPRSSysInfo { get; set; }
        internal EbyteGPRSSysInfo EbyteGPRSSysInfo { get; set; }
        internal LersLiteSysInfo LersLiteSysInfo { get; set; }
        internal LersPlusSysInfo LersPlusSysInfo { get; set; }
        internal Karat902SysInfo Karat902SysInfo { get; set; }
        internal Eldis1203GPRSSysInfo Eldis1203GPRSSysInfo { get; set; }

        /// <summary>
        /// Время последней транзакции (любой: отправка/прием данных)
        /// </summary>
        internal DateTime LastTransaction { get; set; }

        internal TsOpcSession(GroupConnectionDef groupConnection, SipAccountDef account, RedirectEndpointDef redirectEndpoint)
        {
            GroupConnection = groupConnection;
            SipAccount = account;
            RedirectEndpoint = redirectEndpoint;
            Equips = new List<TsOpcEquip>();
        }
        internal void Complete(ErrorEnum error)
        {
            // Each device completes its own tasks, and tasks already complete keep their result;
            // the list is emptied afterwards, so a repeated call does nothing.
            foreach (TsOpcEquip equip in Equips)
            {
                equip.Complete(error);
            }
            Equips.Clear();
        }
        /// <summary>
        /// The device is completed even if it is not in Equips; Remove then simply returns false
        /// and the list is unchanged.
        /// </summary>
        internal void CompleteEquip(TsOpcEquip pollDataEquip, ErrorEnum error)
        {
            pollDataEquip.Complete(error);
            Equips.Remove(pollDataEquip);
        }
    }
}
