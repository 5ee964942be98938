/*
 * Hosts one group operation in a window whose grid, icon, rights and data handling come from an
 * IGroupOperationFormManager chosen by the operation kind. OnLoadData takes the manager from
 * GroupOperationFormParameters, checks rights, opens a session, lets the manager fill the grid and
 * subscribes to data events. Toolbar commands and drag-and-drop call back into the manager. The
 * results of the Edit and Reset commands are processed by the manager on a background VspThread;
 * the toolbar stays disabled until that completes, and the grid is refreshed afterwards.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.BandedGrid;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Окно групповой операции: таблица объектов (ее строит менеджер операции), команды "Изменить"
	/// (окно операции менеджера и выполнение результата в фоне), "Сбросить", "Удалить из списка",
	/// "Обновить"; объекты можно добавлять перетаскиванием. Запускается с GroupOperationFormParameters.
	/// </summary>
	public class GroupOperationBaseForm : VspDataForm, ISubscriberToCollection
	{
		private readonly VspGridControl gridControl;
		private readonly BandedGridView gridView;
		private readonly BarManager barManager;
		private readonly BarButtonItem barOpen, barReset, barDelete, barRefresh;
		/// <summary>
		/// Background runner shared by Edit and Reset; only one result is processed at a time.
		/// </summary>
		private readonly VspThread worker;

		public IGroupOperationFormManager FormManager { get; private set; }

		public GroupOperationBaseForm()
		{
			worker = new VspThread(new System.ComponentModel.Container());
			// Runs on the worker thread: the manager processes the dialog result, and its return
			// value becomes the Result of the Complete event.
			worker.Work += (s, e) => e.Result = FormManager.OnProcessResult((GroupOperationManagerFormResult)e.Argument, worker);
			worker.Complete += Worker_Complete;

			gridView = new BandedGridView();
			gridControl = new VspGridControl { Dock = DockStyle.Fill, Name = "gridControl", MainView = gridView, AllowDrop = true };
			gridView.GridControl = gridControl;
			gridView.OptionsBehavior.Editable = false;
			gridView.OptionsSelection.MultiSelect = true;
			gridView.OptionsView.ShowGroupPanel = false;
			// Only a VspDragObject wrapping VspSelectedData that the manager accepts shows the
			// copy cursor; everything else is refused.
			gridControl.DragOver += (s, e) => e.Effect = GetDragData(e) is VspSelectedData data && FormManager.IsDragDropAllowed(data) ? DragDropEffects.Copy : DragDropEffects.None;
			gridControl.DragDrop += (s, e) =>
			{
				// The drop repeats the DragOver test before handing the data to the manager.
				if (GetDragData(e) is VspSelectedData data && FormManager.IsDragDropAllowed(data))
					FormManager.OnDragDrop(data);
			};
			gridControl.DoubleClick += (s, e) => DoOpen();

			barManager = new BarManager { Form = this };
			var bar = new Bar(barManager, "Сервис") { DockStyle = BarDockStyle.Top };
			barOpen = new BarButtonItem(barManager, "Изменить");
			barReset = new BarButtonItem(barManager, "Сбросить");
			barDelete = new BarButtonItem(barManager, "Удалить из списка");
			barRefresh = new BarButtonItem(barManager, "Обновить");
			barOpen.ImageOptions.Image = Properties.Resources.Item_Edit_16x16;
			barDelete.ImageOptions.Image = Properties.Resources.Item_Delete_16x16;
			barRefresh.ImageOptions.Image = Properties.Resources.Action_Refresh_16x16;
			barOpen.ItemClick += (s, e) => DoOpen();
			barReset.ItemClick += (s, e) => Process(FormManager.OnReset());
			barDelete.ItemClick += (s, e) => FormManager.OnDelete();
			barRefresh.ItemClick += (s, e) => FormManager.OnRefresh();
			bar.AddItems(new BarItem[] { barOpen, barReset, barDelete, barRefresh });

			Controls.Add(gridControl);
			ClientSize = new Size(900, 540);
		}

		/// <summary>Менеджер групповой операции по ее виду; null - операции без менеджера.</summary>
		public static IGroupOperationFormManager CreateGroupOperationFormManager(GroupOperationEnum operation)
		{
			switch (operation)
			{
				case GroupOperationEnum.MeasureSchemeSeasons: return new MeasureSchemeGroupOperationSeasonsFormManager();
				case GroupOperationEnum.EquipColdWater: return new EquipColdWaterFormManager();
				case GroupOperationEnum.EquipCustomProperties: return new EquipCustomPropertiesFormManager();
				case GroupOperationEnum.MeasureSchemeCustomProperties: return new MeasureSchemeCustomPropertiesFormManager();
				case GroupOperationEnum.MeasureSchemeReportCalcProperties: return new MeasureSchemeReportCalcPropertiesFormManager();
				case GroupOperationEnum.MeasureSchemeReportCollection: return new MeasureSchemeReportCollectionFormManager();
				case GroupOperationEnum.EquipReportCollection: return new EquipReportCollectionFormManager();
				case GroupOperationEnum.MeasureSchemeTemperatureGraph: return new MeasureSchemeTemperatureGraphFormManager();
				case GroupOperationEnum.MeasureSchemeReportTime: return new MeasureSchemeReportTimeFormManager();
				case GroupOperationEnum.EquipReportTime: return new EquipReportTimeFormManager();
				case GroupOperationEnum.NodeSettings: return new NodeSettingsFormManager();
				case GroupOperationEnum.MeasureSchemeContractParameters: return new MeasureSchemeContractParametersFormManager();
				case GroupOperationEnum.EquipReportParameters: return new EquipReportParametersFormManager();
				case GroupOperationEnum.EquipPollDataModeSwitcher: return new EquipPollDataModeSwitcherFormManager();
				case GroupOperationEnum.EquipPollDataParameters: return new EquipPollDataParametersFormManager();
				case GroupOperationEnum.ConnectionGroupTimeout:
				// Both timeout operations share one manager class, which receives the operation
				// value.
				case GroupOperationEnum.ConnectionGroupTimeoutForLoRa: return new GroupConnectionTimeoutFormManager(operation);
				case GroupOperationEnum.ConnectionGroupForcedDisconnect: return new GroupConnectionForcedDisconnectFormManager();
				case GroupOperationEnum.ConnectionGroupCallModeModem: return new GroupConnectionCallModeModemFormManager(operation);
				case GroupOperationEnum.ConnectionGroupCallModeVoIP: return new GroupConnectionCallModeVoIPFormManager(operation);
				case GroupOperationEnum.ConnectionGroupCallModeSMS: return new GroupConnectionCallModeSMSFormManager(operation);
				case GroupOperationEnum.ConnectionGroupCallModeNoCall: return new GroupConnectionCallModeNoCallFormManager(operation);
				case GroupOperationEnum.MeasureSchemeOnOffJournal: return new OnOffJournalFormManager();
				case GroupOperationEnum.MeasureSchemeCAAJournal: return new CAAJournalFormManager();
				default: return null;
			}
		}

		/// <summary>Операции над подключением приборов (ADD_CONNECTION_GROUP_OPERATION: 14 - 22).</summary>
		public static bool IsConnectionGroupOperation(GroupOperationEnum operation)
		{
			// Relies on the declaration order of GroupOperationEnum: every value declared between
			// EquipPollDataModeSwitcher and ConnectionGroupCallModeNoCall counts, so reordering or
			// inserting values changes the result.
			return operation >= GroupOperationEnum.EquipPollDataModeSwitcher && operation <= GroupOperationEnum.ConnectionGroupCallModeNoCall;
		}

		protected override bool OnIsSuch(VspFormParams otherFormParams)
		{
			// Каждая групповая операция - свое окно.
			return false;
		}

		protected override void OnLoadData()
		{
			// First throws when the parameters are missing, so the form cannot load without them.
			var parameters = Params.Objects.OfType<GroupOperationFormParameters>().First();
			FormManager = parameters.FormManager;
			// Rights are checked before a session is opened, so a denied user gets an exception
			// and no session is created.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(FormManager.GetRequiredAccessRights());
			Session = VspClient.Default.CreateUnitOfWork(true);
			// Init hands the manager the form, grid, view and operation before it fills the data
			// set.
			FormManager.Init(this, gridControl, gridView, parameters.GroupOperation);
			IconOptions.Image = FormManager.GetFormIcon();
			FormManager.UpdateDataSet(parameters.SelectedData, true);
			barReset.Visibility = FormManager.IsResetEnabled() ? BarItemVisibility.Always : BarItemVisibility.Never;
			gridControl.OnAfterLoadData();
			// Subscription comes last, after the grid is loaded; change notifications for the
			// manager's entity class arrive through DataEventToCollection.
			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Data, FormManager.GetEntityClassInfo());
		}

		protected override void OnBeginUpdate()
		{
			FormManager.OnBeginTableUpdate();
		}

		protected override void OnEndUpdate()
		{
			FormManager.OnEndTableUpdate();
		}

		public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args)
		{
			// Events can arrive on another thread, so they are reposted asynchronously to the UI
			// thread. The form may already be closed, or not yet loaded, by the time the repost
			// runs, so the checks below are needed.
			if (InvokeRequired)
			{
				BeginInvoke(new Action<object, DataEventToCollectionEventArgs>(DataEventToCollection), sender, args);
				return;
			}
			if (FormManager != null && !IsDisposed)
				FormManager.DataEventToCollection(sender, args);
		}

		private static object GetDragData(DragEventArgs e)
		{
			// Returns the object inside a VspDragObject, or null when the drag carries no such
			// object.
			return e.Data.GetDataPresent(typeof(VspDragObject)) ? ((VspDragObject)e.Data.GetData(typeof(VspDragObject))).DragObject : null;
		}

		private void DoOpen()
		{
			Process(FormManager.OnOpen());
		}

		/// <summary>Результат окна операции выполняется в фоне; кнопки на это время выключены.</summary>
		private void Process(GroupOperationManagerFormResult result)
		{
			// Nothing runs for a null result, for one whose StartPocessing flag is off, or while a
			// previous result is still being processed.
			if (result == null || !result.StartPocessing || worker.IsWork)
				return;
			// All four commands stay disabled until Worker_Complete re-enables them.
			barOpen.Enabled = barReset.Enabled = barDelete.Enabled = barRefresh.Enabled = false;
			worker.Run(result);
		}

		private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			// The form may have closed while the worker was running.
			if (IsDisposed)
				return;
			barOpen.Enabled = barReset.Enabled = barDelete.Enabled = barRefresh.Enabled = true;
			var result = e.Result as GroupOperationManagerProcessingResult;
			// A thrown exception takes precedence; otherwise a manager-reported error or warning
			// is shown only if its message is non-empty, with the icon chosen by IsError.
			if (e.Error != null)
				VspFormError.TryShow(this, e.Error);
			else if (result != null && (result.IsError || result.IsWarning) && !StringHelper.IsNullOrWhiteSpace(result.Message))
				XtraMessageBox.Show(this, result.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, result.IsError ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
			// The grid is refreshed after every run, whether it succeeded, warned or failed.
			FormManager.OnRefresh();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				worker.Dispose();
			base.Dispose(disposing);
		}
	}
}
