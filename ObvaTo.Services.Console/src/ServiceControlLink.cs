/*
 * Groups one service's controls and state: the constructor fixes the application type, service
 * name and the group, picture and drop-down button controls. The settable members hold the last
 * observed ServiceControllerStatus, a task invoker, and the button text, enabled flag, tooltip and
 * image values. LastServiceStatus is nullable and stays null until assigned.
 */
using System.Drawing;
using System.ServiceProcess;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Services.Console
{
    internal class ServiceControlLink
    {
        internal VspApplicationEnum AppType { get; private set; }
        internal string ServiceName { get; private set; }
        internal GroupControl GroupControl { get; private set; }
        internal PictureEdit ImageEdit { get; private set; }
        internal DropDownButton Button { get; private set; }
        internal ServiceControllerStatus? LastServiceStatus { get; set; }
        internal VspTaskInvoker TaskInvoker { get; set; }
        internal string ButtonText { get; set; }
        internal bool ButtonEnabled { get; set; }
        internal string ToolTip { get; set; }
        internal Image Image { get; set; }

        internal ServiceControlLink(VspApplicationEnum appType, string serviceName, GroupControl groupControl, PictureEdit imageEdit, DropDownButton button)
        {
            AppType = appType;
            GroupControl = groupControl;
            ServiceName = serviceName;
            ImageEdit = imageEdit;
            Button = button;
        }

    }
}
