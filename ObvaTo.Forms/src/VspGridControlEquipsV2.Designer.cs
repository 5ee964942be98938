namespace ObvaTo.Forms
{
    partial class VspGridControlEquipsV2
    {
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGridControlEquipsV2));
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.timerPollDataView = new System.Windows.Forms.Timer(this.components);
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.imagesState16 = new DevExpress.Utils.SvgImageCollection(this.components);
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesState16)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection.Images.SetKeyName(0, "EquipStatus_Ok");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection.Images.SetKeyName(1, "EquipStatus_NoControl");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection.Images.SetKeyName(2, "EquipStatus_NoData");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection.Images.SetKeyName(3, "EquipStatus_Warning");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection.Images.SetKeyName(4, "EquipStatus_Error");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection.Images.SetKeyName(5, "EquipType_Common_16x16");
            // 
            // timerPollDataView
            // 
            this.timerPollDataView.Interval = 10000;
            this.timerPollDataView.Tick += new System.EventHandler(this.timerPollDataView_Tick);
            // 
            // toolTipController1
            // 
            this.toolTipController1.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            this.toolTipController1.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.toolTipController1_BeforeShow);
            // 
            // imagesState16
            // 
            this.imagesState16.Add("Common_State_Circle_Ok", "Common_State_Circle_Ok", typeof(global::ObvaTo.Forms.Properties.Resources));
            this.imagesState16.Add("Common_State_Circle_Warning", "Common_State_Circle_Warning", typeof(global::ObvaTo.Forms.Properties.Resources));
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Request);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);
            // 
            // VspGridControlEquipsV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspGridControlEquipsV2";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesState16)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.Utils.ImageCollection imageCollection;
        private System.Windows.Forms.Timer timerPollDataView;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.Utils.SvgImageCollection imagesState16;
        private ObvaTo.Services.DsHelper dsHelper;
    }
}
