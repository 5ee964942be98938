/*
 * A modal picker that links a schema label to one equipment symbol scheme. FillData opens a unit
 * of work, looks up the label's current scheme and the equipment in FItemEquipID, and hands both
 * to the link control as the preselection. Focus changes and double clicks on its tree then go
 * through selectNode, which copies a focused scheme node into the public fields. OK and double
 * click set DialogResult.OK only when both IDs are non-negative, so the caller should read the
 * fields only after that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services.Clients;
using DevExpress.XtraTreeList;
using ObvaTo.Forms.Controls.SymbolSchemes.FormsEditor;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Dialog for picking the equipment symbol scheme that a schema label links to; the caller
    /// reads the chosen values from the public fields after it closes.
    /// </summary>
    public class FormLinkScheme : VspForm
    {
        private SchemaItemLabel FSchemaItem;

        public SchemaItemLabel SchemaItem {
            get => FSchemaItem;
            set => FSchemaItem = value;
        }

        /// <summary>
        /// When false, selectNode returns at once, so the public fields keep whatever they last
        /// held.
        /// </summary>
        private bool FSavingChanges = true;
        /// <summary>
        /// -1 means nothing is chosen; a scheme node sets the type to 1 and fills both IDs.
        /// </summary>
        public int FItemSymbolSchemeType = -1;
        public int FItemSymbolSchemeID = -1;
        /// <summary>
        /// FillData also reads this as the equipment to preselect, so a caller can set it before
        /// FillData.
        /// </summary>
        public int FItemEquipID = -1;

        public bool FGroupAddress;

        public List<EquipSchemes> EquipSchemes = new List<EquipSchemes>();

        private System.ComponentModel.IContainer components;
        private PanelControl panelControl1;
        private VspSymbolSchemeLinkEquipsControl EquipLinkControl;
        private PanelControl panelControl2;
        private SimpleButton OKButton;
        private SimpleButton ButtonCancel;

        public FormLinkScheme()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SchemaItem must be set first, since LinkSchema is read without a null check. Each call
        /// opens a new unit of work and subscribes the tree handlers again.
        /// </summary>
        public void FillData()
        {
            // The lookups below and the data handed to LoadData come from this session.
            Session = VspClient.Default.CreateUnitOfWork(true);

            DbSymbolScheme symbolAddress = null;
            DbEquip equip = null;
            // A LinkSchema or equip ID of -1 means no current link, so null is passed and LoadData
            // gets no preselection.
            if (FSchemaItem.LinkSchema != -1)
                symbolAddress = Session.Query<DbSymbolScheme>().Where(c => c.Id == FSchemaItem.LinkSchema)
                    .FirstOrDefault();

            if (FItemEquipID != -1)
                equip = Session.Query<DbEquip>().Where(c => c.Id == FItemEquipID)
                    .FirstOrDefault();

            EquipLinkControl.LoadData(symbolAddress, equip);
            // Subscribed after LoadData, so any focus change made while loading does not reach
            // selectNode.
            EquipLinkControl.TreeListControl.FocusedNodeChanged += TreeListControl_FocusedNodeChanged;
            EquipLinkControl.TreeListControl.DoubleClick += TreeListControl_DoubleClick;
        }

        private void selectNode()
        {
            if (!FSavingChanges)
                return;

            var node = EquipLinkControl.TreeListControl.FocusedNode;

            if (node is null)
                return;

            // Only scheme nodes change the choice, so focusing another node keeps the last valid
            // one.
            if (node.Tag is ObjectEquipSymbolScheme objEquipSchemaGroup) {
                FItemSymbolSchemeType = 1;
                FItemSymbolSchemeID = objEquipSchemaGroup.SymbolScheme.Id;
                FItemEquipID = objEquipSchemaGroup.Equip.Id;
            }
        }

        private void TreeListControl_DoubleClick(object sender, EventArgs e)
        {
            selectNode();
            // A double click on a node that is not a scheme node leaves the dialog open.
            if (EquipLinkControl.TreeListControl.FocusedNode is not null &&
                EquipLinkControl.TreeListControl.FocusedNode.Tag is ObjectEquipSymbolScheme) {
                // Closes without OK when either ID is still negative.
                if (FItemSymbolSchemeID >= 0 && FItemEquipID >= 0)
                    DialogResult = DialogResult.OK;

                Close();
            }
        }

        private void TreeListControl_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e) => selectNode();

        /// <summary>
        /// OKButton has DialogResult None, so the result comes only from this check. For example,
        /// FItemEquipID of -1 closes the form without OK.
        /// </summary>
        private void ButOK_Click(object sender, EventArgs e)
        {
            if (FItemSymbolSchemeID >= 0 && FItemEquipID >= 0)
                DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// Escape also lands here, since this button is the form's CancelButton and carries
        /// DialogResult.Cancel.
        /// </summary>
        private void ButCancel_Click(object sender, EventArgs e) => Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton is OKButton, so pressing Enter runs ButOK_Click and the same ID check.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLinkScheme));
            panelControl1 = new PanelControl();
            EquipLinkControl = new VspSymbolSchemeLinkEquipsControl();
            panelControl2 = new PanelControl();
            OKButton = new SimpleButton();
            ButtonCancel = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panelControl1.Controls.Add(EquipLinkControl);
            panelControl1.Location = new System.Drawing.Point(0, 2);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(766, 378);
            panelControl1.TabIndex = 4;
            // 
            // EquipLinkControl
            // 
            EquipLinkControl.Dock = DockStyle.Fill;
            EquipLinkControl.Location = new System.Drawing.Point(4, 4);
            EquipLinkControl.Name = "EquipLinkControl";
            EquipLinkControl.SecondImagesTree = null;
            EquipLinkControl.Size = new System.Drawing.Size(758, 369);
            EquipLinkControl.TabIndex = 4;
            // 
            // panelControl2
            // 
            panelControl2.Controls.Add(OKButton);
            panelControl2.Controls.Add(ButtonCancel);
            panelControl2.Dock = DockStyle.Bottom;
            panelControl2.Location = new System.Drawing.Point(0, 386);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(766, 52);
            panelControl2.TabIndex = 5;
            // 
            // OKButton
            // 
            OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OKButton.DialogResult = DialogResult.None;
            OKButton.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Ok;
            OKButton.Location = new System.Drawing.Point(551, 17);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(100, 23);
            OKButton.TabIndex = 5;
            OKButton.Text = "OK";
            OKButton.Click += ButOK_Click;
            // 
            // ButtonCancel
            // 
            ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButtonCancel.DialogResult = DialogResult.Cancel;
            ButtonCancel.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Cancel;
            ButtonCancel.Location = new System.Drawing.Point(657, 17);
            ButtonCancel.Name = "ButtonCancel";
            ButtonCancel.Size = new System.Drawing.Size(100, 23);
            ButtonCancel.TabIndex = 6;
            ButtonCancel.Text = "Отмена";
            ButtonCancel.Click += ButCancel_Click;
            // 
            // FormLinkScheme
            // 
            AcceptButton = OKButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = ButtonCancel;
            ClientSize = new System.Drawing.Size(766, 438);
            Controls.Add(panelControl2);
            Controls.Add(panelControl1);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("FormLinkScheme.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(310, 430);
            Name = "FormLinkScheme";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Схемы";
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
