/*
 * Drives a map form. The constructor builds the report and scheme-system filter menu entries and
 * the status icon table. OnLoadData opens a unit of work if none is set, reinitialises the map and
 * subscribes the form to changes in map-related database classes. The SelectedItem setter turns a
 * selected address, node or measure scheme into the map object linked to it on the user's default
 * map and highlights it. In edit mode it also decides which context-menu commands are enabled,
 * while the isGisCon setter gates the GIS commands on map state and current level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Map;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraMap;
using DevExpress.Xpo;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Map.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Timer = System.Windows.Forms.Timer;

namespace ObvaTo.Map
{
	public partial class VspFormMaps : VspForm, ISubscriberToCollection
	{
		#region private

		private bool AllowSinStreet = true;
		/// <summary>
		/// Created empty in the constructor, so it is non-null once the form is constructed.
		/// </summary>
		private Dictionary<BarItemLink, List<BarItemLink>> BarItemLinkGroups { set; get; }
		/// <summary>
		/// Icon index per status, filled in the constructor; for example Ok is 0 and Unknown is 5.
		/// </summary>
		private Dictionary<CommonStatusEnum, int> StatusIconIndexes = new Dictionary<CommonStatusEnum, int>();
		/// <summary>
		/// Entries under the view-report submenu, keyed by report type; each carries
		/// MakeReportSettings built with true.
		/// </summary>
		protected Dictionary<ReportTypeEnum, BarButtonItem> BarItemsViewReport { get; private set; } = new Dictionary<ReportTypeEnum, BarButtonItem>();

		/// <summary>
		/// Entries under the make-reports submenu, keyed by report type; each carries
		/// MakeReportSettings built with false.
		/// </summary>
		protected Dictionary<ReportTypeEnum, BarButtonItem> BarItemsMakeReports { get; private set; } =
			new Dictionary<ReportTypeEnum, BarButtonItem>();

		/// <summary>
		/// One check item per scheme-system type, read by BarButtonItem_CheckedChanged to keep All
		/// exclusive of the other types.
		/// </summary>
		protected Dictionary<SchemeSystemTypeEnum, BarCheckItem> BarItemsMakeFilter { get; private set; } =
			new Dictionary<SchemeSystemTypeEnum, BarCheckItem>();

		/// <summary>
		/// Storing the flag also refreshes command availability. Address search needs an
		/// initialised map with its table loaded, and field settings need a non-raster map. The
		/// grid commands apply only on a level of type 3, where exactly one of add and remove is
		/// enabled, depending on whether squares already exist.
		/// </summary>
		private bool isGisCon
		{
			set
			{
				FisGisGon = value;
				FindAddress.Enabled = value && mapControl1.MapState == MapState.Init && mapControl1.Map.isTableInit;
				GisFieldsSettings.Enabled = value && mapControl1.MapState == MapState.Init && mapControl1.MapType != TypeMapEnum.gisRaster;

				if (value && mapControl1.MapState == MapState.Init && mapControl1.Map.CurrentWorkLevel != null
				    && mapControl1.Map.CurrentWorkLevel.TypeLevel == 3)
				{
					bool cr = mapControl1.Map.isCreateSquares;
					MenuAddGrid.Enabled = !cr;
					MenuRemoveGrid.Enabled = cr;
				}
				else
				{
					// Reached when the flag is false, the map is not initialised, there is no
					// current level or the level type is not 3.
					MenuAddGrid.Enabled = false;
					MenuRemoveGrid.Enabled = false;
				}
			}
			get => FisGisGon;
		}

		/// <summary>
		/// Backing field for isGisCon.
		/// </summary>
		private bool FisGisGon;
		private Dictionary<int, int> percents = new Dictionary<int, int>();

		private XPBaseObject FSelectedItem;

		/// <summary>
		/// Each object kind is matched to a level type: measure scheme to 1, node to 2, address to
		/// 4, and an address must also match the level's AddressType. The link row for the user's
		/// default map is looked up and its MapObjectId is selected on the map.
		/// </summary>
		private XPBaseObject SelectedItem
		{
			get => FSelectedItem;
			set
			{
				FSelectedItem = value;
				// In edit mode the lookup also requires the current level to be visible, and a
				// match enables the commands for that object.
				if (mapMode == MapMode.Edit)
				{
					bool NotFound = true;
					string mapObjectId = null;
					if (value is DbAddress)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 4 &&
						    mapControl1.Map.CurrentWorkLevel.AddressType == (value as DbAddress).Type &&
						    mapControl1.Map.GetWorkLevelVisible(mapControl1.Map.CurrentWorkLevel))
						{
							// FirstOrDefault yields null when the address has no area on this map,
							// which leaves NotFound true.
							DbMapArea area = Session.Query<DbMapArea>()
								.FirstOrDefault(it =>
									it.AddressId.Id == ((DbAddress)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
							if (area != null)
							{
								mapObjectId = area.MapObjectId;
								ConMenuMove.Enabled = true;
								ConMenuEdit.Enabled = true;
								ConMenuDelete.Enabled = true;
								barRemove.Enabled = true;
								ConMenuDeleteReference.Enabled = false;
								NotFound = false;
							}
						}
					}
					else if (value is DbNode)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 2 &&
						    mapControl1.Map.GetWorkLevelVisible(mapControl1.Map.CurrentWorkLevel))
						{
							DbMapNode node = Session.Query<DbMapNode>()
								.FirstOrDefault(it => it.NodeId.Id == ((DbNode)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
							if (node != null)
							{
								mapObjectId = node.MapObjectId;
								ConMenuMove.Enabled = true;
								// Unlike areas, nodes get no edit command; only move and delete
								// are offered.
								ConMenuEdit.Enabled = false;
								ConMenuDelete.Enabled = true;
								barRemove.Enabled = true;
								ConMenuDeleteReference.Enabled = false;
								NotFound = false;
							}
						}
					}
					else if (value is DbMeasureScheme)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 1 &&
						    mapControl1.Map.GetWorkLevelVisible(mapControl1.Map.CurrentWorkLevel))
						{
							DbMapMeasureScheme scheme = Session.Query<DbMapMeasureScheme>()
								.FirstOrDefault(it =>
									it.MeasureSchemeId.Id == ((DbMeasureScheme)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
							if (scheme != null)
							{
								mapObjectId = scheme.MapObjectId;
								ConMenuMove.Enabled = true;
								ConMenuEdit.Enabled = false;
								ConMenuDelete.Enabled = true;
								barRemove.Enabled = true;
								ConMenuDeleteReference.Enabled = false;
								NotFound = false;
							}
						}
					}

					// Called even when nothing matched, in which case mapObjectId is still null.
					mapControl1.Map.SelectObject(mapObjectId);

					// Turns off the object-specific commands; barRemove is left enabled here.
					if (NotFound)
					{
						ConMenuMove.Enabled = false;
						ConMenuEdit.Enabled = false;
						ConMenuDelete.Enabled = false;
						barRemove.Enabled = true;
						ConMenuDeleteReference.Enabled = false;
					}
				}
				else
				{
					// Outside edit mode only the level type is checked, not its visibility, and no
					// menu state is changed.
					string mapObjectId = null;
					if (value is DbAddress)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 4 &&
						    mapControl1.Map.CurrentWorkLevel.AddressType == (value as DbAddress).Type)
						{
							DbMapArea area = Session.Query<DbMapArea>()
								.FirstOrDefault(it =>
									it.AddressId.Id == ((DbAddress)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

							if (area != null)
							{
								mapObjectId = area.MapObjectId;
							}
						}
					}
					else if (value is DbNode)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 2)
						{
							DbMapNode node = Session.Query<DbMapNode>()
								.FirstOrDefault(it => it.NodeId.Id == ((DbNode)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);

							if (node != null)
							{
								mapObjectId = node.MapObjectId;
							}
						}
					}
					else if (value is DbMeasureScheme)
					{
						if (mapControl1.Map.CurrentWorkLevel != null && mapControl1.Map.CurrentWorkLevel.TypeLevel == 1)
						{
							DbMapMeasureScheme scheme = Session.Query<DbMapMeasureScheme>()
								.FirstOrDefault(it =>
									it.MeasureSchemeId.Id == ((DbMeasureScheme)value).Id && it.MapId.Id == userPropertiesDefaultGis.MapId);
							if (scheme != null)
							{
								mapObjectId = scheme.MapObjectId;
							}
						}
					}

					mapControl1.Map.SelectObject(mapObjectId);
				}
			}
		}

		/// <summary>
		/// SelectedItem reads this to decide whether a selection also updates the context menu.
		/// </summary>
		private MapMode mapMode;
		private DsPollDataRequestTask pollDataRequestTask;
		private Dictionary<int, string> allMeasureSchemeObject = new Dictionary<int, string>();
		private Dictionary<int, string> allNodeObject = new Dictionary<int, string>();
		private Dictionary<int, string> allAddressObject = new Dictionary<int, string>();
		private bool hasAnyError;
		private EquipListTaskEnum lastTask;
		private bool userCancelTask;

		/// <summary>
		/// Reflects dsHelper's state and is not a stored field.
		/// </summary>
		private bool isRunning => dsHelper.IsRunning;
		private bool noChangeFilter;
		/// <summary>
		/// Its MapId scopes every link-row lookup in SelectedItem to one map.
		/// </summary>
		private UserPropertiesDefaultGis userPropertiesDefaultGis;
		private string XmlMapObjectParams;
		private bool isShowPopup;
		private Point P;

		private IContainer components;
		private BarManager barManager1;
		private Bar bar1;
		private Bar bar3;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private VspSplitContainerControl splitContainerControl1;
		private MapLevelControl mapLevelControl1;
		private MapControl mapControl1;
		private BarButtonItem MenuAddGrid;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private BarButtonItem MenuRemoveGrid;
		private BarButtonItem MenuMapScale;
		private BarButtonItem MenuFullMap;
		private DevExpress.Utils.ToolTipController toolTipController1;
		private PopupMenu popupMenu1;
		private BarButtonItem ConMenuMove;
		private BarButtonItem ConMenuEdit;
		private BarButtonItem ConMenuDelete;
		private BarButtonItem ConMenuDeleteReference;
		private BarStaticItem StatusLabel;
		private BarButtonItem MenuMapLevelUp;
		private BarButtonItem MenuMapLevelDown;
		private BarButtonItem startEdit;
		private BarButtonItem barSymbolScheme;
		private BarButtonItem barReadSelected;
		private BarButtonItem barStop;
		private BarButtonItem barSettings;
		private BarSubItem barViewReport;
		private BarButtonItem barSystemMessageStatus;
		private BarButtonItem barSystemMessage;
		private BarButtonItem barOpen;
		private BarButtonItem barRemove;
		private DsHelper dsHelper;
		private BarEditItem barStatusProgress;
		private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
		private BarStaticItem barStatusSelection;
		private BarButtonItem barShowPollData;
		private BarButtonItem barNewMeasureSchemeList;
		private BarButtonItem barNewEquipList;
		private BarStaticItem barCurrentLevel;
		private BarButtonItem MapSize;
		private BarButtonItem MapNodeSize;
		private BarLinkContainerItem barLinkContainerItem1;
		private BarButtonItem FindAddress;
		private BarButtonItem GisFieldsSettings;
		private BarButtonItem barSystemMessageUser;
		private BarCheckItem barCheckItemCluster;
		private BarButtonItem barReportFiles;
		private BarSubItem barAnalysisMenu;
		private BarButtonItem barAnalysisTemperatureGraph;
		private BarSubItem barMakeReports;
		private BarSubItem barSubFilter;
		private BarButtonItem barAnalysisRegimeConsumption;
		private BarButtonItem barAnalysisQualityHws;
		private BarButtonItem barAnalysis;
		private BarButtonItem barAnalysisSettings;

		#endregion

		/// <summary>
		/// ForceLinkCreate runs before the loops so the submenus' links exist for the First lookups
		/// below; First throws if no link belongs to popupMenu1.
		/// </summary>
		public VspFormMaps()
		{
			InitializeComponent();
			BarItemLinkGroups = new Dictionary<BarItemLink, List<BarItemLink>>();
			barManager1.ForceLinkCreate();

			// Inside the popup this submenu shows caption and glyph. Three report entries reuse
			// the submenu's image index and share the MakeReports_ItemClick handler.
			barViewReport.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
			foreach (var f in new[]
				{ReportTypeEnum.RegimeExploitationSummary, ReportTypeEnum.RegimeExploitationSummaryDaysH,
					ReportTypeEnum.RegimeExploitationSummaryDaysW})
			{
				var b = new BarButtonItem(barManager1, f.GetDescription(), barViewReport.ImageOptions.ImageIndex)
				{
					Tag = new VspDataControlAction(VspDataControlActionEnum.MakeReport,
						new MakeReportSettings(f, true))
				};

				b.ItemClick += MakeReports_ItemClick;
				barViewReport.ItemLinks.Add(b);
				BarItemsViewReport[f] = b;
			}

			barMakeReports.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
			// Only two report types here, without the DaysW variant.
			foreach (var i in new[]
				{ReportTypeEnum.RegimeExploitationSummary, ReportTypeEnum.RegimeExploitationSummaryDaysH})
			{
				var b = new BarButtonItem(barManager1, i.GetDescription(), barMakeReports.ImageOptions.ImageIndex)
				{
					Tag = new VspDataControlAction(VspDataControlActionEnum.MakeReport,
						new MakeReportSettings(i, false))
				};

				b.ItemClick += MakeReports_ItemClick;
				barMakeReports.ItemLinks.Add(b);
				BarItemsMakeReports[i] = b;
			}

			barSubFilter.Links.First(it => it.LinkedObject == popupMenu1).UserPaintStyle = BarItemPaintStyle.CaptionGlyph;
			// One check item per type; only All starts checked, and a group separator is placed
			// before None so that All stands apart.
			foreach (var i in new[]
			{
				SchemeSystemTypeEnum.All, SchemeSystemTypeEnum.None, SchemeSystemTypeEnum.ChilledWater,
				SchemeSystemTypeEnum.HotWater,
				SchemeSystemTypeEnum.Consumer, SchemeSystemTypeEnum.Source, SchemeSystemTypeEnum.Raditional
			})
			{
				BarCheckItem b = null;
				if (i == SchemeSystemTypeEnum.All)
				{
					b = new BarCheckItem(barManager1, true);
				}
				else
				{
					b = new BarCheckItem(barManager1, false);
				}

				b.Caption = i.GetDescription();
				b.Tag = i;
				b.CheckedChanged += BarButtonItem_CheckedChanged;
				barSubFilter.ItemLinks.Add(b);
				if (i == SchemeSystemTypeEnum.None)
				{
					// Links[0] is the link created by the ItemLinks.Add call above, since the item
					// is added to no other container.
					b.Links[0].BeginGroup = true;
				}

				BarItemsMakeFilter[i] = b;
			}


			LookAndFeelComponents.Add(barManager1);
			// Positions in an image list for each status, with Unknown placed last at 5.
			StatusIconIndexes[CommonStatusEnum.Unknown] = 5;
			StatusIconIndexes[CommonStatusEnum.Ok] = 0;
			StatusIconIndexes[CommonStatusEnum.NoControl] = 1;
			StatusIconIndexes[CommonStatusEnum.NoData] = 2;
			StatusIconIndexes[CommonStatusEnum.Warning] = 3;
			StatusIconIndexes[CommonStatusEnum.Error] = 4;
		}


		/// <summary>
		/// Keeps All exclusive. Checking All unchecks every other type, and any other change,
		/// including unchecking All, clears All. The noChangeFilter flag makes the nested
		/// CheckedChanged events raised by these assignments return early, so UpdateGisInfo runs
		/// once per user click. Example: with HotWater checked, checking All unchecks HotWater, and
		/// the nested event for HotWater exits at the guard.
		/// </summary>
		private void BarButtonItem_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			var tag = e.Item.Tag;
			// Items whose tag is not a scheme-system type are ignored.
			if (tag is SchemeSystemTypeEnum schemeSystemType)
			{
				if (noChangeFilter)
				{
					return;
				}

				noChangeFilter = true;
				if (schemeSystemType == SchemeSystemTypeEnum.All && ((BarCheckItem)e.Item).Checked)
				{
					foreach (var a in BarItemsMakeFilter)
					{
						if (a.Key != SchemeSystemTypeEnum.All)
						{
							a.Value.Checked = false;
						}
					}
				}
				else
				{
					BarItemsMakeFilter[SchemeSystemTypeEnum.All].Checked = false;
				}

				// Reset before UpdateGisInfo so that later user clicks are handled again.
				noChangeFilter = false;

				UpdateGisInfo();
			}
		}
		/// <summary>
		/// A session set beforehand is kept; otherwise a new one is created. The map is
		/// reinitialised before subscribing, and IsDataLoaded is set only after all steps have run
		/// without throwing.
		/// </summary>
		protected override void OnLoadData()
		{
			if (Session == null)
			{
				Session = VspClient.Default.CreateUnitOfWork(true);
			}

			ReInitMap();
			// Registers the form on this session for the listed classes, so changes to schemes,
			// nodes, map levels, maps, their map links, user properties and raster objects reach
			// it.
			VspClient.Default.SubscribeToDataEvents(Session, this,
				SubscriberTarget.Database, VspDataHelper.XpoClasses.DbMeasureScheme,
				VspDataHelper.XpoClasses.DbNode,
				VspDataHelper.XpoClasses.DbMapLevel,
				VspDataHelper.XpoClasses.DbMap,
				VspDataHelper.XpoClasses.DbMapMeasureScheme,
				VspDataHelper.XpoClasses.DbMapNode,
				VspDataHelper.XpoClasses.DbMapArea, VspDataHelper.XpoClasses.DbUserProperty,
				VspDataHelper.XpoClasses.DbRasterMapObject);
			SubscribeToUserObjectsChanged();
			IsDataLoaded = true;
		}
	}
}
