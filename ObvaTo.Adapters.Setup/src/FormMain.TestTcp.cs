/*
 * Runs a TCP test against the selected adapter from a menu command. It checks the connection
 * settings on the form, builds a WorkInfo for a TestTcp job, runs it through DoWorker and shows
 * the system info the adapter returns. Adapter types with ASSV must be in GPRS mode and supply
 * only a listen port. Other types need Ethernet mode plus a valid adapter IP address and port. A
 * handler for modem type changes refreshes control enabling once data is loaded.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTab;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Web;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        #region Обработчики команд

        private void barMenuTestTcp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!CheckCurrentEditorValue(true)) return;
            WorkInfo workInfo;
            // The branch follows the adapter type chosen on the form, not the device type the
            // adapter reports later.
            if (AssvHelper.HasAnyAssv(GetSelectedAdapterType()))
            {
                if (GetAssvCommunication() != AssvCommunicationTypeEnum.GPRS)
                {
                    XtraMessageBox.Show(this, "Необходимо выбрать GPRS режим.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowControl(comboCommunication);
                    return;
                }
                workInfo = new WorkInfo(new DialCom(), GetSelectedAdapterType(), WorkTypeEnum.TestTcp);
                workInfo.ListenPort = (int)spinServerPort.Value;
            }
            else
            {
                if (!checkAsevEthernet.Checked)
                {
                    XtraMessageBox.Show(this, "Необходимо выбрать режим Ethernet.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowControl(checkAsevEthernet);
                    return;
                }
                if (StringHelper.IsNullOrWhiteSpace(textAsevSelfIP.Text))
                {
                    XtraMessageBox.Show(this, "Не задан IP-адрес адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowControl(textAsevSelfIP);
                    return;
                }
                if (!IPAddress.TryParse(textAsevSelfIP.Text, out var adapterAddressIp))
                {
                    XtraMessageBox.Show(this, "Неверно задан IP-адрес адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ShowControl(textAsevSelfIP);
                    return;
                }
                workInfo = new WorkInfo(new DialCom(), GetSelectedAdapterType(), WorkTypeEnum.TestTcp);
                workInfo.ListenPort = (int)spinAsevServerPort.Value;
                workInfo.AdapterUrl = adapterAddressIp.ToString();
                workInfo.AdapterPort = (int)spinAsevSelfPort.Value;
            }

            var result = DoWorker("Тестирование...", workInfo);
            // When ProcessResult returns true, the handler stops without showing any test summary.
            if (ProcessResult(result)) return;

            // A worker run that returns no system info is reported as a failed test.
            if (workInfo.AdapterSysInfo == null)
            {
                XtraMessageBox.Show(this, "Сбой теста.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var message = "Тест выполнен успешно.\r\n\r\n";
            message += $"Идентификатор адаптера: {workInfo.AdapterSysInfo.Id}\r\n";
            // The adapter time line is omitted when the value cannot be converted to a DateTime.
            var dateTime = workInfo.AdapterSysInfo.Time.TryToDateTime();
            if (dateTime.HasValue)
                message += $"Время адаптера: {dateTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)}\r\n";
            message += $"Версия протокола: {workInfo.AdapterSysInfo.ProtocolVersion}\r\n";
            // Signal level is shown only for protocol 1.2 or later, a reported device type with
            // ASSV, and a nonzero level. It is displayed negated, so a stored 75 appears as -75
            // dBm.
            if (workInfo.AdapterSysInfo.ProtocolVersion >= Version.Parse("1.2") && AssvHelper.HasAnyAssv(workInfo.AdapterSysInfo.DeviceType) && workInfo.AdapterSysInfo.SignalLevel != 0)
            {
                message += $"Уровень сигнала: {-workInfo.AdapterSysInfo.SignalLevel} дБм\r\n";
            }

            // Every line ends with CRLF, so the last one is trimmed to keep a blank line out of
            // the message box.
            if (message.EndsWith("\r\n")) message = message.Remove(message.Length - 2);
            XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        private void comboAsevModemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The IsDataLoaded guard keeps the enable refresh from running while the form is still
            // filling its controls.
            if (IsDataLoaded) UpdateAllEnables(false);
        }

    }
}
