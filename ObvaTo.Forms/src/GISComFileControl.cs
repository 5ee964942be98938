/*
 * Lets a user upload GIS component files into the database and lists those already stored for a
 * chosen GIS type and version. On load the control opens a unit of work and fills the type combo.
 * Picking a type fills the version combo, and picking a version reloads the tree list through
 * Fill. The load button asks for a folder, checks the files in it, saves them through the shared
 * session, and then refreshes the list.
 */
#region Using directives

using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

#endregion

namespace ObvaTo.Forms
{
	/// <summary>
	/// Представляет рабочую область для загрузки файлов компонентов ГИС.
	/// </summary>
	public class GISComFileControl : VspDataControl
	{
		/// <summary>
		/// Unit of work created in OnLoadData and shared by Fill and SaveZuluFiles for both queries
		/// and commits; it must exist before any combo selection fires.
		/// </summary>
		private UnitOfWork session;
		private System.ComponentModel.IContainer components;
		
		public GISComFileControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The session is created before the type combo is filled, because setting SelectedIndex
		/// raises comboMapTypes_SelectedIndexChanged, which selects a version and so calls Fill,
		/// which queries the session.
		/// </summary>
		protected override void OnLoadData()
		{
			session = VspClient.Default.CreateUnitOfWork(true);

			comboMapTypes.Properties.Items.Add(VspCommonHelper.GetDescription(TypeMapEnum.Zulu), TypeMapEnum.Zulu, -1);
			comboMapTypes.SelectedIndex = 0;

			treeList1.OnAfterLoadData();
		}

		/// <summary>
		/// Clears the tree and, only when both a type and a version are selected, adds one node per
		/// DbGISComFile row of that type and version, showing its name and full version and keeping
		/// the record as the node tag. With either combo empty, the tree is left empty.
		/// </summary>
		void Fill()
		{
			treeList1.BeginUnboundLoad();
			treeList1.Nodes.Clear();
			if (comboMapTypes.SelectedItem != null && comboMapVersions.SelectedItem != null)
			{
				var mapType = (TypeMapEnum)((ImageComboBoxItem)comboMapTypes.SelectedItem).Value;
				string versionName = ((ImageComboBoxItem)comboMapVersions.SelectedItem).Value.ToString();
				var data = session.Query<DbGISComFile>().Where(c => c.GISType == (int)mapType && c.Version == versionName);
				var items = data.ToArray();

				for (int i = 0; i < items.Length; i++)
				{
					treeList1.AppendNode(new object[] { items[i].Name, items[i].FullVersion }, null, items[i]);
				}
			}
			treeList1.EndUnboundLoad();
		}

		/// <summary>
		/// Gives Unknown when nothing is selected, so callers need no null check.
		/// </summary>
		TypeMapEnum GetSelectedMapType()
		{
			if (comboMapTypes.SelectedItem is ImageComboBoxItem sel)
				return (TypeMapEnum)sel.Value;
			else return TypeMapEnum.Unknown;
		}

		/// <summary>
		/// Rebuilds the version list for the selected type: Zulu gets the single x6x32 entry, Ingeo
		/// gets none, and Unknown returns before any selection. Selecting index 0 raises the
		/// version handler, which reloads the tree.
		/// </summary>
		private void comboMapTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			comboMapVersions.Properties.Items.Clear();
			switch (GetSelectedMapType())
			{
				case TypeMapEnum.Zulu:
					comboMapVersions.Properties.Items.Add(VspCommonHelper.GetDescription(ZuluOCXVersion.x6x32), ZuluOCXVersion.x6x32, -1);
					break;
				case TypeMapEnum.Ingeo:

					break;
				case TypeMapEnum.Unknown:
					return;
			}
			if (comboMapVersions.Properties.Items.Count > 0)
				comboMapVersions.SelectedIndex = 0;
		}

		/// <summary>
		/// The load button stays enabled only while a version is selected.
		/// </summary>
		private void comboMapVersions_SelectedIndexChanged(object sender, EventArgs e)
		{
			Fill();
			butLoad.Enabled = comboMapVersions.SelectedItem != null;
		}
		
		/// <summary>
		/// Runs the checks and the save that match the selected type. A failed check returns before
		/// the refresh. A cancelled dialog or a finished save still reloads the tree.
		/// </summary>
		private void butLoad_Click(object sender, EventArgs e)
		{
			if (comboMapVersions.SelectedItem == null)
				return;

			var res = folderBrowserDialog1.ShowDialog(this);
			if(res == DialogResult.OK)
			{
				var mapType = GetSelectedMapType();
				switch (mapType)
				{
					case TypeMapEnum.Ingeo:
						if (!ValidateInGeoFiles(folderBrowserDialog1.SelectedPath))
							return;
						SaveInGeoFiles(folderBrowserDialog1.SelectedPath);
						break;
					case TypeMapEnum.Zulu:
						if (!ValidateZuluFiles(folderBrowserDialog1.SelectedPath))
							return;
						SaveZuluFiles(folderBrowserDialog1.SelectedPath);
						break;
				}
			}
			Fill();
		}

		bool ValidateInGeoFiles(string path)
		{
			return true;
		}

		void SaveInGeoFiles(string path)
		{
		}

		/// <summary>
		/// Checks each name in ZuluData.OCXFileNames in turn. A missing file is an error and
		/// returns false. Otherwise the file's major.minor version is compared with the one the
		/// selected entry needs, for example 8.0 for x6x32. On a mismatch the user is asked whether
		/// to go on, and "No" returns false.
		/// </summary>
		bool ValidateZuluFiles(string path)
		{
			Version prev = null;
			for (int i = 0; i < ZuluData.OCXFileNames.Length; i++)
			{
				// Наличие файлов
				if(!File.Exists(VspUtils.CombinePath(path, ZuluData.OCXFileNames[i])))
				{
					XtraMessageBox.Show(this, "Не удалось найти файл '" + ZuluData.OCXFileNames[i] + "'.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				// Проверка версий
				var versions = FileVersionInfo.GetVersionInfo(VspUtils.CombinePath(path, ZuluData.OCXFileNames[i]));
				var version = new Version(versions.FileMajorPart, versions.FileMinorPart, versions.FileBuildPart, versions.FilePrivatePart);
				if(version == null && XtraMessageBox.Show(this, "Не удалось прочитать версию у файла '" + ZuluData.OCXFileNames[i] + "'.\r\nПродолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					continue;
				var type = (ZuluOCXVersion)((ImageComboBoxItem)comboMapVersions.SelectedItem).Value;
				switch (type)
				{
					case ZuluOCXVersion.x5x32:
						if(version.Major != 6 || version.Minor != 0)
							if (XtraMessageBox.Show(this, $"У файла '{ZuluData.OCXFileNames[i]}' версия {version.ToString()}, необходима версия {VspCommonHelper.GetDescription(ZuluOCXVersion.x5x32)}.\r\nПродолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
								return false;
						break;
					case ZuluOCXVersion.x5x64:
						if (version.Major != 7 || version.Minor != 0)
							if (XtraMessageBox.Show(this, $"У файла '{ZuluData.OCXFileNames[i]}' версия {version.ToString()}, необходима версия {VspCommonHelper.GetDescription(ZuluOCXVersion.x5x64)}.\r\nПродолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
								return false;
						break;
					case ZuluOCXVersion.x6x32:
						if (version.Major != 8 || version.Minor != 0)
							if (XtraMessageBox.Show(this, $"У файла '{ZuluData.OCXFileNames[i]}' версия {version.ToString()}, необходима версия {VspCommonHelper.GetDescription(ZuluOCXVersion.x6x32)}.\r\nПродолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
								return false;
						break;
				}

				// The first file's version becomes the reference. Every later file is compared
				// with it, not with the file just before it.
				if (prev == null)
				{
					prev = version;
					continue;
				}
				if (prev != version && XtraMessageBox.Show(this, "Версии файлов различаются.\r\nПродолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					return false;
			}

			return true;
		}

		/// <summary>
		/// For each component file, finds the stored record by GIS type, version and name. If none
		/// exists it creates a new record and a new file row; otherwise it reloads the file row the
		/// record links to. It then overwrites the bytes, metadata, full version and hash.
		/// </summary>
		void SaveZuluFiles(string path)
		{
			try
			{
				ParentForm.Cursor = Cursors.WaitCursor;
				for (int i = 0; i < ZuluData.OCXFileNames.Length; i++)
				{
					var mapType = GetSelectedMapType();
					var versionName = ((ImageComboBoxItem)comboMapVersions.SelectedItem).Value.ToString();

					// get database GIS OCX file by type, version and path
					var itemGISComFile = session.Query<DbGISComFile>().FirstOrDefault(c =>
						c.GISType == (int)mapType && c.Version == versionName &&
						c.Name == ZuluData.OCXFileNames[i]);

					// get database file
					DbFile databaseFile = null;
					if (itemGISComFile == null)
					{
						itemGISComFile = new DbGISComFile(session);
						databaseFile = new DbFile(session);
					}
					else
					{
						databaseFile = session.Query<DbFile>().FirstOrDefault(c => c.Id == itemGISComFile.FileId.Id);
					}

					// read and fill data
					var data = File.ReadAllBytes(VspUtils.CombinePath(path, ZuluData.OCXFileNames[i]));
					var compressed = ZuluData.OCXFileNames[i].EndsWith("dll", StringComparison.CurrentCultureIgnoreCase);
					databaseFile.Data = data;
					// Bytes are stored as read, so the flag is always false here.
					databaseFile.Compressed = false;
					itemGISComFile.GISType = (int)mapType;
					itemGISComFile.Name = Path.GetFileName(ZuluData.OCXFileNames[i]);
					itemGISComFile.Version = versionName;
					// Чтение версии файла
					var versions = FileVersionInfo.GetVersionInfo(VspUtils.CombinePath(path, ZuluData.OCXFileNames[i]));
					var version = new Version(versions.FileMajorPart, versions.FileMinorPart, versions.FileBuildPart, versions.FilePrivatePart);
					itemGISComFile.FullVersion = version.ToString();
					itemGISComFile.FileId = databaseFile;
					itemGISComFile.Hash = CryptHelper.GetHashFromBytes(data);

					// Each file is committed on its own, so files saved before an exception stay
					// in the database.
					session.CommitChanges();
				}
			}
			finally
			{
				// Restores the cursor even when reading or committing throws.
				ParentForm.Cursor = Cursors.Default;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Disposes the designer's component container along with the control.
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
		/// Designer layout. It also connects the button and both combo handlers that drive the load
		/// flow.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeList1 = new ObvaTo.Forms.VspTreeList();
			this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.label1 = new DevExpress.XtraEditors.LabelControl();
			this.label2 = new DevExpress.XtraEditors.LabelControl();
			this.butLoad = new DevExpress.XtraEditors.SimpleButton();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.comboMapTypes = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.comboMapVersions = new DevExpress.XtraEditors.ImageComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboMapTypes.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboMapVersions.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// treeList1
			// 
			this.treeList1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2});
			this.treeList1.Location = new System.Drawing.Point(0, 94);
			this.treeList1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.treeList1.LookAndFeel.UseWindowsXPTheme = true;
			this.treeList1.Name = "treeList1";
			this.treeList1.OptionsBehavior.Editable = false;
			this.treeList1.OptionsCustomization.AllowQuickHideColumns = false;
			this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeList1.Size = new System.Drawing.Size(336, 196);
			this.treeList1.TabIndex = 5;
			// 
			// treeListColumn1
			// 
			this.treeListColumn1.Caption = "Наименование";
			this.treeListColumn1.FieldName = "Наименование";
			this.treeListColumn1.Name = "treeListColumn1";
			this.treeListColumn1.Visible = true;
			this.treeListColumn1.VisibleIndex = 0;
			this.treeListColumn1.Width = 140;
			// 
			// treeListColumn2
			// 
			this.treeListColumn2.Caption = "Версия";
			this.treeListColumn2.FieldName = "Версия";
			this.treeListColumn2.Name = "treeListColumn2";
			this.treeListColumn2.Visible = true;
			this.treeListColumn2.VisibleIndex = 1;
			this.treeListColumn2.Width = 177;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Тип ГИС";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Версия";
			// 
			// butLoad
			// 
			this.butLoad.Location = new System.Drawing.Point(75, 65);
			this.butLoad.Name = "butLoad";
			this.butLoad.Size = new System.Drawing.Size(207, 23);
			this.butLoad.TabIndex = 4;
			this.butLoad.Text = "Загрузить новые компоненты...";
			this.butLoad.Click += new System.EventHandler(this.butLoad_Click);
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// comboMapTypes
			// 
			this.comboMapTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboMapTypes.Location = new System.Drawing.Point(75, 12);
			this.comboMapTypes.Name = "comboMapTypes";
			this.comboMapTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboMapTypes.Size = new System.Drawing.Size(233, 20);
			this.comboMapTypes.TabIndex = 1;
			this.comboMapTypes.SelectedIndexChanged += new System.EventHandler(this.comboMapTypes_SelectedIndexChanged);
			// 
			// comboMapVersions
			// 
			this.comboMapVersions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboMapVersions.Location = new System.Drawing.Point(75, 39);
			this.comboMapVersions.Name = "comboMapVersions";
			this.comboMapVersions.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboMapVersions.Size = new System.Drawing.Size(233, 20);
			this.comboMapVersions.TabIndex = 3;
			this.comboMapVersions.SelectedIndexChanged += new System.EventHandler(this.comboMapVersions_SelectedIndexChanged);
			// 
			// GISComFileControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.comboMapVersions);
			this.Controls.Add(this.comboMapTypes);
			this.Controls.Add(this.butLoad);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.treeList1);
			this.Name = "GISComFileControl";
			this.Size = new System.Drawing.Size(336, 290);
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboMapTypes.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboMapVersions.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private VspTreeList treeList1;
		private DevExpress.XtraEditors.LabelControl label1;
		private DevExpress.XtraEditors.LabelControl label2;
		private DevExpress.XtraEditors.SimpleButton butLoad;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
		private FolderBrowserDialog folderBrowserDialog1;
		private ImageComboBoxEdit comboMapTypes;
		private ImageComboBoxEdit comboMapVersions;
	}
}
