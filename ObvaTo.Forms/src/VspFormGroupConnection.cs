/*
 * Shows a dialog that creates or edits one group connection tied to a system node, working in its
 * own XPO unit of work. OnLoadData checks rights, reloads the passed objects into that session or
 * builds a new group, hands the group to the embedded connection control, then subscribes to data
 * and rights events. IsDataLoaded, set at the end of loading, lets name edits update the title.
 * Saving copies the name into the control, lets it validate and save, then commits. Losing rights
 * or the group being removed elsewhere closes the form.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormGroupConnection : VspDataForm
    {
        /// <summary>
        /// Both hold instances from this form's Session, assigned in OnLoadData; either stays null
        /// if no matching object was passed and the form is not opened for a new group.
        /// </summary>
        private DbSystemNode SystemNode;
        private DbGroupConnection GroupConnection;

        /// <summary>
        /// The only navigation entry, and the panel holding the tree is hidden, so the user never
        /// sees it.
        /// </summary>
        private TreeListNode nodeMain;

        private IContainer components;
        private PanelControl panelControl1;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private PanelControl panelControl2;
        private XtraTabControl tabControl;
        private XtraTabPage tabMain;
        private XtraTabPage tabSettings;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList vspNavTreeList1;
        private ImageCollection imagesNav;
        private TextEdit textName;
        private LabelControl labelControl1;
        private GroupControl groupMain;
        private VspGroupConnectionControl groupConnectionControl;
        private ImageCollection imagesEquipType;
        
        public VspFormGroupConnection()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it overrides the designer's True and only the
            // selected tabMain page is visible.
            tabControl.ShowTabHeader = DefaultBoolean.False;
            nodeMain = vspNavTreeList1.AddItem("Настройки", 0);
            vspSplitContainerControl1.Panel1.Visible = false;
            // Capping the editor at the mapped column size keeps a typed name from exceeding what
            // the database field can store.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbGroupConnection.FindMember(nameof(DbGroupConnection.Name)).MappingFieldSize;
        }
        protected override void OnLoadData()
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ConnGroup_Read);
            // A form for a new group needs the add right on top of the read right checked above.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ConnGroup_Add);
            }
            // A fresh unit of work per dialog isolates edits until CommitChanges; closing without
            // commit leaves the database untouched.
            Session = VspClient.Default.CreateUnitOfWork(true);
            // Null entries are skipped; if two objects of the same type are passed, the later one
            // wins.
            for (int i = 0; i < Params.Objects.Length; i++)
            {
                if (Params.Objects[i] == null) continue;
                // Exact type comparison rather than "is", so subclasses of these types are
                // ignored. Objects are reloaded by Id into this form's session so edits belong to
                // it.
                if (Params.Objects[i].GetType() == typeof(DbSystemNode))
                {
                    SystemNode = Session.GetObjectByKey<DbSystemNode>(((DbSystemNode)Params.Objects[i]).Id);
                }
                else if (Params.Objects[i].GetType() == typeof(DbGroupConnection))
                {
                    GroupConnection = Session.GetObjectByKey<DbGroupConnection>(((DbGroupConnection)Params.Objects[i]).Id);
                }
            }
            // For a new group the reloaded GroupConnection is replaced; SystemNode must have been
            // passed in Params.Objects or the group gets no parent node.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                GroupConnection = new DbGroupConnection(Session)
                {
                    SystemNodeId = SystemNode,
                    IsAlone = false,
                };
            }

            // AllowSelectFirstPort is true only for a new group, so the first-port choice is
            // offered only on creation.
            groupConnectionControl.Init(GroupConnection, new Api.Services.GroupConnection.GroupConnectionTypeServiceOptions
            {
                MustBeInGroup = true,
                AllowSelectFirstPort = Params.ReasonType == VspFormReasonTypeEnum.New
            });
            // The control's Props becomes the source of the initial name, after Init has filled it
            // from GroupConnection.
            textName.Text = groupConnectionControl.Props.Name;
            UpdateFormText();
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbGroupConnection);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
            // Applies current rights once before subscribing, so the form starts in the correct
            // read-only state and later changes are handled the same way.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
            // Set last so textName_EditValueChanged ignores the text assignment made during
            // loading.
            IsDataLoaded = true;
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ConnGroup_Read))
            {
                // Result None tells the caller nothing was saved before the form closes.
                Params.Result = VspFormReasonResultEnum.None;
                Close();
            }
            // Losing the add right closes only a form opened for a new group; edit forms stay
            // open.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ConnGroup_Add) && Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                Params.Result = VspFormReasonResultEnum.None;
                Close();
            }
            // Whether the form is read-only depends on the edit right, which is separate from the
            // read and add rights checked above.
            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.ConnGroup_Edit, this);
            // Re-enabled after SetReadOnly so the user can always leave a read-only form.
            butCancel.Enabled = true;
        }

        /// <summary>
        /// Left empty without calling the base, so update notifications trigger nothing here and
        /// the form keeps the values it loaded.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            // Matched by Id because the removed object comes from another session and is a
            // different instance.
            if (objectInfo.Object.GetType() == typeof(DbGroupConnection) && GroupConnection != null && ((DbGroupConnection)objectInfo.Object).Id == GroupConnection.Id)
            {
                // Disabled before closing so a pending save cannot be triggered on a deleted
                // group.
                butOk.Enabled = false;
                Close();
            }
        }

        private void VspFormEquip_Shown(object sender, EventArgs e)
        {
            textName.Focus();
            // Places the caret at the end of the loaded name with nothing selected, so typing
            // appends instead of replacing it.
            textName.Select(textName.Text.Length, 0);
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Example: name "North", Id display on and Id 42 give "Группа - North {Id:42}"; an empty
        /// name with Id display off gives just "Группа".
        /// </summary>
        private void UpdateFormText()
        {
            string text = "Группа";
            if (!textName.Text.IsNullOrWhiteSpace())
            {
                text += $" - {textName.Text}";
            }
            if (VspGlobal.AllowShowIds && GroupConnection != null)
            {
                // Id is shown only when enabled globally; for a new group it is the unsaved
                // object's Id.
                text += " {Id:" + GroupConnection.Id + "}";
            }
            Text = text;
        }

        /// <summary>
        /// Also runs on Enter, since the form's AcceptButton is butOk. The steps run in a fixed
        /// order: empty check, copy into Props, validation, save, commit. Any failed step returns
        /// and leaves the form open with the session uncommitted.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // A name of only whitespace counts as empty.
            if (textName.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textName.Focus();
                return;
            }
            groupConnectionControl.Props.Name = textName.Text;
            // The name is copied into Props before validation so the control validates the value
            // the user typed.
            if (!groupConnectionControl.ValidateData(Session)) return;
            // SaveData writes the control's values into the session object only; nothing reaches
            // the database until CommitChanges below.
            if (!groupConnectionControl.SaveData(GroupConnection)) return;

            // A failed commit is reported and the form stays open, letting the user retry or
            // cancel.
            try
            {
                Session.CommitChanges();
                Close();
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(this, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// EditValueChanged fires as the text changes, so after loading the title follows the name
        /// while the user types.
        /// </summary>
        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                UpdateFormText();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the two image collections created with it, so disposing it releases
            // them along with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a bottom panel holding Save and Cancel, an empty top strip, and a split
        /// container with the navigation tree on the left and the tab control on the right. Cancel
        /// is both the form's CancelButton and has DialogResult Cancel, so Esc closes the dialog
        /// too.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormGroupConnection));
            this.panelControl1 = new PanelControl();
            this.butOk = new SimpleButton();
            this.butCancel = new SimpleButton();
            this.panelControl2 = new PanelControl();
            this.tabControl = new XtraTabControl();
            this.tabMain = new XtraTabPage();
            this.groupMain = new GroupControl();
            this.labelControl1 = new LabelControl();
            this.textName = new TextEdit();
            this.groupConnectionControl = new VspGroupConnectionControl();
            this.tabSettings = new XtraTabPage();
            this.imagesEquipType = new ImageCollection(this.components);
            this.vspSplitContainerControl1 = new VspSplitContainerControl();
            this.vspNavTreeList1 = new VspNavTreeList();
            this.imagesNav = new ImageCollection(this.components);
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.panelControl2)).BeginInit();
            ((ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabMain.SuspendLayout();
            ((ISupportInitialize)(this.groupMain)).BeginInit();
            this.groupMain.SuspendLayout();
            ((ISupportInitialize)(this.textName.Properties)).BeginInit();
            ((ISupportInitialize)(this.imagesEquipType)).BeginInit();
            ((ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            this.vspSplitContainerControl1.SuspendLayout();
            ((ISupportInitialize)(this.vspNavTreeList1)).BeginInit();
            ((ISupportInitialize)(this.imagesNav)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = DockStyle.Bottom;
            this.panelControl1.Location = new Point(0, 496);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(718, 45);
            this.panelControl1.TabIndex = 2;
            // 
            // butOk
            // 
            this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butOk.Image = Properties.Resources.Action_Save;
            this.butOk.Location = new Point(500, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.Image = Properties.Resources.Action_Cancel;
            this.butCancel.Location = new Point(606, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Dock = DockStyle.Top;
            this.panelControl2.Location = new Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new Size(718, 36);
            this.panelControl2.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabPage = this.tabMain;
            this.tabControl.ShowTabHeader = DefaultBoolean.True;
            this.tabControl.Size = new Size(504, 452);
            this.tabControl.TabIndex = 0;
            this.tabControl.TabPages.AddRange(new XtraTabPage[] { this.tabMain, this.tabSettings });
            this.tabControl.TabStop = false;
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.groupMain);
            this.tabMain.Controls.Add(this.groupConnectionControl);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new Size(496, 424);
            this.tabMain.Text = "tabMain";
            // 
            // groupMain
            // 
            this.groupMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupMain.Appearance.BackColor = Color.Transparent;
            this.groupMain.Appearance.Options.UseBackColor = true;
            this.groupMain.Controls.Add(this.labelControl1);
            this.groupMain.Controls.Add(this.textName);
            this.groupMain.Location = new Point(3, 3);
            this.groupMain.Name = "groupMain";
            this.groupMain.Size = new Size(486, 61);
            this.groupMain.TabIndex = 0;
            this.groupMain.Text = "Основные параметры";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new Point(10, 32);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(77, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Наименование:";
            // 
            // textName
            // 
            this.textName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textName.Location = new Point(111, 28);
            this.textName.Name = "textName";
            this.textName.Size = new Size(363, 20);
            this.textName.TabIndex = 1;
            this.textName.EditValueChanged += new EventHandler(this.textName_EditValueChanged);
            // 
            // groupConnectionControl
            // 
            this.groupConnectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupConnectionControl.Appearance.BackColor = Color.Transparent;
            this.groupConnectionControl.Appearance.Options.UseBackColor = true;
            this.groupConnectionControl.AutoScroll = true;
            this.groupConnectionControl.Location = new Point(3, 70);
            this.groupConnectionControl.Name = "groupConnectionControl";
            this.groupConnectionControl.Size = new Size(486, 351);
            this.groupConnectionControl.TabIndex = 1;
            // 
            // tabSettings
            // 
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Size = new Size(496, 424);
            this.tabSettings.Text = "tabSettings";
            // 
            // imagesEquipType
            // 
            this.imagesEquipType.ImageStream = (ImageCollectionStreamer)resources.GetObject("imagesEquipType.ImageStream");
            this.imagesEquipType.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), 0);
            this.imagesEquipType.Images.SetKeyName(0, "EquipType_Common_16x16");
            this.imagesEquipType.InsertImage(Properties.Resources.EquipType_Logika_16x16, "EquipType_Logika_16x16", typeof(Properties.Resources), 1);
            this.imagesEquipType.Images.SetKeyName(1, "EquipType_Logika_16x16");
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = DockStyle.Fill;
            this.vspSplitContainerControl1.Location = new Point(0, 36);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.vspNavTreeList1);
            this.vspSplitContainerControl1.Panel1.MinSize = 100;
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.tabControl);
            this.vspSplitContainerControl1.Panel2.MinSize = 500;
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new Size(718, 460);
            this.vspSplitContainerControl1.SplitterPosition = 200;
            this.vspSplitContainerControl1.TabIndex = 1;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // vspNavTreeList1
            // 
            this.vspNavTreeList1.Dock = DockStyle.Fill;
            this.vspNavTreeList1.Location = new Point(0, 0);
            this.vspNavTreeList1.Name = "vspNavTreeList1";
            this.vspNavTreeList1.RowHeight = 23;
            this.vspNavTreeList1.Size = new Size(196, 452);
            this.vspNavTreeList1.StateImageList = this.imagesNav;
            this.vspNavTreeList1.TabIndex = 0;
            // 
            // imagesNav
            // 
            this.imagesNav.ImageStream = (ImageCollectionStreamer)resources.GetObject("imagesNav.ImageStream");
            this.imagesNav.InsertImage(Properties.Resources.Equip_Properties, "Equip_Properties", typeof(Properties.Resources), 0);
            this.imagesNav.Images.SetKeyName(0, "Equip_Properties");
            // 
            // VspFormGroupConnection
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(718, 541);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new Size(640, 500);
            this.Name = "VspFormGroupConnection";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Группа приборов";
            this.Shown += new EventHandler(this.VspFormEquip_Shown);
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl2)).EndInit();
            ((ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            ((ISupportInitialize)(this.groupMain)).EndInit();
            this.groupMain.ResumeLayout(false);
            this.groupMain.PerformLayout();
            ((ISupportInitialize)(this.textName.Properties)).EndInit();
            ((ISupportInitialize)(this.imagesEquipType)).EndInit();
            ((ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.vspNavTreeList1)).EndInit();
            ((ISupportInitialize)(this.imagesNav)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
