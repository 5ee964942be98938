/*
 * Lists report forms (DbReport records) in a grid, one DataTable row per report, and adds menu
 * commands for import, export, report settings and designing reports from files. OnLoadData opens
 * the control's own unit of work, fills the table through UpdateDataTable, binds the grid and
 * subscribes to data events, after which OnUpdateObject and OnRemoveObject patch single rows. Need
 * applies the current Filter both on a full reload and on each data event, so both paths agree on
 * which reports are shown. OnAction sends grid actions and the custom menu commands, recognised by
 * the string stored in each item's Tag, to the Report* methods. Those methods read or write
 * through short-lived units of work of their own; the grid's Session is only read here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public partial class VspDataControlReportsGrid
		: VspDataControlGrid
	{
		/// <summary>
		/// Table columns, created in the constructor. Rows.Find looks rows up by primary key using
		/// the DbReport itself, so the key must be the object column; of the columns added below,
		/// only ColumnObject is added with true as its last argument.
		/// </summary>
		private DataColumn colDescription;
		private DataColumn colReportObjectType;
		private DataColumn colReportType;
		private DataColumn colSourceObject;
		private DataColumn colSourceData;
		private DataColumn colSystem;

		#region Properties

		/// <summary>
		/// Menu items built in the constructor; derived controls can read them, but only this class
		/// assigns them.
		/// </summary>
		protected BarButtonItem BarItemImport { get; private set; }
		protected BarButtonItem BarItemExport { get; private set; }
		protected BarButtonItem BarItemSettings { get; private set; }
		protected BarButtonItem BarItemCopy { get; private set; }

		protected BarButtonItem BarItemReportNewFile { get; private set; }
		protected BarButtonItem BarItemReportEditFile { get; private set; }

		internal EquipTypeInfo FilterEquipType { get; set; }

		#endregion

		/// <summary>
		/// Columns are added before any menu work, so that OnLoadData can bind a fully shaped
		/// table. Each command follows the same steps: its image is appended to ImagesMenu, the new
		/// item takes index Count - 1 (the image just added), and its Tag holds an Unknown-type
		/// action whose string OnAction switches on. The index has to be read before the next image
		/// is inserted, or the item would show the wrong icon.
		/// </summary>
		public VspDataControlReportsGrid()
		{
			InitializeComponent();

			ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbReport), false, true);
			ColumnName = VspDataHelper.AddColumn(Table, "Name", typeof(string), false, false);
			colDescription = VspDataHelper.AddColumn(Table, "Description", typeof(string), true, false);
			colReportObjectType = VspDataHelper.AddColumn(Table, "ReportObjectType", typeof(string), true, false);
			colReportType = VspDataHelper.AddColumn(Table, "ReportType", typeof(string), true, false);
			colSourceObject = VspDataHelper.AddColumn(Table, "SourceObject", typeof(string), true, false);
			colSourceData = VspDataHelper.AddColumn(Table, "SourceData", typeof(string), true, false);
			colSystem = VspDataHelper.AddColumn(Table, "System", typeof(string), false, false);

			var items = new List<BarItemLink>();

			BarManager.ForceLinkCreate();

			ImagesMenu.InsertImage(Properties.Resources.Action_Export_16x16, "Action_Export_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemExport = new BarButtonItem(this.BarManager, "Экспорт...", ImagesMenu.Images.Count - 1);
			BarItemExport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Export");
			BarItemExport.ItemClick += this.BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemExport);
			MenuPopup.ItemLinks.Add(BarItemExport);

			ImagesMenu.InsertImage(Properties.Resources.Action_Import_16x16, "Action_Import_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemImport = new BarButtonItem(this.BarManager, "Импорт...", ImagesMenu.Images.Count - 1);
			BarItemImport.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Import");
			BarItemImport.ItemClick += this.BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemImport);
			MenuPopup.ItemLinks.Add(BarItemImport);

			ImagesMenu.InsertImage(Properties.Resources.Equip_Settings, "Equip_Settings", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemSettings = new BarButtonItem(this.BarManager, "Настройки отчетной формы", ImagesMenu.Images.Count - 1);
			BarItemSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "ReportSettings");
			BarItemSettings.ItemClick += this.BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemSettings);
			MenuPopup.ItemLinks.Add(BarItemSettings);

			ImagesMenu.InsertImage(Properties.Resources.ReportAdd_16x16, "ReportAdd_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemReportNewFile = new BarButtonItem(this.BarManager, "Создать отчетную форму на диске...", ImagesMenu.Images.Count - 1);
			BarItemReportNewFile.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "ReportAdd");
			BarItemReportNewFile.ItemClick += this.BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemReportNewFile);
			MenuPopup.ItemLinks.Add(BarItemReportNewFile);

			// The new-file and open-file commands are hidden unless VspGlobal.IsDebug is true.
			// OnSelectionChanged still passes them a setting.
			BarItemReportNewFile.Visibility = VspGlobal.IsDebug ? BarItemVisibility.Always : BarItemVisibility.Never;

			ImagesMenu.InsertImage(Properties.Resources.ReportEdit_16x16, "ReportEdit_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemReportEditFile = new BarButtonItem(this.BarManager, "Открыть отчетную форму с диска...", ImagesMenu.Images.Count - 1);
			BarItemReportEditFile.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "ReportEdit");
			BarItemReportEditFile.ItemClick += this.BarMenuItemClick;

			MenuBar.ItemLinks.Add(BarItemReportEditFile);
			MenuPopup.ItemLinks.Add(BarItemReportEditFile);

			BarItemReportEditFile.Visibility = VspGlobal.IsDebug ? BarItemVisibility.Always : BarItemVisibility.Never;

			// The links of the Export, Settings and new-file items are collected from both MenuBar
			// and MenuPopup. BeginGroup then starts a group at each of them, which splits both
			// menus into three groups: Export with Import, Settings alone, and the two file
			// commands.
			items.AddRange(BarItemExport.Links.Cast<BarItemLink>());
			items.AddRange(BarItemSettings.Links.Cast<BarItemLink>());
			items.AddRange(BarItemReportNewFile.Links.Cast<BarItemLink>());

			foreach (var item in items) item.BeginGroup = true;

			// Both dialogs use the same filter, built from the report template extension. Import,
			// export and opening a file therefore all offer only that file type.
			openFileDialog.Filter = @"Файлы отчетных форм|*." + VspGlobal.FileExtentions.ReportTemplate;
			saveFileDialog.Filter = @"Файлы отчетных форм|*." + VspGlobal.FileExtentions.ReportTemplate;
		}

		/// <summary>
		/// Session is created first because UpdateDataTable and FillRow query through it.
		/// DataSource is set after the table is filled. The GridView.Columns lookups by table
		/// column name that follow expect the grid to have generated one column per table column
		/// once it was bound.
		/// </summary>
		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);

			UpdateDataTable();

			InternalGridControl.DataSource = Table;

			// The object column only carries the DbReport for lookups and selection, so it is
			// hidden. Rows are sorted by name, ascending.
			GridColumn colObject = GridView.Columns[ColumnObject.ColumnName];
			colObject.Caption = "Объект";
			colObject.Visible = false;

			GridColumn colName = GridView.Columns[ColumnName.ColumnName];
			colName.Caption = "Наименование";
			colName.SortOrder = ColumnSortOrder.Ascending;

			GridView.Columns[colDescription.ColumnName].Caption = "Описание";
			GridView.Columns[colReportObjectType.ColumnName].Caption = "Тип объекта";
			GridView.Columns[colReportType.ColumnName].Caption = "Тип отчета";
			GridView.Columns[colSourceObject.ColumnName].Caption = "Объект отчета";
			GridView.Columns[colSourceData.ColumnName].Caption = "Данные";
			GridView.Columns[colSystem.ColumnName].Caption = "Системная";

			// The subscription is made after the initial fill. Events arriving from then on go
			// through OnUpdateObject and OnRemoveObject.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataClient);

			// Registers DbReport as a class this control follows. The event handlers below still
			// check the object's exact type themselves.
			SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbReport)));

			IsDataLoaded = true;
		}

		/// <summary>
		/// Sizes the columns to their content once the form has loaded and the rows exist.
		/// </summary>
		public override void OnFormLoad()
		{
			GridView.BestFitColumns();
		}

		/// <summary>
		/// Any filter change rebuilds the whole table rather than adjusting rows one by one.
		/// </summary>
		protected override void OnUpdateFilter()
		{
			UpdateDataTable();
		}

		/// <summary>
		/// Writes every column for one report. It is used both for new rows and for refreshing
		/// existing ones, so each call overwrites all values in the row. IsSystem is shown as
		/// yes/no text, and the stored integer type codes are cast to their enums to get display
		/// names.
		/// </summary>
		private void FillRow(DataRow row, DbReport dbReport)
		{
			VspDataHelper.SetValue(row, ColumnObject, dbReport);
			VspDataHelper.SetValue(row, ColumnName, dbReport.Name);
			VspDataHelper.SetValue(row, colSystem, dbReport.IsSystem ? "да" : "нет");

			VspDataHelper.SetValue(row, colDescription, dbReport.Description);
			VspDataHelper.SetValue(row, colReportObjectType, ReportHelper.GetReportObjectTypeName((ReportObjectTypeEnum)dbReport.ReportObjectType));
			VspDataHelper.SetValue(row, colReportType, VspCommonHelper.GetDescription((ReportTypeEnum)dbReport.ReportType));

			// Runs one item query per report, so a full reload issues one such query per row. Item
			// names are joined with "; " in Number order. For example, items numbered 2 "B" and 1
			// "A" give "A; B". A report with no items gets null.
			var reportItems = Session.Query<DbReportItem>().Where(it => it.ReportId == dbReport).ToArray();
			var sourceObject = reportItems.Length > 0 ? string.Join("; ", reportItems.OrderBy(it => it.Number).Select(it => it.Name)) : null;
			VspDataHelper.SetValue(row, colSourceObject, sourceObject);

			// DataSource is read as a flags value. Each of the three archive flags adds its name
			// in a fixed order (hour, day, month), and the names are joined with ", ". For
			// example, ArchHour together with ArchMonth gives two names, hour first.
			var sourceData = (ReportDataSourceEnum)dbReport.DataSource;

			var names = new List<string>();

			if (sourceData.HasFlag(ReportDataSourceEnum.ArchHour))
				names.Add("Часовой архив");

			if (sourceData.HasFlag(ReportDataSourceEnum.ArchDay))
				names.Add("Суточный архив");

			if (sourceData.HasFlag(ReportDataSourceEnum.ArchMonth))
				names.Add("Месячный архив");

			VspDataHelper.SetValue(row, colSourceData, StringHelper.Concat(names, ", ", false));
		}

		/// <summary>
		/// With no filter set, every report passes. Otherwise Filter.AllowObject decides.
		/// </summary>
		private bool Need(DbReport dbReport)
		{
			if (Filter == null)
				return true;

			return Filter.AllowObject(dbReport);
		}

		/// <summary>
		/// Clears the table and refills it from every DbReport in Session that passes Need. The
		/// finally block pairs BeginUpdate with EndUpdate even when a query or FillRow throws.
		/// </summary>
		private void UpdateDataTable()
		{
			try
			{
				BeginUpdate();
				Table.Rows.Clear();

				foreach (var dbReport in Session.Query<DbReport>())
				{
					if (!Need(dbReport))
						continue;

					var row = Table.NewRow();
					FillRow(row, dbReport);
					Table.Rows.Add(row);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// There are three outcomes for a changed DbReport. If it passes the filter and already has
		/// a row, the row is refilled. If it passes but has no row (a report created elsewhere, or
		/// one that newly matches the filter), a row is added. If it fails the filter, any existing
		/// row is removed. The exact type comparison means objects of types derived from DbReport
		/// are ignored.
		/// </summary>
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			if (objectInfo.Object.GetType() == typeof(DbReport))
			{
				var row = Table.Rows.Find(objectInfo.Object);

				if (Need((DbReport)objectInfo.Object))
				{
					if (row != null)
					{
						FillRow(row, (DbReport)objectInfo.Object);
					}
					else
					{
						row = Table.NewRow();
						FillRow(row, (DbReport)objectInfo.Object);
						Table.Rows.Add(row);
					}
				}
				else
				{
					if (row != null)
						Table.Rows.Remove(row);
				}
			}
		}

		/// <summary>
		/// A deleted report's row is removed only if one exists. A report hidden by the filter has
		/// no row, so nothing happens for it.
		/// </summary>
		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			if (objectInfo.Object.GetType() == typeof(DbReport))
			{
				var row = Table.Rows.Find(objectInfo.Object);
				if (row != null)
					Table.Rows.Remove(row);
			}
		}

		/// <summary>
		/// In getting mode the grid is used to pick reports. There, ItemGet sets Handled when the
		/// selection is null, empty, or holds anything other than a DbReport, and other actions are
		/// left alone. Otherwise New and Open work on the database store, while the menu commands
		/// pass the File store. An Unknown action whose UserObject is not a string, or is an
		/// unmatched string, does nothing.
		/// </summary>
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			if (GettingMode != VspDataControlGettingModeEnum.None)
			{
				var objects = GetSelectedObjects();

				switch (e.Action.ActionType)
				{
					case VspDataControlActionEnum.ItemGet:
						if (objects == null || objects.Length == 0 || objects.Any(it => it.GetType() != typeof(DbReport)))
							e.Handled = true;

						break;
				}
			}
			else
			{
				switch (e.Action.ActionType)
				{
					case VspDataControlActionEnum.ItemNew:
						ReportAdd(FileStoreTypeEnum.Database);
						break;

					case VspDataControlActionEnum.ItemOpen:
						ReportEdit(FileStoreTypeEnum.Database);
						break;

					case VspDataControlActionEnum.ItemDelete:
						ReportRemove();
						break;

					case VspDataControlActionEnum.Unknown:
						if (e.Action.UserObject is string)
						{
							switch ((string)e.Action.UserObject)
							{
								case "Import":
									ReportImport();
									break;

								case "Export":
									ReportExport();
									break;

								case "ReportSettings":
									ReportSettings();
									break;

								case "ReportAdd":
									ReportAdd(FileStoreTypeEnum.File);
									break;

								case "ReportEdit":
									ReportEdit(FileStoreTypeEnum.File);
									break;
							}
						}

						break;
				}
			}
		}

		/// <summary>
		/// In each setting, the first argument follows getting mode and the second depends on the
		/// selection count. Open, Export and Settings need exactly one selected row, which matches
		/// GetSelectedReport returning null for any other count. Get and Delete need at least one.
		/// New, Import and the file commands do not depend on the selection.
		/// </summary>
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			e.BarSettings[BarItemGet] = BarSetting.Set(e.IsGettingMode, e.SelectedObjects.Length > 0);
			e.BarSettings[BarItemNew] = BarSetting.Set(!e.IsGettingMode, true);
			e.BarSettings[BarItemOpen] = BarSetting.Set(!e.IsGettingMode, e.SelectedObjects.Length == 1);
			e.BarSettings[BarItemDelete] = BarSetting.Set(!e.IsGettingMode, e.SelectedObjects.Length > 0);
			e.BarSettings[BarItemImport] = BarSetting.Set(!e.IsGettingMode, true);
			e.BarSettings[BarItemExport] = BarSetting.Set(!e.IsGettingMode, e.SelectedObjects.Length == 1);
			e.BarSettings[BarItemSettings] = BarSetting.Set(!e.IsGettingMode, e.SelectedObjects.Length == 1);
			e.BarSettings[BarItemReportNewFile] = BarSetting.Set(!e.IsGettingMode, true);
			e.BarSettings[BarItemReportEditFile] = BarSetting.Set(!e.IsGettingMode, true);
		}

		/// <summary>
		/// Cast throws if the selection holds anything other than DbReport. Outside debug mode, a
		/// single system report in the selection blocks the whole deletion with a message, and
		/// nothing is deleted. Otherwise the helper asks for confirmation before deleting.
		/// </summary>
		private void ReportRemove()
		{
			var reports = GetSelectedObjects().Cast<DbReport>().ToArray();

			if (!VspGlobal.IsDebug)
			{
				if (reports.Any(c => c.IsSystem))
				{
					XtraMessageBox.Show(ParentForm, "Невозможно удалить отчетную форму.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}

			VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, VspFormCommonHelper.GetObjectsToDelete(reports), "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
		}

		/// <summary>
		/// The wizard's result is cast directly, so a cancelled wizard (null) or one without table
		/// info returns quietly, and an unexpected result type reaches the outer catch. The base
		/// template is loaded in its own unit of work; if that load fails, its own message is
		/// shown, and returning from inside the using block still disposes the unit of work. The
		/// template is then adapted by CreateReport and saved into a new, non-system ReportInfo.
		/// The store has a null source, so the designer opens an unsaved report in the file or
		/// database store the caller chose.
		/// </summary>
		private void ReportAdd(FileStoreTypeEnum reportStoreType)
		{
			try
			{
				var baseReportInfo = (ReportParameters)VspFormManager.OpenForm<VspFormReportWizard>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New);
				if (baseReportInfo?.ReportTableInfo == null)
					return;

				ReportInfo xmlReport;

				using (var uow = VspClient.Default.CreateUnitOfWork(true))
				{
					var dbFileStore = FileStore.FromDatabase(ReportHelper.FindReportBase(uow));

					try
					{
						xmlReport = ReportInfo.Load(dbFileStore);
					}
					catch
					{
						XtraMessageBox.Show(ParentForm, "Не удалось загрузить базовую отчетную форму.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}

				var xtraReport = new DevExpress.XtraReports.UI.XtraReport();
				xtraReport.LoadLayoutFromXml(xmlReport.Template, false);

				ReportHelper.CreateReport(baseReportInfo, xtraReport);

				var reportInfo = ReportInfo.Create();
				reportInfo.Name = "Моя отчетная форма";
				reportInfo.ReportObjectType = baseReportInfo.ReportTableInfo.ReportObjectType;
				reportInfo.ReportType = baseReportInfo.ReportTableInfo.ReportType;
				reportInfo.DataSource = baseReportInfo.ReportTableInfo.DataSource;
				reportInfo.ReportItems = baseReportInfo.ReportTableInfo.ReportItems.ToList();
				reportInfo.Description = "";
				reportInfo.IsSystem = false;
				reportInfo.Template = new System.IO.MemoryStream();
				xtraReport.SaveLayoutToXml(reportInfo.Template);

				var store = reportStoreType == FileStoreTypeEnum.File ? FileStore.FromFile(null) : FileStore.FromDatabase(null);

				var reportFileInfo = new DesignReportInfo(reportInfo, store, baseReportInfo.ReportTableInfo);
				VspFormManager.OpenForm<VspFormReportDesigner>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, reportFileInfo);
			}
			catch
			{
				XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.CannotLoadReport), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The File branch opens whatever file the dialog returns in Modify mode, bound to that
		/// file's store. The Database branch needs exactly one selected report. Variables declared
		/// in the File case are reused in the Database case, which shares the switch scope.
		/// </summary>
		private void ReportEdit(FileStoreTypeEnum reportStoreType)
		{
			try
			{
				switch (reportStoreType)
				{
					case FileStoreTypeEnum.File:
						if (openFileDialog.ShowDialog() != DialogResult.OK)
							return;

						var store = FileStore.FromFile(openFileDialog.FileName);
						var reportFileInfo = new DesignReportInfo(ReportInfo.Load(store), store);
						VspFormManager.OpenForm<VspFormReportDesigner>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, reportFileInfo);
						break;

					case FileStoreTypeEnum.Database:
						var dbReports = GetSelectedObjects().Cast<DbReport>().ToArray();
						if (dbReports.Length != 1)
							return;

						var dbReport = dbReports[0];

						if (dbReport == null)
							return;

						// In debug mode, system reports go straight to normal editing. Outside it,
						// the base report is refused outright, and any other system report can
						// only be copied.
						if (!VspGlobal.IsDebug && dbReport.IsSystem)
						{
							if (ReportHelper.ReportIsBase(dbReport))
							{
								XtraMessageBox.Show(ParentForm, "Выбранная отчетная форма недоступна для редактирования.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}

							if (XtraMessageBox.Show(ParentForm, "Выбранная отчетная форма является системной, ее редактирование невозможно.\r\n" + "Вы хотите создать ее пользовательскую копию?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
								return;

							// The copy is read from the system record, then given a database store
							// with no source, a new Guid and IsSystem false. It opens as New, so
							// saving it creates a separate user report and leaves the system
							// record unchanged.
							store = FileStore.FromDatabase(dbReport);
							var copyReportInfo = ReportInfo.Load(store);
							store = FileStore.FromDatabase(null);
							copyReportInfo.Guid = Guid.NewGuid();
							copyReportInfo.IsSystem = false;
							var copyReportFileInfo = new DesignReportInfo(copyReportInfo, store);
							VspFormManager.OpenForm<VspFormReportDesigner>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, copyReportFileInfo);
						}
						else
						{
							store = FileStore.FromDatabase(dbReport);

							// If a designer is already open on the same store type and an equal
							// source, it is brought forward instead of opening a second designer
							// for the same report.
							if (VspFormManager.MainForm != null)
							{
								foreach (var dsgnForm in VspFormManager.Forms.OfType<VspFormReportDesigner>().ToArray())
								{
									if (dsgnForm.DesignReport.Store.Type == store.Type && dsgnForm.DesignReport.Store.Source != null && dsgnForm.DesignReport.Store.Source.Equals(store.Source))
									{
										dsgnForm.Activate();
										return;
									}
								}
							}

							reportFileInfo = new DesignReportInfo(ReportInfo.Load(store), store);
							VspFormManager.OpenForm<VspFormReportDesigner>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, reportFileInfo);
						}

						break;
				}
			}
			catch (Exception ex)
			{
				if (ex is UserException)
					XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else 
					XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.CannotLoadReport), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The file's report is matched to an existing record by its Guid in "D" format
		/// (hyphenated, 36 characters). If the user declines to replace it, the method returns
		/// before CommitChanges, so the unit of work is disposed without saving. A Guid with no
		/// match creates a new DbReport. Only UserException messages are shown as they are; other
		/// errors get the generic load message.
		/// </summary>
		private void ReportImport()
		{
			if (openFileDialog.ShowDialog() != DialogResult.OK)
				return;

			try
			{
				var reader = FileStore.FromFile(openFileDialog.FileName);
				var reportInfo = ReportInfo.Load(reader);

				DbReport dbReport;

				using (var uow = VspClient.Default.CreateUnitOfWork(true))
				{
					dbReport = uow.Query<DbReport>().FirstOrDefault(c => c.Guid == reportInfo.Guid.ToString("D"));

					if (dbReport != null)
					{
						if (XtraMessageBox.Show(ParentForm, "Отчетная форма с таким идентификатором уже существует, заменить ее?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
							return;
					}
					else
					{
						dbReport = new DbReport(uow);
					}

					var store = FileStore.FromDatabase(dbReport);
					reportInfo.Save(store);
					uow.CommitChanges();
				}
			}
			catch (Exception ex)
			{
				if (ex is UserException)
					XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.CannotLoadReport), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Works only with exactly one selected report, and the file name defaults to that report's
		/// name. The report is fetched again by Id in a fresh unit of work, and its data is read
		/// from there. Nothing is committed, because the only write goes to the file.
		/// </summary>
		private void ReportExport()
		{
			DbReport dbReport = GetSelectedReport();
			if (dbReport == null)
				return;

			saveFileDialog.FileName = dbReport.Name;
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
				return;

			try
			{
				using (var uow = VspClient.Default.CreateUnitOfWork(true))
				{
					dbReport = uow.GetObjectByKey<DbReport>(dbReport.Id);
					var reportInfo = ReportInfo.Load(FileStore.FromDatabase(dbReport));

					var writer = FileStore.FromFile(saveFileDialog.FileName);
					reportInfo.Save(writer);
				}
			}
			catch (Exception ex)
			{
				if (ex is UserException)
					XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.CannotLoadReport), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The system-report check happens before anything is loaded, so outside debug mode the
		/// dialog is never shown for system reports. Changes are saved and committed only when the
		/// dialog returns OK. Otherwise the unit of work is disposed with nothing committed.
		/// </summary>
		private void ReportSettings()
		{
			var dbReport = GetSelectedReport();
			if (dbReport == null)
				return;

			if (!VspGlobal.IsDebug && dbReport.IsSystem)
			{
				XtraMessageBox.Show(ParentForm, "Выбранная отчетная форма является системной, ее редактирование невозможно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			try
			{
				using (var uow = VspClient.Default.CreateUnitOfWork(true))
				{
					dbReport = uow.GetObjectByKey<DbReport>(dbReport.Id);
					var dbStore = FileStore.FromDatabase(dbReport);
					var reportInfo = ReportInfo.Load(dbStore);

					var result = VspFormManager.OpenForm<VspFormReportSettings>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, reportInfo);
					if (result != null && result.Equals(DialogResult.OK))
					{
						reportInfo.Save(dbStore);
						uow.CommitChanges();
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is UserException)
					XtraMessageBox.Show(ParentForm, ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				else
					XtraMessageBox.Show(ParentForm, VspCommonHelper.GetDescription(ErrorEnum.CannotLoadReport), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns null unless exactly one row is selected. Cast throws if a selected object is not
		/// a DbReport.
		/// </summary>
		private DbReport GetSelectedReport()
		{
			var reports = GetSelectedObjects().Cast<DbReport>().ToArray();
			return reports.Length == 1 ? reports[0] : null;
		}

		private void CloseDesignReportForm(DbReport dbReport)
		{
		}
	}
}
