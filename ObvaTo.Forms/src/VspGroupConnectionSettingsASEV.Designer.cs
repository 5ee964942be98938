using System.Runtime.Versioning;
using System.Windows.Forms;
namespace ObvaTo.Forms
{
	partial class VspGroupConnectionSettingsASEV
	{
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.SpinEdit timeOut;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.TextEdit adapter;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.TextEdit password;
		private DevExpress.XtraEditors.TextEdit networkPort;
		private DevExpress.XtraEditors.TextEdit networkAddress;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.CheckEdit checkDirectEquipRequests;
		private DevExpress.XtraEditors.CheckEdit checkRedirectEndpoints;
		private DevExpress.XtraEditors.ImageComboBoxEdit endPoint;
		private DevExpress.Utils.ImageCollection imagesRedirectEndpoints;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsASEV));
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.timeOut = new DevExpress.XtraEditors.SpinEdit();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.adapter = new DevExpress.XtraEditors.TextEdit();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.password = new DevExpress.XtraEditors.TextEdit();
			this.networkPort = new DevExpress.XtraEditors.TextEdit();
			this.networkAddress = new DevExpress.XtraEditors.TextEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.checkDirectEquipRequests = new DevExpress.XtraEditors.CheckEdit();
			this.checkRedirectEndpoints = new DevExpress.XtraEditors.CheckEdit();
			this.endPoint = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.imagesRedirectEndpoints = new DevExpress.Utils.ImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.password.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.networkAddress.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDirectEquipRequests.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndpoints.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.endPoint.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(12, 96);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(50, 13);
			this.labelControl3.TabIndex = 8;
			this.labelControl3.Text = "Тайм-аут:";
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(153, 96);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(21, 13);
			this.labelControl4.TabIndex = 10;
			this.labelControl4.Text = "сек.";
			// 
			// timeOut
			// 
			this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.timeOut.Location = new System.Drawing.Point(73, 93);
			this.timeOut.Name = "timeOut";
			this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.timeOut.Properties.Mask.EditMask = "\\d+";
			this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.timeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.timeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.timeOut.Size = new System.Drawing.Size(72, 20);
			this.timeOut.TabIndex = 9;
			// 
			// labelControl6
			// 
			this.labelControl6.Location = new System.Drawing.Point(12, 18);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(200, 13);
			this.labelControl6.TabIndex = 0;
			this.labelControl6.Text = "Идентификатор адаптера (до 8 цифр):";
			// 
			// adapter
			// 
			this.adapter.CausesValidation = false;
			this.adapter.Location = new System.Drawing.Point(288, 15);
			this.adapter.Name = "adapter";
			this.adapter.Properties.Mask.EditMask = "\\d+";
			this.adapter.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.adapter.Size = new System.Drawing.Size(130, 20);
			this.adapter.TabIndex = 1;
			// 
			// labelControl7
			// 
			this.labelControl7.Location = new System.Drawing.Point(12, 44);
			this.labelControl7.Name = "labelControl7";
			this.labelControl7.Size = new System.Drawing.Size(267, 13);
			this.labelControl7.TabIndex = 2;
			this.labelControl7.Text = "Пароль для дистанционной настройки (6 символов):";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(288, 41);
			this.password.Name = "password";
			this.password.Size = new System.Drawing.Size(130, 20);
			this.password.TabIndex = 3;
			// 
			// networkPort
			// 
			this.networkPort.CausesValidation = false;
			this.networkPort.Location = new System.Drawing.Point(288, 67);
			this.networkPort.Name = "networkPort";
			this.networkPort.Properties.Mask.EditMask = "(6553[0-5]|655[0-2][0-9]\\d|65[0-4](\\d){2}|6[0-4](\\d){3}|[1-5](\\d){4}|[1-9](\\d){0,3" +
    "})";
			this.networkPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.networkPort.Size = new System.Drawing.Size(90, 20);
			this.networkPort.TabIndex = 7;
			// 
			// networkAddress
			// 
			this.networkAddress.CausesValidation = false;
			this.networkAddress.EditValue = "";
			this.networkAddress.Location = new System.Drawing.Point(73, 67);
			this.networkAddress.Name = "networkAddress";
			this.networkAddress.Properties.Mask.EditMask = resources.GetString("networkAddress.Properties.Mask.EditMask");
			this.networkAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.networkAddress.Properties.Mask.ShowPlaceHolders = false;
			this.networkAddress.Size = new System.Drawing.Size(160, 20);
			this.networkAddress.TabIndex = 5;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(244, 70);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(29, 13);
			this.labelControl1.TabIndex = 6;
			this.labelControl1.Text = "Порт:";
			// 
			// labelControl5
			// 
			this.labelControl5.Location = new System.Drawing.Point(12, 70);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(48, 13);
			this.labelControl5.TabIndex = 4;
			this.labelControl5.Text = "IP-адрес:";
			// 
			// checkDirectEquipRequests
			// 
			this.checkDirectEquipRequests.Location = new System.Drawing.Point(190, 93);
			this.checkDirectEquipRequests.Name = "checkDirectEquipRequests";
			this.checkDirectEquipRequests.Properties.AutoWidth = true;
			this.checkDirectEquipRequests.Properties.Caption = "Не использовать оптимизацию запросов";
			this.checkDirectEquipRequests.Size = new System.Drawing.Size(229, 20);
			this.checkDirectEquipRequests.TabIndex = 11;
			// 
			// checkRedirectEndpoints
			// 
			this.checkRedirectEndpoints.Location = new System.Drawing.Point(12, 119);
			this.checkRedirectEndpoints.Name = "checkRedirectEndpoints";
			this.checkRedirectEndpoints.Properties.AutoWidth = true;
			this.checkRedirectEndpoints.Properties.Caption = "Перенаправление входящих:";
			this.checkRedirectEndpoints.Size = new System.Drawing.Size(173, 20);
			this.checkRedirectEndpoints.TabIndex = 12;
			this.checkRedirectEndpoints.CheckedChanged += new System.EventHandler(this.checkRedirectEndpoints_CheckedChanged);
			// 
			// endPoint
			// 
			this.endPoint.Location = new System.Drawing.Point(190, 119);
			this.endPoint.Name = "endPoint";
			this.endPoint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.endPoint.Properties.SmallImages = this.imagesRedirectEndpoints;
			this.endPoint.Size = new System.Drawing.Size(228, 20);
			this.endPoint.TabIndex = 13;
			// 
			// imagesRedirectEndpoints
			// 
			this.imagesRedirectEndpoints.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesRedirectEndpoints.ImageStream")));
			this.imagesRedirectEndpoints.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_RedirectEndpoint_16x16, "GroupConnection_RedirectEndpoint_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imagesRedirectEndpoints.Images.SetKeyName(0, "GroupConnection_RedirectEndpoint_16x16");
			// 
			// VspGroupConnectionSettingsASEV
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.checkRedirectEndpoints);
			this.Controls.Add(this.endPoint);
			this.Controls.Add(this.checkDirectEquipRequests);
			this.Controls.Add(this.networkPort);
			this.Controls.Add(this.networkAddress);
			this.Controls.Add(this.password);
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.labelControl5);
			this.Controls.Add(this.adapter);
			this.Controls.Add(this.timeOut);
			this.Controls.Add(this.labelControl7);
			this.Controls.Add(this.labelControl6);
			this.Controls.Add(this.labelControl4);
			this.Controls.Add(this.labelControl3);
			this.Name = "VspGroupConnectionSettingsASEV";
			this.Size = new System.Drawing.Size(435, 150);
			((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.password.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.networkPort.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.networkAddress.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkDirectEquipRequests.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkRedirectEndpoints.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.endPoint.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
