/*
 * Copies one adapter's settings object into the setup form's editors and labels; the object's
 * runtime type, AssvSettings or AsevSettings, decides which family-specific block is filled. The
 * dialCom argument marks whether a device is connected. When it is present, empty version fields
 * read "Не определена" and the diagnostic code is decoded; when it is null, those labels show only
 * their captions. The steps run in a fixed order: labels, then common fields, family fields,
 * control events, schedule and extras, then the optional adapter-type switch. The enable states
 * are refreshed last.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Adapters;
using ObvaTo.Adapters.Setup;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        // ReSharper disable once CognitiveComplexity
        private void LoadAdapterSettings(AsSettings asSettings, DialCom dialCom, bool allowChangeAdapterType = false)
        {
            #region Составные настройки драйвера и диагностика

            // A blank KernelVersion replaces both the kernel and the driver label. Without a
            // device the suffix is an empty string, so only the caption is shown.
            if (String.IsNullOrWhiteSpace(asSettings.KernelVersion))
            {
                labelKernelVersion.Text = "Версия ядра: " + (dialCom != null ? "Не определена" : "");
                labelControl4.Text = "Версия драйвера: " + (dialCom != null ? "Не определена" : "");
            }
            else
            {
                labelKernelVersion.Text = $"Версия ядра: {asSettings.KernelVersion}, выпуск {asSettings.KernelRelease}";
                labelControl4.Text = $"Версия драйвера: {asSettings.DriverVersion}";
            }

            if (dialCom != null)
            {
                // Picks the diagnostic message table by adapter family. Assv is tested first, so a
                // type matching both families uses the Assv table. A type matching neither leaves
                // mess null.
                var mess = AssvHelper.HasAnyAssv(asSettings.AdapterType)
                    ? DialCom.tab_messages_assv
                    : AssvHelper.HasAnyAsev(asSettings.AdapterType)
                        ? DialCom.tab_messages_asev
                        : null;
                // A negative iSysFail counts as "no errors", and the reset button is disabled.
                if (asSettings.iSysFail < 0)
                {
                    labelControl2.Text = "Диагностика: Ошибок нет";
                    butErrorReset.Enabled = false;
                }
                else
                {
                    // Code 254 is also shown as no errors, but unlike the negative case it still
                    // reaches the reset-button rule below.
                    if (asSettings.iSysFail == 254)
                    {
                        labelControl2.Text = "Диагностика: Ошибок нет";
                    }
                    else
                    {
                        // A code inside the table shows its message. The extended code is appended
                        // only when both codes are nonzero; for example, iSysFail 3 with
                        // iSysFailExt 7 gives the message for 3 followed by "7". A code past the
                        // table end gets the generic text. When mess is null neither branch runs,
                        // so the label keeps its previous text.
                        if (mess != null && asSettings.iSysFail < mess.Length)
                        {
                            if (asSettings.iSysFail != 0 && asSettings.iSysFailExt != 0)
                            {
                                labelControl2.Text = $"Диагностика: {mess[asSettings.iSysFail]}  {asSettings.iSysFailExt}";
                            }
                            else
                            {
                                labelControl2.Text = "Диагностика: " + mess[asSettings.iSysFail];
                            }
                        }
                        else if (mess != null)
                            labelControl2.Text = $"Диагностика: Общая ошибка {asSettings.iSysFail}, уточнение {asSettings.iSysFailExt}";
                    }

                    // Reset is off for codes 0 and 20. For other codes, including 254, it is
                    // enabled only when Program.StartData is null.
                    if (asSettings.iSysFail == 0 || asSettings.iSysFail == 20)
                        butErrorReset.Enabled = false;
                    else
                        butErrorReset.Enabled = Program.StartData == null;
                }
            }
            else
            {
                labelControl2.Text = "Диагностика:";
                butErrorReset.Enabled = false;
            }

            #endregion

            #region Общие настройки драйвера

            // At most one of these casts is non-null; the later branches test them in the same
            // Assv-then-Asev order.
            var assvSettings = asSettings as AssvSettings;
            var asevSettings = asSettings as AsevSettings;

            string sVersionAndModemInfo = "";
            if (!String.IsNullOrWhiteSpace(asSettings.ModuleVersion))
            {
                sVersionAndModemInfo = "Версия модуля: " + asSettings.ModuleVersion;
            }
            else
            {
                sVersionAndModemInfo = "Версия модуля: " + (dialCom != null ? "Не определена" : "");
            }
            // IMEI is appended only for Assv settings. A missing IMEI adds "Не определен" only
            // when a device is connected; otherwise nothing is appended.
            if (assvSettings != null)
                if (!String.IsNullOrWhiteSpace(assvSettings.IMEI))
                {
                    sVersionAndModemInfo += ", IMEI: " + assvSettings.IMEI;
                }
                else if (dialCom != null)
                {
                    sVersionAndModemInfo += ", IMEI: Не определен";
                }

            labelControl51.Text = sVersionAndModemInfo;

            #endregion

            if (assvSettings != null)
            {

                #region Режим

                // USB is chosen only for an Assv2 type in Urovmer mode that has the USBInterface
                // flag. In every other case the RS485 flag picks RS485, and its absence means
                // RS232.
                SetAdapterMode(assvSettings.AdapterMode);
                if (AssvHelper.HasAssv2(asSettings.AdapterType) && assvSettings.AdapterMode == AdapterModeEnum.Urovmer &&
                    assvSettings.Options.HasFlag(AssvOptionsEnum.USBInterface))
                {
                    SetInterface(AssvInterfaceEnum.USB);
                }
                else
                {
                    SetInterface(assvSettings.Options.HasFlag(AssvOptionsEnum.RS485) ? AssvInterfaceEnum.RS485 : AssvInterfaceEnum.RS232);
                }

                #endregion

            }

            #region Без CheckedChanged и ValueChanged

            // These fields exist on the base settings type, so they are filled for both families.
            textAdapterId.Text = asSettings.AdapterIdentification;
            textAdapterPassword.Text = asSettings.AdapterPassword;
            SetEquipType(asSettings.iEquip);
            SetSpeed(asSettings.iSpeed);
            SetEquipProtocol(asSettings.iProtocol);
            textEquipBusAddress.Text = asSettings.sDevAddress;
            textEquipPassword.Text = asSettings.sDevPassword;
            spinRetryCount.Value = asSettings.iRetry;
            spinRequestPeriod.Value = asSettings.iPollPeriod;

            if (assvSettings != null)
            {
                textServerUrl.Text = assvSettings.ServIP;
                spinServerPort.Value = assvSettings.ServerPort;
                spinAbonentTimeOut.Value = assvSettings.AbonentTime;
                // The communication list is rebuilt for this adapter type before the stored
                // communication type is selected.
                UpdateAssvCommunications(assvSettings.AdapterType);
                SetAssvCommunication(assvSettings.CommunicationType);
                textServerPhone.Text = assvSettings.sSMSPhone;
                checkEnergySaving.Checked = assvSettings.Options.HasFlag(AssvOptionsEnum.EnergySaving);
                checkRoaming.Checked = assvSettings.Options.HasFlag(AssvOptionsEnum.Roaming);
                textPin1.Text = assvSettings.Pin1;
                SetAPNSettings(comboAPN1, assvSettings.sOperName1, assvSettings.sAbonName1, assvSettings.sAbonPsw1);
                textSMSCenter1.Text = assvSettings.sSMSCPhone1;
                checkAllowSim2.Checked = assvSettings.EnableSim2;
                textPin2.Text = assvSettings.Pin2;
                SetAPNSettings(comboAPN2, assvSettings.sOperName2, assvSettings.sAbonName2, assvSettings.sAbonPsw2);
                textSMSCenter2.Text = assvSettings.sSMSCPhone2;
                // Fills the abonent rows in order. Rows beyond the stored list are cleared, and
                // their port spinner is set to 2060. Stored abonents beyond the editor count are
                // not shown.
                for (var i = 0; i < AssvAbonentEditors.Count; i++)
                {
                    if (i < assvSettings.Abonents.Count)
                    {
                        AssvAbonentEditors[i].Item1.Text = assvSettings.Abonents[i].PhoneNumber;
                        AssvAbonentEditors[i].Item2.Text = assvSettings.Abonents[i].IPAddress.ToStringOrEmpty();
                        AssvAbonentEditors[i].Item3.Value = assvSettings.Abonents[i].Port;
                    }
                    else
                    {
                        AssvAbonentEditors[i].Item1.Text = "";
                        AssvAbonentEditors[i].Item2.Text = "";
                        AssvAbonentEditors[i].Item3.Value = 2060;
                    }
                }

                // Each DIO checkbox is enabled only when the adapter type has the Dio flag.
                // Without the flag it is unchecked whatever DioMode holds.
                checkDio1.Enabled = asSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.Dio);
                checkDio1.Checked = checkDio1.Enabled ? assvSettings.DioMode.HasFlag(AssvDioModeEnum.Dio1) : false;

                checkDio2.Enabled = asSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.Dio);
                checkDio2.Checked = checkDio2.Enabled ? assvSettings.DioMode.HasFlag(AssvDioModeEnum.Dio2) : false;

                checkDio3.Enabled = asSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.Dio);
                checkDio3.Checked = checkDio3.Enabled ? assvSettings.DioMode.HasFlag(AssvDioModeEnum.Dio3) : false;

                checkDio4.Enabled = asSettings.AdapterType.HasFlag(AssvDeviceTypeEnum.Dio);
                checkDio4.Checked = checkDio4.Enabled ? assvSettings.DioMode.HasFlag(AssvDioModeEnum.Dio4) : false;

                if (AssvHelper.HasAssv2(asSettings.AdapterType))
                {
                    // Counter editors exist only for Assv2. The loop stops at four or at the
                    // editor count, whichever is smaller, and the counter arrays are indexed with
                    // the same x.
                    for (var x = 0; x < 4 && x < AssvCountersCheckEditEditors.Count; x++)
                    {
                        AssvCountersCheckEditEditors[x].Item1.Checked = assvSettings.m_CounterOn[x];
                        // Invariant culture keeps a dot as the decimal separator. For example, 1.5
                        // becomes "1.5000000" with "f7" and "1.50" with "f".
                        AssvCountersCheckEditEditors[x].Item2.Text = assvSettings.m_CurrentValue[x]
                            .ToString("f7", System.Globalization.CultureInfo.InvariantCulture);
                        AssvCountersCheckEditEditors[x].Item3.Text = assvSettings.m_impulseWeght[x]
                            .ToString("f", System.Globalization.CultureInfo.InvariantCulture);
                        AssvCountersCheckEditEditors[x].Item4.Text = assvSettings.m_startValue[x]
                            .ToString("f", System.Globalization.CultureInfo.InvariantCulture);
                        // The stored unit number is cast to MeasureUnitTypeEnum and matched
                        // against the combo's items to select the entry.
                        AssvCountersCheckEditEditors[x].Item5.SelectedItem = AssvCountersCheckEditEditors[x].Item5.Properties.Items.GetItem((MeasureUnitTypeEnum) assvSettings.m_Unit[x]);
                        AssvCountersCheckEditEditors[x].Item6.Checked = assvSettings.m_initValue[x];
                    }
                }
            }
            else if (asevSettings != null)
            {
                textAsevServerUrl.Text = asevSettings.ServIP;
                spinAsevServerPort.Value = asevSettings.ServerPort;
                // The inner assignment sets the modem box, and the Ethernet box receives the
                // opposite value, so exactly one of the two is checked.
                checkAsevEthernet.Checked = !(checkAsevModem.Checked = asevSettings.CommunicationType == AsevCommunicationTypeEnum.Modem);
                textAsevSelfIP.Text = asevSettings.SelfIP.ToStringOrEmpty();
                textAsevSelfMask.Text = asevSettings.SelfMask.ToStringOrEmpty();
                textAsevGateIP.Text = asevSettings.GateIP.ToStringOrEmpty();
                spinAsevSelfPort.Value = asevSettings.SelfPort;
                // Same pattern as above: the "limit" and "any" abonent boxes always end up
                // opposite.
                checkAsevAbonentsAny.Checked = !(checkAsevAbonentsLimit.Checked = asevSettings.AbonentLimit);
                spinAsevAbonentTimeOut.Value = asevSettings.AbonentTime;
                // Asev rows hold only an IP address. Rows without a stored abonent are cleared.
                for (var i = 0; i < AsevAbonentEditors.Count; i++)
                {
                    if (i < asevSettings.Abonents.Count)
                    {
                        AsevAbonentEditors[i].Item1.Text = asevSettings.Abonents[i].IPAddress.ToStringOrEmpty();
                    }
                    else
                    {
                        AsevAbonentEditors[i].Item1.Text = "";
                    }
                }

                SetAsevModemType(asevSettings.ModemType);
                spinAsevAutoAnswer.Value = asevSettings.AutoAnswer;
                spinAsevTransmitDelay.Value = asevSettings.TransmitDelay;
                // ModemSpeed is used directly as the combo index, so it must fall within the
                // combo's item range.
                comboAsevModemSpeeds.SelectedIndex = asevSettings.ModemSpeed;

                // MAC boxes are filled only when both arrays hold six bytes. The first byte goes
                // to one box and the remaining five form ten hex digits; bytes 00-1A-2B-3C-4D-5E
                // give "00" and "1A2B3C4D5E".
                if (asevSettings.bMACCurrent?.Length == 6)
                {
                    if (asevSettings.bMACFactory?.Length == 6)
                    {
                        textAsevMacC1.Text = asevSettings.bMACCurrent[0].ToString("X2");
                        textAsevMacC2.Text = string.Concat(asevSettings.bMACCurrent.Skip(1).Select(c => c.ToString("X2")));
                        // Editing and writing the current MAC are enabled only when
                        // Program.StartData is null. The zero-filled branches below do not change
                        // these enable states.
                        textAsevMacC2.Enabled = butAsevWriteMac.Enabled = Program.StartData == null;

                        textAsevMacF1.Text = asevSettings.bMACFactory[0].ToString("X2");
                        textAsevMacF2.Text = string.Concat(asevSettings.bMACFactory.Skip(1).Select(c => c.ToString("X2")));
                    }
                    else
                    {
                        // The zero text matches the two-plus-ten hex digit layout used for a real
                        // address.
                        textAsevMacC1.Text = "00";
                        textAsevMacC2.Text = "0000000000";
                        
                        textAsevMacF1.Text = "00";
                        textAsevMacF2.Text = "0000000000";
                    }
                }
                else
                {
                    textAsevMacC1.Text = "00";
                    textAsevMacC2.Text = "0000000000";
                    
                    textAsevMacF1.Text = "00";
                    textAsevMacF2.Text = "0000000000";
                }
            }

            #endregion

            #region Управление

            checkControl.Checked = asSettings.Control.HasFlag(ControlEnum.Control);

            // The try/finally makes EndUpdateTabEvents run even if filling the event tabs throws,
            // so the begin/end pair stays balanced.
            try
            {
                BeginUpdateTabEvents();
                // The equipment events take the driver currently selected in comboEquips. The cast
                // gives null if that value is not an AssvDriverInfo.
                var equip = comboEquips.EditValue as AssvDriverInfo;
                UpdateAdapterEvents(asSettings.AdapterType, asSettings);
                UpdateEquipEvents(equip, asSettings);
            }
            finally
            {
                EndUpdateTabEvents();
            }

            checkDopBlock.Checked = asSettings.DopBlock;

            #endregion

            #region Расписание

            checkTask.Checked = asSettings.Control.HasFlag(ControlEnum.Raspisanie);
            SetTaskDay(asSettings.TaskDate);
            var today = DateTime.Today;
            // Each stored TimeSpan is added to today's date, because the time editors take a
            // DateTime. For example, 08:30 becomes today at 08:30.
            timeTaskAllowStart.Time = today + asSettings.TaskAllowStart;
            timeTaskAllowEnd.Time = today + asSettings.TaskAllowEnd;
            timeTaskConnectFirst.Time = today + asSettings.TaskConnectFirst;
            timeTaskConnectPeriod.Time = today + asSettings.TaskConnectPeriod;
            // A zero connect period means periodic connection is off, so the checkbox is cleared.
            checkTaskConnectPeriod.Checked = asSettings.TaskConnectPeriod != TimeSpan.Zero;

            checkTaskSingleSuccessConnect.Checked = asSettings.TaskStopOnSuccess;

            #endregion

            #region Дополнительно

            spinPause.Value = asSettings.RetryTimeout;

            // The option flags come from each family's own enum. The TCP error log exists only for
            // Asev.
            if (assvSettings != null)
            {
                checkPause.Checked = assvSettings.Options.HasFlag(AssvOptionsEnum.Paus485);
                checkSync.Checked = assvSettings.Options.HasFlag(AssvOptionsEnum.Synch485);
                checkDailyReboot.Checked = assvSettings.Options.HasFlag(AssvOptionsEnum.DailyReboot);
            }
            else if (asevSettings != null)
            {
                checkPause.Checked = asevSettings.Options.HasFlag(AsevOptionsEnum.Paus485);
                checkSync.Checked = asevSettings.Options.HasFlag(AsevOptionsEnum.Synch485);
                checkDailyReboot.Checked = asevSettings.Options.HasFlag(AsevOptionsEnum.DailyReboot);
                checkAsevLogTcpErrors.Checked = asevSettings.TcpLog;
            }

            #endregion

            #region Выбор типа адаптера

            var adaterTypeChanged = false;
            
            if (allowChangeAdapterType)
            {
                // Takes the first allowed type whose flag is set in AdapterType, so the order of
                // AllowAdapterTypes decides between several matches. If none matches, the enum's
                // default value is passed.
                var selectedType = AllowAdapterTypes.FirstOrDefault(c => asSettings.AdapterType.HasFlag(c));
                adaterTypeChanged = SetSelectedAdapterType(selectedType);
            }

            #endregion
            
            // UpdateAllEnables(true) runs only when SetSelectedAdapterType reports no change, or
            // when the type switch was not requested.
            if (!adaterTypeChanged)
                UpdateAllEnables(true);
        }
    }
}
