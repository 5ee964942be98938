/*
 * Edits two Access database file paths, one required and one optional, and maps them to and from
 * the model's task and measure providers. LoadData fills the text boxes only when the stored task
 * provider is the Access OLE DB provider. Both browse buttons share one handler, which writes the
 * chosen file into the box that belongs to the clicked button. SaveData validates, then writes the
 * providers and marks the source type as MsAccess.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;
namespace ObvaTo.External.ObvaTo3
{
	/// <summary> Класс - элемент управления, представляющий вид страницы параметров "Локальное хранилище Microsoft Access". </summary>
	public class ObvaTo3SettingsMsAccessControl : VspDataControl, IConnectionSettingsEditor
	{

		#region [ Constructors ]

		/// <summary> Инициализирует новый экземпляр класса <see cref="ObvaTo3SettingsMsAccessControl"/>. </summary>
		public ObvaTo3SettingsMsAccessControl()
		{
			InitializeComponent();
		}

		#endregion

		#region [ Public Methods ]

		/// <summary> Координирует загрузку данных из экземпляра модели <see cref="ExternalConnectionSettingsObvaTo3" /> в данный вид. </summary>
		public void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			VspGlobal.ServerConfiguration.Load();
			// With any other provider the boxes keep their current text, which is empty on a new
			// control; the measures path is read only inside this branch.
			if ((object) connectionSettings.TasksProvider != null && connectionSettings.TasksProvider.Provider == "Microsoft.ACE.OLEDB.12.0")
			{
				mTxtDatabase.Text = connectionSettings.TasksProvider.Database;
				if ((object) connectionSettings.MeasuresProvider != null)
				{
					mTxtDatabase2.Text = connectionSettings.MeasuresProvider.Database;
				}
			}

			IsDataLoaded = true;
		}

		/// <summary> Обрабатывает событие нажатия изображения кнопки выбора файла. </summary>
		private void BtnDatabaseBrowse_Click(object sender, EventArgs e)
		{
			TextEdit target = null;
			// The sender picks the target box; a sender that is neither button leaves target null
			// and nothing happens.
			if ((object) sender == mBtnBrowse1)
			{
				target = mTxtDatabase;
			}
			else if ((object) sender == mBtnBrowse2)
			{
				target = mTxtDatabase2;
			}

			// A cancelled dialog leaves the box unchanged.
			if ((object) target != null && mDialogFinder.ShowDialog(ParentForm) == DialogResult.OK)
			{
				target.Text = mDialogFinder.FileName;
			}
		}

		/// <summary> Проверяет корректность данных, введенных пользователем. </summary>
		public bool ValidateData()
		{
			// Only the first path is required; a blank second path is allowed.
			if (mTxtDatabase.Text.IsNullOrWhiteSpace())
			{
				XtraMessageBox.Show(this, "Не задано имя базы данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return true;
		}

		/// <summary> Координирует сохранение данных в экземпляре модели <see cref="ExternalConnectionSettingsObvaTo3" />. </summary>
		public void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings)
		{
			if (!ValidateData())
			{
				return;
			}

			DataSourceConfiguration source = new DataSourceConfiguration();
			source.Provider = "Microsoft.ACE.OLEDB.12.0";
			source.Database = mTxtDatabase.Text;
			connectionSettings.TasksProvider = source;
			// A blank second path leaves the model's existing MeasuresProvider as it was rather
			// than clearing it.
			if (!mTxtDatabase2.Text.IsNullOrWhiteSpace())
			{
				source = new DataSourceConfiguration();
				source.Provider = "Microsoft.ACE.OLEDB.12.0";
				source.Database = mTxtDatabase2.Text;
				connectionSettings.MeasuresProvider = source;
			}

			connectionSettings.SourceType = ObvaTo3SourceTypeEnum.MsAccess;
		}

		#endregion

		#region Component Designer Members

		/// <summary> Переопределяет парадигму удаления ресурсов данного элемента формы. </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.mGrpControl = new DevExpress.XtraEditors.GroupControl();
			this.mBtnBrowse2 = new DevExpress.XtraEditors.SimpleButton();
			this.mBtnBrowse1 = new DevExpress.XtraEditors.SimpleButton();
			this.mTxtDatabase2 = new DevExpress.XtraEditors.TextEdit();
			this.mTxtDatabase = new DevExpress.XtraEditors.TextEdit();
			this.mLb2 = new DevExpress.XtraEditors.LabelControl();
			this.mLb1 = new DevExpress.XtraEditors.LabelControl();
			this.mDialogFinder = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.mGrpControl)).BeginInit();
			this.mGrpControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mTxtDatabase2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mTxtDatabase.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// mGrpControl
			// 
			this.mGrpControl.Controls.Add(this.mBtnBrowse2);
			this.mGrpControl.Controls.Add(this.mBtnBrowse1);
			this.mGrpControl.Controls.Add(this.mTxtDatabase2);
			this.mGrpControl.Controls.Add(this.mTxtDatabase);
			this.mGrpControl.Controls.Add(this.mLb2);
			this.mGrpControl.Controls.Add(this.mLb1);
			this.mGrpControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mGrpControl.Location = new System.Drawing.Point(0, 0);
			this.mGrpControl.Name = "mGrpControl";
			this.mGrpControl.Size = new System.Drawing.Size(394, 94);
			this.mGrpControl.TabIndex = 0;
			this.mGrpControl.Text = "Укажите расположения файлов хранилища данных";
			// 
			// mBtnBrowse2
			// 
			this.mBtnBrowse2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mBtnBrowse2.Location = new System.Drawing.Point(360, 58);
			this.mBtnBrowse2.Name = "mBtnBrowse2";
			this.mBtnBrowse2.Size = new System.Drawing.Size(24, 23);
			this.mBtnBrowse2.TabIndex = 5;
			this.mBtnBrowse2.Text = "...";
			this.mBtnBrowse2.Click += new System.EventHandler(this.BtnDatabaseBrowse_Click);
			// 
			// mBtnBrowse1
			// 
			this.mBtnBrowse1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mBtnBrowse1.Location = new System.Drawing.Point(360, 25);
			this.mBtnBrowse1.Name = "mBtnBrowse1";
			this.mBtnBrowse1.Size = new System.Drawing.Size(24, 23);
			this.mBtnBrowse1.TabIndex = 2;
			this.mBtnBrowse1.Text = "...";
			this.mBtnBrowse1.Click += new System.EventHandler(this.BtnDatabaseBrowse_Click);
			// 
			// mTxtDatabase2
			// 
			this.mTxtDatabase2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTxtDatabase2.Location = new System.Drawing.Point(142, 60);
			this.mTxtDatabase2.Name = "mTxtDatabase2";
			this.mTxtDatabase2.Size = new System.Drawing.Size(212, 20);
			this.mTxtDatabase2.TabIndex = 4;
			// 
			// mTxtDatabase
			// 
			this.mTxtDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTxtDatabase.Location = new System.Drawing.Point(142, 27);
			this.mTxtDatabase.Name = "mTxtDatabase";
			this.mTxtDatabase.Size = new System.Drawing.Size(212, 20);
			this.mTxtDatabase.TabIndex = 1;
			// 
			// mLb2
			// 
			this.mLb2.Location = new System.Drawing.Point(10, 63);
			this.mLb2.Name = "mLb2";
			this.mLb2.Size = new System.Drawing.Size(114, 13);
			this.mLb2.TabIndex = 3;
			this.mLb2.Text = "Общие (результаты):";
			// 
			// mLb1
			// 
			this.mLb1.Location = new System.Drawing.Point(10, 30);
			this.mLb1.Name = "mLb1";
			this.mLb1.Size = new System.Drawing.Size(119, 13);
			this.mLb1.TabIndex = 0;
			this.mLb1.Text = "Конфигурационные:";
			// 
			// mDialogFinder
			// 
			this.mDialogFinder.Filter = "Файлы базы данных Microsoft Access (*.mdb, *.mdf, *.accdb)|*.mdb;*.mdf;*.accdb|Все" +
				" файлы  (*.*)|*.*";
			// 
			// ObvaTo3SettingsMsAccessControl
			// 
			this.Controls.Add(this.mGrpControl);
			this.Name = "ObvaTo3SettingsMsAccessControl";
			this.Size = new System.Drawing.Size(394, 94);
			((System.ComponentModel.ISupportInitialize)(this.mGrpControl)).EndInit();
			this.mGrpControl.ResumeLayout(false);
			this.mGrpControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mTxtDatabase2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mTxtDatabase.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components = null;
		private DevExpress.XtraEditors.GroupControl mGrpControl;
		private DevExpress.XtraEditors.TextEdit mTxtDatabase;
		private DevExpress.XtraEditors.LabelControl mLb2;
		private DevExpress.XtraEditors.LabelControl mLb1;
		private DevExpress.XtraEditors.SimpleButton mBtnBrowse1;
		private DevExpress.XtraEditors.SimpleButton mBtnBrowse2;
		private DevExpress.XtraEditors.TextEdit mTxtDatabase2;
		private System.Windows.Forms.OpenFileDialog mDialogFinder;
		#endregion
	}
}
