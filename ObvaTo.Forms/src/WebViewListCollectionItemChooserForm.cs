/*
 * Hosts a list-collection chooser control as a dialog. On data load it sorts the objects passed in
 * Params by type into a list manager, a list of parent item IDs and a getting mode, sets up the
 * control and loads it. When the control raises ItemGet, the chosen value or objects become
 * Params.Result and the form closes. Pressing plain Escape also closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{

    public class WebViewListCollectionItemChooserForm: VspForm
    {
        private System.ComponentModel.IContainer components;
        VspListCollectionItemChooserControl itemChooserControl;

        IVspListCollectionManager _manager { get; set; }
        public IVspListCollectionManager FormManager { get { return _manager; } }

        public WebViewListCollectionItemChooserForm()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Without parameters the control is left unloaded.
            if (Params == null || Params.Objects == null)
            {
                return;
            }

            var parentItemIDs = new List<int>();
            VspDataControlGettingModeEnum gettingMode = VspDataControlGettingModeEnum.None;

            foreach (var obj in Params.Objects)
            {
                if (obj == null)
                {
                    continue;
                }

                // Objects are matched by type, so their order does not matter. If two objects of
                // one type are given, the later one wins.
                if (obj is IVspListCollectionManager)
                {
                    _manager = obj as IVspListCollectionManager;
                }
                else if (obj is List<int>)
                {
                    parentItemIDs = obj as List<int>;
                }
                else if (obj is VspDataControlGettingModeEnum)
                {
                    gettingMode = (VspDataControlGettingModeEnum)obj;
                }
            }

            // None keeps the getting mode set on the control.
            if (gettingMode != VspDataControlGettingModeEnum.None)
            {
                itemChooserControl.GettingMode = gettingMode;
            }

            if (_manager != null)
            {
                // The control gets _manager.Clone(), while FormManager still returns the stored
                // manager.
                itemChooserControl.LoadObjects(manager: _manager.Clone(), parentObjectID: parentItemIDs);
            }
        }

        private void itemChooserControl_ItemGet(object sender, VspDataControlItemGetEventArgs e)
        {
            // In Single mode the result is the edit value; in every other mode it is the objects
            // collection.
            Params.Result = itemChooserControl.GettingMode == VspDataControlGettingModeEnum.Single ?
                e.EditValue as object :
                e.Objects as object;

            this.Close();
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Only Escape with no modifier keys closes the form; other keys and combinations go to
            // the base handling.
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.itemChooserControl = new VspListCollectionItemChooserControl();
            this.SuspendLayout();
            // 
            // itemChooserControl
            // 
            this.itemChooserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemChooserControl.ExportFileName = "Document";
            this.itemChooserControl.Location = new System.Drawing.Point(0, 0);
            this.itemChooserControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.itemChooserControl.LookAndFeel.UseWindowsXPTheme = true;
            this.itemChooserControl.Name = "itemChooserControl";
            this.itemChooserControl.Size = new System.Drawing.Size(669, 202);
            this.itemChooserControl.TabIndex = 0;
            this.itemChooserControl.ItemGet += new System.EventHandler<VspDataControlItemGetEventArgs>(this.itemChooserControl_ItemGet);
            // 
            // WebViewListCollectionItemChooserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 202);
            this.Controls.Add(this.itemChooserControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebViewListCollectionItemChooserForm";
            this.Text = "Выберите список";
            this.ResumeLayout(false);

        }
    }
}
