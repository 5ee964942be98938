/*
 * Loads the equipment editing form. It checks view rights, and edit rights too for a new record,
 * then opens one unit of work that the form and its child controls all use, and scans
 * Params.Objects for the equipment, connection, system node, gateway, type maker and filter. It
 * then settles the group connection and equipment type in a fixed priority order, fills a default
 * bus address and name, and copies fields into the editors. Seasons, reports, settings,
 * assignments, property scopes and the connection editor load only when the equipment has a group
 * connection. Last, it builds the selection popups, subscribes to data and rights events, picks
 * the starting navigation node from string markers and sets IsDataLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipFile;
using ObvaTo.Forms.EquipReport;
using ObvaTo.Forms.EquipSeason;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormEquip : VspDataForm
    {
        protected override void OnLoadData()
        {
            // Viewing rights are checked for every reason type, and a denial throws, so none of
            // the loading below runs.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipView);

            // A new record also needs edit rights, because the form is about to create data.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipEdit);
            }

            // The same Session is given to the child controls below, so their queries and pending
            // changes share this one unit of work.
            Session = VspClient.Default.CreateUnitOfWork(true);
            commonProperties = CommonProperties.FromDb(Session);

            equipSeasonsControl.Session = Session;
            equipReportsControl.Session = Session;
            equipAssignControl.Session = Session;
            equipSettingControl.Session = Session;

            equipAnalysisCustomizingControl.Session = Session;
            equipSetDataColdWaterControl.Session = Session;

            // The main node is the default start, and the marker check at the end may move the
            // focus.
            navTree.FocusedNode = nodeMain;

            // Each of these stays null unless a matching object is found in Params.Objects; if two
            // objects of one kind are passed, the later one wins.
            EquipTypeInfoMaker equipTypeInfoMaker = null;
            DbSystemNode gzc = null;
            DbGroupConnection groupConnection = null;
            DbEquip gateWayEquip = null;
            EquipTypeFilter equipTypeFilter = null;

            foreach (var i in Params.Objects.Where(obj => obj != null))
            {
                // The entity branches compare exact types, so a subclass would not match them,
                // while the type-info branches below use IsAssignableTo and also accept derived
                // types.
                if (i.GetType() == typeof(DbSystemNode))
                {
                    // The form keeps the result of CloneObject for its own Session, not the object
                    // the caller passed.
                    gzc = VspDataHelper.CloneObject(Session, (DbSystemNode)i);
                }
                else if (i.GetType() == typeof(DbGroupConnection))
                {
                    groupConnection = VspDataHelper.CloneObject(Session, (DbGroupConnection)i);
                }
                else if (i.GetType() == typeof(DbEquip))
                {
                    Equip = VspDataHelper.CloneObject(Session, (DbEquip)i);
                }
                else if (i.GetType().IsAssignableTo(typeof(EquipTypeInfo)))
                {
                    // Passed type info counts only for new records; an existing record takes its
                    // type from Equip.EquipTypeId further down.
                    if (Params.ReasonType == VspFormReasonTypeEnum.New)
                        equipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(((EquipTypeInfo)i).Code);
                }
                else if (i.GetType().IsAssignableTo(typeof(EquipTypeInfoMaker)))
                {
                    if (Params.ReasonType == VspFormReasonTypeEnum.New)
                        equipTypeInfoMaker = (EquipTypeInfoMaker)i;
                }
                else if (VspCommonHelper.IsAssignableTo(i, typeof(VspFormEquipParams)))
                {
                    // A gateway equipment is kept only when the params object actually carries
                    // one; it later supplies the connection and the default type.
                    if (((VspFormEquipParams)i).GateWayEquip != null)
                        gateWayEquip = VspDataHelper.CloneObject(Session, ((VspFormEquipParams)i).GateWayEquip);
                    // Locks the connection-related editors; textEquipId can be enabled again
                    // further down for types whose serial number cannot be read.
                    if (((VspFormEquipParams)i).NotEditConnectionParams)
                    {
                        comboEquipTypes.Enabled = false;
                        textEquipId.Enabled = false;
                        spinEquipBusAddress.Enabled = false;
                        textEquipPassword.Enabled = false;
                        groupConnectionControl.Enabled = false;
                        comboEquipProtocol.Enabled = false;
                        comboComPortStopBits.Enabled = false;
                        comboComPortParity.Enabled = false;
                        comboRetry.Enabled = false;
                    }
                }
                else if (i is EquipTypeFilter)
                {
                    // A filter passed in is used as it is; without one, a filter is built further
                    // down only when the equipment has a connection.
                    equipTypeFilter = (EquipTypeFilter)i;
                }
            }

            // Only the New reason may start from an empty DbEquip; for any other reason, missing
            // equipment aborts loading.
            if (Equip == null)
            {
                if (Params.ReasonType == VspFormReasonTypeEnum.New)
                    Equip = new DbEquip(Session);
                else throw new NullReferenceException("Equip");
            }

            // Connection priority is an explicit group connection, then the gateway's connection,
            // then a new standalone connection under the system node, and finally the one the
            // equipment already has; an explicit connection also clears the gateway link in
            // EquipId.
            if (groupConnection != null)
            {
                Equip.GroupConnectionId = groupConnection;
                Equip.EquipId = null;
            }
            else if (gateWayEquip != null)
            {
                // Equipment behind a gateway shares the gateway's connection and points EquipId at
                // the gateway.
                groupConnection = Equip.GroupConnectionId = gateWayEquip.GroupConnectionId;
                Equip.EquipId = gateWayEquip;
            }
            else if (gzc != null)
            {
                // This connection is new in the Session, so the check further down makes the
                // connection editor visible.
                Equip.GroupConnectionId = groupConnection = new DbGroupConnection(Session) { SystemNodeId = gzc, IsAlone = true };
            }
            else
            {
                // groupConnection can still be null here, and then all the connection-dependent
                // loading below is skipped.
                groupConnection = Equip.GroupConnectionId;
            }

            // A type is picked only when the equipment has none and a connection exists, so
            // equipTypeInfoMaker may stay null.
            if (Equip.EquipTypeId == null)
            {
                if (groupConnection != null)
                {
                    if (equipTypeInfoMaker == null)
                    {
                        if (gateWayEquip == null)
                        {
                            // Without a gateway the default type is used. If the connection is not
                            // new and the default type's ConnectionTypes has no key for the
                            // connection's type, the first active maker in EquipTypeMakers.Values
                            // that has that key replaces it; if no maker has it, the default
                            // stays.
                            equipTypeInfoMaker = EquipTypeHelper.DefaultEquipType;

                            if (groupConnection != null && !Session.IsNewObject(groupConnection))
                            {
                                var connectionTypeInfo = ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)groupConnection.Type);

                                if (connectionTypeInfo != null && !equipTypeInfoMaker.EquipTypeInfo.ConnectionTypes.TryGetValue(connectionTypeInfo.Type, out ConnectionTypeCaseEnum connectionTypeCase))
                                {
                                    var equipTypeMaker = EquipTypeHelper.EquipTypeMakers.Values.FirstOrDefault(c => c.State == UsageStateEnum.Active && c.EquipTypeInfo.ConnectionTypes.ContainsKey(connectionTypeInfo.Type));

                                    if (equipTypeMaker != null)
                                    {
                                        equipTypeInfoMaker = equipTypeMaker;
                                    }
                                }
                            }
                        }
                        else if (gateWayEquip.EquipTypeId.Code == (int)EquipTypeCodeEnum.Aspd0D51A)
                        {
                            equipTypeInfoMaker = EquipTypeHelper.DefaultAspd051AEquipType;
                        }
                        else if (gateWayEquip.EquipTypeId.Code == (int)EquipTypeCodeEnum.PulsarIoT)
                        {
                            equipTypeInfoMaker = EquipTypeHelper.DefaultPulsarIoTEquipType;
                        }
                        else
                        {
                            equipTypeInfoMaker = EquipTypeHelper.DefaultLogikaGateWayEquipType;
                        }
                    }

                    // ToArray runs the query, and First throws if no DbEquipType row has the
                    // chosen maker's code.
                    Equip.EquipTypeId = Session.Query<DbEquipType>().Where(it => it.Code == (int)equipTypeInfoMaker.Code).ToArray().First();
                }
            }
            else
            {
                // A record that already has a type cannot change it here; a code of None leaves
                // the maker null, so the name below then comes from EquipTypeId.
                comboEquipTypes.Enabled = false;

                if (Equip.EquipTypeId.Code != (int)EquipTypeCodeEnum.None)
                {
                    equipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)Equip.EquipTypeId.Code);
                    // A type code with no registered maker stops loading with an exception.
                    if (equipTypeInfoMaker == null) throw new NullReferenceException("equipTypeInfo");
                }
            }

            // A bus address that is already set is never replaced by the type default.
            if (!Equip.BusAddress.HasValue && equipTypeInfoMaker != null)
                Equip.BusAddress = equipTypeInfoMaker.EquipTypeInfo.DefaultBusAddress;

            // The name comes from the maker first, then from the type row, and stays null if
            // neither exists.
            if (Equip.Name == null)
            {
                if (equipTypeInfoMaker != null)
                {
                    Equip.Name = equipTypeInfoMaker.Name;
                }
                else if (Equip.EquipTypeId != null)
                {
                    Equip.Name = Equip.EquipTypeId.Name;
                }
            }

            // Runs after the NotEditConnectionParams lock, so for these types the serial number
            // field is editable even when connection editing is locked.
            if ((equipTypeInfoMaker != null) && EquipTypeHelper.UnreadableSerialNumberEquipTypes.Contains(equipTypeInfoMaker.Code)) textEquipId.Enabled = true;

            textEquipName.Text = Equip.Name;
            textEquipNote.Text = Equip.Note;

            textEquipId.Text = Equip.SerialNumber;
            // A missing bus address is shown as 0.
            spinEquipBusAddress.Value = Equip.BusAddress ?? 0;
            dateTimeLastChecking.EditValue = Equip.TimeLastChecking;
            dateTimeNextChecking.EditValue = Equip.TimeNextChecking;
            textNetworkId.Text = Equip.NetworkId;

            VspGroupConnectionSettings.UpdateSerialPortStopBits(comboComPortStopBits, Equip.StopBits);
            VspGroupConnectionSettings.UpdateSerialPortParity(comboComPortParity, Equip.Parity);
            VspGroupConnectionSettings.UpdateRetry(comboRetry, Equip.Retry);

            // Everything in this block needs a group connection.
            if (Equip.GroupConnectionId != null)
            {
                // The tick handler is called once right away so the time shows before the first
                // timer tick, and the timer starts only when a time span is available.
                equipTimeSpan = GetEquipTimeSpan();
                if (equipTimeSpan != null)
                {
                    timerUpdateEquipTime_Tick(null, null);
                    timerUpdateEquipTime.Start();
                }

                // The connection editor is shown for a new connection, or for saved equipment that
                // is the only equipment on a standalone connection; a shared connection stays
                // hidden.
                if (Session.IsNewObject(groupConnection))
                {
                    visibleGroupConnection = true;
                }
                else if (!Session.IsNewObject(Equip) && groupConnection.IsAlone)
                {
                    var equips = Session.Query<DbEquip>().Where(it => it.GroupConnectionId == groupConnection).ToArray();

                    // Length must be exactly 1 and that element must be this Equip; a standalone
                    // connection holding other equipment keeps the editor hidden.
                    if (equips.Length == 1 && equips[0] == Equip)
                    {
                        visibleGroupConnection = true;
                    }
                }

                // Rows are wrapped before they reach the controls, and the seasons list is filled
                // before the control gets it.
                equipSeasons.AddRange(Session.Query<DbEquipSeason>().Where(c => c.EquipId == Equip).Select(c => new WrapEquipSeason(c)));
                equipSeasonsControl.EquipSeasons = equipSeasons;

                equipReports.AddRange(Session.Query<DbEquipReport>().Where(c => c.EquipId == Equip).Select(c => new WrapEquipReport(c)));
                equipReportsControl.EquipReports = equipReports;

                // Settings and assignments reach their controls before their lists are filled, the
                // reverse of the seasons and reports order above.
                equipSettingControl.EquipSettings = equipSettings;
                equipSettingControl.Equip = Equip;

                equipSettings.AddRange(Session.Query<DbEquipSetting>().Where(c => c.EquipId == Equip).Select(c => new WrapEquipSetting(c)));

                // Each setting becomes a navigation node under nodeEquipSettings, named by
                // GetWrapNodeName.
                foreach (WrapEquipSetting eq in equipSettings)
                    navTree.ObjectNodes.Add(eq, nodeEquipSettings, imEquipSetting, GetWrapNodeName(eq));

                nodeEquipSettings.ExpandAll();

                equipAssignControl.EquipAssigns = equipAssigns;
                equipAssignControl.Equip = Equip;

                equipAssigns.AddRange(Session.Query<DbEquipAssign>().Where(c => c.EquipId == Equip).Select(c => new WrapEquipAssign(c)));

                foreach (WrapEquipAssign b in equipAssigns)
                    navTree.ObjectNodes.Add(b, nodeEquipAssigns, imEquipAssign, GetWrapNodeName(b));

                nodeEquipAssigns.ExpandAll();

                // Only a new record lets the connection control pick the first port.
                groupConnectionControl.Init(groupConnection, new()
                {
                    AllowSelectFirstPort = Params.ReasonType == VspFormReasonTypeEnum.New
                });

                // The handler is attached after Init, so it sees later connection-type changes.
                groupConnectionControl.ConnectionTypeChanged += GroupConnectionControl_ConnectionTypeChanged;

                if (!visibleGroupConnection)
                {
                    groupConnectionControl.Visible = false;
                }

                comboEquipProtocol.SelectedItem = Equip.Protocol;

                pollDataProperties = PollDataProperties.FromDb(Session, Equip);
                // The control gets the equipment's poll properties and, as a second set, those
                // read for a null equipment.
                pollDataPropertiesControl.LoadData(pollDataProperties, Equip, PollDataProperties.FromDb(Session, (DbEquip)null));

                equipPropertiesAnalysisCustomizing = EquipPropertiesAnalysisCustomizing.FromDb(Session, Equip);
                equipAnalysisCustomizingControl.AnalysisCustomizing = equipPropertiesAnalysisCustomizing;

                equipPropertiesSetDataColdWater = EquipPropertiesSetDataColdWater.FromDb(Session, Equip);
                equipSetDataColdWaterControl.Properties = equipPropertiesSetDataColdWater;

                // Two property scopes are loaded by name, and the report header and report period
                // are both read from the ReportProperties scope.
                equipPropertiesSpecified = new EquipPropertiesScope(Equip, "Specified", true);
                equipPropertiesSpecified.Load(Session);

                equipPropertiesReport = new EquipPropertiesScope(Equip, "ReportProperties", true);
                equipPropertiesReport.Load(Session);

                EquipPropertiesReportHeader equipPropertiesReportHeader = EquipPropertiesReportHeader.FromScope(equipPropertiesReport);

                textConsumer.Text = equipPropertiesReportHeader.Consumer;
                textAddress.Text = equipPropertiesReportHeader.Address;
                textContract.Text = equipPropertiesReportHeader.Contract;
                textAdd1.Text = equipPropertiesReportHeader.Add1;
                textAdd2.Text = equipPropertiesReportHeader.Add2;
                textTemperature.Text = equipPropertiesReportHeader.Temperature;
                textPressure.Text = equipPropertiesReportHeader.Pressure;

                equipPropertiesReportPeriod = EquipPropertiesReportPeriod.FromScope(equipPropertiesReport);
                reportPeriodControl.LoadData(SystemPropertiesReportPeriod.FromDb(Session), equipPropertiesReportPeriod);

                // The connection's type adjusts the form, and the branch below passes null when
                // there is no connection.
                UpdateConnectionTypeChanged((ConnectionTypeEnum)groupConnection.Type);
            }
            else
            {
                UpdateConnectionTypeChanged(null);
            }

            // Files and custom properties load for any equipment, with or without a connection.
            equipFilesControl.ObjectFiles = Session.Query<DbEquipFile>().Where(c => c.EquipId == Equip).Select(c => (WrapObjectFile)new WrapEquipFile(c)).ToList();
            equipFilesControl.TypeOfObject = typeof(WrapEquipFile);

            equipCustomProperties.AddRange(Session.Query<DbEquipCustomProperty>().Where(c => c.EquipId == Equip).Select(c => new WrapObjectCustomProperty(c)));
            equipCustomPropertiesControl.ObjectCustomProperties = equipCustomProperties;
            equipCustomPropertiesControl.LoadData();

            // An auto-built filter is limited to the codes from GetEquipTypeCodes; with no
            // connection and no passed filter, the filter stays null.
            if ((Equip.GroupConnectionId != null) && (equipTypeFilter == null))
            {
                equipTypeFilter = new EquipTypeFilter();

                equipTypeFilter.AllowEquipTypeCodes = GetEquipTypeCodes();
            }

            equipTypesControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipTypesControl.Filter = equipTypeFilter;
            equipTypesControl.Name = nameof(equipTypesControl);

            // The popup width follows equipTypesControl and its height is fixed at 240.
            comboEquipTypes.Properties.PopupControl = CreateDataControlPopupContainer(equipTypesControl);
            comboEquipTypes.Properties.PopupFormSize = new System.Drawing.Size(equipTypesControl.Width, 240);
            comboEquipTypes.Properties.CloseOnLostFocus = true;
            comboEquipTypes.Properties.CloseOnOuterMouseClick = true;

            // With no type, the change handler is called directly with null arguments so the
            // dependent editors are still set up.
            if (Equip.EquipTypeId != null)
            {
                comboEquipTypes.EditValue = comboEquipTypes.Properties.ToEditValue(Equip.EquipTypeId);
            }
            else
            {
                comboEquipTypes_EditValueChanged(null, null);
            }

            // The password is shown only with a connection and when it is not blank.
            if ((Equip.GroupConnectionId != null) && !StringHelper.IsNullOrWhiteSpace(Equip.Password))
            {
                textEquipPassword.Text = Equip.Password;
            }

            equipTypeModificationsControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipTypeModificationsControl.Name = nameof(equipTypeModificationsControl);

            editEquipTypeModification.Properties.PopupControl = CreateDataControlPopupContainer(equipTypeModificationsControl);
            // This popup also takes its width from equipTypesControl, not
            // equipTypeModificationsControl.
            editEquipTypeModification.Properties.PopupFormSize = new System.Drawing.Size(equipTypesControl.Width, 240);
            editEquipTypeModification.Properties.CloseOnLostFocus = true;
            editEquipTypeModification.Properties.CloseOnOuterMouseClick = true;
            editEquipTypeModification.Properties.SetButtonVisible(DevExpress.XtraEditors.Controls.ButtonPredefines.Clear, true);

            if (Equip.EquipTypeModificationId != null)
            {
                editEquipTypeModification.EditValue = editEquipTypeModification.Properties.ToEditValue(Equip.EquipTypeModificationId);
            }

            UpdateFormText();

            if (Equip.GroupConnectionId != null)
            {
                // The gateway's type code is passed when EquipId is set, and null otherwise.
                UpdateSpecialVisibles(Equip.EquipTypeId, (ConnectionTypeEnum)Equip.GroupConnectionId.Type, (EquipTypeCodeEnum?)Equip.EquipId?.EquipTypeId.Code);
            }

            if (Equip != null)
            {
                // The sensor settings scope loads for the equipment whether or not it is an
                // expense volume sensor.
                sensorPropertiesScope = new EquipPropertiesExpVolumeSensorSettings(Equip);
                sensorPropertiesScope.Load(Session);
            }

            // The time zone index comes from a scope read for this equipment.
            timeZonePropertieScope = EquipPropertiesTimeZone.FromDb(Session,Equip);
            timeZoneSelect.TimeZoneIndex = timeZonePropertieScope.TimeZoneIndex;

            // The sensor group is shown only when the measurement node is visible and the type is
            // an expense volume sensor.
            if (nodeMeasurement.Visible && Equip != null && Equip.EquipTypeId != null && Equip.EquipTypeId.IsExpenseVolumeSensor)
            {
                ExpSensorGroupControl.Visible = true;
                ExpSensorImpulseWeightValue.Text = sensorPropertiesScope.ImpulseWeight;
            }
            else
            {
                ExpSensorGroupControl.Visible = false;
            }

            // The connection-dependent classes are added to the subscriptions only when a
            // connection exists.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ClassifierChanged);

            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquipFile);

            if (Equip.GroupConnectionId != null)
            {
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbGroupConnection);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquipSeason);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquipReport);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbReport);
            }

            // Current rights are applied first, then the form subscribes to later changes.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();

            // The equipment time label is shown only when GetEquipTimeSpan returned a value.
            labEquipTime.Visible = equipTimeSpan != null;

            // String markers in Params.Objects pick the starting node in this order, and each
            // applies only if its node is visible; otherwise focus stays on nodeMain.
            if (nodeSetDataColdWater.Visible && Params.Objects.Any(it => Equals(it, "SetDataColdWater")))
            {
                navTree.FocusedNode = nodeSetDataColdWater;
            }
            else if (nodeCustomProperties.Visible && Params.Objects.Any(it => Equals(it, "CustomProperties")))
            {
                navTree.FocusedNode = nodeCustomProperties;
            }
            else if (nodeReports.Visible && Params.Objects.Any(it => Equals(it, "Reports")))
            {
                navTree.FocusedNode = nodeReports;
            }
            else if (nodePollData.Visible && Params.Objects.Any(it => Equals(it, "PollData")))
            {
                navTree.FocusedNode = nodePollData;
            }

            // The flag is set last, after every control has been filled.
            IsDataLoaded = true;
        }
    }
}
