#pragma warning disable CS0108
namespace ObvaTo.Forms
{
    public partial class VspTreeListControlEquips
    {
        private global::System.ComponentModel.IContainer? components;
        private DevExpress.Utils.ImageCollection? imagesTree;
        private DevExpress.Utils.ImageCollection? commonStatusImageCollection;

        protected DevExpress.XtraBars.BarButtonItem BarItemNewEquipList { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewMeasureSchemeList { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewSystemNode { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewGroupConnection { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewEquip { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemSet { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewSetGroup { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemReadArchive { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemSymbolScheme { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewSymbolSchemeArch { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemNewSymbolSchemeGroup { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemPollData { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemShowPollData { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarSubItemViewReport { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarSubItemMakeReports { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemReportFiles { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarAnalysisMenu { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisEquipCustomizing { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemAnalysisEquipCustomizings { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarGroupOperationsMenu { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpColdWater { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpCustomProperties { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpReportCollection { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpReportTime { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpReportParameters { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpPollDataModeSwitcher { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarEquipGroupOpPollDataParameters { get; private set; }
        protected DevExpress.XtraBars.BarSubItem? BarConnectionGroupOpMenu { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpForcedDisconnect { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpTimeout { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpTimeoutForLoRa { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpCallModeModem { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpCallModeVoIP { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpCallModeSMS { get; private set; }
        protected DevExpress.XtraBars.BarButtonItem? BarConnectionGroupOpCallModeNoCall { get; private set; }
        protected DevExpress.XtraBars.BarSubItem BarServiceMenu { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarServiceSetAssvControl { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceSetAssvControlOn { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceSetAssvControlOff { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceChangeAssvSettings { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceChangeAdressAssvSettings { get; private set; } = null!;
        protected DevExpress.XtraBars.BarSubItem BarServiceSetAutoRequest { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceSetAutoRequestOn { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceSetAutoRequestOff { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceDeletePresentData { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceMakeEquipOnce { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarServiceMakeEquipGroup { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessageStatus { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessage { get; private set; } = null!;
        protected DevExpress.XtraBars.BarButtonItem BarItemSystemMessageUser { get; private set; } = null!;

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
            components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(VspTreeListControlEquips));
            imagesTree = new DevExpress.Utils.ImageCollection(components);
            commonStatusImageCollection = new DevExpress.Utils.ImageCollection(components);
            ((global::System.ComponentModel.ISupportInitialize)(imagesTree)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(commonStatusImageCollection)).BeginInit();
            SuspendLayout();
            // 
            // imagesTree
            // 
            imagesTree.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imagesTree.ImageStream");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            imagesTree.Images.SetKeyName(0, "EquipType_SystemNode_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            imagesTree.Images.SetKeyName(1, "EquipType_Group_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            imagesTree.Images.SetKeyName(2, "EquipType_Common_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            imagesTree.Images.SetKeyName(3, "EquipType_RootFolder_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            imagesTree.Images.SetKeyName(4, "EquipType_ListOfEquips_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16, "EquipType_Set_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            imagesTree.Images.SetKeyName(5, "EquipType_Set_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_HeatMeter_16x16, "Purpose_HeatMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            imagesTree.Images.SetKeyName(6, "Purpose_HeatMeter_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_FlowMeter_16x16, "Purpose_FlowMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            imagesTree.Images.SetKeyName(7, "Purpose_FlowMeter_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_GasMeter_16x16, "Purpose_GasMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            imagesTree.Images.SetKeyName(8, "Purpose_GasMeter_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_ElectricityMeter_16x16, "Purpose_ElectricityMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
            imagesTree.Images.SetKeyName(9, "Purpose_ElectricityMeter_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_Another_16x16, "Purpose_Another_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 10);
            imagesTree.Images.SetKeyName(10, "Purpose_Another_16x16");
            imagesTree.InsertGalleryImage("new_16x16.png", "images/actions/new_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/new_16x16.png"), 11);
            imagesTree.Images.SetKeyName(11, "new_16x16.png");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.SymbolSchemaArch_16x16, "SymbolSchemaArch_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 12);
            imagesTree.Images.SetKeyName(12, "SymbolSchemaArch_16x16");
            imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.SymbolSchemaReal_16x16, "SymbolSchemaReal_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 13);
            imagesTree.Images.SetKeyName(13, "SymbolSchemaReal_16x16");
            // 
            // commonStatusImageCollection
            // 
            commonStatusImageCollection.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("commonStatusImageCollection.ImageStream");
            commonStatusImageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            commonStatusImageCollection.Images.SetKeyName(0, "EquipStatus_Ok");
            commonStatusImageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            commonStatusImageCollection.Images.SetKeyName(1, "EquipStatus_NoControl");
            commonStatusImageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            commonStatusImageCollection.Images.SetKeyName(2, "EquipStatus_NoData");
            commonStatusImageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            commonStatusImageCollection.Images.SetKeyName(3, "EquipStatus_Warning");
            commonStatusImageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            commonStatusImageCollection.Images.SetKeyName(4, "EquipStatus_Error");
            // 
            // VspTreeListControlEquips
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ImagesTree = imagesTree;
            Name = "VspTreeListControlEquips";
            SecondImagesTree = commonStatusImageCollection;
            ((global::System.ComponentModel.ISupportInitialize)(imagesTree)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(commonStatusImageCollection)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
#pragma warning restore CS0108
