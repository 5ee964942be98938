/*
 * Lets the user choose which portal tabs are shown and which equipment and measure-scheme lists
 * appear on the Info tab, for either the system defaults or one item's override. LoadData stores
 * both settings objects, fills the five tab check boxes and the two list controls from the object
 * being edited, then syncs the enabled state. UpdateControlsEnabled runs on load and whenever the
 * "use system" or Info box changes, and gates the controls by mode, by those two boxes and by the
 * user's edit right. SaveData needs a prior LoadData; it builds a fresh ViewWebProperties through
 * GetViewWeb and writes it back into the same objects, or writes null to drop the override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Settings panel for which portal tabs are shown. It edits either the system defaults or one
    /// item's override, which can fall back to the defaults.
    /// </summary>
    public class VspViewWebSettingsControl : VspUserControl
    {
        /// <summary>
        /// Ссылка на объект, описывающий системные параметры отображения информации в Web
        /// </summary>
        private SystemPropertiesViewWeb propertiesSystem;

        /// <summary>
        /// Ссылка на объект, описывающий переопределенные (пользовательские) параметры отображения информации в Web
        /// </summary>
        private IViewWebProperties propertiesOverride;

        /// <summary>
        /// The five tab check boxes, without checkSystem, so UpdateControlsEnabled can enable or
        /// disable them together.
        /// </summary>
        private Control[] checkControls;

        private IContainer components = null;
        private GroupControl group;
        private CheckEdit checkSystem;
        private CheckEdit checkMap;
        private CheckEdit checkReports;
        private CheckEdit checkEquips;
        private CheckEdit checkMeasureSchemes;
        private CheckEdit checkInfo;
        private GroupControl listCollectionsGroup;
        private XtraTabControl collectionTabs;
        private XtraTabPage equipListTabPage;
        private XtraTabPage msListTabPage;
        private VspListCollectionControl webViewEquipListCollectionControl;
        private VspListCollectionControl webViewMeasureSchemeListCollectionControl;

        public VspViewWebSettingsControl()
        {
            InitializeComponent();
            // Built after InitializeComponent, because the check box fields are null until the
            // designer code creates them.
            checkControls = new Control[]
            {
                this.checkInfo,
                this.checkMeasureSchemes,
                this.checkEquips,
                this.checkReports,
                this.checkMap
            };
        }

        /// <summary>
        /// A null overrideProperties means the system defaults are edited. Otherwise
        /// systemProperties.ViewWeb must not be null when the override has no ViewWeb, because its
        /// flags are copied from it.
        /// </summary>
        public void LoadData(SystemPropertiesViewWeb systemProperties, IViewWebProperties overrideProperties)
        {
            // Both fields are set before any Checked assignment below, because those assignments
            // can raise the CheckedChanged handlers, and the handlers read these fields through
            // UpdateControlsEnabled.
            propertiesSystem = systemProperties;
            propertiesOverride = overrideProperties;

            IViewWebProperties editOverride;

            // Override mode. Without the edit right, the list group is hidden rather than only
            // disabled.
            if(!IsSystemPropertiesMode())
            { 
                this.listCollectionsGroup.Visible = this.IsUserCanEditWebSettings();
                this.checkSystem.Visible = true;

                // Если есть ограничения изменять настройки в веб для приборов
                if (propertiesOverride.ViewWeb != null)
                {
                    this.checkSystem.Checked = false;
                    editOverride = propertiesOverride;
                }
                else
                {
                    this.checkSystem.Checked = true;
                    editOverride = propertiesOverride;
                    // The override object gets a working copy of the system flags with empty
                    // lists, so the boxes show what is in effect. SaveData sets ViewWeb back to
                    // null if "use system" is still checked.
                    editOverride.ViewWeb = new ViewWebProperties
                    {
                        MeasureSchemes = propertiesSystem.ViewWeb.MeasureSchemes,
                        Extra = propertiesSystem.ViewWeb.Extra,
                        Info = propertiesSystem.ViewWeb.Info,
                        Equips = propertiesSystem.ViewWeb.Equips,
                        Map = propertiesSystem.ViewWeb.Map,
                        InfoEquipListIds = new List<int>(),
                        InfoMeasureSchemeListIds = new List<int>()
                    };
                }
            }
            else
            {
                // System mode hides the "use system" box. UpdateControlsEnabled short-circuits on
                // the mode here, so checking it has no effect on enabling.
                this.checkSystem.Visible = false;
                this.checkSystem.Checked = true;
                
                // The system object is edited directly, so its ViewWeb must not be null when the
                // flags are read below.
                editOverride = propertiesSystem;
            }

            // Extra is shown under the checkReports box, so the "Дополнительно" caption maps to
            // the Extra flag.
            this.checkInfo.Checked = editOverride.ViewWeb.Info;
            this.checkMeasureSchemes.Checked = editOverride.ViewWeb.MeasureSchemes;
            this.checkEquips.Checked = editOverride.ViewWeb.Equips;
            this.checkReports.Checked = editOverride.ViewWeb.Extra;
            this.checkMap.Checked = editOverride.ViewWeb.Map;

            // The list controls are loaded only with editing rights or in system mode. GetViewWeb
            // reads them under the same condition, so unloaded controls are never read.
            if (IsSystemPropertiesMode() || IsUserCanEditWebSettings())
            {
                (webViewEquipListCollectionControl).LoadObjects(new EquipListCollectionManager(), editOverride.ViewWeb.InfoEquipListIds);
                (webViewMeasureSchemeListCollectionControl).LoadObjects(new MeasureSchemeListCollectionManager(),
                    editOverride.ViewWeb.InfoMeasureSchemeListIds);
            }

            // Setting Checked above raises CheckedChanged only when the value changes, so this
            // call makes the enabled state match the loaded values in every case.
            UpdateControlsEnabled();

            // Set only after every control has been filled and enabled.
            IsDataLoaded = true;
        }

        private bool IsSystemPropertiesMode()
        {
            // Editing the system defaults is signalled only by a missing override object.
            return propertiesOverride == null;
        }

        private bool IsUserCanEditWebSettings()
        {
            // Queried anew on each call by LoadData, UpdateControlsEnabled and GetViewWeb, so all
            // three follow the client's current rights.
            return VspClient.Default.UserRights.Allow(UserRightEnum.AllowEditWebDisplaySettings);
        }

        private void SetEnabled(IEnumerable<Control> controls, bool enabled)
        {
            // A null element in the sequence would throw here.
            foreach (Control c in controls)
                c.Enabled = enabled;
        }
        
        private void UpdateControlsEnabled()
        {
            // Only controls tagged "properties" are toggled. checkSystem has an empty tag, so it
            // always stays enabled.
            SetEnabled(checkControls.Where(c => c.Tag != null && c.Tag.Equals("properties")), 
                IsSystemPropertiesMode() || !this.checkSystem.Checked);

            // Example: in override mode with the right, "use system" unchecked and Info checked,
            // the tab boxes are enabled and the list group is enabled. Checking "use system"
            // disables all of them.
            if (IsSystemPropertiesMode() || IsUserCanEditWebSettings())
            {
                if (IsSystemPropertiesMode())
                {
                    this.listCollectionsGroup.Enabled = this.checkInfo.Checked;
                }
                else
                {
                    // The lists can be edited only when the override is active and the
                    // "Информация" tab is shown.
                    this.listCollectionsGroup.Enabled = (!this.checkSystem.Checked) && this.checkInfo.Checked;
                }
            }
            else
            {
                this.listCollectionsGroup.Enabled = false;
            }
        }

        /// <summary>
        /// Wired in InitializeComponent, and also fired during LoadData when the assigned value
        /// differs from the current one.
        /// </summary>
        private void checkSystem_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsEnabled();
        }

        private ViewWebProperties GetViewWeb()
        {
            // A new object is built each time, so the object that was stored is replaced on save
            // rather than changed in place.
            ViewWebProperties viewWeb = new ViewWebProperties();

            viewWeb.Info = this.checkInfo.Checked;
            viewWeb.MeasureSchemes = this.checkMeasureSchemes.Checked;
            viewWeb.Equips = this.checkEquips.Checked;
            viewWeb.Extra = this.checkReports.Checked;
            viewWeb.Map = this.checkMap.Checked;

            // In override mode LoadData has already ensured ViewWeb is non-null, so this
            // dereference holds. When the override started out empty, these are the empty lists
            // created at load.
            IViewWebProperties stored = IsSystemPropertiesMode() ? propertiesSystem : propertiesOverride;
            // These are the same list instances the stored object holds, not copies. They stay
            // when the user may not edit lists or Info is off.
            viewWeb.InfoEquipListIds = stored.ViewWeb.InfoEquipListIds;
            viewWeb.InfoMeasureSchemeListIds = stored.ViewWeb.InfoMeasureSchemeListIds;

            if (IsSystemPropertiesMode() || IsUserCanEditWebSettings())
            {
                // The lists are saved only while the Info tab is on. Otherwise the stored list
                // values are kept on the new object.
                if (viewWeb.Info)
                {
                    // The ids currently in the list controls replace the stored lists. An Info box
                    // that is unchecked on save therefore leaves any list edits made earlier
                    // unsaved.
                    viewWeb.InfoEquipListIds = this.webViewEquipListCollectionControl.SaveObjectIds();
                    viewWeb.InfoMeasureSchemeListIds = this.webViewMeasureSchemeListCollectionControl.SaveObjectIds();
                }
            }

            return viewWeb;
        }

        internal ValidateDataResult ValidateData()
        {
            // Always valid, so SaveData always proceeds.
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Returns true after writing. Results land only in the objects passed to LoadData, so
        /// calling this before LoadData dereferences null fields.
        /// </summary>
        internal bool SaveData()
        {
            if (!ValidateData().IsValid)
                return false;

            // Override mode writes to the item object. System mode replaces the system defaults'
            // ViewWeb.
            if (!IsSystemPropertiesMode())
            {
                // Checked "use system" means no override is stored, so null is written instead of
                // the shown flags.
                if (!checkSystem.Checked)
                    propertiesOverride.ViewWeb = GetViewWeb();                
                else
                    propertiesOverride.ViewWeb = null;                
            }
            else
                propertiesSystem.ViewWeb = GetViewWeb();
            
            return true;
        }

        private void checkInfo_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsEnabled();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed resources held in components are released, and only when called through
            // Dispose rather than a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.group = new DevExpress.XtraEditors.GroupControl();
            this.checkMap = new DevExpress.XtraEditors.CheckEdit();
            this.checkReports = new DevExpress.XtraEditors.CheckEdit();
            this.checkEquips = new DevExpress.XtraEditors.CheckEdit();
            this.checkMeasureSchemes = new DevExpress.XtraEditors.CheckEdit();
            this.checkInfo = new DevExpress.XtraEditors.CheckEdit();
            this.checkSystem = new DevExpress.XtraEditors.CheckEdit();
            this.listCollectionsGroup = new DevExpress.XtraEditors.GroupControl();
            this.collectionTabs = new DevExpress.XtraTab.XtraTabControl();
            this.equipListTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.webViewEquipListCollectionControl = new ObvaTo.Forms.VspListCollectionControl();
            this.msListTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.webViewMeasureSchemeListCollectionControl = new ObvaTo.Forms.VspListCollectionControl();
            ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
            this.group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkMap.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReports.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquips.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMeasureSchemes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listCollectionsGroup)).BeginInit();
            this.listCollectionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.collectionTabs)).BeginInit();
            this.collectionTabs.SuspendLayout();
            this.equipListTabPage.SuspendLayout();
            this.msListTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // group
            // 
            this.group.Controls.Add(this.checkMap);
            this.group.Controls.Add(this.checkReports);
            this.group.Controls.Add(this.checkEquips);
            this.group.Controls.Add(this.checkMeasureSchemes);
            this.group.Controls.Add(this.checkInfo);
            this.group.Controls.Add(this.checkSystem);
            this.group.Location = new System.Drawing.Point(0, 0);
            this.group.Name = "group";
            this.group.Size = new System.Drawing.Size(247, 188);
            this.group.TabIndex = 0;
            this.group.Text = "Отображение вкладок в Web";
            // 
            // checkMap
            // 
            this.checkMap.Location = new System.Drawing.Point(14, 158);
            this.checkMap.Name = "checkMap";
            this.checkMap.Properties.AutoWidth = true;
            this.checkMap.Properties.Caption = "Карта";
            this.checkMap.Size = new System.Drawing.Size(51, 17);
            this.checkMap.TabIndex = 8;
            this.checkMap.Tag = "properties";
            // 
            // checkReports
            // 
            this.checkReports.Location = new System.Drawing.Point(14, 132);
            this.checkReports.Name = "checkReports";
            this.checkReports.Properties.AutoWidth = true;
            this.checkReports.Properties.Caption = "Дополнительно";
            this.checkReports.Size = new System.Drawing.Size(100, 17);
            this.checkReports.TabIndex = 8;
            this.checkReports.Tag = "properties";
            // 
            // checkEquips
            // 
            this.checkEquips.Location = new System.Drawing.Point(14, 106);
            this.checkEquips.Name = "checkEquips";
            this.checkEquips.Properties.AutoWidth = true;
            this.checkEquips.Properties.Caption = "Приборы";
            this.checkEquips.Size = new System.Drawing.Size(65, 17);
            this.checkEquips.TabIndex = 8;
            this.checkEquips.Tag = "properties";
            // 
            // checkMeasureSchemes
            // 
            this.checkMeasureSchemes.Location = new System.Drawing.Point(14, 80);
            this.checkMeasureSchemes.Name = "checkMeasureSchemes";
            this.checkMeasureSchemes.Properties.AutoWidth = true;
            this.checkMeasureSchemes.Properties.Caption = "Точки учета";
            this.checkMeasureSchemes.Size = new System.Drawing.Size(83, 17);
            this.checkMeasureSchemes.TabIndex = 8;
            this.checkMeasureSchemes.Tag = "properties";
            // 
            // checkInfo
            // 
            this.checkInfo.Location = new System.Drawing.Point(14, 54);
            this.checkInfo.Name = "checkInfo";
            this.checkInfo.Properties.AutoWidth = true;
            this.checkInfo.Properties.Caption = "Информация";
            this.checkInfo.Size = new System.Drawing.Size(83, 17);
            this.checkInfo.TabIndex = 8;
            this.checkInfo.Tag = "properties";
            this.checkInfo.CheckedChanged += new System.EventHandler(this.checkInfo_CheckedChanged);
            // 
            // checkSystem
            // 
            this.checkSystem.EditValue = true;
            this.checkSystem.Location = new System.Drawing.Point(14, 27);
            this.checkSystem.Name = "checkSystem";
            this.checkSystem.Properties.Caption = "использовать параметры системы";
            this.checkSystem.Size = new System.Drawing.Size(221, 17);
            this.checkSystem.TabIndex = 0;
            this.checkSystem.Tag = "";
            this.checkSystem.CheckedChanged += new System.EventHandler(this.checkSystem_CheckedChanged);
            // 
            // listCollectionsGroup
            // 
            this.listCollectionsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listCollectionsGroup.Controls.Add(this.collectionTabs);
            this.listCollectionsGroup.Location = new System.Drawing.Point(0, 195);
            this.listCollectionsGroup.Name = "listCollectionsGroup";
            this.listCollectionsGroup.Size = new System.Drawing.Size(569, 401);
            this.listCollectionsGroup.TabIndex = 1;
            this.listCollectionsGroup.Text = "Списки для отображения на вкладке \"Информация\" в Web";
            // 
            // collectionTabs
            // 
            this.collectionTabs.Dock = DockStyle.Fill;
            this.collectionTabs.Location = new System.Drawing.Point(4, 19);
            this.collectionTabs.Name = "collectionTabs";
            this.collectionTabs.SelectedTabPage = this.equipListTabPage;
            this.collectionTabs.Size = new System.Drawing.Size(561, 377);
            this.collectionTabs.TabIndex = 0;
            this.collectionTabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.equipListTabPage,
            this.msListTabPage});
            // 
            // equipListTabPage
            // 
            this.equipListTabPage.Controls.Add(this.webViewEquipListCollectionControl);
            this.equipListTabPage.Name = "equipListTabPage";
            this.equipListTabPage.Size = new System.Drawing.Size(553, 349);
            this.equipListTabPage.Text = "Списки приборов";
            // 
            // webViewEquipListCollectionControl
            // 
            this.webViewEquipListCollectionControl.Dock = DockStyle.Fill;
            this.webViewEquipListCollectionControl.ExportFileName = "Document";
            this.webViewEquipListCollectionControl.Location = new System.Drawing.Point(0, 0);
            this.webViewEquipListCollectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.webViewEquipListCollectionControl.LookAndFeel.UseWindowsXPTheme = true;
            this.webViewEquipListCollectionControl.Name = "webViewEquipListCollectionControl";
            this.webViewEquipListCollectionControl.Size = new System.Drawing.Size(553, 349);
            this.webViewEquipListCollectionControl.TabIndex = 1;
            // 
            // msListTabPage
            // 
            this.msListTabPage.Controls.Add(this.webViewMeasureSchemeListCollectionControl);
            this.msListTabPage.Name = "msListTabPage";
            this.msListTabPage.Size = new System.Drawing.Size(553, 349);
            this.msListTabPage.Text = "Списки точек учета";
            // 
            // webViewMeasureSchemeListCollectionControl
            // 
            this.webViewMeasureSchemeListCollectionControl.Dock = DockStyle.Fill;
            this.webViewMeasureSchemeListCollectionControl.ExportFileName = "Document";
            this.webViewMeasureSchemeListCollectionControl.Location = new System.Drawing.Point(0, 0);
            this.webViewMeasureSchemeListCollectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.webViewMeasureSchemeListCollectionControl.LookAndFeel.UseWindowsXPTheme = true;
            this.webViewMeasureSchemeListCollectionControl.Name = "webViewMeasureSchemeListCollectionControl";
            this.webViewMeasureSchemeListCollectionControl.Size = new System.Drawing.Size(553, 349);
            this.webViewMeasureSchemeListCollectionControl.TabIndex = 1;
            // 
            // VspViewWebSettingsControl
            // 
            this.Controls.Add(this.listCollectionsGroup);
            this.Controls.Add(this.group);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspViewWebSettingsControl";
            this.Size = new System.Drawing.Size(572, 599);
            ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
            this.group.ResumeLayout(false);
            this.group.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkMap.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkReports.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquips.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkMeasureSchemes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listCollectionsGroup)).EndInit();
            this.listCollectionsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.collectionTabs)).EndInit();
            this.collectionTabs.ResumeLayout(false);
            this.equipListTabPage.ResumeLayout(false);
            this.msListTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
