/*
 * Attaches layout, skin and lifecycle handling to one WinForms form and keeps the form's own
 * callbacks, data sessions and show parameters. The constructor registers the form with
 * VspFormManager and subscribes to global skin changes, the Subscribe methods add the rights and
 * user-object handlers, and DisposeForm removes all three handlers and releases popups and
 * sessions. LoadConfiguraton places the window from saved bounds, then restores dock layouts,
 * popup sizes, splitter positions and grid or tree columns. SaveConfiguraton writes the same
 * values back into the cached FormConfiguration and persists it. The dock manager, popup and
 * look-and-feel lists are shared by the load, save, skin and dispose paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Columns;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Implements ISynchronizeInvoke by forwarding every member to the owning form, so callers can
    /// marshal work onto that form's UI thread through the engine.
    /// </summary>
    public class VspFormEngine : ISynchronizeInvoke
    {
        /// <summary>
        /// The form given to the constructor; every window, control and configuration operation in
        /// this class acts on it.
        /// </summary>
        private Form OwnerForm;

        public object Form => OwnerForm;

        /// <summary>
        /// Standard Win32 values for the system-command window message and its minimize command.
        /// </summary>
        internal const int WM_SYSCOMMAND = 0x0112;
        internal const int SC_MINIMIZE = 0xF020;
        /// <summary>
        /// Read by SaveConfiguraton when the form is minimized, so the stored state and bounds
        /// describe the window as it was before minimizing; when null, the form's RestoreBounds is
        /// used instead.
        /// </summary>
        internal FormWindowState? BeforeMinimizeWindowState;
        internal Rectangle? BeforeMinimizeBounds;

        /// <summary>
        /// Callbacks supplied by the form. They are invoked with no null check, so each must be
        /// non-null by the time the call that triggers it runs.
        /// </summary>
        private readonly Action FormActionOnLoadData;
        private readonly Action FormActionOnUserRightsChanged;
        private readonly Action<StatusInfoEventArgs> FormActionOnUserObjectsChanged;
        private readonly Action FormActionOnUpdateSkin;
        private readonly Action FormActionOnFormLoad;
        private readonly Action FormActionOnSaveConfiguration;
        private readonly Action FormActionOnFormFound;

        /// <summary>
        /// DisposeForm disposes this unit of work unless SessionDontDispose is true; set the flag
        /// when something else owns the session's lifetime.
        /// </summary>
        public DevExpress.Xpo.UnitOfWork Session { get; internal set; }
        public bool SessionDontDispose { get; set; }

        /// <summary>
        /// Released by DisposeForm in the same way as Session, guarded by DataSessionDontDispose.
        /// </summary>
        public VspDataSessionBase DataSession { get; internal set; }
        public bool DataSessionDontDispose { get; set; }

        /// <summary>
        /// Set only after the form's load-data callback returns. If that callback throws, the flag
        /// stays false.
        /// </summary>
        public bool IsDataLoaded { get; internal set; }

        public bool IsSaveFailed { get; internal set; }

        private VspFormConfiguration formConfiguration;
        /// <summary>
        /// Fetched lazily with true as the second argument, as in SaveConfiguraton.
        /// LoadConfiguraton instead asks the manager directly with false and copes with a null
        /// result. SaveConfiguraton replaces the cached value after reloading the manager's
        /// configuration.
        /// </summary>
        public VspFormConfiguration FormConfiguration
        {
            get
            {
                if (formConfiguration == null)
                {
                    formConfiguration = VspFormManager.GetFormConfiguration(OwnerForm, true);
                }

                return formConfiguration;
            }
        }

        /// <summary>
        /// Each bag is restored in LoadConfiguratonElements and saved in SaveConfiguratonElements,
        /// and the controls on its ConstPanels are searched separately from the form's own
        /// children.
        /// </summary>
        internal List<DockManagerBag> DockManagerBags { get; private set; } = new List<DockManagerBag>();
        /// <summary>
        /// Components restyled by UpdateSkinControls on every skin change; the list is cleared in
        /// DisposeForm.
        /// </summary>
        internal List<ISupportLookAndFeel> LookAndFeelComponents { get; private set; } = new List<ISupportLookAndFeel>();
        /// <summary>
        /// Filled by CreateDataControlPopupContainer. Names here must be unique because a popup's
        /// name is part of the key it is saved under.
        /// </summary>
        internal List<PopupContainerControl> PopupContainerControls { get; private set; } = new List<PopupContainerControl>();
        /// <summary>
        /// Starts non-null, but the setter accepts null; ShowWithParams then throws, and
        /// LoadConfiguraton and SaveConfiguraton return without doing anything.
        /// </summary>
        public VspFormParams Params { get; internal set; } = new VspFormParams();
        public bool InvokeRequired => OwnerForm.InvokeRequired;

        /// <summary>
        /// Subscribes to the global style-changed event and registers the form at once. Rights and
        /// user-object notifications are opt-in through the Subscribe methods. Because
        /// UserLookAndFeel.Default is static, its handler keeps this engine and the form reachable
        /// until DisposeForm removes it.
        /// </summary>
        internal VspFormEngine(Form form, Action formActionOnLoadData, Action formActionOnFormLoad, Action formActionOnUserRightsChanged, Action<StatusInfoEventArgs> formActionOnUserObjectsChanged, Action formActionOnUpdateSkin, Action formActionOnSaveConfiguration, Action formActionOnFormFound)
        {
            OwnerForm = form;
            FormActionOnLoadData = formActionOnLoadData;
            FormActionOnFormLoad = formActionOnFormLoad;
            FormActionOnUserRightsChanged = formActionOnUserRightsChanged;
            FormActionOnUserObjectsChanged = formActionOnUserObjectsChanged;
            FormActionOnUpdateSkin = formActionOnUpdateSkin;
            FormActionOnSaveConfiguration = formActionOnSaveConfiguration;
            FormActionOnFormFound = formActionOnFormFound;

            UserLookAndFeel.Default.StyleChanged += LookAndFeel_StyleChanged;

            VspFormManager.RegForm(OwnerForm);
        }

        /// <summary>
        /// Removes all three handlers whether or not the Subscribe methods were called, and
        /// unregisters the form, before releasing the resources this engine holds.
        /// </summary>
        internal void DisposeForm()
        {
            VspClient.Default.UserRightsChanged -= VspClient_UserRightsChanged;
            StatusInfo.Default.UserObjectsChanged -= StatusInfo_UserObjectsChanged;
            UserLookAndFeel.Default.StyleChanged -= LookAndFeel_StyleChanged;
            VspFormManager.UnregForm(OwnerForm);


            LookAndFeelComponents.Clear();

            // Only popups that are still alive and have no parent are disposed here. A popup
            // placed into another control is left for that parent to dispose along with its
            // children.
            if (PopupContainerControls.Count > 0)
            {
                foreach (var c in PopupContainerControls)
                {
                    if (!c.IsDisposed)
                    {
                        if (c.Parent == null)
                        {
                            c.Dispose();
                        }
                    }
                }
                PopupContainerControls.Clear();
            }

            // Each session is disposed only when its don't-dispose flag is false and it is set.
            if (!SessionDontDispose)
            {
                if (Session != null)
                {
                    Session.Dispose();
                }
            }

            if (!DataSessionDontDispose)
            {
                if (DataSession != null)
                {
                    DataSession.Dispose();
                }
            }
        }

        /// <summary>
        /// Opt-in: the form calls this when it needs to react to changed user rights; DisposeForm
        /// removes the handler.
        /// </summary>
        internal void SubscribeToUserRightsChanged()
        {
            VspClient.Default.UserRightsChanged += VspClient_UserRightsChanged;
        }

        /// <summary>
        /// Opt-in counterpart for user-object notifications, removed by DisposeForm.
        /// </summary>
        internal void SubscribeToUserObjectsChanged()
        {
            StatusInfo.Default.UserObjectsChanged += StatusInfo_UserObjectsChanged;
        }

        /// <summary>
        /// Forwards straight to the form callback without marshalling, so the callback runs on
        /// whichever thread raises the event.
        /// </summary>
        private void VspClient_UserRightsChanged(object sender, EventArgs e)
        {
            FormActionOnUserRightsChanged();
        }

        /// <summary>
        /// Passes the event arguments on unchanged and, like the rights handler, does not switch
        /// threads.
        /// </summary>
        private void StatusInfo_UserObjectsChanged(object sender, StatusInfoEventArgs e)
        {
            FormActionOnUserObjectsChanged(e);
        }

        /// <summary>
        /// Passes null, so only the form and the registered LookAndFeelComponents are restyled.
        /// Child controls that only LoadData passes in are not revisited on later style changes.
        /// </summary>
        private void LookAndFeel_StyleChanged(object sender, EventArgs e)
        {
            UpdateSkinControls(null);
        }

        /// <summary>
        /// useSkin is true when the manager has a skin object. SetStyle's third argument sets
        /// UseDefaultLookAndFeel, so with a skin every component follows the global default, and
        /// without one it keeps a fixed copy of the current default style. SetStyle is called only
        /// where the flag differs from useSkin. The form's update-skin callback always runs last,
        /// even when nothing changed.
        /// </summary>
        internal void UpdateSkinControls(List<Control> allControls)
        {
            bool useSkin = VspFormManager.SkinObject != null;

            if (OwnerForm is XtraForm form)
            {
                if (form.LookAndFeel.UseDefaultLookAndFeel != useSkin)
                {
                    form.LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, useSkin);
                }
            }

            foreach (var component in LookAndFeelComponents)
            {
                if (component.LookAndFeel.UseDefaultLookAndFeel != useSkin)
                {
                    component.LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, useSkin);
                }
            }

            // A null list gives a null comparison result, which counts as false, so both null and
            // empty skip this loop.
            if (allControls?.Count > 0)
            {
                foreach (var c in allControls)
                {
                    if (c is ISupportLookAndFeel d)
                    {
                        if (d.LookAndFeel.UseDefaultLookAndFeel != useSkin)
                        {
                            d.LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, useSkin);
                        }
                    }
                }
            }

            FormActionOnUpdateSkin
                ();
        }

        /// <summary>
        /// Forwards to the form's callback and does nothing else.
        /// </summary>
        public void FormFound()
        {
            FormActionOnFormFound();
        }

        /// <summary>
        /// Walks every child control once. Tree lists are forced to finish initializing, the whole
        /// set is restyled, and only then is the form's own load-data callback run. IsDataLoaded is
        /// set last.
        /// </summary>
        public void LoadData()
        {
            var allChildControls = VspFormCommonHelper.GetAllChildControls(OwnerForm);

            foreach (var c in allChildControls)
            {
                if (c is DevExpress.XtraTreeList.TreeList treeList)
                {
                    treeList.ForceInitialize();
                }
            }

            UpdateSkinControls(allChildControls);

            FormActionOnLoadData();

            IsDataLoaded = true;
        }

        /// <summary>
        /// Only direct children of the form that are VspUserControl get OnFormLoad, so user
        /// controls nested deeper are not reached here. Data controls hosted in registered popups
        /// are notified next, and the form's own callback runs after all of them.
        /// </summary>
        internal void RaiseOnFormLoad()
        {
            foreach (var c in OwnerForm.Controls.OfType<VspUserControl>())
            {
                c.OnFormLoad();
            }

            foreach (var c in PopupContainerControls.OfType<VspPopupContainerControl>())
            {
                if (c.DataControl != null)
                {
                    c.DataControl.OnFormLoad();
                }
            }

            FormActionOnFormLoad();
        }

        /// <summary>
        /// For Dialog the call blocks while the form is modal, with PreviousForm as owner, and then
        /// disposes the form. Result is still readable afterwards because the engine keeps the
        /// Params object. For other show types the form is shown modeless, becoming an MDI child
        /// when ShowType is Mdi, and Result is returned at once with whatever value it holds then.
        /// </summary>
        public object ShowWithParams()
        {
            if (Params == null)
            {
                throw new ArgumentNullException(nameof(Params));
            }

            if (Params.ShowType == VspFormShowTypeEnum.Dialog)
            {
                OwnerForm.ShowDialog(Params.PreviousForm);
                OwnerForm.Dispose();
            }
            else
            {
                if (Params.ShowType == VspFormShowTypeEnum.Mdi)
                {
                    OwnerForm.MdiParent = Params.PreviousForm;
                }

                OwnerForm.Show();
                OwnerForm.Activate();
            }

            return Params.Result;
        }

        /// <summary>
        /// Does nothing when there are no messages. It throws if validateDataResult is null.
        /// </summary>
        public void ShowMessages(ValidateDataResult validateDataResult)
        {
            if (validateDataResult.Messages.Count > 0)
            {
                // Takes the smallest MessageBoxIcon value: None is 0, Error 16, Question 32,
                // Warning 48 and Information 64. For example, a Warning and an Error together show
                // the Error icon, and a message with None makes the box show no icon.
                var messageBoxIcon = validateDataResult.Messages.Min(c => c.Icon);

                var sb = new StringBuilder();

                // Joins the messages with CRLF between them and no trailing line break.
                for (int i = 0; i < validateDataResult.Messages.Count; i++)
                {
                    if (i < validateDataResult.Messages.Count - 1)
                    {
                        sb.Append(validateDataResult.Messages[i].Message + "\r\n");
                    }
                    else
                    {
                        sb.Append(validateDataResult.Messages[i].Message);
                    }
                }

                XtraMessageBox.Show(OwnerForm, sb.ToString(),
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK,
                    messageBoxIcon);
            }
        }

        /// <summary>
        /// An Undefined getting mode defaults to Single. The data control fills the popup and is
        /// also recorded as the popup's DataControl, which RaiseOnFormLoad uses.
        /// </summary>
        public VspPopupContainerControl CreateDataControlPopupContainer(VspDataControl dataControl)
        {
            if (dataControl.GettingMode == VspDataControlGettingModeEnum.Undefined)
            {
                dataControl.GettingMode = VspDataControlGettingModeEnum.Single;
            }
            dataControl.Dock = DockStyle.Fill;

            var popUp = new VspPopupContainerControl();
            popUp.Controls.Add(dataControl);
            popUp.DataControl = dataControl;

            // Picks the first free name: the plain name first, then suffixes starting at 2. For
            // example, if PopupContainerControl_grid and PopupContainerControl_grid2 are taken,
            // the new popup becomes PopupContainerControl_grid3. No popup ever gets the suffix 1.
            int iIx = 1;
            string startName = "PopupContainerControl_" + dataControl.Name;
            while (iIx < int.MaxValue)
            {
                if (iIx == 1 && !PopupContainerControls.Any(c => c.Name == startName))
                {
                    popUp.Name = startName;
                    break;
                }
                else if (iIx > 1 && !PopupContainerControls.Any(c => c.Name == startName + iIx.ToString()))
                {
                    popUp.Name = startName + iIx.ToString();
                    break;
                }

                iIx++;
            }
            // Registered before Show, so the popup is already in the list that DisposeForm and the
            // configuration walks use.
            PopupContainerControls.Add(popUp);

            popUp.Show();

            return popUp;
        }

        /// <summary>
        /// Computes the target window state, size and location from the saved location for the
        /// current ShowType, starting from the form's current values, then applies them and
        /// restores per-control elements. The cast to IVspForm throws if the form does not
        /// implement it. When SaveBounds is off, only the elements are restored.
        /// </summary>
        internal void LoadConfiguraton()
        {
            if (Params == null || ((IVspForm)OwnerForm).ConfigurationOptions == null)
            {
                return;
            }

            if (((IVspForm)OwnerForm).ConfigurationOptions.SaveBounds)
            {
                var configuration = VspFormManager.GetFormConfiguration(OwnerForm, false);
                var location = configuration?.GetLocation(Params.ShowType, false);
                Screen screen;
                // Uses the saved screen only if a connected screen still has that normalized
                // device name. Otherwise, including when nothing was saved, it uses the primary
                // screen.
                if (location == null || location.ScreenDeviceName.IsNullOrWhiteSpace())
                {
                    screen = Screen.PrimaryScreen;
                }
                else
                {
                    screen = Screen.AllScreens.FirstOrDefault(c => VspFormManager.GetNormalScreenDeviceName(c) == location.ScreenDeviceName) ?? Screen.PrimaryScreen;
                }

                Point formLocation = OwnerForm.Location;
                Size formSize = OwnerForm.Size;
                FormWindowState formWindowState = OwnerForm.WindowState;
                FormStartPosition formStartPosition = OwnerForm.StartPosition;

                // && binds tighter than ||, so the form is maximized when it has a maximize box
                // and either it was saved maximized, or it is the main form with no saved
                // position.
                if (OwnerForm.MaximizeBox && (location?.WindowState == FormWindowState.Maximized || OwnerForm == VspFormManager.MainForm && (location == null || location.Position == null)))
                {
                    formWindowState = FormWindowState.Maximized;
                }
                else
                {
                    formWindowState = FormWindowState.Normal;

                    // Only sizable borders take the saved size; fixed-border forms keep their
                    // designed size.
                    if ((OwnerForm.FormBorderStyle == FormBorderStyle.SizableToolWindow || OwnerForm.FormBorderStyle == FormBorderStyle.Sizable) &&
                        location?.Size != null)
                    {
                        formSize = location.Size.Value;
                    }

                    // Only Dialog and Alone forms are repositioned here. Other show types keep
                    // their current location, which is still clamped below.
                    if (Params.ShowType == VspFormShowTypeEnum.Dialog || Params.ShowType == VspFormShowTypeEnum.Alone)
                    {
                        // A dialog or standalone form left at WindowsDefaultLocation is centered
                        // over its parent, provided a main form exists and is not this form.
                        if (formStartPosition == FormStartPosition.WindowsDefaultLocation && Params.ShowType != VspFormShowTypeEnum.Mdi && VspFormManager.MainForm != null && VspFormManager.MainForm != OwnerForm)
                        {
                            formStartPosition = FormStartPosition.CenterParent;
                        }

                        if (formStartPosition == FormStartPosition.CenterScreen)
                        {
                            // Centres on the chosen screen. For example, a screen at X 1920 and
                            // width 1920 with a form 800 wide gives X = 1920 + 560 = 2480.
                            formLocation = new Point(screen.Bounds.X + (screen.Bounds.Size.Width - formSize.Width) / 2, screen.Bounds.Y + (screen.Bounds.Size.Height - formSize.Height) / 2);
                        }
                        else if (formStartPosition == FormStartPosition.CenterParent)
                        {
                            Rectangle bounds;

                            // The parent is, in order of preference: the previous form when it is
                            // a visible, non-minimized top-level form; its MDI parent under the
                            // same conditions; the main form; and finally the chosen screen.
                            if (Params.PreviousForm != null && !Params.PreviousForm.IsMdiChild && Params.PreviousForm.Visible && Params.PreviousForm.WindowState != FormWindowState.Minimized)
                            {
                                bounds = Params.PreviousForm.Bounds;
                            }
                            else if (Params.PreviousForm != null && Params.PreviousForm.IsMdiChild && Params.PreviousForm.MdiParent != null && Params.PreviousForm.MdiParent.Visible && Params.PreviousForm.MdiParent.WindowState != FormWindowState.Minimized)
                            {
                                bounds = Params.PreviousForm.MdiParent.Bounds;
                            }
                            else if (VspFormManager.MainForm != null && VspFormManager.MainForm.Visible && VspFormManager.MainForm.WindowState != FormWindowState.Minimized)
                            {
                                bounds = VspFormManager.MainForm.Bounds;
                            }
                            else
                            {
                                bounds = screen.Bounds;
                            }

                            formLocation = new Point(bounds.X + (bounds.Size.Width - formSize.Width) / 2, bounds.Y + (bounds.Size.Height - formSize.Height) / 2);
                        }
                        else
                        {
                            // A saved position wins. Otherwise a dialog is centered using the main
                            // form's client size alone, not offset by the main form's location.
                            // For example, a 1600x900 client area and an 800x600 form give (400,
                            // 150). A standalone form is centered on the chosen screen.
                            if (location?.Position != null)
                            {
                                formLocation = location.Position.Value;
                            }
                            else if (Params.ShowType == VspFormShowTypeEnum.Dialog && VspFormManager.MainForm != null)
                            {
                                formLocation = new Point((VspFormManager.MainForm.ClientSize.Width - formSize.Width) / 2, (VspFormManager.MainForm.ClientSize.Height - formSize.Height) / 2);
                            }
                            else if (Params.ShowType == VspFormShowTypeEnum.Alone)
                            {
                                formLocation = new Point(screen.Bounds.X + (screen.Bounds.Size.Width - formSize.Width) / 2, screen.Bounds.Y + (screen.Bounds.Size.Height - formSize.Height) / 2);
                            }
                        }
                    }
                }

                // A sizable form is moved to the chosen screen's origin first, so maximizing
                // happens on that screen. The element restore then runs and the method returns,
                // which skips clamping. A non-sizable form falls through, and its window state is
                // never changed below.
                if (formWindowState == FormWindowState.Maximized)
                {
                    if (OwnerForm.FormBorderStyle == FormBorderStyle.SizableToolWindow || OwnerForm.FormBorderStyle == FormBorderStyle.Sizable)
                    {
                        OwnerForm.Location = new Point(screen.Bounds.X, screen.Bounds.Y);
                        OwnerForm.WindowState = FormWindowState.Maximized;
                        LoadConfiguratonElements();
                        return;
                    }
                }


                // Clamps only the left and top edges to the smallest X and Y across all screens.
                // For example, with screens at X -1920 and 0, a saved X of -2500 becomes -1920.
                // Positions past the right or bottom edge are left as they are.
                int minX = Screen.AllScreens.Length > 0 ? Screen.AllScreens.Min(c => c.Bounds.X) : 0;
                int minY = Screen.AllScreens.Length > 0 ? Screen.AllScreens.Min(c => c.Bounds.Y) : 0;

                if (formLocation.X < minX || formLocation.Y < minY)
                {
                    formLocation = new Point(minX <= formLocation.X ? formLocation.X : minX, minY <= formLocation.Y ? formLocation.Y : minY);
                }

                // Location, size and state are assigned only when they differ from the current
                // values.
                if (OwnerForm.Location != formLocation)
                {
                    OwnerForm.Location = formLocation;
                }

                // Size and window state are applied only to sizable forms, matching the check that
                // chose the saved size.
                if (OwnerForm.FormBorderStyle == FormBorderStyle.SizableToolWindow || OwnerForm.FormBorderStyle == FormBorderStyle.Sizable)
                {
                    if (OwnerForm.Size != formSize)
                    {
                        OwnerForm.Size = formSize;
                    }

                    if (OwnerForm.WindowState != formWindowState)
                    {
                        OwnerForm.WindowState = formWindowState;
                    }
                }
            }

            LoadConfiguratonElements();
        }

        /// <summary>
        /// Gathers the controls that can hold settings from the form, from each dock manager's
        /// constant panels and from each popup including the popup itself, then restores each one.
        /// Each dock layout is restored before its panels are searched.
        /// </summary>
        private void LoadConfiguratonElements()
        {
            // Uses the same need and skip type lists as SaveConfiguratonElements, so load and save
            // visit the same kinds of controls.
            var allControls = VspFormCommonHelper.GetAllChildControlsByType(OwnerForm, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes);

            foreach (var dockManagerBag in DockManagerBags)
            {
                LoadDockManager(dockManagerBag);

                foreach (var dockPanel in dockManagerBag.ConstPanels)
                {
                    allControls.AddRange(VspFormCommonHelper.GetAllChildControlsByType(dockPanel, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes));
                }
            }

            foreach (var popupContainerControl in PopupContainerControls)
            {
                allControls.Add(popupContainerControl);
                allControls.AddRange(VspFormCommonHelper.GetAllChildControlsByType(popupContainerControl, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes));
            }

            if (allControls.Count > 0)
            {
                foreach (var c in allControls)
                {
                    LoadConfiguratonElement(c);
                }
            }
        }

        /// <summary>
        /// On the first call, the current in-code layout is captured as a baseline. A saved layout
        /// is applied only if every constant panel's ID appears in it, otherwise it is ignored.
        /// After a restore, the docking options and per-panel options from the baseline are written
        /// back, so values from the saved layout never override them. bool.Parse throws on any
        /// value other than true or false.
        /// </summary>
        internal void LoadDockManager(DockManagerBag dockManagerBag)
        {
            if (dockManagerBag.DockManagerDataForResotore == null)
            {
                dockManagerBag.DockManagerDataForResotore = new VspFormConfigurationDockManager();
                SaveDockManager(dockManagerBag, dockManagerBag.DockManagerDataForResotore);
            }

            var data = FormConfiguration.GetElementByName<VspFormConfigurationDockManager>(dockManagerBag.Name, false);

            if (data != null)
            {
                var Ids = data.GetPanelIds();
                if (dockManagerBag.ConstPanels.All(it => Ids.Contains(it.ID)))
                {
                    LoadDockManager(dockManagerBag, data);

                    // The baseline XML is read only when its root is an XtraSerializer element
                    // written by a dock manager, identified by its application attribute.
                    if (dockManagerBag.DockManagerDataForResotore?.Layout != null &&
                        dockManagerBag.DockManagerDataForResotore.Layout.Name == "XtraSerializer")
                    {
                        var xApp = dockManagerBag.DockManagerDataForResotore.Layout.Attribute("application");
                        if (xApp != null)
                        {
                            if (xApp.Value == "DockManager" || xApp.Value == "XRDesignDockManager")
                            {
                                foreach (var xProperty in dockManagerBag.DockManagerDataForResotore.Layout.Elements("property"))
                                {
                                    var xName1 = xProperty.Attribute("name");
                                    if (xName1 != null)
                                    {
                                        if (xName1.Value == "DockingOptions")
                                        {
                                            XElement xPropValue;
                                            XAttribute xName2;
                                            if ((xPropValue = xProperty.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ShowAutoHideButton")) != null)
                                            {
                                                dockManagerBag.DockManager.DockingOptions.ShowAutoHideButton = bool.Parse(xPropValue.Value);
                                            }

                                            if ((xPropValue = xProperty.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ShowCloseButton")) != null)
                                            {
                                                dockManagerBag.DockManager.DockingOptions.ShowCloseButton = bool.Parse(xPropValue.Value);
                                            }

                                            if ((xPropValue = xProperty.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "FloatOnDblClick")) != null)
                                            {
                                                dockManagerBag.DockManager.DockingOptions.FloatOnDblClick = bool.Parse(xPropValue.Value);
                                            }
                                        }
                                        else if (xName1.Value == "Panels")
                                        {
                                            // Each serialized panel is matched to a live panel by
                                            // its ID property, parsed as a hyphenated GUID. A
                                            // value that fails to parse matches no panel, and that
                                            // entry is skipped.
                                            foreach (var xPanel in xProperty.Elements("property"))
                                            {
                                                XElement xPanelID;
                                                XAttribute xName2;
                                                if ((xPanelID = xPanel.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ID")) != null)
                                                {
                                                    Guid panelId;
                                                    DockPanel panel = dockManagerBag.DockManager.Panels.FirstOrDefault(it => Guid.TryParseExact(xPanelID.Value, "D", out panelId) && it.ID == panelId);
                                                    if (panel != null)
                                                    {
                                                        XElement xPropItem;
                                                        XElement xPropValue;
                                                        // Only options present in the baseline are
                                                        // reapplied; a missing property leaves the panel's
                                                        // current value in place.
                                                        if ((xPropItem = xPanel.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "Options")) != null)
                                                        {
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowFloating")) != null)
                                                            {
                                                                panel.Options.AllowFloating = bool.Parse(xPropValue.Value);
                                                            }

                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockLeft")) != null)
                                                            {
                                                                panel.Options.AllowDockLeft = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockRight")) != null)
                                                            {
                                                                panel.Options.AllowDockRight = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockTop")) != null)
                                                            {
                                                                panel.Options.AllowDockTop = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockBottom")) != null)
                                                            {
                                                                panel.Options.AllowDockBottom = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockFill")) != null)
                                                            {
                                                                panel.Options.AllowDockFill = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "AllowDockAsTabbedDocument")) != null)
                                                            {
                                                                panel.Options.AllowDockAsTabbedDocument = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ShowMaximizeButton")) != null)
                                                            {
                                                                panel.Options.ShowMaximizeButton = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ShowAutoHideButton")) != null)
                                                            {
                                                                panel.Options.ShowAutoHideButton = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "ShowCloseButton")) != null)
                                                            {
                                                                panel.Options.ShowCloseButton = bool.Parse(xPropValue.Value);
                                                            }
                                                            if ((xPropValue = xPropItem.Elements().FirstOrDefault(c => c.Name == "property" && (xName2 = c.Attribute("name")) != null && xName2.Value == "FloatOnDblClick")) != null)
                                                            {
                                                                panel.Options.FloatOnDblClick = bool.Parse(xPropValue.Value);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays a stored layout XElement through a memory stream into the dock manager; with no
        /// layout, nothing changes.
        /// </summary>
        private void LoadDockManager(DockManagerBag dockManagerBag, VspFormConfigurationDockManager dockManagerData)
        {
            if (dockManagerData.Layout != null)
            {
                using (var stream = new MemoryStream())
                {
                    dockManagerData.Layout.Save(stream);
                    stream.Position = 0;
                    dockManagerBag.DockManager.RestoreLayoutFromStream(stream);
                }
            }
        }

        /// <summary>
        /// Popups get their saved popup size and split containers their saved splitter position
        /// when one was stored. Grids and tree lists are restored only after their data is loaded,
        /// when loading configuration is allowed and when they already have columns, because saved
        /// columns are matched by name against the existing ones.
        /// </summary>
        internal void LoadConfiguratonElement(Control control)
        {
            if (control is PopupContainerControl popupContainerControl)
            {
                var data = FormConfiguration.GetElementByName<VspFormConfigurationPopupContainerControl>(VspFormCommonHelper.GetFullControlName(popupContainerControl), false);

                if (data != null)
                {
                    popupContainerControl.PopupContainerProperties.PopupFormSize = data.PopupFormSize;
                }
            }
            else if (control is SplitContainerControl splitContainerControl)
            {
                var data = FormConfiguration.GetElementByName<VspFormConfigurationSplitContainerControl>(VspFormCommonHelper.GetFullControlName(splitContainerControl), false);

                if (data != null)
                {
                    if (data.SplitterPosition.HasValue)
                    {
                        splitContainerControl.SplitterPosition = data.SplitterPosition.Value;
                    }
                }
            }
            else if (control is IDataLoaded dataLoaded)
            {
                if (dataLoaded.IsDataLoaded)
                {
                    if (dataLoaded.AllowLoadConfiguration)
                    {
                        if (control is VspGridControl gridControl)
                        {
                            if (gridControl.MainView is GridView gridView)
                            {
                                if (gridView.Columns.Count > 0)
                                {
                                    var data = FormConfiguration.GetElementByName<VspFormConfigurationGridControl>(VspFormCommonHelper.GetFullControlName(gridControl), false);
                                    if (data != null)
                                    {
                                        LoadGridControlColumns(gridView, data);
                                    }
                                }
                            }
                        }
                        else if (control is VspTreeList treeList)
                        {
                            if (treeList.Columns.Count > 0)
                            {
                                var data =
                                    FormConfiguration.GetElementByName<VspFormConfigurationTreeList>(VspFormCommonHelper.GetFullControlName(treeList), false);
                                if (data != null)
                                {
                                    LoadTreeListColumns(treeList, data);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saved columns are ordered hidden first (false sorts before true), then by visible index
        /// with null first, so visible columns get their positions one by one in ascending order.
        /// For example, saved A at 0 and B at 1 move A to 0, then B to 1. The view is locked during
        /// this pass.
        /// </summary>
        internal static void LoadGridControlColumns(GridView gridView, ConfigurationElementWithColumns data)
        {
            GridColumn gridColumn;

            var configurationElementColumns = data.Columns.OrderBy(c => c.Visible).ThenBy(c => c.VisibleIndex).ToArray();

            // Visibility and order are applied only when every saved column still exists in the
            // view. If one has been removed, the designed layout is kept and only widths are
            // restored.
            bool needSetVisibles = configurationElementColumns.Length > 0 && configurationElementColumns.All(c => gridView.Columns.ColumnByName(c.Name) != null);

            if (configurationElementColumns.Length > 0)
            {
                gridView.BeginUpdate();
                foreach (var columnData in configurationElementColumns)
                {
                    if ((gridColumn = gridView.Columns.ColumnByName(columnData.Name)) != null)
                    {
                        if (needSetVisibles)
                        {
                            if (columnData.Visible)
                            {
                                // A saved-visible column is shown and positioned when the user may
                                // show or hide it, or when it is already visible; a negative or
                                // missing saved index leaves its position as is.
                                if (gridColumn.OptionsColumn.AllowShowHide || (gridColumn.Visible && columnData.Visible))
                                {
                                    if (columnData.VisibleIndex.HasValue)
                                    {
                                        if (columnData.VisibleIndex.Value >= 0)
                                        {
                                            if (gridColumn.VisibleIndex != columnData.VisibleIndex.Value)
                                            {
                                                gridColumn.VisibleIndex = columnData.VisibleIndex.Value;
                                            }
                                        }
                                    }

                                    gridColumn.Visible = columnData.Visible;
                                }
                            }

                            // A saved-hidden column is hidden only if the user may show or hide
                            // it, so columns locked as visible stay visible.
                            if (!columnData.Visible)
                            {
                                if (gridColumn.OptionsColumn.AllowShowHide)
                                {
                                    gridColumn.Visible = columnData.Visible;
                                }
                            }
                        }

                        // Width is restored only when resizing is allowed and the saved width is
                        // present and not negative.
                        if (gridColumn.OptionsColumn.AllowSize)
                        {
                            if (columnData.Width.HasValue)
                            {
                                if (columnData.Width.Value >= 0)
                                {
                                    if (gridColumn.Width != columnData.Width.Value)
                                    {
                                        gridColumn.Width = columnData.Width.Value;
                                    }
                                }
                            }
                        }
                    }
                }
                gridView.EndUpdate();
            }

            // Sorting is rebuilt from entries with a non-negative sort index and a real sort
            // order, taken in ascending index. Existing sorting is cleared first, and the focused
            // row handle is captured and then reselected and refocused.
            var sortedColumnData = data.Columns.Where(c => c.SortIndex != null && c.SortIndex >= 0 && c.SortOrder != SortOrder.None).OrderBy(c => c.SortIndex.Value).ToList();

            if (sortedColumnData.Count > 0)
            {
                gridView.BeginSort();

                int focusedRowHandle = gridView.FocusedRowHandle;

                if (gridView.SortedColumns.Any())
                {
                    gridView.ClearSorting();
                }

                foreach (var columnData in sortedColumnData)
                {
                    if ((gridColumn = gridView.Columns.ColumnByName(columnData.Name)) != null)
                    {
                        gridColumn.SortOrder = columnData.SortOrder.WinSortToDxSort();
                    }
                }

                gridView.ClearSelection();
                gridView.SelectRow(focusedRowHandle);
                gridView.FocusedRowHandle = focusedRowHandle;

                gridView.EndSort();
            }
        }

        /// <summary>
        /// Same procedure as the grid version, with AllowMoveToCustomizationForm used as the show
        /// and hide permission, no update lock around the column pass, sort order copied without
        /// conversion, and the focused node kept instead of a row handle.
        /// </summary>
        internal static void LoadTreeListColumns(DevExpress.XtraTreeList.TreeList treeList, ConfigurationElementWithColumns data)
        {
            TreeListColumn treeListColumn;

            var configurationElementColumns = data.Columns.OrderBy(c => c.Visible).ThenBy(c => c.VisibleIndex).ToArray();

            bool needSetVisibles = configurationElementColumns.Length > 0 && configurationElementColumns.All(c => treeList.Columns.ColumnByName(c.Name) != null);

            foreach (var columnData in configurationElementColumns)
            {
                if ((treeListColumn = treeList.Columns.ColumnByName(columnData.Name)) != null)
                {
                    if (needSetVisibles)
                    {
                        if (columnData.Visible)
                        {
                            if (treeListColumn.OptionsColumn.AllowMoveToCustomizationForm || (treeListColumn.Visible && columnData.Visible))
                            {
                                if (columnData.VisibleIndex.HasValue)
                                {
                                    if (columnData.VisibleIndex.Value >= 0)
                                    {
                                        if (treeListColumn.VisibleIndex != columnData.VisibleIndex.Value)
                                        {
                                            treeListColumn.VisibleIndex = columnData.VisibleIndex.Value;
                                        }
                                    }
                                }

                                treeListColumn.Visible = columnData.Visible;
                            }
                        }

                        if (!columnData.Visible)
                        {
                            if (treeListColumn.OptionsColumn.AllowMoveToCustomizationForm)
                            {
                                treeListColumn.Visible = columnData.Visible;
                            }
                        }
                    }

                    if (treeListColumn.OptionsColumn.AllowSize)
                    {
                        if (columnData.Width.HasValue)
                        {
                            if (columnData.Width.Value >= 0)
                            {
                                if (treeListColumn.Width != columnData.Width.Value)
                                {
                                    treeListColumn.Width = columnData.Width.Value;
                                }
                            }
                        }
                    }
                }
            }

            var sortedColumnData = data.Columns.Where(c => c.SortIndex != null && c.SortIndex >= 0 && c.SortOrder != SortOrder.None).OrderBy(c => c.SortIndex.Value).ToList();

            if (sortedColumnData.Count > 0)
            {
                treeList.BeginSort();

                var focusedNode = treeList.FocusedNode;

                if (treeList.SortedColumnCount > 0)
                {
                    treeList.ClearSorting();
                }

                foreach (var columnData in sortedColumnData)
                {
                    if ((treeListColumn = treeList.Columns.ColumnByName(columnData.Name)) != null)
                    {
                        treeListColumn.SortOrder = columnData.SortOrder;
                    }
                }

                treeList.ClearSelection();
                treeList.SelectNode(focusedNode);
                treeList.FocusedNode = focusedNode;

                treeList.EndSort();
            }
        }

        /// <summary>
        /// Forced save: elements are written even when SaveBounds is off.
        /// </summary>
        internal void SaveConfiguraton()
        {
            SaveConfiguraton(true);
        }

        /// <summary>
        /// With force false and SaveBounds off, nothing is saved at all. Otherwise the manager's
        /// stored configuration is reloaded and the cached FormConfiguration is refetched, so this
        /// form's changes are merged into the latest stored data. After that come bounds when
        /// enabled, then elements, then the form's callback, and finally the write to storage.
        /// </summary>
        internal void SaveConfiguraton(bool force)
        {
            if (Params == null || ((IVspForm)(OwnerForm)).ConfigurationOptions == null)
            {
                return;
            }

            if (!force && !((IVspForm)OwnerForm).ConfigurationOptions.SaveBounds)
            {
                return;
            }

            VspFormManager.LoadConfiguration();

            formConfiguration = VspFormManager.GetFormConfiguration(OwnerForm, true);

            if (((IVspForm)OwnerForm).ConfigurationOptions.SaveBounds)
            {
                var location = formConfiguration.GetLocation(Params.ShowType, true);

                Point? bounsPosition = null;
                Size? bounsSize = null;

                // Reading Handle on a disposed form throws ObjectDisposedException. The method
                // then returns before saving bounds, elements or the file.
                try
                {
                    var screen = Screen.FromHandle(OwnerForm.Handle);
                    if (screen != null)
                    {
                        location.ScreenDeviceName = VspFormManager.GetNormalScreenDeviceName(screen);
                    }
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                // Position is stored only when the start position is not centered, and size only
                // for sizable borders. Anything not stored stays null, so LoadConfiguraton
                // recomputes it. A maximized form stores neither.
                switch (OwnerForm.WindowState)
                {
                    case FormWindowState.Maximized:
                        location.WindowState = FormWindowState.Maximized;
                        break;
                    case FormWindowState.Normal:
                        location.WindowState = FormWindowState.Normal;

                        if (OwnerForm.StartPosition != FormStartPosition.CenterParent &&
                            OwnerForm.StartPosition != FormStartPosition.CenterScreen)
                        {
                            bounsPosition = OwnerForm.Location;
                        }
                        if (OwnerForm.FormBorderStyle == FormBorderStyle.SizableToolWindow ||
                            OwnerForm.FormBorderStyle == FormBorderStyle.Sizable)
                        {
                            bounsSize = OwnerForm.Size;
                        }
                        break;
                    // A minimized form is saved as the state it had before minimizing, Maximized
                    // or otherwise Normal, with the recorded pre-minimize bounds or, if none were
                    // recorded, the form's RestoreBounds.
                    case FormWindowState.Minimized:
                        location.WindowState = BeforeMinimizeWindowState.HasValue && BeforeMinimizeWindowState.Value == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

                        if (OwnerForm.StartPosition != FormStartPosition.CenterParent &&
                            OwnerForm.StartPosition != FormStartPosition.CenterScreen)
                        {
                            bounsPosition = BeforeMinimizeBounds.HasValue ? BeforeMinimizeBounds.Value.Location : OwnerForm.RestoreBounds.Location;
                        }

                        if (OwnerForm.FormBorderStyle == FormBorderStyle.SizableToolWindow ||
                        OwnerForm.FormBorderStyle == FormBorderStyle.Sizable)
                        {
                            bounsSize = BeforeMinimizeBounds.HasValue ? BeforeMinimizeBounds.Value.Size : OwnerForm.RestoreBounds.Size;
                        }

                        break;
                }
                // Null values are written on purpose, clearing any position or size saved earlier.
                location.Position = bounsPosition;
                location.Size = bounsSize;
            }

            SaveConfiguratonElements();

            FormActionOnSaveConfiguration();

            VspFormManager.SaveConfiguration();
        }

        /// <summary>
        /// Mark and sweep: takes a snapshot of the existing elements, removes from it each element
        /// the save pass touches, and then deletes whatever is left. Settings for controls that no
        /// longer exist are dropped this way. Dock managers are saved before their panels are
        /// searched, as in the load path.
        /// </summary>
        public void SaveConfiguratonElements()
        {
            var oldElements = FormConfiguration.Elements.ToList();
            ConfigurationElement data;

            var allControls = VspFormCommonHelper.GetAllChildControlsByType(OwnerForm, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes);

            foreach (var dockManagerBag in DockManagerBags)
            {
                if ((data = this.SaveDockManager(dockManagerBag)) != null)
                {
                    oldElements.Remove(data);
                }

                foreach (var dockPanel in dockManagerBag.ConstPanels)
                {
                    allControls.AddRange(VspFormCommonHelper.GetAllChildControlsByType(dockPanel, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes));
                }
            }

            foreach (var popupContainerControl in PopupContainerControls)
            {
                allControls.Add(popupContainerControl);
                allControls.AddRange(VspFormCommonHelper.GetAllChildControlsByType(popupContainerControl, ConfigurationElementNeedTypes, ConfigurationElementSkipTypes));
            }

            if (allControls.Count > 0)
            {
                foreach (var control in allControls)
                {
                    if ((data = SaveConfiguratonElement(control)) != null)
                    {
                        oldElements.Remove(data);
                    }
                }
            }

            if (oldElements.Count > 0)
            {
                FormConfiguration.Elements.RemoveAll(c => oldElements.Contains(c));
            }
        }

        /// <summary>
        /// Creates the element if it is missing and returns it, so the caller can mark it as still
        /// in use.
        /// </summary>
        internal ConfigurationElement SaveDockManager(DockManagerBag dockManagerBag)
        {
            var data = FormConfiguration.GetElementByName<VspFormConfigurationDockManager>(dockManagerBag.Name, true);
            SaveDockManager(dockManagerBag, data);

            return data;
        }

        /// <summary>
        /// Serializes the live dock layout into an XElement. The same method also captures the
        /// baseline that LoadDockManager reapplies options from.
        /// </summary>
        internal static void SaveDockManager(DockManagerBag dockManagerBag, VspFormConfigurationDockManager data)
        {
            using (var stream = new MemoryStream())
            {
                dockManagerBag.DockManager.SaveLayoutToStream(stream);
                stream.Position = 0;
                data.Layout = XElement.Load(stream);
            }
        }

        /// <summary>
        /// Returns the element written or kept for this control, or null. A null result lets
        /// SaveConfiguratonElements delete any older element for the control, which happens for
        /// example with a grid whose main view is not a GridView.
        /// </summary>
        internal ConfigurationElement SaveConfiguratonElement(Control control)
        {
            ConfigurationElement result = null;

            if (control is PopupContainerControl popupContainerControl)
            {
                var data = FormConfiguration.GetElementByName<VspFormConfigurationPopupContainerControl>(VspFormCommonHelper.GetFullControlName(popupContainerControl), true);
                data.PopupFormSize = popupContainerControl.PopupContainerProperties.PopupFormSize;

                result = data;
            }
            else if (control is SplitContainerControl splitContainerControl)
            {
                var data = FormConfiguration.GetElementByName<VspFormConfigurationSplitContainerControl>(VspFormCommonHelper.GetFullControlName(splitContainerControl), true);
                data.SplitterPosition = splitContainerControl.SplitterPosition;

                result = data;
            }
            else if (control is IDataLoaded dataLoaded)
            {
                if (dataLoaded.IsDataLoaded &&
                    dataLoaded.AllowSaveConfiguration)
                {
                    if (control is VspGridControl gridControl)
                    {
                        if (gridControl.MainView is GridView gridView)
                        {
                            var data = FormConfiguration.GetElementByName<VspFormConfigurationGridControl>(VspFormCommonHelper.GetFullControlName(gridControl), true);
                            SaveControlWithColumns(gridView, data);

                            result = data;
                        }
                    }
                    else if (control is VspTreeList treeList)
                    {
                        var data = FormConfiguration.GetElementByName<VspFormConfigurationTreeList>(VspFormCommonHelper.GetFullControlName(treeList), true);
                        SaveControlWithColumns(treeList, data);

                        result = data;
                    }
                }
                else
                {
                    // When data isn't loaded or saving is not allowed, the existing element is
                    // only looked up, so it survives the sweep unchanged instead of being lost.
                    result = FormConfiguration.GetElementByName(VspFormCommonHelper.GetFullControlName(control));
                }
            }

            return result;
        }

        /// <summary>
        /// Mark and sweep on columns: every column entry not returned by SaveColumn is removed. If
        /// controlView is neither a GridView nor a TreeList, all saved columns are removed.
        /// </summary>
        internal static void SaveControlWithColumns(object controlView, ConfigurationElementWithColumns data)
        {
            var oldColumnsData = data.Columns.ToList();

            Array columns = null;
            if (controlView is GridView gridView)
            {
                var configurationColumns = gridView.Columns.Cast<GridColumn>().OrderBy(c => c.Visible).ThenBy(c => c.VisibleIndex).ToArray();
                columns = configurationColumns;
            }
            else if (controlView is DevExpress.XtraTreeList.TreeList treeList)
            {
                var visibleColumns = treeList.Columns.Cast<TreeListColumn>().OrderBy(c => c.Visible).ThenBy(c => c.VisibleIndex).ToArray();
                columns = visibleColumns;
            }

            if (columns != null)
            {
                ConfigurationElementColumn oldColumnData;

                foreach (var column in columns)
                {
                    if ((oldColumnData = SaveColumn(data, column)) != null)
                    {
                        oldColumnsData.Remove(oldColumnData);
                    }
                }
            }

            if (oldColumnsData.Count > 0)
            {
                data.Columns.RemoveAll(c => oldColumnsData.Contains(c));
            }
        }

        /// <summary>
        /// A column is stored only if it is visible or the user can affect it in some way. A hidden
        /// column with every option off returns null, so its old entry is swept. An index of -1 is
        /// stored as null, and the load path ignores null indexes.
        /// </summary>
        private static ConfigurationElementColumn SaveColumn(ConfigurationElementWithColumns data, object column)
        {
            ConfigurationElementColumn configurationElementColumn = null;

            if (column is GridColumn gridColumn)
            {
                if (gridColumn.OptionsColumn.AllowShowHide ||
                    gridColumn.OptionsColumn.ShowInCustomizationForm || 
                    gridColumn.OptionsColumn.AllowSize || 
                    gridColumn.OptionsColumn.AllowSort != DefaultBoolean.False ||
                    gridColumn.OptionsColumn.AllowMove || 
                    gridColumn.Visible
                    )
                {
                    configurationElementColumn = data.GetGridColumnByName(gridColumn.Name, true);
                    configurationElementColumn.Fixed = gridColumn.Fixed.DxFixedGridToVsp();
                    configurationElementColumn.Width = gridColumn.Width;
                    configurationElementColumn.Visible = gridColumn.Visible;
                    configurationElementColumn.VisibleIndex = gridColumn.VisibleIndex == -1 ? (int?)null : gridColumn.VisibleIndex;
                    configurationElementColumn.SortOrder = gridColumn.SortOrder.DxSortToWinSort();
                    configurationElementColumn.SortIndex = gridColumn.SortIndex == -1 ? (int?)null : gridColumn.SortIndex;
                }
            }
            else if (column is TreeListColumn treeListColumn)
            {
                if (treeListColumn.OptionsColumn.AllowMoveToCustomizationForm ||
                    treeListColumn.OptionsColumn.ShowInCustomizationForm ||
                    treeListColumn.OptionsColumn.AllowSize || 
                    treeListColumn.OptionsColumn.AllowSort ||
                    treeListColumn.OptionsColumn.AllowMove ||
                    treeListColumn.Visible
                    )
                {
                    configurationElementColumn = data.GetGridColumnByName(treeListColumn.Name, true);
                    configurationElementColumn.Fixed = treeListColumn.Fixed.DxFixedTreeToVsp();
                    configurationElementColumn.Width = treeListColumn.Width;
                    configurationElementColumn.Visible = treeListColumn.Visible;
                    configurationElementColumn.VisibleIndex = treeListColumn.VisibleIndex == -1 ? (int?)null : treeListColumn.VisibleIndex;
                    configurationElementColumn.SortOrder = treeListColumn.SortOrder;
                    configurationElementColumn.SortIndex = treeListColumn.SortIndex == -1 ? (int?)null : treeListColumn.SortIndex;
                }
            }

            return configurationElementColumn;
        }

        /// <summary>
        /// Queues the delegate on the form's UI thread without waiting.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return OwnerForm.BeginInvoke(method, args);
        }

        /// <summary>
        /// Waits for a BeginInvoke call to finish and returns its result.
        /// </summary>
        public object EndInvoke(IAsyncResult result)
        {
            return OwnerForm.EndInvoke(result);
        }

        /// <summary>
        /// Runs the delegate on the form's UI thread and blocks until it completes.
        /// </summary>
        public object Invoke(Delegate method, object[] args)
        {
            return OwnerForm.Invoke(method, args);
        }

        /// <summary>
        /// Control types that the load and save walks pass to
        /// VspFormCommonHelper.GetAllChildControlsByType as the types to collect.
        /// </summary>
        internal static Type[] ConfigurationElementNeedTypes { get; private set; } = new Type[] { typeof(VspDataControl), typeof(VspGridControl), typeof(VspTreeList), typeof(VspSplitContainerControl) };
        /// <summary>
        /// Types passed to the same helper as the types to leave out of the walks.
        /// </summary>
        internal static Type[] ConfigurationElementSkipTypes { get; private set; } = new Type[] { typeof(VspDataControlGridBase), typeof(VspDataControlTree) };
    }
}
