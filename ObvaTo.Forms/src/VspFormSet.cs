/*
 * Edits one parameter set in a grid and reads, writes and polls its values through tsHelper.
 * OnLoadData resolves the passed objects into the form's Session and a WrapSet, and InitTable and
 * FillDataRow mirror each WrapSetParam into a row of TabSetParams. Read, write and the
 * timer-driven poll build TsHelperTask lists, and responses come back on the UI thread to rows
 * matched by parameter, device and channel. Continuous polling runs while isExchange is set: each
 * timerExchange tick schedules one task per connection group through tasksByGroup, and
 * tsHelper_OnStopRequest stamps when each task ended. isChanged records unsaved edits, and
 * FormClosing offers to save them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.External;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	public partial class VspFormSet : VspForm, ISubscriberToObject
	{
		#region Private Constants

		/// <summary>
		/// Image indexes of the OK and warning glyphs in imageCollection1. ErrorImageComboBox maps
		/// the ErrorIcon cell values 9 and 10 to these glyphs, so both numbers must follow the
		/// image order set in the designer.
		/// </summary>
		private const int ErrorIcon_Ok = 9;
		private const int ErrorIcon_Warning = 10;

		#endregion

		#region Private Variables

		/// <summary>
		/// The one device a model-type set is bound to. It is null until passed in or picked in
		/// SelectEquip, and it is reset when that device is deleted. Read, write and poll of an
		/// EquipType set send every request with its Id.
		/// </summary>
		private SpDef.DbEquip dbEquip;
		/// <summary>
		/// The edited set. Its WrapSetParams list and the TabSetParams rows are kept in parallel,
		/// and each row holds its WrapSetParam in the grid's ColumnObject column.
		/// </summary>
		private WrapSet wrapSet;

		/// <summary>
		/// The grid's data source. InitTable rebuilds it on every OnLoadData, and code reaches its
		/// columns through the DataColumn fields below rather than by name.
		/// </summary>
		private DataTable TabSetParams;
		private DataColumn cErrorIcon;
		/// <summary>
		/// The error text shown in the ErrorIcon tooltip. No grid column is bound to it.
		/// </summary>
		private DataColumn cError;

		private DataColumn cEquip;
		private DataColumn cChannel;
		private DataColumn cValue;
		/// <summary>
		/// Text from FillValueDisplayText. It replaces the value's own text in the Value column
		/// while ConvertValueDisplayText is on.
		/// </summary>
		private DataColumn cValueDisplayText;
		private DataColumn cMeasureUnit;

		private DataColumn cDataType;

		//Колонки для режима конвертации единиц.
		private DataColumn cRawValue;
		private DataColumn cRawMeasureUnit;

		#endregion

		#region Private Fields

		/// <summary>
		/// True while timerExchange is polling continuously. Together with tsHelper.IsRunning it
		/// disables the request bar items and blocks the value, unit and data type editors.
		/// </summary>
		private bool isExchange;
		/// <summary>
		/// Set by edits once loading has finished and cleared only by a successful Save.
		/// FormClosing reads it to decide whether to ask about saving.
		/// </summary>
		private bool isChanged;
		/// <summary>
		/// Set by Close(force). When true, FormClosing closes without asking about unsaved changes.
		/// </summary>
		private bool isFormCloseForce;
		/// <summary>
		/// True while FormClosing is running, and it stays true once a close goes ahead.
		/// Close(force) checks it so that Close is not called again during the save prompt.
		/// </summary>
		private bool isFormClosing;

		/// <summary>
		/// The poll period and the two conversion flags. OnLoadData reads them from
		/// FormConfiguration, and the settings dialog replaces them.
		/// </summary>
		private SetSettings setSettings = new SetSettings();
		/// <summary>
		/// The limit on poll rounds per connection group in timerExchange_Tick. A value of 0 means
		/// no limit, and task numbers are then never counted.
		/// </summary>
		private int count;
		/// <summary>
		/// Poll state keyed by connection group id. Task is the task in flight, or null once it has
		/// stopped. LastTick is set when tsHelper reports the stop and is the point from which
		/// Period is measured.
		/// </summary>
		private Dictionary<int, SetTaskInfo> tasksByGroup = new Dictionary<int, SetTaskInfo>();
		/// <summary>
		/// Cache of device settings keyed by device id. It is cleared when polling and requests
		/// have all stopped, so the next run loads fresh settings.
		/// </summary>
		private Dictionary<int, EquipSettingsInfo> EquipSettingInfoData = new Dictionary<int, EquipSettingsInfo>();

		#endregion

		#region Private Methods

		/// <summary>
		/// Получить настройки прибора.
		/// </summary>
		/// <param name="equipId">ИД прибора.</param>
		/// <returns>Настройки.</returns>
		private EquipSettingsInfo GetEquipSettingsInfo(int equipId)
		{
			// A cache hit returns at once. On a miss the settings are loaded through a short unit
			// of work that is disposed here, separate from the form's Session. Whatever the load
			// returns is stored under the id.
			EquipSettingsInfo info;
			if (EquipSettingInfoData.TryGetValue(equipId, out info))
				return info;
			using (var uow = VspClient.Default.CreateUnitOfWork(false))
			{
				info = EquipSettingsInfo.LoadEquipSettingsLast(uow.GetObjectByKey<SpDef.DbEquip>(equipId));
				EquipSettingInfoData[equipId] = info;
				return info;
			}
		}

		private EquipSettingsInfo GetEquipSettingsInfo(WrapSetParam setParam)
		{
			// Chooses whose settings apply. A model set uses the form's bound device, and a group
			// set uses the row's own device. The result is null when no device is known.
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (this.dbEquip != null)
						return GetEquipSettingsInfo(this.dbEquip.Id);
					break;
				case SetTypeEnum.EquipGroup:
					if (setParam.EquipId != null)
						return GetEquipSettingsInfo(setParam.EquipId.Value);
					break;
			}
			return null;
		}

		#endregion

		#region .ctor

		public VspFormSet()
		{
			InitializeComponent();

			// Registers the three dock panels as fixed panels of this form's dock manager.
			DockManagerBag dockManagerBag = new DockManagerBag("dockManager", this.dockManager);
			dockManagerBag.ConstPanels.Add(this.panelMain);
			dockManagerBag.ConstPanels.Add(this.panelParams);
			dockManagerBag.ConstPanels.Add(this.dockPanelLog);
			this.DockManagerBags.Add(dockManagerBag);

			this.LookAndFeelComponents.Add(this.barManager1);

			// Sets the first enabled state of the bar items. Nothing is running yet, so every
			// request item starts enabled and Stop starts disabled.
			SetEnableRequesBarItem();

			// Limits the set name and the parameter names to the size of their mapped database
			// fields, so a name is never longer than the column that stores it.
			this.textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbSet.FindMember(nameof(SpDef.DbSet.Name)).MappingFieldSize;
			this.editName.MaxLength = VspDataHelper.XpoClasses.DbSetParam.FindMember(nameof(SpDef.DbSetParam.Name)).MappingFieldSize;

			// Each combo item carries its enum value, so OnLoadData can pick the matching item
			// with Items.GetItem(value), and SaveSetParams reads the value back from SelectedItem.
			this.comboSetType.Properties.Items.Add(new ImageComboBoxItem("На модель прибора", SetTypeEnum.EquipType));
			this.comboSetType.Properties.Items.Add(new ImageComboBoxItem("На группу приборов", SetTypeEnum.EquipGroup));


			this.comboOpcNodeIdStyle.Properties.Items.Add(new ImageComboBoxItem("Идентификаторы", SetOpcNodeIdStyleEnum.Id));
			this.comboOpcNodeIdStyle.Properties.Items.Add(new ImageComboBoxItem("Имена", SetOpcNodeIdStyleEnum.Name));

			this.comboOpcQuality.Properties.Items.Add(new ImageComboBoxItem("Сомнительное", SetOpcQualityBetweenPollEnum.Uncertain));
			this.comboOpcQuality.Properties.Items.Add(new ImageComboBoxItem("Плохое", SetOpcQualityBetweenPollEnum.Bad));
			this.comboOpcQuality.Properties.Items.Add(new ImageComboBoxItem("Не менять", SetOpcQualityBetweenPollEnum.NotChange));

			// The chained assignment gives display, edit and mask the same fixed pattern under the
			// invariant culture. Dates therefore look the same whatever the user's locale.
			this.editorDateTime.DisplayFormat.FormatString = this.editorDateTime.EditFormat.FormatString = this.editorDateTime.EditMask = "dd.MM.yyyy HH:mm:ss";
			this.editorDateTime.DisplayFormat.Format = this.editorDateTime.EditFormat.Format = System.Globalization.CultureInfo.InvariantCulture;

			this.editorNumeric.DisplayFormat.Format = this.editorNumeric.EditFormat.Format = System.Globalization.CultureInfo.InvariantCulture;
			// Adds the print helper's menu items to the toolbar bar1.
			vspPrintHelper1.CreateMenu(bar1, null);
			// Hooks the parser that unwraps items picked from the value combo.
			this.editorValueCombo.ParseEditValue += EditorValueCombo_ParseEditValue;
		}

		#endregion

		#region Event Handlers

		private void EditorValueCombo_ParseEditValue(object sender, ConvertEditValueEventArgs e)
		{
			// An item picked from the list is a ValueDisplayText with a "key: text" label.
			// Replacing it with its Value stores only the key in the cell. Text typed by hand is
			// not a ValueDisplayText and passes through unchanged.
			if (e.Value is ValueDisplayText val)
			{
				e.Value = val.Value;
				e.Handled = true;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Decides whether this open form already shows what the other parameters ask for. A
		/// request for a new set never matches. A model set matches when the set ids are equal and
		/// both sides have the same device or both have none. A group set matches on set id alone.
		/// For example, set 5 with device 7 against set 5 with no device gives false.
		/// </summary>
		protected override bool OnIsSuch(VspFormParams otherFormParams)
		{
			if (otherFormParams.ReasonType == VspFormReasonTypeEnum.New)
				return false;
			var dbSet = Params.Objects.OfType<SpDef.DbSet>().FirstOrDefault();
			if (dbSet == null)
				return false;

			var dbSet2 = otherFormParams.Objects.OfType<SpDef.DbSet>().FirstOrDefault();
			if (dbSet2 == null)
				return false;

			switch ((SetTypeEnum)dbSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (dbSet.Id != dbSet2.Id)
						return false;
					var dbEquip = Params.Objects.OfType<SpDef.DbEquip>().FirstOrDefault();
					var dbEquip2 = otherFormParams.Objects.OfType<SpDef.DbEquip>().FirstOrDefault();
					if (dbEquip == null && dbEquip2 != null)
						return false;
					if (dbEquip != null && dbEquip2 == null)
						return false;
					if (dbEquip == null && dbEquip2 == null)
						return true;
					return dbEquip.Id == dbEquip2.Id;
				case SetTypeEnum.EquipGroup:
					return dbSet.Id == dbSet2.Id;
			}
			return false;
		}

		private void RaiseChanged()
		{
			// Only sets the flag. It raises no event.
			this.isChanged = true;
		}

		private void CloseEditor()
		{
			// Commits any value still in the active editor, then redraws the focused cell so it
			// shows what was committed before a request uses the row.
			if (this.gridView.ActiveEditor != null)
				this.gridView.CloseEditor();
			if (this.gridView.FocusedColumn != null)
				this.gridView.RefreshRowCell(this.gridView.FocusedRowHandle, this.gridView.FocusedColumn);
		}

		protected override void OnLoadData()
		{
			// Throws when the user lacks the poll right, so the form never loads without it.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanStartPoll);

			SpDef.DbEquipType dbEquipType = null;
			var type = SetTypeEnum.EquipType;
			List<SpDef.DbEquip> dbEquips = null;
			SpDef.DbSet dbSet = null;
			var availableForAll = false;

			// The form's unit of work. Every object edited here is fetched into it, and nothing is
			// stored until Save calls CommitChanges.
			this.Session = VspClient.Default.CreateUnitOfWork(true);

			// Each object is sorted by its exact runtime type. A later object of the same kind
			// overwrites an earlier one, and null entries are skipped.
			foreach (var obj in this.Params.Objects.Where(obj => obj != null))
			{
				// The marker is compared exactly as spelled here, so callers must pass the same
				// string.
				if (Equals(obj, "AvailibleForAll"))
				{
					availableForAll = true;
				}
				else if (obj.GetType() == typeof(SpDef.DbSet))
				{
					// The set is fetched again by key so the form works on this session's copy. A
					// missing set means it was deleted after the caller picked it.
					dbSet = this.Session.GetObjectByKey<SpDef.DbSet>(((SpDef.DbSet)obj).Id);
					if (dbSet == null)
						throw new UserException("Данный набор удален.");
				}
				else if (obj.GetType() == typeof(SpDef.DbEquipType))
				{
					dbEquipType = this.Session.GetObjectByKey<SpDef.DbEquipType>(((SpDef.DbEquipType)obj).Id);
				}
				else if (obj.GetType() == typeof(SpDef.DbEquip))
				{
					this.dbEquip = this.Session.GetObjectByKey<SpDef.DbEquip>(((SpDef.DbEquip)obj).Id);
					if (this.dbEquip == null)
						throw new UserException("Данный прибор удален.");
				}
				else if (obj.GetType() == typeof(SetTypeEnum))
				{
					type = (SetTypeEnum) obj;
				}
				else if (obj.GetType() == typeof(VspSelectedData))
				{
					// Keeps only devices whose connection type supports TsReadData. Other selected
					// devices are dropped from a new group set without a message.
					dbEquips = new List<SpDef.DbEquip>();
					foreach (SpDef.DbEquip dbEquip in ((VspSelectedData)obj).TotalEquips(this.Session))
					{
						var g = ConnectionTypeHelper.FindConnectionType(dbEquip.GroupConnectionId);
						if (g != null
							&& g.Capability.HasFlag(ConnectionTypeCapabilityEnum.TsReadData))
						{
							dbEquips.Add(dbEquip);
						}
					}
				}
			}

			// The table must exist before rows are added and before InitGrid binds it.
			InitTable();

			this.wrapSet = new WrapSet(dbSet);
			this.wrapSet.LoadData(this.Session);
			// A WrapSet whose Object is null after LoadData is a new set, and it gets its defaults
			// from the passed objects.
			if (this.wrapSet.Object == null)//Новый набор.
			{
				this.wrapSet.Name = "Безымянный";
				this.wrapSet.Type = type;
				this.wrapSet.AvailableForAll = availableForAll;
				switch (type)
				{
					case SetTypeEnum.EquipType:
						// A model set takes its model from the passed model, or else from the
						// passed device. With neither, the set cannot be created.
						if (dbEquipType == null)
							dbEquipType = this.dbEquip?.EquipTypeId;
						if (dbEquipType == null)
							throw new ArgumentException("Не задана модель прибора");
						this.wrapSet.EquipType = EquipTypeDef.FromDb(dbEquipType);
						if (this.dbEquip != null)
							this.wrapSet.ObjectEquips[this.dbEquip.Id] = new WrapObjectEquip(this.dbEquip);
						break;
					case SetTypeEnum.EquipGroup:
						if (dbEquips != null)
						{
							this.wrapSet.ObjectEquips.AddRange(dbEquips.Select(it => new KeyValuePair<int, WrapObjectEquip>(it.Id, new WrapObjectEquip(it))));
						}

						break;
				}
			}
			else
			{
				// Suspends grid redraw and table load checks while existing parameters are added
				// in bulk.
				this.gridView.BeginUpdate();
				this.TabSetParams.BeginLoadData();
				foreach (var wrapSetParam in this.wrapSet.WrapSetParams)
				{
					var row = this.TabSetParams.NewRow();
					FillDataRow(row, wrapSetParam);
					this.TabSetParams.Rows.Add(row);
				}
				this.TabSetParams.EndLoadData();
				this.gridView.EndUpdate();
			}
			// The type combo is disabled in the designer, so this shows the set's type and the
			// user cannot change it.
			this.comboSetType.SelectedItem = comboSetType.Properties.Items.GetItem(this.wrapSet.Type);

			// Binds the grid only after the rows are filled.
			InitGrid();
			this.vspLogControl1.LoadData();
			// The side control gets the same session and the set's type, model and device links,
			// so drags and device removals refer to the objects the form will save.
			this.vspEquipTypeParamControl1.Session = this.Session;
			this.vspEquipTypeParamControl1.SetType = this.wrapSet.Type;
			this.vspEquipTypeParamControl1.EquipType = this.wrapSet.EquipType;
			this.vspEquipTypeParamControl1.ObjectEquips = this.wrapSet.ObjectEquips;
			this.vspEquipTypeParamControl1.AvailableForAll = this.wrapSet.AvailableForAll;
			this.vspEquipTypeParamControl1.LoadData();

			// Assigning the name fires EditValueChanged. Because IsDataLoaded is still false, that
			// only sets the title and does not mark the form as changed.
			this.textName.Text = this.wrapSet.Name;

			// The CheckedChanged handler this fires skips UpdateOpcControls before loading ends.
			// The forced call below sets the dependent controls instead.
			this.checkIsOpcAllowed.Checked = this.wrapSet.IsOpcAllowed;
			// Any stored style other than Name is shown as Id.
			if (this.wrapSet.OpcNodeIdStyle == SetOpcNodeIdStyleEnum.Name)
			{
				this.comboOpcNodeIdStyle.SelectedItem = this.comboOpcNodeIdStyle.Properties.Items.GetItem(this.wrapSet.OpcNodeIdStyle);
			}
			else
			{
				this.comboOpcNodeIdStyle.SelectedItem = this.comboOpcNodeIdStyle.Properties.Items.GetItem(SetOpcNodeIdStyleEnum.Id);
			}
			// Only a Timeout period is shown. Its seconds are added to the date part of the
			// editor's time. For example, a stored 90 shows as 00:01:30.
			if (this.wrapSet.OpcPollPeriod?.Type == PollDataPeriodTypeEnum.Timeout)
			{
				this.checkOpcPollPeriod.Checked = true;
				this.timeOpcPollPeriod.Time = new DateTime(this.timeOpcPollPeriod.Time.Year, this.timeOpcPollPeriod.Time.Month, this.timeOpcPollPeriod.Time.Day) + TimeSpan.FromSeconds(this.wrapSet.OpcPollPeriod.Value);
				// The stored Bad and NotChange qualities are shown as they are. Any other stored
				// quality appears as Uncertain.
				switch (this.wrapSet.OpcQualityBetweenPoll)
				{
					case SetOpcQualityBetweenPollEnum.Bad:
					case SetOpcQualityBetweenPollEnum.NotChange:
						this.comboOpcQuality.SelectedItem = this.comboOpcQuality.Properties.Items.GetItem(this.wrapSet.OpcQualityBetweenPoll);
						break;
					default:
						this.comboOpcQuality.SelectedItem = this.comboOpcQuality.Properties.Items.GetItem(SetOpcQualityBetweenPollEnum.Uncertain);
						break;
				}
			}
			else
			{
				this.checkOpcPollPeriod.Checked = false;
				this.comboOpcQuality.SelectedItem = this.comboOpcQuality.Properties.Items.GetItem(SetOpcQualityBetweenPollEnum.Uncertain);
			}
			UpdateOpcControls(true);

			this.checkIsPollAllowed.Checked = this.wrapSet.IsPollAllowed;

			// "Available for all" and customizing apply only to model sets. For group sets they
			// are hidden and disabled, and SaveSetParams stores false for both.
			if (this.wrapSet.Type == SetTypeEnum.EquipType)
			{
				this.checkAvailableForAll.Visible = this.checkAvailableForAll.Enabled = true;
				this.checkAvailableForAll.Checked = this.wrapSet.AvailableForAll;

				this.checkCustomizing.Visible = this.checkCustomizing.Enabled = true;
				this.checkCustomizing.Checked = this.wrapSet.IsCustomizing;
			}
			else
			{
				this.checkAvailableForAll.Visible = this.checkAvailableForAll.Enabled = false;
				this.checkCustomizing.Visible = this.checkCustomizing.Enabled = false;
			}

			// The period is stored as a TimeSpan in the invariant "c" format, for example
			// "00:00:05". When it is absent, the default from SetSettings stays.
			var timeSpanSetupText = FormConfiguration.GetSettingValue<string>("Period");
			if (timeSpanSetupText != null)
				this.setSettings.Period = TimeSpan.ParseExact(timeSpanSetupText, "c", System.Globalization.CultureInfo.InvariantCulture);
			this.setSettings.ConvertMeasureUnits = FormConfiguration.GetSettingValue<bool>(nameof(this.setSettings.ConvertMeasureUnits), SetSettings.DefaultConvertMeasureUnits);
			this.setSettings.ConvertValueDisplayText = FormConfiguration.GetSettingValue<bool>(nameof(this.setSettings.ConvertValueDisplayText), SetSettings.DefaultConvertValueDisplayText);
			SetFormText();
			SubscribeToUserRightsChanged();
			// Device, set and connection group changes made elsewhere now reach DataEventToObject.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ViewerMain, typeof(SpDef.DbSet), typeof(SpDef.DbEquip), typeof(SpDef.DbGroupConnection));
			// Set last so that handlers fired by the assignments above do not mark the form as
			// changed.
			this.IsDataLoaded = true;
		}

		protected override void OnUserRightsChanged()
		{
			// Losing the poll right closes the form. The rest still runs, because Close only
			// starts the closing sequence.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.CanStartPoll))
				Close();

			// Without the structure right, the save, delete and channel items are hidden and
			// parameter names become read only. Without the write right, value entry and write are
			// hidden and values become read only.
			VspClient.Default.UserRights.SetVisibility(UserRightEnum.CanEditStructure, this.BarItemSave, this.BarItemSaveAs, this.BarItemDelete, this.BarItemEnterChannel);
			VspClient.Default.UserRights.SetReadOnly(UserRightEnum.CanEditStructure, this.colName);

			VspClient.Default.UserRights.SetVisibility(UserRightEnum.CanWriteData, this.BarItemEnterValue, this.BarItemWrite);
			VspClient.Default.UserRights.SetReadOnly(UserRightEnum.CanWriteData, this.colValue);

			if (VspClient.Default.UserRights.Allow(UserRightEnum.CanEditStructure))
			{
				// The set settings and parameters panels are shown only to users who may edit the
				// structure.
				this.panelMain.Show();
				this.panelParams.Show();
			}
			else
			{
				this.panelMain.Hide();
				this.panelParams.Hide();
			}
		}

		protected override void OnFormLoaded()
		{
			// Applies the current rights once the form has loaded, and again whenever they change.
			OnUserRightsChanged();
		}

		#endregion

		#region Private Methods

		private void InitTable()
		{
			this.TabSetParams = new DataTable();
			// The column names must equal the FieldName values set in the designer ("ErrorIcon",
			// "Equip", "Channel", "Value", "Unit", "Name", "DataType", "RawValue",
			// "RawMeasureUnit"). "Error" and "ViewValue" have no grid column and feed the tooltip
			// and the display text.
			this.gridControl.ColumnObject = this.TabSetParams.AddColumn("Object", typeof(WrapSetParam), false, true);
			this.cErrorIcon = this.TabSetParams.AddColumn("ErrorIcon", typeof(int), true, false);
			this.cErrorIcon.Caption = "";
			this.cError = this.TabSetParams.Columns.Add("Error", typeof(string));

			this.cEquip = this.TabSetParams.Columns.Add("Equip", typeof(string));

			this.cChannel = this.TabSetParams.Columns.Add("Channel", typeof(string));
			this.cValue = this.TabSetParams.Columns.Add("Value", typeof(object));
			this.cValueDisplayText = this.TabSetParams.Columns.Add("ViewValue", typeof(string));
			this.cMeasureUnit = this.TabSetParams.Columns.Add("Unit", typeof(MeasureUnitInfo));
			this.gridControl.ColumnName = this.TabSetParams.Columns.Add("Name", typeof(string));
			this.cDataType = this.TabSetParams.Columns.Add("DataType", typeof(DataTypeInfo));
			this.cRawValue = this.TabSetParams.Columns.Add("RawValue", typeof(string));
			this.cRawMeasureUnit = this.TabSetParams.Columns.Add("RawMeasureUnit", typeof(string));
		}

		private void InitGrid()
		{
			// OnAfterLoadData runs after the data source is bound.
			this.gridControl.DataSource = this.TabSetParams;
			this.gridControl.OnAfterLoadData();
		}

		private string GetEquipText(WrapSetParam setParam)
		{
			// A model set shows its model maker's name on every row. A group set shows the full
			// name of the row's own device. In any other case the text is empty.
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (this.wrapSet.EquipType != null)
					{
						EquipTypeInfoMaker ty = EquipTypeHelper.FindEquipTypeMaker(this.wrapSet.EquipType.Code);
						if (ty != null)
						{
							return ty.Name;
						}
					}
					break;
				case SetTypeEnum.EquipGroup:
					if (setParam.EquipId != null)
					{
						SpDef.DbEquip e = this.Session.GetObjectByKey<SpDef.DbEquip>(setParam.EquipId);
						if (e != null)
						{
							return e.FullName;
						}
					}
					break;
			}
			return "";
		}

		private void UpdateEquip(SpDef.DbEquip equip)
		{
			// Passes the change to the side control, then refreshes the Equip text only on
			// affected rows. For a model set that means every row, and the title too, but only
			// when the device is the bound one. For a group set it means rows whose EquipId
			// matches.
			this.vspEquipTypeParamControl1.UpdateEquip(equip);
			var rows = new List<DataRow>();
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (this.dbEquip == equip)
					{
						SetFormText();
						rows.AddRange(this.TabSetParams.Rows.Cast<DataRow>().ToArray());
					}
					break;
				case SetTypeEnum.EquipGroup:
					foreach (DataRow row in this.TabSetParams.Rows)
					{
						WrapSetParam setParam = row.Field<WrapSetParam>(this.gridControl.ColumnObject);
						if (setParam.EquipId != null && setParam.EquipId.Value == equip.Id)
							rows.Add(row);
					}
					break;
			}
			if (rows.Count > 0)
			{
				this.gridView.BeginUpdate();
				foreach (DataRow row in rows)
				{
					row[this.cEquip] = GetEquipText(row.Field<WrapSetParam>(this.gridControl.ColumnObject));
				}
				this.gridView.EndUpdate();
			}
		}

		private void RemoveEquip(int equipId)
		{
			// For a model set, the form only unbinds the device and clears it from the title. For
			// a group set, it deletes that device's parameters outright from WrapSetParams and
			// from the table.
			this.vspEquipTypeParamControl1.RemoveEquip(equipId);
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (this.dbEquip != null && this.dbEquip.Id == equipId)
					{
						this.dbEquip = null;
						SetFormText();
					}
					break;
				case SetTypeEnum.EquipGroup:
					var wrapSetParams = this.wrapSet.WrapSetParams.Where(it => it.EquipId == equipId).ToList();
					if (wrapSetParams.Count > 0)
					{
						this.gridView.BeginUpdate();
						foreach (WrapSetParam setParam in wrapSetParams)
						{
							this.wrapSet.WrapSetParams.Remove(setParam);
							var row = this.TabSetParams.Rows.Find(setParam);
							if (row != null)
							{
								this.TabSetParams.Rows.Remove(row);
							}
						}
						this.gridView.EndUpdate();
					}
					break;
			}
		}

		private void FillDataRow(DataRow row, WrapSetParam setParam)
		{
			// Copies one parameter into a row. The same method refills an existing row after a
			// channel change.
			row[this.gridControl.ColumnObject] = setParam;
			row[this.gridControl.ColumnName] = setParam.Name;
			row[this.cEquip] = GetEquipText(setParam);

			// An explicit channel is used first, then the model's channel when it is below 1024,
			// and otherwise "?". The parameter number is appended when it is outside 1000 to 3000.
			// Example: no set channel, model channel 3 and parameter 5 give "3, 5". Parameter 2000
			// gives "3". Model channel 2048 and parameter 1500 give "?".
			var strChannel = "";
			if (setParam.ChannelNumber.HasValue)
				strChannel = setParam.ChannelNumber.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			else if (setParam.EquipTypeParam.ChannelNumber < 1024)
				strChannel = setParam.EquipTypeParam.ChannelNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
			else
				strChannel = "?";
			if (setParam.EquipTypeParam.ParamNumber < 1000 || setParam.EquipTypeParam.ParamNumber > 3000)
				strChannel += ", " + setParam.EquipTypeParam.ParamNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
			row[this.cChannel] = strChannel;

			MeasureUnitInfo measureUnitInfo;
			// Starts from the model's unit. If that unit is a replaceable kind and the model names
			// a unit group, the group's default view unit is used instead. A stored unit then
			// overrides it when the current unit is replaceable or in the same group. If the
			// model's unit code is unknown, the unit is null.
			if ((measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(setParam.EquipTypeParam.MeasureUnitCode, false)) != null)
			{
				if (MeasureUnitHelper.IsForReplace(measureUnitInfo.Type))
				{
					if (setParam.EquipTypeParam.MeasureUnitGroup != null)
					{
						MeasureUnitGroupInfo measureUnitGroupInfo;
						if ((measureUnitGroupInfo = MeasureUnitHelper.FindMeasureUnitGroup(setParam.EquipTypeParam.MeasureUnitGroup.Value, false)) != null)
						{
							measureUnitInfo = MeasureUnitHelper.GetDefaultMeasureUnitForView(measureUnitGroupInfo);
						}
					}
				}
				if (setParam.MeasureUnit != null)
				{
					MeasureUnitInfo measureUnitInfoP = MeasureUnitHelper.FindMeasureUnit(setParam.MeasureUnit.Value, false);
					if (measureUnitInfoP != null)
					{
						if (MeasureUnitHelper.IsForReplace(measureUnitInfo.Type))
						{
							measureUnitInfo = measureUnitInfoP;
						}
						else if (MeasureUnitHelper.IsSameGroup(measureUnitInfo, measureUnitInfoP))
						{
							measureUnitInfo = measureUnitInfoP;
						}
					}
				}
			}
			row[this.cMeasureUnit] = measureUnitInfo;

			// The stored data type is kept only if the unit allows it. Otherwise the unit's
			// default for the model's data type is used, and again only if it is allowed. When the
			// unit is null, the DataType cell is left as it was.
			DataTypeInfo dataTypeInfo = null;
			if (measureUnitInfo != null)
			{
				List<DataTypeInfo> dataTypeInfoList = MeasureUnitHelper.GetDataTypesByMeasureUnit(measureUnitInfo);
				if (setParam.DataType != null)
				{
					DataTypeInfo dataTypeInfoTmp;
					if ((dataTypeInfoTmp = DataTypeInfo.FindDataType(setParam.DataType.Value, false)) != null)
					{
						if (dataTypeInfoList.Contains(dataTypeInfoTmp))
							dataTypeInfo = dataTypeInfoTmp;
					}
				}
				if (dataTypeInfo == null)
				{
					DataTypeInfo dataTypeInfoTmp;
					if ((dataTypeInfoTmp = MeasureUnitHelper.GetDataTypeDefaultByMeasureUnit(measureUnitInfo, DataTypeInfo.FindDataType(setParam.EquipTypeParam.DataType, false))) != null)
					{
						if (dataTypeInfoList.Contains(dataTypeInfoTmp))
							dataTypeInfo = dataTypeInfoTmp;
					}
				}
				row[this.cDataType] = dataTypeInfo;
			}
			// The stored value is converted to the chosen data type when it can be. Otherwise the
			// stored string goes in unchanged.
			if (dataTypeInfo != null && MeasureValue.TryConvertDataType(setParam.Value, dataTypeInfo, out var value))
				row[this.cValue] = value;
			else
				row[this.cValue] = setParam.Value;

			FillValueDisplayText(row);
		}

		private void FillValueDisplayText(DataRow dataRow)
		{
			var setParam = dataRow.Field<WrapSetParam>(this.gridControl.ColumnObject);
			var measureUnitInfo = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
			// For units marked for display text and a non-blank value, the model type turns the
			// value into text using the device's settings. Otherwise the value's plain display
			// text is kept.
			var value = MeasureValue.GetDisplayText(dataRow[this.cValue]);
			if (MeasureUnitHelper.IsForDisplayText(measureUnitInfo.Type) && !value.IsNullOrWhiteSpace())
			{
				if (setParam.EquipTypeParam.EquipTypeCode != null)
				{
					var equipType = EquipTypeHelper.FindEquipType(setParam.EquipTypeParam.EquipTypeCode.Value);
					if (equipType != null)
					{
						var info = GetEquipSettingsInfo(setParam);
						value = equipType.ConvertEquipTypeParamValue(setParam.EquipTypeParam.Id, info, value);
					}
				}
			}

			dataRow[this.cValueDisplayText] = value;
		}

		private void tsHelper_OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
		{
			// tsHelper events may come from another thread. In that case the handler posts itself
			// back with BeginInvoke and returns, so every table and grid change happens on the UI
			// thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new TsHelperResponseEventHandler(tsHelper_OnAnalysisResponse), sender, args);
				return;
			}

			if (args.ResponseContent is TsResponseContent tsResponse)
			{
				foreach (RequestDef request in tsResponse.Responses)
				{
					string rawPackString = null;
					string rawMeasureUnitCode = null;
					MeasureValue measureValue = null;

					switch (request.Result)
					{
						case ErrorEnum.Ok:
							// The first value is the packed reading and the optional second is the
							// device's unit code. The unit is looked up so the reading is parsed
							// in that unit. The raw text and code are kept for the tooltip and for
							// a later write.
							var d = ResponseData.Parse(request);
							var measureUnitInfo = (MeasureUnitInfo)null;
							if (d.Values.Length > 1 && d.Values[1] != null)
							{
								rawMeasureUnitCode = d.Values[1];
								measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(d.Values[1], false);
							}

							rawPackString = d.Values[0];
							measureValue = MeasureValue.Parse(d.Values[0], measureUnitInfo, null);
							break;
						// NO_DATA leaves measureValue null, which clears the row's status
						// icon and error text but keeps the last value (NONE is Ok, handled above).
						case ErrorEnum.NoData:
							break;
						default:
							measureValue = MeasureValue.FromError(request.Result);
							break;
					}
					// Every row that matches the response receives it. A row matches when its
					// parameter id is the same, its device is the same (a row without a device
					// accepts any device), and, for parameters that need an entered channel, its
					// channel is the same. A row that needs a channel but has none never matches.
					for (int i = 0; i < this.TabSetParams.Rows.Count; i++)
					{
						WrapSetParam setParam = this.TabSetParams.Rows[i].Field<WrapSetParam>(this.gridControl.ColumnObject);
						if (setParam.EquipTypeParam.Id != request.ParamId)
							continue;
						if (setParam.EquipId != null && setParam.EquipId != request.EquipId)
							continue;
						if (EquipTypeInfo.IsNeedEnterChannel(setParam.EquipTypeParam.ChannelNumber))
						{
							if (setParam.ChannelNumber == null)
								continue;
							if (setParam.ChannelNumber.Value != request.ChannelNumber)
								continue;

						}

						// The raw text and unit are stored even for errors and NoData, and in
						// those cases they are null.
						this.TabSetParams.Rows[i][this.cRawValue] = rawPackString;
						this.TabSetParams.Rows[i][this.cRawMeasureUnit] = rawMeasureUnitCode;

						if (measureValue != null)
						{
							if (measureValue.Error == ErrorEnum.Ok)
							{
								// With conversion on, a replaceable unit in the row is first
								// replaced by the device's unit, and the reading is then converted
								// into the row's unit. With conversion off, the row simply takes
								// the device's unit.
								if (this.setSettings.ConvertMeasureUnits)
								{
									var measureUnitInfo = (MeasureUnitInfo)this.TabSetParams.Rows[i][this.cMeasureUnit];

									if (MeasureUnitHelper.IsForReplace(measureUnitInfo.Type))
									{
										this.TabSetParams.Rows[i][this.cMeasureUnit] = measureUnitInfo = measureValue.MeasureUnit;
									}
									measureValue = measureValue.ConvertMeasureUnit(measureUnitInfo);
								}
								else
								{
									this.TabSetParams.Rows[i][this.cMeasureUnit] = measureValue.MeasureUnit;
								}
								// The reading is converted into the row's data type last, so the
								// error check below also sees data type conversion failures.
								var dataTypeInfo = this.TabSetParams.Rows[i].Field<DataTypeInfo>(this.cDataType);
								if (dataTypeInfo != null)
								{
									measureValue = measureValue.ConvertDataType(dataTypeInfo);
								}
							}

							// On error only the warning icon and the error text change, and the
							// last good value stays. On success the value is written to the row
							// and packed into setParam.Value, so a save stores the value that was
							// read.
							if (measureValue.Error != ErrorEnum.Ok)
							{
								this.TabSetParams.Rows[i][this.cErrorIcon] = ErrorIcon_Warning;
								this.TabSetParams.Rows[i][this.cError] = ServiceHelper.GetErrorText(measureValue.Error);
							}
							else
							{
								this.TabSetParams.Rows[i][this.cErrorIcon] = ErrorIcon_Ok;
								this.TabSetParams.Rows[i][this.cError] = DBNull.Value;
								this.TabSetParams.Rows[i][this.cValue] = measureValue.Value;
								setParam.Value = measureValue.ToString();
							}
							FillValueDisplayText(this.TabSetParams.Rows[i]);
						}
						else
						{
							this.TabSetParams.Rows[i][this.cErrorIcon] = DBNull.Value;
							this.TabSetParams.Rows[i][this.cError] = DBNull.Value;
						}
						// For the focused row an open editor is hidden, because it would otherwise
						// keep showing the old value. The visible cells are then redrawn.
						if (this.gridView.GetFocusedDataRow() == this.TabSetParams.Rows[i])
						{
							if (this.gridView.ActiveEditor != null)
							{
								this.gridView.HideEditor();
							}
							Array.ForEach(this.gridView.Columns.Where(c => c.Visible).ToArray(), c =>
							{
								this.gridView.RefreshRowCell(this.gridView.FocusedRowHandle, c);
							});
							this.gridView.RefreshRow(this.gridView.FocusedRowHandle);
						}
					}
				}
			}
		}

		private void tsHelper_OnStopRequest(object sender, TsHelperStoppedEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new TsHelperStoppedEventHandler(tsHelper_OnStopRequest), sender, args);
				return;
			}

			// Logs the stop message once for each device in the task.
			foreach (EquipDef equip in args.Task.Equips)
			{
				this.vspLogControl1.AddLogMessage(DateTime.Now, equip.FullName, args.Message);
			}

			// During polling, a task for a single connection group is marked as finished with the
			// time it ended, so timerExchange_Tick can start it again once Period has passed.
			if (this.isExchange && args.Task.GroupConnections.Count == 1)
			{
				if (this.tasksByGroup.TryGetValue(args.Task.GroupConnections[0].Id, out var groupTask))
				{
					groupTask.LastTick = VspCommonHelper.GetTickCount();
					groupTask.Task = null;
				}
			}
			// Only when nothing is running and polling is off are the bar items re-enabled and the
			// settings cache dropped, so the next run reloads device settings.
			if (!this.tsHelper.IsRunning && !this.isExchange)
			{
				SetEnableRequesBarItem();
				this.EquipSettingInfoData.Clear();
			}
		}

		private void BarItemRead_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Reads only the selected rows.
			var setParams = this.gridView.GetSelectedRows().Select(c => this.gridView.GetDataRow(c).Field<WrapSetParam>(this.gridControl.ColumnObject)).ToArray();
			if (setParams.Length == 0)
			{
				this.vspLogControl1.AddLogMessage(DateTime.Now, null, "Нет выбранных параметров для опроса.");
				return;
			}
			// A model set without a device asks the user to pick one first, and returns here if
			// the user cancels.
			if (!CheckEquip())
				return;

			Dictionary<int, WrapSetParam[]> setParamByEquip = null;
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					setParamByEquip = new Dictionary<int, WrapSetParam[]>();
					setParamByEquip[this.dbEquip.Id] = setParams;
					break;
				case SetTypeEnum.EquipGroup:
					// In a group set, rows without a device are left out of the read.
					setParamByEquip = setParams.Where(it => it.EquipId != null).GroupBy(it => it.EquipId.Value).ToDictionary(it => it.Key, it => it.ToArray());
					break;
			}

			// The devices are loaded and grouped by connection group, and CreateTask builds one
			// read task per group.
			Dictionary<int, SpDef.DbEquip[]> equipByGroup = this.Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, setParamByEquip.Keys.ToArray(), true).Cast<SpDef.DbEquip>().ToArray()
				.GroupBy(it => it.GroupConnectionId.Id).ToDictionary(it => it.Key, it => it.ToArray());

			List<TsHelperTask> tasks = new List<TsHelperTask>();
			foreach (KeyValuePair<int, SpDef.DbEquip[]> pair in equipByGroup)
			{
				TsHelperTask task = CreateTask(pair.Value, setParamByEquip);
				tasks.Add(task);
			}
			this.tsHelper.Start(tasks.ToArray());
			CloseEditor();
			SetEnableRequesBarItem();
		}

		private void BarItemWrite_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanWriteData);

			if (!CheckEquip())
				return;
			CloseEditor();
			// Only selected rows with a non-blank value are written.
			var rows = this.gridView.GetSelectedRows().Select(c => this.gridView.GetDataRow(c)).Where(it => !it.IsNull(this.cValue) && !it[this.cValue].ToString().IsNullOrWhiteSpace()).ToList();
			if (rows.Count == 0)
			{
				this.vspLogControl1.AddLogMessage(DateTime.Now, null, "Не указаны значения для записи.");
				return;
			}
			
			List<RequestDef> requests = new List<RequestDef>();
			foreach (DataRow row in rows)
			{
				// In a group set a row without a device is skipped, as the read skips it.
				if (this.wrapSet.Type == SetTypeEnum.EquipGroup && row.Field<WrapSetParam>(this.gridControl.ColumnObject).EquipId == null)
					continue;
				var dataType = row.Field<DataTypeInfo>(this.cDataType);
				var measureUnitInfo = row.Field<MeasureUnitInfo>(this.cMeasureUnit);
				MeasureValue value = MeasureValue.FromValue(row[this.cValue], dataType, measureUnitInfo);

				// A value whose unit belongs to a group is converted back into the device's own
				// unit from the last read before it is sent. Without a read, or if conversion
				// fails, the whole write stops at that row and nothing is sent.
				if (measureUnitInfo.Group != null)
				{
					string rawMeasureUnitName;
					MeasureUnitInfo measureUnitInfoRaw;
					if ((rawMeasureUnitName = row.Field<string>(this.cRawMeasureUnit)) == null
						|| ((measureUnitInfoRaw = MeasureUnitHelper.FindMeasureUnit(rawMeasureUnitName, false)) == null))
					{
						this.vspLogControl1.AddLogMessage(DateTime.Now, null, "Перед записью необходимо предварительно прочитать значения.");
						return;
					}
					value = value.ConvertMeasureUnit(measureUnitInfoRaw);
					if (value.Error != ErrorEnum.Ok)
					{
						this.vspLogControl1.AddLogMessage(DateTime.Now, null, ServiceHelper.GetErrorText(ErrorEnum.VSP_CONVERSION_ERROR));
						return;
					}
				}

				WrapSetParam setParam = row.Field<WrapSetParam>(this.gridControl.ColumnObject);
				var request = new RequestDef();
				switch (this.wrapSet.Type)
				{
					case SetTypeEnum.EquipType:
						request.ParamId = setParam.EquipTypeParam.Id;
						request.EquipId = this.dbEquip.Id;
						break;
					case SetTypeEnum.EquipGroup:
						request.ParamId = setParam.EquipTypeParam.Id;
						request.EquipId = setParam.EquipId.Value;
						break;
				}
				// Channel, read code and write code are sent only for parameters that need an
				// entered channel, and only when the set parameter has them.
				if (EquipTypeInfo.IsNeedEnterChannel(setParam.EquipTypeParam.ChannelNumber))
				{
					if (setParam.ChannelNumber != null)
						request.ChannelNumber = setParam.ChannelNumber.Value;
					if (setParam.ReadCode != null)
						request.ReadCode = setParam.ReadCode.Value;
					if (setParam.WriteCode != null)
						request.WriteCode = setParam.WriteCode.Value;
				}
				// The packed value is sent as both Value and ValueWrite. No unit type is sent when
				// the value has no unit or its unit type is None.
				request.Value = request.ValueWrite = value.ToString();
				request.MeasureUnitType = value.MeasureUnit == null || value.MeasureUnit.Type == MeasureUnitTypeEnum.None ? (MeasureUnitTypeEnum?)null : value.MeasureUnit.Type;

				requests.Add(request);
			}

			var tasks = new List<TsHelperTask>();

			// Requests are grouped by device. Tasks are shared by system node rather than by
			// connection group, so one write task can carry several connection groups and their
			// devices.
			foreach (var equipRequestPair in requests.GroupBy(it => it.EquipId))
			{
				var equip = this.Session.GetObjectByKey<SpDef.DbEquip>(equipRequestPair.Key);
				var task = tasks.FirstOrDefault(it => it.SystemNodeId == equip.GroupConnectionId.SystemNodeId.Id);
				if (task == null)
				{
					task = new TsHelperTask();
					task.Type = TsHelperTaskTypeEnum.ManualWriteData;
					task.ParamEvents = ResponseEventTypeEnum.Event;
					task.SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id;
					tasks.Add(task);
				}
				TsContentHelper.UpsertGroupConnection(task, equip.GroupConnectionId);
				TsContentHelper.UpsertEquip(task, EquipDef.FromDb(equip));
				task.Requests.AddRange(equipRequestPair);
			}

			this.tsHelper.Start(tasks);
			CloseEditor();
			SetEnableRequesBarItem();
		}

		private void BarItemStop_ItemClick(object sender, ItemClickEventArgs e)
		{
			// The exchange flag is cleared first so that stop events coming from tsHelper.Stop do
			// not reschedule polling. Then the timer and every running task are stopped.
			this.isExchange = false;
			this.timerExchange.Stop();
			this.tsHelper.Stop(true, "Опрос остановлен пользователем");
			SetEnableRequesBarItem();
		}

		private void BarItemSave_ItemClick(object sender, ItemClickEventArgs e)
		{
			Save(saveAs: false);
		}

		private void BarItemSaveAs_ItemClick(object sender, ItemClickEventArgs e)
		{
			Save(saveAs: true);
		}

		private bool Save(bool saveAs)
		{
			// The rights check throws before the try block, so a denial is not turned into the
			// generic error message.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanEditStructure);

			// Any failure while validating, copying, saving or committing shows one internal error
			// message and returns false. isChanged stays set, so closing will ask again.
			try
			{
				if (this.gridView.ActiveEditor != null)
					this.gridView.CloseEditor();
				if (!ValidateData(saveAs))
					return false;
				SaveSetParams();
				this.wrapSet.SaveData(this.Session, saveAs);
				this.Session.CommitChanges();
				// The form's parameters are updated to the saved set, so OnIsSuch matches this
				// window from now on.
				UpdateFormParams();
				this.isChanged = false;
				return true;
			}
			catch
			{
				XtraMessageBox.Show(this, $"{VspCommonHelper.GetDescription(ErrorEnum.Err208_InternalError)}.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void ShowAndSelectCell(int dataSourceIndex, GridColumn column)
		{
			this.gridView.FocusedColumn = column;
			// Maps the table index to a grid row. If a filter hides the row, the filters are
			// cleared and the row is looked up again before it is selected and its editor opened.
			var rowHandle = this.gridView.GetRowHandle(dataSourceIndex);
			if (!this.gridView.IsValidRowHandle(rowHandle))
			{
				this.gridView.ClearColumnsFilter();
				rowHandle = this.gridView.GetRowHandle(dataSourceIndex);
			}
			this.gridView.ClearSelection();
			this.gridView.SelectRow(rowHandle);
			this.gridView.FocusedRowHandle = rowHandle;
			this.gridView.ShowEditor();
		}

		private bool ValidateData(bool saveAs)
		{
			// The checks run in order and stop at the first failure: set name, at least one row,
			// each parameter name, values when customizing, then the OPC rules. Each failure
			// focuses the cell or control at fault.
			if (this.textName.Text.IsNullOrWhiteSpace())
			{
				this.dockManager.ActivePanel = this.panelMain;
				this.textName.Focus();
				XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (this.TabSetParams.Rows.Count == 0)
			{
				XtraMessageBox.Show(this, "Необходимо добавить хотя бы один параметр.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			for (int i = 0; i < this.TabSetParams.Rows.Count; i++)
			{
				if (this.TabSetParams.Rows[i].Field<string>(this.gridControl.ColumnName).IsNullOrWhiteSpace())
				{
					ShowAndSelectCell(i, this.colName);
					XtraMessageBox.Show(this, "Наименование параметра не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}

			// When the set is used for customizing, every row needs a value.
			if (this.checkCustomizing.Enabled && this.checkCustomizing.Checked)
			{
				for (int i = 0; i < this.TabSetParams.Rows.Count; i++)
				{
					if (this.TabSetParams.Rows[i].IsNull(this.cValue) || this.TabSetParams.Rows[i][this.cValue].ToString().IsNullOrEmpty())
					{
						ShowAndSelectCell(i, this.colValue);
						XtraMessageBox.Show(this, "Значение параметра не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}
				}
			}

			if (this.checkIsOpcAllowed.Checked)
			{
				var names = this.TabSetParams.Rows.Cast<DataRow>().Select(c => c.Field<string>(this.gridControl.ColumnName)).ToArray();
				// With OPC on, names must be unique ignoring case under the current culture, so
				// "Temp" and "temp" fail. With pauses on, the period must be at least one second.
				if (names.Length != names.Distinct(StringComparer.CurrentCultureIgnoreCase).Count())
				{
					XtraMessageBox.Show(this, $"При разрешенном доступе через OPC имена параметров должны быть уникальными.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				if (this.checkOpcPollPeriod.Checked)
				{
					if ((int)this.timeOpcPollPeriod.Time.TimeOfDay.TotalSeconds == 0)
					{
						XtraMessageBox.Show(this, "Периодичность пополнения данных не может быть равной 0.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}
				}
			}

			return true;
		}

		private void SaveSetParams()
		{
			// Copies the form controls into the set.
			this.wrapSet.Name = this.textName.Text;

			this.wrapSet.IsOpcAllowed = this.checkIsOpcAllowed.Checked;
			if (this.wrapSet.IsOpcAllowed)
			{
				// When no item is selected, the OPC style and quality fall back to 0. With OPC
				// off, all three OPC settings are reset.
				this.wrapSet.OpcNodeIdStyle = (this.comboOpcNodeIdStyle.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem)?.Value as SetOpcNodeIdStyleEnum? ?? 0;
				this.wrapSet.OpcPollPeriod = this.checkOpcPollPeriod.Checked ? new PollDataPeriod(PollDataPeriodTypeEnum.Timeout, (int)(this.timeOpcPollPeriod.Time.TimeOfDay.TotalSeconds)) : null;
				this.wrapSet.OpcQualityBetweenPoll = this.checkOpcPollPeriod.Checked ? (this.comboOpcQuality.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem)?.Value as SetOpcQualityBetweenPollEnum? ?? 0 : 0;
			}
			else
			{
				this.wrapSet.OpcNodeIdStyle = 0;
				this.wrapSet.OpcPollPeriod = null;
				this.wrapSet.OpcQualityBetweenPoll = 0;
			}

			this.wrapSet.IsPollAllowed = this.checkIsPollAllowed.Checked;
			// Group sets always store false for "available for all" and customizing.
			this.wrapSet.AvailableForAll = this.wrapSet.Type == SetTypeEnum.EquipType && this.checkAvailableForAll.Checked;

			this.wrapSet.IsCustomizing = this.wrapSet.Type == SetTypeEnum.EquipType && this.checkCustomizing.Checked;


			// A model set available to all devices marks every device link as removed.
			if (this.wrapSet.Type == SetTypeEnum.EquipType && this.wrapSet.AvailableForAll)
			{
				//Массовый набор - удаляем привязку к приборам.
				this.wrapSet.ObjectEquips.Values.ForEach(it => it.IsRemoved = true);
			}
			// Each row writes its name, unit type and data type code back to its parameter. A
			// value is packed through MeasureValue when the row has both a unit and a data type
			// and conversion succeeds. Otherwise it is packed as is. An empty cell stores null.
			foreach (var row in this.TabSetParams.Rows.Cast<DataRow>())
			{
				var wrapSetParam = row.Field<WrapSetParam>(this.gridControl.ColumnObject);
				wrapSetParam.Name = row.Field<string>(this.gridControl.ColumnName);
				wrapSetParam.MeasureUnit = (int?)row.Field<MeasureUnitInfo>(this.cMeasureUnit)?.Type;
				wrapSetParam.DataType = (int?)row.Field<DataTypeInfo>(this.cDataType)?.TypeCode;
				var val = row[this.cValue];
				if (val != null && val != DBNull.Value)
				{
					var measureUnitInfo = row.Field<MeasureUnitInfo>(this.cMeasureUnit);
					var dataTypeInfo = row.Field<DataTypeInfo>(this.cDataType);
					if (measureUnitInfo != null && dataTypeInfo != null)
					{
						var measureValueTmp = MeasureValue.FromValue(val, dataTypeInfo, measureUnitInfo);
						if (measureValueTmp.Error == ErrorEnum.Ok)
						{
							wrapSetParam.Value = measureValueTmp.ToString();
							continue;
						}
					}
					wrapSetParam.Value = MeasureValue.Pack(val);
				}
				else
					wrapSetParam.Value = null;
			}
		}

		private void BarItemEnterValue_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanWriteData);
			// Opens the value editor on the focused row. gridView_ShowingEditor may still cancel
			// it while polling.
			this.gridView.FocusedColumn = this.colValue;
			this.gridView.ShowEditor();
		}

		/// <summary>
		/// Clears readings and entered values from every row and resets the unit to the model's
		/// default, without the stored unit override that FillDataRow applies. Only the table is
		/// cleared, and each WrapSetParam keeps its Value.
		/// </summary>
		private void BarItemCleanData_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.gridView.ActiveEditor != null)
				this.gridView.HideEditor();
			foreach (DataRow row in this.TabSetParams.Rows)
			{
				WrapSetParam setParam = row.Field<WrapSetParam>(this.gridControl.ColumnObject);
				MeasureUnitInfo measureUnitInfo;
				if ((measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(setParam.EquipTypeParam.MeasureUnitCode, false)) != null)
				{
					if (MeasureUnitHelper.IsForReplace(measureUnitInfo.Type))
					{
						if (setParam.EquipTypeParam.MeasureUnitGroup != null)
						{
							MeasureUnitGroupInfo measureUnitGroupInfo;
							if ((measureUnitGroupInfo = MeasureUnitHelper.FindMeasureUnitGroup(setParam.EquipTypeParam.MeasureUnitGroup.Value, false)) != null)
							{
								measureUnitInfo = MeasureUnitHelper.GetDefaultMeasureUnitForView(measureUnitGroupInfo);
							}
						}
					}
				}
				row[this.cMeasureUnit] = measureUnitInfo;
				row[this.cValue] = DBNull.Value;
				row[this.cValueDisplayText] = DBNull.Value;
				row[this.cErrorIcon] = DBNull.Value;
				row[this.cError] = DBNull.Value;
				row[this.cRawValue] = DBNull.Value;
				row[this.cRawMeasureUnit] = DBNull.Value;
			}
			this.gridView.RefreshRow(this.gridView.FocusedRowHandle);
		}

		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Suppressing the key stops the grid from acting on it. The key then takes the
				// same path as the Delete item, with its rights check and confirmation.
				e.Handled = e.SuppressKeyPress = true;
				BarItemDelete_ItemClick(sender, new ItemClickEventArgs(this.BarItemDelete, null));
			}
		}

		private void BarItemDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanEditStructure);

			// Rows that cannot be resolved to data rows are left out.
			var rows = this.gridView.GetSelectedRows().Select(c => this.gridView.GetDataRow(c)).Where(c => c != null).ToList();
			if (rows.Count > 0)
			{
				if (XtraMessageBox.Show(this.ParentForm, "Вы действительно хотите удалить выбранные параметры?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					this.gridView.BeginUpdate();
					this.TabSetParams.BeginLoadData();
					foreach (DataRow row in rows)
					{
						// A removed parameter stays in WrapSetParams with IsRemoved set. Only its
						// row leaves the table.
						row.Field<WrapSetParam>(this.gridControl.ColumnObject).IsRemoved = true;
						this.TabSetParams.Rows.Remove(row);
					}
					this.TabSetParams.EndLoadData();
					this.gridView.EndUpdate();
					this.isChanged = true;
				}
			}
		}

		private void gridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			// The shared action menu opens only for the row context menu. Column, footer and group
			// panel menus are disabled in the designer.
			if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Row)
			{
				this.popupMenu1.ShowPopup(this.gridControl.PointToScreen(e.Point));
			}
		}

		private void gridControl_DragOver(object sender, DragEventArgs e)
		{
			// A copy drop is offered only to users who may edit the structure, and only for model
			// parameters dragged from this form's own parameter control. Any other drag leaves
			// Effect unchanged.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.CanEditStructure))
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			var dataObj = VspDragObject.GetData(e.Data);
			if (dataObj != null && dataObj.SourceControl == this.vspEquipTypeParamControl1 && dataObj.DragObject is VspDragEquipTypeParams)
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void gridControl_DragDrop(object sender, DragEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanEditStructure);

			var dataObj = VspDragObject.GetData(e.Data);
			if (dataObj != null && dataObj.SourceControl == this.vspEquipTypeParamControl1 && dataObj.DragObject is VspDragEquipTypeParams)
			{
				VspDragEquipTypeParams fParams = (VspDragEquipTypeParams)dataObj.DragObject;
				DataRow row = null;
				foreach (SpDef.DbEquipTypeParam dbEquipTypeParam in fParams.EquipTypeParams)
				{
					// Each dropped model parameter becomes a new set parameter named after it and
					// bound to the drag's device when there is one. It is added to the set and to
					// the table together.
					var setParam = new WrapSetParam(this.wrapSet, ParamDef.FromDb(dbEquipTypeParam))
					{
						Name = dbEquipTypeParam.Name
					};
					if (fParams.Equip != null)
						setParam.EquipId = fParams.Equip.Id;
					row = this.TabSetParams.NewRow();
					FillDataRow(row, setParam);
					this.wrapSet.WrapSetParams.Add(setParam);
					this.TabSetParams.Rows.Add(row);
				}
				this.isChanged = true;
			}
		}


		private void SetEnableRequesBarItem()
		{
			// The local flag means busy, not enabled. While a request or polling runs, every
			// request and entry item is disabled and only Stop is enabled.
			var enabled = this.tsHelper.IsRunning || this.isExchange;
			this.BarItemExchange.Enabled = !enabled;
			this.BarItemRead.Enabled = !enabled;
			this.BarItemWrite.Enabled = !enabled;
			this.BarItemStop.Enabled = enabled;
			this.BarItemSettings.Enabled = !enabled;
			this.BarItemEnterChannel.Enabled = !enabled;
			this.BarItemEnterValue.Enabled = !enabled;
		}

		private void BarItemEnterChannel_ItemClick(object sender, ItemClickEventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanEditStructure);

			if (!(this.gridView.GetFocusedRow() is DataRowView dataRowView))
				return;
			WrapSetParam setParam = dataRowView.Row.Field<WrapSetParam>(this.gridControl.ColumnObject);
			if (setParam == null)
				return;
			var dbEquipTypeParam = this.Session.GetObjectByKey<SpDef.DbEquipTypeParam>(setParam.EquipTypeParam.Id);
			// Only parameters that need an entered channel can be given one.
			if (!EquipTypeInfo.IsNeedEnterChannel(dbEquipTypeParam.ChannelNumber))
				return;

			// The dialog returns the chosen channels. Any other result, for example a cancel,
			// leaves the row as it was.
			if ((VspFormManager.OpenForm<VspFormEnterSetParamChannel>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, dbEquipTypeParam) is HashSet<int> groupChannels))
			{
				CloseEditor();
				var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquipTypeParam.EquipTypeId.Code);
				var isEditableReadCode = equipTypeInfo.IsEditableReadCode();
				var isEditableWriteCode = equipTypeInfo.IsEditableWriteCode();

				this.gridView.BeginUpdate();
				this.TabSetParams.BeginLoadData();

				// With one channel, the row is edited in place. With several, one new row is made
				// per channel, copying the device and value, and the original is flagged as
				// removed. For example, {1, 2, 3} gives three rows in place of one. Read and write
				// codes take the channel number only where the model lets them be edited.
				if (groupChannels.Count == 1)
				{
					setParam.ChannelNumber = groupChannels.First();
					setParam.Name = EquipTypeInfo.UpdateNameByChannel(dbEquipTypeParam.Name, setParam.Name, setParam.ChannelNumber.Value);
					if (isEditableReadCode)
						setParam.ReadCode = groupChannels.First();
					if (isEditableWriteCode)
						setParam.WriteCode = groupChannels.First();
					FillDataRow(dataRowView.Row, setParam);
				}
				else
				{
					foreach (int groupChannel in groupChannels)
					{
						var setParam2 = new WrapSetParam(this.wrapSet, setParam.EquipTypeParam);
						setParam2.EquipId = setParam.EquipId;
						setParam2.ChannelNumber = groupChannel;
						setParam2.Name = EquipTypeInfo.UpdateNameByChannel(dbEquipTypeParam.Name, setParam.Name, groupChannel);
						setParam2.Value = setParam.Value;
						if (isEditableReadCode)
							setParam2.ReadCode = groupChannel;
						if (isEditableWriteCode)
							setParam2.WriteCode = groupChannel;
						this.wrapSet.WrapSetParams.Add(setParam2);
						var row = this.TabSetParams.NewRow();
						FillDataRow(row, setParam2);
						this.TabSetParams.Rows.Add(row);
					}
					//Удаляем старый.
					setParam.IsRemoved = true;
					this.TabSetParams.Rows.Remove(dataRowView.Row);
				}

				// Accepting the changes leaves no pending row states after the bulk edit.
				this.TabSetParams.AcceptChanges();
				this.TabSetParams.EndLoadData();
				this.gridView.EndUpdate();
				RaiseChanged();
			}
		}

		#endregion

		#region ISubscriberToObject

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			if (this.InvokeRequired)
			{
				// Data events are posted back to the UI thread before anything is read or changed.
				this.BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
				return;
			}

			if (args.ClassInfo == VspDataHelper.XpoClasses.DbSet)
			{
				if (this.wrapSet.Object != null && this.wrapSet.Object.Id == args.Id)
				{
					// When this set is deleted elsewhere, the form closes without asking.
					if (args.EventType == DataEventTypeEnum.Remove)
					{
						Close(force: true);
					}
					else
					{
						// The row version is read before and after the set is fetched again
						// through the session. If it differs, another change was stored, and the
						// form closes without asking, dropping local edits.
						var rowVersion = (int?)this.wrapSet.Object.GetMemberValue("RowVersion");
						if (this.Session.GetObjectByKey<SpDef.DbSet>(args.Id, true) != null)
						{
							var rowVersion2 = (int?)this.wrapSet.Object.GetMemberValue("RowVersion");
							if (rowVersion != rowVersion2)
								Close(force: true);
						}
					}
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip)
			{
				// A deleted device is removed from the set's rows. An updated device refreshes its
				// name in the rows and the title.
				if (args.EventType == DataEventTypeEnum.Remove)
				{
					RemoveEquip(args.Id);
				}
				else
				{
					var dbEquip = this.Session.GetObjectByKey<SpDef.DbEquip>(args.Id, true);
					if (dbEquip != null)
						UpdateEquip(dbEquip);
				}
			}
			else if (args.ClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
			{
				// A connection group is reloaded only when the session already holds it. Other
				// groups are not loaded here.
				if (args.EventType == DataEventTypeEnum.Update)
				{
					if (this.Session.GetLoadedObjectByKey<SpDef.DbGroupConnection>(args.Id) is SpDef.DbGroupConnection dbGroupConnection)
						this.Session.Reload(dbGroupConnection);
				}
			}
		}

		#endregion

		private void VspFormSet2_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Clears the exchange flag so a pending timer tick stops instead of starting new
			// tasks.
			this.isExchange = false;
		}

		private void timerExchange_Tick(object sender, EventArgs e)
		{
			// The timer is stopped on entry and restarted only at the end, so ticks never overlap
			// while tasks are built.
			this.timerExchange.Stop();
			if (VspClient.Default.IsOpened && this.isExchange)
			{
				// The device and group maps are rebuilt from the current rows on every tick, so
				// rows and devices added or removed during polling are picked up.
				var setParam = this.TabSetParams.Rows.Cast<DataRow>().Select(it => it.Field<WrapSetParam>(this.gridControl.ColumnObject)).ToArray();
				Dictionary<int, WrapSetParam[]> setParamByEquip = null;
				switch (this.wrapSet.Type)
				{
					case SetTypeEnum.EquipType:
						setParamByEquip = new Dictionary<int, WrapSetParam[]>();
						setParamByEquip[this.dbEquip.Id] = setParam;
						break;
					case SetTypeEnum.EquipGroup:
						setParamByEquip = setParam.Where(it => it.EquipId != null).GroupBy(it => it.EquipId.Value).ToDictionary(it => it.Key, it => it.ToArray());
						break;
				}
				var equipByGroup = this.Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, setParamByEquip.Keys.ToArray(), true).Cast<SpDef.DbEquip>().ToArray()
					.GroupBy(it => it.GroupConnectionId.Id).ToDictionary(it => it.Key, it => it.ToArray());

				var tasks = new List<TsHelperTask>();
				foreach (KeyValuePair<int, SpDef.DbEquip[]> pair in equipByGroup)
				{
					SetTaskInfo task = null;
					// A group seen for the first time gets a task at once. A known group is
					// restarted only after its last task has stopped and Period has passed since
					// then, and while the round limit is not reached. Example: with Period 5 s and
					// a task that stops at T, the 500 ms ticks start the next task on the first
					// tick at or after T+5000 ms.
					if (this.tasksByGroup.TryGetValue(pair.Key, out task))
					{
						if (task.LastTick != null)
						{
							if (VspCommonHelper.GetTickCountDiff(task.LastTick.Value) >= (uint)this.setSettings.Period.TotalMilliseconds && (this.count == 0 || task.Number < this.count))
							{
								if (this.count != 0)
								{
									task.Number++;
								}
								task.LastTick = null;
								task.Task = CreateTask(pair.Value, setParamByEquip);
								tasks.Add(task.Task);
							}
						}
					}
					else
					{
						task = new SetTaskInfo();
						this.tasksByGroup[pair.Key] = task;
						task.Task = CreateTask(pair.Value, setParamByEquip);
						tasks.Add(task.Task);
					}
				}
				if (tasks.Count > 0)
				{
					this.tsHelper.Start(tasks);
				}
				// A group with no rows left has its running task stopped and its entry dropped.
				foreach (KeyValuePair<int, SetTaskInfo> pair in this.tasksByGroup.ToArray())
				{
					if (!equipByGroup.ContainsKey(pair.Key))
					{
						if (pair.Value.Task != null)
							this.tsHelper.StopTask(pair.Value.Task, true, "Запрос отменен");
						this.tasksByGroup.Remove(pair.Key);
					}
				}
			}

			// Polling ends when no group is tracked or when every group is idle and has reached
			// the round limit. While the client is not open, nothing is scheduled, but the timer
			// keeps ticking as long as groups are tracked.
			if (this.tasksByGroup.Count == 0)
			{
				this.isExchange = false;
			}
			else if (this.count > 0 && this.tasksByGroup.Values.All(it => it.Task == null && it.Number >= this.count))
			{
				this.isExchange = false;
			}

			if (this.isExchange)
				this.timerExchange.Start();
			else
				SetEnableRequesBarItem();
		}

		private TsHelperTask CreateTask(SpDef.DbEquip[] equips, Dictionary<int, WrapSetParam[]> setParamByEquip)
		{
			TsHelperTask task = null;
			// Returns null for an empty device array. Every device is sent with the first device's
			// connection group and system node, so callers must pass devices that are already
			// grouped by connection group, and every device needs an entry in setParamByEquip.
			if (equips.Length != 0)
			{
				task = new TsHelperTask();
				// Read tasks report results as responses, while the write task asks for events.
				task.ParamEvents = ResponseEventTypeEnum.Response;
				task.SystemNodeId = equips[0].GroupConnectionId.SystemNodeId.Id;
				TsContentHelper.UpsertGroupConnection(task, equips[0].GroupConnectionId);
				foreach (SpDef.DbEquip equip in equips)
				{
					TsContentHelper.UpsertEquip(task, EquipDef.FromDb(equip));
					foreach (WrapSetParam setParam in setParamByEquip[equip.Id])
					{
						RequestDef request = new RequestDef();
						request.EquipId = equip.Id;
						request.ParamId = setParam.EquipTypeParam.Id;
						if (EquipTypeInfo.IsNeedEnterChannel(setParam.EquipTypeParam.ChannelNumber))
						{
							if (setParam.ChannelNumber != null)
								request.ChannelNumber = setParam.ChannelNumber.Value;
							if (setParam.ReadCode != null)
								request.ReadCode = setParam.ReadCode.Value;
							if (setParam.WriteCode != null)
								request.WriteCode = setParam.WriteCode.Value;
						}
						task.Requests.Add(request);
					}
				}
			}
			return task;
		}

		private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			// A tooltip already chosen by another handler is kept.
			if (e.Info != null)
				return;

			GridHitInfo gridHitInfo = this.gridView.CalcHitInfo(e.ControlMousePosition);
			if (gridHitInfo.InRow && gridHitInfo.RowHandle != DevExpress.XtraGrid.GridControl.AutoFilterRowHandle && gridHitInfo.RowHandle >= 0)
			{
				if (gridHitInfo.Column != null)
				{
					// Over the status icon, the tooltip shows the error text and, when conversion
					// is on, the device's raw value with its unit name, or with the raw code when
					// the unit is unknown.
					if (gridHitInfo.Column.FieldName == this.cErrorIcon.ColumnName)
					{
						DataRow dataRow;
						if ((dataRow = this.gridView.GetDataRow(gridHitInfo.RowHandle)) != null)
						{
							string strError = dataRow.Field<string>(this.cError);
							string rawValue = dataRow.Field<string>(this.cRawValue);
							string rawMeasureUnit = dataRow.Field<string>(this.cRawMeasureUnit);

							var strInfo = string.Empty;
							if (!strError.IsNullOrWhiteSpace())
							{
								strInfo += strError;
							}
							if (this.setSettings.ConvertMeasureUnits)
							{
								if (!rawValue.IsNullOrWhiteSpace() && !rawMeasureUnit.IsNullOrWhiteSpace())
								{
									if (!strInfo.IsNullOrWhiteSpace())
										strInfo += "\r\n";
									if(MeasureUnitHelper.FindMeasureUnit(rawMeasureUnit, false) is MeasureUnitInfo measureUnitInfoRaw)
										strInfo += $"Приборное значение: {rawValue} [{measureUnitInfoRaw.Name}]";
									else
										strInfo += $"Приборное значение: {rawValue} [{rawMeasureUnit}]";
								}
								else if (!rawValue.IsNullOrWhiteSpace())
								{
									if (!strInfo.IsNullOrWhiteSpace())
										strInfo += "\r\n";
									strInfo += $"Приборное значение: {rawValue}";
								}
							}
							if (!strInfo.IsNullOrWhiteSpace())
							{
								// The key "field:row" makes the tooltip change when the mouse
								// moves to another cell.
								e.Info = new ToolTipControlInfo($"{gridHitInfo.Column.FieldName}:{gridHitInfo.RowHandle}", strInfo);
								return;
							}
						}
					}
					else if (gridHitInfo.Column.FieldName == this.cValue.ColumnName)
					{
						DataRow dataRow;
						if ((dataRow = this.gridView.GetDataRow(gridHitInfo.RowHandle)) != null)
						{
							var setParam = dataRow.Field<WrapSetParam>(this.gridControl.ColumnObject);
							EquipTypeInfo equipTypeInfo;
							if (setParam.EquipTypeParam.EquipTypeCode != null)
							{
								equipTypeInfo = EquipTypeHelper.FindEquipType(setParam.EquipTypeParam.EquipTypeCode.Value);
								if (equipTypeInfo != null)
								{
									var paramInfo = equipTypeInfo.FindMeasureParam(setParam.EquipTypeParam.Id);
									// Over a value, status-word parameters with an event group
									// show a hint listing the set event bits of the current value.
									// No tooltip appears when no bit is set.
									if (paramInfo != null && paramInfo.EventGroup != null && paramInfo.StatusWordFormatCurrent != StatusWordFormatEnum.None)
									{
										var objectValue = dataRow[this.cValue];
										if (objectValue != null && objectValue != DBNull.Value)
										{
											var eventBitNumberGroup = equipTypeInfo.GetEquipGroupValues(paramInfo.EventGroup, objectValue, true, paramInfo.StatusWordFormatCurrent);
											if (eventBitNumberGroup != null && eventBitNumberGroup.BitNumbers.NumberCount > 0)
											{
												e.Info = new ToolTipControlInfo();
												e.Info.Object = $"{gridHitInfo.Column.FieldName}:{gridHitInfo.RowHandle}";
												e.Info.Text = EquipTypeInfo.GetHint(eventBitNumberGroup);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private void SetFormText()
		{
			// The title names the bound device, when there is one, and the set. The export file
			// name follows the title.
			if (this.dbEquip != null)
				this.Text = $"Набор - {this.dbEquip.FullName}, {this.textName.Text}";
			else
				this.Text = $"Набор - {this.textName.Text}";
			this.vspPrintHelper1.ExportFileName = this.Text;
		}

		private void textName_EditValueChanged(object sender, EventArgs e)
		{
			SetFormText();
			// Edits to the name count as changes only after loading, while the title is updated
			// either way.
			if (this.IsDataLoaded)
				this.isChanged = true;
		}

		private void checkEquipTypeSet_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IsDataLoaded)
				this.isChanged = true;
		}

		private bool CheckEquip(bool allowSelect = true)
		{
			// A model set without a device asks the user to pick one when allowSelect is true. A
			// group set always passes, because its rows carry their own devices.
			switch (this.wrapSet.Type)
			{
				case SetTypeEnum.EquipType:
					if (this.dbEquip != null)
						return true;
					else if (allowSelect)
						return SelectEquip();
					break;
				case SetTypeEnum.EquipGroup:
					return true;
			}
			return false;
		}
		
		private bool SelectEquip()
		{
			// Only model sets with a known model can pick a device.
			if (this.wrapSet.Type == SetTypeEnum.EquipGroup || this.wrapSet.EquipType == null)
				throw new Exception("Не поддерживается.");

			// The picker is limited to devices of the set's model.
			object result = VspFormManager.OpenForm<VspFormSelectEquip>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, this.wrapSet.EquipType.Code);

			if (result != null && result is SpDef.DbEquip dbEquip)
			{
				// The form is bound to the picked device, and its parameters, title and Equip
				// column are updated to match.
				this.dbEquip = dbEquip;
				UpdateFormParams();
				UpdateEquip(this.dbEquip);
				return true;
			}
			return false;
		}

		private void UpdateFormParams()
		{
			// Keeps every passed object except sets and devices, then adds the current set and
			// device, so later OnIsSuch calls compare against what the form now shows.
			var objects = new List<object>();
			foreach (var o in this.Params.Objects)
			{
				if (o != null && o.GetType() != typeof(SpDef.DbEquip) && o.GetType() != typeof(SpDef.DbSet))
				{
					objects.Add(o);
				}
			}

			if (this.wrapSet.Object != null)
				objects.Add(this.wrapSet.Object);

			if (this.dbEquip != null)
				objects.Add(this.dbEquip);

			this.Params.Objects = objects.Distinct().ToArray();

			SetFormText();
		}

		private void Close(bool force)
		{
			// The force flag is recorded even during a close already in progress, so a forced
			// close that arrives during the save prompt still takes effect.
			this.isFormCloseForce = force;
			if (!this.isFormClosing)
			{
				this.Close();
			}
		}

		private void VspFormSet_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The flag is set before the prompt. A forced close posted while the prompt is open
			// finds it set, and after the prompt the user's answer is ignored.
			this.isFormClosing = true;
			if (!this.isFormCloseForce && this.isChanged)
			{
				var result = XtraMessageBox.Show(this, "Набор был изменен. Вы хотите сохранить изменения?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (this.isFormCloseForce)
					return;
				switch (result)
				{
					case DialogResult.Yes:
						// Choosing Yes cancels the close if saving fails. Cancel always keeps the
						// form open.
						if (!Save(false))
							e.Cancel = true;
						break;
					case DialogResult.No:
						break;
					case DialogResult.Cancel:
						e.Cancel = true;
						break;
				}
			}
			// The flag stays set only when the close goes ahead.
			this.isFormClosing = !e.Cancel;
		}

		private void gridView_ShowingEditor(object sender, CancelEventArgs e)
		{
			DataRow dataRow = this.gridView.GetFocusedDataRow();
			if (dataRow != null)
			{
				var activeEditor = this.gridView.ActiveEditor;
				// The unit editor opens only with conversion on, no request or polling running,
				// and a unit that belongs to a group. It then lists the group's units sorted by
				// name.
				if (this.gridView.FocusedColumn.FieldName == this.cMeasureUnit.ColumnName)
				{
					var measureUnitCurrent = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
					if (!this.setSettings.ConvertMeasureUnits || this.tsHelper.IsRunning || this.isExchange
						|| measureUnitCurrent == null || measureUnitCurrent.Group == null)
					{
						e.Cancel = true;
					}
					else
					{
						this.editorMeasureUnitCombo.Items.BeginUpdate();
						this.editorMeasureUnitCombo.Items.Clear();
						this.editorMeasureUnitCombo.Items.AddRange(measureUnitCurrent.Group.MeasureUnits.OrderBy(c => c.Name).ToArray());
						this.editorMeasureUnitCombo.Items.EndUpdate();
					}
				}
				else if (this.gridView.FocusedColumn.FieldName == this.cDataType.ColumnName)
				{
					var measureUnitInfo = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
					if (!this.setSettings.ConvertMeasureUnits || this.tsHelper.IsRunning || this.isExchange
						|| measureUnitInfo == null)
					{
						e.Cancel = true;
					}
					else
					{
						this.editorDataTypeCombo.Items.BeginUpdate();
						this.editorDataTypeCombo.Items.Clear();
						this.editorDataTypeCombo.Items.AddRange(MeasureUnitHelper.GetDataTypesByMeasureUnit(measureUnitInfo));
						this.editorDataTypeCombo.Items.EndUpdate();
					}
				}
				else if (this.gridView.FocusedColumn.FieldName == this.cValue.ColumnName)
				{
					// Values cannot be edited while requests or polling run. Otherwise, for
					// display-text units, the combo lists the model's known values as "key: text".
					// Its drop-down button is hidden when the list is empty, so the cell acts as a
					// plain text box.
					if (this.tsHelper.IsRunning || this.isExchange)
					{
						e.Cancel = true;
					}
					else
					{
						var setParam = dataRow.Field<WrapSetParam>(this.gridControl.ColumnObject);
						var measureUnitInfo = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
						var dataTypeInfo = dataRow.Field<DataTypeInfo>(this.cDataType);

						List<ValueDisplayText> values = null;
						if (MeasureUnitHelper.IsForDisplayText(measureUnitInfo.Type))
						{
							if (setParam.EquipTypeParam.EquipTypeCode != null)
							{
								var equipType = EquipTypeHelper.FindEquipType(setParam.EquipTypeParam.EquipTypeCode.Value);
								if (equipType != null)
								{
									var info = GetEquipSettingsInfo(setParam);
									var vals = equipType.GetEquipTypeParamValues(setParam.EquipTypeParam.Id, info);
									values = vals?.Select(it => new ValueDisplayText(it.Key, it.Key + ": " + it.Value)).ToList();
								}
							}
						}
						this.editorValueCombo.Items.BeginUpdate();
						this.editorValueCombo.Items.Clear();
						if (values != null && values.Count > 0)
						{
							this.editorValueCombo.Items.AddRange(values);
						}
						this.editorValueCombo.Items.EndUpdate();

						var b = this.editorValueCombo.Buttons.FirstOrDefault();
						if (b != null)
						{
							b.Visible = this.editorValueCombo.Items.Count > 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Chooses the editor for each cell from the focused row's state. Leaving RepositoryItem
		/// null falls back to the column's own editor, which for Value is the value combo. DateTime
		/// values get the date editor, and float or double values get the numeric editor with the
		/// invariant culture.
		/// </summary>
		private void gridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
		{
			DataRow dataRow = this.gridView.GetFocusedDataRow();
			if (dataRow != null)
			{
				if (e.Column.FieldName == this.cMeasureUnit.ColumnName)
				{
					RepositoryItem repositoryItem = null;
					var measureUnitCurrent = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
					if (this.setSettings.ConvertMeasureUnits && !this.tsHelper.IsRunning && !this.isExchange
						&& measureUnitCurrent != null && measureUnitCurrent.Group != null)
					{
						repositoryItem = this.editorMeasureUnitCombo;
					}
					e.RepositoryItem = repositoryItem;
				}
				else if (e.Column.FieldName == this.cDataType.ColumnName)
				{
					RepositoryItem repositoryItem = null;
					MeasureUnitInfo measureUnitInfo = dataRow.Field<MeasureUnitInfo>(this.cMeasureUnit);
					if (this.setSettings.ConvertMeasureUnits && !this.tsHelper.IsRunning && !this.isExchange && measureUnitInfo != null)
					{
						repositoryItem = this.editorDataTypeCombo;
					}
					e.RepositoryItem = repositoryItem;
				}
				else if (e.Column.FieldName == this.cValue.ColumnName)
				{
					if (this.tsHelper.IsRunning || this.isExchange)
					{
						e.RepositoryItem = null;
					}
					else
					{
						if (e.CellValue is DateTime)
						{
							e.RepositoryItem = this.editorDateTime;
						}
						else if (e.CellValue is float || e.CellValue is double)
						{
							e.RepositoryItem = this.editorNumeric;
						}
					}
				}
			}
		}

		private void gridView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
		{
			if (e.Column.FieldName == this.cValue.ColumnName)
			{
				// The precomputed display text is used only while the setting is on and the list
				// index points at an attached row. Otherwise the value's own display text is
				// shown.
				if (this.setSettings.ConvertValueDisplayText && e.ListSourceRowIndex >= 0 && e.ListSourceRowIndex < this.TabSetParams.Rows.Count
					&& this.TabSetParams.Rows[e.ListSourceRowIndex] is { } dataRow
					&& dataRow.RowState != DataRowState.Detached)
				{
					e.DisplayText = dataRow.Field<string>(cValueDisplayText);
				}
				else
				{
					e.DisplayText = MeasureValue.GetDisplayText(e.Value);
				}
			}
		}

		private void gridView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			// Fires on each change in the editor, so the form counts as changed before the value
			// is committed.
			RaiseChanged();
		}

		/// <summary>
		/// Copies a committed cell back into the row's WrapSetParam. Blank names and values become
		/// null.
		/// </summary>
		private void gridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
		{
			if (!this.IsDataLoaded)
				return;
			RaiseChanged();
			if (e.Column.FieldName == this.gridControl.ColumnName.ColumnName
				|| e.Column.FieldName == this.cValue.ColumnName
				|| e.Column.FieldName == this.cDataType.ColumnName
				|| e.Column.FieldName == this.cMeasureUnit.ColumnName)
			{
				if (this.gridView.GetFocusedRow() is DataRowView dataRowView)
				{
					WrapSetParam setParam = dataRowView.Row.Field<WrapSetParam>(this.gridControl.ColumnObject);
					if (setParam != null)
					{
						bool changedText = false;
						if (e.Column.FieldName == this.gridControl.ColumnName.ColumnName)
						{
							setParam.Name = dataRowView.Row.Field<string>(this.gridControl.ColumnName) is string pName && !pName.IsNullOrWhiteSpace() ? pName : null;
						}
						else if (e.Column.FieldName == this.cValue.ColumnName)
						{
							setParam.Value = dataRowView.Row.IsNull(this.cValue) || dataRowView.Row[this.cValue].ToString().IsNullOrWhiteSpace() ? null : dataRowView.Row[this.cValue].ToString();
							changedText = true;
						}
						else if (e.Column.FieldName == this.cDataType.ColumnName)
						{
							var dataType = dataRowView.Row.Field<DataTypeInfo>(this.cDataType);
							setParam.DataType = (int?)dataType?.TypeCode;
							changedText = true;
						}
						else if (e.Column.FieldName == this.cMeasureUnit.ColumnName)
						{
							var measureUnitInfo = dataRowView.Row.Field<MeasureUnitInfo>(this.cMeasureUnit);
							setParam.MeasureUnit = (int?)measureUnitInfo?.Type;
						}

						// After a value or data type change, a string value is converted to the
						// row's data type when it parses. For example, "42" typed into an integer
						// row is stored as a number. The load-mode wrapper writes it without a
						// second round of change events.
						if (changedText && !dataRowView.Row.IsNull(this.cValue))
						{
							var dataTypeInfo = dataRowView.Row[this.cDataType] as DataTypeInfo;
							if (dataRowView.Row[this.cValue] is string val && dataTypeInfo != null && dataTypeInfo.TypeCode != TypeCode.String)
							{
								var objValue = MeasureValue.ConvertDataType(val, dataTypeInfo, false);
								if (objValue != null)
								{
									this.TabSetParams.BeginLoadData();
									dataRowView.Row[this.cValue] = objValue;
									this.TabSetParams.AcceptChanges();
									this.TabSetParams.EndLoadData();
								}
							}
						}
					}
				}
			}
			// Value, unit and data type all affect the display text, so it is rebuilt after any of
			// them changes.
			if (e.Column.FieldName == this.cValue.ColumnName || e.Column.FieldName == this.cMeasureUnit.ColumnName || e.Column.FieldName == this.cDataType.ColumnName)
			{
				if (this.gridView.GetFocusedRow() is DataRowView dataRowView)
				{
					this.TabSetParams.BeginLoadData();
					FillValueDisplayText(dataRowView.Row);
					this.TabSetParams.AcceptChanges();
					this.TabSetParams.EndLoadData();
				}
			}
		}

		private void BarItemExchange_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Clearing the task map makes every group start afresh, with no rounds counted.
			this.tasksByGroup.Clear();

			if (this.TabSetParams.Rows.Count == 0)
			{
				this.vspLogControl1.AddLogMessage(DateTime.Now, null, "Нет параметров для опроса.");
				return;
			}
			if (!CheckEquip())
				return;

			this.isExchange = true;
			CloseEditor();
			// The first tick comes after one timer interval (500 ms in the designer) and starts a
			// task for every group at once.
			this.timerExchange.Start();
			SetEnableRequesBarItem();
		}

		private void vspEquipTypeParamControl1_Changed(object sender, EventArgs e)
		{
			RaiseChanged();
		}

		private void vspEquipTypeParamControl1_OnRemovedEquips(object sender, ListEquipEventArgs e)
		{
			// Only group sets bind rows to devices. The parameters of removed devices are flagged
			// as removed and their rows deleted.
			if (this.wrapSet.Type == SetTypeEnum.EquipGroup)
			{
				var wrapSetParams = this.wrapSet.WrapSetParams.Where(it => it.EquipId != null && e.EquipIds.Contains(it.EquipId.Value)).ToList();
				if (wrapSetParams.Count > 0)
				{
					this.gridView.BeginUpdate();
					foreach (WrapSetParam setParam in wrapSetParams)
					{
						setParam.IsRemoved = true;
						var row = this.TabSetParams.Rows.Find(setParam);
						if (row != null)
						{
							this.TabSetParams.Rows.Remove(row);
						}
					}
					this.gridView.EndUpdate();
				}
			}
		}
		private void BarItemSettings_ItemClick(object sender, ItemClickEventArgs e)
		{
			// A cancelled dialog returns no settings and changes nothing. New settings are stored
			// in the form configuration, and the grid is refreshed so display text and editors
			// follow the new flags.
			SetSettings setSettings = VspFormManager.OpenForm<VspFormSetSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, this.setSettings) as SetSettings;
			if (setSettings != null)
			{
				this.setSettings = setSettings;
				SaveConfiguraton();
				this.gridView.RefreshData();
			}
		}

		protected override void OnSaveConfiguration()
		{
			// Written in the same invariant "c" format that OnLoadData parses.
			FormConfiguration.SetSettingValue("Period", this.setSettings.Period.ToString("c", System.Globalization.CultureInfo.InvariantCulture));
			FormConfiguration.SetSettingValue(nameof(this.setSettings.ConvertMeasureUnits), this.setSettings.ConvertMeasureUnits);
			FormConfiguration.SetSettingValue(nameof(this.setSettings.ConvertValueDisplayText), this.setSettings.ConvertValueDisplayText);
		}

		private void checkAvailableForAll_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IsDataLoaded)
			{
				this.isChanged = true;
				// The parameter control reloads, because "available for all" changes which device
				// links it shows.
				this.vspEquipTypeParamControl1.AvailableForAll = this.checkAvailableForAll.Checked;
				this.vspEquipTypeParamControl1.LoadData();
			}
		}

		/// <summary>
		/// The designer wires both the OPC check and the pause check to this handler, so either one
		/// re-evaluates the dependent controls.
		/// </summary>
		private void checkIsOpcAllowed_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IsDataLoaded)
			{
				this.isChanged = true;
			}
			UpdateOpcControls();
		}

		private void UpdateOpcControls(bool force = false)
		{
			// Skipped before loading ends unless forced. Example: with OPC on and pauses off, the
			// node style controls are enabled, and the pause time and quality controls are
			// disabled.
			if (!this.IsDataLoaded && !force)
				return;

			this.checkOpcPollPeriod.Enabled = this.checkIsOpcAllowed.Checked;
			this.labelOpcNodeIdStyle.Enabled = this.comboOpcNodeIdStyle.Enabled = this.checkIsOpcAllowed.Checked;

			this.labelControl3.Enabled
				= this.timeOpcPollPeriod.Enabled
				= this.labelOpcPollPeriod.Enabled
				= this.checkOpcPollPeriod.Enabled && this.checkOpcPollPeriod.Checked;

			this.labelControl2.Enabled
				= this.comboOpcQuality.Enabled
				= this.checkOpcPollPeriod.Enabled && this.checkOpcPollPeriod.Checked;
		}

		private void checkCustomizing_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IsDataLoaded)
			{
				this.isChanged = true;
			}
		}

		#region Subscriber

		/// <summary>
		/// Exposes the form's disposed state to the data event subscription.
		/// </summary>
		bool ISubscriber.IsDisposed => IsDisposed;

		#endregion

		/// <summary>
		/// A value combo item. ToString returns the label, so the combo shows "key: text", while
		/// EditorValueCombo_ParseEditValue stores only Value in the cell.
		/// </summary>
		private class ValueDisplayText
		{
			public object Value { get; set; }

			public string DisplayText { get; set; }

			public ValueDisplayText(object value, string displayText)
			{
				Value = value;
				DisplayText = displayText;
			}

			public override string ToString()
			{
				return DisplayText;
			}
		}
	}
}
