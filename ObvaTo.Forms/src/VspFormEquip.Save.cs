/*
 * Runs when the equipment editor's OK button is clicked: it checks the form's inputs in a fixed
 * order, then copies them onto Equip and its related records in the shared XPO Session and commits
 * everything at once. Each failed check shows a warning, focuses or selects the control or page at
 * fault, and returns without saving. Duplicate checks on the serial number or DevEUI depend on the
 * model and the connection type. The group-connection checks and saves run only when Equip has a
 * group connection. Any exception disables the OK button and sets IsSaveFailed before it is
 * rethrown, so later clicks do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipFile;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
   public partial class VspFormEquip : VspDataForm
   {
     
      

       /// <summary>
       /// Both rights checks throw, and they run before the try block, so a denied right leaves
       /// IsSaveFailed and the OK button unchanged.
       /// </summary>
       private void butOk_Click(object sender, EventArgs e)
        {
            //Проверка прав по сохранению оборудования
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipEdit);

            // Creating new equipment needs the create right on top of the edit right; editing
            // needs only the edit right.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                //Проверка прав по созданию оборудования
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipCreate);
            }

            // Several page validations below reuse this variable; only the result of the check
            // that just ran is read.
            ValidateDataResult result = null;

            try
            {
                // The catch block sets IsSaveFailed, so after one failed save every later click
                // returns here without doing anything.
                if (IsSaveFailed) return;

                if (textEquipName.Text.IsNullOrWhiteSpace())
                {
                    XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textEquipName.Focus();
                    return;
                }

                // The model is looked up from the combo value within Session. equipInfo stays null
                // when the model's numeric Code has no entry in EquipTypeHelper. That case is
                // allowed here and rejected further down only for equipment that has a group
                // connection.
                var equipType = comboEquipTypes.Properties.FromEditValue<DbEquipType>(Session, comboEquipTypes.EditValue);
                var equipInfo = equipType != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code) : null;

                // This check comes after equipInfo is computed, which is why the ternary above
                // guards against a null model.
                if (equipType == null)
                {
                    XtraMessageBox.Show(this, "Требуется выбрать модель.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    comboEquipTypes.Focus();
                    return;
                }

                // Проверка на неуникальность серийного номера/DevEUI
                if (equipInfo != null)
                {
                    // Whether a serial number is shown, editable and required depends on both the
                    // connection type and the model code, so the same model can follow different
                    // branches below.
                    var serialNumberAvailability = EquipTypeHelper.GetSerialNumberAvailability(groupConnectionControl.ConnectionType, equipInfo.Code);

                    // A hidden, disabled serial field of type None means the identifier comes from
                    // the group connection's Adapter value, not from textEquipId. Only Grsm
                    // connections are handled in this branch; other connection types skip it.
                    if (!serialNumberAvailability.Visible && !serialNumberAvailability.Enabled && serialNumberAvailability.Type == EquipSerialNumberTypeEnum.None)
                    {
                        if (groupConnectionControl.ConnectionType == ConnectionTypeEnum.Grsm)
                        {
                            // A non-null Props.Id means the group connection already exists in the
                            // database. A null Id means it will be created when this equipment is
                            // saved.
                            if (groupConnectionControl.Props.Id != null)
                            {
                                // В группе уже есть оборудование с подключением Grsm, серийный номер которого не задается.
                                if (!groupConnectionControl.ValidateData(Session)) return;

                                // Counts equipment in Equip's current group that has no parent
                                // EquipId. That filter runs in memory after ToList. Operator
                                // precedence in the condition below groups it as (0 and New) or (1
                                // and Modify). So a new device in an empty group, or the only
                                // device being edited, takes the first branch.
                                var countEquips = Session.Query<DbEquip>().Where(c => c.GroupConnectionId == Equip.GroupConnectionId).ToList().Where(c => c.EquipId == null).ToList().Count();

                                // Если групповое подключение существовало и в группе был только один экземпляр оборудования.
                                if (countEquips == 0 && Params.ReasonType == VspFormReasonTypeEnum.New || countEquips == 1 && Params.ReasonType == VspFormReasonTypeEnum.Modify)
                                {
                                    // When this equipment is alone in its group, the group's own
                                    // Id is passed as the fourth argument. The else branch below
                                    // passes null instead.
                                    if (ConnectionTypeHelper.ExistsAdapterConnection(Session, ConnectionAdapterGroupEnum.Grsm, null, groupConnectionControl.Props.Id, groupConnectionControl.Props.Adapter))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;

                                    }
                                }
                                else
                                {
                                    if (ConnectionTypeHelper.ExistsAdapterConnection(Session, ConnectionAdapterGroupEnum.Grsm, null, null, groupConnectionControl.Props.Adapter))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;
                                    }
                                }

                                // Equipment whose serial number equals the adapter value is a
                                // conflict only when at least one match is another record and some
                                // match is a DevEUI-type model. The second test runs over the
                                // whole result, not only over the other records.
                                var equipGsm = EquipTypeHelper.FindEquipsbySerialNumber(Session, groupConnectionControl.Props.Adapter);

                                if (equipGsm.Any(c => c != Equip))
                                {
                                    if (equipGsm.Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование Вега с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;
                                    }
                                }
                                // The adapter value is copied into textEquipId, so the
                                // empty-serial check, the model duplicate check and the final
                                // SerialNumber assignment all use the DevEUI.
                                textEquipId.Text = groupConnectionControl.Props.Adapter;
                            }
                            else
                            {
                                // В группе еще нет ни одного оборудования с подключением Grsm
                                if (!groupConnectionControl.ValidateData(Session)) return;

                                // No group-level adapter check is made here, because the group
                                // connection has not been stored yet; only the per-equipment
                                // DevEUI conflict is checked.
                                var equipGsm = EquipTypeHelper.FindEquipsbySerialNumber(Session, groupConnectionControl.Props.Adapter);

                                if (equipGsm.Any(c => c != Equip))
                                {
                                    if (equipGsm.Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование Вега с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;
                                    }
                                }
                                textEquipId.Text = groupConnectionControl.Props.Adapter;
                            }
                        }
                    }

                    else if (serialNumberAvailability.Visible && serialNumberAvailability.Enabled && serialNumberAvailability.Type == EquipSerialNumberTypeEnum.Mandatory)
                    {
                        // A mandatory serial number is checked against Grsm adapter connections
                        // only for GPRS and Ethernet connections; other connection types go
                        // straight to the generic checks below.
                        if (groupConnectionControl.ConnectionType == ConnectionTypeEnum.GPRS || groupConnectionControl.ConnectionType == ConnectionTypeEnum.Ethernet)
                        {
                            if (Params.ReasonType == VspFormReasonTypeEnum.New)
                            {
                                // For new equipment, null is passed for the group id, so every
                                // existing Grsm adapter connection with this text counts as a
                                // match.
                                if (ConnectionTypeHelper.ExistsAdapterConnection(Session, ConnectionAdapterGroupEnum.Grsm, null, null, textEquipId.Text))
                                {
                                    XtraMessageBox.Show(this, "Оборудование с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    textEquipId.Focus();
                                    return;
                                }

                                var equipGsm = EquipTypeHelper.FindEquipsbySerialNumber(Session, textEquipId.Text);

                                if (equipGsm.Any(c => c != Equip))
                                {
                                    if (equipGsm.Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование Вега с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;
                                    }
                                }
                            }
                            else if (Params.ReasonType == VspFormReasonTypeEnum.Modify)
                            {
                                // When editing, the current group's Id is passed only if that
                                // group already has an AdapterId; otherwise null is passed, as for
                                // new equipment.
                                if (ConnectionTypeHelper.ExistsAdapterConnection(Session, ConnectionAdapterGroupEnum.Grsm, null, Equip?.GroupConnectionId?.AdapterId != null ? Equip?.GroupConnectionId?.Id : null, textEquipId.Text))
                                {
                                    XtraMessageBox.Show(this, "Оборудование с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    textEquipId.Focus();
                                    return;
                                }

                                var equipGsm = EquipTypeHelper.FindEquipsbySerialNumber(Session, textEquipId.Text);

                                if (equipGsm.Any(c => c != Equip))
                                {
                                    if (equipGsm.Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                                    {
                                        XtraMessageBox.Show(this, "Оборудование Вега с таким идентификатором DevEUI уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        textEquipId.Focus();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                

                // This runs after the DevEUI block, so a value copied from the adapter passes. The
                // message depends on whether the model uses a DevEUI in place of a factory number.
                if (textEquipId.Text.IsNullOrWhiteSpace())
                {
                    if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)equipType.Code))
                        XtraMessageBox.Show(this, "Требуется указать DevEUI(hex).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        XtraMessageBox.Show(this, "Требуется указать заводской номер.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    textEquipId.Focus();
                    return;
                }

                // Same serial number within the same model. Matching the record being edited is
                // allowed. The equips list is reused by the hidden-bus-address branch further
                // down.
                var equips = EquipTypeHelper.FindEquips(Session, textEquipId.Text, equipType.Id);
                if (equips.Any(c => c != Equip))
                {
                    XtraMessageBox.Show(this, "Оборудование выбранной модели с указанным заводским номером уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    textEquipId.Focus();
                    return;
                }

                // SelectedIndex -1 means nothing is selected. Stop bits, parity and retries are
                // all required before any value is stored.
                if (comboComPortStopBits.SelectedIndex == -1)
                {
                    comboComPortStopBits.Focus();
                    XtraMessageBox.Show(this, "Не заданы стоповые биты.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (comboComPortParity.SelectedIndex == -1)
                {
                    comboComPortParity.Focus();
                    XtraMessageBox.Show(this, "Не задана четность.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (comboRetry.SelectedIndex == -1)
                {
                    comboRetry.Focus();
                    XtraMessageBox.Show(this, "Не заданы попытки опроса.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (nodeMeasurement.Visible)
                {
                    // The dates are compared only when both are set; either one may be empty.
                    // Equal dates are rejected, because the next check must be strictly later.
                    if (dateTimeLastChecking.EditValue is DateTime timeLastChecking && dateTimeNextChecking.EditValue is DateTime timeNextChecking && timeNextChecking <= timeLastChecking)
                    {
                        XtraMessageBox.Show(this, "Дата следующей поверки должна быть больше даты предыдущей поверки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        dateTimeNextChecking.Focus();
                        return;
                    }
                }

                // Сетевой адрес
                int? equipBusAddress = null;
                // Everything in this block applies only to equipment attached to a group
                // connection. Equipment without one goes straight to custom properties.
                if (Equip.GroupConnectionId != null)
                {
                    // The password, bus address and protocol logic below all read equipInfo, so a
                    // model unknown to EquipTypeHelper cannot be saved into a group.
                    if (equipInfo == null)
                    {
                        XtraMessageBox.Show(this, "Выбранная модель не поддерживается.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        comboEquipTypes.Focus();
                        return;
                    }
                    // A password is required only for models that define a default password; the
                    // value is stored further down under the same condition.
                    if (textEquipPassword.Text.IsNullOrWhiteSpace() && !equipInfo.DefaultPassword.IsNullOrWhiteSpace())
                    {
                        XtraMessageBox.Show(this, "Для выбранной модели требуется указать пароль.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        textEquipPassword.Focus();
                        return;
                    }

                    // The connection takes the equipment name before it is validated, so that
                    // validation sees the current name.
                    if (visibleGroupConnection)
                    {
                        // Проверка подключения
                        groupConnectionControl.Props.Name = textEquipName.Text;
                        if (!groupConnectionControl.ValidateData(this.Session)) return;
                    }
                    // The third argument is the parent equipment's model code, or null when Equip
                    // has no parent, so address rules can differ for child devices.
                    BusAddressAvailability busAddressAvailability = EquipTypeHelper.GetBusAddressAvailability(groupConnectionControl.ConnectionType, equipInfo.Code, (EquipTypeCodeEnum?)Equip.EquipId?.EquipTypeId.Code);

                    // The address is read from the spin editor whenever the field is visible or
                    // enabled, and is null only when it is both hidden and disabled.
                    if (!busAddressAvailability.Visible && !busAddressAvailability.Enabled)
                    {
                        equipBusAddress = null;
                    }
                    else
                    {
                        equipBusAddress = (int)spinEquipBusAddress.Value;
                    }

                    if (busAddressAvailability.Type != BusAddressTypeEnum.None && busAddressAvailability.Visible)
                    {
                        List<DbEquip> neighbourEquips = null;

                        // Equipment with no parent checks against everything in its group, except
                        // children of Vzpq2 parents. That model filter runs in memory after
                        // ToArray.
                        if (Equip.EquipId == null)
                        {
                            neighbourEquips = Session.Query<DbEquip>().Where(c => c.GroupConnectionId == Equip.GroupConnectionId).ToArray().Where(c => c.EquipId == null || c.EquipId.EquipTypeId.Code != (int)EquipTypeCodeEnum.Vzpq2).ToList();
                        }
                        else if (Equip.EquipId.EquipTypeId.Code == (int)EquipTypeCodeEnum.Vzpq2)
                        {
                            // A child of a Vzpq2 device is checked only against its siblings under
                            // the same parent.
                            neighbourEquips = Session.Query<DbEquip>().Where(c => c.EquipId == Equip.EquipId).ToList();
                        }
                        else
                        {
                            // Any other child is checked against its siblings and against the
                            // parent itself.
                            neighbourEquips = Session.Query<DbEquip>().Where(c => c.EquipId == Equip.EquipId || c == Equip.EquipId).ToList();
                        }

                        // Bus addressing cannot be combined with DevEUI-type equipment in the same
                        // neighbourhood.
                        if (neighbourEquips.Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                        {
                            XtraMessageBox.Show(this, "В группе уже есть оборудование с идентификатором DevEUI вместо заводского номера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            spinEquipBusAddress.Focus();
                            return;
                        }

                        // An address clash with any neighbour other than this record blocks the
                        // save.
                        if (neighbourEquips.Any(c => c != Equip && c.BusAddress == equipBusAddress))
                        {
                            XtraMessageBox.Show(this, "В группе уже есть оборудование с таким сетевым адресом.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            spinEquipBusAddress.Focus();
                            return;
                        }

                        // NetworkId addressing needs a non-empty text that is unique across all
                        // equipment, not only within the group. equips is replaced by this lookup.
                        if (busAddressAvailability.Type == BusAddressTypeEnum.NetworkId)
                        {
                            if (textNetworkId.Text.IsNullOrWhiteSpace())
                            {
                                XtraMessageBox.Show(this, "Сетевой идентификатор не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                textNetworkId.Focus();
                                return;
                            }

                            equips = EquipTypeHelper.FindEquipsbyNetworkId(Session, textNetworkId.Text);
                            if (equips.Any(c => c != Equip))
                            {
                                XtraMessageBox.Show(this, "Оборудование с указанным сетевым идентификатором уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                textNetworkId.Focus();
                                return;
                            }
                        }
                        else if (busAddressAvailability.Type == BusAddressTypeEnum.Numeric)
                        {
                            // Value cannot be null here: Visible is true in this branch, so the
                            // address was read from the spin editor above.
                            if (!equipInfo.ValidateBusAddress(equipBusAddress.Value))
                            {
                                XtraMessageBox.Show(this, "Неверный сетевой адрес.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                spinEquipBusAddress.Focus();
                                return;
                            }
                        }
                    }
                    else if (!busAddressAvailability.Visible && !busAddressAvailability.Enabled && equips != null && (equips.Any(c => c != Equip) || equips.Count == 0))
                    {
                        // Because the model duplicate check above already returned on any other
                        // match, this branch runs when that lookup found nothing. Another member
                        // of the group with the Acccg2030_1_5 model blocks the save, and so does
                        // DevEUI-type equipment in the group.
                        if (Session.Query<DbEquip>().Where(c => c.GroupConnectionId == Equip.GroupConnectionId).ToArray().Any(c => c.Id != Equip.Id
                        && c.EquipTypeId != null && c.EquipTypeId.Code == (int)EquipTypeCodeEnum.Acccg2030_1_5))
                        {
                            XtraMessageBox.Show(this, "В группе уже есть адаптер АССВ-030 2.0", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            spinEquipBusAddress.Focus();
                            return;
                        }

                        // Если в группе адаптер и оборудование с адресами DevEUI, значит нельзя сохранить исправления оборудования
                        if (Session.Query<DbEquip>().Where(c => c.GroupConnectionId == Equip.GroupConnectionId).ToArray().Where(c => c.Id != Equip.Id && c.EquipTypeId != null).ToList().Any(c => EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)c.EquipTypeId.Code)))
                        {
                            XtraMessageBox.Show(this, "В группе уже есть оборудование с идентификатором DevEUI вместо заводского номера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            spinEquipBusAddress.Focus();
                            return;
                        }
                    }

                    // Unaccepted edits in the assignment and settings editors are accepted first.
                    // A false result from AcceptEquipEditor stops the save.
                    if (equipAssignControl.EquipAssign != null && equipAssignControl.IsChanged)
                    {
                        if (!AcceptEquipEditor(equipAssignControl)) return;
                    }

                    if (equipSettingControl.EquipSetting != null && equipSettingControl.IsChanged)
                    {
                        if (!AcceptEquipEditor(equipSettingControl)) return;
                    }

                    // Each page check switches navTree to the failing page before showing its
                    // messages, so the user lands where the error is.
                    if (nodePollData.Visible)
                    {
                        result = pollDataPropertiesControl.ValidateData();
                        if (!result.IsValid)
                        {
                            navTree.FocusedNode = nodePollData;
                            ShowMessages(result);
                            return;
                        }
                    }

                    if (nodeReports.Visible)
                    {
                        result = reportPeriodControl.ValidateData();
                        if (!result.IsValid)
                        {
                            navTree.FocusedNode = nodeReports;
                            ShowMessages(result);
                            return;
                        }
                    }

                    // The analysis and cold-water pages are checked and saved only if their data
                    // was loaded, so pages never opened are left as they are in the database.
                    if (nodeAnalysis.Visible && equipAnalysisCustomizingControl.IsDataLoaded)
                    {
                        result = equipAnalysisCustomizingControl.ValidateData();
                        if (!result.IsValid)
                        {
                            navTree.FocusedNode = nodeAnalysis;
                            ShowMessages(result);
                            return;
                        }
                    }

                    if (nodeSetDataColdWater.Visible && equipSetDataColdWaterControl.IsDataLoaded)
                    {
                        result = equipSetDataColdWaterControl.ValidateData();
                        if (!result.IsValid)
                        {
                            navTree.FocusedNode = nodeSetDataColdWater;
                            ShowMessages(result);
                            return;
                        }
                    }
                }

                // Custom properties are checked for every piece of equipment, with or without a
                // group connection.
                result = equipCustomPropertiesControl.ValidateData();
                if (!result.IsValid)
                {
                    navTree.FocusedNode = nodeCustomProperties;
                    ShowMessages(result);
                    return;
                }

                // The group connection is saved before the equipment fields. A failure throws
                // UserException, which reaches the catch block and disables OK for the rest of the
                // session.
                if (visibleGroupConnection && !groupConnectionControl.SaveData(Equip.GroupConnectionId))
                {
                    throw new UserException("Не удалось сохранить настройки подключения.");
                }

                // From here on the form writes into Session; nothing reaches the database until
                // CommitChanges at the end.
                Equip.Name = textEquipName.Text;
                // A blank note is stored as null rather than as whitespace.
                Equip.Note = !textEquipNote.Text.IsNullOrWhiteSpace() ? textEquipNote.Text : null;
                Equip.EquipTypeId = equipType;
                Equip.SerialNumber = textEquipId.Text;
                // Enum values are stored as int. StopBits.None, or a selection that is not a
                // StopBits value, is stored as null.
                Equip.StopBits = comboComPortStopBits.SelectedItem is ImageComboBoxItem itemStopBits && itemStopBits.Value is StopBits stopBits && stopBits != StopBits.None ? (int?)stopBits : null;
                Equip.Parity = comboComPortParity.SelectedItem is ImageComboBoxItem itemParity && itemParity.Value is Parity parity ? (int?)parity : null;
                // A selected item whose Value is not an int stores null retries.
                Equip.Retry = comboRetry.SelectedItem is ImageComboBoxItem item && item.Value is int retryValue ? (int?)retryValue : null;

                if (nodeMeasurement.Visible)
                {
                    // The modification and the verification dates are stored only when the
                    // measurement page is shown; otherwise the stored values stay unchanged.
                    Equip.EquipTypeModificationId = editEquipTypeModification.Properties.FromEditValue<DbEquipTypeModification>(Session, editEquipTypeModification.EditValue);
                    Equip.TimeLastChecking = (DateTime?)dateTimeLastChecking.EditValue;
                    Equip.TimeNextChecking = (DateTime?)dateTimeNextChecking.EditValue;

                    // The impulse weight is kept only for models flagged IsExpenseVolumeSensor;
                    // the scope writes itself into Session.
                    if (sensorPropertiesScope != null && Equip != null && Equip.EquipTypeId.IsExpenseVolumeSensor)
                    {
                        sensorPropertiesScope.ImpulseWeight = ExpSensorImpulseWeightValue.Text;
                        sensorPropertiesScope.Save(Session);
                    }
                }

                if (Equip.GroupConnectionId != null)
                {
                    // equipInfo is not null here: the check near the top of the first
                    // group-connection block returned for a null model under this same condition.
                    // A model with no default password gets its stored password cleared.
                    Equip.Password = !equipInfo.DefaultPassword.IsNullOrWhiteSpace() ? textEquipPassword.Text : null;
                    Equip.BusAddress = equipBusAddress;
                    // The network id is kept only for MDM connections and cleared for every other
                    // type.
                    Equip.NetworkId = Equip.GroupConnectionId.Type == (int)ConnectionTypeEnum.MDM ? textNetworkId.Text : null;


                    // For DevEUI-type models, the DevEUI in textEquipId becomes the group
                    // connection's AdapterId on Grsm connections, and is cleared on any other
                    // connection type.
                    if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)Equip.EquipTypeId.Code))
                    {
                        Equip.GroupConnectionId.AdapterId = Equip.GroupConnectionId.Type == (int)ConnectionTypeEnum.Grsm ? textEquipId.Text : null;
                    }



                    // The protocol changes only when the model defines protocols and one is
                    // selected; otherwise the previous value stays.
                    if (equipInfo.Protocols.Count > 0 && comboEquipProtocol.SelectedItem != null)
                    {
                        Equip.Protocol = (int)((ImageComboBoxItem)comboEquipProtocol.SelectedItem).Value;
                    }

                    if (nodePollData.Visible)
                    {
                        // The control pushes its edits into pollDataProperties first, and ToDb
                        // then writes them onto Equip in Session. Reversing the order would store
                        // stale values.
                        pollDataPropertiesControl.SaveData();
                        pollDataProperties.ToDb(Session, Equip);
                    }

                    if (nodeSeasons.Visible)
                    {
                        // Each season entry writes itself into Session against Equip.
                        foreach (var equipSeason in this.equipSeasons)
                        {

                            equipSeason.SaveData(Session, false, Equip);
                        }
                    }

                    if (nodeReports.Visible)
                    {
                        // The header is read from the report scope, updated from the text boxes
                        // and written back. The period is written in the same way, and only then
                        // is the scope itself saved.
                        var reportHeader = EquipPropertiesReportHeader.FromScope(equipPropertiesReport);

                        reportHeader.Consumer = textConsumer.Text;
                        reportHeader.Address = textAddress.Text;
                        reportHeader.Contract = textContract.Text;

                        reportHeader.Add1 = textAdd1.Text;
                        reportHeader.Add2 = textAdd2.Text;
                        reportHeader.Temperature = textTemperature.Text;
                        reportHeader.Pressure = textPressure.Text;

                        reportHeader.Save(equipPropertiesReport);

                        reportPeriodControl.SaveData();
                        equipPropertiesReportPeriod.Save(equipPropertiesReport);
                        equipPropertiesReport.Save(Session);

                        // The report entries are saved after the report scope, each against Equip.
                        foreach (var equipReport in this.equipReports)
                        {
                            equipReport.SaveData(Session, false, Equip);
                        }
                    }

                    if (nodeAnalysis.Visible && equipAnalysisCustomizingControl.IsDataLoaded)
                    {
                        equipAnalysisCustomizingControl.SaveData();
                        equipPropertiesAnalysisCustomizing.Save(Session);
                    }

                    if (nodeSetDataColdWater.Visible && equipSetDataColdWaterControl.IsDataLoaded)
                    {
                        equipSetDataColdWaterControl.SaveData();
                        equipPropertiesSetDataColdWater.Save(Session);
                    }

                    // The specified properties are cleared and then rebuilt by every dynamic page
                    // editor. A property whose page no longer supplies it is dropped.
                    equipPropertiesSpecified.Properties.Clear();
                    foreach (var pair in navTreeLinks)
                    {
                        if (pair.Value.Editor is IFormEquipDynamicPageEditor editor)
                        {
                            editor.SaveData(this);
                        }
                    }

                    equipPropertiesSpecified.Save(Session);

                    // A row without a database object gets a new DbEquipAssign. Save is called
                    // only on changed rows, and the flag is then reset. The owner, start time and
                    // field values are assigned on every row either way.
                    foreach (var assignItem in equipAssigns)
                    {
                        var obj = assignItem.Object ?? new DbEquipAssign(Session);

                        obj.EquipId = Equip;
                        obj.TimeStart = assignItem.TimeStart;

                        if (assignItem.IsChanged)
                        {
                            obj.Save();
                            assignItem.IsChanged = false;
                        }

                        foreach (var field in assignItem.EquipAssignFields)
                        {
                            // Field rows follow the same pattern: an existing object is reused,
                            // otherwise one is created in Session, and its parent is set to the
                            // assignment object above.
                            var fieldObj = field.Object ?? new DbEquipAssignField(Session);

                            fieldObj.EquipAssignId = obj;
                            fieldObj.Name = field.Name;
                            fieldObj.TotalCounter = field.TotalCounter;
                        }
                    }

                    foreach (var settingItem in equipSettings)
                    {
                        // Settings rows mirror the assignment rows. Properies is stored as its int
                        // value, and Save runs only on rows flagged as changed.
                        var obj = settingItem.Object ?? new DbEquipSetting(Session);

                        obj.EquipId = Equip;
                        obj.TimeStart = settingItem.TimeStart;
                        obj.Properties = (int)settingItem.Properies;

                        if (settingItem.IsChanged)
                        {
                            obj.Save();
                            settingItem.IsChanged = false;
                        }

                        foreach (var parameter in settingItem.EquipSettingValues)
                        {
                            // Each setting value is linked to its setting object and takes the
                            // name and value from the form.
                            var parameterObj = parameter.Object ?? new DbEquipSettingValue(Session);

                            parameterObj.EquipSettingId = obj;
                            parameterObj.Name = parameter.Name;
                            parameterObj.Value = parameter.Value;
                        }
                    }
                }

                // Files missing from disk (new ones) or from the database (stored ones) are
                // skipped and listed. The rest are still saved, and one warning then names
                // everything skipped.
                if (nodeFiles.Visible)
                {
                    var notFoundFilesFromDb = new List<string>();
                    var notFoundFiles = new List<string>();

                    foreach (var file in equipFilesControl.ObjectFiles.Select(wof => (WrapEquipFile)wof))
                    {
                        if (file.Object == null)
                        {
                            if (!File.Exists(file.FileName))
                            {
                                notFoundFiles.Add(file.FileName);
                                continue;
                            }
                        }
                        else
                        {
                            // A separate unit of work checks the database directly instead of
                            // Session's cache, and is disposed right after the lookup.
                            using (UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                            {
                                if (unitOfWork.GetObjectByKey(file.GetTypeOfDbObjectFile(), file.Object.Id) == null)
                                {
                                    notFoundFilesFromDb.Add(file.Name);
                                    continue;
                                }
                            }
                        }

                        file.SaveData(Session, false, Equip);
                    }

                    var message = VspObjectFilesControl.ConstructMessageByDeletedNames(notFoundFiles, notFoundFilesFromDb);

                    // The warning only informs; saving continues whatever is skipped.
                    if (message != string.Empty)
                    {
                        XtraMessageBox.Show(ParentForm, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // The control writes its edits into the equipCustomProperties scopes. The second
                // argument of GetObjectByKey reloads each property from the store, so properties
                // deleted in the meantime are skipped instead of linked.
                equipCustomPropertiesControl.Save();
                foreach (var oldCustomPropertyScope in equipCustomProperties)
                {
                    var cusProperty = Session.GetObjectByKey<DbCustomProperty>(oldCustomPropertyScope.CustomPropertyId, true);

                    if (cusProperty != null)
                    {
                        var equipCustomProperty = (DbEquipCustomProperty)oldCustomPropertyScope.Object ?? new DbEquipCustomProperty(Session);

                        equipCustomProperty.EquipId = Equip;
                        equipCustomProperty.CustomPropertyId = cusProperty;
                        // A scope without a value id clears the reference instead of looking up a
                        // value.
                        equipCustomProperty.CustomPropertyValueId = oldCustomPropertyScope.CustomPropertyValueId == null ? null : Session.GetObjectByKey<DbCustomPropertyValue>(oldCustomPropertyScope.CustomPropertyValueId);
                        equipCustomProperty.Value = oldCustomPropertyScope.Value;
                    }
                }

                // The time zone is stored through its own scope only when that scope was loaded.
                if (timeZonePropertieScope != null && Equip != null)
                {
                    timeZonePropertieScope.TimeZoneIndex = timeZoneSelect.TimeZoneIndex;
                    timeZonePropertieScope.Save(Session);
                }

                // The audit fields change only when Session actually has pending saves or
                // deletions, so pressing OK with no changes leaves them as they were.
                if (Session.GetObjectsToSave().Count > 0 || Session.GetObjectsToDelete().Count > 0)
                {
                    // The time comes from the database server, not from the local clock.
                    DateTime now = Session.GetSystemTimeUtc();

                    if (Session.IsNewObject(Equip))
                    {
                        // The creation time is set once, only for a new object that has none yet.
                        if (!Equip.TimeCreateUtc.HasValue)
                            Equip.TimeCreateUtc = now;
                    }
                    Equip.TimeLastEditUtc = now;
                    Equip.UserIdLastEdit = Session.GetObjectByKey<DbUser>(VspClient.Default.UserId);
                }

                // One commit writes every change made above. Params.Result is read after the
                // commit so that it holds the stored key, and the caller reads it once the form
                // closes.
                Session.CommitChanges();
                Params.Result = Equip.Id;
                Close();
            }
            catch
            {
                // Any exception from the save, including the rights checks' callers' errors inside
                // the try, locks the form against a second attempt with the same Session, and is
                // then rethrown to the caller.
                butOk.Enabled = false;
                IsSaveFailed = true;
                throw;
            }
        }

   }
}
