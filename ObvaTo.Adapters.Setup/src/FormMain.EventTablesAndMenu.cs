/*
 * Fills two event tables (adapter signals and equipment signals) from integer flag arrays, turns
 * the user's edits back into those arrays, keeps the speed, channel, task-day and modem combo
 * boxes in sync, and handles the main menu. Each flag is a one-character cell: "-", " ", "0", "1"
 * or "X". The Update*Events methods turn codes into cells, and the Save*Events methods turn cells
 * back into codes. The menu reads settings from a file or from the device and passes them to
 * LoadAdapterSettings. It validates the form before writing a file, and it remembers the last
 * folder of each dialog kind in InitPaths, which OnSaveConfiguration writes to the form
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Setup
{
/// <summary>Форма "Главная".</summary>
public partial class FormMain : VspForm
{
    /// <summary>
    /// Refills the speed list from the driver. A null driver leaves the list empty. No speed is
    /// preselected: the driver catalogue holds no default speed of a driver.
    /// </summary>
    private void UpdateSpeeds(AssvDriverInfo? assvDriverInfo)
    {
        // BeginUpdate/EndUpdate hold back the editor's updates while the list is cleared and
        // refilled, so the clear and refill show up as one change.
        comboSpeeds.Properties.BeginUpdate();
        comboSpeeds.Properties.Items.Clear();
        if (assvDriverInfo != null)
        {
            // Each item shows speed.ToString() but stores the AssvEquipSpeed object as its Value.
            // GetSpeed and SetSpeed cast Value back to AssvEquipSpeed, so every item added here
            // must keep that type.
            foreach (var speed in assvDriverInfo.Speeds)
                comboSpeeds.Properties.Items.Add(new ImageComboBoxItem(speed.ToString(), speed));
        }
        comboSpeeds.Properties.EndUpdate();
    }
    private int? GetSpeed()
    {
        // Returns null when nothing is selected, so a caller can tell "no speed" apart from a real
        // speed code.
        if (comboSpeeds.SelectedItem is not ImageComboBoxItem item)
            return null;
        // The result is the speed's Code, not its displayed text.
        return ((AssvEquipSpeed) item.Value).Code;
    }
    private void SetSpeed(int speedCode)
    {
        // Matches items by Code. If no item has that code, FirstOrDefault yields null, which
        // clears the selection.
        comboSpeeds.SelectedItem = comboSpeeds.Properties.Items
            .FirstOrDefault(c => ((AssvEquipSpeed) c.Value).Code == speedCode);
    }

    private void UpdateAssvCommunications(AssvDeviceTypeEnum adapterType)
    {
        // The current choice is read before the items are rebuilt, and it is set again after
        // EndUpdate. This way a type change keeps the channel whenever the new list still has that
        // value.
        var communication = GetAssvCommunication();
        comboCommunication.Properties.BeginUpdate();
        comboCommunication.Properties.Items.Clear();
        // ASSV_11 gets only GPRS, while every other type gets CSD first and then GPRS.
        if (adapterType != AssvDeviceTypeEnum.ASSV_11)
            comboCommunication.Properties.Items.Add(new ImageComboBoxItem(nameof(AssvCommunicationTypeEnum.CSD), AssvCommunicationTypeEnum.CSD));
        comboCommunication.Properties.Items.Add(new ImageComboBoxItem(nameof(AssvCommunicationTypeEnum.GPRS), AssvCommunicationTypeEnum.GPRS));
        comboCommunication.Properties.EndUpdate();
        SetAssvCommunication(communication);
    }

    private AssvCommunicationTypeEnum GetAssvCommunication()
    {
        // Returns Unknown when nothing is selected. Callers that test for CSD or GPRS then match
        // neither.
        if (comboCommunication.SelectedItem is not ImageComboBoxItem item)
            return AssvCommunicationTypeEnum.Unknown;
        return (AssvCommunicationTypeEnum) item.Value;
    }
    private void SetAssvCommunication(AssvCommunicationTypeEnum communication)
    {
        comboCommunication.SelectedItem = comboCommunication.Properties.Items.GetItem(communication);
    }

    private int? GetTaskDay()
    {
        if (comboTaskDay.SelectedItem is not ImageComboBoxItem item)
            return null;
        // Items hold a boxed int, so unboxing it to int? gives the day number.
        return (int?) item.Value;
    }
    private void SetTaskDay(int day)
    {
        comboTaskDay.SelectedItem = comboTaskDay.Properties.Items.GetItem(day);
    }

    private AsevModemTypeEnum GetAsevModemType()
    {
        if (comboAsevModemType.SelectedItem is not ImageComboBoxItem item)
            return AsevModemTypeEnum.Unknown;
        return (AsevModemTypeEnum) item.Value;
    }
    private void SetAsevModemType(AsevModemTypeEnum modemType)
    {
        comboAsevModemType.SelectedItem = comboAsevModemType.Properties.Items.GetItem(modemType);
    }

    /// <summary>
    /// True if any row marks a flag for the given channel. With GPRS it checks the S column for
    /// "X". With CSD it checks the V or U column for "X", "0" or "1". Any other channel gives
    /// false. The adapter table is searched first, and the equipment table only when nothing was
    /// found there.
    /// </summary>
    private bool IsHasAnySMS(AssvCommunicationTypeEnum communication, AssvDriverInfo? driver)
    {
        bool result = false;
        foreach (DataRow row in tabAdapterEvents.Rows)
        {
            if (communication == AssvCommunicationTypeEnum.GPRS)
            {
                if (row.Field<string>(tcAdapterS)! == "X")
                {
                    result = true;
                    break;
                }
            }
            else if (communication == AssvCommunicationTypeEnum.CSD)
            {
                if (row.Field<string>(tcAdapterV)! == "X" ||
                    row.Field<string>(tcAdapterV)! == "0" ||
                    row.Field<string>(tcAdapterV)! == "1" ||
                    row.Field<string>(tcAdapterU)! == "X" ||
                    row.Field<string>(tcAdapterU)! == "0" ||
                    row.Field<string>(tcAdapterU)! == "1")
                {
                    result = true;
                    break;
                }
            }
        }

        // When driver is null, the lifted comparison null > 0 is false, so the equipment table is
        // skipped. A driver with no SwValues skips it too.
        if (!result && driver?.SwValues.Count > 0)
        {
            foreach (DataRow row in tabEquipEvents.Rows)
            {
                if (communication == AssvCommunicationTypeEnum.GPRS)
                {
                    if (row.Field<string>(tcEquipS)! == "X")
                    {
                        result = true;
                        break;
                    }
                }
                else if (communication == AssvCommunicationTypeEnum.CSD)
                {
                    if (row.Field<string>(tcEquipV)! == "X" ||
                        row.Field<string>(tcEquipV)! == "0" ||
                        row.Field<string>(tcEquipV)! == "1" ||
                        row.Field<string>(tcEquipU)! == "X" ||
                        row.Field<string>(tcEquipU)! == "0" ||
                        row.Field<string>(tcEquipU)! == "1")
                    {
                        result = true;
                        break;
                    }
                }
            }
        }

        return result;
    }

    private void UpdateAdapterEvents()
    {
        // Takes a snapshot of the current grid into an 8×3 code array, then rebuilds the table for
        // the selected type and channel. This keeps the user's flags when the type or channel
        // changes. Rows missing from the table keep code 0.
        var adapterSignals = new int[8, 3];
        SaveAdapterEvents(adapterSignals);
        UpdateAdapterEvents(GetSelectedAdapterType(), adapterSignals, GetAssvCommunication());
    }
    private void UpdateAdapterEvents(AssvDeviceTypeEnum adapterType, AsSettings asSettings)
    {
        // A null asSettings gives null signals, and every cell becomes "-". The channel is passed
        // only for AssvSettings, and any other settings type gets null.
        UpdateAdapterEvents(adapterType, asSettings?.ExternSignals, (asSettings as AssvSettings)?.CommunicationType);
    }
    private void UpdateAdapterEvents(AssvDeviceTypeEnum adapterType, int[,]? externSignals = null, AssvCommunicationTypeEnum? communicationType = null)
    {
        try
        {
            BeginUpdateTabEvents();
            tabAdapterEvents.BeginLoadData();
            tabAdapterEvents.Clear();
            // The S column is shown only for ASSV adapter types.
            gridViewAdapterEvents.Columns[tcAdapterS.ColumnName].Visible = AssvHelper.HasAnyAssv(adapterType);
            if (AssvHelper.SwValues2.Count > 0)
            {
                for (int i = 0; i < AssvHelper.SwValues2.Count; i++)
                {
                    // Rows with this name are skipped, but i still serves as the row number.
                    // Numbers therefore stay equal to the index into externSignals, leaving gaps
                    // where rows were skipped.
                    if (AssvHelper.SwValues2[i] == "Резервная строка")
                        continue;

                    // The Cnt signal row is listed only when the type has the ASSV_1X flag.
                    if (!adapterType.HasFlag(AssvDeviceTypeEnum.ASSV_1X) && i == (int) AssvReserveSignalNumEnum.Cnt)
                        continue;

                    var row = tabAdapterEvents.Rows.Add();
                    row[tcAdapterNumber] = i;
                    row[tcAdapterName] = AssvHelper.SwValues2[i];
                    for (int j = 0; j < tcAdapterFlags.Length; j++)
                    {
                        // A null flag means "not decided yet". When externSignals is null, no case
                        // applies and the flag falls to "-" below.
                        string flag = null;
                        if (externSignals != null)
                        {
                            var code = externSignals[i, j];
                            switch (code)
                            {
                            case 0:
                                // In CSD mode the NoAns column shows a blank instead of "-".
                                // SaveAdapterEvents reads both as code 0.
                                if (j == (int) AssvEventNumEnum.NoAnsBit && communicationType == AssvCommunicationTypeEnum.CSD)
                                    flag = " ";
                                else
                                    flag = "-";
                                break;
                            case 1:
                                // For low signals up to Tr, code 1 in the Alarm or Normal column
                                // shows as "0", and in any other case it shows as "X".
                                if (i <= (int) AssvLowSignalNumEnum.Tr &&
                                    (j == (int) AssvEventNumEnum.AlarmBit || j == (int) AssvEventNumEnum.NormalBit))
                                {
                                    flag = "0";
                                }
                                else
                                {
                                    flag = "X";
                                }
                                break;
                            }
                            // Codes other than 0 and 1, such as the 2 that SaveAdapterEvents
                            // writes for "1", land here. Low signals get "1" back, which makes the
                            // round trip "1" → 2 → "1".
                            if (flag == null)
                            {
                                if (i <= (int) AssvLowSignalNumEnum.Tr)
                                    flag = "1";
                                else
                                    flag = "X";     // По умолчанию для остальных - все флаги в ON
                            }
                        }
                        if (flag == null)
                            flag = "-";
                        row[tcAdapterFlags[j]] = flag;
                    }
                }
            }
            // The loaded rows are marked unchanged, so only later user edits count as row changes.
            tabAdapterEvents.AcceptChanges();
            tabAdapterEvents.EndLoadData();
        }
        finally
        {
            // The finally makes EndUpdateTabEvents run even when filling throws, for example when
            // externSignals has fewer than eight rows.
            EndUpdateTabEvents();
        }
    }
    private void SaveAdapterEvents(int[,] adapterSignals)
    {
        // All three flags of the eight signals are reset first. Rows the table does not show, and
        // the NoAns column when it is skipped, then end up as 0.
        for (int i = 0; i < 8; i++)
        {
            adapterSignals[i, (int) AssvEventNumEnum.AlarmBit] = 0;
            adapterSignals[i, (int) AssvEventNumEnum.NormalBit] = 0;
            adapterSignals[i, (int) AssvEventNumEnum.NoAnsBit] = 0;
        }

        bool allowSmsColumn = IsAllowUseSmsColumn();

        foreach (DataRow row in tabAdapterEvents.Rows)
        {
            int i = row.Field<int>(tcAdapterNumber);
            for (int j = 0; j < tcAdapterFlags.Length; j++)
            {
                if (j == (int) AssvEventNumEnum.NoAnsBit && !allowSmsColumn)        // не выбран канал передачи информации - GPRS/SMS
                    continue;

                string flag = row.Field<string>(tcAdapterFlags[j])!;
                // "-" and " " map to 0, "0" and "X" map to 1, and any other text maps to 2. So a
                // "1" cell saves as 2, and UpdateAdapterEvents shows that 2 again as "1" for low
                // signals.
                if (flag == "-" || flag == " ")
                    adapterSignals[i, j] = 0;
                else if (flag == "0" || flag == "X")
                    adapterSignals[i, j] = 1;
                else
                    adapterSignals[i, j] = 2;
            }
        }
    }
    private void SaveEquipEvents(int[,] abnormalSignals)
    {
        // The first 800 rows are cleared, so abnormalSignals must have at least 800 rows or this
        // loop throws.
        int maxCnt = 800;
        for (int i = 0; i < maxCnt; i++)
        {
            abnormalSignals[i, (int) AssvEventNumEnum.AlarmBit] = 0;
            abnormalSignals[i, (int) AssvEventNumEnum.NormalBit] = 0;
            abnormalSignals[i, (int) AssvEventNumEnum.NoAnsBit] = 0;
        }

        bool allowSmsColumn = IsAllowUseSmsColumn();

        foreach (DataRow row in tabEquipEvents.Rows)
        {
            int i = row.Field<int>(tcEquipNumber);
            for (int j = 0; j < tcEquipFlags.Length; j++)
            {
                if (j == (int) AssvEventNumEnum.NoAnsBit && !allowSmsColumn)        // не выбран канал передачи информации - GPRS/SMS
                    continue;

                string flag = row.Field<string>(tcEquipFlags[j])!;
                // Unlike the adapter table this mapping is binary: "-" or " " gives 0, and every
                // other cell gives 1.
                if (flag == "-" || flag == " ")
                    abnormalSignals[i, j] = 0;
                else
                    abnormalSignals[i, j] = 1;
            }
        }
    }
    private void UpdateEquipEvents(AssvDriverInfo? driver, AsSettings? asSettings)
    {
        // With no settings, the type is Unknown (the S column is hidden) and there are no signals,
        // so every cell of each driver row is "-".
        if (asSettings != null)
        {
            UpdateEquipEvents(driver, asSettings.AdapterType, asSettings.AbnormalSignals, (asSettings as AssvSettings)?.CommunicationType);
        }
        else
        {
            UpdateEquipEvents(driver, AssvDeviceTypeEnum.Unknown, null, null);
        }
    }
    private void UpdateEquipEvents(AssvDriverInfo? driver, AssvDeviceTypeEnum adapterType, int[,]? abnormalSignals, AssvCommunicationTypeEnum? communicationType)
    {
        try
        {
            BeginUpdateTabEvents();
            tabEquipEvents.BeginLoadData();
            tabEquipEvents.Clear();
            gridViewEquipEvents.Columns[tcEquipS.ColumnName].Visible = AssvHelper.HasAnyAssv(adapterType);
            // A null driver or one with no SwValues leaves the table empty. Otherwise row i reads
            // abnormalSignals[i, j], so the array needs at least as many rows as there are driver
            // values.
            if (driver?.SwValues.Count > 0)
            {
                for (int i = 0; i < driver.SwValues.Count; i++)
                {
                    var row = tabEquipEvents.Rows.Add();
                    row[tcEquipNumber] = i;
                    row[tcEquipName] = driver.SwValues[i].Name;
                    for (int j = 0; j < tcEquipFlags.Length; j++)
                    {
                        string flag = null;
                        if (abnormalSignals != null)
                        {
                            // Code 0 shows as "-", or as " " in the CSD NoAns column. Any nonzero
                            // code shows as "X".
                            if (abnormalSignals[i, j] == 0)
                            {
                                if (j == (int) AssvEventNumEnum.NoAnsBit && communicationType == AssvCommunicationTypeEnum.CSD)
                                    flag = " ";
                                else
                                    flag = "-";
                            }
                            else
                                flag = "X";
                        }
                        if (flag == null)
                            flag = "-";
                        row[tcEquipFlags[j]] = flag;
                    }
                }
            }
            tabEquipEvents.AcceptChanges();
            tabEquipEvents.EndLoadData();
        }
        finally
        {
            EndUpdateTabEvents();
        }
    }

    private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Stops the serial-port worker when the form closes.
        workerSerialPorts.Abort(false);
    }

    private void barMenuExit_ItemClick(object sender, ItemClickEventArgs e)
    {
        Close();
    }

    protected override void OnSaveConfiguration()
    {
        // Stores the port name that SerialPortHelper derives from the edit value, or null when the
        // edit value is not a string.
        FormConfiguration.SetSettingValue("SerialPortName",
            barEditSerialPorts.EditValue is string portName ? SerialPortHelper.GetSerialPortName(portName) : null);

        var adapterType = GetSelectedAdapterType();
        // An Unknown type removes the stored key instead of saving Unknown.
        if (adapterType != AssvDeviceTypeEnum.Unknown)
        {
            FormConfiguration.SetSettingValue("AdapterType", (int) adapterType);
        }
        else
        {
            FormConfiguration.Settings.Remove("AdapterType");
        }

        // Stored folders under the InitPathBase prefix that are no longer in InitPaths are
        // dropped, then every current entry is written. The prefixed settings then match InitPaths
        // exactly.
        VspCommonHelper.RemoveAll(FormConfiguration.Settings, c => c.Key.StartsWith(InitPathBase) && !InitPaths.ContainsKey(c.Key));
        foreach (var inits in InitPaths)
        {
            FormConfiguration.Settings[inits.Key] = inits.Value;
        }
    }

    private void barOpenUserPath_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.User);
    }
    private void barOpenCommonPath_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.CommonData);
    }

    private void barEditSerialPorts_EditValueChanged(object sender, EventArgs e)
    {
    }

    private void barHelpInfo_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspFormManager.OpenForm<VspFormAbout>(this, VspFormShowTypeEnum.ShowModal, VspFormReasonTypeEnum.ShowHelp, this);
    }
    private void barHelpSp_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspGlobal.ShowWebHelp();
    }
    private void barHelpAssvWithDB9_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Joins the common help folder with a fixed .chm file name and opens it. The two handlers
        // below do the same with other help files.
        string fileName = VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Help, VspPathStoreEnum.Common), true) +
            "ObvaTo.Adapters.Assv.chm";
        VspFormCommonHelper.ShowChmHelp(this, fileName);
    }
    private void barHelpAssvWithOutDB9_ItemClick(object sender, ItemClickEventArgs e)
    {
        string fileName = VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Help, VspPathStoreEnum.Common), true) +
            "ObvaTo.Adapters.Assv.Old.chm";
        VspFormCommonHelper.ShowChmHelp(this, fileName);
    }
    private void barHelpAsev_ItemClick(object sender, ItemClickEventArgs e)
    {
        string fileName = VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Help, VspPathStoreEnum.Common), true) +
            "ObvaTo.Adapters.Asev.chm";
        VspFormCommonHelper.ShowChmHelp(this, fileName);
    }
    private void barHelpWeb_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspGlobal.ShowWebGalleza();
    }
    private void barHelpForum_ItemClick(object sender, ItemClickEventArgs e)
    {
        VspGlobal.ShowWebForum();
    }

    private void barMenuClear_ItemClick(object sender, ItemClickEventArgs e)
    {
        ClearSettings();
    }
    private void ClearSettings()
    {
        // Resets both adapter families to empty settings. The other family is loaded with a fixed
        // default type, then the selected family with the selected type and true as the third
        // argument. An Unknown type matches neither branch, and nothing is cleared.
        var adapterType = GetSelectedAdapterType();
        if (adapterType.HasAnyAsev())
        {
            LoadAdapterSettings(new AssvSettings { AdapterType = AssvDeviceTypeEnum.ASSV_03 }, null);
            LoadAdapterSettings(new AsevSettings { AdapterType = adapterType }, null, true);
        }
        else if (adapterType.HasAnyAssv())
        {
            LoadAdapterSettings(new AsevSettings { AdapterType = AssvDeviceTypeEnum.ASEV_04 }, null);
            LoadAdapterSettings(new AssvSettings { AdapterType = adapterType }, null, true);
        }
    }

    private string? GetFileNameFromDialog(string initPathTemplate, bool isSaveDialog)
    {
        // The same two dialog instances are reused, so every call sets the filter, extension,
        // folder and file name again.
        var dialog = isSaveDialog ? (FileDialog) saveFileDialog : openFileDialog;
        string? initialDirectory;
        switch (initPathTemplate)
        {
        case InitPathOfTemplates:
            // The folder last remembered for this kind is used if it still exists. Otherwise the
            // user's device-settings folder is used. The open dialog also accepts .asv and .aev
            // files.
            if (!InitPaths.TryGetValue(initPathTemplate, out initialDirectory) || !Directory.Exists(initialDirectory))
                initialDirectory = VspGlobal.GetPath(VspPathEnum.DeviceSettings, VspPathStoreEnum.User);
            dialog.DefaultExt = VspGlobal.FileExtentions.AdapterTemplate;
            if (isSaveDialog)
            {
                dialog.Filter = $"Файл настроек адаптера (*.{VspGlobal.FileExtentions.AdapterTemplate})|*.{VspGlobal.FileExtentions.AdapterTemplate}";
            }
            else
            {
                dialog.Filter = $"Файл настроек адаптера (*.{VspGlobal.FileExtentions.AdapterTemplate}, *.asv, *.aev)|*.{VspGlobal.FileExtentions.AdapterTemplate};*.asv;*.aev";
            }
            break;
        case InitPathOfLogs:
            if (!InitPaths.TryGetValue(initPathTemplate, out initialDirectory) || !Directory.Exists(initialDirectory))
                initialDirectory = VspGlobal.GetPath(VspPathEnum.GridLogs, VspPathStoreEnum.User);
            dialog.DefaultExt = "txt";
            dialog.Filter = "Текстовые файлы (*.txt)|*.txt";
            break;
        case InitPathOfDrivers:
            if (!InitPaths.TryGetValue(initPathTemplate, out initialDirectory) || !Directory.Exists(initialDirectory))
                initialDirectory = VspGlobal.GetPath(VspPathEnum.Firmware, VspPathStoreEnum.Common);
            dialog.DefaultExt = "hex";
            // The firmware filter follows the selected family: ASEV types list vzljotet*.hex, and
            // every other type lists vzljotgp*.hex.
            if (GetSelectedAdapterType().HasAnyAsev())
            {
                dialog.Filter = "Ядро АСЕВ-04х (vzljotet*.hex)|vzljotet*.hex";
            }
            else
            {
                dialog.Filter = "Ядро АССВ-03х (vzljotgp*.hex)|vzljotgp*.hex";
            }
            break;
        default:
            // An unknown key gets no initial folder and an all-files filter. The chosen folder is
            // still stored under that key afterwards.
            initialDirectory = "";
            dialog.DefaultExt = "";
            dialog.Filter = "Все файлы (*.*)|*.*";
            break;
        }
        dialog.InitialDirectory = initialDirectory;
        // Clears the name from the previous use so the dialog does not start with it.
        dialog.FileName = "";
        if (dialog.ShowDialog(this) != DialogResult.OK)
            return null;
        if (!dialog.FileName.IsNullOrEmpty())
        {
            // The folder is remembered for a save, since the file may not exist yet, or for an
            // open that picked an existing file. The configuration is saved right away.
            if (isSaveDialog || File.Exists(dialog.FileName))
            {
                if ((initialDirectory = DirectoryHelper.GetDirectoryNameSafe(dialog.FileName)) != null)
                {
                    InitPaths[initPathTemplate] = initialDirectory;
                    SaveConfiguraton();
                }
            }
        }
        // Returns the chosen name even when its folder was not remembered. Cancel gives null.
        return dialog.FileName;
    }

    private void barMenuOpen_ItemClick(object sender, ItemClickEventArgs e)
    {
        string? selectedFile;
        // A cancelled or empty choice ends the command without a message.
        if ((selectedFile = GetFileNameFromDialog(InitPathOfTemplates, false)).IsNullOrEmpty())
            return;
        if (!File.Exists(selectedFile))
        {
            XtraMessageBox.Show(this, $"Не удалось найти файл - \"{selectedFile}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        AsSettings? opened;
        try
        {
            // A read error is shown as a warning, and the form keeps its current settings.
            opened = AsSettings.Load(selectedFile, true);
        }
        catch (Exception exc)
        {
            XtraMessageBox.Show(this, "При чтении файла возникла следующая ошибка:" + Environment.NewLine + exc.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        LoadAdapterSettings(opened, null, true);
    }

    private bool CheckCurrentEditorValue(bool allowShowMessages)
    {
        // Only a focused TextBox inside a SpinEdit is checked: its text must parse as a decimal
        // within MinValue..MaxValue. With a range 0..255, the text "300" fails. Any other focused
        // control passes.
        if (ActiveControl is TextBox textBox && textBox.Focused)
        {
            if (textBox.Parent is SpinEdit spinEdit)
            {
                if (!decimal.TryParse(spinEdit.Text, out var value) || value < spinEdit.Properties.MinValue || spinEdit.Properties.MaxValue < value)
                {
                    if (allowShowMessages)
                        XtraMessageBox.Show(this, "Некорректное значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
        }
        return true;
    }

    private void barMenuSave_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Если были необработанные данные в полях ввода - выводим предупреждение и выходим.
        if (!CheckCurrentEditorValue(true))
            return;

        string? selectedFile;
        if ((selectedFile = GetFileNameFromDialog(InitPathOfTemplates, true)).IsNullOrEmpty())
            return;
        try
        {
            // The form is validated only after a file name has been chosen. On failure the
            // messages are shown, the faulty control is brought into view, and no file is written.
            var validation = SaveAdapterSettings(false, out var settings);
            if (!validation.IsValid)
            {
                ShowMessages(validation);
                if (validation.Control != null)
                    ShowControl(validation.Control);
                return;
            }
            // A valid result is taken to mean settings was filled.
            settings!.Save(selectedFile, true);
        }
        catch (Exception exc)
        {
            XtraMessageBox.Show(this, "При записи в файл возникла следующая ошибка:" + Environment.NewLine + exc.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
    }

    private void barMenuRead_ItemClick(object sender, ItemClickEventArgs e)
    {
        // A null result means the read did not succeed, and the form is left unchanged.
        DialCom dialCom = ReadAllParams();
        if (dialCom != null)
            LoadFromDialCom(dialCom);
    }
    private DialCom ReadAllParams()
    {
        // With start data the worker uses it with a 3000 ms timeout. Otherwise a port must be
        // chosen, and a reader from assvReaderBag is used with a 1500 ms timeout.
        if (Program.StartData != null)
        {
            var dialCom = new DialCom();
            var info = new WorkInfo(dialCom, GetSelectedAdapterType(), WorkTypeEnum.Read);
            info.StartData = Program.StartData;
            info.TimeOut = 3000;
            object result = DoWorker("Чтение конфигурации...", info);
            // When ProcessResult returns true, null is returned and the partly filled DialCom is
            // dropped.
            if (ProcessResult(result))
                return null;
            return dialCom;
        }

        var portName = GetSerialPortName();
        if (portName == null)
        {
            XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return null;
        }
        var portDialCom = new DialCom();
        // The object returned by assvReaderBag.Write() is disposed when the using block ends,
        // after the worker has returned.
        using (var serialPortReader = assvReaderBag.Write())
        {
            var info = new WorkInfo(portDialCom, GetSelectedAdapterType(), WorkTypeEnum.Read);
            info.AssvReader = serialPortReader.Object;
            info.PortName = portName;
            info.TimeOut = 1500;
            object result = DoWorker("Чтение конфигурации...", info);
            if (ProcessResult(result))
                return null;
        }
        
        return portDialCom;
    }

    private void LoadFromDialCom(DialCom dialCom)
    {
        // The log grid is updated from the decoded settings before the error check, so it is
        // filled even when decoding fails. The form is loaded only when the code is Ok.
        var errorCode = GetAdapterSettings(dialCom, out var asSettings);
        UpdateGridLog(asSettings, dialCom);
        if (errorCode != ErrorEnum.Ok)
        {
            XtraMessageBox.Show(this, errorCode.GetDescriptionWithDot(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        LoadAdapterSettings(asSettings, dialCom, true);
    }
}
}
