/*
 * Lets the user choose which system node serves as the root certificate server in
 * SystemPropertiesRootCertificateServer. LoadData must run first: it opens a unit of work in
 * Session and fills the combo box with nodes that have the Server component, preselecting the
 * stored node. Save copies the selected node's Id back. ValidateData accepts every input, so Save
 * always returns true.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Data;

namespace ObvaTo.Forms {

    internal class CertificatePropertiesControl : VspUserControl {
        /// <summary>
        /// Set by LoadData, but Save writes to the object passed to it instead.
        /// </summary>
        SystemPropertiesRootCertificateServer Properties;

		public CertificatePropertiesControl() {
			InitializeComponent();
		}

		public void LoadData(SystemPropertiesRootCertificateServer properties) {
			Session = VspClient.Default.CreateUnitOfWork(true);
			Properties = properties;
			UpdateComboBoxSystemNode(imageRootServer, properties.RootCertificateSystemNode);
		}

		public bool ValidateData() {
			return true;
		}

		private void UpdateEnable() {
		}

		public bool Save(SystemPropertiesRootCertificateServer properties) {
			if(!ValidateData())
				return false;

			// No selection is stored as 0, not null.
			properties.RootCertificateSystemNode = (imageRootServer.EditValue as DbSystemNode)?.Id ?? 0;

			return true;
		}

		private void labelControl2_Click(object sender, EventArgs e) {

		}

		private void UpdateComboBoxSystemNode(ImageComboBoxEdit comboBox, int? systemNodeId) {

			// A null id keeps whatever node the editor already shows, so a refresh can restore the
			// user's pick.
			var node = systemNodeId != null ? Session.GetObjectByKey<DbSystemNode>(systemNodeId.Value, true) :
					   (DbSystemNode)comboBox.EditValue;
			comboBox.EditValue = null;
			comboBox.Properties.Items.Clear();

			var set = new System.Collections.Generic.HashSet<DbSystemNode>();

			// Only nodes with the Server component are offered. The HashSet drops duplicates
			// before the list is sorted by Name.
			foreach(var it in Session.Query<DbSystemNode>()) {
				if(it.HasComponents(SetupComponent.Server))
					set.Add(it);
			}

			foreach(var it in set.OrderBy(it => it.Name))
				comboBox.Properties.Items.Add(new ImageComboBoxItem(it.Name, it));

			// A remembered node that is missing from the list is replaced by the first entry. With
			// no server nodes the editor stays empty, and Save then writes 0.
			if(node != null && set.Contains(node))
				comboBox.EditValue = node;
			else if(comboBox.Properties.Items.Count > 0)
				comboBox.SelectedIndex = 0;
		}


		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			groupControl7 = new DevExpress.XtraEditors.GroupControl();
			groupControl1 = new DevExpress.XtraEditors.GroupControl();
			labelControl1 = new DevExpress.XtraEditors.LabelControl();
			imageRootServer = new DevExpress.XtraEditors.ImageComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)groupControl7).BeginInit();
			groupControl7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
			groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)imageRootServer.Properties).BeginInit();
			SuspendLayout();
			// 
			// groupControl7
			// 
			groupControl7.Controls.Add(groupControl1);
			groupControl7.Dock = DockStyle.Fill;
			groupControl7.Location = new Point(0, 0);
			groupControl7.Name = "groupControl7";
			groupControl7.Size = new Size(496, 109);
			groupControl7.TabIndex = 7;
			groupControl7.Text = "Сертификаты";
			// 
			// groupControl1
			// 
			groupControl1.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			groupControl1.Controls.Add(labelControl1);
			groupControl1.Controls.Add(imageRootServer);
			groupControl1.Location = new Point(7, 22);
			groupControl1.Name = "groupControl1";
			groupControl1.Size = new Size(482, 71);
			groupControl1.TabIndex = 4;
			groupControl1.Text = "Общие параметры";
			// 
			// labelControl1
			// 
			labelControl1.Location = new Point(7, 33);
			labelControl1.Name = "labelControl1";
			labelControl1.Size = new Size(168, 13);
			labelControl1.TabIndex = 4;
			labelControl1.Text = "Сервер хранения сертификатов:";
			// 
			// imageRootServer
			// 
			imageRootServer.Location = new Point(190, 30);
			imageRootServer.Name = "imageRootServer";
			imageRootServer.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
			imageRootServer.Size = new Size(203, 20);
			imageRootServer.TabIndex = 5;
			// 
			// CertificatePropertiesControl
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(groupControl7);
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			Name = "CertificatePropertiesControl";
			Size = new Size(496, 109);
			((System.ComponentModel.ISupportInitialize)groupControl7).EndInit();
			groupControl7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
			groupControl1.ResumeLayout(false);
			groupControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)imageRootServer.Properties).EndInit();
			ResumeLayout(false);
		}
		#endregion
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.GroupControl groupControl7;
		private DevExpress.XtraEditors.GroupControl groupControl1;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private ImageComboBoxEdit imageRootServer;
	}
}
