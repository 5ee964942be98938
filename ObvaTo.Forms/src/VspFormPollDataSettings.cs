/*
 * Reads an optional poll request task and equipment type info from Params.Objects, fills the
 * data-type checkboxes and time-range editors from that task or from the MedianaArchive flag set,
 * and writes a new task, or null, into Params.Result when OK is pressed. OnLoadData sets every
 * control value first and then calls the four Update methods once. After that it raises
 * IsDataLoaded, so the handlers that check it only react to user changes. The Update methods share
 * the control state: enabled state comes from the radio pair, the time-sync option and the archive
 * checkboxes, and visibility comes from the range-type combo. Cancel closes through the designer's
 * DialogResult and leaves Params.Result unset.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Настройки сбора и рассылки данных.
    /// </summary>
    public partial class VspFormPollDataSettings : VspForm
    {
        #region Параметры формы (полученные из Params)

        /// <summary>
        /// Задача сформированного запроса чтения архива измерений (используется для определения начальных значений элементов управления).
        /// </summary>
        private DsPollDataRequestTask pollDataRequestTask;

        /// <summary>
        /// Доступно ли управление синхронизацией времени.
        /// </summary>
        private bool timeSyncOptionEnabled;

        #endregion Параметры формы (полученные из Params)

        #region Конструктор / Деструктор
        /// <summary>
        /// Создать экземпляр окна для настройки сбора данных.
        /// </summary>
        public VspFormPollDataSettings()
        {
            // This must run first, because the lines below read the locations the designer set.
            InitializeComponent();

            // Т.к. (Ctrl+C, Ctrl+V) не сохраняет позиции элементов управления относительно друг друга, необходимо перемещать некоторые из них...
            var pos = (System.Drawing.Size)dateTimeStart.Location - (System.Drawing.Size)spinDepth.Location;
            // With the designer positions, dateTimeStart is at (235,163) and spinDepth at
            // (399,189), so pos is (-164,-26). That moves spinDepth to (235,163) and labelDepth
            // from (470,192) to (306,166).
            spinDepth.Location = System.Drawing.Point.Add(spinDepth.Location, pos);
            labelDepth.Location = System.Drawing.Point.Add(labelDepth.Location, pos);

            // Устанавливаем глубину чтения архива (за 33 суток перед текущей датой) в качестве значения по умолчанию...
            spinDepth.Value = 33;

            // These defaults stay in place when the loaded task uses a depth, or has no end time,
            // so the "с даты" mode always opens with a 33-day window ending now.
            dateTimeStart.DateTime = DateTime.Now.AddDays(-33);
            dateTimeEnd.DateTime = DateTime.Now;

            // Ограничиваем интервал выбора времени, чтобы нельзя было задать время начала архива меньше минимально возможного...
            dateTimeStart.Properties.MinValue = dateTimeEnd.Properties.MinValue = ArchiveTimeStamp.MinTimeValue;
            // The chained assignments give both editors the same ArchiveTimeStamp bounds in one
            // statement each.
            dateTimeStart.Properties.MaxValue = dateTimeEnd.Properties.MaxValue = ArchiveTimeStamp.MaxTimeValue;
        }
        #endregion

        /// <summary>
        /// The PollData right is checked before any control is touched, so a denied user gets the
        /// exception and no values are loaded.
        /// </summary>
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.PollData);

            // Проверяем входные аргументы...
            var objects = Params.Objects.Where(obj => obj != null);
            // Null entries are already filtered out. If several tasks are passed, the last one
            // wins. Any EquipTypeInfo or EquipTypeInfo array turns the time-sync option on, even
            // an empty array.
            foreach (var obj in objects)
            {
                if (obj is DsPollDataRequestTask)
                {
                    pollDataRequestTask = (DsPollDataRequestTask)obj;
                }

                if(obj is EquipTypeInfo || obj is EquipTypeInfo[])
                {
                    timeSyncOptionEnabled = true;
                }
            }

            // The option starts both hidden and disabled without equipment info.
            // UpdateControlsEnabled later recomputes Enabled, combining it with the radio state.
            checkEnableTimeSync.Enabled = timeSyncOptionEnabled;
            checkEnableTimeSync.Visible = timeSyncOptionEnabled;

            // Проверяем привилегии...
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ChangePollData))
                checkPollDataSet.Enabled = false;

            // Установка значений, отображаемых по умолчанию...
            if (pollDataRequestTask == null || !checkPollDataSet.Enabled)
            {
                // This branch runs when there is no task or the user may not change settings.
                // Checking this radio clears checkPollDataSet through the shared RadioGroupIndex
                // 0. The gated handlers do nothing yet because IsDataLoaded is still false.
                checkPollDataDefault.Checked = true;

                // Each checkbox mirrors whether MedianaArchive contains that flag. The archive
                // checkboxes' handler still runs UpdateCheckboxesEnabled here, because that call
                // is not gated.
                checkPollDataReadMonth.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.ArchiveMonth);
                checkPollDataReadDay.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.ArchiveDay);
                checkPollDataReadHour.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.ArchiveHour);
                checkPollDataSetParams.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.SetParams);
                checkPollDataEquipEvents.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.EquipEvents);
                checkPollDataEquipCustomizing.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.EquipCustomizing);
                checkPollDataColdWater.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.ColdWater);
                checkPollDataSetDataColdWater.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.SetDataColdWater);
                checkPollDataEquipDatabaseParams.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.EquipDatabaseParams);

                // Without equipment info the time-sync box stays unchecked.
                // GetSelectedPollDataType ignores it anyway.
                if(timeSyncOptionEnabled)
                {
                    checkEnableTimeSync.Checked = PollDataTypeEnum.MedianaArchive.HasFlag(PollDataTypeEnum.TimeSync);
                }
            }
            else
            {
                // This is the custom branch: the task's values override the constructor defaults.
                checkPollDataSet.Checked = true;

                // A depth is shown in whole days only: TimeSpan.Days drops fractions, so a 1.5-day
                // depth shows as 1.
                if (pollDataRequestTask.TimeDepth.Type == PollDataTimeTypeEnum.OnDepth)
                {
                    var timeDepth = (PollDataTimeDepth)pollDataRequestTask.TimeDepth;
                    spinDepth.Value = timeDepth.Depth.Days;
                    comboPollDataDepthType.SelectedIndex = 0;
                }
                else
                {
                    // Any type other than OnDepth is cast to PollDataTimeInterval. A TimeDepth of
                    // another class would throw InvalidCastException here.
                    var timeInterval = (PollDataTimeInterval)pollDataRequestTask.TimeDepth;
                    dateTimeStart.DateTime = timeInterval.TimeStart;

                    // An open-ended interval leaves checkTimeEnd unchecked and dateTimeEnd at the
                    // constructor's "now".
                    if(timeInterval.TimeEnd != null)
                    {
                        dateTimeEnd.DateTime = timeInterval.TimeEnd.Value;
                        checkTimeEnd.Checked = true;
                    }

                    comboPollDataDepthType.SelectedIndex = 1;
                }

                checkPollDataReadMonth.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.ArchiveMonth);
                checkPollDataReadDay.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.ArchiveDay);
                checkPollDataReadHour.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.ArchiveHour);
                checkPollDataSetParams.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.SetParams);
                checkPollDataEquipEvents.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.EquipEvents);
                checkPollDataEquipCustomizing.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.EquipCustomizing);
                checkPollDataColdWater.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.ColdWater);
                checkPollDataSetDataColdWater.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.SetDataColdWater);
                checkPollDataEquipDatabaseParams.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.EquipDatabaseParams);

                if (timeSyncOptionEnabled)
                {
                    checkEnableTimeSync.Checked = pollDataRequestTask.Data.HasFlag(PollDataTypeEnum.TimeSync);
                }

                // These four options are restored only in the custom branch. In the default branch
                // they keep the designer's unchecked state.
                checkForcePollEquipSettings.Checked = pollDataRequestTask.ForcePollEquipSettings;
                checkAllowFillDataFar.Checked = pollDataRequestTask.AllowFillDataFar;
                checkPollDataReWrite.Checked = pollDataRequestTask.ReWrite;
                checkMissingPollDataReWrite.Checked = pollDataRequestTask.ReWriteMissing;
            }

            // The order matters. Formats depend on the checked types, and UpdateControlsEnabled
            // sets every tagged control from the radio state. UpdateCheckboxesEnabled runs last,
            // so its archive-dependent Enabled values override that blanket setting.
            UpdateDateTimeEditors();
            UpdateControlsEnabled();
            UpdateControlsVisible();
            UpdateCheckboxesEnabled();

            // From here on, the gated handlers react to user changes.
            IsDataLoaded = true;
        }

        #region Эвристика

        /// <summary>
        /// Обновить доступность необходимых элементов управления - их состояние зависит от значения других элементов управления.
        /// </summary>
        private void UpdateControlsEnabled()
        {
            // The custom-parameters radio is the single switch for every tagged control.
            var enabled = checkPollDataSet.Checked;

            // Определяем необходимые элементы управления (устанавливаем доступность).
            var pollSelectControls = from c in this.GetAllChildControls() where c.Tag != null && c.Tag.Equals("pollDataProperties") select c;
            // Only controls whose Tag equals "pollDataProperties" are affected. The radios have an
            // empty Tag and stay usable, and dateTimeEnd has no Tag, so it is handled below.
            // ToArray materializes the query before any control changes, and Enabled is assigned
            // only when it actually differs.
            foreach (var control in pollSelectControls.ToArray())
            {
                if (control.Enabled != enabled)
                    control.Enabled = enabled;
            }

            // The end date is editable only in custom mode with "по" checked, because checkTimeEnd
            // decides whether the interval has an end.
            dateTimeEnd.Enabled = enabled && checkTimeEnd.Checked;
            // checkEnableTimeSync is tagged, so the loop above would enable it. This line keeps it
            // disabled when no equipment info was passed.
            checkEnableTimeSync.Enabled = enabled && timeSyncOptionEnabled;
        }

        /// <summary>
        /// Обновить видимость элементов управления.
        /// </summary>
        private void UpdateControlsVisible()
        {
            // Index 0 is "на глубину" (days back) and index 1 is "с даты" (explicit dates).
            var depthTypeSelected = comboPollDataDepthType.SelectedIndex == 0;

            // The depth editors sit on the spot the date editors use, since only one group is
            // visible at a time. With the designer sizes, the label lands at X 235+61+8=304, "по"
            // at 235+120+8=363, and dateTimeEnd at 363+32+8=403.
            spinDepth.Location = dateTimeStart.Location;
            labelDepth.Location = new System.Drawing.Point(spinDepth.Left + spinDepth.Width + 8, spinDepth.Top + 3);
            checkTimeEnd.Location = new System.Drawing.Point(dateTimeStart.Left + dateTimeStart.Width + 8, dateTimeStart.Top + 1);
            dateTimeEnd.Location = new System.Drawing.Point(checkTimeEnd.Left + checkTimeEnd.Width + 8, dateTimeStart.Top);

            spinDepth.Visible = depthTypeSelected;
            labelDepth.Visible = depthTypeSelected;

            dateTimeStart.Visible = !depthTypeSelected;
            dateTimeEnd.Visible = !depthTypeSelected;
            checkTimeEnd.Visible = !depthTypeSelected;
        }

        /// <summary>
        /// Обновить форматы отображения времени DateTimeEdit и ограничения.
        /// </summary>
        private void UpdateDateTimeEditors()
        {
            // The helper's result for the current checkbox selection picks the time format. It is
            // recomputed whenever an archive checkbox changes after load.
            var archType = PollDataCommonHelper.GetArchiveTypeMin(GetSelectedPollDataType());

            // Если нет архивных типов, устанавливаем часовую дискретность для правильного отображения времени.
            if (archType == ArchiveTypeEnum.None)
                archType = ArchiveTypeEnum.Hour;

            // Both editors get the same format, so start and end always show the same precision.
            var archSpan = ArchiveTimeSpan.FromArchiveType(archType);
            VspFormCommonHelper.SetDateTimeFormat(dateTimeStart.Properties, archSpan.GetDateTimeFormat(DateTimeAccuracyLevelEnum.Second));
            VspFormCommonHelper.SetDateTimeFormat(dateTimeEnd.Properties, archSpan.GetDateTimeFormat(DateTimeAccuracyLevelEnum.Second));
        }

        /// <summary>
        /// Получить выбранный набор типов запрашиваемых данных.
        /// </summary>
        private PollDataTypeEnum GetSelectedPollDataType()
        {
            // The flags are built from None by OR-ing one flag per checked box. If nothing is
            // checked the result stays None, which butOk_Click rejects in custom mode.
            var type = PollDataTypeEnum.None;

            if (checkPollDataReadMonth.Checked)
                type |= PollDataTypeEnum.ArchiveMonth;

            if (checkPollDataReadDay.Checked)
                type |= PollDataTypeEnum.ArchiveDay;

            if (checkPollDataReadHour.Checked)
                type |= PollDataTypeEnum.ArchiveHour;

            if (checkPollDataSetParams.Checked)
                type |= PollDataTypeEnum.SetParams;

            if (checkPollDataEquipEvents.Checked)
                type |= PollDataTypeEnum.EquipEvents;

            if (checkPollDataEquipCustomizing.Checked)
                type |= PollDataTypeEnum.EquipCustomizing;

            if (checkPollDataColdWater.Checked)
                type |= PollDataTypeEnum.ColdWater;

            if (checkPollDataSetDataColdWater.Checked)
                type |= PollDataTypeEnum.SetDataColdWater;

            if (checkPollDataEquipDatabaseParams.Checked)
                type |= PollDataTypeEnum.EquipDatabaseParams;

            // Time sync counts only when the option is available, so a checked but hidden box adds
            // nothing.
            if (timeSyncOptionEnabled && checkEnableTimeSync.Checked)
                type |= PollDataTypeEnum.TimeSync;

            return type;
        }

        /// <summary>
        /// Обработчик события "При изменении выбранного элемента в списке типов диапазонов".
        /// </summary>
        private void comboPollDataDepthType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Layout is left alone during load, because OnLoadData calls UpdateControlsVisible
            // itself once all values are set.
            if (IsDataLoaded)
                UpdateControlsVisible();
        }

        /// <summary>
        /// Обработчик события "Изменение состояния флага 'Использовать параметры автоматического сбора данных'".
        /// </summary>
        private void checkPollDataDefault_CheckedChanged(object sender, EventArgs e)
        {
            // The same handler is wired to both radios, so switching modes refreshes enabled state
            // once the form is loaded.
            if (IsDataLoaded)
                UpdateControlsEnabled();
        }

        /// <summary>
        /// Обработчик события "Изменение состояния флага 'по'".
        /// </summary>
        private void checkTimeEnd_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling "по" only changes whether dateTimeEnd is editable, which
            // UpdateControlsEnabled recomputes.
            if (IsDataLoaded)
                UpdateControlsEnabled();
        }

        /// <summary>
        /// Обновить доступность элементов управления флагов выбора данных.
        /// </summary>
        private void UpdateCheckboxesEnabled()
        {
            // Forcing equipment settings needs any data type to be checked. The range-fill and
            // rewrite options need at least one archive type.
            var archSelected = checkPollDataReadHour.Checked || checkPollDataReadDay.Checked || checkPollDataReadMonth.Checked;
            var otherSelected = checkPollDataSetParams.Checked || checkPollDataEquipEvents.Checked ||
                                checkPollDataEquipCustomizing.Checked || checkPollDataSetDataColdWater.Checked ||
                                checkPollDataColdWater.Checked || checkPollDataEquipDatabaseParams.Checked;

            checkForcePollEquipSettings.Enabled = archSelected || otherSelected;
            checkAllowFillDataFar.Enabled = archSelected;
            checkPollDataReWrite.Enabled = archSelected;
            checkMissingPollDataReWrite.Enabled = archSelected;
        }

        /// <summary>
        /// Обработчик события "Изменение состояния флагов 'данные наборов', 'текущие события', 'настроечные параметры', 'параметры ХВ', 'рассылка параметров ХВ', 'база параметров'".
        /// </summary>
        private void CheckPollDataOtherOption_CheckedChanged(object sender, EventArgs e)
        {
            // This is not gated by IsDataLoaded, so it also runs while OnLoadData sets values. It
            // only reads checkbox states.
            UpdateCheckboxesEnabled();
        }

        /// <summary>
        /// Обработчик события "Изменение состояния флагов 'часовые архивы', 'суточные архивы', 'месячные архивы'".
        /// </summary>
        private void CheckPollDataArchiveOption_CheckedChanged(object sender, EventArgs e)
        {
            // The date formats wait for load to finish, but checkbox availability is refreshed on
            // every change.
            if (IsDataLoaded)
                UpdateDateTimeEditors();

            UpdateCheckboxesEnabled();
        }

        /// <summary>
        /// Обработчик события "Нажали кнопку ОК".
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            #region Валидация данных

            // Validation applies only in custom mode. Default mode always passes and yields a null
            // task.
            if (checkPollDataSet.Checked)
            {
                if (GetSelectedPollDataType() == PollDataTypeEnum.None)
                {
                    XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один тип данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (comboPollDataDepthType.SelectedIndex == 1)
                {
                    // Start and end are compared only when an end is set. Equal times are
                    // accepted; only start later than end is rejected.
                    if (checkTimeEnd.Checked && dateTimeStart.DateTime > dateTimeEnd.DateTime)
                    {
                        XtraMessageBox.Show(this, "Время начала периода должно быть меньше времени его окончания.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }

            #endregion Валидация данных

            // Сохраняем задачу чтения и формируем результат...
            DsPollDataRequestTask task = null;

            // In default mode task stays null, so Result holds a single null element.
            if (checkPollDataSet.Checked)
            {
                // Запоминаем настройки запроса чтения...
                task = new DsPollDataRequestTask();
                // The spin value is cast to whole days, so a value of 33 becomes a TimeSpan of 33
                // days.
                if (comboPollDataDepthType.SelectedIndex == 0)
                    task.TimeDepth = new PollDataTimeDepth(new TimeSpan((int)spinDepth.Value, 0, 0, 0));
                else
                {
                    if (checkTimeEnd.Checked)
                        task.TimeDepth = new PollDataTimeInterval(dateTimeStart.DateTime, dateTimeEnd.DateTime);
                    else
                        task.TimeDepth = new PollDataTimeInterval(dateTimeStart.DateTime);
                }

                // Запоминаем набор типов запрашиваемых данных...
                var type = GetSelectedPollDataType();

                // The option values are copied as they are checked, whatever their Enabled state.
                task.Data = type;
                task.ForcePollEquipSettings = this.checkForcePollEquipSettings.Checked;
                task.AllowFillDataFar = this.checkAllowFillDataFar.Checked;
                task.ReWrite = checkPollDataReWrite.Checked;
                task.ReWriteMissing = this.checkMissingPollDataReWrite.Checked;
            }

            // Устанавливаем параметры результата работы окна...
            Params.Result = new object[]    { task };
            // Params.Result is assigned before Close, so it is already set when the form closes.
            Close();
        }

        #endregion

        /// <summary>
        /// The two rewrite options exclude each other. Clearing the other box fires its handler,
        /// but that box is now unchecked, so the handlers do not call each other in a loop.
        /// </summary>
        private void checkPollDataReWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (checkPollDataReWrite.Checked && this.checkMissingPollDataReWrite.Checked)
                this.checkMissingPollDataReWrite.Checked = false;
        }

        /// <summary>
        /// This mirrors checkPollDataReWrite_CheckedChanged for the opposite direction.
        /// </summary>
        private void checkMissingPollDataReWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (checkMissingPollDataReWrite.Checked && this.checkPollDataReWrite.Checked)
                this.checkPollDataReWrite.Checked = false;
        }
    }
}
