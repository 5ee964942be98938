/*
 * Lets the user pick a raster map image, shows a preview of it, stores it in the database and
 * keeps a copy on disk, then reports it as a connection string. LoadData parses a connection
 * string and finds the image record. It then tries the disk cache, checked against the stored
 * hash, and falls back to the database. OpenFile_Click reads a new file from disk instead. Both
 * paths fill ImageData and call LoadImage, which sets FileType. ValidateData and SaveData rely on
 * those two fields. SaveData inserts or updates the record, rewrites the cache and returns the
 * serialized parameters.
 */
using DevExpress.Xpo;

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
	/// <summary>
	/// Конфигурация растровой карты.
	/// </summary>
	public class RasterMapConfig : VspUserControl, IMapConfig {
		/// <summary>
		/// Null until LoadData finds a record or SaveData creates one; SaveData uses it to choose
		/// between inserting and updating.
		/// </summary>
		DbRasterMapImage itemRasterMapImage;
		/// <summary>
		/// Raw bytes of the file as read, not the resized preview; these exact bytes go to the
		/// database, the hash and the cache.
		/// </summary>
		byte[] ImageData;
		/// <summary>
		/// Тип данных файла изображения.
		/// </summary>
		FileTypeEnum FileType;
		/// <summary>
		/// Флаг указывающий была ли обновлена картинка.
		/// </summary>
		public bool isUpdateImage;
		/// <summary>
		/// Экземпляр базы данных.
		/// </summary>
		UnitOfWork session;
		private IContainer components;
		private Button OpenFile;
		private Label label1;
		private TextBox textBoxMapPath;
		private OpenFileDialog openFileDialog1;
		private PictureBox pictureBox1;
		private ToolTip toolTip1;
		/// <summary>
		/// Конструктор окна конфигурации растровой карты.
		/// </summary>
		public RasterMapConfig() {
			InitializeComponent();
			// The queries and commits in LoadData and SaveData all go through this one unit of
			// work.
			session = VspClient.Default.CreateUnitOfWork(true);
		}
		/// <summary>
		/// Выбрать изображение карты
		/// </summary>
		private void OpenFile_Click(object sender, EventArgs e) {
			openFileDialog1.FileName = "";
			openFileDialog1.DefaultExt = "";
			openFileDialog1.Filter = "Все файлы изображений|*.bmp;*.gif;*.jpg;*.jpeg;*.png;" +
				"|bmp|*.bmp|" +
				"gif|*.gif|" +
				"jpg|*.jpg|" +
				"jpeg|*.jpeg|" +
				"png|*.png";
			if(openFileDialog1.ShowDialog(this) == DialogResult.OK) {
				try {
					using(FileStream file = new FileStream(openFileDialog1.FileName, FileMode.Open)) {
						// The buffer is sized to the whole file and filled by a single Read call.
						ImageData = new byte[file.Length];
						file.Read(ImageData, 0, (int)file.Length);
					}
					// If the bytes are not a recognized image, FileType stays None, but
					// isUpdateImage is still set below.
					LoadImage(ImageData);
					// SafeFileName has no directory part; it becomes the record Name and part of
					// the cache file name.
					textBoxMapPath.Text = openFileDialog1.SafeFileName;
					isUpdateImage = true;
				} catch {
					DevExpress.XtraEditors.XtraMessageBox.Show("Ошибка при открытии файла.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// Загрузить изображение карты из массива
		/// </summary>
		private void LoadImage(byte[] data) {
			if(data == null) {
				return;
			}
			try {
				using(MemoryStream stream = new MemoryStream(data)) {
					// Reset before decoding so that a failed decode leaves None, which
					// ValidateData and SaveData treat as no image.
					FileType = FileTypeEnum.None;
					pictureBox1.Image = null;
					using(Image image = ImageHelper.LoadFromStream(stream)) {
						if((FileType = ImageHelper.GetFileType(image)) != FileTypeEnum.None) {
							// A scaled copy is kept because the decoded image is disposed when the
							// using block ends.
							pictureBox1.Image = new Bitmap(image, pictureBox1.ClientSize);
						}
					}
				}
			} catch {
				DevExpress.XtraEditors.XtraMessageBox.Show("Ошибка загрузки изображения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Forces a collection after every decode attempt, successful or not.
			GC.Collect();
		}
		/// <summary>
		/// Пользовательский элемент управления
		/// </summary>
		public Control Control { get { return this; } }
		/// <summary>
		/// Загрузка данных в окно
		/// </summary>
		/// <param name="str">Строка подключения</param>
		public void LoadData(string str) {
			MapConnectParams param = MapConnectParams.Parse(str);
			// Only the first parameter is read; a missing or blank one leaves the control empty.
			if(param != null && param.Params.Count > 0 && !StringHelper.IsNullOrWhiteSpace(param.Params[0].Data)) {
				RasterConnectParams conParam = RasterConnectParams.Parse(param.Params[0].Data);
				itemRasterMapImage = session.Query<DbRasterMapImage>().Where(c => c.Id == conParam.ID).FirstOrDefault();
				if(itemRasterMapImage != null) {
					textBoxMapPath.Text = itemRasterMapImage.Name;
					// The cache key is Id plus "_" plus Name, so Id 5 and "map.png" give
					// "5_map.png". Passing the stored Hash makes a mismatching file come back as
					// null.
					ImageData = RasterMapImageFile.LoadData(itemRasterMapImage.Id.ToString() + "_" + itemRasterMapImage.Name, itemRasterMapImage.Hash);
					if(ImageData == null) {
						// On a cache miss the bytes come from the linked DbFile and are written
						// back to the cache for the next load.
						ImageData = session.Query<DbFile>().Where(c => c.Id == itemRasterMapImage.FileId.Id).FirstOrDefault().Data;
						RasterMapImageFile.SaveData(itemRasterMapImage.Id.ToString() + "_" + itemRasterMapImage.Name, ImageData);
					}
					LoadImage(ImageData);
				}
			}
		}
		/// <summary>
		/// Сохранение данных из окна
		/// </summary>
		public string SaveData() {
			// Without bytes or a recognized type, nothing is written and the result is "".
			if(ImageData != null && FileType != FileTypeEnum.None) {
				// A new record gets its name, hash and a new DbFile, and is committed before its
				// Id is put into the parameters.
				if(itemRasterMapImage == null) {
					itemRasterMapImage = new DbRasterMapImage(session);
					itemRasterMapImage.Name = textBoxMapPath.Text;
					itemRasterMapImage.Hash = CryptHelper.GetHashFromBytes(ImageData);
					DbFile file = new DbFile(session);
					file.Data = ImageData;
					itemRasterMapImage.FileId = file;
					session.CommitChanges();
				} else {
					// An existing record is written only when the user picked a new file.
					if(isUpdateImage) {
						itemRasterMapImage.Name = textBoxMapPath.Text;
						itemRasterMapImage.Hash = CryptHelper.GetHashFromBytes(ImageData);
						session.Query<DbFile>().Where(c => c == itemRasterMapImage.FileId).FirstOrDefault().Data = ImageData;
						session.CommitChanges();
					}
				}
				MapConnectParams map = new MapConnectParams();
				MapConnectParam param = new MapConnectParam();
				param.Name = "Подключение";
				RasterConnectParams raster = new RasterConnectParams();
				raster.ID = itemRasterMapImage.Id;
				param.Data = raster.ToString();
				map.Params.Add(param);
				// The cache is rewritten under the current Id and Name, which may have changed.
				RasterMapImageFile.SaveData(itemRasterMapImage.Id.ToString() + "_" + itemRasterMapImage.Name, ImageData);
				return map.ToString();
			} else {
				return "";
			}
		}
		/// <summary>
		/// Метод проверки заполнения полей перед сохранением.
		/// </summary>
		public bool ValidateData() {
			// Uses the same condition as SaveData, so data that passes here always produces a
			// non-empty string.
			if(ImageData == null || FileType == FileTypeEnum.None) {
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не выбран файл или файл неизвестного типа.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RasterMapConfig));
			OpenFile = new Button();
			label1 = new Label();
			textBoxMapPath = new TextBox();
			openFileDialog1 = new OpenFileDialog();
			pictureBox1 = new PictureBox();
			toolTip1 = new ToolTip(components);
			((ISupportInitialize)pictureBox1).BeginInit();
			SuspendLayout();
			// 
			// OpenFile
			// 
			OpenFile.Image = (Image)resources.GetObject("OpenFile.Image");
			OpenFile.Location = new Point(398, 10);
			OpenFile.Name = "OpenFile";
			OpenFile.Size = new Size(31, 20);
			OpenFile.TabIndex = 4;
			toolTip1.SetToolTip(OpenFile, "Открыть файл");
			OpenFile.UseVisualStyleBackColor = true;
			OpenFile.Click += new EventHandler(OpenFile_Click);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(3, 14);
			label1.Name = "label1";
			label1.Size = new Size(61, 13);
			label1.TabIndex = 31;
			label1.Text = "Имя файла";
			// 
			// textBoxMapPath
			// 
			textBoxMapPath.Enabled = false;
			textBoxMapPath.Location = new Point(73, 10);
			textBoxMapPath.Name = "textBoxMapPath";
			textBoxMapPath.Size = new Size(319, 21);
			textBoxMapPath.TabIndex = 3;
			// 
			// pictureBox1
			// 
			pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			pictureBox1.BorderStyle = BorderStyle.FixedSingle;
			pictureBox1.Location = new Point(267, 36);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(173, 167);
			pictureBox1.TabIndex = 33;
			pictureBox1.TabStop = false;
			// 
			// RasterMapConfig
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(pictureBox1);
			Controls.Add(OpenFile);
			Controls.Add(label1);
			Controls.Add(textBoxMapPath);
			Name = "RasterMapConfig";
			Size = new Size(440, 203);
			((ISupportInitialize)pictureBox1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
	/// <summary>
	/// Класс работы с файлами изображений
	/// </summary>
	public static class RasterMapImageFile {
		private static string FilePath;
		static RasterMapImageFile() {
			FilePath = "";
			// The cache folder is "Temp" inside the parent of the startup directory.
			FilePath = VspUtils.CombinePath(Directory.GetParent(Application.StartupPath).FullName, "Temp");
		}
		/// <summary>
		/// Сохранение файла изображения
		/// </summary>
		public static bool SaveData(string Name, byte[] Data) {
			try {
				if(!Directory.Exists(FilePath)) {
					Directory.CreateDirectory(FilePath);
				}
				if(File.Exists(VspUtils.CombinePath(FilePath, Name))) {
					FileAttributes attributes = File.GetAttributes(VspUtils.CombinePath(FilePath, Name));
					if((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
						// XOR clears the flag here because the check above found it set, so
						// WriteAllBytes can overwrite the file.
						attributes = attributes ^ FileAttributes.ReadOnly;
						File.SetAttributes(VspUtils.CombinePath(FilePath, Name), attributes);
					}
				}
				File.WriteAllBytes(VspUtils.CombinePath(FilePath, Name), Data);
				return true;
			} catch {
				return false;
			}
		}
		/// <summary>
		/// Загрузка файла изображения
		/// </summary>
		public static byte[] LoadData(string Name, string HashMD5 = null) {
			if(File.Exists(VspUtils.CombinePath(FilePath, Name))) {
				try {
					byte[] result = File.ReadAllBytes(VspUtils.CombinePath(FilePath, Name));
					// When a hash is given, a mismatch returns null as if the file were missing;
					// with no hash, any readable file is returned.
					if(HashMD5 != null) {
						string hash = CryptHelper.GetHashFromBytes(result);
						if(HashMD5 != hash) {
							return null;
						}
					}
					return result;
				} catch {
					return null;
				}
			} else {
				return null;
			}
		}
		/// <summary>
		/// Загрузка файла изображения из БД
		/// </summary>
		public static byte[] LoadDataFromBase(int ID) {
			// Each call opens its own unit of work.
			return VspClient.Default.CreateUnitOfWork(true).Query<DbFile>().Where(c => c.Id == ID).FirstOrDefault().Data;
		}
	}
}
