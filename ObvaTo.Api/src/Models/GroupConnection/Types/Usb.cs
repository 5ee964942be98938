/*
 * Describes the USB connection group type. The device is chosen from the Devices list through a
 * VspUsbDeviceContext, which supplies both the list to offer and the selected device. Validate
 * only requires a selected device.
 */
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "USB".
    ///</summary>
    internal class Usb : GroupConnectionType
    {
        internal Usb(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.Usb, vspClient)
        {
        }

        /// <summary>
        /// Fails only when no USB device is selected.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (props.VspUsbDevice == null)
            {
                errors["vspUsbDevice"] = "Не задано USB-устройство.";
            }

            return errors;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            // No stored device is passed for a new group, and AllowUseNotExistSelectedPort is
            // false. The timeout defaults to 3.
            VspUsbDeviceContext context = VspUsbDeviceContext.GetContext(Devices, null, new SerialPortViewOptions { AllowSelectFirstPort = AllowSelectFirstPort, AllowUseNotExistPort1 = false, AllowUseNotExistSelectedPort = false });

            var props = base.Create(systemNodeId);
            props.VspUsbDevices = context.VspUsbDevices;
            props.VspUsbDevice = context.Selected;
            props.Type = ConnectionTypeEnum.Usb;
            props.TimeOut = 3;

            return props;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            // Passes the group's stored device info, and sets AllowUseNotExistSelectedPort to
            // true, whereas Create passes none and sets it to false.
            VspUsbDeviceContext context = VspUsbDeviceContext.GetContext(Devices, group.GetVspUsbDeviceInfo(), new SerialPortViewOptions { AllowSelectFirstPort = AllowSelectFirstPort, AllowUseNotExistPort1 = false, AllowUseNotExistSelectedPort = true });

            var props = base.Get(group);
            props.VspUsbDevices = context.VspUsbDevices;
            props.VspUsbDevice = context.Selected;
            props.TimeOut = group.TimeOut;

            return props;
        }
    }
}
