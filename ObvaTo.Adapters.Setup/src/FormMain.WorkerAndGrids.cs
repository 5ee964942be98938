/*
 * Runs the form's adapter jobs on a background worker dialog and handles edits in the two event
 * grids. Each job handler checks its inputs, builds a WorkInfo, holds a reader ticket from
 * assvReaderBag while DoWorker shows the modal worker, and passes the worker's result to
 * ProcessResult, which decides whether the success message appears. FormWorker_Work runs on the
 * worker side: it either calls the remote client or opens the serial port with retries and hands
 * the port to DialCom, reporting every outcome as an ErrorEnum through SetError. Double clicks on
 * the event grids cycle cell codes between "-", "0", "1" and "X", subject to the adapter type, the
 * selected equipment and the communication mode.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;

#endregion

namespace ObvaTo.Adapters.Setup {
    public partial class FormMain : ObvaTo.Forms.VspForm {
        #region Открытие порта

        /// <summary>
        /// One handler serves both test menu items: barMenuTest232 selects the RS232 test and any
        /// other item selects RS485. It uses a fresh DialCom, because a line test needs no adapter
        /// parameters.
        /// </summary>
        private void barMenuTestRS_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            string portName = this.GetSerialPortName();
            if (portName == null) {
                XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The reader ticket stays open until the modal worker returns, so the reader from the
            // bag is held for the whole test. It is released even on the early return.
            using (var assvReaderTicket = this.assvReaderBag.Write()) {
                var wi = new WorkInfo(new DialCom(), this.GetSelectedAdapterType(), e.Item == barMenuTest232 ? WorkTypeEnum.TestRS232 : WorkTypeEnum.TestRS485);
                wi.PortName = portName;
                wi.AssvReader = assvReaderTicket.Object;
                wi.TimeOut = 1500;
                var oRes = this.DoWorker("Тестирование...", wi);
                // ProcessResult has already shown the failure or cancellation, so the method only
                // returns here. The success box is reached only when the worker reports
                // ErrorEnum.Ok.
                if (this.ProcessResult(oRes)) return;
            } //using (assvReaderTicket)

            XtraMessageBox.Show(this, "Тест выполнен успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Общие методы

        private void ShowControl(Control control) {
            // Brings the control into view after a validation failure. If the control is not
            // inside a tab page, or that page is hidden, nothing happens.
            var xtraTabPage = control.FindParent<DevExpress.XtraTab.XtraTabPage>() as DevExpress.XtraTab.XtraTabPage;
            if (xtraTabPage != null && xtraTabPage.PageVisible) {
                this.pages.SelectedTabPage = xtraTabPage;

                // The type comparison is exact, so subclasses of CheckEdit are always focused.
                // Only a plain CheckEdit styled as a radio button is left unfocused, and its tab
                // page is still selected.
                if (control.GetType() != typeof(DevExpress.XtraEditors.CheckEdit) || !((DevExpress.XtraEditors.CheckEdit) control).Properties.IsRadioButton)
                    control.Focus();
            }
        }

        /// <summary>
        /// Вычисляет и записывает контрольную сумму в блок EEPROM адаптера.
        /// </summary>
        /// <param name="iPart">Если 0, то выполняется запись структуры <see cref="ASSV_SYSPAR"/>.
        /// Если 100, то выполняется запись структуры <see cref="ASEV_SYSPAR"/>.
        /// Если 101, то выполняется запись структуры <see cref="ASEV_SYSPAR"/> за вычетом буфера текущей конфигурации.
        /// Если 2, то выполняется запись структуры <see cref="ASSV_SYSPAR2"/>.
        /// Если 3, то выполняется запись структуры <see cref="ASSV_COUNTER_DIO_ASSV2"/>.
        /// При другом <paramref name="iPart"/> выполняется запись структуры <see cref="ASSV_SYSPAR"/> за вычетом буфера текущей конфигурации.</param>
        private void FillEEPOM_CS(DialCom dialCom, int iPart) {
            // pEeprom and arrIndex are set to the same buffer in every case, so the checksum is
            // written back into the array it was computed over.
            byte[] pEeprom;

            int iStartIndex, iLength;

            byte[] arrIndex;
            int iWriteIndex;

            switch (iPart) {
                case 0:
                    //если 0: Записываем только структуру sys_par, вычисляем для неё CS и записываем её
                    pEeprom = dialCom.pEepromKernArea;
                    // Sums the SysPar bytes from its start up to, but not including, its cs field.
                    // The result is stored at the absolute position of cs inside the kernel area.
                    iStartIndex = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysPar").ToInt32();
                    iLength = Marshal.OffsetOf<ASSV_SYSPAR>("cs").ToInt32();
                    arrIndex = dialCom.pEepromKernArea;
                    iWriteIndex = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASSV_SYSPAR>("cs").ToInt32();
                    break;
                case 100: //если 100: Записываем только структуру sys_par, вычисляем для неё CS и записываем её
                    pEeprom = dialCom.pEepromKernArea;
                    iStartIndex = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysPar").ToInt32();
                    iLength = Marshal.OffsetOf<ASEV_SYSPAR>("cs").ToInt32();
                    arrIndex = dialCom.pEepromKernArea;
                    iWriteIndex = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASEV_SYSPAR>("cs").ToInt32();
                    break;
                case 1:
                default:
                    //если 1: Записываем структуру sys_par за вычетом буфера текущей конфигурации и для оставшейся части структуры вычисляем CS и записываем его
                    pEeprom = dialCom.pEepromKernArea;
                    // Sums only the part of SysPar from RemoteWriteFlag up to cs2 and stores the
                    // result at cs2. Bytes before RemoteWriteFlag do not affect this checksum.
                    // Case 1 and any code not listed take this branch.
                    iStartIndex = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASSV_SYSPAR>("RemoteWriteFlag").ToInt32();
                    iLength = Marshal.OffsetOf<ASSV_SYSPAR>("cs2").ToInt32() - Marshal.OffsetOf<ASSV_SYSPAR>("RemoteWriteFlag").ToInt32();
                    arrIndex = dialCom.pEepromKernArea;
                    iWriteIndex = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASSV_SYSPAR>("cs2").ToInt32();
                    break;
                case 101: //если 101: Записываем структуру sys_par за вычетом буфера текущей конфигурации и для оставшейся части структуры вычисляем CS и записываем его
                    pEeprom = dialCom.pEepromKernArea;
                    iStartIndex = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASEV_SYSPAR>("RemoteWriteFlag").ToInt32();
                    iLength = Marshal.OffsetOf<ASEV_SYSPAR>("cs2").ToInt32() - Marshal.OffsetOf<ASEV_SYSPAR>("RemoteWriteFlag").ToInt32();
                    arrIndex = dialCom.pEepromKernArea;
                    iWriteIndex = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysPar").ToInt32() + Marshal.OffsetOf<ASEV_SYSPAR>("cs2").ToInt32();
                    break;
                case 2:
                    //если 2: Записываем структуру SYSPAR2 вычисляем для неё CS и записываем её
                    pEeprom = dialCom.pEeprom2DopArea;
                    iStartIndex = 0;
                    //Обратите внимание: у структуры SYSPAR2 неверная контрольная сумма согласно документации
                    iLength = Marshal.SizeOf<ASSV_SYSPAR2>() - 2;
                    arrIndex = dialCom.pEeprom2DopArea;
                    iWriteIndex = Marshal.OffsetOf<ASSV_SYSPAR2>("cs").ToInt32();
                    break;
                case 3:
                    //если 3: Записываем структуру COUNTER_DIO_ASSV2 вычисляем для неё CS и записываем её
                    pEeprom = dialCom.pEepromCounterArea;
                    iStartIndex = 0;
                    iLength = Marshal.SizeOf<ASSV_COUNTER_DIO_ASSV2>() - 2;
                    arrIndex = dialCom.pEepromCounterArea;
                    iWriteIndex = Marshal.OffsetOf<ASSV_COUNTER_DIO_ASSV2>("cs").ToInt32();
                    break;
            }

            // GetSum returns at least two bytes. The first two are stored at iWriteIndex and
            // iWriteIndex + 1, so the write position must leave room for both.
            var arrCs = Protocols.SpData.GetSum(ref pEeprom, iStartIndex, iLength);

            arrIndex[iWriteIndex] = arrCs[0];
            arrIndex[iWriteIndex + 1] = arrCs[1];
        }

        private void barMenuWriteEeprom_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // Stops first if the editor being edited holds an invalid value, before any port or
            // settings checks.
            if (!this.CheckCurrentEditorValue(true)) return;

            string portName = this.GetSerialPortName();
            if (portName == null) {
                XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Validation reports the first failing control. ShowControl then switches to its tab
            // so the user can see the problem.
            ValidateDataResult result = this.SaveAdapterSettings(true, out var asSettings);
            if (!result.IsValid) {
                this.ShowMessages(result);
                if (result.Control != null)
                    this.ShowControl(result.Control);
                return;
            }

            // Reads the adapter's current parameters into a DialCom. A null result ends the
            // command with no message from this method.
            var dialCom = this.ReadAllParams();
            if (dialCom == null)
                return;

            // Overlays the form settings onto the buffers just read. This must come before
            // WriteEepromGetParts, because the kernel part is copied out of those buffers when the
            // part list is built.
            ErrorEnum error = this.SetAdapterSettings(dialCom, asSettings, false, null);
            if (error != ErrorEnum.Ok) {
                XtraMessageBox.Show(this, error.GetDescriptionWithDot(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            List<WorkInfoPart> parts = this.WriteEepromGetParts(dialCom, asSettings);

            using (var assvReaderTicket = this.assvReaderBag.Write()) {
                var wi = new WorkInfo(dialCom, this.GetSelectedAdapterType(), WorkTypeEnum.Write);
                wi.Parts.AddRange(parts);

                wi.PortName = portName;
                wi.AssvReader = assvReaderTicket.Object;
                wi.TimeOut = 1500;
                var oRes = this.DoWorker("Запись конфигурации...", wi);
                if (this.ProcessResult(oRes)) return;
            } //using (assvReaderTicket)

            XtraMessageBox.Show(this, "Запись параметров выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Builds the ordered list of EEPROM blocks to write: the second kernel block, the counter
        /// block, the driver block and then the SysPar block. Each part holds a buffer, a target
        /// address and a byte count. Which parts appear, and which buffer and size the driver block
        /// uses, depend on the adapter type.
        /// </summary>
        private List<WorkInfoPart> WriteEepromGetParts(DialCom dialCom, AsSettings asSettings) {
            //set_blob_eeprom_2 - параметры из mem_dop.inp в массиве eeprom2

            //set_blob_eeprom3 - параметры из mem_dio_ex.inp в массиве eeprom3

            var parts = new List<WorkInfoPart>();
            WorkInfoPart part;

            // Adapters for which HasAssv2 is true write the second kernel block at 512 * 4 + 256 =
            // 2304. Other new adapters write it at 512 * 4 = 2048. Both write SizeOf(ASSV_SYSPAR2)
            // bytes from pEeprom2DopArea.
            if (AssvHelper.HasAnyNewAdapter(asSettings.AdapterType)) {
                if (AssvHelper.HasAssv2(asSettings.AdapterType))
                    parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEeprom2DopArea, 512 * 4 + 256, Marshal.SizeOf<ASSV_SYSPAR2>()));
                else
                    parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEeprom2DopArea, 512 * 4, Marshal.SizeOf<ASSV_SYSPAR2>()));
                part.Message = "Выполняется запись параметров ядра в EEPROM (часть 2)...";
            }

            if (AssvHelper.HasAssv2(asSettings.AdapterType)) {
                // The counter block goes to 512 * 5 + 256 = 2816 and only for adapters where
                // HasAssv2 is true.
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEepromCounterArea, 512 * 5 + 256, Marshal.SizeOf<ASSV_COUNTER_DIO_ASSV2>()));
                part.Message = "Выполняется запись параметров ядра в EEPROM (часть 3)...";
            }

            //set_blob_eeprom_1 - все md_arr_drv в массиве eeprom1
            if (AssvHelper.HasAnyAsev(asSettings.AdapterType)) {
                // Every adapter writes a driver block at 512 * 3 + 256 = 1792. The ASEV check
                // comes first, so an ASEV type uses the ASEV layout even if HasAssv2 also holds
                // for it.
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEepromDrivArea, 512 * 3 + 256, Marshal.SizeOf<ASEV_EEPROM_DRIVER>()));
            } else if (AssvHelper.HasAssv2(asSettings.AdapterType)) {
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEepromDrivAreaAssv20, 512 * 3 + 256, Marshal.SizeOf<ASSV_EEPROM_DRIVER_ASSV20>()));
            } else {
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, dialCom.pEepromDrivArea, 512 * 3 + 256, Marshal.SizeOf<ASSV_EEPROM_DRIVER>()));
            }
            // At this point part is the driver part that was just added, whichever branch added
            // it.
            part.Message = "Выполняется запись параметров драйвера в EEPROM...";

            //set_blob_eeprom3 - параметры из mem_dio.inp в массиве eeprom3

            if (AssvHelper.HasAnyAsev(asSettings.AdapterType)) {
                var offset = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysPar").ToInt32();
                var count = Marshal.SizeOf<ASEV_SYSPAR>();
                // Unlike the other parts, SysPar is copied into a new array. Later changes to
                // pEepromKernArea will not reach this part. The target address is 256 plus the
                // SysPar offset within the kernel structure.
                var sysPar = dialCom.pEepromKernArea.Skip(offset).Take(count).ToArray();
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, sysPar, 256 + offset, count));
            } else {
                var offset = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysPar").ToInt32();
                var count = Marshal.SizeOf<ASSV_SYSPAR>();
                var sysPar = dialCom.pEepromKernArea.Skip(offset).Take(count).ToArray();
                parts.Add(part = new WorkInfoPart(MemoryStoreEnum.Eeprom, sysPar, 256 + offset, count));
            }
            // part now refers to the SysPar part. It is labelled "part 1" only when other kernel
            // parts may also be written.
            if (AssvHelper.HasAnyNewAdapter(asSettings.AdapterType) || AssvHelper.HasAssv2(asSettings.AdapterType)) {
                part.Message = "Выполняется запись параметров ядра в EEPROM (часть 1)...";
            } else {
                part.Message = "Выполняется запись параметров ядра в EEPROM...";
            }

            return parts;
        }

        /// <summary>
        /// Returns true when the caller must stop. Any result other than a completion event
        /// carrying ErrorEnum.Ok counts as a failure and is shown to the user.
        /// </summary>
        private bool ProcessResult(object res) {
            // Every path except a completion event holding ErrorEnum.Ok shows exactly one message
            // box. A cancelled job gets an information icon rather than a warning.
            if (res is VspThreadCompleteEventArgs) {
                if (((VspThreadCompleteEventArgs) res).Result is Exception) {
                    XtraMessageBox.Show(this, ((Exception) ((VspThreadCompleteEventArgs) res).Result).Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }

                if (((VspThreadCompleteEventArgs) res).Result is ErrorEnum) {
                    var error = (ErrorEnum) ((VspThreadCompleteEventArgs) res).Result;
                    if (error != ErrorEnum.Ok) {
                        XtraMessageBox.Show(this, error.GetDescriptionWithDot(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, error == ErrorEnum.WorkCancelled ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                        return true;
                    }
                } else { XtraMessageBox.Show(this, ErrorEnum.WorkException.GetDescriptionWithDot(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning); return true; }
            } else { XtraMessageBox.Show(this, ErrorEnum.WorkException.GetDescriptionWithDot(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning); return true; }

            return false;
        }

        /// <summary>
        /// Opens the worker as a modal dialog and wires its Work and ProgressChanged events to this
        /// form. The dialog's return value is passed unchanged to ProcessResult by the callers.
        /// </summary>
        private object DoWorker(string caption, WorkInfo workInfo) {
            var result = VspFormManager.CreateForm<ObvaTo.Forms.VspFormWorker>(this, VspFormShowTypeEnum.ShowDialog, VspFormReasonTypeEnum.None, workInfo);
            result.Form.Text = caption;
            result.Form.Work += this.FormWorker_Work;
            result.Form.ProgressChanged += this.FormWorker_ProgressChanged;

            return result.Form.ShowWithParams();
        }

        private void FormWorker_Work(object sender, VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e) {
            WorkInfo wi = null;
            // The worker passes its parameters as an object array. The first WorkInfo found in it
            // is used, and a missing WorkInfo raises an exception before any work starts.
            if (e.Args.Argument is object[]) wi = ((object[]) (e.Args.Argument)).OfType<WorkInfo>().FirstOrDefault();
            if (wi == null) throw new ArgumentNullException(nameof(wi));

            // When StartData is set, the job runs through the remote client instead of a serial
            // port. A client built from the default connection info is created only if none was
            // supplied.
            if (wi.StartData != null) {
                try {
                    e.Args.Thread.SetProgress(new VspFormWorkerState {ProgressText = "Инициализация..."});

                    if (wi.Client == null)
                        wi.Client = new VspClient(VspClient.Default.ConnectionInfo);

                    var result = wi.DialCom.Remote_Process(e);
                    wi.DialCom.SetError(e, result);
                } catch (Exception ex) {
                    // Exceptions never leave the worker. Cancellation becomes WorkCancelled and
                    // any other exception becomes WorkException, which ProcessResult then shows to
                    // the user.
                    if (VspCommonHelper.IsCancelException(ex))
                        wi.DialCom.SetError(e, ErrorEnum.WorkCancelled);
                    else
                        wi.DialCom.SetError(e, ErrorEnum.WorkException);
                }
                return;
            }

            SerialPort sp = null;
            try {
                // The TCP test returns without setting an error here, so its result comes only
                // from whatever TestTcp itself reports.
                if (wi.WorkType == WorkTypeEnum.TestTcp) {
                    wi.DialCom.TestTcp(e);
                    return;
                }

                // Line tests always run at 9600. Other jobs use the chosen PortSpeed, or 38400
                // when none was chosen.
                var portSpeed = (wi.WorkType == WorkTypeEnum.TestRS232 || wi.WorkType == WorkTypeEnum.TestRS485) ? ComPortSpeedEnum.s9600 : wi.PortSpeed ?? ComPortSpeedEnum.s38400;

                // Makes up to three attempts to open the port, with a one-second worker sleep
                // after each failed attempt. The progress text shows "attempt 2 of 3" and "attempt
                // 3 of 3" for the retries.
                for (var i = 0; i < 3; i++) {
                    if (i == 0)
                        e.Args.Thread.SetProgress(new VspFormWorkerState {ProgressText = $"Открытие порта {wi.PortName}, {(int) portSpeed}..."});
                    else
                        e.Args.Thread.SetProgress(new VspFormWorkerState {ProgressText = $"Открытие порта {wi.PortName}, {(int) portSpeed}... (попытка {i + 1} из 3)"});

                    if ((sp = wi.AssvReader.OpenPort(wi.PortName, (int) portSpeed)) != null) break;
                    e.Args.Thread.Sleep(1000);
                }

                // All three attempts failed, so the job ends with CantOpenComPort and no exchange
                // is tried.
                if (sp == null) {
                    wi.DialCom.SetError(e, ErrorEnum.CantOpenComPort);
                    return;
                }

                if ((wi.WorkType == WorkTypeEnum.TestRS232 || wi.WorkType == WorkTypeEnum.TestRS485)) {
                    wi.DialCom.TestRS(e, sp);
                } else {
                    wi.DialCom.PreTranslateMessage(sp, wi, e, 257);
                }

                // The port is closed here on success and again in finally, which also runs after
                // an exception or an early return.
                wi.AssvReader.ClosePort(sp);
                wi.DialCom.SetError(e, ErrorEnum.Ok);
            } catch (Exception ex) {
                if (VspCommonHelper.IsCancelException(ex))
                    wi.DialCom.SetError(e, ErrorEnum.WorkCancelled);
                else
                    wi.DialCom.SetError(e, ErrorEnum.WorkException);
            } finally {
                wi.AssvReader.ClosePort(sp);
            } //try
        }

        /// <summary>
        /// Applies progress reported by the worker. A VspFormWorkerState can change the window
        /// title, the text and the percent. A blank WindowText or a null ProgressText leaves the
        /// current value in place.
        /// </summary>
        private void FormWorker_ProgressChanged(object sender, ObvaTo.Forms.VspFormWorkerWorkEventArgs<VspThreadProgressChangedEventArgs> e) {
            if (e.Args.UserState is VspFormWorkerState) {
                var ws = (VspFormWorkerState) e.Args.UserState;

                if (!string.IsNullOrEmpty(ws.WindowText) && e.Form.Text != ws.WindowText)
                    e.Form.Text = ws.WindowText;

                if (ws.ProgressText != null)
                    e.Form.ProgressText = ws.ProgressText;

                e.Form.ProgressPercent = ws.ProgressPercent;
            } else {
                // Any other user state only updates the text when it is a string. The percent
                // always comes from the event arguments.
                if (e.Args.UserState is string)
                    e.Form.ProgressText = (string) e.Args.UserState;

                e.Form.ProgressPercent = e.Args.Percent;
            }
        }
        #endregion

        #region События

        private void comboEquips_EditValueChanged(object sender, EventArgs e) {
            // Loads the retry count and poll period from the chosen driver. The speed, protocol,
            // event and enable updates still run when nothing is selected, and receive a null
            // driver.
            var driver = this.comboEquips.EditValue as AssvDriverInfo;
            if (driver != null) {
                this.spinRetryCount.Value = driver.iRetry;
                this.spinRequestPeriod.Value = driver.iPollPeriod;
            }

            this.UpdateSpeeds(driver);
            this.UpdateEquipProtocols(driver);
            this.UpdateEventsAfterChanged(true, false);

            this.UpdateAllEnables(false);
        }

        #endregion

        #region Обработка параметров АПН

        /// <summary>
        /// Picking an operator fills the three editors linked to this combo with that operator's
        /// preset values. An operator with no preset leaves the editors unchanged.
        /// </summary>
        private void comboAPN_SelectedIndexChanged(object sender, EventArgs e) {
            var comboAPN = sender as ImageComboBoxEdit;
            if (comboAPN != null) {
                var selectedItem = comboAPN.SelectedItem as ImageComboBoxItem;
                if (selectedItem != null && this.APNs.TryGetValue((AssvOperatorEnum) selectedItem.Value, out var apn)) {
                    this.AssvAPNEditors[comboAPN].Item1.Text = apn.Item1;
                    this.AssvAPNEditors[comboAPN].Item2.Text = apn.Item2;
                    this.AssvAPNEditors[comboAPN].Item3.Text = apn.Item3;
                }
            }
        }

        private void SetAPNSettings(ImageComboBoxEdit combo, string apnName, string apnUser, string apnPassword) {
            // Finds the operator whose preset matches all three values. If none matches,
            // FirstOrDefault yields a default pair, so the combo gets the item for the enum's
            // default value. The editors always receive the given values, so custom settings are
            // kept.
            var item = this.APNs.FirstOrDefault(c => c.Value.Item1 == apnName && c.Value.Item2 == apnUser && c.Value.Item3 == apnPassword);
            combo.SelectedItem = combo.Properties.Items.GetItem(item.Key);
            this.AssvAPNEditors[combo].Item1.Text = apnName;
            this.AssvAPNEditors[combo].Item2.Text = apnUser;
            this.AssvAPNEditors[combo].Item3.Text = apnPassword;
        }

        #endregion

        #region События гридов

        private void gridAdapterEvents_MouseDoubleClick(object sender, MouseEventArgs e) {
            // Handles only a left-button double click on a data cell. Header, auto-filter and
            // group rows are ignored.
            if (e.Button != MouseButtons.Left || e.Clicks < 2)
                return;

            GridHitInfo hitInfo = this.gridViewAdapterEvents.CalcHitInfo(new Point(e.X, e.Y));
            if (hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
                DataRow row = this.gridViewAdapterEvents.GetDataRow(hitInfo.RowHandle);
                if (row != null) {
                    var driver = this.comboEquips.EditValue as AssvDriverInfo;
                    // code is the row's number in tcAdapterNumber. It decides which editing rules
                    // below apply to the row.
                    var code = row.Field<int>(this.tcAdapterNumber);

                    // "ТС Ч/З" редактируется только в том случае, если выбран счетчик ТС6 или ТС10
                    if (code == 6) {
                        if (driver == null || driver.AssvEquipTypeId == 0 || driver.AssvEquipTypeId == 95 || driver.AssvEquipTypeId == 94) //удалённый 'ПС_ТС6'
                            return;
                    }

                    // Показания счётчика ТС6/ТС10, задвоенного дополнительным блоком, нельзя редактировать
                    if (code == 3 && this.checkDopBlock.Checked) {
                        // With the extra block enabled, the U and S cells of row 3 are locked, but
                        // its V cell can still be edited.
                        if (hitInfo.Column.FieldName == this.tcAdapterU.ColumnName || hitInfo.Column.FieldName == this.tcAdapterS.ColumnName)
                            return;
                    }

                    // Редактирование некоторых событий ТС невозможно в условиях исключения
                    if (AssvHelper.HasAssv2(this.GetSelectedAdapterType()) && 0 <= code && code < this.AssvCountersCheckEditEditors.Count && this.AssvCountersCheckEditEditors[code].Item1.Checked)
                        return;

                    // Код состояния В (Отключено/РПВ) и У (Включено/РПО) редактируется всегда
                    // Код состояния С (Отключено/РПВ) редактируется только при связи через GPRS
                    if (hitInfo.Column.FieldName == this.tcAdapterV.ColumnName || hitInfo.Column.FieldName == this.tcAdapterU.ColumnName || (hitInfo.Column.FieldName == this.tcAdapterS.ColumnName && this.GetAssvCommunication() == AssvCommunicationTypeEnum.GPRS)) {
                        // Получаем строку
                        var str = row.Field<string>(hitInfo.Column.FieldName);

                        // Пребразуем строку в код события
                        var valueCode = this.GetCode(str);

                        // Нажатие на ячейку В (Отключено/РПВ) и У (Включено/РПО)
                        if (hitInfo.Column.FieldName == this.tcAdapterV.ColumnName || hitInfo.Column.FieldName == this.tcAdapterU.ColumnName) {
                            // Получаем строку напротив и преобразуем её в код события
                            int opp;
                            if (hitInfo.Column.FieldName == this.tcAdapterV.ColumnName)
                                opp = this.GetCode(row.Field<string>(this.tcAdapterU));
                            else
                                opp = this.GetCode(row.Field<string>(this.tcAdapterV));

                            // For rows 0 to 3 the cell cycles "-" → "0" → "1" → "-", skipping the
                            // value the opposite cell already holds. Example: V is "-" and U is
                            // "0", so valueCode 0 meets opp 1 and becomes 2, and V shows "1". A
                            // cell holding "X" goes back to "-".
                            if (code <= 3) {
                                if (valueCode == 0) {
                                    if (opp != 1)
                                        valueCode = 1;
                                    else
                                        valueCode = 2;
                                } else if (valueCode == 1) {
                                    if (opp != 2)
                                        valueCode = 2;
                                    else
                                        valueCode = 0;
                                } else { valueCode = 0; }
                            } else {
                                // Rows above 3 only toggle between "-" and "X". Row 7's V cell
                                // cannot be edited at all.
                                if (code == 7 && hitInfo.Column.FieldName == this.tcAdapterV.ColumnName) // Для ТМ100 нельзя дискретизировать 'В'
                                    return;
                                valueCode = valueCode == 0 ? 3 : 0;
                            }
                        }
                        // Нажатие на ячейку С (Отключено/РПВ)
                        else {
                            valueCode = valueCode == 0 ? 3 : 0;
                        }

                        // Writes the cell inside BeginLoadData, then AcceptChanges marks the row
                        // unchanged. The try/finally makes sure EndUpdateTabEvents still runs if
                        // the write throws.
                        try {
                            this.BeginUpdateTabEvents();

                            this.tabAdapterEvents.BeginLoadData();
                            row[hitInfo.Column.FieldName] = this.GetString(valueCode);
                            this.tabAdapterEvents.AcceptChanges();
                            this.tabAdapterEvents.EndLoadData();
                        } finally {
                            this.EndUpdateTabEvents();
                        }
                    }
                }
            }
        }

        /// <param name="str">Одна из трёх строк: '-', '0', '1'.</param>
        /// <returns>0 | 1 | 2 | 3.</returns>
        private int GetCode(string str) {
            // Any string other than "-", "0" or "1", including "X", maps to 3. GetString turns 3,
            // or any other unknown code, into "X", so the two methods round-trip.
            if (str == "-")
                return 0;
            if (str == "0")
                return 1;
            if (str == "1")
                return 2;
            return 3;
        }

        private string GetString(int code) {
            if (code == 0)
                return "-";
            if (code == 1)
                return "0";
            if (code == 2)
                return "1";
            return "X";
        }

        private void gridEquipEvents_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left || e.Clicks < 2)
                return;

            GridHitInfo hitInfo = this.gridViewEquipEvents.CalcHitInfo(new Point(e.X, e.Y));
            if (hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
                DataRow row = this.gridViewEquipEvents.GetDataRow(hitInfo.RowHandle);
                if (row != null) {
                    string str = row.Field<string>(this.tcEquipName);
                    // Reserve rows are identified by their name prefix and are never editable, not
                    // even through the Shift bulk edit below.
                    if (str.StartsWith("Резервная строка"))
                        return; //запрещаем ред.

                    // Код состояния V (Отключено/Сработало), U (Включено/Готовность) редактируется всегда
                    // Код состояния S (Отключено/Сработало) редактируется только при cвязи через GPRS
                    if (hitInfo.Column.FieldName == this.tcEquipV.ColumnName || hitInfo.Column.FieldName == this.tcEquipU.ColumnName || (hitInfo.Column.FieldName == this.tcEquipS.ColumnName && this.GetAssvCommunication() == AssvCommunicationTypeEnum.GPRS)) {
                        str = row.Field<string>(hitInfo.Column.FieldName);
                        // Cells only toggle between "-" and "X". Any value other than "-" becomes
                        // "-".
                        str = str == "-" ? "X" : "-";

                        try {
                            this.BeginUpdateTabEvents();

                            this.tabEquipEvents.BeginLoadData();

                            // Holding Shift applies the new value of the clicked cell to the same
                            // column in every non-reserve row, not just the clicked row.
                            if (Control.ModifierKeys.HasFlag(Keys.Shift)) {
                                this.tabEquipEvents.Rows.Cast<DataRow>().ForEach(c => {
                                    //запрещаем ред.
                                    if (!c.Field<string>(this.tcEquipName).StartsWith("Резервная строка"))
                                        c[hitInfo.Column.FieldName] = str;
                                });
                            } else {
                                row[hitInfo.Column.FieldName] = str;
                            }

                            this.tabEquipEvents.AcceptChanges();
                            this.tabEquipEvents.EndLoadData();
                        } finally {
                            this.EndUpdateTabEvents();
                        }
                    } //if
                } //if
            } //if
        }

        #endregion
    }
}
