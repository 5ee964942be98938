using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Groups preliminary tasks for one piece of equipment together with a descriptive text. The
    /// list itself cannot be replaced from outside, only its contents changed.
    /// </summary>
    internal class PreTasksInfo
    {
        /// <summary>
        /// Задачи (очередь)
        /// </summary>
        internal List<PreTaskBase> Tasks { get; private set; }
        /// <summary>
        /// Текст описательной информации
        /// </summary>
        internal string InfoText { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        internal PreTasksInfo()
        {
            // The queue starts empty but never null, so callers can add to it without a check.
            Tasks = new List<PreTaskBase>();
        }
    }

    /// <summary>
    /// Оборудование (текущий опрос)
    /// </summary>
    internal class DsEquip : EquipBase
    {
        /// <summary>
        /// Сессия
        /// </summary>
        internal DsSession Session { get; private set; }
        /// <summary>
        /// Задачи (очередь)
        /// </summary>
        public List<DsEquipTask> Tasks { get; private set; }
        /// <summary>
        /// Версия драйвера
        /// </summary>
        internal int DrvVer = 1;
        /// <summary>
        /// Время создания первой задачи
        /// </summary>
        internal DateTime? FirstTaskTimeCreate { get { var c = Tasks.Select(it => it.TimeCreate).ToArray(); return c.Length == 0 ? (DateTime?) null : c.Min();} }
        /// <summary>
        /// Дата и время последнего выполнения задачи DsEquipTaskTypeEnum.PollData
        /// </summary>
        internal DateTime? LastPollDataStartTime { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="session"></param>
        /// <param name="driver"></param>
        /// <param name="equipDef"></param>
        internal DsEquip(DsSession session, Driver driver, EquipDef equipDef) : base(driver, equipDef, session.GroupConnection)
        {
            // FirstTaskTimeCreate reads this list, so it must exist before anything asks for the
            // earliest task time; with no tasks that property returns null.
            Tasks = new List<DsEquipTask>();
            Session = session;
        }

        /// <summary>
        /// Событие OnComplete
        /// </summary>
        /// <param name="error"></param>
        protected override void OnComplete(ErrorEnum error)
        {
            // Every queued task gets the same error code, including ones that never started. The
            // list is emptied afterwards so a second completion of this device has nothing left to
            // complete again.
            Tasks.ForEach(c => c.Complete(error));
            Tasks.Clear();
        }
    }

    /// <summary>
    /// Предзадание - Архивный опрос оборудования
    /// </summary>
    internal class PreTaskPollArchive : PreTaskBase
    {
        /// <summary>
        /// Информация о таблице архива
        /// </summary>
        internal TableInfo TableInfo { get; set; }
        /// <summary>
        /// Глубина архива
        /// </summary>
        internal PollDataTimeBase ArchiveDepth { get; set; }
        /// <summary>
        /// Принудительно опросить настройки оборудования перед получением архива
        /// </summary>
        internal bool ForcePollEquipSettings { get; set; }
        /// <summary>
        /// Разрешено дозаполнить в базе данных данные, отстоящие по времени далеко от текущего и других данных
        /// </summary>
        internal bool AllowFillDataFar { get; set; }
        /// <summary>
        /// Переписать ранее записанные данные
        /// </summary>
        internal bool ArchiveReWrite { get; set; }
        /// <summary>
        /// Записать в базу данных только отсутствующие записи между существующими данными
        /// </summary>
        internal bool ArchiveReWriteMissing { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        internal PreTaskPollArchive() : base(DsEquipTaskTypeEnum.PollData)
        {
        }
    }

    /// <summary>
    /// Сессия связи
    /// </summary>
    internal class DsSession
    {
        /// <summary>
        /// Recursion is allowed so code already holding the session lock can call other members
        /// that take it again without deadlocking on itself.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim("DsSession", System.Threading.LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Группа подключения
        /// </summary>
        internal GroupConnectionDef GroupConnection { get; private set; }
        /// <summary>
        /// Учетная запись DSIP
        /// </summary>
        internal SipAccountDef SipAccount { get; private set; }
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        internal int? CommSessionId { get; set; }
        /// <summary>
        /// Связь есть
        /// </summary>
        internal bool? IsAlive { get; set; }
        /// <summary>
        /// Ошибка транспортного уровня
        /// </summary>
        internal ErrorEnum? TransportError { get; set; }
        /// <summary>
        /// Оборудование
        /// </summary>
        internal List<DsEquip> Equips { get; set; }
        /// <summary>
        /// Текущая задача оборудования
        /// </summary>
        internal DsEquipTask CurrentEquipTask { get; set; }
        #region Информация от SIP абонентов

        #region Т.У. АССВ
        /// <summary>
        /// Информация для Т.У. АССВ
        /// </summary>
        internal AssvSysInfo AssvSysInfo { get; set; }
        #endregion
        #region Т.У. СПД2
        /// <summary>
        /// Информация для Т.У. SPD2
        /// </summary>
        internal SpdSysInfo SpdSysInfo { get; set; }
        #endregion
        #region Т.У. Телеофис
        /// <summary>
        /// Информация для устройства через Т.У. Телеофис
        /// </summary>
        internal TeleofisSysInfo TeleofisSysInfo { get; set; }
        #endregion
        #region Т.У. ESCO-GPRS
        /// <summary>
        /// Информация для Т.У. ESCO-GPRS
        /// </summary>
        internal EscoGPRSSysInfo EscoGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. GPRS
        /// <summary>
        /// Информация для Т.У. GPRS
        /// </summary>
        internal GPRSSysInfo GPRSSysInfo { get; set; }
        #endregion
        #region Т.У. ELDIS
        /// <summary>
        /// Информация для Т.У. ELDIS
        /// </summary>
        internal EldisGPRSSysInfo EldisGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. iRZ
        /// <summary>
        /// Информация для Т.У. iRZ
        /// </summary>
        internal iRZSysInfo iRZSysInfo { get; set; }
        #endregion
        #region Т.У. БАРС-ГПРС
        /// <summary>
        /// Информация для Т.У. БАРС-ГПРС
        /// </summary>
        internal Bars02MultiportGPRSSysInfo Bars02MultiportGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. USR-Gprs730
        /// <summary>
        /// Информация для Т.У. USR-Gprs730
        /// </summary>
        internal UsrGprs730SysInfo UsrGprs730SysInfo { get; set; }
        #endregion
        #region Т.У. БИТ-Кордон-СПРУТ-НЕТ
        /// <summary>
        /// Информация для Т.У. БИТ-Кордон-СПРУТ-НЕТ
        /// </summary>
        internal BitCordSprutNetGPRSSysInfo BitCordSprutNetSysInfo { get; set; }
        #endregion
        #region Т.У. Пульсар-GPRS
        /// <summary>
        /// Информация для Т.У. Пульсар-GPRS
        /// </summary>
        internal PulsarGPRSSysInfo PulsarGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. Robustel M1000/R1512/C2102-113-800/R3000LPE
        /// <summary>
        /// Информация для Т.У. Robustel M1000/R1512/C2102-113-800/R3000LPE
        /// </summary>
        internal RobustelGPRSSysInfo RobustelGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. Ebyte E840-TTL-002
        /// <summary>
        /// Информация для Т.У. Ebyte E840-TTL-002
        /// </summary>
        internal EbyteGPRSSysInfo EbyteGPRSSysInfo { get; set; }
        #endregion
        #region Т.У. ЛЭРС-LITE GSM
        /// <summary>
        /// Информация для Т.У. ЛЭРС-LITE GSM
        /// </summary>
        internal LersLiteSysInfo LersLiteSysInfo { get; set; }
        #endregion
        #region Т.У. ЛЭРС Плюс
        /// <summary>
        /// Информация для Т.У. ЛЭРС Плюс
        /// </summary>
        internal LersPlusSysInfo LersPlusSysInfo { get; set; }
        #endregion
        #region Т.У. Карат-902
        /// <summary>
        /// Информация для Т.У. Карат-902
        /// </summary>
        internal Karat902SysInfo Karat902SysInfo { get; set; }
        #endregion
        #region Т.У. Eldis1203GPRS
        /// <summary>
        /// Информация для Т.У. Eldis1203GPRSSysInfo
        /// </summary>
        internal Eldis1203GPRSSysInfo Eldis1203GPRSSysInfo { get; set; }
        #endregion


        #endregion

        /// <summary>
        /// Последняя транзакция для сессии
        /// </summary>
        internal DateTime LastTransaction { get; private set; }
        /// <summary>
        /// Время создания первой задачи
        /// </summary>
        internal DateTime? FirstTaskTimeCreate { get { var c = Equips.SelectMany(it => it.Tasks).Select(it => it.TimeCreate).ToArray(); return c.Length == 0 ? (DateTime?)null : c.Min(); } }
        /// <summary>
        /// Есть подписка на системное событие от клиента
        /// </summary>
        internal bool HasDsClientTaskSubscription { get { return Equips.SelectMany(it => it.Tasks).Any(it => it.HasDsClientTaskSubscription); } }


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="groupConnection">Группа подключения</param>
        /// <param name="account">Учетная запись DSIP</param>
        internal DsSession(GroupConnectionDef groupConnection, SipAccountDef account)
        {
            GroupConnection = groupConnection;
            SipAccount = account;
            // FirstTaskTimeCreate and HasDsClientTaskSubscription enumerate this list and would
            // throw if it were null, so a session always starts with an empty list. The setter is
            // public to the assembly, so anyone replacing the list must not assign null.
            Equips = new List<DsEquip>();
            // LastTransaction starts at creation time, so a new session with no traffic yet is
            // measured from when it was opened rather than from DateTime.MinValue.
            UpdateLastTransaction();
        }

        /// <summary>
        /// Завершить сессию
        /// </summary>
        /// <param name="error">Ошибка</param>
        internal void Complete(ErrorEnum error)
        {
            // Each device's Complete fails or finishes its own queued tasks with the given error
            // before the list is dropped; clearing first would leave those tasks never completed.
            // Equips is not modified inside the loop, so the foreach does not throw, as long as no
            // device's Complete removes itself from this session.
            foreach (var e in Equips)
                e.Complete(error);
            Equips.Clear();
        }

        /// <summary>
        /// Обновить LastTransaction
        /// </summary>
        internal void UpdateLastTransaction()
        {
            // Local time is used, so comparisons against this value must also use local time;
            // across a clock change the measured gap can be off by the shift.
            LastTransaction = DateTime.Now;
        }

        /// <summary>
        /// Завершить работу с оборудованием
        /// </summary>
        /// <param name="pollDataEquip"></param>
        /// <param name="error"></param>
        internal void CompleteEquip(DsEquip pollDataEquip, ErrorEnum error)
        {
            // The device's tasks are completed before it leaves the session, so a caller waiting
            // on one of them always gets a result with this error. Removing a device that is not
            // in the list is harmless, since List.Remove just returns false. The tasks leave with the
            // device, so they are marked removed first (OnComplete empties its list).
            pollDataEquip.Tasks.ForEach(c => c.IsRemoved = true);
            pollDataEquip.Complete(error);
            Equips.Remove(pollDataEquip);
        }
    }
}
