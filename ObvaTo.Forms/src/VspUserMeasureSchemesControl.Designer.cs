using System.Windows.Forms;
namespace ObvaTo.Forms
{
    partial class VspUserMeasureSchemesControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspUserMeasureSchemesControl));
            this.imageCollectionTree = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollectionTree)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollectionTree
            // 
            this.imageCollectionTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImagesTree.ImageStream")));
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.NodeR, "root", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollectionTree.Images.SetKeyName(0, "root");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollectionTree.Images.SetKeyName(1, "MeasureScheme_Common");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollectionTree.Images.SetKeyName(2, "MeasureScheme_SO");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollectionTree.Images.SetKeyName(3, "MeasureScheme_GVS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollectionTree.Images.SetKeyName(4, "MeasureScheme_SO_GVS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollectionTree.Images.SetKeyName(5, "MeasureScheme_HVS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollectionTree.Images.SetKeyName(6, "MeasureScheme_Electric");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imageCollectionTree.Images.SetKeyName(7, "MeasureScheme_GAS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            this.imageCollectionTree.Images.SetKeyName(8, "MeasureScheme_PS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
            this.imageCollectionTree.Images.SetKeyName(9, "MeasureScheme_PS_GVS");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 10);
            this.imageCollectionTree.Images.SetKeyName(10, "EquipType_RootFolder_16x16");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 11);
            this.imageCollectionTree.Images.SetKeyName(11, "EquipType_Group_16x16");
            this.imageCollectionTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 12);
            this.imageCollectionTree.Images.SetKeyName(12, "EquipType_ListOfMeasureSchemes_16x16");
            // 
            // VspUserMeasureSchemesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImagesTree = this.imageCollectionTree;
            this.Name = "VspUserMeasureSchemesControl";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollectionTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.Utils.ImageCollection imageCollectionTree;
    }
}
