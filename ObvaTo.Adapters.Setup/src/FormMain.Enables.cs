/*
 * Handlers and helpers for the setup form that keep controls enabled, visible and filled to match
 * the selected adapter type, communication mode and equipment. Most change handlers end in
 * UpdateAllEnables, which returns early until IsDataLoaded is set unless forced. UpdateAllEnables
 * reads current control values and sets the dependent controls, including each counter row through
 * UpdateCountersEnables. Adapter-type and communication changes first rebuild the event grids
 * through UpdateEventsAfterChanged, which reads the current grid values into arrays and writes
 * them back. Other members fill and export the adapter log, poll serial ports on a worker, and
 * launch remote restart and ping.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain
    {
        /// <summary>
        /// Rebuilds the log table from the adapter's extra EEPROM area in dialCom. With either
        /// argument null the table is only cleared. Both layouts read a 16-bit current-entry number
        /// from bytes 0 and 1, low byte first. For example, byte 0 = 3 and byte 1 = 0 give 3, so
        /// entry 3, shown as number 2, gets the "--&gt;" marker.
        /// </summary>
        private void UpdateGridLog(AsSettings asSettings = null, DialCom dialCom = null)
        {
            // Loading is bracketed by BeginLoadData/EndLoadData, and AcceptChanges runs at the
            // end, so the table has no pending row changes once it is filled.
            this.tabLog.BeginLoadData();
            this.tabLog.Clear();
            if (asSettings != null && dialCom != null)
            {
                int index;
                int nIndex;
                // Kernel release 5 or later, a SIM800 variant, or any new adapter uses the 5-byte
                // record layout. Every other adapter uses the 2-byte layout in the else branch.
                if (asSettings.KernelRelease >= 5 ||
                    AssvHelper.HasAssvSim800(asSettings.AdapterType) ||
                    AssvHelper.HasAnyNewAdapter(asSettings.AdapterType))
                {
                    // The span is built with 128 as its second argument. Records 1 to 50 are 5
                    // bytes each at index*5, so the last one reads bytes 250 to 254. For example,
                    // record 3 reads bytes 15 to 19 as code, number, day, month and hour.
                    var eepromArea = new VspSpan<byte>(dialCom.pEepromDopArea, 128);
                    nIndex = eepromArea[1] * 256 + eepromArea[0];
                    for (index = 1; index <= 50; index++)
                    {
                        int pIndex = eepromArea[index * 5 + 0];
                        int pNumber = eepromArea[index * 5 + 1];
                        byte pDay = eepromArea[index * 5 + 2];
                        byte pMonth = eepromArea[index * 5 + 3];
                        byte pHour = eepromArea[index * 5 + 4];
                        string? pMeaning;
                        // The message table depends on the adapter family. When neither family
                        // matches, errors stays null and every code falls through to the 255 check
                        // or the generic text.
                        string[]? errors = AssvHelper.HasAnyAssv(asSettings.AdapterType) ? DialCom.tab_messages_assv :
                                          (AssvHelper.HasAnyAsev(asSettings.AdapterType) ? DialCom.tab_messages_asev :
                                          null);
                        if (errors != null && pIndex < errors.Length)
                        {
                            pMeaning = errors[pIndex];
                            // The extra number is appended only for a non-zero code with a
                            // non-zero number, so code 0 always shows its bare table text.
                            if (pIndex != 0 && pNumber != 0) pMeaning += $"  {pNumber}";
                        }
                        else if (pIndex == 255)
                        {
                            pMeaning = "Нет записи";
                        }
                        else
                        {
                            pMeaning = $"Общая ошибка {pIndex}";
                        }
                        string pMeaningFull = "";
                        // The timestamp prefix is added only when day, month and hour are all in
                        // calendar range. For example, day 5, month 3, hour 7 gives "05.03 :07  ".
                        // Out-of-range bytes leave only the meaning text.
                        if (1 <= pDay && pDay <= 31 && 1 <= pMonth && pMonth <= 12 && 0 <= pHour && pHour <= 23)
                            pMeaningFull = $"{pDay:D2}.{pMonth:D2} :{pHour:D2}  ";
                        pMeaningFull += pMeaning;
                        DataRow row = this.tabLog.Rows.Add();
                        // Row numbers are zero-based (index - 1), while nIndex is compared with
                        // the one-based record index.
                        row[this.tcLogNumber] = index - 1;
                        row[this.tcLogIndicator] = nIndex == index ? "-->" : "";
                        row[this.tcLogText] = pMeaningFull;
                        row[this.tcLogText2] = pNumber.ToString();
                    }
                }
                else
                {
                    // The older layout uses 64 records of 2 bytes (code, number) at index*2,
                    // reading bytes 2 to 129. It has no timestamp and no 255 case.
                    var eepromArea = new VspSpan<byte>(dialCom.pEepromDopArea, 0);
                    nIndex = eepromArea[1] * 256 + eepromArea[0];
                    for (index = 1; index <= 64; index++)
                    {
                        int pIndex = eepromArea[index * 2 + 0];
                        int pNumber = eepromArea[index * 2 + 1];
                        string? pMeaning;
                        string[]? errors = AssvHelper.HasAnyAssv(asSettings.AdapterType) ? DialCom.tab_messages_assv :
                                          (AssvHelper.HasAnyAsev(asSettings.AdapterType) ? DialCom.tab_messages_asev :
                                          null);
                        if (errors != null && pIndex < errors.Length)
                        {
                            pMeaning = errors[pIndex];
                            if (pIndex != 0 && pNumber != 0) pMeaning += $"  {pNumber}";
                        }
                        else
                        {
                            pMeaning = $"Общая ошибка {pIndex}";
                        }
                        DataRow row = this.tabLog.Rows.Add();
                        row[this.tcLogNumber] = index - 1;
                        row[this.tcLogIndicator] = nIndex == index ? "-->" : "";
                        row[this.tcLogText] = pMeaning;
                        row[this.tcLogText2] = pNumber.ToString();
                    }
                }
            }
            this.tabLog.AcceptChanges();
            this.tabLog.EndLoadData();
        }

        /// <summary>
        /// Handles both the main check box (Item1) and Item6 of a counter row, because Item4's
        /// enabled state depends on Item6. A sender not found in the list gives -1 and is ignored.
        /// </summary>
        private void countersCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            var checkEdit = sender as CheckEdit;
            if (checkEdit != null)
            {
                int 
                    i = this.AssvCountersCheckEditEditors.FindIndex(c => c.Item1 == checkEdit || c.Item6 == checkEdit);
                if (0 <= i && i < this.AssvCountersCheckEditEditors.Count)
                {
                    this.UpdateCountersEnables(i);
                    // When a counter is switched on, the adapter-event row with the counter's
                    // index is zeroed in all three columns and the grid is rebuilt from the saved
                    // values. Counter 4 also unchecks the extra-block option.
                    if (this.AssvCountersCheckEditEditors[i].Item1.Checked)
                    {
                        int[,] events = new int[8, 3];
                        this.SaveAdapterEvents(events);
                        events[i, 0] = events[i, 1] = events[i, 2] = 0;
                        if (i == 4)
                        {
                            this.checkDopBlock.Checked = false;
                        }
                        this.UpdateAdapterEvents(this.GetSelectedAdapterType(), events, this.GetAssvCommunication());
                    }
                }
            }
        }

        /// <summary>
        /// Skipped while data is loading or while IsLockUpdateTabEvents is set. This keeps bulk
        /// edits of the events table from recomputing every control's enabled state once per row.
        /// </summary>
        private void tabEvents_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (this.IsDataLoaded && !this.IsLockUpdateTabEvents)
            {
                this.UpdateAllEnables();
            }
        }

        /// <summary>
        /// The order matters. Equipment and communication lists are refreshed for the new type
        /// first, so the event rebuild, the task check and the enable pass all read the new
        /// selections.
        /// </summary>
        private void barEditAdapterTypes_EditValueChanged(object sender, EventArgs e)
        {
            this.UpdateEquips(this.GetSelectedAdapterType());
            this.UpdateAssvCommunications(this.GetSelectedAdapterType());
            this.UpdateEventsAfterChanged(saveAdapterEvents: true, saveEquipEvents: true);
            this.CheckTaskIfNeed();
            this.UpdateAllEnables();
            this.UpdateMenus();
        }

        private void comboCommunication_EditValueChanged(object sender, EventArgs e)
        {
            this.UpdateEventsAfterChanged(saveAdapterEvents: true, saveEquipEvents: true);
            this.UpdateAllEnables();
        }

        private void checkEnergySaving_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckTaskIfNeed();
            this.UpdateAllEnables();
        }

        /// <summary>
        /// For Assv2 adapters with energy saving available and checked, the task option is forced
        /// on. UpdateAllEnables then disables checkTask under the same condition, so it stays
        /// checked.
        /// </summary>
        private void CheckTaskIfNeed()
        {
            if (AssvHelper.HasAssv2(GetSelectedAdapterType()) && checkEnergySaving.Enabled &&
                checkEnergySaving.Checked)
                checkTask.Checked = true;
        }

        private void checkAllowSim2_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateAllEnables();
        }

        /// <summary>
        /// True only for an Assv-family adapter on GPRS communication.
        /// </summary>
        private bool IsAllowUseSmsColumn()
        {
            return AssvHelper.HasAnyAssv(GetSelectedAdapterType()) && GetAssvCommunication() == AssvCommunicationTypeEnum.GPRS;
        }

        /// <summary>
        /// Captures the current adapter (8 rows) and equipment (800 rows) event values, each with 3
        /// columns, and reapplies them to the grids for the current selections. When a save flag is
        /// false, that grid is rebuilt from an all-zero array.
        /// </summary>
        private void UpdateEventsAfterChanged(bool saveAdapterEvents, bool saveEquipEvents)
        {
            var adapterEvents = new int[8, 3];
            if (saveAdapterEvents)
            {
                this.SaveAdapterEvents(adapterEvents);
            }
            var equipEvents = new int[800, 3];
            if (saveEquipEvents)
            {
                this.SaveEquipEvents(equipEvents);
            }
            var equipInfo = comboEquips.EditValue as AssvDriverInfo;
            // With no equipment selected, or equipment type id 0, 94 or 95, adapter-event row 6 is
            // cleared before the grid is rebuilt.
            if (equipInfo == null ||
                equipInfo.AssvEquipTypeId == 0 || 
                equipInfo.AssvEquipTypeId == 94 || 
                equipInfo.AssvEquipTypeId == 95)
            {
                for (int j = 0; j < 3; j++)
                {
                    adapterEvents[6, j] = 0;
                }
            }
            this.UpdateAdapterEvents(this.GetSelectedAdapterType(), adapterEvents, this.GetAssvCommunication());
            this.UpdateEquipEvents(equipInfo, this.GetSelectedAdapterType(), equipEvents, this.GetAssvCommunication());
        }

        /// <summary>
        /// When Program.StartData is set, port and type selection, all writes and the diagnostic
        /// tests are disabled, and only remote restart is enabled. Without it, remote restart is
        /// the one item disabled.
        /// </summary>
        private void UpdateMenus()
        {
            barDesign.Enabled = barDesign.ItemLinks.Count > 0;
            // The RS-232/485 tests are also limited to Assv-family adapters, and the ping test to
            // Asev-family adapters.
            barEditSerialPorts.Enabled = barEditAdapterTypes.Enabled = Program.StartData == null;
            barMenuWriteKernel.Enabled = barMenuWriteDriver.Enabled = barMenuWriteEeprom.Enabled = Program.StartData == null;
            barMenuTest232.Enabled = barMenuTest485.Enabled = Program.StartData == null && AssvHelper.HasAnyAssv(GetSelectedAdapterType());
            barMenuTestTcp.Enabled = Program.StartData == null;
            barMenuTestPing.Enabled = Program.StartData == null && AssvHelper.HasAnyAsev(GetSelectedAdapterType());
            butRemoteRestart.Enabled = Program.StartData != null;
        }

        private void UpdateAllEnables(bool force = false)
        {
            // Without force, nothing happens until IsDataLoaded is set, so handlers fired while
            // the form is being filled do not touch control states.
            if (!this.IsDataLoaded && !force) return;
            AssvDeviceTypeEnum selAdapterType = this.GetSelectedAdapterType();
            AssvCommunicationTypeEnum assvCommunication = this.GetAssvCommunication();
            AssvDriverInfo equipInfo = comboEquips.EditValue as AssvDriverInfo;
            bool isHasAnySMS = this.IsHasAnySMS(assvCommunication, equipInfo);
            labelControl6.Visible = comboAdapterMode.Visible = AssvHelper.HasAnyAssv(selAdapterType);
            labelControl6.Enabled = comboAdapterMode.Enabled = AssvHelper.HasAnyNewAdapter(selAdapterType);
            labelControl11.Visible = comboInterface.Visible = AssvHelper.HasAnyAssv(selAdapterType);
            labelControl11.Enabled = comboInterface.Enabled = AssvHelper.HasAnyNewAdapter(selAdapterType);
            // Each equipment field follows a flag of the selected driver. With no driver selected,
            // the null-conditional chain yields false and the field is disabled. The protocol
            // combo needs at least one protocol.
            labelControl10.Enabled = textEquipBusAddress.Enabled = equipInfo?.DriverUseBusAddress ?? false;
            labelControl14.Enabled = textEquipPassword.Enabled = equipInfo?.DriverUsePassword ?? false;
            labelControl13.Enabled =  comboEquipProtocol.Enabled = equipInfo?.Protocols?.Length > 0;
            labelControl12.Enabled = spinRequestPeriod.Enabled = equipInfo?.DriverUseRetryPeriod ?? false;
            this.pages.BeginUpdate();
            XtraTabPage selTabPage = this.pages.SelectedTabPage;
            // The chained assignment shows the Asev connection page for Asev-family adapters and
            // the Assv page otherwise, so exactly one of the two is visible.
            this.pageConnectionAssv.PageVisible = !(this.pageConnectionAsev.PageVisible = AssvHelper.HasAnyAsev(selAdapterType));
            // If the user was on either connection page, the selection moves to whichever page is
            // now visible, so it does not stay on a hidden page. BeginUpdate/EndUpdate batch these
            // tab changes.
            if (selTabPage == this.pageConnectionAssv || selTabPage == this.pageConnectionAsev)
                this.pages.SelectedTabPage = this.pageConnectionAsev.PageVisible ? this.pageConnectionAsev : this.pageConnectionAssv;
            this.pages.EndUpdate();
            if (AssvHelper.HasAnyAssv(selAdapterType))
            {
                checkEnergySaving.Enabled = AssvHelper.HasAnyNewAdapter(selAdapterType) && assvCommunication == AssvCommunicationTypeEnum.GPRS;
                // While energy saving is enabled and checked, the communication combo is locked,
                // so the GPRS mode that energy saving requires cannot be changed.
                comboCommunication.Enabled = !checkEnergySaving.Enabled || !checkEnergySaving.Checked;
                textServerUrl.Enabled = spinServerPort.Enabled = assvCommunication == AssvCommunicationTypeEnum.GPRS;
                labelControl29.Enabled = textSMSCenter1.Enabled = assvCommunication == AssvCommunicationTypeEnum.CSD || isHasAnySMS;
                checkAllowSim2.Enabled = AssvHelper.HasAnyNewAdapter(selAdapterType);
                // Every SIM 2 field takes its enabled state from labelControl17, so they all
                // follow the SIM 2 check box and its availability together. The SMS centre 2 field
                // also needs CSD or SMS use.
                labelControl17.Enabled = textPin2.Enabled = checkAllowSim2.Enabled && checkAllowSim2.Checked;
                comboAPN2.Enabled = labelControl17.Enabled;
                labelControl26.Enabled = textGPRSAPN2.Enabled = labelControl17.Enabled;
                labelControl27.Enabled = textGPRSUser2.Enabled = labelControl17.Enabled;
                labelControl28.Enabled = textGPRSPassword2.Enabled = labelControl17.Enabled;
                labelControl30.Enabled = textSMSCenter2.Enabled = labelControl17.Enabled && (assvCommunication == AssvCommunicationTypeEnum.CSD || isHasAnySMS);
                foreach (var item in this.AssvAbonentEditors)
                {
                    item.Item1.Enabled = item.Item2.Enabled = item.Item3.Enabled = assvCommunication == AssvCommunicationTypeEnum.GPRS;
                }
                labelControl38.Enabled = spinAbonentTimeOut.Enabled = labelControl39.Enabled = assvCommunication == AssvCommunicationTypeEnum.GPRS;
            }
            else
            {
                // For Asev adapters, the Ethernet groups follow the Ethernet check box. Abonent
                // editors additionally need the abonent limit box. Auto-answer is enabled only for
                // the Modem modem type and transmit delay only for Radio.
                this.groupAsevEthernetAdapter.Enabled = 
                    this.groupAsevEthernetServer.Enabled = 
                    this.groupAsevEthernetAbonents.Enabled = this.checkAsevEthernet.Checked;
                this.AsevAbonentEditors.ForEach(c => c.Item1.Enabled = this.groupAsevEthernetAbonents.Enabled && this.checkAsevAbonentsLimit.Checked);
                this.comboAsevModemType.Enabled = 
                    this.comboAsevModemSpeeds.Enabled = this.checkAsevModem.Checked;
                this.spinAsevAutoAnswer.Enabled = this.checkAsevModem.Checked && this.GetAsevModemType() == AsevModemTypeEnum.Modem;
                this.spinAsevTransmitDelay.Enabled = this.checkAsevModem.Checked && this.GetAsevModemType() == AsevModemTypeEnum.Radio;
            }
            if (AssvHelper.HasAnyAssv(selAdapterType)) //Assv
            {
                checkControl.Enabled = true;
                gridAdapterEvents.Enabled = true;
                // For Assv2 adapters, the extra-block option is disabled while countersCheckEdit4
                // is checked. This matches the counter handler, which unchecks it when counter 4
                // is switched on.
                checkDopBlock.Enabled = !AssvHelper.HasAssv2(selAdapterType) || !countersCheckEdit4.Checked;
                gridEquipEvents.Enabled = tabEquipEvents.Rows.Count > 0;
            }
            else //Asev
            {
                checkControl.Enabled = checkAsevEthernet.Checked;
                gridAdapterEvents.Enabled = checkAsevEthernet.Checked;
                checkDopBlock.Enabled = checkAsevEthernet.Checked;
                gridEquipEvents.Enabled = checkAsevEthernet.Checked && tabEquipEvents.Rows.Count > 0;
            }
            labelControl48.Visible = AssvHelper.HasAnyAssv(selAdapterType);
            labelControl49.Visible = checkDio1.Visible = checkDio2.Visible = checkDio3.Visible = checkDio4.Visible = AssvHelper.HasAnyAssv(selAdapterType);
            labelControl49.Enabled = checkDio1.Enabled = checkDio2.Enabled = checkDio3.Enabled = checkDio4.Enabled = AssvHelper.HasAnyNewAdapter(selAdapterType);
            if (AssvHelper.HasAnyAssv(selAdapterType)) //Assv
            {
                groupTask.Enabled = assvCommunication == AssvCommunicationTypeEnum.GPRS;
                // checkTask is disabled outside GPRS and while energy saving is active. In the
                // latter case CheckTaskIfNeed has already forced it on.
                checkTask.Enabled = assvCommunication == AssvCommunicationTypeEnum.GPRS &&
                                    (!checkEnergySaving.Enabled || !checkEnergySaving.Checked);
                checkTaskSingleSuccessConnect.Enabled = timeTaskConnectPeriod.Enabled = checkTaskConnectPeriod.Enabled && checkTaskConnectPeriod.Checked;
            }
            else //Asev
            {
                groupTask.Enabled = checkAsevEthernet.Checked;
                checkTask.Enabled = checkAsevEthernet.Checked;
                checkTaskSingleSuccessConnect.Enabled = timeTaskConnectPeriod.Enabled = checkTaskConnectPeriod.Enabled && checkTaskConnectPeriod.Checked;
            }
            // The counters page is visible only for Assv2 adapters. Every counter row is then
            // refreshed, and force is passed on so a forced call also reaches rows before
            // IsDataLoaded is set.
            this.pageCounters.PageVisible = AssvHelper.HasAssv2(selAdapterType);
            for (int i = 0; i < this.AssvCountersCheckEditEditors.Count; i++)
            {
                this.UpdateCountersEnables(i, force);
            }
            this.panelAsevMac.Visible = AssvHelper.HasAnyAsev(selAdapterType);
        }

        /// <summary>
        /// Counter editors are usable only for Assv2 adapters. Items 2, 3, 5 and 6 need Item1
        /// enabled and checked, and Item4 also needs Item6 checked. An index outside the list is
        /// ignored.
        /// </summary>
        private void UpdateCountersEnables(int ind, bool force = false)
        {
            if (this.IsDataLoaded | force && 
                0 <= ind && ind < this.AssvCountersCheckEditEditors.Count)
            {
                var tuple = this.AssvCountersCheckEditEditors[ind];
                tuple.Item1.Enabled = AssvHelper.HasAssv2(this.GetSelectedAdapterType());
                tuple.Item2.Enabled = tuple.Item1.Enabled && tuple.Item1.Checked;
                tuple.Item3.Enabled = tuple.Item1.Enabled && tuple.Item1.Checked;
                tuple.Item4.Enabled = tuple.Item1.Enabled && tuple.Item1.Checked && tuple.Item6.Checked;
                tuple.Item5.Enabled = tuple.Item1.Enabled && tuple.Item1.Checked;
                tuple.Item6.Enabled = tuple.Item1.Enabled && tuple.Item1.Checked;
            }
        }

        /// <summary>
        /// Polls the serial port list once a second until the worker is cancelled. Each result goes
        /// through SetProgress to the progress handler rather than being applied here.
        /// </summary>
        private void workerSerialPorts_Work(object sender, VspThreadWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                e.Thread.SetProgress(GetSerialPorts(SerialPortHelper.GetSerialPortName(this.barEditSerialPorts.EditValue as string)));

                e.Thread.Sleep(1000);
            }
        }

        private void workerSerialPorts_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            // Only a SerialPortContext payload updates the port list. Any other progress state is
            // ignored.
            if (e.UserState is SerialPortContext ctx)
                this.UpdateSerialPorts(ctx);
        }

        private void checkTaskConnectPeriod_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateAllEnables();
        }

        /// <summary>
        /// Exports the log table as UTF-8 text after a header with the adapter id and creation
        /// time. FileMode.Create replaces an existing file. Any exception, including I/O and access
        /// errors, is reported in a warning box instead of propagating.
        /// </summary>
        private void simpleButton3_Click(object sender, EventArgs e)
        {
            var fileName = this.GetFileNameFromDialog(InitPathOfLogs, true);
            if (StringHelper.IsNullOrEmpty(fileName)) return;
            try
            {
                using FileStream stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                using StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
                writer.WriteLine("Идентификатор адаптера: " + this.textAdapterId.Text);
                writer.WriteLine("Время создания файла: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                writer.WriteLine();
                foreach (DataRow row in this.tabLog.Rows)
                {
                    // Each line is the zero-padded number, a marker column and the text. For
                    // example, number 7 with the indicator set, text "X" and Text2 "12" gives
                    // "0007: --> X (12)". Rows built by UpdateGridLog always have a numeric Text2,
                    // so their lines always end in parentheses.
                    string strRow = row.Field<int>(this.tcLogNumber).ToString("D4") + ":";
                    strRow += !StringHelper.IsNullOrWhiteSpace(row.Field<string>(this.tcLogIndicator)) ? " --> " : "     ";
                    strRow += row.Field<string>(this.tcLogText);
                    if (!StringHelper.IsNullOrWhiteSpace(row.Field<string>(this.tcLogText2))) strRow += " (" + row.Field<string>(this.tcLogText2) + ")";
                    writer.WriteLine(strRow);
                }
                writer.Close();
                stream.Close();
                XtraMessageBox.Show(this, "Файл успешно сохранен.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exc)
            {
                XtraMessageBox.Show(this, "Не удалось сохранить файл:\r\n" + exc.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Refills the interface list to match the newly selected adapter mode.
        /// </summary>
        private void comboAdapterMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateInterfaces(this.GetAdapterMode());
        }

        /// <summary>
        /// Works only with Program.StartData. It runs a remote reset through DoWorker with a fresh
        /// DialCom. When ProcessResult returns true, the success message is skipped.
        /// </summary>
        private void butRemoteRestart_Click(object sender, EventArgs e)
        {
            if (Program.StartData == null) return;
            var workInfo = new WorkInfo(new DialCom(), this.GetSelectedAdapterType(), WorkTypeEnum.RemoteReset);
            workInfo.StartData = Program.StartData;
            object? workRes = this.DoWorker("Перезапуск адаптера...", workInfo);
            if (ProcessResult(workRes)) return;

            XtraMessageBox.Show(this, "Перезапуск адаптера выполнен успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void checkAsevCommunication_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the Ethernet and Modem boxes opposite. Whenever the sender ends up equal to
            // the other box, the other box is flipped. For example, unchecking Ethernet while
            // Modem is unchecked checks Modem.
            if (sender == this.checkAsevEthernet && this.checkAsevEthernet.Checked == this.checkAsevModem.Checked) this.checkAsevModem.Checked = !this.checkAsevEthernet.Checked;
            else if (sender == this.checkAsevModem && this.checkAsevModem.Checked == this.checkAsevEthernet.Checked) this.checkAsevEthernet.Checked = !this.checkAsevModem.Checked;
            if (this.IsDataLoaded) this.UpdateAllEnables();
        }

        private void checkAsevAbonents_CheckedChanged(object sender, EventArgs e)
        {
            if (this.IsDataLoaded) this.UpdateAllEnables();
        }

        /// <summary>
        /// Checks in order: an Asev-family adapter, Ethernet mode, then a non-blank and parseable
        /// adapter IP. Each failure shows a message, and the later ones call ShowControl on the
        /// field concerned.
        /// </summary>
        private void barMenuTestPing_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            AssvDeviceTypeEnum selAdapterType = this.GetSelectedAdapterType();
            if (!AssvHelper.HasAnyAsev(selAdapterType))
            {
                XtraMessageBox.Show(this, "Необходимо выбрать АСЕВ-040.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!this.checkAsevEthernet.Checked)
            {
                XtraMessageBox.Show(this, "Необходимо режим Ethernet.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ShowControl(this.checkAsevEthernet);
                return;
            }
            if (StringHelper.IsNullOrWhiteSpace(this.textAsevSelfIP.Text))
            {
                XtraMessageBox.Show(this, "Не задан IP-адрес адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ShowControl(this.textAsevSelfIP);
                return;
            }
            if (!IPAddress.TryParse(this.textAsevSelfIP.Text, out IPAddress? ipAddr))
            {
                XtraMessageBox.Show(this, "Неверно задан IP-адрес адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                ShowControl(this.textAsevSelfIP);
                return;
            }
            // ping.exe is looked up in the Windows system folder. It is started with -t, which
            // pings continuously until stopped, against the parsed address.
            string systemFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.System);
            string ping = VspUtils.CombinePath(VspUtils.GetNormalisedFullPath(systemFolder, true), "ping.exe");
            if (!File.Exists(ping))
            {
                XtraMessageBox.Show(this, "Не удалось найти файл \"" + ping + "\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!VspProcessHelper.Run(ping, $"-t {ipAddr}"))
            {
                XtraMessageBox.Show(this, "Не удалось запустить программу \"" + ping + "\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }
    }
}
