/*
 * Grid control that lists certificates for a subject and lets the user create a new certificate or
 * add a selected one to the trusted certificates. OnLoadData reads its parameters, binds the table
 * and starts a GetCertificates task through asHelper. The task's Request and Stopped events may
 * arrive on another thread and are re-posted to the control's thread. Request fills rows, reloads
 * the list after a creation, or imports a returned certificate into the store. Stopped reports
 * failures by task type. In non-root mode, every New or Get action first asks for a password in a
 * dialog, and a null result aborts the action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms.Controls.Certificate
{
	public class VspCertificatesSettingControl : VspDataControlGrid
	{
		#region Ctor

		public VspCertificatesSettingControl()
		{
			InitializeComponent();

			// ColumnObject keeps the certificate object itself in each row; OnLoadData hides it in
			// the grid.
			ColumnObject = Table.AddColumn("Object", typeof(VspCryptCertificate), false, false);

			columnSubject = Table.AddColumn("Имя субъекта", typeof(string), false, false);
			columnIssuer = Table.AddColumn("Имя издателя", typeof(string), false, false);
			columnNotAfter = Table.AddColumn("Срок действия", typeof(string), false, false);
			columnThumbprint = Table.AddColumn("Отпечаток", typeof(string), false, false);

			// Only New is offered at start. The Get button's visibility is switched later by
			// OnSelectionChanged.
			BarItemNew.Visibility = BarItemVisibility.Always;
			BarItemOpen.Visibility = BarItemVisibility.Never;
			BarItemDelete.Visibility = BarItemVisibility.Never;

			GettingMode = VspDataControlGettingModeEnum.Single;
			BarItemGet.Caption = "Добавить к надежным сертификатам";
		}

		#endregion
		#region Properties

		private IContainer components;

		private ObvaTo.Services.AsHelper asHelper;

		private DataColumn columnSubject;
		private DataColumn columnIssuer;
		private DataColumn columnNotAfter;
		private DataColumn columnThumbprint;

		/// <summary>
		/// SubjectName, IsRootCertificate and SystemNodeId come from Params in OnLoadData.
		/// SystemNodeId stays 1 unless an int is passed.
		/// </summary>
		private string SubjectName = string.Empty;
		private bool IsRootCertificate;
		private int SystemNodeId = 1;

		#endregion

		protected override void OnLoadData()
		{		
			// Parameters are matched by runtime type, not by position, and the last string, bool
			// or int wins. For example, {"user", true} sets SubjectName to "user" and
			// IsRootCertificate to true, and leaves SystemNodeId at 1.
			foreach (var obj in Params.Objects.Where(obj => obj != null))
			{
				if (obj is string)
				{
					SubjectName = (string)obj;
				}
				if (obj is bool)
				{
					IsRootCertificate = (bool)obj;
				}
				if (obj is int)
				{
					SystemNodeId = (int)obj;
				}
			}

			// A subject name is required only in non-root mode. A name that is empty or only
			// whitespace counts as missing.
			if (IsRootCertificate == false && StringHelper.IsNullOrWhiteSpace(SubjectName))
			{
				throw new ArgumentException("Не задано имя пользователя");
			}

			// The table is bound before the column lookups below, which index GridView.Columns by
			// the table's column names.
			InternalGridControl.DataSource = Table;

			// The thumbprint column is hidden but still filled, because OnAction reads it back
			// from the selected row.
			GridColumn g = GridView.Columns[columnThumbprint.ColumnName];

			g.Caption = "Объект";
			g.Visible = false;

			GridView.Columns[ColumnObject.ColumnName].Visible = false;

			GridView.BestFitColumns();

			StartUpdateCertificate();
		}

		/// <summary>
		/// Clears the current rows, then requests the list. Rows are added later by
		/// asHelper_Request when a result holding "CryptCertificates" arrives.
		/// </summary>
		private void StartUpdateCertificate()
		{
			Table.BeginLoadData();

			Table.Clear();

			Table.EndLoadData();

			AsHelperTask task = new AsHelperTask()
			{
				SystemNodeId = SystemNodeId,
				SubjectName = SubjectName,
				RootCertificate = IsRootCertificate,
				Type = AsHelperTaskTypeEnum.GetCertificates,
			};

			asHelper.Start(task);
		}

		public override void OnFormLoad()
		{
			GridView.BestFitColumns();
		}

		/// <summary>
		/// The subject and issuer are reduced to their common names. The subject text written here
		/// is what the Get action later sends in AddTrustedCert.
		/// </summary>
		private void FillRow(DataRow row, VspCryptCertificate certificate)
		{
			row[ColumnObject] = certificate;
			row[columnSubject] = CryptSignHelper.GetCommonName(certificate.SubjectName);
			row[columnIssuer] = CryptSignHelper.GetCommonName(certificate.IssuerName);
			row[columnNotAfter] = certificate.NotAfter;
			row[columnThumbprint] = certificate.Thumbprint;
		}

		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			switch (e.Action.ActionType)
			{
				case VspDataControlActionEnum.ItemGet:
					string password = null;

					// A null result from the password dialog returns at once, so no task is
					// started.
					if (IsRootCertificate == false)
					{
						password = VspFormManager.OpenForm<VspCertificateSetting>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify) as string;

						if (password == null)
						{
							return;
						}
					}

					DataRow[] rows = GetSelectedDataRows();

					// The task is started only when exactly one row is selected; any other count
					// does nothing.
					if (rows.Count() == 1)
					{
						// The subject sent here is the grid's common-name text, not the control's
						// SubjectName field.
						AsHelperTask task = new AsHelperTask()
						{
							SystemNodeId = SystemNodeId,
							SubjectName = (string)rows[0][columnSubject],
							Thumbprint = (string)rows[0][columnThumbprint],
							Password = password,
							Type = AsHelperTaskTypeEnum.AddTrustedCert,
						};

						asHelper.Start(task);
					}

					break;

				case VspDataControlActionEnum.ItemNew:

					string password2 = null;

					if (IsRootCertificate == false)
					{
						password2 = VspFormManager.OpenForm<VspCertificateSetting>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify) as string;

						if (password2 == null)
						{
							return;
						}
					}

					// Creation uses the control's own subject and root flag. Success comes back
					// through the "CreateCertificate" branch of asHelper_Request, which reloads
					// the list.
					AsHelperTask taskAdd = new AsHelperTask()
					{
						SystemNodeId = SystemNodeId,
						SubjectName = SubjectName,
						Password = password2,
						RootCertificate = IsRootCertificate,
						Type = AsHelperTaskTypeEnum.CreateCertificate
					};

					asHelper.Start(taskAdd);

					break;
			}
		}

		/// <summary>
		/// When called off the UI thread, the handler re-posts itself with BeginInvoke and returns,
		/// so its body only runs on the control's thread.
		/// </summary>
		private void asHelper_Request(object sender, AsHelperStartedEventArgs args)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new AsHelperStartedEventHandler(asHelper_Request), sender, args);
				return;
			}

			// The branch is chosen by which key the task's Objects dictionary holds. Keys are
			// checked in this order, and only the first match is handled.
			if (args.Task.Objects.ContainsKey("CryptCertificates"))
			{
				Table.BeginLoadData();

				// Rows are appended, not replaced. StartUpdateCertificate has already cleared the
				// table.
				foreach (VspCryptCertificate certificate in (List<VspCryptCertificate>)args.Task.Objects["CryptCertificates"])
				{
					DataRow row = Table.NewRow();
					FillRow(row, certificate);
					Table.Rows.Add(row);
				}

				Table.EndLoadData();
			}
			else if (args.Task.Objects.ContainsKey("CreateCertificate"))
			{
				// The table is cleared here, and StartUpdateCertificate clears it again before
				// fetching the fresh list.
				Table.BeginLoadData();

				Table.Clear();

				Table.EndLoadData();

				StartUpdateCertificate();
			}
			else if (args.Task.Objects.ContainsKey("Certificate"))
			{
				// The returned bytes are opened with the task's password. Keys are stored in the
				// machine key set as exportable and persisted, and then the certificate is saved
				// to the store. A null result from the save shows an error.
				X509Certificate2 import = new X509Certificate2((byte[])args.Task.Objects["Certificate"], args.Task.Password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);

				X509Certificate2 cert = CryptSignHelper.SaveRootCertificateToStore(import);

				if (cert == null)
				{
					XtraMessageBox.Show(ParentForm, "Сертификат пользователя не добавлен к надежным сертификатам.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Successful tasks return silently. Failures show a message for GetCertificates,
		/// CreateCertificate and AddTrustedCert; other task types show nothing.
		/// </summary>
		private void asHelper_Stopped(object sender, AsHelperStoppedEventArgs args)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new AsHelperStoppedEventHandler(asHelper_Stopped), sender, args);
				return;
			}

			if (args.GoodRequest)
			{
				return;
			}

			if (args.Task.Type == AsHelperTaskTypeEnum.GetCertificates)
			{
				XtraMessageBox.Show(ParentForm, "Список сертификатов пользователя не получен.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else if (args.Task.Type == AsHelperTaskTypeEnum.CreateCertificate)
			{
				// A bad password format shows only its own description. Any other creation failure
				// adds the result description and advises contacting the administrator.
				if ((int)args.Task.Result == (int)ErrorEnum.WARN_INCORRECT_FORMAT_PASSWORD)
				{
					XtraMessageBox.Show(ParentForm, ErrorEnum.WARN_INCORRECT_FORMAT_PASSWORD.GetDescription(),  VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					XtraMessageBox.Show(ParentForm, $"Сертификат пользователя не создан. {args.Task.Result.GetDescription()}. Обратитесь к администратору.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else if (args.Task.Type == AsHelperTaskTypeEnum.AddTrustedCert)
			{
				XtraMessageBox.Show(ParentForm, $"Сертификат пользователя не добавлен к надежным сертификатам. {args.Task.Result.GetDescription()}. Обратитесь к администратору.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The Get button is visible only while at least one row is selected.
		/// </summary>
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
		{
			if (GetSelectedDataRows().Count() > 0)
			{
				BarItemGet.Visibility = BarItemVisibility.Always;
			}
			else
			{
				BarItemGet.Visibility = BarItemVisibility.Never;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// asHelper is created inside components, so Dispose releases it. Its events are wired
		/// here, before any task can start.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			asHelper = new ObvaTo.Services.AsHelper(components);
			SuspendLayout();

			asHelper.Request += new AsHelperStartedEventHandler(asHelper_Request);
			asHelper.Stopped += new AsHelperStoppedEventHandler(asHelper_Stopped);

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			Name = "VspCertificatesSettingControl";
			Size = new Size(541, 354);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
