/*
 * Drives the equipment-type part of the equipment editor, keeping its fields, navigation tree
 * nodes and tab pages in line with the selected equipment type and connection type. A change in
 * the type combo goes to comboEquipTypes_EditValueChanged, which passes the resolved type info to
 * the child controls and rebuilds the dynamic tab pages. It then shows or hides fields and tree
 * nodes and, once data is loaded, resets type-dependent data before calling UpdateFormText and
 * UpdateSpecialVisibles. A change of connection type also ends in UpdateSpecialVisibles. The
 * shared state is Equip, the navTreeLinks map from tree nodes to tab pages, and the equipReports,
 * equipAssigns and equipSettings lists, which these handlers prune or clear.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Api;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Drivers;
using DevExpress.XtraCharts;
using ObvaTo.Forms.EquipReport;
using ObvaTo.External;

namespace ObvaTo.Forms
{
    public partial class VspFormEquip : VspDataForm
    {
        #region Handlers
        /// <summary>
        /// A headend group type sets the group connection Type to 20. Leaving headend resets Type
        /// to 1 only when it was 20, so other Type values survive. The bus address and serial
        /// number fields are then recomputed for the new connection type, with the parent
        /// equipment's type code passed when there is a parent.
        /// </summary>
        private void GroupConnectionControl_ConnectionTypeChanged(object sender, VspDataTypeConnectionChangedEventArgs e)
        {
            if (e.ConnectionGroupType == ConnectionGroupTypeEnum.Headend)
            {
                Equip.GroupConnectionId.Type = 20;
            }
            else if (Equip.GroupConnectionId.Type == 20)
            {
                Equip.GroupConnectionId.Type = 1;
            }
            UpdateSpecialVisibles(GetSelectedEquipType(), e.ConnectionType, (EquipTypeCodeEnum?)Equip.EquipId?.EquipTypeId.Code);
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Update notifications are deliberately ignored here; only removals affect this form.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
        }

        /// <summary>
        /// Objects are matched by reference. Removing the edited equipment or its group connection
        /// closes the form, while removed seasons, files or reports are dropped from the local
        /// lists. When the removed object has no matching case, a DbReport class is matched by
        /// xpClassInfo and its reports are removed by id.
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            switch (objectInfo.Object)
            {
                case DbEquip equip: if (equip == Equip) { Close(); } break;
                case DbGroupConnection groupConnection: if (groupConnection == Equip.GroupConnectionId) { Close(); } break;
                case DbEquipSeason equipSeason: equipSeasons.RemoveAll(c => c.Object == equipSeason); break;
                case DbEquipFile equipFile: equipFilesControl.ObjectFiles.RemoveAll(c => c.Object == equipFile); break;
                case DbEquipReport equipReport: equipReports.RemoveAll(c => c.Object == equipReport); break;
                default: if (xpClassInfo == VspDataHelper.XpoClasses.DbReport) { equipReports.RemoveAll(c => c.ReportId == id); } break;
            }
        }

        /// <summary>
        /// Puts the caret at the end of the name so typing appends to it.
        /// </summary>
        private void VspFormEquip_Shown(object sender, EventArgs e)
        {
            textEquipName.Focus();
            textEquipName.Select(textEquipName.Text.Length, 0);
        }

        /// <summary>
        /// The form closes with no result if read rights are denied, or if it was opened to create
        /// an object while create rights are denied. After loading, "set next checking" is enabled
        /// only with edit rights, a DateTime last-check value and a selected type whose
        /// CheckingInterval is above zero. A null type yields a null comparison, which is false.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipRead))
            {
                Params.Result = DialogResult.None;
                Close();
            }
            if (VspClient.Default.UserRights.Deny(UserRightEnum.Create) && Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                Params.Result = DialogResult.None;
                Close();
            }

            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.EquipEditInfo, this);
            if (this.IsDataLoaded)
            {
                butCancel.Enabled = true;
                butSetNextChecking.Enabled = VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditInfo) && dateTimeLastChecking.EditValue is DateTime && GetSelectedEquipType()?.CheckingInterval > 0;
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Params.Result = DialogResult.None;
            Close();
        }
        #endregion

        #region Functions
        /// <summary>
        /// The caption is the name, then ", serial" when the serial is not blank, then ", type
        /// name" when it differs from the name. For example, name "Meter A", serial "123" and type
        /// "X" give "Оборудование - Meter A, 123, X". The Id suffix is added only for saved objects
        /// and only when AllowShowIds is set.
        /// </summary>
        private void UpdateFormText()
        {
            var equipType = (DbEquipType)comboEquipTypes.Properties.FromEditValue(Session, comboEquipTypes.EditValue);

            string text = textEquipName.Text;
            if (StringHelper.IsNullOrWhiteSpace(textEquipId.Text) == false)
            {
                text += $", {textEquipId.Text}";
            }
            if (equipType != null && textEquipName.Text != equipType.Name)
            {
                text += $", {equipType.Name}";
            }
            string equipNumber = $"Оборудование - {text}";
            if (VspGlobal.AllowShowIds && Session.IsNewObject(Equip) == false)
            {
                equipNumber += $" {{Id:{Equip.Id}}}";
            }
            this.Text = equipNumber;

            if (equipType != null)
            {
                // Types in the unavailable-serial set get their serial field rules from the helper
                // for non-serial connections. With a Serial connection, the label and text box
                // keep whatever state they had before.
                if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)equipType.Code) && groupConnectionControl.ConnectionType != ConnectionTypeEnum.Serial)
                {
                    var serialNumberAvailability = equipType != null ? EquipTypeHelper.GetSerialNumberAvailability(groupConnectionControl.ConnectionType, (EquipTypeCodeEnum)equipType.Code) : new SerialNumberAvailability(EquipSerialNumberTypeEnum.NotAvailable);


                    // The field is shown only for the Text or DevEUI kinds with Visible set, and
                    // the label switches to the DevEUI caption only for a visible DevEUI.
                    labelEquipId.Visible =
                        textEquipId.Visible = (serialNumberAvailability.Type == EquipSerialNumberTypeEnum.Text || serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI) && serialNumberAvailability.Visible;
                    labelEquipId.Text = serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI && serialNumberAvailability.Visible ? "DevEUI (hex):" : "Заводской номер:";
                    textEquipId.Enabled = (serialNumberAvailability.Type == EquipSerialNumberTypeEnum.Text || serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI) && serialNumberAvailability.Enabled;
                }
                else if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)equipType.Code) == false)
                {
                    labelEquipId.Visible =
                        textEquipId.Visible = true;
                    textEquipId.Enabled = true;
                    labelEquipId.Text = "Заводской номер:";
                }
            }
        }

        /// <summary>
        /// Получить типы оборудования, которые можно выбирать.
        /// </summary>
        private HashSet<EquipTypeCodeEnum> GetEquipTypeCodes()
        {
            // The host used for filtering is the parent equipment if present. Otherwise it is the
            // group connection's system node when visibleGroupConnection is set, else the group
            // connection itself.
            HashSet<EquipTypeCodeEnum> equipTypeCodes = new HashSet<EquipTypeCodeEnum>();
            object typeHostObject = null; //узел выбора типа оборудования.
            if (Equip.EquipId != null)
            {
                typeHostObject = Equip.EquipId;
            }
            else if (Equip.GroupConnectionId != null)
            {
                typeHostObject = visibleGroupConnection ? (object)Equip.GroupConnectionId.SystemNodeId : (object)Equip.GroupConnectionId;
            }
            else
            {
                // With neither a parent nor a group connection, the method returns null, not an
                // empty set.
                return null;
            }
            // Each registered maker whose type AllowEquipType accepts for the host adds its code;
            // the set removes duplicate codes.
            foreach (var equipTypeMaker in EquipTypeHelper.EquipTypeMakers.Values)
            {
                if (EquipTypeHelper.AllowEquipType(equipTypeMaker, typeHostObject))
                {
                    equipTypeCodes.Add(equipTypeMaker.Code);
                }
            }
            return equipTypeCodes;
        }

        /// <summary>
        /// Sorts tree siblings. Two setting wrappers or two assign wrappers are ordered by
        /// TimeStart. Any other pair, including nodes whose tags differ in type, is ordered by node
        /// Id.
        /// </summary>
        private void navTree_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
            {
                switch (e.Node1.Tag)
                {
                    case WrapEquipSetting _: e.Result = ((WrapEquipSetting)e.Node1.Tag).TimeStart.CompareTo(((WrapEquipSetting)e.Node2.Tag).TimeStart); break;
                    case WrapEquipAssign _: e.Result = ((WrapEquipAssign)e.Node1.Tag).TimeStart.CompareTo(((WrapEquipAssign)e.Node2.Tag).TimeStart); break;
                    default: e.Result = e.Node1.Id.CompareTo(e.Node2.Id); break;
                }
            }
            else
            {
                e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
            }
        }

        /// <summary>
        /// Setting and assign nodes are captioned with their start time at minute accuracy;
        /// anything else uses its ToString.
        /// </summary>
        private string GetWrapNodeName(object wrapObject)
        {
            switch (wrapObject)
            {
                case WrapEquipSetting ws: return ws.TimeStart.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat);
                case WrapEquipAssign wa: return wa.TimeStart.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat);
                default: return wrapObject.ToString();
            }
        }

        /// <summary>
        /// Only Galleza21 gets a dynamic page. Its name is DynamicTabPrefix plus ".Specified." plus
        /// the code, and the type-change handler uses this name to find existing nodes and the
        /// prefix to find stale ones. Every other type gets an empty list.
        /// </summary>
        private List<VspFormEquipDynamicPage> GetDynamicPages(EquipTypeInfo equipTypeInfo)
        {
            var pages = new List<VspFormEquipDynamicPage>();
            if (equipTypeInfo.Code == EquipTypeCodeEnum.Galleza21)
            {
                pages.Add(new VspFormEquipDynamicPage($"{DynamicTabPrefix}.Specified.{equipTypeInfo.Code.ToString()}", "Управление задвижкой", typeof(VspEquipSpecGallezaControl)));
            }
            return pages;
        }

        /// <summary>
        /// Resolves the combo's edit value to a DbEquipType in the form's Session; the result can
        /// be null and callers check for that.
        /// </summary>
        private DbEquipType GetSelectedEquipType()
        {
            return (DbEquipType)comboEquipTypes.Properties.FromEditValue(Session, comboEquipTypes.EditValue);
        }
        #endregion

        #region Handlers controls

        private void comboEquipTypes_EditValueChanged(object sender, EventArgs e)
        {
            var equipType = GetSelectedEquipType();
            var equipTypeInfo = equipType != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code) : null;
            bool visibleP = false, visibleC = false, visibleRT = false, visibleProtocol = false;
            bool visibleEquipType = false;
            bool visibleSeasons = false;
            bool visiblePollData = false;
            bool visibleArchive = false, visibleReport = false, visibleSettings = false;
            bool visibleAnalysis = false, visibleSetDataColdWater = false;

            // Child controls receive the type Id, with 0 standing for no selected type.
            equipTypeModificationsControl.EquipTypeId = equipType?.Id ?? 0;
            equipAnalysisCustomizingControl.EquipTypeId = equipType?.Id ?? 0;
            equipAnalysisCustomizingControl.EquipId = Equip.Id;

            // Type-dependent setup runs only when the equipment has a group connection. Without
            // one, every visibility flag stays false, which hides the related fields and tree
            // nodes.
            if (Equip.GroupConnectionId != null)
            {
                // The group connection control is given the type only when the group is alone.
                if (Equip.GroupConnectionId.IsAlone)
                {
                    groupConnectionControl.EquipType = equipTypeInfo;
                }
                pollDataPropertiesControl.EquipType = equipTypeInfo;
                equipSeasonsControl.EquipTypeInfo = equipTypeInfo;
                equipReportsControl.EquipTypeInfo = equipTypeInfo;
                equipAssignControl.EquipType = equipTypeInfo;
                equipSettingControl.EquipType = equipTypeInfo;
                List<VspFormEquipDynamicPage> dynamicPages = null;
                //Добавляем доля приборов, у которых специфичные параметры отображаются на форме.
                if (equipTypeInfo != null)
                {
                    visibleP = true;
                    visibleRT = true;
                    visibleC = visibleGroupConnection;
                    // A default password both shows the password field and overwrites its text.
                    if (StringHelper.IsNullOrWhiteSpace(equipTypeInfo.DefaultPassword) == false)
                    {
                        visibleEquipType = true;
                        textEquipPassword.Text = equipTypeInfo.DefaultPassword;
                    }
                    if (equipTypeInfo.Protocols.Count > 0)
                    {
                        visibleProtocol = true;
                        // The selected description is captured before the item list is rebuilt.
                        // The new selection is the item with the same description, else
                        // Equip.Protocol, else the smallest protocol key. For example, with
                        // protocols {2:"A", 5:"B"}, a selection of "B" keeps B, while no selection
                        // and an Equip.Protocol of 7 picks key 2.
                        string selectedName = comboEquipProtocol.SelectedItem != null ? ((DevExpress.XtraEditors.Controls.ImageComboBoxItem)comboEquipProtocol.SelectedItem).Description : null;

                        // BeginUpdate and EndUpdate batch the clear and the adds into one list
                        // refresh.
                        comboEquipProtocol.Properties.Items.BeginUpdate();
                        comboEquipProtocol.Properties.Items.Clear();
                        foreach (KeyValuePair<int, String> keyValue in equipTypeInfo.Protocols)
                        {
                            comboEquipProtocol.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(keyValue.Value, keyValue.Key, -1));
                        }
                        comboEquipProtocol.Properties.Items.EndUpdate();

                        DevExpress.XtraEditors.Controls.ImageComboBoxItem item = null;
                        if (!string.IsNullOrWhiteSpace(selectedName))
                        {
                            item = comboEquipProtocol.Properties.Items.FirstOrDefault(c => c.Description == selectedName);
                        }
                        if (item == null)
                        {
                            item = comboEquipProtocol.Properties.Items.FirstOrDefault(c => (int)c.Value == Equip.Protocol);
                        }
                        if (item == null)
                        {
                            item = comboEquipProtocol.Properties.Items.FirstOrDefault(c => (int)c.Value == equipTypeInfo.Protocols.Keys.Min());
                        }
                        comboEquipProtocol.SelectedItem = item;
                    }

                    dynamicPages = GetDynamicPages(equipTypeInfo);
                    // Seasons are shown only when the type has seasons and VspGlobal.IsDebug is
                    // set.
                    visibleSeasons = equipTypeInfo.IsHaveSeasons && VspGlobal.IsDebug;
                    // The allowed poll data is a bit mask. Any nonzero value shows the poll data
                    // node, the OldArchive bit shows analysis, and the SetDataColdWater bit shows
                    // that node.
                    var equipPollDataType = equipTypeInfo.GetAllowPollData();
                    visiblePollData = equipPollDataType != 0;
                    visibleAnalysis = (equipPollDataType & PollDataTypeEnum.OldArchive) != 0;
                    visibleSetDataColdWater = (equipPollDataType & PollDataTypeEnum.SetDataColdWater) != 0;
                    // The archives flag controls both the assigns node and the reports node.
                    visibleArchive = equipTypeInfo.IsHaveArchives;
                    visibleReport = equipTypeInfo.IsHaveArchives;
                    visibleSettings = true;
                }
                // The removal candidates are copied with ToList because nodes are removed from the
                // same collection inside the loop.
                var removeNodes = nodeDynamics.Nodes.Cast<TreeListNode>().Where(c => c.Tag is string &&
                                                                    ((string)c.Tag).StartsWith(DynamicTabPrefix)).ToList();
                foreach (var node in removeNodes)
                {
                    // A dynamic node that is not in the new page list is removed, and so is every
                    // one when there is no list. Its linked tab page is taken out of the tab
                    // control, disposed and unlinked.
                    if (dynamicPages == null || dynamicPages.Any(c => c.Name == (string)node.Tag) == false)
                    {
                        if (navTreeLinks.TryGetValue(node, out var info))
                        {
                            pages.TabPages.Remove(info.Page);
                            info.Page.Dispose();
                            navTreeLinks.Remove(node);
                        }
                        nodeDynamics.Nodes.Remove(node);
                    }
                }
                bool needExpand = false;
                if (dynamicPages != null)
                {
                    foreach (var entry in dynamicPages)
                    {
                        // A page whose node already exists is kept, so its control and data
                        // survive a switch between types that share it.
                        var node = nodeDynamics.Nodes.FirstOrDefault(c => c.Tag is string && (string)c.Tag == entry.Name);
                        if (node == null)
                        {
                            // CreateInstance with nonPublic set to true also accepts a non-public
                            // parameterless constructor. Editors get LoadData(this) before they
                            // are placed on a new tab page.
                            var control = (Control)Activator.CreateInstance(entry.ControlType, true);
                            if (control is IFormEquipDynamicPageEditor editor)
                            {
                                editor.LoadData(this);
                            }
                            XtraTabPage page = new XtraTabPage();
                            page.Controls.Add(control);
                            pages.TabPages.Add(page);
                            node = navTree.ObjectNodes.Add(entry.Name, nodeDynamics, imDynamic, entry.Caption);
                            navTreeLinks.Add(node, new VspFormEquipPage(page, control));
                            needExpand = true;
                        }
                    }
                }
                // The dynamic branch is expanded only when a page was added.
                if (needExpand)
                {
                    nodeDynamics.ExpandAll();
                }
            }
            // These visibilities can be overridden later by UpdateSpecialVisibles, which runs
            // after data is loaded.
            labelEquipBusAddress.Visible = spinEquipBusAddress.Visible = visibleP;
            VspControlExtension.SetVisibility(visibleRT, comboComPortStopBits, comboComPortParity, comboRetry, labelControl8, labelControl9, labelRetry);
            groupConnectionControl.Visible = visibleC;
            labelEquipPassword.Visible = textEquipPassword.Visible = visibleEquipType;
            labelEquipProtocol.Visible = comboEquipProtocol.Visible = visibleProtocol;

            //Скрытие недоступных узлов. 
            nodeDynamics.Visible = nodeDynamics.Nodes.Count > 0;
            // nodeDynamics is shown only when it has child nodes.
            nodeSeasons.Visible = visibleSeasons;
            nodePollData.Visible = visiblePollData;
            nodeAnalysis.Visible = visibleAnalysis;
            nodeSetDataColdWater.Visible = visibleSetDataColdWater;
            nodeEquipAssigns.Visible = visibleArchive;
            nodeReports.Visible = visibleReport;
            nodeEquipSettings.Visible = visibleSettings;

            // The expense sensor group is shown, with the impulse weight text cleared, only for a
            // volume sensor type while the measurement node is visible; otherwise it is hidden.
            if(nodeMeasurement.Visible && Equip != null && equipType != null)
            {
                if(equipType.IsExpenseVolumeSensor)
                {
                    ExpSensorGroupControl.Visible = true;
                    ExpSensorImpulseWeightValue.Text = String.Empty;
                }
                else
                {
                    ExpSensorGroupControl.Visible = false;
                }
            }
            else
            {
                ExpSensorGroupControl.Visible = false;
            }

            // Resets that change data run only after the data is loaded, so the initial load does
            // not overwrite stored values.
            if (IsDataLoaded)
            {
                if (equipType != null)
                {
                    // The name is replaced with the type name when it is blank or equals the name
                    // of any type. A name that follows a type is updated, while a custom name is
                    // kept. All types are loaded with ToArray and compared in memory.
                    if (StringHelper.IsNullOrWhiteSpace(textEquipName.Text) || Session.Query<DbEquipType>().ToArray().Any(c => c.Name == textEquipName.Text))
                    {
                        textEquipName.Text = equipType.Name;
                    }
                }
                if (Equip.GroupConnectionId != null)
                {
                    if (equipTypeInfo != null)
                    {
                        // The bus address is reset to the new type's default in both the object
                        // and the spin editor.
                        Equip.BusAddress = equipTypeInfo.DefaultBusAddress;
                        spinEquipBusAddress.Value = equipTypeInfo.DefaultBusAddress;
                    }
                    // Reports for another type are flagged IsRemoved rather than taken out of the
                    // list.
                    foreach (var report in equipReports)
                    {
                        if (report.EquipTypeInfo != equipTypeInfo)
                        {
                            report.IsRemoved = true;
                        }
                    }
                    // Changing the type deletes every assignment and setting, removes them from
                    // the tree and clears both lists.
                    foreach (var equipAssign in equipAssigns)
                    {
                        equipAssign.Delete();
                        navTree.ObjectNodes.Remove(equipAssign);
                    }
                    equipAssigns.Clear();
                    foreach (var equipSetting in equipSettings)
                    {
                        equipSetting.Delete();
                        navTree.ObjectNodes.Remove(equipSetting);
                    }
                    equipSettings.Clear();
                }
                // The caption is refreshed after the possible name change so that it shows the new
                // name.
                UpdateFormText();
                if (Equip.GroupConnectionId != null)
                {
                    UpdateSpecialVisibles(equipType, groupConnectionControl.ConnectionType, (EquipTypeCodeEnum?)Equip.EquipId?.EquipTypeId.Code);
                }
            }
        }

        private void UpdateSpecialVisibles(DbEquipType type, ConnectionTypeEnum connectionType, EquipTypeCodeEnum? parentEquipTypeCode)
        {
            // A null type is treated as NotAvailable, which hides both address editors. A Text
            // kind uses the network id text box and an Int kind uses the spin editor, so at most
            // one of them is shown.
            BusAddressAvailability busAddressAvailability = type != null ? EquipTypeHelper.GetBusAddressAvailability(connectionType, (EquipTypeCodeEnum)type.Code, parentEquipTypeCode) : new BusAddressAvailability(BusAddressTypeEnum.NotAvailable);
            labelNetworkAdress.Visible = textNetworkId.Visible = busAddressAvailability.Type == BusAddressTypeEnum.Text && busAddressAvailability.Visible;
            textNetworkId.Enabled = busAddressAvailability.Type == BusAddressTypeEnum.Text && busAddressAvailability.Enabled;
            labelEquipBusAddress.Visible = spinEquipBusAddress.Visible = busAddressAvailability.Type == BusAddressTypeEnum.Int && busAddressAvailability.Visible;
            spinEquipBusAddress.Enabled = busAddressAvailability.Type == BusAddressTypeEnum.Int && busAddressAvailability.Enabled;
            // The selected type is read again from the combo, independently of the type parameter.
            var selectedEquipType = (DbEquipType)comboEquipTypes.Properties.FromEditValue(Session, comboEquipTypes.EditValue);
            EquipTypeCodeEnum? equipTypeCode = selectedEquipType != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)selectedEquipType.Code)?.Code : null;

            // For the three AlphaGalleza variants, the bus address spin stays enabled only while
            // the second protocol item, index 1, is selected. This overrides the Enabled value set
            // above.
            if (equipTypeCode == EquipTypeCodeEnum.AlphaGalleza ||
                equipTypeCode == EquipTypeCodeEnum.AlphaGalleza_I ||
                equipTypeCode == EquipTypeCodeEnum.AlphaGalleza_R)
            {
                spinEquipBusAddress.Enabled = comboEquipProtocol.SelectedIndex == 1;
            }

            // The serial number rules are the same as in UpdateFormText, except that the
            // connection type comes from the parameter instead of the group connection control.
            if (type != null)
            {
                if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)type.Code) && connectionType != ConnectionTypeEnum.Serial)
                {
                    var serialNumberAvailability = type != null ? EquipTypeHelper.GetSerialNumberAvailability(connectionType, (EquipTypeCodeEnum)type.Code) : new SerialNumberAvailability(EquipSerialNumberTypeEnum.NotAvailable);
                    labelEquipId.Visible =
                        textEquipId.Visible =
                            (serialNumberAvailability.Type == EquipSerialNumberTypeEnum.Text ||
                             serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI) &&
                            serialNumberAvailability.Visible;
                    labelEquipId.Text = (serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI) &&
                                        serialNumberAvailability.Visible
                        ? "DevEUI (hex):"
                        : "Заводской номер:";
                    textEquipId.Enabled =
                        (serialNumberAvailability.Type == EquipSerialNumberTypeEnum.Text ||
                         serialNumberAvailability.Type == EquipSerialNumberTypeEnum.DevEUI) &&
                        serialNumberAvailability.Enabled;
                }
                else if (EquipTypeHelper.UnavailableSerialNumberEquipTypes.Contains((EquipTypeCodeEnum)type.Code) == false)
                {
                    labelEquipId.Visible =
                        textEquipId.Visible = true;
                    textEquipId.Enabled = true;
                    labelEquipId.Text = "Заводской номер:";
                }
            }
        }
        #endregion
    }
}
