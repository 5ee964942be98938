/*
 * Shared helpers for the forms layer. They provide skin-based colors, enum conversions between
 * DevExpress, WinForms and app types, date editor setup, and the equipment search-and-register
 * workflow, which chains modal dialogs and writes new group connection and equipment records into
 * one unit of work. They also handle report generation and saving, client update checks and
 * relaunch, help and folder launching, walks over control and bar-item trees, and deletion of
 * archives and properties. The search operations run FindAndPoll or FindAndReport, then FindEquip,
 * then PollDataFromEquip, and stop at the first null or failed step. Shared state is read from
 * VspClient.Default, VspFormManager and VspGlobal. The update check is split into request
 * building, worker processing and completion handling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Forms.EquipsTree;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Services.Remote.Soft;
using GridFixedStyle = DevExpress.XtraGrid.Columns.FixedStyle;
using TreeFixedStyle = DevExpress.XtraTreeList.Columns.FixedStyle;
using VspBarManager = DevExpress.XtraBars.BarManager;

namespace ObvaTo.Forms
{
    /// <summary>
    /// The class holds no mutable fields. Its extension methods act on DevExpress repository items,
    /// WinForms controls and bar items, and everything else reads the shared client, form manager
    /// and global settings objects.
    /// </summary>
    public static class VspFormCommonHelper
    {
        /// <summary>
        /// Caption texts for description columns and cells, exposed as constants so every caller
        /// uses identical strings.
        /// </summary>
        public const String TitleColumn = "Описание поля";
        public const String TitleCellValue = "Описание значения";
        public const String TitleEvents = "Описание событий";

        public const UInt32 SyncDataEventsSleepScale = 50;
        public const UInt32 SyncDataEventsSleepTimeMin = 1500;
        public const UInt32 SyncDataEventsSleepTimeMax = 6000;

        /// <summary>
        /// The first message is shown by MakeReports when the status info reports no allowed report
        /// forms.
        /// </summary>
        public const String ErrorMessageOfNoAllowedReports = "Нет доступных отчетных форм.";
        public const String ErrorMessageOfNoAllowedTypeReports = "Данный тип отчетных форм не поддерживается.";

        /// <summary>
        /// Standard small and large icon dimensions in pixels.
        /// </summary>
        public static readonly Size IconSizeSmall = new Size(16, 16);
        public static readonly Size IconSizeLarge = new Size(32, 32);

        #region Colors

        /// <summary>
        /// Unconfirmed text reuses the hyperlink color, so it follows the active skin the same way
        /// hyperlinks do.
        /// </summary>
        public static Color ColorTextNotConfirm
        {
            get { return ColorHyperLink; }
        }

        public static Color ColorHyperLink
        {
            get
            {
                // Looks up the skin for the active look-and-feel and reads its hyperlink text
                // color, passing Blue as the default for GetColor. The null-conditional chain plus
                // the trailing ?? also yields Blue when there is no skin or no color table.
                return EditorsSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel)
                    ?.Colors?.GetColor(EditorsSkins.SkinHyperlinkTextColor, Color.Blue) ?? Color.Blue;
            }
        }

        public static Color ColorHyperLinkPressed
        {
            get
            {
                // Reads the same skin color key as ColorHyperLink; only the fallback differs
                // (Red). With a skin that defines the hyperlink color, the normal and pressed
                // colors are therefore equal.
                return EditorsSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel)
                    ?.Colors?.GetColor(EditorsSkins.SkinHyperlinkTextColor, Color.Red) ?? Color.Red;
            }
        }

        public static Color ColorHyperLinkVisited
        {
            get
            {
                // Same skin key again, with Purple as the fallback when the skin or its color
                // entry is unavailable.
                return EditorsSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel)
                    ?.Colors?.GetColor(EditorsSkins.SkinHyperlinkTextColor, Color.Purple) ?? Color.Purple;
            }
        }

        public static Color ColorDanger
        {
            // Danger, warning and success fill colors come from DXSkinColors, so they change with
            // the active skin rather than being fixed values.
            get { return DXSkinColors.FillColors.Danger; }
        }

        public static Color ColorWarning
        {
            get { return DXSkinColors.FillColors.Warning; }
        }

        public static Color ColorSuccess
        {
            get { return DXSkinColors.FillColors.Success; }
        }

        public static Color ColorControlText
        {
            // Foreground colors for normal, disabled and window text, also taken from the active
            // skin.
            get { return DXSkinColors.ForeColors.ControlText; }
        }

        public static Color ColorDisabledText
        {
            get { return DXSkinColors.ForeColors.DisabledText; }
        }

        public static Color ColorWindowText
        {
            get { return DXSkinColors.ForeColors.WindowText; }
        }

        #endregion

        #region ProgressBar Style

        public static VspProgressBarStyle Convert(this ProgressBarStyle style)
        {
            // A plain numeric cast. It maps correctly only while every member of both enums shares
            // the same underlying value; a member with no counterpart passes through as an unnamed
            // number.
            return (VspProgressBarStyle) style;
        }

        public static ProgressBarStyle Convert(this VspProgressBarStyle style)
        {
            // Reverse cast with the same requirement that both enums keep matching numeric values.
            return (ProgressBarStyle) style;
        }

        #endregion

        #region ArchiveTimeStamp

        public static void SetArchiveTimeStampLimits(this RepositoryItem repositoryItem)
        {
            // Only date editors are changed; any other repository item, or null, makes the as-cast
            // yield null and the call does nothing.
            var repositoryItemDateEdit = repositoryItem as RepositoryItemDateEdit;
            if (repositoryItemDateEdit != null)
            {
                // Limits the calendar to the range archive timestamps can hold, so the user cannot
                // pick a date the archive cannot store.
                repositoryItemDateEdit.MinValue = ArchiveTimeStamp.MinTimeValue;
                repositoryItemDateEdit.MaxValue = ArchiveTimeStamp.MaxTimeValue;
            }
        }

        public static void SetDateTimeFormat(this RepositoryItem repositoryItem, DateTimeAccuracyFormat format)
        {
            // Forwards the view and edit format strings of the accuracy format to the string
            // overload.
            SetDateTimeFormat(repositoryItem, format.ViewFormat, format.EditFormat);
        }

        public static void SetDateTimeFormat(this RepositoryItem repositoryItem, DateTimeAccuracyLevelEnum level)
        {
            // Reads the view and edit formats for the given accuracy level from
            // VspGlobal.DateTimeFormats and forwards them to the string overload.
            SetDateTimeFormat(repositoryItem, VspGlobal.DateTimeFormats[level].ViewFormat, VspGlobal.DateTimeFormats[level].EditFormat);
        }

        public static void SetDateTimeFormat(this RepositoryItem repositoryItem, String viewFormat, String editFormat)
        {
            // Non-date repository items are ignored here as well.
            var repositoryItemDateEdit = repositoryItem as RepositoryItemDateEdit;
            if (repositoryItemDateEdit != null)
            {
                // Both display and edit formats are switched to DateTime before their format
                // strings are set, so the strings are interpreted as date patterns.
                repositoryItemDateEdit.DisplayFormat.FormatType = FormatType.DateTime;
                repositoryItemDateEdit.DisplayFormat.FormatString = viewFormat;

                repositoryItemDateEdit.EditFormat.FormatType = FormatType.DateTime;
                repositoryItemDateEdit.EditFormat.FormatString = editFormat;
                // The edit mask is copied from the edit format, so the typed input pattern matches
                // the edit display exactly.
                repositoryItemDateEdit.EditMask = repositoryItemDateEdit.EditFormat.FormatString;

                // Установка символов для пользовательских форматов 
                if (repositoryItemDateEdit.CalendarDateTimeFormatInfo != null
                    && !repositoryItemDateEdit.CalendarDateTimeFormatInfo.IsReadOnly)
                {
                    // Separators are forced only when a writable format info is present; setting
                    // properties on a read-only DateTimeFormatInfo throws
                    // InvalidOperationException, which the IsReadOnly check avoids.
                    repositoryItemDateEdit.CalendarDateTimeFormatInfo.DateSeparator = ".";
                    repositoryItemDateEdit.CalendarDateTimeFormatInfo.TimeSeparator = ":";
                }
            }
        }
        #endregion ArchiveTimeStamp

        #region Session helpers

        public static void DeleteEquipSession(TsHelper transportControl, GroupConnectionDef groupConnection)
        {
            // Builds an EquipClose task for a single group connection, with default response
            // events and the connection's own system node, and hands it to the transport helper.
            // Nothing here waits for the task to finish.
            var tsHelperTask = new TsHelperTask();
            tsHelperTask.Type = TsHelperTaskTypeEnum.EquipClose;
            tsHelperTask.ParamEvents = ResponseEventTypeEnum.Default;
            tsHelperTask.GroupConnections.Add(groupConnection);
            tsHelperTask.SystemNodeId = groupConnection.SystemNodeId;

            transportControl.Start(tsHelperTask);
        }

        #endregion Session helpers

        #region Operations

        /// <summary>
        /// Find and write. Return id of equip
        /// </summary>
        public static Int32? FindEquip(Form form, TsHelper transportControl)
        {
            // The search right is checked before any dialog opens, so a denied user gets an
            // exception rather than a form. Results are null on cancel or refusal, 0 when the
            // existing equipment is hidden by access rights, and an equipment id otherwise.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SpEquipsSearch);

            // The new group connection, equipment and SMS text properties created below all live
            // in this unit of work, which is disposed when the method returns.
            using var uow = VspClient.Default.CreateUnitOfWork(true);

            FindEquipTask findEquipTask = null;
            FindEquipResult findEquipResult;

            // Dialog loop. The start form is reopened with the previous task, so the user's inputs
            // persist between attempts, and returning null from it exits with null. A null find
            // result restarts the loop silently, and a blank serial number shows an error and
            // restarts it. Only a non-blank serial leaves the loop.
            while (true)
            {
                // On the first pass the task is null; afterwards the last task is passed back in
                // as the form's model.
                findEquipTask = (FindEquipTask)
                    VspFormManager.OpenForm<VspFormStartFindEquip>(form, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify,
                        findEquipTask);
                if (findEquipTask == null)
                {
                    return null;
                }

                // The find form runs the actual search for the task and returns a FindEquipResult,
                // or null when no result is produced.
                findEquipResult = (FindEquipResult) VspFormManager.OpenForm<VspFormFindEquip>(form, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, findEquipTask);

                if (findEquipResult != null)
                {
                    if (!String.IsNullOrWhiteSpace(findEquipResult.SerialNumber))
                    {
                        break;
                    }
                    else
                    {
                        XtraMessageBox.Show(form, "Не удалось получить серийный номер прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Если прибор не возможно опознать по серийному номеру, то сбрасывает значение серийного номера
            if (EquipTypeHelper.UnreadableSerialNumberEquipTypes.Contains(findEquipResult.EquipTypeInfoMaker.Code))
            {
                // For types whose serial cannot be read, the serial is cleared, so FindEquips
                // below searches with an empty value and the new record gets an empty serial.
                findEquipResult.SerialNumber = String.Empty;
            }

            // Works on a copy returned by Clone, so the speed adjustment below does not alter
            // findEquipTask.GroupConnection, which the speed check still reads.
            GroupConnectionDef resultGroupConnection = (GroupConnectionDef)findEquipTask.GroupConnection.Clone();

            // A speed detected during the search is used only when the user left the speed empty.
            // For example, a task speed of null and a found speed of 9600 gives 9600, while a task
            // speed of 19200 keeps 19200.
            if (findEquipResult.ComSpeed != null
                && findEquipTask.GroupConnection.ComSpeed == null)
            {
                resultGroupConnection.ComSpeed = findEquipResult.ComSpeed;
            }

            // Поиск описания прибора
            List<DbEquip> equips = EquipTypeHelper.FindEquips(uow, findEquipResult.SerialNumber,
                findEquipResult.EquipTypeInfoMaker);
            // Exactly one match counts as found. Zero or several matches are treated as not in the
            // database, which leads to the add-new path.
            DbEquip equip = equips.Count == 1 ? equips[0] : null;

            // Для некоторых приборов используется серийный номер и сетевой адрес
            if (EquipTypeHelper.BusAddressEqualsSerialNumberEquipTypes.Contains(findEquipResult.EquipTypeInfoMaker.Code))
            {
                // A non-numeric serial makes TryParse fail and leaves the address at 0; a serial
                // of "123" gives bus address 123.
                Int32.TryParse(findEquipResult.SerialNumber, out var bus_address);
                findEquipTask.EquipBusAddress = bus_address;
            }
            // Аналогично но с использованием сетевого адреса 
            else if (EquipTypeHelper.UnreadableSerialNumberEquipTypes.Contains(findEquipResult.EquipTypeInfoMaker.Code))
            {
                // For unreadable-serial types a database match by serial carries no meaning, so
                // any match is discarded and the add-new path is forced.
                equip = null;
            }

            // Если есть описание прибора в базе
            if (equip != null)
            {
                // если нет прав для просмотра прибора
                if (!StatusInfo.Default.IsAllowedEquip(equip.Id))
                {
                    // Returns 0 rather than null, so callers receive a non-null id that does not
                    // name the hidden equipment.
                    XtraMessageBox.Show(form, String.Format("Данный прибор уже существует, однако у Вас недостаточно прав доступа для его просмотра."), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                // и нашедшиеся параметры коммуникации совпадают с параметрами коммуникации прибора из базы
                if (equip.BusAddress == findEquipTask.EquipBusAddress &&
                    equip.Protocol == findEquipTask.Protocol &&
                    GroupConnectionDef.FromDb(equip.GroupConnectionId).EqualsByParams(resultGroupConnection) &&
                    equip.GroupConnectionId.SystemNodeId.Id == resultGroupConnection.SystemNodeId)
                {
                    // возвращается идентификатор существующего прибора
                    return equip.Id;
                }

                // если же параметры подключения разные, то выдается сообщение о необходимости изменения
                // параметров именно существующего прибора, а не добавления нового
                DeleteEquipSession(transportControl, resultGroupConnection);
                // The search session is closed first, but the existing id is still returned, so
                // callers continue with the stored equipment and its stored connection settings.
                XtraMessageBox.Show(form, String.Format("Данный прибор уже существует, но параметры подключения этого прибора не соответствуют введенным при поиске."), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return equip.Id;
            }

            // Если прибора в базе нету, то выбрано добавление нового прибора в базу
            if (VspClient.Default.UserRights.Deny(UserRightEnum.SpEquipsAdd))
            {
                // The add right is checked only here, not at the start, so a user without it can
                // still locate existing equipment.
                DeleteEquipSession(transportControl, resultGroupConnection);
                XtraMessageBox.Show(form, String.Format("Для добавления нового прибора недостаточно прав.\r\nДанный прибор не добавлен.\r\nТип прибора: {0}, Идентификатор: {1}.",
                    findEquipResult.EquipTypeInfoMaker.Name, findEquipResult.SerialNumber), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // NotUsed types are always rejected. Debug types are rejected unless the common
            // properties stored in the database allow debug equipment.
            if (findEquipResult.EquipTypeInfoMaker.State == UsageStateEnum.NotUsed
                || (findEquipResult.EquipTypeInfoMaker.State == UsageStateEnum.Debug && !CommonProperties.FromDb(uow).AllowDebugEquips))
            {
                DeleteEquipSession(transportControl, resultGroupConnection);
                XtraMessageBox.Show(form, "Данный тип прибора не поддерживается.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // All system nodes are loaded and matched by id in memory. No match leaves systemNode
            // null, which then becomes the node of a newly created group.
            DbSystemNode systemNode = uow.Query<DbSystemNode>().ToList().FirstOrDefault(c => c.Id == resultGroupConnection.SystemNodeId);

            DbGroupConnection groupConnection = null;
            // Adapter connections may share one group per adapter id and network port, so an
            // existing group is searched for and reused instead of always creating a new one.
            if (ConnectionTypeHelper.IsAdapterConnection(resultGroupConnection.Type))
            {
                // поиск группы адаптера по идентификаору адаптера
                groupConnection = ConnectionTypeHelper.FindAdapterConnections(uow, resultGroupConnection.Type, null, null,
                        resultGroupConnection.AdapterId, resultGroupConnection.NetworkPort).FirstOrDefault();


                // если группа адаптера уже существует
                if (groupConnection != null)
                {
                    // проверка, чтобы экземпляр сервера группы для предполагаемого нового прибора совпадал
                    // с предполагаемым экземпляром сервера группы адаптера искомой группы
                    if (groupConnection.SystemNodeId != systemNode)
                    {
                        DeleteEquipSession(transportControl, resultGroupConnection);

                        XtraMessageBox.Show(form, String.Format("Группа с указанным идентификатором адаптера уже существует, но экземпляр сервера этой группы не соответствует выбранному при поиске."), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }

                    // параметры подключения совпадают
                    if (!GroupConnectionDef.FromDb(groupConnection).EqualsByParams(resultGroupConnection))
                    {
                        DeleteEquipSession(transportControl, resultGroupConnection);

                        XtraMessageBox.Show(form, String.Format("Группа с указанным идентификатором адаптера уже существует, но параметры подключения этой группы не соответствуют введенным при поиске."), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }

                    // если в существующей группе нет прибора с таким сетевым адресом
                    if (uow.Query<DbEquip>().FirstOrDefault(it => it.GroupConnectionId == groupConnection &&
                        it.BusAddress == findEquipTask.EquipBusAddress) != null)
                    {
                        // Reached when the existing adapter group already holds equipment at the
                        // searched bus address; a second device at the same address in one group
                        // is refused.
                        DeleteEquipSession(transportControl, resultGroupConnection);

                        XtraMessageBox.Show(form, String.Format("Группа с указанным идентификатором адаптера уже существует, но в этой группе уже есть прибор с сетевым адресом введенным при поиске."
                            , resultGroupConnection.AdapterId, findEquipTask.EquipBusAddress), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return null;
                    }

                    // IsAlone is cleared on the reused group in this unit of work, because the
                    // group is now shared with the new equipment.
                    if (groupConnection.IsAlone)
                    {
                        groupConnection.IsAlone = false; // на группах с адаптерами это свойство всегда равно false
                    }
                }
            }

            // создание группы
            if (groupConnection == null)
            {
                // A new group is built only when no adapter group was reused. IsAlone true marks
                // it as serving just this equipment, and each connection field is copied from the
                // search connection.
                groupConnection = new DbGroupConnection(uow);
                groupConnection.SystemNodeId = systemNode;
                groupConnection.IsAlone = true;

                groupConnection.RxDelay = resultGroupConnection.RxDelay;
                groupConnection.Type = (Int32)resultGroupConnection.Type;
                groupConnection.ComPortName = resultGroupConnection.ComPortName;
                groupConnection.ComSpeed = resultGroupConnection.ComSpeed;
                groupConnection.TimeOut = resultGroupConnection.TimeOut;
                groupConnection.NetworkAddress = resultGroupConnection.NetworkAddress;
                groupConnection.NetworkPort = resultGroupConnection.NetworkPort;
                groupConnection.AdapterId = resultGroupConnection.AdapterId;
                groupConnection.AdapterPassword = resultGroupConnection.AdapterPassword;
                groupConnection.PhoneNumber = resultGroupConnection.PhoneNumber;
                groupConnection.PhoneNumber2 = resultGroupConnection.PhoneNumber2;
                groupConnection.Properties = (Int32)resultGroupConnection.Properties;
                // The SIP account, modem pool and modem are resolved by key in the same unit of
                // work; a null id on the source leaves the reference null.
                groupConnection.SipAccountId = resultGroupConnection.SipAccountId == null ? null : uow.GetObjectByKey<DbSipAccount>(resultGroupConnection.SipAccountId.Value, true);
                groupConnection.ModemPoolId = resultGroupConnection.ModemPoolId == null ? null : uow.GetObjectByKey<DbModemPool>(resultGroupConnection.ModemPoolId.Value, true);
                groupConnection.ModemId = resultGroupConnection.ModemId == null ? null : uow.GetObjectByKey<DbModem>(resultGroupConnection.ModemId.Value, true);
                groupConnection.InternalParity = resultGroupConnection.InternalParity;
                groupConnection.InternalStopBits = resultGroupConnection.InternalStopBits;
                groupConnection.InternalComSpeed = resultGroupConnection.InternalComSpeed;
                groupConnection.InternalComPort = resultGroupConnection.InternalComPort;
                groupConnection.InternalRtsEnable = resultGroupConnection.InternalRtsEnable;
                groupConnection.NetworkProtocol = resultGroupConnection.NetworkProtocol;

                // VSP only
                groupConnection.UsbDevice = resultGroupConnection.VspUsbDevice?.ToJson();
            }

            // создание нового прибора
            DbEquip newEquip = new DbEquip(uow);
            // Id 0 marks the record as not yet assigned; the edit form below opens in New mode
            // with connection parameters locked by NotEditConnectionParams.
            newEquip.Id = 0;
            newEquip.BusAddress = findEquipTask.EquipBusAddress;
            newEquip.GroupConnectionId = groupConnection;
            newEquip.SerialNumber = findEquipResult.SerialNumber;
            newEquip.Name = findEquipResult.EquipTypeInfoMaker.Name;
            newEquip.Protocol = findEquipTask.Protocol;
            newEquip.Password = findEquipTask.Password;
            newEquip.StopBits = findEquipTask.StopBits;
            newEquip.Parity = findEquipTask.Parity;

            // The call text entered in the search is saved into the group connection's SMS text
            // properties through the same unit of work.
            GroupConnectionPropertiesSmsText groupConnectionProperties = GroupConnectionPropertiesSmsText.FromDb(uow, groupConnection);
            groupConnectionProperties.CallText = findEquipTask.CallText;
            groupConnectionProperties.Save(uow);

            // вывод формы настроек прибора
            int equipId = 0;
            // Any exception from the edit form, including the NullReferenceException from unboxing
            // a null result to int, is swallowed and leaves equipId at 0.
            try
            {
                equipId = (int) VspFormManager.OpenForm<VspFormEquip>(form, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New,
                    newEquip, findEquipResult.EquipTypeInfoMaker,
                    new VspFormEquip.VspFormEquipParams {NotEditConnectionParams = true});
            }
            catch
            {
                // ignored
            }

            // если не было запроса на создание записи в БД
            if (equipId == 0)
            {
                // закрытие сессии созданной по результатам поиска в случае если нету созданного прибора
                DeleteEquipSession(transportControl, resultGroupConnection);
            }
            else
            {
                // получение описания созданного прибора
                equip = uow.GetObjectByKey<DbEquip>(equipId);
            }

            if (equip != null)
            {
                return equip.Id;
            }

            return null;
        }

        /// <summary>
        /// Find and poll
        /// </summary>
        public static Int32? FindAndPoll(Session session, TsHelper tsHelper, ref DsPollDataRequestTask pollDataRequestTask)
        {
            // At least one system node must exist; otherwise an error is shown and no search
            // dialog is opened.
            if (session.Query<DbSystemNode>().FirstOrDefault() == null)
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Невозможно выполнить операцию, т.к. отсутствует описание серверов.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // The main form owns all dialogs of the search.
            Int32? equipId = FindEquip(VspFormManager.MainForm, tsHelper);
            if (equipId == null)
            {
                return null;
            }

            // The equipment is reloaded from the caller's session, since FindEquip's unit of work
            // has already been disposed.
            var equip = session.GetObjectByKey<DbEquip>(equipId.Value);
            if (equip == null)
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Не удалось найти описание прибора.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }

            // The poll's ErrorEnum is not checked here; the found id is returned whether the poll
            // ran, failed or was cancelled. The ref task may be replaced by the settings form.
            PollDataFromEquipWithSettingsRequest(VspFormManager.MainForm, equip, ref pollDataRequestTask);
            return equipId;
        }

        public static ErrorEnum PollDataFromEquipWithSettingsRequest(
            Form form, DbEquip dbEquip, ref DsPollDataRequestTask pollDataRequestTask)
        {
            // equipType is null when no equipment is given or its type code has no registered
            // type; the settings form receives it together with the current task.
            EquipTypeInfo equipType = dbEquip == null ? null : EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
            // The settings form must return an Object[]; null or any other type is treated as a
            // user cancel.
            var result = VspFormManager.OpenForm<VspFormPollDataSettings>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, new Object[] { pollDataRequestTask, equipType }) as Object[];
            if (result == null)
            {
                return ErrorEnum.UserCancel;
            }
            // Only a one-element array replaces the caller's task through ref, and the as-cast may
            // store null there. Arrays of other lengths keep the previous task and still go on to
            // polling.
            if (result.Length == 1)
            {
                pollDataRequestTask = result[0] as DsPollDataRequestTask;
            }
            // Polling always uses the main form as owner.
            return PollDataFromEquip(VspFormManager.MainForm, dbEquip, pollDataRequestTask);
        }

        public static void FindAndReport(Session session, TsHelper tsHelper)
        {
            // Performs the same system node precondition and search steps as FindAndPoll, but ends
            // in report files instead of returning an id.
            if (session.Query<DbSystemNode>().FirstOrDefault() == null)
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Невозможно выполнить операцию, т.к. отсутствует описание серверов.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Int32? equipId = FindEquip(VspFormManager.MainForm, tsHelper);
            if (equipId == null)
            {
                return;
            }

            var equip = session.GetObjectByKey<DbEquip>(equipId.Value);
            if (equip == null)
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Не удалось найти описание прибора.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The license is checked against the found equipment before any poll or report work.
            if (!VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(VspClient.Default), equip))
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Отказано в доступе из-за лицензионных ограничений.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Collects the measure schemes whose node is bound to this equipment; without any,
            // there is nothing to report on.
            List<DbMeasureScheme> measureSchemes = session.Query<DbMeasureScheme>().Where(c => c.NodeEquipId != null && c.NodeEquipId.EquipId == equip).ToList();
            if (measureSchemes.Count == 0)
            {
                XtraMessageBox.Show(VspFormManager.MainForm, "Не удалось найти описание точек учета.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Polls with a null task, so the poll form uses its own defaults. Any result other
            // than Ok, cancel included, stops before reports.
            if (PollDataFromEquip(VspFormManager.MainForm, equip, null) != ErrorEnum.Ok)
            {
                return;
            }

            // Report parameters are requested once, using the first scheme as the sample object.
            // Each scheme then gets its own clone with its own report object and period.
            ReportObject reportObject = ReportObject.FromDb(measureSchemes.First());
            var reportParameters = (ReportParameters)VspFormManager.OpenForm<VspFormReportParameters>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportObject, ReportTypeEnum.MoscowReport);
            if (reportParameters == null)
            {
                return;
            }
            SystemPropertiesReportPeriod systemPropertiesReportPeriod = SystemPropertiesReportPeriod.FromDb(session);
            foreach (DbMeasureScheme measureScheme in measureSchemes)
            {
                var reportObjectParameters = (ReportParameters)reportParameters.Clone();
                reportObjectParameters.ReportObject = ReportObject.FromDb(measureScheme);
                // The period is recalculated per scheme from the cloned parameters and the system
                // report period settings, so schemes may end up with different start and end
                // times.
                ReportPeriodData reportPeriodData =
                    ReportPeriodData.FromReportParameters(reportObjectParameters, systemPropertiesReportPeriod);
                reportObjectParameters.PeriodTimeStart = reportPeriodData.TimeStart;
                reportObjectParameters.PeriodTimeEnd = reportPeriodData.TimeEnd;
                ReportObjectBag reportObjectData = ReportHelper.GetReportObjectBag(session, reportObjectParameters);
                String documentName = ReportHelper.GetDocumentName(session, reportObjectData, reportObjectParameters);
                // The file name comes from the document name plus .html, placed in the local
                // report template folder after FileHelper corrects the path.
                String filePath = FileHelper.GetCorrectFilePath(VspGlobal.GetPath(VspPathEnum.ReportTemplate, VspPathStoreEnum.Local), documentName + ".html", true, null);
                // autoShow is true, so each saved report opens immediately without asking; a
                // failure for one scheme shows an error and moves on to the next.
                SaveBrarerelReport(true, reportObjectParameters, true, filePath);
            }
        }

        private static ErrorEnum PollDataFromEquip(Form form, DbEquip dbEquip, DsPollDataRequestTask pollDataRequestTask)
        {
            // Any result that is not an ErrorEnum, including null from a closed form, maps to
            // Unknown.
            Object result = VspFormManager.OpenForm<VspFormPollData>(form, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, dbEquip, pollDataRequestTask);
            if (result is ErrorEnum res)
            {
                return res;
            }
            return ErrorEnum.Unknown;
        }

        public static Int32? ReadAsdv(Form parentForm)
        {
            // The as-cast yields null for anything other than a boxed Int32, so a cancelled loader
            // returns null.
            return VspFormManager.OpenForm<VspFormAsdvLoader>(parentForm, VspFormShowTypeEnum.Dialog) as Int32?;
        }

        #endregion Operations

        #region Grid/Tree

        public static SortOrder DxSortToWinSort(this ColumnSortOrder sort)
        {
            // Any DevExpress sort order other than ascending or descending maps to None.
            switch (sort)
            {
                case ColumnSortOrder.Ascending: return SortOrder.Ascending;
                case ColumnSortOrder.Descending: return SortOrder.Descending;
                default: return SortOrder.None;
            }
        }

        public static ColumnSortOrder WinSortToDxSort(this SortOrder sort)
        {
            // Any WinForms sort order other than ascending or descending maps to None.
            switch (sort)
            {
                case SortOrder.Ascending: return ColumnSortOrder.Ascending;
                case SortOrder.Descending: return ColumnSortOrder.Descending;
                default: return ColumnSortOrder.None;
            }

        }

        public static FixedStyleEnum DxFixedGridToVsp(this GridFixedStyle val)
        {
            // GridFixedStyle and TreeFixedStyle are distinct DevExpress enums aliased in the using
            // list; each gets its own pair of mappings, and unknown values map to None.
            switch (val)
            {
                case GridFixedStyle.Left: return FixedStyleEnum.Left;
                case GridFixedStyle.Right: return FixedStyleEnum.Right;
                default: return FixedStyleEnum.None;
            }
        }

        public static GridFixedStyle VspFixedToDxFixedGrid(FixedStyleEnum val)
        {
            // Unlike the opposite direction, this mapping is a plain static method, not an
            // extension.
            switch (val)
            {
                case FixedStyleEnum.Left: return GridFixedStyle.Left;
                case FixedStyleEnum.Right: return GridFixedStyle.Right;
                default: return GridFixedStyle.None;
            }
        }

        public static FixedStyleEnum DxFixedTreeToVsp(this TreeFixedStyle val)
        {
            switch (val)
            {
                case TreeFixedStyle.Left: return FixedStyleEnum.Left;
                case TreeFixedStyle.Right: return FixedStyleEnum.Right;
                default: return FixedStyleEnum.None;
            }
        }

        public static TreeFixedStyle VspFixedToDxFixedTree(FixedStyleEnum val)
        {
            // The tree variant mirrors the grid one; anything other than Left or Right gives None.
            switch (val)
            {
                case FixedStyleEnum.Left: return TreeFixedStyle.Left;
                case FixedStyleEnum.Right: return TreeFixedStyle.Right;
                default: return TreeFixedStyle.None;
            }
        }

        #endregion Grid/Tree

        #region Update App

        /// <summary>
        /// Show VspFormSystemReconnect
        /// </summary>
        /// <param name="previousForm">Родительская форма, если она существует</param>
        /// <returns> Result of reconnect form </returns>
        public static VspClientConnectResult TryShowReconnectForm(Form previousForm = null)
        {
            // Returns null without a dialog when the client is already connected, or when a
            // reconnect or error form is already open, which keeps reconnect dialogs from
            // stacking.
            if (VspClient.Default.IsOpened)
            {
                return null;
            }
            if (Application.OpenForms.OfType<VspFormSystemReconnect>().FirstOrDefault() != null
                || Application.OpenForms.OfType<VspFormError>().FirstOrDefault() != null)
            {
                return null;
            }

            // The as-cast gives null when the reconnect form returns anything other than a connect
            // result.
            return VspFormManager.OpenForm<VspFormSystemReconnect>(previousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default) as VspClientConnectResult;
        }

        public static Boolean RunUpdateClientPackage(Form parentForm, VspClientConnectResult connectResult)
        {
            // Without administrator rights, the executable is relaunched with /ClientUpdate and
            // the encrypted connection XML, and the current app exits. An administrator instead
            // gets the downloader form inside this process.
            if (!AuthHelper.CurrentUserIsAdmin(false))
            {
                try
                {
                    // When the server supplied domain credentials, the relaunch runs under that
                    // domain account; the password is passed through CryptHelper before being
                    // handed to StartProcess.
                    if (connectResult?.AuthorizationResult?.DomainUpdateProperties != null)
                    {
                        var domain = connectResult.AuthorizationResult.DomainUpdateProperties.Domain;
                        var user = connectResult.AuthorizationResult.DomainUpdateProperties.User;
                        var password = CryptHelper.CryptStringToStringUTF8(connectResult.AuthorizationResult.DomainUpdateProperties.Password, true, false, null);
                        ObvaToWin32.StartProcess(Application.ExecutablePath, "/ClientUpdate /Setting=" + CryptHelper.Crypt(VspClient.Default.ConnectionInfo.ToXml().ToString()), domain, user, password);
                    }
                    else
                    {
                        var processInfo = new ProcessStartInfo();
                        processInfo.UseShellExecute = true;
                        // The runas verb with shell execute asks Windows for elevation. If the
                        // user declines, Process.Start throws Win32Exception, which the catch
                        // turns into false.
                        processInfo.Verb = "runas";
                        processInfo.FileName = Application.ExecutablePath;
                        processInfo.Arguments = $"/ClientUpdate /Setting={CryptHelper.Crypt(VspClient.Default.ConnectionInfo.ToXml().ToString())}";
                        Process.Start(processInfo);
                    }

                    // The app exits only after the new process started without an exception.
                    Application.Exit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Logs and flushes only when a log is configured; the user sees no message and
                    // gets false.
                    if (VspFormManager.Log != null)
                    {
                        VspFormManager.Log.Write(VspLogMessageType.Error, nameof(RunUpdateClientPackage), ex, true);
                        VspFormManager.Log.Flush();
                    }
                    return false;
                }
            }

            VspFormManager.OpenForm<VspFromClientUpdateDownloader>(parentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, connectResult);
            return true;
        }

        public static Boolean ShowUpdateQuestion(Form parentForm, VspClientConnectResult res)
        {
            // An unknown server version ends with a message and false before any comparison.
            if (res.AuthorizationResult.ProductVersion == null)
            {
                XtraMessageBox.Show(parentForm, "Неизвестная версия сервера. Работа с выбранным сервером невозможна.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            String message;
            // Outcome by version: a newer server on a machine with server components installed
            // gives a message and false; a newer server with a client-only install asks OK/Cancel.
            // The else branch covers any server version not greater than the client's, equal
            // included.
            if (VspGlobal.ProductVersion < res.AuthorizationResult.ProductVersion)
            {
                // если компонент установлен то need update
                if (VspCommonHelper.HasAnyService(VspGlobal.RegistrySettings.InstallComponents))
                {
                    message = $"Внимание! На удаленном сервере более новая версия продукта: \"{res.AuthorizationResult.ProductVersion.GetVersionText(2)}\".";
                    message += "\r\nДля продолжения работы требуется обновить текущий экземпляр сервера.";
                    XtraMessageBox.Show(parentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // клиентская часть
                message = $"Для продолжения работы требуется установить обновление.\r\nНовая версия: \"{res.AuthorizationResult.ProductVersion.GetVersionText(2)}\"\r\n\r\nВыполнить обновление сейчас?";
                message += "\r\n\r\nВнимание! Для запуска процесса обновления потребуются права Администратора Windows.";
            }
            else
            {
                message = $"Внимание! На удаленном сервере более старая версия продукта: \"{res.AuthorizationResult.ProductVersion.GetVersionText(2)}\". Работа с выбранным сервером невозможна.";
                XtraMessageBox.Show(parentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            // The method returns true only when the user confirms the update with OK.
            return XtraMessageBox.Show(parentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        #endregion Update App

        #region Help

        public static void CreateUserPathIfDontExist()
        {
            // The list of local folders the client expects; each missing one is created through
            // DirectoryHelper.TryCreate, and this method reports nothing about failures.
            List<VspPathEnum> paths = new List<VspPathEnum>
            {
                VspPathEnum.FtpReceive,
                VspPathEnum.Logs, VspPathEnum.BackupCommonService, VspPathEnum.Settings, VspPathEnum.Schemes,
                VspPathEnum.ReportTemplate, VspPathEnum.ReportFiles, VspPathEnum.ImportExport, VspPathEnum.Temp
            };
            String path;
            foreach (var userPath in paths)
            {
                path = VspGlobal.GetPath(userPath, VspPathStoreEnum.Local);
                if (!Directory.Exists(path))
                {
                    DirectoryHelper.TryCreate(path);
                }
            }
        }

        public static Boolean ShowChmHelp(Form parentForm, String filePath)
        {
            // A missing file gives an error message and false before anything is launched.
            if (!File.Exists(filePath))
            {
                XtraMessageBox.Show(parentForm, $"Не удалось найти файл-справки:\r\n\"{filePath}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            try
            {
                // hh.exe is the Windows HTML Help viewer. The working directory is set to the
                // file's folder and only the file name is passed, so relative links in the help
                // resolve from there.
                new Process()
                {
                    StartInfo =
                    {
                        UseShellExecute = true,
                        FileName = "hh.exe",
                        WorkingDirectory = Path.GetDirectoryName(filePath),
                        Arguments = Path.GetFileName(filePath)
                    }
                }.Start();

                return true;
            }
            catch
            {
                // Launch failures return false with no message, unlike the missing-file case.
                return false;
            }
        }

        public static void ShowFileExplorer(Form parentForm, VspPathStoreEnum store)
        {
            // Opens the root folder of the given path store.
            ShowFileExplorer(parentForm, VspGlobal.GetRootPath(store));
        }

        internal static void ShowFileExplorer(Form parentForm, String path)
        {
            try
            {
                // The /root switch makes Explorer open with that folder as the tree root, and the
                // quotes keep paths with spaces intact.
                var processInfo = new ProcessStartInfo("explorer.exe")
                {
                    Arguments = $"/root,\"{path}\"",
                    WindowStyle = ProcessWindowStyle.Normal
                };
                Process.Start(processInfo);
            }
            catch
            {
                // Any launch failure is reported with the folder path and not rethrown.
                XtraMessageBox.Show(parentForm, $"Не удалось открыть каталог:\r\n\"{path}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Сохраняет отчет в формате МОЭК
        /// При пустом пути к файлу запрашивает имя файла
        /// </summary>
        public static void SaveBrarerelReport(Boolean allowReportObjectData, ReportParameters repParameters, Boolean autoShow, String filePath)
        {
            // A blank path makes the method build the document name and ask for a file; cancelling
            // returns silently, with no report written or opened. The HTML is then rendered from a
            // session bag and written with WriteAllText, which replaces an existing file.
            try
            {
                using (var session = VspClient.Default.CreateSessionBag(true))
                {
                    if (StringHelper.IsNullOrWhiteSpace(filePath))
                    {
                        var reportObjectData = ReportHelper.GetReportObjectBag(session.SessionSpDef, repParameters);
                        var documentName = ReportHelper.GetDocumentName(session.SessionSpDef, reportObjectData, repParameters);

                        using (var saveFileDialog = new SaveFileDialog())
                        {
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.AddExtension = true;
                            saveFileDialog.Title = "Сохранить отчет в формате МОЭК";
                            saveFileDialog.Filter = "Отчет в формате МОЭК (*.html)|*.html|Все файлы (*.*)|*.*";
                            saveFileDialog.DefaultExt = "html";
                            // The suggested name is the document name passed through
                            // FileHelper.GetCorrectFileName.
                            saveFileDialog.FileName = FileHelper.GetCorrectFileName(documentName);
                            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                            {
                                return;
                            }
                            filePath = saveFileDialog.FileName;
                        }
                    }

                    var htmlReport = new ReportHTML(allowReportObjectData, session, repParameters);
                    var resultHtml = htmlReport.ToHTML();
                    File.WriteAllText(filePath, resultHtml);
                }
            }
            catch (Exception e)
            {
                // Any failure during collection, the dialog, rendering or writing ends here; only
                // IOException adds its own text to the message, and the method returns without
                // offering to open the file.
                var message = "Не удалось экспортировать данные в файл.";
                if (e is IOException)
                {
                    message += "\r\n" + e.Message;
                }
                XtraMessageBox.Show(VspFormManager.MainForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // autoShow skips the question; otherwise the report opens only on Yes. Shell execute
            // on the file path opens it in the default handler for .html files.
            if (autoShow || XtraMessageBox.Show(VspFormManager.MainForm, "Открыть отчет?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                var process = new Process();
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = filePath;

                try
                {
                    process.Start();
                }
                catch
                {
                    XtraMessageBox.Show(VspFormManager.MainForm, "Не удалось открыть отчет.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public static void MakeReports(VspSelectedData selectedData, MakeReportSettings makeReportSettings)
        {
            // Unpacks the report type and view flag from the settings object.
            MakeReports(selectedData, makeReportSettings.ReportType, makeReportSettings.NeedReportView);
        }

        public static void MakeReports(VspSelectedData selectedData, ReportTypeEnum reportType, Boolean needReportView)
        {
            // None is rejected with InvalidOperationException before any database work.
            if (reportType == ReportTypeEnum.None)
            {
                throw new InvalidOperationException();
            }

            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                // A null or empty list of report objects returns silently.
                List<ReportObject> reportObjects = selectedData.GetReportObjects(uow, reportType);
                if (reportObjects == null || reportObjects.Count == 0)
                {
                    return;
                }

                // Moscow-format reports use their own path. View mode works on the first report
                // object only, and print mode uses the BrarerelReport printer.
                if (reportType == ReportTypeEnum.MoscowReport) // отчет в формате МОЭК - старый и особенный
                {
                    if (needReportView)
                    {
                        // The license is checked against the first report object only.
                        if (!VspLicenseHelper.IsAllowedReportObject(VspLicense.LoadFromAppService(VspClient.Default), reportObjects[0]))
                        {
                            XtraMessageBox.Show(VspFormManager.MainForm, "Отказано в доступе из-за лицензионных ограничений.",
                                VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // An open report form for the same object is activated instead of opening
                        // a second one.
                        var reportMainForm = VspFormManager.Forms.OfType<VspFormReport>().FirstOrDefault(c => c.ReportObject == reportObjects[0]);

                        if (reportMainForm != null)
                        {
                            reportMainForm.Activate();
                            return;
                        }

                        var oldReportParameters = (ReportParameters)VspFormManager.OpenForm<VspFormReportParameters>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportObjects[0], reportType);
                        if (oldReportParameters != null)
                        {
                            // A null path and autoShow false make SaveBrarerelReport ask for the
                            // file name and then ask whether to open it.
                            SaveBrarerelReport(true, oldReportParameters, false, null);
                        }

                        return;
                    }

                    object model;
                    // Printing receives a single measure scheme when exactly one is selected, and
                    // otherwise the whole list of report objects.
                    if (selectedData.TotalMeasureSchemeListIds.Count == 1)
                    {
                        model = selectedData.TotalMeasureSchemeLists(uow).FirstOrDefault();
                    }
                    else
                    {
                        model = reportObjects;
                    }
                    // The parameters dialog receives the full list of report objects, even when
                    // the print model is a single scheme.
                    var reportParameters = (ReportParameters)VspFormManager.OpenForm<VspFormReportParameters>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportObjects, reportType);
                    if (reportParameters != null)
                    {
                        VspFormManager.OpenForm<VspFormReportPrint>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, model, reportParameters, new BrarerelReport());
                    }

                    return;
                }

                // Before any non-BRAREREL report the client checks that at least one report form is
                // allowed.
                if (!StatusInfo.Default.IsExistAllowedReports())
                {
                    XtraMessageBox.Show(VspFormManager.MainForm, ErrorMessageOfNoAllowedReports,
                        VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // In view mode an open form is reused only when both its report type and its first
                // report object match.
                if (needReportView)
                {
                    VspFormReport report = VspFormManager.Forms.OfType<VspFormReport>().FirstOrDefault(c =>
                        c.ReportType == reportType && c.ReportObject == reportObjects[0]);

                    if (report != null)
                    {
                        report.Activate();
                        return;
                    }

                    // Parameters are requested for the first object only, and the report opens as
                    // an MDI child.
                    ReportParameters reportParameters = (ReportParameters)VspFormManager.OpenForm<VspFormReportParameters>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportObjects[0], reportType);
                    if (reportParameters != null)
                    {
                        VspFormManager.OpenForm<VspFormReport>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, reportParameters);
                    }
                }
                else
                {
                    // Передача списка или одного объекта для печати
                    object model;
                    // Model precedence: one measure scheme, then one equipment, then the list. For
                    // example, one scheme and three equipments selected gives the scheme.
                    if (selectedData.TotalMeasureSchemeListIds.Count == 1)
                    {
                        model = selectedData.TotalMeasureSchemeLists(uow).FirstOrDefault();
                    }
                    else if (selectedData.TotalEquipListIds.Count == 1)
                    {
                        model = selectedData.TotalEquipLists(uow).FirstOrDefault();
                    }
                    else
                    {
                        model = reportObjects;
                    }

                    var reportParameters = (ReportParameters)VspFormManager.OpenForm<VspFormReportParameters>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportObjects, reportType);
                    if (reportParameters != null)
                    {
                        VspFormManager.OpenForm<VspFormReportPrint>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, model, reportParameters);
                    }
                }
            }
        }

        public static void ShowReportFiles(VspSelectedData selectedData)
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                // Report files are collected for archive-type report objects; an empty selection
                // returns without opening anything.
                List<ReportObject> reportObjects = selectedData.GetReportObjects(uow, ReportTypeEnum.Archive);
                if (reportObjects == null || reportObjects.Count == 0)
                {
                    return;
                }

                // The report file list opens as an MDI child of the main form.
                VspFormManager.OpenForm<VspFormReportFiles>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, reportObjects);
            }
        }

        #endregion Help

        /// <summary>
        /// Builds the status bar text. Inputs (2, 10, 10) give "Выделено: 2; Всего: 10" and (0, 5,
        /// 10) give "Всего: 5 из 10". A zero selection omits the first part and the separator.
        /// </summary>
        internal static String GetStatusCountText(Int32 countSelected, Int32 countView, Int32 countAll)
        {
            String result = String.Empty;
            if (countSelected > 0)
            {
                result = "Выделено: " + countSelected;
            }

            // When every item is visible, only the total is shown; otherwise visible and total are
            // shown together.
            if (countView == countAll)
            {
                if (!StringHelper.IsNullOrWhiteSpace(result))
                {
                    result += "; ";
                }

                result += $"Всего: {countAll}";
            }
            else
            {
                if (!StringHelper.IsNullOrWhiteSpace(result))
                {
                    result += "; ";
                }

                result += $"Всего: {countView} из {countAll}";
            }

            return result;
        }

        #region Control extensions

        public static List<Control> GetAllChildControls(this Control parentControl)
        {
            // Depth-first, pre-order walk: each child comes before its own children, and the
            // starting control itself is not included.
            var result = new List<Control>();
            GetAllChildControlsInternal(parentControl, ref result);
            return result;
        }

        private static void GetAllChildControlsInternal(Control parentControl, ref List<Control> result)
        {
            foreach (Control child in parentControl.Controls)
            {
                result.Add(child);
                if (child.Controls.Count > 0)
                {
                    GetAllChildControlsInternal(child, ref result);
                }
            }
        }

        public static List<Control> GetAllChildControlsByType(this Control parentControl, Type[] needTypes, Type[] skipTypes)
        {
            // At least one wanted type is required. skipTypes must also be non-null, since Any is
            // called on it for every child.
            if (needTypes == null || needTypes.Length == 0)
            {
                throw new ArgumentException(nameof(needTypes));
            }

            var result = new List<Control>();
            GetAllChildControlsInternalByType(parentControl, ref needTypes, ref skipTypes, ref result);
            return result;
        }

        private static void GetAllChildControlsInternalByType(Control parentControl, ref Type[] needTypes, ref Type[] skipTypes, ref List<Control> result)
        {
            foreach (Control child in parentControl.Controls)
            {
                // A child is collected when it matches any wanted type and none of the skipped
                // types; a non-matching child is still descended into.
                if (needTypes.Any(c => child.IsAssignableTo(c)) && !skipTypes.Any(c => child.IsAssignableTo(c)))
                {
                    result.Add(child);
                }

                // Descent stops at an MdiClient, so controls inside MDI child forms are not
                // collected, though the MdiClient itself can be collected if it matches.
                if (child.Controls.Count > 0 && !child.IsAssignableTo(typeof(MdiClient)))
                {
                    GetAllChildControlsInternalByType(child, ref needTypes, ref skipTypes, ref result);
                }
            }
        }

        public static Control FindParent<T>(this Control control) where T : Control
        {
            // The search starts at the parent, so the control itself is never returned. It stops
            // without a result at the first Form or at the top of the chain.
            Control parent = control.Parent;
            while (parent != null && !parent.IsAssignableTo(typeof(Form)))
            {
                if (parent.IsAssignableTo(typeof(T)))
                {
                    return (T)parent;
                }

                parent = parent.Parent;
            }

            return null;
        }

        /// <summary>
        /// Get structure full name XtraTabControl.XtraTabPage.Panel
        /// </summary>
        public static String GetFullControlName(this Control control)
        {
            // Defaults to a path without the form's name.
            return GetFullControlName(control, false);
        }

        /// <summary>
        /// Get structure full name XtraTabControl.XtraTabPage.Panel
        /// </summary>
        public static String GetFullControlName(this Control control, Boolean getFormName)
        {
            // Builds a dotted path from the control outward, inserting each name at the front. For
            // a form Main holding tabs, then page p1, then an unnamed PanelControl, the result is
            // "tabs.p1.[PanelControl]", or "Main.tabs.p1.[PanelControl]" with getFormName. The
            // starting control is always included.
            StringBuilder builder = new StringBuilder();
            Control tmpControl = control;
            do
            {
                String name;
                if (!String.IsNullOrEmpty(tmpControl.Name))
                {
                    name = tmpControl.Name;
                }
                else
                {
                    // Unnamed split panels are named Panel1 or Panel2 from their position in the
                    // owning split container; other unnamed controls use their type name in
                    // brackets.
                    if (tmpControl is SplitGroupPanel && tmpControl == ((SplitGroupPanel)tmpControl).Owner?.Panel1)
                    {
                        name = "Panel1";
                    }
                    else if (tmpControl is SplitGroupPanel && tmpControl == ((SplitGroupPanel)tmpControl).Owner?.Panel2)
                    {
                        name = "Panel2";
                    }
                    else
                    {
                        name = "[" + tmpControl.GetType().Name + "]";
                    }
                }

                // The first name goes in bare; each outer name is inserted with a trailing dot,
                // which yields the outer.inner order.
                builder.Insert(0, builder.Length == 0 ? name : name + ".");
                // The walk ends after a DockPanel, so its floating or docked hosts never appear in
                // the path.
                tmpControl = tmpControl is DockPanel ? null : tmpControl.Parent;
            } while (tmpControl != null && (getFormName || !tmpControl.IsAssignableTo(typeof(Form))));

            return builder.ToString();
        }
        #endregion Control extensions

        #region BarItems extensions

        public static List<BarItem> GetAllChildBarItems(this BarSubItem parentItem)
        {
            // Collects every item reachable through nested item links, depth-first; an item linked
            // from several places appears once per link.
            var result = new List<BarItem>();
            GetAllBarItemsInternal(parentItem, ref result);
            return result;
        }

        private static void GetAllBarItemsInternal(BarSubItem parentItem, ref List<BarItem> result)
        {
            foreach (BarItemLink child in parentItem.ItemLinks)
            {
                result.Add(child.Item);
                // Descends only when the item's type is exactly BarSubItem, so items of subclasses
                // are listed but not expanded.
                if (child.Item.GetType() == typeof(BarSubItem) && ((BarSubItem)child.Item).ItemLinks.Count > 0)
                {
                    GetAllBarItemsInternal((BarSubItem)child.Item, ref result);
                }
            }
        }

        #endregion BarItems extensions

        #region Delete objects

        /// <summary>
        /// Check access
        /// </summary>
        /// <param name="objectsToDelete">Allowed objects to remove from DB</param>
        /// <returns> Access to remove </returns>
        public static Boolean AllowDeleteObjects(IEnumerable<PersistentBase> objectsToDelete)
        {
            // Deleting system nodes is refused when any of them is in use. Otherwise the result
            // depends only on whether the user lacks any right required for these objects.
            if (objectsToDelete.Any(c => c != null && c.GetType() == typeof(DbSystemNode)))
            {
                // The array has at least one element here, because Any just found an object of
                // exactly this type, so index 0 is valid.
                var systemNodesToDelete = objectsToDelete.OfType<DbSystemNode>().ToArray();

                // use used id list
                List<Int32> usedIds = CommonProperties.GetUsedSystemNodeIds(systemNodesToDelete[0].Session);

                // add id of the current client
                usedIds.Upsert(VspClient.Default.SystemNodeId);

                if (systemNodesToDelete.Any(c => usedIds.Contains(c.Id)))
                {
                    return false;
                }
            }


            // The rights needed are derived from the objects themselves; one denied right blocks
            // the whole deletion.
            return !VspClient.Default.UserRights.AnyDeny(UserRightHelper.GetRightsForDeleteObjects(objectsToDelete).ToArray());
        }

        /// <summary>
        /// Return objects to delete for Xpo session
        /// </summary>
        public static HashSet<PersistentBase> GetObjectsToDelete(Object obj)
        {
            return GetObjectsToDelete(new[] {obj});
        }

        /// <summary>
        /// Return objects to delete for Xpo session
        /// </summary>
        public static HashSet<PersistentBase> GetObjectsToDelete(IEnumerable<Object> objects)
        {
            // Persistent objects are added as they are and equipment sets contribute their
            // underlying Set; other objects are ignored, and the HashSet drops duplicates before
            // the client expands the set into what must be deleted.
            var baseObjects = new HashSet<PersistentBase>();

            foreach (Object obj in objects)
            {
                // Для объекта xpo просто добавляется объект
                if (obj is PersistentBase persistentBase)
                {
                    baseObjects.Add(persistentBase);
                }
                else if (obj is ObjectEquipSet equipSet)
                {
                    baseObjects.Add(equipSet.Set);
                }
            }

            return VspClient.Default.GetObjectsToDelete(baseObjects);
        }

        /// <summary>
        /// Delete archives and properties only
        /// </summary>
        public static Boolean DeletePresentEquips(VspDataSessionBase session, IEnumerable<DbEquip> equips)
        {
            // Removes present-archive rows and their statistic properties, then current-data
            // properties, for the given equipment, grouped by equipment type; equipment with an
            // unknown type is skipped there. Measure scheme data for the same equipment is removed
            // afterwards. Any exception gives false.
            try
            {
                foreach (var equipGroup in equips.Select(it =>
                    new
                    {
                        equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)it.EquipTypeId.Code),
                        equipId = it.Id
                    }).Where(it => it.equipType != null).GroupBy(it => it.equipType, it => it.equipId))
                {
                    EquipTypeInfo equipType = equipGroup.Key;
                    Int32[] ids = equipGroup.ToArray();
                    foreach (TableInfo table in equipType.Tables.Values)
                    {
                        // Only archive tables with at least one field have storage and properties
                        // to remove.
                        if (table.IsArchive && table.Fields.Count > 0)
                        {
                            XPClassInfo xpClassInfo = table.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);

                            // Выборочное удаление архивных даных
                            if (VspDataHelper.StorageTableExists(session.SessionSpData, xpClassInfo))
                            {
                                session.SessionSpData.Delete(xpClassInfo, new InOperator("Key.EquipId", ids));
                            }

                            // Выборочное удаление свойств
                            session.SessionSpDef.Delete<DbEquipProperty>(CriteriaOperator.And(
                                new InOperator("EquipId", ids),
                                new BinaryOperator("Name", PollDataTableStatistic.GetEquipPropertyName(table, ArchiveTableTypeEnum.Present))
                            ));

                            session.SessionSpDef.Delete<DbEquipProperty>(CriteriaOperator.And(
                                new InOperator("EquipId", ids),
                                new BinaryOperator("Name", PollDataPresentInfo.GetEquipPropertyName(table))
                            ));
                        }
                    }

                    // Выборочное удаление текущих даных
                    foreach (PollDataTypeEnum pollDataType in PollDataCommonHelper.CurrentTypesAtPollOrder)
                    {
                        session.SessionSpDef.Delete<DbEquipProperty>(CriteriaOperator.And(
                            new InOperator("EquipId", ids),
                            new BinaryOperator("Name", PollDataCurrentStatistic.GetEquipPropertyName(pollDataType))
                        ));
                    }
                }

                // Measure schemes are found for all given equipment, including equipment whose
                // type was skipped above.
                HashSet<Int32> equipIds = equips.Select(c => c.Id).ToHashSet();
                DbMeasureScheme[] measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>()
                    .Where(c => c.NodeEquipId != null && equipIds.Contains(c.NodeEquipId.EquipId.Id)).ToArray();

                return DeletePresentMeasureSchemes(session, measureSchemes);
            }
            catch
            {
                // ignored
            }

            return false;
        }

        public static Boolean DeletePresentMeasureSchemes(VspDataSessionBase session, IEnumerable<DbMeasureScheme> measureSchemes)
        {
            try
            {
                // Schemes are grouped by scheme definition, which is loaded from the file store
                // once per group; each archive type is then cleared for the grouped ids.
                foreach (var measureSchemeGroup in measureSchemes.GroupBy(c => c.SchemeId, c => c.Id))
                {
                    SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureSchemeGroup.Key));
                    Int32[] ids = measureSchemeGroup.ToArray();
                    foreach (ArchiveTypeEnum archiveType in PollDataCommonHelper.ArchiveTypesAtPollOrder)
                    {
                        XPClassInfo xpClassInfo = schemeInfo.GetXPClassInfo(session, archiveType);

                        // Выборочное удаление архивных даных
                        if (VspDataHelper.StorageTableExists(session.SessionSpData, xpClassInfo))
                        {
                            // As with equipment, archive rows are deleted only when the storage
                            // table exists.
                            session.SessionSpData.Delete(xpClassInfo, new InOperator("Key.MeasureSchemeId", ids));
                        }

                        // Выборочное удаление свойств
                        session.SessionSpDef.Delete<DbMeasureSchemeProperty>(CriteriaOperator.And(
                            new InOperator("MeasureSchemeId", ids),
                            new BinaryOperator("Name", MeasureSchemeTableStatistic.GetMeasureSchemePropertyName(archiveType))
                        ));

                        session.SessionSpDef.Delete<DbMeasureSchemeProperty>(CriteriaOperator.And(
                            new InOperator("MeasureSchemeId", ids),
                            new BinaryOperator("Name", MeasureSchemeProcessingData.GetPropertyName(archiveType))
                        ));
                    }
                }

                // True only when every group finished without an exception; the empty catch below
                // turns any failure into false.
                return true;
            }
            catch { }

            return false;
        }
        #endregion Delete objects

        #region Delete items with confirm

        /// <summary>
        /// Delete selected objects from DB and show messages with confirm
        /// </summary>
        public static void DeleteObjectsFromDbWithConfirm(Form parentForm, IEnumerable<PersistentBase> objects, String message = null)
        {
            // An empty sequence does nothing and shows no message. The sequence is enumerated
            // several times (count, checks, delete), so a lazy sequence is evaluated more than
            // once.
            if (objects.Count() > 0)
            {
                // Both permission checks throw before the confirmation question, so a denied user
                // never sees it.
                VspClient.Default.ThrowExceptionIfDenyDeleteSpecificObjects(objects);
                VspClient.Default.ThrowExceptionIfDenyDeleteObjects(objects);

                if (StringHelper.IsNullOrWhiteSpace(message))
                {
                    // A blank message falls back to the generic question.
                    message = MessageTextOnItemDelete;
                }

                if (XtraMessageBox.Show(parentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    try
                    {
                        VspClient.Default.DeleteObjectsFromDb(objects);
                    }
                    catch (LockingException ex)
                    {
                        throw new UserException("Не удалось удалить выбранные элементы, они были изменены или удалены другим приложением.\r\nПопробуйте повторить операцию позже.", ex);
                    }
                    catch (Exception ex)
                    {
                        throw new UserException("Не удалось удалить выбранные элементы.", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first text is used by this class, as the default confirmation question.
        /// </summary>
        public const String MessageTextOnItemDelete = "Удалить выбранные элементы?";
        public const String MessageTextOnItemDeleteFromDB = "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!";
        public const String MessageTextOnItemMoveInDb = "Переместить объекты?";

        #endregion Delete items with confirm

        public static CheckUpdateRequestModel UpdateRequestCreate()
        {
            // Settings are reloaded first so the request reflects the current configuration and
            // installed components.
            VspGlobal.CommonConfiguration.Load();
            VspGlobal.RegistrySettings.Load();

            // Process and operating-system bitness are reported separately, so a 32-bit process on
            // a 64-bit system reports x86 and x64.
            return new CheckUpdateRequestModel()
            {
                ProductName = "ObvaTo",
                ProductBranchName = "sp-v-4-0",
                ProductVersion = VspGlobal.ProductVersion,
                ProductPlatform = Environment.Is64BitProcess ? PlatformTypeEnum.x64 : PlatformTypeEnum.x86,
                Locale = VspGlobal.CultureRu.Name,
                AvailabilityLevel = (Int32)VspGlobal.CommonConfiguration.UpdateSettings.AvailabilityLevel,
                Components = (Int32)VspGlobal.RegistrySettings.InstallComponents,
                OsPlatform = Environment.Is64BitOperatingSystem ? PlatformTypeEnum.x64 : PlatformTypeEnum.x86,
                OsType = OsTypeEnum.Windows,
                OsVersion = Environment.OSVersion.Version,
                OsVersionString = Environment.OSVersion.VersionString
            };
        }

        /* Обработка запроса */
        public static void UpdateRequestProcess(VspThreadWorkEventArgs e)
        {
            // Runs on a worker thread and expects an Object[] holding a CheckUpdateRequestModel.
            // Any other argument leaves e.Result unset, which the completion handler treats as a
            // failed check.
            if (e.Argument is Object[] arguments)
            {
                if (arguments.FirstOrDefault(c => c is CheckUpdateRequestModel) is CheckUpdateRequestModel requestModel)
                {
                    // The update check receives 5000 and the cancellation token of the worker.
                    e.Result = SoftHelper.CheckUpdate(requestModel, 5000, e.CancellationToken);
                }
            }
        }

        /* Обработка результата */
        public static CheckUpdateResponseModel UpdateResponseProcess(VspThreadCompleteEventArgs e)
        {
            // The owner form and bar button are optional arguments; their presence decides whether
            // messages are shown.
            Form parentForm = null;
            BarButtonItem barButtonItem = null;

            if (e.Argument is Object[] arguments)
            {
                if (arguments.FirstOrDefault(c => c is Form) is Form inForm)
                {
                    parentForm = inForm;
                }

                if (arguments.FirstOrDefault(c => c is BarButtonItem) is BarButtonItem inBarButtonItem)
                {
                    barButtonItem = inBarButtonItem;
                }
            }

            CheckUpdateResponseModel resultForShow = null;

            // A cancelled check returns null without any message.
            if (!e.IsCanceled)
            {
                var updateResult = e.Result as CheckUpdateResponseModel;
                if (updateResult != null)
                {
                    // An update counts as available only when it is flagged available and has at
                    // least one change and one package; null lists fail the comparison.
                    if (updateResult.Error == CheckUpdateResponseModel.CheckUpdateResponseResultEnum.IsAvailable
                        && updateResult.Changes?.Count > 0 && updateResult.Packages?.Count > 0)
                    {
                        resultForShow = updateResult;
                    }
                }

                // если открытие из меню, а не после проверки в клиенте
                if (barButtonItem == null)
                {
                    // The menu path always gives feedback: the update form, the latest-version
                    // notice, a no-updates notice, or a warning when no result came back.
                    if (updateResult != null)
                    {
                        if (resultForShow != null)
                        {
                            VspFormManager.OpenForm<VspFormUpdateInfo>(parentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, updateResult);
                        }
                        else if (updateResult.Error == CheckUpdateResponseModel.CheckUpdateResponseResultEnum.ActualVersion)
                        {
                            XtraMessageBox.Show(parentForm, "Установлена последняя версия Взлет СП.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            XtraMessageBox.Show(parentForm, "Обновления продукта отсутствуют.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        XtraMessageBox.Show(parentForm, "Не удалось проверить наличие обновлений.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

            // Callers that passed a bar button receive the result silently and decide how to
            // present it.
            return resultForShow;
        }

        public static Boolean IsLargeIcons(DevExpress.Utils.Menu.IDXMenuManager MenuManager)
        {
            // Returns true when the menu manager is a bar manager with a controller whose
            // LargeIconsInMenu is True, or is Default while the bar's LargeIcons is set.
            var barManager = MenuManager as VspBarManager;
            return barManager != null && barManager.Controller != null
                && (barManager.Controller.PropertiesBar.LargeIconsInMenu == DefaultBoolean.True
                || (barManager.Controller.PropertiesBar.LargeIconsInMenu == DefaultBoolean.Default
                && barManager.Controller.PropertiesBar.LargeIcons));
        }

        public static String EditReportFileNameTemplate(Form parentForm, String template, String defaultTemplateName)
        {
            // The dialog edits a single-line template of at most 255 characters, offering the
            // report file name parameters and the template stored under "Default".
            var parameters = new VspFormTextTemplateParams();
            parameters.WindowText = "Шаблон имен файлов";
            parameters.Template = template;
            parameters.DefaultTemplate = ReportHelper.FileNameTemplates["Default"];
            parameters.TemplateMaxLength = 255;
            parameters.Parametrs.AddRange(ReportHelper.FileNameTemplateParametrs);
            parameters.AllowMultiLines = false;

            var result = VspFormManager.OpenForm<VspFormTextTemplate>
                (parentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, parameters) as String;
            // Cancelling, which gives a null result, keeps the original template.
            if (result == null)
            {
                return template;
            }

            return result;
        }

        /// <param name="systemNodeId">
        /// If not set then systemNodeId will set from comboBox
        /// </param>
        public static void UpdateComboBoxSystemNode(ImageComboBoxEdit comboBox, Session session, SetupComponent components, Int32? systemNodeId)
        {
            // With no explicit id, the node currently selected in the combo box is kept as the
            // preferred choice.
            if (systemNodeId == null)
            {
                systemNodeId = (comboBox.EditValue as DbSystemNode)?.Id;
            }

            var systemNodes = StatusInfo.Default.GetDbSystemNodes(session);
            // Nodes are appended in name order; existing items are not cleared here, so the caller
            // must empty the list before calling again.
            foreach (DbSystemNode systemNode in systemNodes.OrderBy(it => it.Name))
            {
                comboBox.Properties.Items.Add(new ImageComboBoxItem(systemNode.Name, systemNode));
            }

            // The helper chooses the node to select from the loaded nodes and the preferred id.
            comboBox.EditValue = SystemNodeHelper.GetSystemNodeForSelect(systemNodes, systemNodeId);
        }
    }
}
