/*
 * Reads the adapter setup form's controls into a new settings object, building an AsevSettings or
 * an AssvSettings depending on the selected adapter type. When bNeedCheck is true, each value is
 * checked as it is read, and the first failure returns a ValidateDataResult that names the control
 * to blame. When bNeedCheck is false, the same values are copied without those checks, and
 * out-of-range counter values are replaced by defaults. Control flows through common adapter and
 * device fields, then the family-specific block, the retry pause, the event grids, the schedule
 * and finally the ASSV DIO and counter settings.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Setup;

public partial class FormMain
{

    #region Save Methods

    /// <summary>
    /// Returns ValidateDataResult(true) once every step passes. On a failed check it returns the
    /// failing control and message at once, with asSettings already filled up to that point. Only
    /// the adapter-type check hands back a null asSettings.
    /// </summary>
    private ValidateDataResult SaveAdapterSettings(bool bNeedCheck, out AsSettings? asSettings)
    {
        var adapterType = GetSelectedAdapterType();

        // Without checking, an Unknown type is not rejected, and whichever branch HasAnyAsev picks
        // for it builds the settings object.
        if (bNeedCheck && adapterType == AssvDeviceTypeEnum.Unknown)
        {
            asSettings = null;
            return new ValidateDataResult(textAdapterId, "Необходимо выбрать тип адаптера.", MessageBoxIcon.Exclamation);
        }

        AssvSettings? assvSettings = null;
        AsevSettings? asevSettings = null;

        // Exactly one of assvSettings and asevSettings becomes non-null and aliases asSettings.
        // The later family-specific blocks choose their branch by testing which one is set.
        if (adapterType.HasAnyAsev())
        {
            asSettings = asevSettings = new AsevSettings();
            // Flags start clear and are only OR-ed in below, so the saved Options hold just the
            // flags whose checkboxes are ticked in this call.
            asevSettings.Options = AsevOptionsEnum.None;
        }
        else
        {
            // Option and DIO flags start empty; checkboxes further down OR bits into both.
            asSettings = assvSettings = new AssvSettings();
            assvSettings.Options = AssvOptionsEnum.None;
            assvSettings.DioMode = AssvDioModeEnum.None;
        }

        asSettings.AdapterType = adapterType;
        // Control starts empty and later gains Control from checkControl and Raspisanie from
        // checkTask.
        asSettings.Control = ControlEnum.None;

        if (bNeedCheck)
        {
            // The identifier must be 1 to 8 digit characters. For example, "12345678" passes,
            // while "123456789" (nine characters) and "12a" fail.
            if (textAdapterId.Text.IsNullOrWhiteSpace() || textAdapterId.Text.Length > 8 || textAdapterId.Text.Any(c => !char.IsDigit(c)))
                return new ValidateDataResult(textAdapterId, "Неверно задан идентификатор адаптера.", MessageBoxIcon.Exclamation);
        }

        // The text is stored as typed, so when checks are off a blank or non-numeric identifier is
        // saved too.
        asSettings.AdapterIdentification = textAdapterId.Text;

        if (bNeedCheck)
        {
            if (StringHelper.IsNullOrEmpty(textAdapterPassword.Text))
                return new ValidateDataResult(textAdapterPassword, "Пароль дистанционной настройки не может быть пустым.", MessageBoxIcon.Exclamation);

            // The length test comes after the emptiness test, so an empty field gets the "cannot
            // be empty" message rather than the wrong-length one.
            if (textAdapterPassword.Text.Length != 6)
                return new ValidateDataResult(textAdapterPassword, "Неверно задан пароль дистанционной настройки.", MessageBoxIcon.Exclamation);

            // A six-character password containing '_' still fails here, after the length test
            // passes.
            if (textAdapterPassword.Text.Contains('_'))
                return new ValidateDataResult(textAdapterPassword, "Пароль дистанционной настройки содержит недопустимый символ \"_\".", MessageBoxIcon.Exclamation);
        }

        asSettings.AdapterPassword = textAdapterPassword.Text;

        // The cast yields null when nothing is selected or the edit value is not an
        // AssvDriverInfo.
        var equipType = comboEquips.EditValue as AssvDriverInfo;

        if (bNeedCheck && equipType is null)
            return new ValidateDataResult(comboEquips, "Необходимо указать тип прибора.", MessageBoxIcon.Exclamation);

        // With no device selected and checks off, iEquip, the device address, the device password,
        // the poll period and the protocol all keep whatever the new settings object starts with.
        if (equipType is not null)
        {
            asSettings.iEquip = equipType.AssvEquipTypeId;

            // The driver lookup may return null; then only the generic length checks below apply,
            // and the driver-specific validators are skipped.
            var driver = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)asSettings.iEquip);

            if (equipType.DriverUseBusAddress)
            {
                if (bNeedCheck)
                {
                    // Generic rule: the address must be non-blank and at most 15 characters. A
                    // driver, when found, can then reject it with the same message.
                    if (textEquipBusAddress.Text.IsNullOrWhiteSpace() || textEquipBusAddress.Text.Length is > 15)
                        return new ValidateDataResult(textEquipBusAddress, "Неверно задан адрес прибора.", MessageBoxIcon.Exclamation);
                }
                if (bNeedCheck && driver is not null && !driver.ValidateBusAddress(textEquipBusAddress.Text))
                    return new ValidateDataResult(textEquipBusAddress, "Неверно задан адрес прибора.", MessageBoxIcon.Exclamation);

                // The address is stored only for device types that use a bus address.
                asSettings.sDevAddress = textEquipBusAddress.Text;
            }

            if (equipType.DriverUsePassword)
            {
                if (bNeedCheck)
                {
                    // The device password must be non-blank and at most 19 characters before the
                    // driver's own ValidatePassword is asked.
                    if (textEquipPassword.Text.IsNullOrWhiteSpace() || textEquipPassword.Text.Length is > 19)
                        return new ValidateDataResult(textEquipPassword, "Неверно задан пароль прибора.", MessageBoxIcon.Exclamation);
                }
                if (bNeedCheck && driver is not null && !driver.ValidatePassword(textEquipPassword.Text))
                    return new ValidateDataResult(textEquipPassword, "Неверно задан пароль прибора.", MessageBoxIcon.Exclamation);

                asSettings.sDevPassword = textEquipPassword.Text;
            }

            // The poll period is saved only for drivers that use it; the decimal spin value is
            // truncated toward zero.
            if (equipType.DriverUseRetryPeriod)
                asSettings.iPollPeriod = (int)spinRequestPeriod.Value;

            // A null Protocols array makes the lifted comparison false, so devices without
            // protocols skip protocol selection entirely.
            if (equipType.Protocols?.Length > 0)
            {
                var protocol = GetEquipProtocol();

                if (bNeedCheck && protocol is null)
                    return new ValidateDataResult(comboEquipProtocol, "Необходимо указать протокол.", MessageBoxIcon.Exclamation);

                if (protocol is not null)
                    asSettings.iProtocol = protocol.Value;
            }
        }

        // The exchange speed is required whether or not a device type was chosen.
        var speed = GetSpeed();

        if (bNeedCheck && speed is null)
            return new ValidateDataResult(comboSpeeds, "Необходимо указать скорость обмена с прибором.", MessageBoxIcon.Exclamation);

        if (speed is not null)
            asSettings.iSpeed = speed.Value;

        asSettings.iRetry = (int)spinRetryCount.Value;

        // ASSV-only block; asevSettings is null here.
        if (assvSettings is not null)
        {
            // Mode and interface exist only on adapters that HasAnyNewAdapter accepts; for others
            // AdapterMode is left unset.
            if (adapterType.HasAnyNewAdapter())
            {
                var adapterMode = GetAdapterMode();

                if (bNeedCheck && adapterMode == AdapterModeEnum.Invalid)
                    return new ValidateDataResult(comboAdapterMode, "Необходимо выбрать режим работы.", MessageBoxIcon.Exclamation);

                assvSettings.AdapterMode = adapterMode;

                var @interface = GetInterface();

                if (bNeedCheck && @interface == AssvInterfaceEnum.Unknown)
                    return new ValidateDataResult(comboInterface, "Необходимо выбрать интерфейс.", MessageBoxIcon.Exclamation);

                // USB sets its flag only when the adapter has Assv2 and the mode is Assv2. RS485
                // is tested only when that first condition fails, so USB on any other adapter or
                // mode sets neither flag.
                if (adapterType.HasAssv2() && adapterMode == AdapterModeEnum.Assv2 && @interface == AssvInterfaceEnum.USB)
                    assvSettings.Options |= AssvOptionsEnum.USBInterface;

                else if (@interface == AssvInterfaceEnum.RS485)
                    assvSettings.Options |= AssvOptionsEnum.RS485;
            }

            var communicationType = GetAssvCommunication();

            if (bNeedCheck && communicationType == AssvCommunicationTypeEnum.Unknown)
                return new ValidateDataResult(comboCommunication, "Необходимо выбрать услугу передачи данных.", MessageBoxIcon.Exclamation);

            assvSettings.CommunicationType = communicationType;

            if (bNeedCheck)
            {
                // All() is true for an empty string, so a blank PIN passes; any non-digit
                // character fails it, and there is no length limit.
                if (!textPin1.Text.All(c => char.IsDigit(c)))
                    return new ValidateDataResult(textPin1, "Неверно задан PIN-код.", MessageBoxIcon.Exclamation);
            }

            assvSettings.Pin1 = textPin1.Text;

            if (checkRoaming.Checked)
                assvSettings.Options |= AssvOptionsEnum.Roaming;

            if (adapterType.HasAnyNewAdapter())
            {
                // SIM2 enablement is saved only for new adapters; Pin2 is written only when SIM2
                // is ticked, and otherwise keeps its initial value.
                assvSettings.EnableSim2 = checkAllowSim2.Checked;

                if (checkEnergySaving.Checked)
                    assvSettings.Options |= AssvOptionsEnum.EnergySaving;

                if (checkAllowSim2.Checked)
                {
                    if (bNeedCheck)
                    {
                        if (!textPin2.Text.All(c => char.IsDigit(c)))
                            return new ValidateDataResult(textPin2, "Неверно задан PIN-код 2.", MessageBoxIcon.Exclamation);
                    }
                    assvSettings.Pin2 = textPin2.Text;
                }
            }

            // GPRS needs a dispatcher address of 4 to 47 characters that passes IsOnlyAscii. The
            // text is not parsed as an IP address here, so any such text is accepted and saved as
            // typed.
            if (communicationType == AssvCommunicationTypeEnum.GPRS)
            {
                if (bNeedCheck)
                {
                    if (textServerUrl.Text.Length < 4)
                        return new ValidateDataResult(textServerUrl, "Не задан IP-адрес диспетчера.", MessageBoxIcon.Exclamation);

                    if (textServerUrl.Text.Length > 47)
                        return new ValidateDataResult(textServerUrl, "IP-адрес диспетчера задан слишком длинным (больше 47 символов).", MessageBoxIcon.Exclamation);

                    if (!textServerUrl.Text.IsOnlyAscii())
                        return new ValidateDataResult(textServerUrl, "IP-адрес диспетчера содержит недопустимые символы.", MessageBoxIcon.Exclamation);
                }

                assvSettings.ServIP = textServerUrl.Text;
                assvSettings.ServerPort = (int)spinServerPort.Value;

                // Only the APN is required; the GPRS user name and password may be blank.
                if (bNeedCheck && textGPRSAPN1.Text.IsNullOrWhiteSpace())
                    return new ValidateDataResult(textGPRSAPN1, "Не задан APN", MessageBoxIcon.Exclamation);

                assvSettings.sOperName1 = textGPRSAPN1.Text;
                assvSettings.sAbonName1 = textGPRSUser1.Text;
                assvSettings.sAbonPsw1 = textGPRSPassword1.Text;

                // The second SIM's APN, user and password are saved and checked only for new
                // adapters with SIM2 enabled.
                if (adapterType.HasAnyNewAdapter())
                {
                    if (checkAllowSim2.Checked)
                    {
                        if (bNeedCheck && textGPRSAPN2.Text.IsNullOrWhiteSpace())
                            return new ValidateDataResult(textGPRSAPN2, "Не задан APN2", MessageBoxIcon.Exclamation);

                        assvSettings.sOperName2 = textGPRSAPN2.Text;
                        assvSettings.sAbonName2 = textGPRSUser2.Text;
                        assvSettings.sAbonPsw2 = textGPRSPassword2.Text;
                    }
                }
            }

            // CSD, or any type IsHasAnySMS accepts, requires the dispatcher phone and SMS
            // centre.
            if (communicationType == AssvCommunicationTypeEnum.CSD || IsHasAnySMS(communicationType, equipType))
            {
                // Every phone number here goes through IsCorrectPhoneNumber with the same
                // arguments (false, 11), for both the dispatcher and the SMS centres.
                if (bNeedCheck)
                {
                    if (textServerPhone.Text.IsNullOrWhiteSpace())
                        return new ValidateDataResult(textServerPhone, "Не задан телефон диспетчера.", MessageBoxIcon.Exclamation);

                    if (!VspCommonHelper.IsCorrectPhoneNumber(textServerPhone.Text, false, 11))
                        return new ValidateDataResult(textServerPhone, $"Неверно задан телефон диспетчера. Номер должен включать код страны и код города.", MessageBoxIcon.Exclamation);

                    if (textSMSCenter1.Text.IsNullOrWhiteSpace())
                        return new ValidateDataResult(textSMSCenter1, "Не задан телефон SMS-центра.", MessageBoxIcon.Exclamation);

                    if (!VspCommonHelper.IsCorrectPhoneNumber(textSMSCenter1.Text, false, 11))
                        return new ValidateDataResult(textSMSCenter1, $"Неверно задан телефон SMS-центра. Номер должен включать код страны и код города.", MessageBoxIcon.Exclamation);
                }

                // The second SMS centre is checked only for new adapters with SIM2 enabled.
                if (adapterType.HasAnyNewAdapter())
                {
                    if (checkAllowSim2.Checked)
                    {
                        if (bNeedCheck)
                        {
                            if (textSMSCenter2.Text.IsNullOrWhiteSpace())
                                return new ValidateDataResult(textSMSCenter2, "Не задан телефон SMS-центра 2.", MessageBoxIcon.Exclamation);

                            if (!VspCommonHelper.IsCorrectPhoneNumber(textSMSCenter2.Text, false, 11))
                                return new ValidateDataResult(textSMSCenter2, $"Неверно задан телефон SMS-центра 2. Номер должен включать код страны и код города.", MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }

            // These three numbers are stored for every communication type, even when the block
            // above did not check them.
            assvSettings.sSMSPhone = textServerPhone.Text;
            assvSettings.sSMSCPhone1 = textSMSCenter1.Text;
            assvSettings.sSMSCPhone2 = textSMSCenter2.Text;

            // The abonent time is clamped to 0..30 and truncated toward zero, so 45 gives 30, 12.7
            // gives 12, and -3 gives 0.
            if (spinAbonentTimeOut.Value < 0M)
                assvSettings.AbonentTime = 0;

            else if (spinAbonentTimeOut.Value <= 30M)
                assvSettings.AbonentTime = (int)spinAbonentTimeOut.Value;

            else
                assvSettings.AbonentTime = 30;

            // The list is cleared before refilling, so each call yields exactly one entry per
            // editor row.
            assvSettings.Abonents.Clear();

            // Each editor row is a tuple: Item1 holds the phone text, Item2 the IP text, and Item3
            // the port spin.
            for (var i = 0; i < AssvAbonentEditors.Count; i++)
            {
                if (!IPAddress.TryParse(AssvAbonentEditors[i].Item2.Text, out IPAddress? ipAddress))
                    ipAddress = null;

                if (bNeedCheck)
                {
                    // A row is validated only when its phone or its IP is filled in. A fully blank
                    // row passes and is still saved, with an empty phone and a null IP.
                    if (
                        !AssvAbonentEditors[i].Item1.Text.IsNullOrWhiteSpace() ||
                        !AssvAbonentEditors[i].Item2.Text.IsNullOrWhiteSpace())
                    {
                        if (AssvAbonentEditors[i].Item1.Text.IsNullOrWhiteSpace())
                            return new ValidateDataResult(AssvAbonentEditors[i].Item1, $"Необходимо указать телефон абонента {i + 1}.", MessageBoxIcon.Exclamation);

                        if (!VspCommonHelper.IsCorrectPhoneNumber(AssvAbonentEditors[i].Item1.Text, false, 11))
                            return new ValidateDataResult(AssvAbonentEditors[i].Item1, $"Неверно задан телефон абонента {i + 1}. Номер должен включать код страны и код города.", MessageBoxIcon.Exclamation);

                        if (AssvAbonentEditors[i].Item2.Text.IsNullOrWhiteSpace())
                            return new ValidateDataResult(AssvAbonentEditors[i].Item2, $"Необходимо указать IP-адрес абонента {i + 1}.", MessageBoxIcon.Exclamation);

                        // ipAddress was parsed above the check, so a non-blank IP that
                        // IPAddress.TryParse rejects fails here.
                        if (ipAddress is null)
                            return new ValidateDataResult(AssvAbonentEditors[i].Item2, $"Неверно задан IP-адрес абонента {i + 1}.", MessageBoxIcon.Exclamation);
                    }
                }

                // Every row, valid or blank, becomes an abonent, so the list length always equals
                // AssvAbonentEditors.Count.
                var abonent = new AssvAbonent();

                abonent.PhoneNumber = AssvAbonentEditors[i].Item1.Text;
                abonent.IPAddress = ipAddress;
                abonent.Port = (int)AssvAbonentEditors[i].Item3.Value;

                assvSettings.Abonents.Add(abonent);
            }

            // These three checkboxes are shared with the ASEV branch below, which sets the
            // matching AsevOptionsEnum flags.
            if (checkDailyReboot.Checked)
                assvSettings.Options |= AssvOptionsEnum.DailyReboot;

            if (checkPause.Checked)
                assvSettings.Options |= AssvOptionsEnum.Paus485;

            if (checkSync.Checked)
                assvSettings.Options |= AssvOptionsEnum.Synch485;
        }

        else if (asevSettings is not null)
        {
            // For ASEV, the Ethernet checkbox picks Ethernet, and any other state means modem
            // communication.
            if (checkAsevEthernet.Checked)
            {
                asevSettings.CommunicationType = AsevCommunicationTypeEnum.Ethernet;

                // The variable ip is reused for each address. Blank text also fails to parse, but
                // the blank check runs first, so a blank field gets the "not set" message.
                if (!IPAddress.TryParse(textAsevSelfIP.Text, out IPAddress? ip))
                    ip = null;

                if (bNeedCheck && textAsevSelfIP.Text.IsNullOrWhiteSpace())
                    return new ValidateDataResult(textAsevSelfIP, "Не задан IP-адрес адаптера.", MessageBoxIcon.Exclamation);

                if (bNeedCheck && ip is null)
                    return new ValidateDataResult(textAsevSelfIP, "Неверно задан IP-адрес адаптера.", MessageBoxIcon.Exclamation);

                // Unchecked, an unparsable address is saved as null.
                asevSettings.SelfIP = ip;

                if (!IPAddress.TryParse(textAsevSelfMask.Text, out ip))
                    ip = null;

                if (bNeedCheck && textAsevSelfMask.Text.IsNullOrWhiteSpace())
                    return new ValidateDataResult(textAsevSelfMask, "Не задана маска адаптера.", MessageBoxIcon.Exclamation);

                if (bNeedCheck && ip is null)
                    return new ValidateDataResult(textAsevSelfMask, "Неверно задана маска адаптера.", MessageBoxIcon.Exclamation);

                asevSettings.SelfMask = ip;

                if (!IPAddress.TryParse(textAsevGateIP.Text, out ip))
                    ip = null;

                if (bNeedCheck && textAsevGateIP.Text.IsNullOrWhiteSpace())
                    return new ValidateDataResult(textAsevGateIP, "Не задан IP-адрес шлюза.", MessageBoxIcon.Exclamation);

                if (bNeedCheck && ip is null)
                    return new ValidateDataResult(textAsevGateIP, "Неверно задан IP-адрес шлюза.", MessageBoxIcon.Exclamation);

                asevSettings.GateIP = ip;

                asevSettings.SelfPort = (int)spinAsevSelfPort.Value;

                if (!IPAddress.TryParse(textAsevServerUrl.Text, out ip))
                    ip = null;

                if (bNeedCheck && textAsevServerUrl.Text.IsNullOrWhiteSpace())
                    return new ValidateDataResult(textAsevServerUrl, "Не задан IP-адрес диспетчера.", MessageBoxIcon.Exclamation);

                if (bNeedCheck && ip is null)
                    return new ValidateDataResult(textAsevServerUrl, "Неверно задан IP-адрес диспетчера.", MessageBoxIcon.Exclamation);

                // The server is stored as the parsed address converted back to text, not as the
                // text the user typed.
                asevSettings.ServIP = ip.ToStringOrEmpty();

                asevSettings.ServerPort = (int)spinAsevServerPort.Value;

                // The same 0..30 clamp and truncation as the ASSV abonent time.
                if (spinAsevAbonentTimeOut.Value < 0M)
                    asevSettings.AbonentTime = 0;

                else if (spinAsevAbonentTimeOut.Value <= 30M)
                    asevSettings.AbonentTime = (int)spinAsevAbonentTimeOut.Value;

                else
                    asevSettings.AbonentTime = 30;

                asevSettings.AbonentLimit = checkAsevAbonentsLimit.Checked;

                asevSettings.Abonents.Clear();

                // ASEV rows carry only an IP address in Item1. Blank rows pass and are saved with
                // a null address, while non-blank text that fails to parse is rejected.
                for (var i = 0; i < AsevAbonentEditors.Count; i++)
                {
                    if (!IPAddress.TryParse(AsevAbonentEditors[i].Item1.Text, out ip))
                        ip = null;

                    if (bNeedCheck && !AsevAbonentEditors[i].Item1.Text.IsNullOrWhiteSpace() && ip is null)
                        return new ValidateDataResult(AsevAbonentEditors[i].Item1, $"Неверно задан IP-адрес абонента {i + 1}.", MessageBoxIcon.Exclamation);

                    var abonent = new AsevAbonent();

                    abonent.IPAddress = ip;

                    asevSettings.Abonents.Add(abonent);
                }
            }

            else
            {
                // Modem mode: the type, speed, auto-answer and transmit-delay settings apply, and
                // the Ethernet fields are left untouched.
                asevSettings.CommunicationType = AsevCommunicationTypeEnum.Modem;

                var modemType = GetAsevModemType();

                if (bNeedCheck && modemType == AsevModemTypeEnum.Unknown)
                    return new ValidateDataResult(comboAsevModemType, "Необходимо выбрать тип модема.", MessageBoxIcon.Exclamation);

                asevSettings.ModemType = modemType;

                if (bNeedCheck && comboAsevModemSpeeds.SelectedIndex == -1)
                    return new ValidateDataResult(comboAsevModemSpeeds, "Необходимо выбрать скорость модема.", MessageBoxIcon.Exclamation);

                // The speed is stored as the combo's selected index; with checks off and nothing
                // selected, it is -1.
                asevSettings.ModemSpeed = comboAsevModemSpeeds.SelectedIndex;

                asevSettings.AutoAnswer = (int)spinAsevAutoAnswer.Value;
                asevSettings.TransmitDelay = (int)spinAsevTransmitDelay.Value;
            }

            // The log flag and the three option checkboxes apply to ASEV in both Ethernet and
            // modem modes.
            asevSettings.TcpLog = checkAsevLogTcpErrors.Checked;
            if (checkDailyReboot.Checked)
                asevSettings.Options |= AsevOptionsEnum.DailyReboot;

            if (checkPause.Checked)
                asevSettings.Options |= AsevOptionsEnum.Paus485;

            if (checkSync.Checked)
                asevSettings.Options |= AsevOptionsEnum.Synch485;
        }

        // The retry pause is clamped to 0..60 and truncated to a short, so 90 gives 60 and 7.9
        // gives 7.
        if (spinPause.Value < 0M)
            asSettings.RetryTimeout = 0;

        else if (spinPause.Value <= 60M)
            asSettings.RetryTimeout = (short)spinPause.Value;

        else
            asSettings.RetryTimeout = 60;

        // This flag is OR-ed onto the Control value cleared at the start; Raspisanie may be added
        // below.
        if (checkControl.Checked)
            asSettings.Control |= ControlEnum.Control;

        // Adapter events are read only while their grid is enabled. The checks below read back the
        // values SaveAdapterEvents leaves in ExternSignals.
        if (gridAdapterEvents.Enabled)
        {
            asSettings.DopBlock = checkDopBlock.Checked;

            SaveAdapterEvents(asSettings.ExternSignals);

            if (bNeedCheck)
            {
                // For rows 0 to 6, a nonzero column 2 requires nonzero columns 0 and 1. Row 7
                // needs only column 1, because its column 0 is forced to zero just after this
                // loop.
                for (var i = 0; i < 8; i++)
                {
                    if (i == 7)
                    {
                        if (asSettings.ExternSignals[i, 2] != 0 && asSettings.ExternSignals[i, 1] == 0)
                            return new ValidateDataResult(gridAdapterEvents, "Для установки получения смс необходимо задать значения для возникновения и устранения внешнего сигнала.", MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        if (asSettings.ExternSignals[i, 2] != 0 && (asSettings.ExternSignals[i, 0] == 0 || asSettings.ExternSignals[i, 1] == 0))
                            return new ValidateDataResult(gridAdapterEvents, "Для установки получения смс необходимо задать значения для возникновения и устранения внешнего сигнала.", MessageBoxIcon.Exclamation);
                    }
                }
            }

            // Адаптер не может формировать этот сигнал
            asSettings.ExternSignals[7, 0] = 0;

            // With DopBlock ticked, row 3 column 0 must be nonzero.
            if (bNeedCheck && checkDopBlock.Checked && asSettings.ExternSignals[3, 0] == 0)
                return new ValidateDataResult(gridAdapterEvents, "Не задан уровень для дополнительного сигнала", MessageBoxIcon.Exclamation);
        }

        // Equipment events are checked only over the first SwValues.Count rows of the selected
        // device. With no device selected, the check is skipped but the values are still saved.
        if (gridEquipEvents.Enabled)
        {
            SaveEquipEvents(asSettings.AbnormalSignals);

            if (bNeedCheck)
            {
                if (equipType is not null)
                {
                    for (var i = 0; i < equipType.SwValues.Count; i++)
                    {
                        if (asSettings.AbnormalSignals[i, 2] != 0)
                        {
                            if (asSettings.AbnormalSignals[i, 0] == 0 || asSettings.AbnormalSignals[i, 1] == 0)
                                return new ValidateDataResult(gridEquipEvents, "Для установки получения смс необходимо задать значения для возникновения и устранения события прибора.", MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
        }

        // The schedule flag follows checkTask even when groupTask is disabled.
        if (checkTask.Checked)
            asSettings.Control |= ControlEnum.Raspisanie;

        // Schedule fields are read only while the group is enabled; otherwise the settings object
        // keeps its initial values for them.
        if (groupTask.Enabled)
        {
            var taskDay = GetTaskDay();

            if (bNeedCheck && taskDay is null)
                return new ValidateDataResult(comboTaskDay, "Необходимо выбрать дату соединения.", MessageBoxIcon.Exclamation);

            if (taskDay is not null)
                asSettings.TaskDate = taskDay.Value;

            // Only hours and minutes are kept; seconds from the time editors are dropped.
            asSettings.TaskAllowStart = new TimeSpan(timeTaskAllowStart.Time.Hour, timeTaskAllowStart.Time.Minute, 0);
            asSettings.TaskAllowEnd = new TimeSpan(timeTaskAllowEnd.Time.Hour, timeTaskAllowEnd.Time.Minute, 0);

            if (bNeedCheck && checkTask.Checked)
            {
                // A first connection time of 00:00 is rejected only when scheduling is ticked.
                if (timeTaskConnectFirst.Time.Hour == 0 && timeTaskConnectFirst.Time.Minute == 0)
                    return new ValidateDataResult(timeTaskConnectFirst, "Неверно задано время первого соединения, оно не может быть равным 00:00.", MessageBoxIcon.Exclamation);

                // Equal window bounds skip the window test, so any non-zero first time is then
                // accepted.
                if (asSettings.TaskAllowStart != asSettings.TaskAllowEnd)
                {
                    if (!new TimeSpanRange(asSettings.TaskAllowStart, asSettings.TaskAllowEnd).ContainsEx(new TimeSpan(timeTaskConnectFirst.Time.Hour, timeTaskConnectFirst.Time.Minute, 0)))
                        return new ValidateDataResult(timeTaskConnectFirst, "Время первого соединения должно быть внутри окна разрешенных соединения.", MessageBoxIcon.Exclamation);
                }
            }

            asSettings.TaskConnectFirst = new TimeSpan(timeTaskConnectFirst.Time.Hour, timeTaskConnectFirst.Time.Minute, 0);

            if (bNeedCheck && checkTask.Checked && checkTaskConnectPeriod.Checked)
            {
                if (timeTaskConnectPeriod.Time.Hour == 0 && timeTaskConnectPeriod.Time.Minute == 0)
                    return new ValidateDataResult(timeTaskConnectPeriod, "Неверно задан период последующих соединений, он не может быть равным 00:00.", MessageBoxIcon.Exclamation);
            }

            // An unticked period is saved as TimeSpan.Zero, and stop-on-success is then forced to
            // false whatever its checkbox shows.
            asSettings.TaskConnectPeriod = checkTaskConnectPeriod.Checked ? new TimeSpan(timeTaskConnectPeriod.Time.Hour, timeTaskConnectPeriod.Time.Minute, 0) : TimeSpan.Zero;
            asSettings.TaskStopOnSuccess = checkTaskConnectPeriod.Checked ? checkTaskSingleSuccessConnect.Checked : false;
        }

        if (assvSettings is not null)
        {
            // AdapterType was copied from adapterType at the start, so this is the same test as
            // HasAnyNewAdapter on adapterType.
            if  (assvSettings.AdapterType.HasAnyNewAdapter())
            {
                if (checkDio1.Checked)
                    assvSettings.DioMode |= AssvDioModeEnum.Dio1;

                if (checkDio2.Checked)
                    assvSettings.DioMode |= AssvDioModeEnum.Dio2;

                if (checkDio3.Checked)
                    assvSettings.DioMode |= AssvDioModeEnum.Dio3;

                if (checkDio4.Checked)
                    assvSettings.DioMode |= AssvDioModeEnum.Dio4;
            }
            else
            {
                // Older adapters have row 5 of ExternSignals zeroed across as many columns as
                // tcEquipFlags has entries.
                for (var i = 0; i < tcEquipFlags.Length; i++)
                    assvSettings.ExternSignals[5, i] = 0;
            }

            // At most four counters are handled, and fewer when there are fewer editor rows. Item1
            // enables a counter, Item3 holds the impulse weight text, Item4 the start value text,
            // Item5 the unit combo, and Item6 the initial-value checkbox.
            for (int i = 0; i < AssvCountersCheckEditEditors.Count && i < 4; i++)
            {
                if (AssvCountersCheckEditEditors[i].Item1.Checked)
                {
                    assvSettings.m_CounterOn[i] = true;
                    double d;

                    // The assignment stores Item6's state in m_initValue and tests it in one step.
                    // The start value is parsed only when that box is ticked.
                    if (assvSettings.m_initValue[i] = AssvCountersCheckEditEditors[i].Item6.Checked)
                    {
                        // A "," is read as a decimal point, the same as ".", so "1,5" parses as
                        // 1.5.
                        if (double.TryParse(AssvCountersCheckEditEditors[i].Item4.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                        {
                            // Accepted start values lie in 0..uint.MaxValue. With checks off, a
                            // value IsGood rejects or a negative one becomes 0, and a larger one
                            // becomes uint.MaxValue. Because the comma is swapped for a dot first,
                            // "1,000" reads as 1.
                            if (!VspCommonHelper.IsGood(d))
                            {
                                if (bNeedCheck)
                                    return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item4, "Неверно задано начальное значение.", MessageBoxIcon.Exclamation);
                                else
                                    d = 0;
                            }
                            else if (d < 0)
                            {
                                if (bNeedCheck)
                                    return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item4, "Начальное значение не может быть отрицательным.", MessageBoxIcon.Exclamation);
                                else
                                    d = 0;
                            }
                            else if (d > uint.MaxValue)
                            {
                                if (bNeedCheck)
                                    return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item4, "Слишком боьшое начальное значение.", MessageBoxIcon.Exclamation);
                                else
                                    d = uint.MaxValue;
                            }
                            // Stored as float, which keeps about seven significant digits, so
                            // 123456789 is saved as 123456792.
                            assvSettings.m_startValue[i] = (float)d;
                        }
                        else
                        {
                            if (bNeedCheck)
                                return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item4, "Неверно задано начальное значение.", MessageBoxIcon.Exclamation);

                            // This runs only when checks are off, because the branch above has
                            // already returned otherwise.
                            assvSettings.m_startValue[i] = 0;
                        }
                    }
                    else
                        assvSettings.m_startValue[i] = 0;

                    // The impulse weight has no range check; any parsable number is stored, and
                    // with checks off an unparsable one becomes 0.
                    if (double.TryParse(AssvCountersCheckEditEditors[i].Item3.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    {
                        assvSettings.m_impulseWeght[i] = (float)d;
                    }
                    else
                    {
                        if (!bNeedCheck)
                            assvSettings.m_impulseWeght[i] = 0;
                        else
                            return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item3, "Неверно задан вес импульса.", MessageBoxIcon.Exclamation);
                    }

                    if (AssvCountersCheckEditEditors[i].Item5.SelectedItem is ImageComboBoxItem imageItem)
                    {
                        // The item's Value must hold a boxed int, or this unboxing cast throws.
                        assvSettings.m_Unit[i] = (int)imageItem.Value;
                    }
                    else
                    {
                        if (bNeedCheck)
                            return new ValidateDataResult(AssvCountersCheckEditEditors[i].Item5, "Необходимо выбрать единицу измерения.", MessageBoxIcon.Exclamation);
                        else
                            assvSettings.m_Unit[i] = 0;
                    }
                }
                else
                {
                    // A disabled counter is reset to fixed defaults: off, no initial value, weight
                    // 1, start 0 and unit 5.
                    assvSettings.m_CounterOn[i] = false;
                    assvSettings.m_initValue[i] = false;
                    assvSettings.m_impulseWeght[i] = 1;
                    assvSettings.m_startValue[i] = 0;
                    assvSettings.m_Unit[i] = 5;
                }
            }
        }

        // Reached only after every enabled check has passed, or at once when checks are off.
        return new ValidateDataResult(true);
    }

    #endregion
}
