/*
 * Edits report generation period settings: OnLoadData takes a SystemPropertiesReportPeriod and an
 * IReportPeriodProperties from Params.Objects and passes both to reportPeriodControl, and the save
 * button validates, saves and returns the second object through Params.Result before closing.
 */
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Форма редактирования времени формирования регламентированных отчетов.
	/// </summary>
	public class GroupOperationReportTimeForm : VspForm
	{
		private SystemPropertiesReportPeriod systemPropertiesReportPeriod;
		private IReportPeriodProperties overrideProperties;
		private IContainer components;
		private PanelControl panelControl2;
		private SimpleButton butOk;
		private SimpleButton butCancel;
		private VspReportPeriodControl reportPeriodControl;

		public GroupOperationReportTimeForm()
			: base()
		{
			InitializeComponent();
			IconOptions.Image = Resources.Menu_ReportTasks_16x16;
		}

		protected override void OnLoadData()
		{
			foreach (var obj in Params.Objects)
			{
				// The concrete type is tested first, so an object of that type never lands in
				// overrideProperties; a later object of the same kind replaces an earlier one.
				if (obj != null && obj is SystemPropertiesReportPeriod)
				{
					systemPropertiesReportPeriod = obj as SystemPropertiesReportPeriod;
				}
				else if (obj != null && obj is IReportPeriodProperties)
				{
					overrideProperties = obj as IReportPeriodProperties;
				}
			}
			// The control is loaded only when both objects were found, yet the form is marked
			// loaded either way.
			if (systemPropertiesReportPeriod != null && overrideProperties != null)
			{
				reportPeriodControl.LoadData(systemPropertiesReportPeriod, overrideProperties);
			}
			IsDataLoaded = true;
		}

		private void butOk_Click(object sender, System.EventArgs e)
		{
			var result = reportPeriodControl.ValidateData();
			// Invalid input shows the messages and keeps the form open.
			if (!result.IsValid)
			{
				ShowMessages(result);
				return;
			}

			// Params.Result is set only after a successful save; a failed save leaves the form
			// open.
			if (reportPeriodControl.SaveData())
			{
				Params.Result = overrideProperties;
				Close();
			}
		}

		private void butCancel_Click(object sender, System.EventArgs e)
		{
			Close();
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupOperationReportTimeForm));
			panelControl2 = new PanelControl();
			butOk = new SimpleButton();
			butCancel = new SimpleButton();
			reportPeriodControl = new VspReportPeriodControl();
			((ISupportInitialize)panelControl2).BeginInit();
			panelControl2.SuspendLayout();
			SuspendLayout();

			// 
			// panelControl2
			// 
			panelControl2.Controls.Add(butOk);
			panelControl2.Controls.Add(butCancel);
			panelControl2.Dock = DockStyle.Bottom;
			panelControl2.Location = new System.Drawing.Point(0, 96);
			panelControl2.Name = "panelControl2";
			panelControl2.Size = new System.Drawing.Size(437, 49);
			panelControl2.TabIndex = 9;
			// 
			// butOk
			// 
			butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			butOk.ImageOptions.Image = Resources.Action_Save;
			butOk.Location = new System.Drawing.Point(220, 14);
			butOk.Name = "butOk";
			butOk.Size = new System.Drawing.Size(100, 23);
			butOk.TabIndex = 2;
			butOk.Text = "Сохранить";
			butOk.Click += new System.EventHandler(butOk_Click);

			// 
			// butCancel
			// 
			butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			butCancel.DialogResult = DialogResult.Cancel;
			butCancel.ImageOptions.Image = Resources.Action_Cancel;
			butCancel.Location = new System.Drawing.Point(326, 14);
			butCancel.Name = "butCancel";
			butCancel.Size = new System.Drawing.Size(100, 23);
			butCancel.TabIndex = 3;
			butCancel.Text = "Отмена";
			butCancel.Click += new System.EventHandler(butCancel_Click);

			// 
			// reportPeriodControl
			// 
			reportPeriodControl.Dock = DockStyle.Fill;
			reportPeriodControl.Location = new System.Drawing.Point(0, 0);
			reportPeriodControl.LookAndFeel.UseDefaultLookAndFeel = false;
			reportPeriodControl.LookAndFeel.UseWindowsXPTheme = true;
			reportPeriodControl.Name = "reportPeriodControl";
			reportPeriodControl.Size = new System.Drawing.Size(437, 96);
			reportPeriodControl.TabIndex = 10;

			AcceptButton = butOk;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = butCancel;
			ClientSize = new System.Drawing.Size(437, 145);
			Controls.Add(reportPeriodControl);
			Controls.Add(panelControl2);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("GroupOperationReportTimeForm.IconOptions.Icon");
			LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = nameof(GroupOperationReportTimeForm);
			SizeGripStyle = SizeGripStyle.Hide;
			Text = "Настройки";
			((ISupportInitialize)panelControl2).EndInit();
			panelControl2.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
