/*
 * Lets the user pick a signing certificate for a subject name from two sources: the current user's
 * personal store and a remote node. OnLoadData reads the subject name and node id from
 * Params.Objects, fills the shared Table with local certificates, then starts an asHelper task
 * whose results asHelper_Request appends on the UI thread. The OK button and a grid double click
 * both go through SelectCert, which copies the focused row into Params.Result and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspFormSignReportParameters : VspForm
	{
		/// <summary>
		/// Filled in OnLoadData from the last non-null string in Params.Objects and sent to the
		/// remote certificate task.
		/// </summary>
		private string SubjectName = string.Empty;

		private List<ReportObject> reportObjects = new List<ReportObject>();

		/// <summary>
		/// Holds both local and remote rows and is bound to the grid, so every row shows in one
		/// list. SelectCert reads each row back by column name.
		/// </summary>
		private DataTable Table = new DataTable();

		/// <summary>
		/// Node id sent to the remote task. It stays 1 when Params.Objects has no int.
		/// </summary>
		private int SystemNodeId = 1;

		private IContainer components;

		private GroupControl groupControl1;

		private DevExpress.XtraGrid.GridControl CertTable;

		private GridView gridView1;

		private SimpleButton butCancel;

		private SimpleButton butOk;

		private AsHelper asHelper;

		public VspFormSignReportParameters()
		{
			InitializeComponent();
			// These column names are repeated as keys in OnLoadData, asHelper_Request, SelectCert
			// and the grid column lookups below, so any rename must be made in every place.
			VspDataHelper.AddColumn(Table, "Имя субъекта", typeof(string), false);
			VspDataHelper.AddColumn(Table, "Имя издателя", typeof(string), false);
			VspDataHelper.AddColumn(Table, "Срок действия", typeof(string), false);
			VspDataHelper.AddColumn(Table, "Отпечаток", typeof(string), false);
			VspDataHelper.AddColumn(Table, "Локальный", typeof(bool), false);
			CertTable.DataSource = Table;
			// Thumbprint and the local flag are kept in the table for the result but hidden from
			// the user.
			gridView1.Columns["Отпечаток"].Visible = false;
			gridView1.Columns["Локальный"].Visible = false;
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			// Params.Objects is scanned by type: the last string becomes the subject name and the
			// last int the node id; a missing int leaves the node id at 1.
			foreach (object item in from obj in Params.Objects
			where obj != null
			select obj)
			{
				if (item is string s)
				{
					SubjectName = s;
				}
				if (item is int id)
				{
					SystemNodeId = id;
				}
			}
			// The subject name is required because the remote certificate query is keyed on it.
			if (StringHelper.IsNullOrWhiteSpace(SubjectName))
			{
				throw new ArgumentException("Не задано имя пользователя");
			}
			// Only the current user's personal store is searched, so machine-wide certificates are
			// not listed.
			X509Store x509Store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			try
			{
				x509Store.Open(OpenFlags.ReadOnly);
				// FindByTimeValid with validOnly false keeps certificates whose validity period
				// covers the current local time without checking the chain; the key usage filter
				// then narrows them to those allowing digital signatures.
				X509Certificate2Collection x509Certificate2Collection = x509Store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, validOnly: false);
				x509Certificate2Collection = x509Certificate2Collection.Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.DigitalSignature, validOnly: false);
				foreach (X509Certificate2 item2 in x509Certificate2Collection)
				{
					DataRow dataRow = Table.NewRow();
					dataRow.SetValue("Имя субъекта", CryptSignHelper.GetCommonName(item2.SubjectName.Name));
					dataRow.SetValue("Имя издателя", CryptSignHelper.GetCommonName(item2.IssuerName.Name));
					dataRow.SetValue("Срок действия", item2.NotAfter);
					dataRow.SetValue("Отпечаток", item2.Thumbprint);
					// Local rows are marked true so the caller can tell a certificate from the
					// user's store apart from one reported by the remote node.
					dataRow.SetValue("Локальный", true);
					Table.Rows.Add(dataRow);
				}
			}
			finally
			{
				// Closing in finally releases the store even when opening or searching it throws.
				x509Store.Close();
			}
			AsHelperTask asHelperTask = new AsHelperTask();
			asHelperTask.SystemNodeId = SystemNodeId;
			asHelperTask.SubjectName = SubjectName;
			asHelperTask.Type = AsHelperTaskTypeEnum.Certificates;
			// The remote lookup starts only after local certificates are listed, so local rows
			// appear first and remote rows are appended later.
			asHelper.Start(new AsHelperTask[] { asHelperTask });
		}

		/// <summary>
		/// Every row gets all five columns when it is added, so the casts below rely on each column
		/// holding a value of its declared type.
		/// </summary>
		private void SelectCert()
		{
			DataRow focusedDataRow = gridView1.GetFocusedDataRow();
			// With no focused row, OK or a double click does nothing and the dialog stays open.
			if (focusedDataRow != null)
			{
				CryptSignParameters cryptSignParameters = new CryptSignParameters();
				cryptSignParameters.Subject = (string)focusedDataRow["Имя субъекта"];
				cryptSignParameters.Thumbprint = (string)focusedDataRow["Отпечаток"];
				// This flag tells the caller whether the certificate came from the user's store
				// (true) or from the remote node (false).
				cryptSignParameters.IsLocal = (bool)focusedDataRow["Локальный"];
				Params.Result = cryptSignParameters;
				Close();
			}
		}

		private void butOk_Click(object sender, EventArgs e)
		{
			SelectCert();
		}

		private void gridView1_DoubleClick(object sender, EventArgs e)
		{
			SelectCert();
		}

		/// <summary>
		/// The task's Objects entry "CryptCertificates" is cast to List&lt;VspCryptCertificate&gt;.
		/// When the key is absent, the table keeps only the local rows.
		/// </summary>
		private void asHelper_Request(object sender, AsHelperStartedEventArgs args)
		{
			if (base.InvokeRequired)
			{
				// Results arrive off the UI thread, so the handler re-posts itself to the form's
				// thread before touching the table bound to the grid.
				BeginInvoke(new AsHelperStartedEventHandler(asHelper_Request), sender, args);
				return;
			}
			if (args.Task.Objects.ContainsKey("CryptCertificates"))
			{
				// Rows are added in load mode so the grid is not refreshed per row.
				Table.BeginLoadData();
				foreach (VspCryptCertificate item in (List<VspCryptCertificate>)args.Task.Objects["CryptCertificates"])
				{
					DataRow dataRow = Table.NewRow();
					dataRow.SetValue("Имя субъекта", CryptSignHelper.GetCommonName(item.SubjectName));
					dataRow.SetValue("Имя издателя", CryptSignHelper.GetCommonName(item.IssuerName));
					dataRow.SetValue("Срок действия", item.NotAfter);
					dataRow.SetValue("Отпечаток", item.Thumbprint);
					dataRow.SetValue("Локальный", false);
					Table.Rows.Add(dataRow);
				}
				Table.EndLoadData();
			}
		}

		private void asHelper_Stopped(object sender, AsHelperStoppedEventArgs args)
		{
			// This handler moves to the UI thread the same way asHelper_Request does.
			if (base.InvokeRequired)
			{
				BeginInvoke(new AsHelperStoppedEventHandler(asHelper_Stopped), sender, args);
			}
			else
			{
				_ = args.GoodRequest;
			}
		}

		/// <summary>
		/// asHelper is constructed with the components container, so disposing the container here
		/// also covers it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// butCancel carries DialogResult.Cancel and is the form's CancelButton, so Cancel or
		/// Escape closes the dialog without setting Params.Result. Enter triggers butOk, which,
		/// like a double click, goes through SelectCert.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspFormSignReportParameters));
			this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
			this.CertTable = new DevExpress.XtraGrid.GridControl();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.butCancel = new DevExpress.XtraEditors.SimpleButton();
			this.butOk = new DevExpress.XtraEditors.SimpleButton();
			this.asHelper = new ObvaTo.Services.AsHelper(this.components);
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.CertTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			this.SuspendLayout();
			this.groupControl1.Controls.Add(this.CertTable);
			this.groupControl1.Location = new System.Drawing.Point(12, 12);
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new System.Drawing.Size(677, 371);
			this.groupControl1.TabIndex = 0;
			this.groupControl1.Text = "Выбор сертификата";
			this.CertTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CertTable.Location = new System.Drawing.Point(4, 19);
			this.CertTable.MainView = this.gridView1;
			this.CertTable.Name = "CertTable";
			this.CertTable.Size = new System.Drawing.Size(669, 347);
			this.CertTable.TabIndex = 0;
			this.CertTable.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[1]
			{
				this.gridView1
			});
			this.gridView1.GridControl = this.CertTable;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsBehavior.Editable = false;
			this.gridView1.OptionsBehavior.ReadOnly = true;
			this.gridView1.OptionsCustomization.AllowColumnMoving = false;
			this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
			this.gridView1.OptionsView.ShowGroupPanel = false;
			this.gridView1.DoubleClick += new System.EventHandler(gridView1_DoubleClick);
			this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Cancel;
			this.butCancel.Location = new System.Drawing.Point(589, 400);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(100, 23);
			this.butCancel.TabIndex = 10;
			this.butCancel.Tag = "5";
			this.butCancel.Text = "Отмена";
			this.butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.butOk.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Ok;
			this.butOk.Location = new System.Drawing.Point(469, 400);
			this.butOk.Name = "butOk";
			this.butOk.Size = new System.Drawing.Size(100, 23);
			this.butOk.TabIndex = 9;
			this.butOk.Tag = "4";
			this.butOk.Text = "ОК";
			this.butOk.Click += new System.EventHandler(butOk_Click);
			this.asHelper.Request += new ObvaTo.Services.AsHelperStartedEventHandler(asHelper_Request);
			this.asHelper.Stopped += new ObvaTo.Services.AsHelperStoppedEventHandler(asHelper_Stopped);
			base.AcceptButton = this.butOk;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.CancelButton = this.butCancel;
			base.ClientSize = new System.Drawing.Size(701, 435);
			base.Controls.Add(this.butCancel);
			base.Controls.Add(this.butOk);
			base.Controls.Add(this.groupControl1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormSignReportParameters.IconOptions.Icon");
			base.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			base.LookAndFeel.UseDefaultLookAndFeel = false;
			base.LookAndFeel.UseWindowsXPTheme = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "VspFormSignReportParameters";
			this.Text = "Выбор сертификата";
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
			this.groupControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.CertTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			base.ResumeLayout(false);
		}
	}
}
