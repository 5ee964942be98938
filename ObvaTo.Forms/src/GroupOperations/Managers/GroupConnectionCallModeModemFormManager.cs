/*
 * Applies a modem call mode to a group of connections. Filter keeps only connections whose group
 * type has the Modem flag in GroupConnectionCallModes, and OpenForm shows the modem port dialog.
 * For a GroupConnectionGroupOpModemFormResult, HandleItemUpdate looks up the group type in
 * CallModes, resets the connection, and sets the new type, port and speed. Connections whose group
 * type is not in CallModes are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Api.Services;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// When ComPort is null, ProcessPortOptions leaves the port fields alone, but ComSpeed is
    /// always written, null included.
    /// </summary>
    public class GroupConnectionGroupOpModemFormResult
    {
        // Выбранный порт(в том числе и пул)
        public Port ComPort { get; set; }
        // Выбранная скорость(обязательный параметр, кроме опросов по пулу)
        public int? ComSpeed { get; set; }
    }

    public class GroupConnectionCallModeModemFormManager : GroupConnectionCallModeFormManager
    {
        protected override void InitCallModes()
        {
            // As initialised, the keys are exactly the ten group types that carry the Modem flag
            // in GroupConnectionCallModes, so every connection that passes Filter finds an entry.
            // Some connection type names differ from their group names, such as VKTZ to vktzmodem.
            CallModes = new Dictionary<ConnectionGroupTypeEnum, ConnectionTypeEnum>
            {
                {ConnectionGroupTypeEnum.ASSVmodem, ConnectionTypeEnum.ASSVmodem},
                {ConnectionGroupTypeEnum.UNPLmodem, ConnectionTypeEnum.UNPLmodem},
                {ConnectionGroupTypeEnum.Telecore, ConnectionTypeEnum.Telecore},
                {ConnectionGroupTypeEnum.SPODESmodem, ConnectionTypeEnum.SPODESmodem},
                {ConnectionGroupTypeEnum.VZNPZmodem, ConnectionTypeEnum.VZNPZmodem},
                {ConnectionGroupTypeEnum.VKTZ, ConnectionTypeEnum.vktzmodem},
                {ConnectionGroupTypeEnum.Elvis, ConnectionTypeEnum.Elvis},
                {ConnectionGroupTypeEnum.PPK01, ConnectionTypeEnum.PPK01},
                {ConnectionGroupTypeEnum.CAS, ConnectionTypeEnum.CAS},
                {ConnectionGroupTypeEnum.CoruscantDispatcher, ConnectionTypeEnum.CoruscantModem}
            };
        }

        public GroupConnectionCallModeModemFormManager(GroupOperationEnum op) : base(op)
        {
        }
        
        /// <summary>
        /// True only for the 36 and 35 ASSV variants, not for plain ASSVmodem.
        /// </summary>
        private bool IsASSVModemMode(int type)
        {
            return type == (int)ConnectionTypeEnum.ASSVmodem36 || type == (int)ConnectionTypeEnum.ASSVmodem35;
        }

        protected void ProcessPortOptions(DbGroupConnection dbGroupConnection, GroupConnectionGroupOpModemFormResult comPortOptions)
        {
            if (comPortOptions.ComPort != null)
            {
                // Only the field that matches the port type is set. A modem or pool Id that is not
                // found stores null, because of FirstOrDefault.
                switch (comPortOptions.ComPort.Type)
                {
                    case PortType.Com:
                        dbGroupConnection.ComPortName = SerialPortHelper.GetSerialPortName(comPortOptions.ComPort.Name); break;
                    case PortType.Modem:
                        dbGroupConnection.ModemId = dbGroupConnection.Session.Query<DbModem>().FirstOrDefault(r => r.Id == comPortOptions.ComPort.Id); break;
                    case PortType.Pool:
                        dbGroupConnection.ModemPoolId = dbGroupConnection.Session.Query<DbModemPool>().FirstOrDefault(r => r.Id == comPortOptions.ComPort.Id); break;
                }
            }

            // Speed is assigned even when it is null, replacing any earlier value.
            dbGroupConnection.ComSpeed = comPortOptions.ComSpeed;
        }

        protected override void HandleItemUpdate(DbGroupConnection dbGroupConnection, GroupConnectionCallModeFormManagerDataItem dataItem, GroupConnectionCallModeManagerFormResult result)
        {
            var cgType = dataItem.ConnTypeInfo.Group.Type;

            if (result.ResultData != null)
            {
                var comPortOptions = result.ResultData as GroupConnectionGroupOpModemFormResult;

                if (comPortOptions != null)
                {
                    // This starting value is replaced whenever the lookup succeeds. When the
                    // lookup fails, the connection is not changed at all.
                    var newCallMode = ConnectionTypeEnum.ASSVmodem;

                    if (CallModes.TryGetValue(cgType, out var callMode))
                    {
                        newCallMode = callMode;

                        // спец условия на ASSVmodem
                        if (newCallMode == ConnectionTypeEnum.ASSVmodem && cgType == ConnectionGroupTypeEnum.ASSVmodem)
                        {
                            // An ASSV connection that is already 35 or 36 keeps its variant; any
                            // other type becomes ASSVmodem36. For example, ASSVmodem35 stays 35,
                            // while plain ASSVmodem becomes 36.
                            if (!IsASSVModemMode(dbGroupConnection.Type))
                            {
                                newCallMode = ConnectionTypeEnum.ASSVmodem36;
                            }
                            else
                            {
                                newCallMode = (ConnectionTypeEnum)dbGroupConnection.Type;
                            }
                        }

                        // The reset runs before the new type and port values are written, so those
                        // values are the last ones set.
                        ResetDbGroupConnection(dbGroupConnection);
                        dbGroupConnection.Type = (int)newCallMode;
                        ProcessPortOptions(dbGroupConnection, comPortOptions);
                    }
                }
            }
        }

        protected override bool Filter(DbGroupConnection connection, ConnectionTypeInfo connTypeInfo)
        {
            // The decision depends only on the group type; the connection itself is not inspected.
            return GroupConnectionCallModes.HasModem(connTypeInfo.Group.Type);
        }

        protected override object OpenForm(GroupConnectionTypeService groupConnectionTypeService)
        {
            // Opens the modem dialog modally as a child of the parent form, passing the type
            // service.
            return VspFormManager.OpenForm<GroupConnectionGroupOpModemForm>(this.Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, groupConnectionTypeService);
        }
    }
}
