namespace ObvaTo.Forms.Controls
{
    partial class VspSystemNodeControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.groupSystemNode = new DevExpress.XtraEditors.GroupControl();
            this.comboSystemNode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboInternalAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.textExternalAddress = new DevExpress.XtraEditors.TextEdit();
            this.groupOpcProxy = new DevExpress.XtraEditors.GroupControl();
            this.labOpcSystemNode = new DevExpress.XtraEditors.LabelControl();
            this.comboOpcSystemNode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.groupOpc = new DevExpress.XtraEditors.GroupControl();
            this.labOpcServicePort = new DevExpress.XtraEditors.LabelControl();
            this.spinOpcServicePort = new DevExpress.XtraEditors.SpinEdit();
            this.spinOpcServiceClientPort = new DevExpress.XtraEditors.SpinEdit();
            this.labOpcServiceClientPort = new DevExpress.XtraEditors.LabelControl();
            this.groupServer = new DevExpress.XtraEditors.GroupControl();
            this.labTransportServiceAssvPort = new DevExpress.XtraEditors.LabelControl();
            this.labApplicationServicePort = new DevExpress.XtraEditors.LabelControl();
            this.spinApplicationServicePort = new DevExpress.XtraEditors.SpinEdit();
            this.spinTransportServiceAssvPort = new DevExpress.XtraEditors.SpinEdit();
            this.labDataServicePort = new DevExpress.XtraEditors.LabelControl();
            this.spinDataServicePort = new DevExpress.XtraEditors.SpinEdit();
            this.labTransportServicePort = new DevExpress.XtraEditors.LabelControl();
            this.spinTransportServicePort = new DevExpress.XtraEditors.SpinEdit();
            this.spinLoRaUplink = new DevExpress.XtraEditors.SpinEdit();
            this.labelLoRaUplink = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupSystemNode)).BeginInit();
            this.groupSystemNode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboSystemNode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboInternalAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textExternalAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupOpcProxy)).BeginInit();
            this.groupOpcProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboOpcSystemNode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupOpc)).BeginInit();
            this.groupOpc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinOpcServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinOpcServiceClientPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServer)).BeginInit();
            this.groupServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinApplicationServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTransportServiceAssvPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDataServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTransportServicePort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinLoRaUplink.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupSystemNode
            // 
            this.groupSystemNode.Controls.Add(this.comboSystemNode);
            this.groupSystemNode.Controls.Add(this.comboInternalAddress);
            this.groupSystemNode.Controls.Add(this.labelControl6);
            this.groupSystemNode.Controls.Add(this.labelControl11);
            this.groupSystemNode.Controls.Add(this.labelControl5);
            this.groupSystemNode.Controls.Add(this.textExternalAddress);
            this.groupSystemNode.Location = new System.Drawing.Point(3, 3);
            this.groupSystemNode.Name = "groupSystemNode";
            this.groupSystemNode.Size = new System.Drawing.Size(383, 76);
            this.groupSystemNode.TabIndex = 20;
            this.groupSystemNode.Text = "Настройки экземпляра сервера";
            // 
            // comboSystemNode
            // 
            this.comboSystemNode.Location = new System.Drawing.Point(175, 22);
            this.comboSystemNode.Name = "comboSystemNode";
            this.comboSystemNode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboSystemNode.Size = new System.Drawing.Size(201, 20);
            this.comboSystemNode.TabIndex = 0;
            this.comboSystemNode.EditValueChanged += new System.EventHandler(this.comboSystemNode_EditValueChanged);
            // 
            // comboInternalAddress
            // 
            this.comboInternalAddress.Location = new System.Drawing.Point(175, 48);
            this.comboInternalAddress.Name = "comboInternalAddress";
            this.comboInternalAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboInternalAddress.Size = new System.Drawing.Size(201, 20);
            this.comboInternalAddress.TabIndex = 2;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(7, 51);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(105, 13);
            this.labelControl6.TabIndex = 12;
            this.labelControl6.Text = "Сетевой интерфейс:";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(7, 25);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(102, 13);
            this.labelControl11.TabIndex = 14;
            this.labelControl11.Text = "Экземпляр сервера:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(7, 77);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(81, 13);
            this.labelControl5.TabIndex = 11;
            this.labelControl5.Text = "Внешний адрес:";
            this.labelControl5.Visible = false;
            // 
            // textExternalAddress
            // 
            this.textExternalAddress.Location = new System.Drawing.Point(175, 74);
            this.textExternalAddress.Name = "textExternalAddress";
            this.textExternalAddress.Size = new System.Drawing.Size(201, 20);
            this.textExternalAddress.TabIndex = 3;
            this.textExternalAddress.Visible = false;
            // 
            // groupOpcProxy
            // 
            this.groupOpcProxy.Controls.Add(this.labOpcSystemNode);
            this.groupOpcProxy.Controls.Add(this.comboOpcSystemNode);
            this.groupOpcProxy.Location = new System.Drawing.Point(3, 329);
            this.groupOpcProxy.Name = "groupOpcProxy";
            this.groupOpcProxy.Size = new System.Drawing.Size(383, 51);
            this.groupOpcProxy.TabIndex = 23;
            this.groupOpcProxy.Text = "Настройки службы OPC COM Classic";
            // 
            // labOpcSystemNode
            // 
            this.labOpcSystemNode.Location = new System.Drawing.Point(7, 25);
            this.labOpcSystemNode.Name = "labOpcSystemNode";
            this.labOpcSystemNode.Size = new System.Drawing.Size(160, 13);
            this.labOpcSystemNode.TabIndex = 10;
            this.labOpcSystemNode.Text = "Расположение службы OPC UA:";
            // 
            // comboOpcSystemNode
            // 
            this.comboOpcSystemNode.Location = new System.Drawing.Point(175, 22);
            this.comboOpcSystemNode.Name = "comboOpcSystemNode";
            this.comboOpcSystemNode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboOpcSystemNode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboOpcSystemNode.Size = new System.Drawing.Size(201, 20);
            this.comboOpcSystemNode.TabIndex = 0;
            // 
            // groupOpc
            // 
            this.groupOpc.Controls.Add(this.labOpcServicePort);
            this.groupOpc.Controls.Add(this.spinOpcServicePort);
            this.groupOpc.Controls.Add(this.spinOpcServiceClientPort);
            this.groupOpc.Controls.Add(this.labOpcServiceClientPort);
            this.groupOpc.Location = new System.Drawing.Point(3, 247);
            this.groupOpc.Name = "groupOpc";
            this.groupOpc.Size = new System.Drawing.Size(383, 76);
            this.groupOpc.TabIndex = 22;
            this.groupOpc.Text = "Настройки службы OPC UA";
            // 
            // labOpcServicePort
            // 
            this.labOpcServicePort.Location = new System.Drawing.Point(7, 29);
            this.labOpcServicePort.Name = "labOpcServicePort";
            this.labOpcServicePort.Size = new System.Drawing.Size(93, 13);
            this.labOpcServicePort.TabIndex = 8;
            this.labOpcServicePort.Text = "Порт Opc службы:";
            // 
            // spinOpcServicePort
            // 
            this.spinOpcServicePort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinOpcServicePort.Location = new System.Drawing.Point(310, 26);
            this.spinOpcServicePort.Name = "spinOpcServicePort";
            this.spinOpcServicePort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinOpcServicePort.Properties.Mask.EditMask = "d";
            this.spinOpcServicePort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinOpcServicePort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinOpcServicePort.Size = new System.Drawing.Size(66, 20);
            this.spinOpcServicePort.TabIndex = 0;
            // 
            // spinOpcServiceClientPort
            // 
            this.spinOpcServiceClientPort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinOpcServiceClientPort.Location = new System.Drawing.Point(310, 52);
            this.spinOpcServiceClientPort.Name = "spinOpcServiceClientPort";
            this.spinOpcServiceClientPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinOpcServiceClientPort.Properties.Mask.EditMask = "d";
            this.spinOpcServiceClientPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinOpcServiceClientPort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinOpcServiceClientPort.Size = new System.Drawing.Size(66, 20);
            this.spinOpcServiceClientPort.TabIndex = 1;
            // 
            // labOpcServiceClientPort
            // 
            this.labOpcServiceClientPort.Location = new System.Drawing.Point(7, 55);
            this.labOpcServiceClientPort.Name = "labOpcServiceClientPort";
            this.labOpcServiceClientPort.Size = new System.Drawing.Size(242, 13);
            this.labOpcServiceClientPort.TabIndex = 6;
            this.labOpcServiceClientPort.Text = "Порт для входящих соединений Opc клиентов:";
            // 
            // groupServer
            // 
            this.groupServer.Controls.Add(this.labelLoRaUplink);
            this.groupServer.Controls.Add(this.labTransportServiceAssvPort);
            this.groupServer.Controls.Add(this.labApplicationServicePort);
            this.groupServer.Controls.Add(this.spinLoRaUplink);
            this.groupServer.Controls.Add(this.spinApplicationServicePort);
            this.groupServer.Controls.Add(this.spinTransportServiceAssvPort);
            this.groupServer.Controls.Add(this.labDataServicePort);
            this.groupServer.Controls.Add(this.spinDataServicePort);
            this.groupServer.Controls.Add(this.labTransportServicePort);
            this.groupServer.Controls.Add(this.spinTransportServicePort);
            this.groupServer.Location = new System.Drawing.Point(3, 85);
            this.groupServer.Name = "groupServer";
            this.groupServer.Size = new System.Drawing.Size(383, 156);
            this.groupServer.TabIndex = 21;
            this.groupServer.Text = "Настройки основных служб";
            // 
            // labTransportServiceAssvPort
            // 
            this.labTransportServiceAssvPort.Location = new System.Drawing.Point(7, 103);
            this.labTransportServiceAssvPort.Name = "labTransportServiceAssvPort";
            this.labTransportServiceAssvPort.Size = new System.Drawing.Size(258, 13);
            this.labTransportServiceAssvPort.TabIndex = 6;
            this.labTransportServiceAssvPort.Text = "Порт для входящих соединений адаптеров связи:";
            // 
            // labApplicationServicePort
            // 
            this.labApplicationServicePort.Location = new System.Drawing.Point(7, 25);
            this.labApplicationServicePort.Name = "labApplicationServicePort";
            this.labApplicationServicePort.Size = new System.Drawing.Size(136, 13);
            this.labApplicationServicePort.TabIndex = 0;
            this.labApplicationServicePort.Text = "Порт службы приложений:";
            // 
            // spinApplicationServicePort
            // 
            this.spinApplicationServicePort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinApplicationServicePort.Location = new System.Drawing.Point(310, 22);
            this.spinApplicationServicePort.Name = "spinApplicationServicePort";
            this.spinApplicationServicePort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinApplicationServicePort.Properties.Mask.EditMask = "d";
            this.spinApplicationServicePort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinApplicationServicePort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinApplicationServicePort.Size = new System.Drawing.Size(66, 20);
            this.spinApplicationServicePort.TabIndex = 0;
            // 
            // spinTransportServiceAssvPort
            // 
            this.spinTransportServiceAssvPort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinTransportServiceAssvPort.Location = new System.Drawing.Point(310, 100);
            this.spinTransportServiceAssvPort.Name = "spinTransportServiceAssvPort";
            this.spinTransportServiceAssvPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTransportServiceAssvPort.Properties.Mask.EditMask = "d";
            this.spinTransportServiceAssvPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinTransportServiceAssvPort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinTransportServiceAssvPort.Size = new System.Drawing.Size(66, 20);
            this.spinTransportServiceAssvPort.TabIndex = 3;
            // 
            // labDataServicePort
            // 
            this.labDataServicePort.Location = new System.Drawing.Point(7, 51);
            this.labDataServicePort.Name = "labDataServicePort";
            this.labDataServicePort.Size = new System.Drawing.Size(170, 13);
            this.labDataServicePort.TabIndex = 2;
            this.labDataServicePort.Text = "Порт службы обработки данных:";
            // 
            // spinDataServicePort
            // 
            this.spinDataServicePort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinDataServicePort.Location = new System.Drawing.Point(310, 48);
            this.spinDataServicePort.Name = "spinDataServicePort";
            this.spinDataServicePort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinDataServicePort.Properties.Mask.EditMask = "d";
            this.spinDataServicePort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinDataServicePort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinDataServicePort.Size = new System.Drawing.Size(66, 20);
            this.spinDataServicePort.TabIndex = 1;
            // 
            // labTransportServicePort
            // 
            this.labTransportServicePort.Location = new System.Drawing.Point(7, 77);
            this.labTransportServicePort.Name = "labTransportServicePort";
            this.labTransportServicePort.Size = new System.Drawing.Size(109, 13);
            this.labTransportServicePort.TabIndex = 4;
            this.labTransportServicePort.Text = "Порт службы опроса:";
            // 
            // spinTransportServicePort
            // 
            this.spinTransportServicePort.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinTransportServicePort.Location = new System.Drawing.Point(310, 74);
            this.spinTransportServicePort.Name = "spinTransportServicePort";
            this.spinTransportServicePort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTransportServicePort.Properties.Mask.EditMask = "d";
            this.spinTransportServicePort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinTransportServicePort.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinTransportServicePort.Size = new System.Drawing.Size(66, 20);
            this.spinTransportServicePort.TabIndex = 2;
            // 
            // spinLoRaUplink
            // 
            this.spinLoRaUplink.EditValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinLoRaUplink.Location = new System.Drawing.Point(310, 126);
            this.spinLoRaUplink.Name = "spinLoRaUplink";
            this.spinLoRaUplink.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinLoRaUplink.Properties.MaskSettings.Set("mask", "d");
            this.spinLoRaUplink.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinLoRaUplink.Properties.MinValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spinLoRaUplink.Size = new System.Drawing.Size(66, 20);
            this.spinLoRaUplink.TabIndex = 4;
            // 
            // labelLoRaUplink
            // 
            this.labelLoRaUplink.Location = new System.Drawing.Point(7, 129);
            this.labelLoRaUplink.Name = "labelLoRaUplink";
            this.labelLoRaUplink.Size = new System.Drawing.Size(196, 13);
            this.labelLoRaUplink.TabIndex = 6;
            this.labelLoRaUplink.Text = "Порт для входящих соединений LoRa:";
            // 
            // VspSystemNodeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupSystemNode);
            this.Controls.Add(this.groupOpcProxy);
            this.Controls.Add(this.groupOpc);
            this.Controls.Add(this.groupServer);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspSystemNodeControl";
            this.Size = new System.Drawing.Size(389, 386);
            ((System.ComponentModel.ISupportInitialize)(this.groupSystemNode)).EndInit();
            this.groupSystemNode.ResumeLayout(false);
            this.groupSystemNode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboSystemNode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboInternalAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textExternalAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupOpcProxy)).EndInit();
            this.groupOpcProxy.ResumeLayout(false);
            this.groupOpcProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboOpcSystemNode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupOpc)).EndInit();
            this.groupOpc.ResumeLayout(false);
            this.groupOpc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinOpcServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinOpcServiceClientPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServer)).EndInit();
            this.groupServer.ResumeLayout(false);
            this.groupServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinApplicationServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTransportServiceAssvPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinDataServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTransportServicePort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinLoRaUplink.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupSystemNode;
        private DevExpress.XtraEditors.ComboBoxEdit comboSystemNode;
        private DevExpress.XtraEditors.ComboBoxEdit comboInternalAddress;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.TextEdit textExternalAddress;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.GroupControl groupOpcProxy;
        private DevExpress.XtraEditors.LabelControl labOpcSystemNode;
        private DevExpress.XtraEditors.ComboBoxEdit comboOpcSystemNode;
        private DevExpress.XtraEditors.GroupControl groupOpc;
        private DevExpress.XtraEditors.LabelControl labOpcServicePort;
        private DevExpress.XtraEditors.SpinEdit spinOpcServicePort;
        private DevExpress.XtraEditors.SpinEdit spinOpcServiceClientPort;
        private DevExpress.XtraEditors.LabelControl labOpcServiceClientPort;
        private DevExpress.XtraEditors.GroupControl groupServer;
        private DevExpress.XtraEditors.LabelControl labTransportServiceAssvPort;
        private DevExpress.XtraEditors.LabelControl labApplicationServicePort;
        private DevExpress.XtraEditors.SpinEdit spinApplicationServicePort;
        private DevExpress.XtraEditors.SpinEdit spinTransportServiceAssvPort;
        private DevExpress.XtraEditors.LabelControl labDataServicePort;
        private DevExpress.XtraEditors.SpinEdit spinDataServicePort;
        private DevExpress.XtraEditors.LabelControl labTransportServicePort;
        private DevExpress.XtraEditors.SpinEdit spinTransportServicePort;
        private DevExpress.XtraEditors.LabelControl labelLoRaUplink;
        private DevExpress.XtraEditors.SpinEdit spinLoRaUplink;
    }
}
