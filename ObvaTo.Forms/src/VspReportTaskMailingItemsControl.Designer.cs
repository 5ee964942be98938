using DevExpress.XtraBars;
using System.ComponentModel;

namespace ObvaTo.Forms
{
    partial class VspReportTaskMailingItemsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.Utils.ImageCollection imageeTree;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspReportTaskMailingItemsControl));
            this.imageeTree = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageeTree)).BeginInit();
            this.SuspendLayout();
            //
            // imageeTree
            //
            this.imageeTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageeTree.ImageStream")));
            this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageeTree.Images.SetKeyName(0, "EquipType_Group_16x16");
            this.imageeTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_Users_16x16, "Menu_Users_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageeTree.Images.SetKeyName(1, "Menu_Users_16x16");
            //
            // VspReportTaskMailingItemsControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ImagesTree = this.imageeTree;
            this.Name = "VspReportTaskMailingItemsControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageeTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
