/*
 * Edits one metering point in a resizable tabbed dialog that works in its own unit of work.
 * OnLoadData loads the point into that session or creates a new one under a node, then fills the
 * main fields. It gives the same session to every page control and loads the related rows into
 * wrapper lists that those controls edit by reference. It can also open a page named by a string
 * in Params.Objects. OnOk checks every page before any write, then writes the fields, page
 * settings, wrapper lists, files and custom properties into the session, commits once, and returns
 * the point's Id. After load, a change of scheme, device or system number resets the parameter
 * mapping to the device default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.MeasureSchemeFile;
using ObvaTo.Forms.MeasureSchemeReport;
using ObvaTo.Forms.MeasureSchemeSeason;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Точка учета. Объекты: DbMeasureScheme (изменение) или DbNode (новая точка объекта учета) и,
	/// необязательно, имя открываемой страницы ("Contract", "Reports", "Seasons", "OnOffJournal",
	/// "CAAJournal", "TemperatureGraph", "CustomProperties", "Files"). Страницы: основные данные и
	/// соответствие параметров схемы параметрам прибора, договор, отчеты (отчетные формы, отчетный
	/// период, расчет, обработка данных), сезоны, журналы вкл./откл. и справок о коммерческом учете,
	/// температурный график, дополнительные свойства, файлы. Результат - Id сохраненной точки учета.
	/// </summary>
	public class VspFormMeasureScheme : VspFormDialog
	{
		/// <summary>
		/// Always an object of the dialog's own Session: either fetched by key or created in it,
		/// never the caller's instance.
		/// </summary>
		private DbMeasureScheme measureScheme;
		private readonly XtraTabControl tabs;
		/// <summary>
		/// Maps the name key given to AddPage to its tab, so a caller-supplied page name can select
		/// it.
		/// </summary>
		private readonly Dictionary<string, XtraTabPage> pagesByName = new Dictionary<string, XtraTabPage>();

		// Main
		private readonly TextEdit textName;
		private readonly MemoEdit memoNote;
		private readonly LabelControl labelNode;
		private readonly ImageComboBoxEdit comboScheme, comboNodeEquip;
		private readonly SpinEdit spinSystemNumber;
		private readonly DateEdit dateStart;
		private readonly CheckEdit checkIsExclude, checkWorkInSummer, checkWorkInWinter;
		private readonly VspDataControlMeasureSchemeParam paramsControl;
		// Pages
		private readonly VspMeasureSchemeContractControl contractControl;
		private readonly VspMeasureSchemeReportsControl reportsControl;
		private readonly VspReportPeriodControl reportPeriodControl;
		private readonly VspReportCalcControl reportCalcControl;
		private readonly VspMsPresentHandlerControl msPresentHandlerControl;
		private readonly VspMeasureSchemeSeasonsControl seasonsControl;
		private readonly VspMeasureSchemeOnOffRecordsControl onOffControl;
		private readonly VspMeasureSchemeCommercialApprovalAbsenceRecordsControl caaControl;
		private readonly ImageComboBoxEdit comboTemperatureGraph, comboTemperatureOutside;
		private readonly VspObjectCustomPropertyControl customPropertiesControl;
		private readonly VspObjectFilesControl filesControl;

		/// <summary>
		/// Property sets read in OnLoadData. Their controls copy edits into them through SaveData,
		/// and Save writes them to the session.
		/// </summary>
		private MeasureSchemePropertiesContract contract;
		private MeasureSchemePropertiesReportPeriod reportPeriod;
		private MeasureSchemePropertiesReportCalc reportCalc;
		private MeasureSchemePropertiesMsPresentHandler msPresentHandler;
		/// <summary>
		/// These lists are handed by reference to the page controls, so the rows added or edited
		/// there are the ones OnOk saves.
		/// </summary>
		private readonly List<WrapMeasureSchemeReport> reports = new List<WrapMeasureSchemeReport>();
		private readonly List<WrapMeasureSchemeSeason> seasons = new List<WrapMeasureSchemeSeason>();
		private readonly List<WrapMeasureSchemeOnOffRecord> onOffRecords = new List<WrapMeasureSchemeOnOffRecord>();
		private readonly List<WrapMeasureSchemeCommercialApprovalAbsenceRecord> caaRecords = new List<WrapMeasureSchemeCommercialApprovalAbsenceRecord>();
		private readonly List<WrapObjectCustomProperty> customProperties = new List<WrapObjectCustomProperty>();

		public VspFormMeasureScheme()
		{
			Text = "Точка учета";
			labelNode = AddField("Объект учета:", new LabelControl());
			textName = AddField("Наименование:", new TextEdit());
			memoNote = AddField("Примечание:", new MemoEdit { Height = 40 });
			comboScheme = AddField("Схема подключения:", new ImageComboBoxEdit());
			comboNodeEquip = AddField("Прибор:", new ImageComboBoxEdit());
			spinSystemNumber = AddField("Номер системы прибора:", new SpinEdit());
			spinSystemNumber.Properties.IsFloatValue = false;
			spinSystemNumber.Properties.MinValue = 0;
			// The range is 0..99. OnOk stores 0 as a null system number.
			spinSystemNumber.Properties.MaxValue = 99;
			dateStart = AddField("Начало учета:", new DateEdit());
			// A null caption adds the checkbox without a label, since its own text says what it
			// is.
			checkIsExclude = AddField(null, new CheckEdit { Text = "Исключить из учета" });
			checkWorkInWinter = AddField(null, new CheckEdit { Text = "Работает зимой" });
			checkWorkInSummer = AddField(null, new CheckEdit { Text = "Работает летом" });

			tabs = new XtraTabControl { Dock = DockStyle.Fill, Name = "tabs" };
			// The panel built by AddField is taken off the form and reparented into the first tab,
			// so the main fields scroll with the tabs.
			Controls.Remove(FieldsPanel);
			AddPage("Main", "Основные", FieldsPanel);
			paramsControl = AddPage("Params", "Параметры", new VspDataControlMeasureSchemeParam { Name = "paramsControl" });
			contractControl = AddPage("Contract", "Договор", new VspMeasureSchemeContractControl { Name = "contractControl" });

			var reportsPanel = new Panel { Name = "reportsPanel" };
			reportsControl = new VspMeasureSchemeReportsControl { Dock = DockStyle.Fill, Name = "reportsControl" };
			reportCalcControl = new VspReportCalcControl { Dock = DockStyle.Bottom, Name = "reportCalcControl" };
			msPresentHandlerControl = new VspMsPresentHandlerControl { Dock = DockStyle.Bottom, Name = "msPresentHandlerControl" };
			reportPeriodControl = new VspReportPeriodControl { Dock = DockStyle.Bottom, Name = "reportPeriodControl" };
			// The Fill control is added first. WinForms docks from the end of the collection, so
			// the three bottom-docked controls are placed first and the list takes the remaining
			// space above them. Changing the order of these adds changes the stacking.
			reportsPanel.Controls.Add(reportsControl);
			reportsPanel.Controls.Add(reportPeriodControl);
			reportsPanel.Controls.Add(msPresentHandlerControl);
			reportsPanel.Controls.Add(reportCalcControl);
			AddPage("Reports", "Отчеты", reportsPanel);

			seasonsControl = AddPage("Seasons", "Сезоны", new VspMeasureSchemeSeasonsControl { Name = "seasonsControl" });
			onOffControl = AddPage("OnOffJournal", "Журнал вкл./откл.", new VspMeasureSchemeOnOffRecordsControl { Name = "onOffControl" });
			caaControl = AddPage("CAAJournal", "Справки о коммерческом учете", new VspMeasureSchemeCommercialApprovalAbsenceRecordsControl { Name = "caaControl" });

			// Column one autosizes to the longest label, and column two gives the combos all
			// remaining width.
			var temperaturePanel = new TableLayoutPanel { ColumnCount = 2, Padding = new Padding(8), Name = "temperaturePanel" };
			temperaturePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			temperaturePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			comboTemperatureGraph = new ImageComboBoxEdit { Anchor = AnchorStyles.Left | AnchorStyles.Right };
			comboTemperatureOutside = new ImageComboBoxEdit { Anchor = AnchorStyles.Left | AnchorStyles.Right };
			temperaturePanel.Controls.Add(new LabelControl { Text = "Температурный график:", AutoSize = true }, 0, 0);
			temperaturePanel.Controls.Add(comboTemperatureGraph, 1, 0);
			temperaturePanel.Controls.Add(new LabelControl { Text = "Температура наружного воздуха:", AutoSize = true }, 0, 1);
			temperaturePanel.Controls.Add(comboTemperatureOutside, 1, 1);
			AddPage("TemperatureGraph", "Температурный график", temperaturePanel);

			customPropertiesControl = AddPage("CustomProperties", "Дополнительные свойства", new VspObjectCustomPropertyControl { Name = "customPropertiesControl", CustomPropertyObjectType = CustomPropertyObjectTypeEnum.MeasureScheme });
			filesControl = AddPage("Files", "Файлы", new VspObjectFilesControl { Name = "filesControl" });

			Controls.Add(tabs);
			// BringToFront moves the tabs to the front of the z-order, so they are docked last and
			// fill only the space left by the form's other docked controls.
			tabs.BringToFront();
			// These handlers also fire while OnLoadData sets values. UpdateParamsDefault ignores
			// them until IsDataLoaded is true.
			comboScheme.EditValueChanged += (s, e) => UpdateParamsDefault();
			comboNodeEquip.EditValueChanged += (s, e) => UpdateParamsDefault();
			spinSystemNumber.EditValueChanged += (s, e) => UpdateParamsDefault();
			ButOk.Text = "Сохранить";
			FormBorderStyle = FormBorderStyle.Sizable;
			MaximizeBox = true;
			ClientSize = new Size(800, 560);
		}

		/// <summary>
		/// The control is docked to fill its page whatever Dock it had. It is returned with its own
		/// type so the constructor can assign it to a typed field in one line.
		/// </summary>
		private T AddPage<T>(string name, string caption, T control) where T : Control
		{
			var page = new XtraTabPage { Text = caption, Name = "page" + name };
			control.Dock = DockStyle.Fill;
			page.Controls.Add(control);
			tabs.TabPages.Add(page);
			pagesByName[name] = page;
			return control;
		}

		protected override void OnLoadData()
		{
			// The right is checked before the session exists, so a denied user gets an exception
			// and no unit of work is created.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme);
			Session = VspClient.Default.CreateUnitOfWork(true);
			var source = Params.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
			// An existing point is reloaded by Id into this session so that all edits are tracked
			// by the one unit of work committed in OnOk.
			if (source != null && Params.ReasonType != VspFormReasonTypeEnum.New)
				measureScheme = Session.GetObjectByKey<DbMeasureScheme>(source.Id, true);
			else
			{
				// With the New reason, the node comes from a passed DbNode or else from a passed
				// point's NodeId, so a point can seed a new one on the same node. With neither, an
				// ArgumentException is thrown.
				var node = Params.Objects.OfType<DbNode>().FirstOrDefault() ?? source?.NodeId;
				if (node == null)
					throw new ArgumentException("Не задан объект учета точки учета");
				// A new point starts counting today and works in both seasons. The node is fetched
				// into this session by key.
				measureScheme = new DbMeasureScheme(Session)
				{
					NodeId = Session.GetObjectByKey<DbNode>(node.Id, true),
					TimeStart = DateTime.Today,
					IsWorkInSummer = true,
					IsWorkInWinter = true
				};
			}

			// Main
			labelNode.Text = measureScheme.NodeId?.Name;
			// MaxLength is taken from the mapped column size of Name, so the text box cannot
			// accept more than the field holds.
			textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbMeasureScheme.FindMember(nameof(DbMeasureScheme.Name)).MappingFieldSize;
			textName.Text = measureScheme.Name;
			memoNote.Text = measureScheme.Note;
			// ToArray loads the rows first, so OrderBy sorts in memory by Name.
			foreach (var scheme in Session.Query<DbScheme>().ToArray().OrderBy(it => it.Name))
				comboScheme.Properties.Items.Add(new ImageComboBoxItem(scheme.Name, scheme));
			comboScheme.EditValue = measureScheme.SchemeId;
			// A null "<нет>" item comes first so the device can be cleared. A point with no device
			// selects it through its null NodeEquipId.
			comboNodeEquip.Properties.Items.Add(new ImageComboBoxItem("<нет>", null));
			foreach (var nodeEquip in measureScheme.NodeId.NodeEquips)
				comboNodeEquip.Properties.Items.Add(new ImageComboBoxItem(nodeEquip.EquipId?.FullName ?? nodeEquip.Id.ToString(), nodeEquip));
			comboNodeEquip.EditValue = measureScheme.NodeEquipId;
			// A null system number shows as 0, matching how OnOk turns 0 back into null.
			spinSystemNumber.Value = measureScheme.EquipSystemNumber ?? 0;
			dateStart.DateTime = measureScheme.TimeStart;
			checkIsExclude.Checked = measureScheme.IsExclude;
			checkWorkInSummer.Checked = measureScheme.IsWorkInSummer;
			checkWorkInWinter.Checked = measureScheme.IsWorkInWinter;
			paramsControl.Session = Session;
			// Every page control shares the dialog's session and is told not to dispose it,
			// because OnOk commits through that same session.
			paramsControl.SessionDontDispose = true;
			paramsControl.LoadData(measureScheme);

			// Contract and reports
			contract = MeasureSchemePropertiesContract.FromDb(Session, measureScheme);
			contractControl.LoadData(contract);
			reportPeriod = MeasureSchemePropertiesReportPeriod.FromDb(Session, measureScheme);
			reportPeriodControl.LoadData(SystemPropertiesReportPeriod.FromDb(Session), reportPeriod);
			reportCalc = MeasureSchemePropertiesReportCalc.FromDb(Session, measureScheme);
			// The system defaults for calculation depend on the node's type, cast from its stored
			// code.
			reportCalcControl.LoadData(SystemPropertiesReportCalc.FromDb(Session, (NodeTypeEnum)measureScheme.NodeId.Type), reportCalc);
			msPresentHandler = MeasureSchemePropertiesMsPresentHandler.FromDb(Session, measureScheme);
			msPresentHandlerControl.LoadData(SystemPropertiesMsPresentHandler.FromDb(Session), msPresentHandler);
			reports.AddRange(Session.Query<DbMeasureSchemeReport>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => new WrapMeasureSchemeReport(it)));
			reportsControl.MsReports = reports;
			// Scheme info is read from the file stored with the scheme and is null when no scheme
			// is set.
			reportsControl.SchemeInfo = measureScheme.SchemeId != null ? SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId)) : null;
			reportsControl.EquipTypeInfo = GetEquipTypeInfo(measureScheme.NodeEquipId);
			LoadControl(reportsControl);

			// Seasons and journals
			seasons.AddRange(Session.Query<DbMeasureSchemeSeason>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => new WrapMeasureSchemeSeason(it)));
			seasonsControl.Seasons = seasons;
			LoadControl(seasonsControl);
			onOffRecords.AddRange(Session.Query<DbMeasureSchemeOnOffRecord>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => new WrapMeasureSchemeOnOffRecord(it)));
			onOffControl.Records = onOffRecords;
			LoadControl(onOffControl);
			caaRecords.AddRange(Session.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => new WrapMeasureSchemeCommercialApprovalAbsenceRecord(it)));
			caaControl.Records = caaRecords;
			LoadControl(caaControl);

			// Temperature graph
			comboTemperatureGraph.Properties.Items.Add(new ImageComboBoxItem("<нет>", null));
			foreach (var graph in Session.Query<DbTemperatureGraph>().ToArray().OrderBy(it => it.Name))
				comboTemperatureGraph.Properties.Items.Add(new ImageComboBoxItem(graph.Name, graph));
			comboTemperatureGraph.EditValue = measureScheme.TemperatureGraphId;
			comboTemperatureOutside.Properties.Items.Add(new ImageComboBoxItem("<нет>", null));
			foreach (var temperature in Session.Query<DbTemperatureOutside>().ToArray().OrderBy(it => it.Name))
				comboTemperatureOutside.Properties.Items.Add(new ImageComboBoxItem(temperature.Name, temperature));
			comboTemperatureOutside.EditValue = measureScheme.TemperatureOutsideId;

			// Custom properties and files
			customProperties.AddRange(Session.Query<DbMeasureSchemeCustomProperty>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => new WrapObjectCustomProperty(it)));
			customPropertiesControl.ObjectCustomProperties = customProperties;
			customPropertiesControl.LoadData();
			filesControl.ObjectFiles = Session.Query<DbMeasureSchemeFile>().Where(it => it.MeasureSchemeId == measureScheme).ToArray().Select(it => (WrapObjectFile)new WrapMeasureSchemeFile(it)).ToList();
			filesControl.TypeOfObject = typeof(WrapMeasureSchemeFile);
			LoadControl(filesControl);

			// The page asked for by the caller is opened.
			var pageName = Params.Objects.OfType<string>().FirstOrDefault();
			if (pageName != null && pagesByName.TryGetValue(pageName, out var selectedPage))
				tabs.SelectedTabPage = selectedPage;

			// Rights are applied once now, then re-applied on each change through the
			// subscription.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
			// Set last so that the EditValue changes made above do not trigger
			// UpdateParamsDefault, which would overwrite the parameter mapping just loaded.
			IsDataLoaded = true;
		}

		private void LoadControl(VspDataControl control)
		{
			control.Session = Session;
			control.SessionDontDispose = true;
			control.LoadData();
		}

		protected override void OnUserRightsChanged()
		{
			// Losing the view right closes the dialog even with unsaved edits. Saving needs the
			// separate edit right.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureScheme))
				Close();
			ButOk.Enabled = VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeEdit);
		}

		/// <summary>
		/// Null when there is no device, no equipment, or no equipment type. Otherwise the type is
		/// looked up from the type's numeric code.
		/// </summary>
		private static EquipTypeInfo GetEquipTypeInfo(DbNodeEquip nodeEquip) =>
			nodeEquip?.EquipId?.EquipTypeId != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)nodeEquip.EquipId.EquipTypeId.Code) : null;

		/// <summary>A new scheme, device or system number gives the device's default parameter mapping.</summary>
		private void UpdateParamsDefault()
		{
			if (!IsDataLoaded)
				return;
			// Values are read from the controls, not from measureScheme, since OnOk has not
			// written them yet.
			var scheme = comboScheme.EditValue as DbScheme;
			var equipTypeInfo = GetEquipTypeInfo(comboNodeEquip.EditValue as DbNodeEquip);
			// The measure system is the one whose Number equals the spinner value. When there is
			// none, including 0, it passes null.
			var measureSystem = equipTypeInfo?.MeasureSystems.FirstOrDefault(it => it.Number == (int)spinSystemNumber.Value);
			// This replaces the mapping on the parameters page, discarding any manual changes made
			// there.
			paramsControl.SetDefault(scheme, equipTypeInfo, measureSystem, null);
			reportsControl.SchemeInfo = scheme != null ? SchemeInfo.Load(FileStore.FromDatabase(scheme)) : null;
			reportsControl.EquipTypeInfo = equipTypeInfo;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			if (!(comboScheme.EditValue is DbScheme scheme))
				return Warn(comboScheme, "Необходимо выбрать схему подключения.");
			// Every result in the array is built before the loop, so every page runs its checks.
			// Only the first invalid result's messages are shown. The journal of approval absences
			// is checked against the start date on the main page.
			foreach (var result in new[] { contractControl.ValidateData(), reportPeriodControl.ValidateData(), reportCalcControl.ValidateData(),
				msPresentHandlerControl.ValidateData(), caaControl.ValidateData(dateStart.DateTime), customPropertiesControl.ValidateData() })
			{
				if (!result.IsValid)
				{
					ShowMessages(result);
					return false;
				}
			}
			// The parameter mapping is checked last. Nothing has been written to the point yet, so
			// a failure here leaves the session unchanged.
			if (!paramsControl.ValidateData())
				return false;

			var nodeEquip = comboNodeEquip.EditValue as DbNodeEquip;
			measureScheme.Name = textName.Text;
			measureScheme.Note = memoNote.Text;
			measureScheme.SchemeId = scheme;
			measureScheme.NodeEquipId = nodeEquip;
			// The system node comes from the device's group connection. If any link in that chain
			// is null, the previous value is kept.
			measureScheme.SystemNodeId = nodeEquip?.EquipId?.GroupConnectionId?.SystemNodeId ?? measureScheme.SystemNodeId;
			// 0 means no system number and is stored as null.
			measureScheme.EquipSystemNumber = spinSystemNumber.Value > 0 ? (int?)spinSystemNumber.Value : null;
			measureScheme.TimeStart = dateStart.DateTime;
			measureScheme.IsExclude = checkIsExclude.Checked;
			measureScheme.IsWorkInSummer = checkWorkInSummer.Checked;
			measureScheme.IsWorkInWinter = checkWorkInWinter.Checked;
			measureScheme.TemperatureGraphId = comboTemperatureGraph.EditValue as DbTemperatureGraph;
			measureScheme.TemperatureOutsideId = comboTemperatureOutside.EditValue as DbTemperatureOutside;
			// The mapping edits are written into the shared session now but are stored only by the
			// commit below.
			paramsControl.Save();

			// Each control first copies its edits into its property set, and only then is the set
			// written to the session. Swapping the two calls would save stale values.
			contractControl.SaveData();
			contract.Save(Session);
			reportPeriodControl.SaveData();
			reportPeriod.Save(Session);
			reportCalcControl.SaveData();
			reportCalc.Save(Session);
			msPresentHandlerControl.SaveData();
			msPresentHandler.Save(Session);
			// Every wrapper is saved under this point, which also covers a point created in this
			// dialog before it has a stored Id.
			reports.ForEach(it => it.SaveData(Session, false, measureScheme));
			seasons.ForEach(it => it.SaveData(Session, false, measureScheme));
			onOffRecords.ForEach(it => it.SaveData(Session, false, measureScheme));
			caaRecords.ForEach(it => it.SaveData(Session, false, measureScheme));
			foreach (var file in filesControl.ObjectFiles)
			{
				// A new file is taken from the disk; one that is gone is skipped.
				if (file.Object == null && !File.Exists(file.FileName))
					continue;
				file.SaveData(Session, false, measureScheme);
			}

			// The control first writes its edits back into customProperties, and the loop then
			// copies them into database rows.
			customPropertiesControl.Save();
			foreach (var property in customProperties)
			{
				// A property whose definition no longer exists is skipped rather than saved with a
				// null reference.
				var customProperty = Session.GetObjectByKey<DbCustomProperty>(property.CustomPropertyId, true);
				if (customProperty == null)
					continue;
				// An existing row is reused. A new row is created in the session for a property
				// that has none yet.
				var dbProperty = (DbMeasureSchemeCustomProperty)property.Object ?? new DbMeasureSchemeCustomProperty(Session);
				dbProperty.MeasureSchemeId = measureScheme;
				dbProperty.CustomPropertyId = customProperty;
				// The chosen value is fetched by key. A null key leaves the value reference empty.
				dbProperty.CustomPropertyValueId = property.CustomPropertyValueId == null ? null : Session.GetObjectByKey<DbCustomPropertyValue>(property.CustomPropertyValueId);
				dbProperty.Value = property.Value;
			}

			// One server time is used for both stamps, so a new point gets equal creation and
			// last-edit times.
			var now = Session.GetSystemTimeUtc();
			// The creation time is set only for a point new to the session and only if it is not
			// already set.
			if (Session.IsNewObject(measureScheme) && !measureScheme.TimeCreateUtc.HasValue)
				measureScheme.TimeCreateUtc = now;
			measureScheme.TimeLastEditUtc = now;
			// All changes made in the session by this dialog and its page controls are stored in
			// this one commit.
			Session.CommitChanges();
			// The Id is read after the commit, so a new point returns the Id assigned on saving.
			Params.Result = measureScheme.Id;
			return true;
		}
	}
}
