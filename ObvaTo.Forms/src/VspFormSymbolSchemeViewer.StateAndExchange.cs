using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// The viewer's controls (made in InitializeComponent), its state and its exchange with the
	/// devices: a scheme of a device opens with the device's values, read through the transport
	/// service once or every ServerPause seconds, or with its archived values.
	/// </summary>
	public partial class VspFormSymbolSchemeViewer : VspForm, ISubscriberToObject
	{
		/// <summary>
		/// Pause between two readings of a device.
		/// </summary>
		private class ExchangeSettings
		{
			public TimeSpan Period = TimeSpan.FromSeconds(1);
		}

		#region Controls

		private System.ComponentModel.IContainer components;
		private Timer timerExchange;
		private Timer TimerLoad;
		private Timer timerCurrentTime;
		private DevExpress.XtraLayout.LayoutControl layoutControl;
		private DevExpress.XtraEditors.PictureEdit pictureEdit;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem;
		public VspSymbolScheme VspSymbolScheme;
		private TsHelper tsHelper;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.Bar bar3;
		private DevExpress.XtraBars.BarButtonItem ButUpdate1;
		private DevExpress.XtraBars.BarButtonItem ButSelectAll1;
		private DevExpress.XtraBars.BarButtonItem ButUnSelectAll1;
		private DevExpress.XtraBars.BarButtonItem ButInvertSelectAll1;
		private DevExpress.XtraBars.BarButtonItem ButStartCircAll1;
		private DevExpress.XtraBars.BarButtonItem ButStartOnceAll1;
		private DevExpress.XtraBars.BarButtonItem ButStartCircSel1;
		private DevExpress.XtraBars.BarButtonItem ButStartOnceSel1;
		private DevExpress.XtraBars.BarButtonItem ButSetStop1;
		private DevExpress.XtraBars.BarButtonItem ButPrev1;
		private DevExpress.XtraBars.BarButtonItem ButNext1;
		private DevExpress.XtraBars.BarButtonItem ButGrph1;
		private DevExpress.XtraBars.BarButtonItem ButTbl1;
		private DevExpress.XtraBars.BarButtonItem barButtonItem1;
		private DevExpress.XtraBars.BarButtonItem ButSetting1;
		private DevExpress.XtraBars.BarCheckItem barSoundOff;
		public DevExpress.XtraBars.BarEditItem ComboBoxSchemes1;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
		private DevExpress.XtraBars.BarCheckItem toolStripMenuItemOpenNewWindow1;
		private DevExpress.XtraBars.BarStaticItem StatusText1;
		private DevExpress.XtraBars.BarStaticItem StatusText3;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.Utils.ImageCollection imageCollection;
		private DevExpress.XtraBars.BarSubItem barSubItem1, barSubItem2, barSubItem3, barSubItem4, barSubItem5, barSubItem6;
		private DevExpress.XtraBars.BarStaticItem barStaticItem1, barStaticItem2, barStaticItem3, barStaticItem4, barStaticItem5,
			barStaticItem6, barStaticItem7, barStaticItem8, barStaticItem9, barStaticItem10, barStaticItem11, barStaticItem12,
			barStaticItem13, barStaticItem14, barStaticItem15, barStaticItem16, barStaticItem17, barStaticItem18, barStaticItem19,
			barStaticItem20, barStaticItem21;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
		private VspPrintHelper vspPrintHelper;

		#endregion

		#region State

		/// <summary>
		/// Kind of values the scheme shows (the scheme's data source).
		/// </summary>
		public TypeParameterViewSymbolSchemeEnum TypeParameter = TypeParameterViewSymbolSchemeEnum.CurrentValue;

		/// <summary>
		/// The user may not write values.
		/// </summary>
		public bool UserReadOnly = true;

		/// <summary>
		/// Parameters of the scheme's devices.
		/// </summary>
		public List<EquipSchemes> ListEquipSchemes;

		/// <summary>
		/// Ids of the scheme's devices.
		/// </summary>
		private List<int> FListEquip = new List<int>();

		private ExchangeType FExchangeType = ExchangeType.None;
		private bool isExchange;
		private readonly Dictionary<int, SymbolSchemeTaskInfo> tasksByGroup = new Dictionary<int, SymbolSchemeTaskInfo>();
		private readonly ExchangeSettings symbolSchemeSettings = new ExchangeSettings();
		private bool FSelectedItem;
		private bool FOpenNewWindow;
		private int FArchPoint = -1;
		private int FMaxArchPoint = -1;
		private int FTimeLoad;
		private int tick;

		private readonly List<ItemViewerGrph> ViewerGrph = new List<ItemViewerGrph>();
		private readonly List<ItemViewerTbl> ViewerTbl = new List<ItemViewerTbl>();
		private ItemViewerLog ViewerLog;
		private IItemValueViewer FIItemValueViewer;

		private readonly SoundPlayer Player = new SoundPlayer();
		private DateTime TimeNoSound = DateTime.MinValue;

		private StructActionUser FActionUser;

		/// <summary>
		/// Values the user wrote while the scheme was open.
		/// </summary>
		public readonly List<StructActionUser> ActionUser = new List<StructActionUser>();

		#endregion

		public VspFormSymbolSchemeViewer()
		{
			InitializeComponent();
			LookAndFeelComponents.Add(barManager);
			tsHelper.Client = VspClient.Default;
			VspSymbolScheme.ParentFormWnd = this;
		}

		protected override void OnLoadData()
		{
			DataLoad();
		}

		/// <summary>
		/// Opens the scheme given in Params (a DbSymbolScheme) for the device given there (a
		/// DbEquip, if any).
		/// </summary>
		public void DataLoad()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Sp_Page_Mnems_View);
			IsDataLoaded = false;
			if (Session == null)
				Session = VspClient.Default.CreateUnitOfWork(true);
			if (DataSession == null)
				DataSession = VspClient.Default.CreateSessionBag(true);
			UserReadOnly = !VspClient.Default.UserRights.Allow(UserRightEnum.VspSymbolSchemeWriteData);

			var symbolScheme = Params.Objects.OfType<DbSymbolScheme>().Select(it => Session.GetObjectByKey<DbSymbolScheme>(it.Id, true)).FirstOrDefault();
			if (symbolScheme == null)
				throw new UserException("Мнемосхема удалена.");
			var equip = Params.Objects.OfType<DbEquip>().Select(it => Session.GetObjectByKey<DbEquip>(it.Id, true)).FirstOrDefault();
			var schemeInfo = SymbolSchemeInfo.Load(FileStore.FromDatabase(symbolScheme));
			TypeParameter = schemeInfo.DataSource;

			VspSymbolScheme.RemoveAll();
			VspSymbolScheme.ClearLogMessages();
			VspSymbolScheme.SymbolSchemePurpose = (SetTypeEnum)symbolScheme.PurposeGroup;
			VspSymbolScheme.EquipId = equip?.Id ?? -1;
			VspSymbolScheme.EquipIdAsoi = equip?.Id ?? -1;
			VspSymbolScheme.EquipIdType = equip?.EquipTypeId?.Code ?? symbolScheme.EquipTypeId?.Code ?? -1;
			VspSymbolScheme.EditMode = false;
			VspSymbolScheme.Loading = true;
			VspSymbolScheme.LoadFromXmlString(schemeInfo.Template, TypeXml.Vzbase);
			VspSymbolScheme.Loading = false;
			VspSymbolScheme.TypeParemeter = TypeParameter;

			Text = equip == null ? symbolScheme.Name : equip.FullName + ". " + symbolScheme.Name;
			VspSymbolScheme.SymbolSchema.NameSchema = Text;
			symbolSchemeSettings.Period = new TimeSpan(0, 0, 0, VspSymbolScheme.SymbolSchema.ServerPause);

			FListEquip = equip == null ? new List<int>() : new List<int> { equip.Id };
			ListEquipSchemes = equip == null ? null : SymbolSchemeHelper.GetEquipSchemes(Session, VspSymbolScheme.SymbolSchema.SchemaVersion, TypeParameter, new[] { equip });

			repositoryItemComboBox1.Items.Clear();
			if (equip != null)
			{
				foreach (var scheme in SymbolSchemeHelper.GetSymbolSchemeForEquip(Session, equip).OrderBy(it => it.Name))
					repositoryItemComboBox1.Items.Add(new ObjectEquipSymbolScheme(scheme, equip));
			}
			ComboBoxSchemes1.EditValue = new ObjectEquipSymbolScheme(symbolScheme, equip);

			FArchPoint = FMaxArchPoint = -1;
			ButPrev1.Enabled = ButNext1.Enabled = false;
			SetStatus("Мнемосхема загружена");
			SchmResize();
			SetEnableRequesBarItem();
			IsDataLoaded = true;
			TimerLoad.Start();
		}

		private void VspSymbolSchemeViewer_Load(object sender, EventArgs e)
		{
			timerCurrentTime.Start();
		}

		/// <summary>
		/// Shortly after the scheme opened, an archive scheme shows its archived values and a
		/// scheme of current values starts reading them from its device.
		/// </summary>
		private void TimerLoad_Tick(object sender, EventArgs e)
		{
			TimerLoad.Stop();
			if (!IsDataLoaded || VspSymbolScheme == null)
				return;
			if ((int)VspSymbolScheme.SymbolSchema.TypeArch >= 0)
				UpdateArch();
			else if (FListEquip.Count > 0)
				startReadAll();
		}

		/// <summary>
		/// Reads every value of the scheme again and again (F5).
		/// </summary>
		public void startReadAll()
		{
			FExchangeType = ExchangeType.ReadCircAll;
			startRequest();
		}

		/// <summary>
		/// Starts reading the values as FExchangeType tells: all of them or the selected ones,
		/// once or every ServerPause seconds.
		/// </summary>
		private void startRequest()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.CanStartPoll);
			tasksByGroup.Clear();
			if (FExchangeType == ExchangeType.None)
				FExchangeType = ExchangeType.ReadCircAll;
			if (ReadItems().Length == 0)
			{
				SetStatus("Нет параметров для опроса.");
				VspSymbolScheme.InsertLogMessage("Нет параметров для опроса.");
				FExchangeType = ExchangeType.None;
				SetEnableRequesBarItem();
				return;
			}
			SetStart(FExchangeType);
		}

		/// <summary>
		/// Begins the exchange of the given kind: the timer sends the readings.
		/// </summary>
		private void SetStart(ExchangeType exchangeType)
		{
			FExchangeType = exchangeType;
			isExchange = true;
			SetStatus("Запрос...");
			timerExchange.Start();
			SetEnableRequesBarItem();
		}

		/// <summary>
		/// Stops reading the values.
		/// </summary>
		public void StopRequest()
		{
			isExchange = false;
			timerExchange.Stop();
			tasksByGroup.Clear();
			tsHelper.Stop(true, "Опрос остановлен пользователем");
			FExchangeType = ExchangeType.None;
			SetEnableRequesBarItem();
		}

		private bool IsCyclic => FExchangeType == ExchangeType.ReadCircAll || FExchangeType == ExchangeType.ReadCircSel
			|| FExchangeType == ExchangeType.ToLevelTwo || FExchangeType == ExchangeType.FromSychronize;

		private bool IsSelectedOnly => FExchangeType == ExchangeType.ReadCircSel || FExchangeType == ExchangeType.ReadOnceSel
			|| FExchangeType == ExchangeType.FromSychronize || FExchangeType == ExchangeType.Get00h00mConfiguration;

		/// <summary>
		/// The value elements the exchange reads: bound to a parameter and a device, all of them or
		/// the selected ones.
		/// </summary>
		private SchemaItem[] ReadItems()
		{
			if (FExchangeType == ExchangeType.ByParams)
				return new SchemaItem[0];
			return VspSymbolScheme.ItemsSchema.Where(it => it.IDParam > 0 && it.EquipIdAsoi > 0 && (!IsSelectedOnly || it.Selected)
				&& (it is SchemaItemLabelValue || it is SchemaItemTemperatureLabelValue || it is SchemaItemPictValue || it is SchemaItemButValue || it is SchemaItemGrphObjValue)).ToArray();
		}

		/// <summary>
		/// Sends a reading for each connection group whose last reading ended at least Period ago
		/// (or never ran); a single exchange ends once each group was read. The groups are kept
		/// by their first device, as tsHelper_OnStopRequest finds them.
		/// </summary>
		private void TimerCircle_Tick(object sender, EventArgs e)
		{
			timerExchange.Stop();
			if (!VspClient.Default.IsOpened || !isExchange)
			{
				SetEnableRequesBarItem();
				return;
			}
			var itemsByEquip = ReadItems().GroupBy(it => it.EquipIdAsoi).ToDictionary(it => it.Key, it => it.ToArray());
			var equipByGroup = Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, itemsByEquip.Keys.ToArray(), true).Cast<DbEquip>()
				.Where(it => it.GroupConnectionId != null).GroupBy(it => it.GroupConnectionId.Id).ToDictionary(it => it.Key, it => it.ToArray());
			var tasks = new List<TsHelperTask>();
			foreach (var pair in equipByGroup)
			{
				if (tasksByGroup.TryGetValue(pair.Value[0].Id, out SymbolSchemeTaskInfo info))
				{
					if (!IsCyclic || info.LastTick == null || VspCommonHelper.GetTickCountDiff(info.LastTick.Value) < (uint)symbolSchemeSettings.Period.TotalMilliseconds)
						continue;
					info.Number++;
				}
				else
				{
					info = new SymbolSchemeTaskInfo();
					tasksByGroup[pair.Value[0].Id] = info;
				}
				info.LastTick = null;
				info.equip = pair.Value[0];
				info.schemaItems = pair.Value.SelectMany(it => itemsByEquip[it.Id]).ToArray();
				info.Task = CreateTask(pair.Value, itemsByEquip);
				tasks.Add(info.Task);
			}
			if (tasks.Count > 0)
				tsHelper.Start(tasks);
			if (!IsCyclic && tasksByGroup.Values.All(it => it.Task == null && it.LastTick != null))
				isExchange = false;
			if (equipByGroup.Count == 0)
				isExchange = false;
			if (isExchange)
				timerExchange.Start();
			else
			{
				FExchangeType = ExchangeType.None;
				SetEnableRequesBarItem();
			}
		}

		/// <summary>
		/// A reading of the parameters of the given elements of the devices of one connection
		/// group.
		/// </summary>
		private TsHelperTask CreateTask(DbEquip[] equips, Dictionary<int, SchemaItem[]> itemsByEquip)
		{
			var task = new TsHelperTask
			{
				ParamEvents = ResponseEventTypeEnum.Response,
				SystemNodeId = equips[0].GroupConnectionId.SystemNodeId.Id
			};
			TsContentHelper.UpsertGroupConnection(task, equips[0].GroupConnectionId);
			foreach (var equip in equips)
			{
				TsContentHelper.UpsertEquip(task, EquipDef.FromDb(equip));
				foreach (var item in itemsByEquip[equip.Id].GroupBy(it => new { it.IDParam, it.ChanelNumberParam }).Select(it => it.First()))
				{
					var request = new RequestDef { EquipId = equip.Id, ParamId = item.IDParam };
					if (EquipTypeInfo.IsNeedEnterChannel(item.ChanelNumberParam))
						request.ChannelNumber = item.ChanelNumberParam;
					task.Requests.Add(request);
				}
			}
			return task;
		}

		/// <summary>
		/// A writing of the value the element holds to write (ValueToWrite) to its parameter.
		/// </summary>
		private TsHelperTask CreateWriteTask(DbEquip equip, SchemaItemLabel item)
		{
			var task = new TsHelperTask
			{
				Type = TsHelperTaskTypeEnum.ManualWriteData,
				ParamEvents = ResponseEventTypeEnum.Response,
				SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id
			};
			TsContentHelper.UpsertGroupConnection(task, equip.GroupConnectionId);
			TsContentHelper.UpsertEquip(task, EquipDef.FromDb(equip));
			var request = new RequestDef { EquipId = equip.Id, ParamId = item.IDParam };
			if (EquipTypeInfo.IsNeedEnterChannel(item.ChanelNumberParam))
				request.ChannelNumber = item.ChanelNumberParam;
			request.Value = request.ValueWrite = ((IWritebleItem)item).ValueToWrite;
			task.Requests.Add(request);
			return task;
		}

		/// <summary>
		/// Start buttons while nothing is read, the stop button while reading.
		/// </summary>
		private void SetEnableRequesBarItem()
		{
			bool running = tsHelper.IsRunning || isExchange;
			bool current = (int)VspSymbolScheme.SymbolSchema.TypeArch < 0;
			ButStartCircAll1.Enabled = ButStartOnceAll1.Enabled = current && !running;
			ButStartCircSel1.Enabled = ButStartOnceSel1.Enabled = current && !running && FSelectedItem;
			ButSetStop1.Enabled = running;
			ButUpdate1.Enabled = !running;
			ButSetting1.Enabled = !running;
		}

		/// <summary>
		/// Enables the buttons an archive reading needs.
		/// </summary>
		private void UnBlockControls()
		{
			ButUpdate1.Enabled = true;
			ButGrph1.Enabled = ButTbl1.Enabled = FSelectedItem;
		}

		private void SetStatus(string text)
		{
			StatusText1.Caption = text;
			StatusText3.Caption = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
		}
	}
}
