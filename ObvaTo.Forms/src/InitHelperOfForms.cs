/*
 * Sets process-wide DevExpress WinForms options and registers five form configuration content
 * types with VspContent. Init registers the bonus skins, lets message boxes follow the custom look
 * and feel, and switches popups to fade animation. When forceDirectXPaint is true it also turns on
 * per-monitor DPI awareness (only if VspGlobal.AllowDpi), active paint diagnostics and DirectX
 * painting. Form skins are enabled in both cases, and the content registrations come last.
 */
using DevExpress.Data;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraVerticalGrid;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public static class InitHelperOfForms
    {
        public const string FormConfigurationGridControlContent = "Element:GridControl";
        public const string FormConfigurationTreeListContent = "Element:TreeList";
        public const string FormConfigurationPopupContainerControl = "Element:PopupContainerControl";
        public const string FormConfigurationSplitContainerControl = "Element:SplitContainerControl";
        public const string FormConfigurationDockManager = "Element:DockManager";

        public static void Init(bool forceDirectXPaint = true)
        {
            BonusSkins.Register();

            XtraMessageBox.AllowCustomLookAndFeel = true;

            WindowsFormsSettings.PopupAnimation = DevExpress.XtraEditors.PopupAnimation.Fade;
            // DPI awareness and paint diagnostics depend on this flag, so passing false leaves
            // both at their defaults as well as the painting mode.
            if (forceDirectXPaint)
            {
                if (VspGlobal.AllowDpi)
                    WindowsFormsSettings.SetPerMonitorDpiAware();
                WindowsFormsSettings.ForcePaintApiDiagnostics(DevExpress.Utils.Diagnostics.PaintApiDiagnosticsLevel.Active, null);
                WindowsFormsSettings.ForceDirectXPaint();
            }
            WindowsFormsSettings.EnableFormSkins();

            VspContent.RegisterContent(typeof(VspFormConfigurationGridControl));
            VspContent.RegisterContent(typeof(VspFormConfigurationTreeList));
            VspContent.RegisterContent(typeof(VspFormConfigurationPopupContainerControl));
            VspContent.RegisterContent(typeof(VspFormConfigurationSplitContainerControl));
            VspContent.RegisterContent(typeof(VspFormConfigurationDockManager));
        }
    }
}
