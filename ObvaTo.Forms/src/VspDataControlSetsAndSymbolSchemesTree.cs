/*
 * Builds a tree of sets and symbol schemes under two root folders: one by equipment model, split
 * into purpose folders, and one for items made for an equipment group. OnLoadData fills the tree
 * once from the session and places each eligible DbSet or DbSymbolScheme under the node that
 * GetParentNode picks. OnUpdateObject and OnRemoveObject later keep the tree in step with data
 * events, using the same eligibility rules. Menu items built in the constructor carry action tags
 * that OnAction tells apart by their string user object, and OnSelectionChanged shows only the
 * items that the focused node and the user's rights allow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspDataControlSetsAndSymbolSchemesTree : VspDataControlTree
	{
		/// <summary>
		/// Shares the ItemOpen action with BarItemOpen but carries no user object, so OnAction
		/// opens a symbol scheme with the edit flag false; BarItemOpen is tagged "Edit" and passes
		/// true.
		/// </summary>
		protected DevExpress.XtraBars.BarButtonItem BarItemRun { get; private set; }
		protected DevExpress.XtraBars.BarButtonItem BarItemNewSet { get; private set; }
		protected DevExpress.XtraBars.BarButtonItem BarItemNewSetGroup { get; private set; }
		protected DevExpress.XtraBars.BarButtonItem BarItemNewSymbolScheme { get; private set; }
		protected DevExpress.XtraBars.BarButtonItem BarItemNewSymbolSchemeGroup { get; private set; }

		/// <summary>
		/// Rank of a tag's type, used when sibling nodes carry tags of different types: DbSet is 0
		/// and DbSymbolScheme is 1. Any other type is ranked as the table's count, 2, so it sorts
		/// after both.
		/// </summary>
		Dictionary<Type, int> nodeTypeOrders = new Dictionary<Type, int>();
		/// <summary>
		/// Rank of the folder captions used as node tags, so the fixed folders keep their declared
		/// order instead of alphabetical order.
		/// </summary>
		Dictionary<object, int> nodeValueOrders = new Dictionary<object, int>();

		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfEquipType;         // По модели прибора
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfHeatMeters;        // Теплосчетчики
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfFlowMeters;        // Расходомеры 
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfGasMeters;         // Газовые корректоры
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfElectricityMeters; // Электроучет
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeListsOfAnothers;          // Разные 
		private DevExpress.XtraTreeList.Nodes.TreeListNode nodeSetsByEquipGroup;         // По группе приборов
		/// <summary>
		/// Index in imagesTree of the set shortcut icon, appended after the designer images; sets
		/// that are not group sets use it.
		/// </summary>
		private int setShortcutIndex;
		/// <summary>
		/// Index of the matching shortcut icon for symbol schemes that are not group schemes.
		/// </summary>
		private int SymbolSchemeShortcutIndex;

		public VspDataControlSetsAndSymbolSchemesTree()
		{
			InitializeComponent();
			BarManager.ForceLinkCreate();

			// Скрываем меню создания новых объектов
			BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			// The plain New item is hidden and the submenu is shown instead; its four entries are
			// added below, and OnSelectionChanged later sets their visibility.
			BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

			// Создаем иконки для меню
			var imageSet = IconHelper.GetImageWithShortcut_16x16(Properties.Resources.EquipType_Set_16x16);
			var imageSymSch = IconHelper.GetImageWithShortcut_16x16(Properties.Resources.SymbolSchemaReal_16x16);

			// Добавляем пункт откытия
			ImagesMenu.InsertImage(Properties.Resources.Run, "Run", typeof(Properties.Resources), ImagesMenu.Images.Count);
			// Each image is inserted at the end of ImagesMenu, so Count - 1 right after the insert
			// is its index; the same pattern repeats for every menu item below.
			BarItemRun = new DevExpress.XtraBars.BarButtonItem(BarManager, "Запустить", ImagesMenu.Images.Count - 1);
			BarItemRun.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen);
			BarItemRun.ItemClick += BarMenuItemClick;
			// Run is placed first in both the toolbar and the popup menu.
			MenuBar.ItemLinks.Insert(0, BarItemRun);
			MenuPopup.ItemLinks.Insert(0, BarItemRun);

			// Добавляем группу создания новых объектов
			RegBarGroupItemLink(BarItemNew, BarItemNewSub, BarItemOpen, BarItemDelete);

			// Добавляем пункт создания новых наборов
			ImagesMenu.InsertImage(imageSet, "EquipType_Set_16x16_Shortcut", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemNewSet = new DevExpress.XtraBars.BarButtonItem(BarManager, "Набор", ImagesMenu.Images.Count - 1);
			// OnAction compares this string user object ("Set", "SetGroup", "SymbolScheme" or
			// "SymbolSchemeGroup") to choose which editor to open, so both sides must use the same
			// text.
			BarItemNewSet.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "Set");
			BarItemNewSet.ItemClick += BarMenuItemClick;
			BarItemNewSub.ItemLinks.Add(BarItemNewSet);

			// Добавляем пункт создания новых наборов на группу приборов
			ImagesMenu.InsertImage(Properties.Resources.EquipType_SetGroup_16x16, "EquipType_SetGroup_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemNewSetGroup = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить набор на группу приборов", ImagesMenu.Images.Count - 1);
			BarItemNewSetGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "SetGroup");
			BarItemNewSetGroup.ItemClick += BarMenuItemClick;
			BarItemNewSub.ItemLinks.Add(BarItemNewSetGroup);

			// Добавляем пункт создания новых мнемосхем
			ImagesMenu.InsertImage(imageSymSch, "SymbolSchemaReal_16x16_Shortcut", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemNewSymbolScheme = new DevExpress.XtraBars.BarButtonItem(BarManager, "Мнемосхему", ImagesMenu.Images.Count - 1);
			BarItemNewSymbolScheme.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "SymbolScheme");
			BarItemNewSymbolScheme.ItemClick += BarMenuItemClick;
			BarItemNewSub.ItemLinks.Add(BarItemNewSymbolScheme);

			// Добавляем пункт создания новых мнемосхем на группу приборов
			ImagesMenu.InsertImage(Properties.Resources.SymbolSchemaGroup_16_16, "SymbolSchemaGroup_16_16", typeof(Properties.Resources), ImagesMenu.Images.Count);
			BarItemNewSymbolSchemeGroup = new DevExpress.XtraBars.BarButtonItem(BarManager, "Добавить мнемосхему на группу приборов", ImagesMenu.Images.Count - 1);
			BarItemNewSymbolSchemeGroup.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, "SymbolSchemeGroup");
			BarItemNewSymbolSchemeGroup.ItemClick += BarMenuItemClick;
			BarItemNewSub.ItemLinks.Add(BarItemNewSymbolSchemeGroup);

			// The "Edit" marker makes Open launch symbol schemes in edit mode, unlike Run.
			BarItemOpen.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, "Edit");

			// Объекты должны быть не ниже.... (нужно для правильной сортировки).
			nodeTypeOrders.Add(typeof(DbSet), nodeTypeOrders.Count);
			nodeTypeOrders.Add(typeof(DbSymbolScheme), nodeTypeOrders.Count);

			// Узлы должны быть не ниже.... (нужно для правильной сортировки).
			nodeValueOrders.Add("По модели прибора", nodeValueOrders.Count);
			nodeValueOrders.Add("По группе приборов", nodeValueOrders.Count);
			nodeValueOrders.Add("Теплосчетчики", nodeValueOrders.Count);
			nodeValueOrders.Add("Расходомеры", nodeValueOrders.Count);
			nodeValueOrders.Add("Газовые корректоры", nodeValueOrders.Count);
			nodeValueOrders.Add("Электроучет", nodeValueOrders.Count);
			nodeValueOrders.Add("Разные", nodeValueOrders.Count);

			RemoveEmptyNodes = true;

			ColumnName = TreeListControl.Columns.Add();
			ColumnName.Name = "ColumnName";
			ColumnName.Caption = "Наименование";
			ColumnName.Visible = true;
			// The custom sort mode routes ordering through TreeListControl_CompareNodeValues, and
			// user sorting is turned off so this order stays fixed.
			ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			ColumnName.SortOrder = SortOrder.Ascending;
			ColumnName.OptionsColumn.AllowSort = false;
			ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
			TreeListControl.CompareNodeValues += TreeListControl_CompareNodeValues;

			imagesTree.AddImage(imageSet, "EquipType_Set_16x16_Shortcut");
			// AddImage appends, so the index is taken right after each add.
			setShortcutIndex = imagesTree.Images.Count - 1;
			imagesTree.AddImage(imageSymSch, "SymbolSchemaReal_16x16_Shortcut");
			SymbolSchemeShortcutIndex = imagesTree.Images.Count - 1;
		}

		/// <summary>
		/// Orders two sibling nodes by their tags. When both tags have the same type and both are
		/// rank-table keys (folder captions), their ranks decide; for example "Теплосчетчики" (2)
		/// comes before "Разные" (6). Otherwise the displayed names are compared ignoring case.
		/// When the tag types differ, the type ranks decide: a DbSet (0) precedes a DbSymbolScheme
		/// (1), and two unranked types both get 2 and compare equal. If either tag is null,
		/// e.Result is left unchanged.
		/// </summary>
		void TreeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e)
		{
			if (e.Node1.Tag != null && e.Node2.Tag != null)
			{
				if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
				{
					int order1;
					int order2;

					if (nodeValueOrders.TryGetValue(e.Node1.Tag, out order1) &&
						nodeValueOrders.TryGetValue(e.Node2.Tag, out order2))
					{
						e.Result = order1.CompareTo(order2);
					}
					else
					{
						// NodeValue is cast to string, which relies on ColumnName being an unbound
						// string column.
						e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
					}
				}
				else
				{
					int order1;
					int order2;

					if (!nodeTypeOrders.TryGetValue(e.Node1.Tag.GetType(), out order1))
						order1 = nodeTypeOrders.Count;
					if (!nodeTypeOrders.TryGetValue(e.Node2.Tag.GetType(), out order2))
						order2 = nodeTypeOrders.Count;

					e.Result = order1.CompareTo(order2);
				}
			}
		}

		/// <summary>
		/// Creates the session only once. A UnitOfWork passed in Params is reused and flagged
		/// SessionDontDispose; otherwise a new unit of work is created. The control then subscribes
		/// to data events and lists the DbSet and DbSymbolScheme class infos it reacts to.
		/// </summary>
		protected override void OnCreateSession()
		{
			if (Session == null)
			{
				var paramUow = Params.Objects.FirstOrDefault(c => c is DevExpress.Xpo.UnitOfWork) as DevExpress.Xpo.UnitOfWork;
				if (paramUow != null)
				{
					Session = paramUow;
					SessionDontDispose = true;
				}
				else
				{
					Session = VspClient.Default.CreateUnitOfWork(true);
				}

				VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ViewList);
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSet)));
				SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSymbolScheme)));
			}
		}

		/// <summary>
		/// Loads the tree only once. IsDataLoaded is set only at the very end, so the flag stays
		/// false if any earlier step throws.
		/// </summary>
		protected override void OnLoadData()
		{
			if (IsDataLoaded)
				return;

			OnCreateSession();

			// Запрос моделей приборов из БД
			var dbEquipTypes = Session.Query<DbEquipType>().ToArray().Where(it => (EquipTypeCodeEnum)it.Code != ObvaTo.Data.EquipTypeCodeEnum.None).ToDictionary(it => (EquipTypeCodeEnum)it.Code);

			// Запрос наборов
			var dbSetGroups = StatusInfo.Default.GetDbSets(Session).Where(it => it.AvailableForAll || (SetTypeEnum)it.Type == SetTypeEnum.EquipGroup).ToList();

			// Запрос мнемосхем
			var dbSymbolSchemeGroups = StatusInfo.Default.GetDbSymbolSchemes(Session).Where(it => it.AvailableForAll || (SymbolSchemePurposeGroupEnum)it.PurposeGroup == SymbolSchemePurposeGroupEnum.Group).ToList();

			var commonProperties = CommonProperties.FromDb(Session);

			// Создание словаря: Ключ - класификатор прибора, Значение - массив моделий приборов объявленных в ПО.
			var equipTypeMakersDict =
				EquipTypeHelper.EquipTypeMakers.Values
				.Where(it => it.State == UsageStateEnum.Used || (commonProperties.AllowDebugEquips && it.State == UsageStateEnum.Obsolete))
				.GroupBy(it => it.Purpose)
				.ToDictionary(it => it.Key, it => it.ToArray());


			// The unbound load brackets all node creation and is closed by EndUnboundLoad below.
			TreeListControl.BeginUnboundLoad();

			// The node tag and the caption are the same string, which is how the comparer and
			// OnSelectionChanged recognise folders.
			nodeListsOfEquipType = TreeListControl.ObjectNodes.Add("По модели прибора", null, 3, "По модели прибора");

			// A purpose folder is created only when at least one model of that purpose is present,
			// so its field may stay null.
			foreach (var pair in equipTypeMakersDict)
			{
				switch (pair.Key)
				{
					case EquipTypePurposeEnum.Calorimetry:
						nodeListsOfHeatMeters = TreeListControl.ObjectNodes.Add("Теплосчетчики", nodeListsOfEquipType, 6, "Теплосчетчики");
						FillSetNodesByEquipType(nodeListsOfHeatMeters, pair.Value, dbEquipTypes);
						break;

					case EquipTypePurposeEnum.FlowMeasurement:
						nodeListsOfFlowMeters = TreeListControl.ObjectNodes.Add("Расходомеры", nodeListsOfEquipType, 7, "Расходомеры");
						FillSetNodesByEquipType(nodeListsOfFlowMeters, pair.Value, dbEquipTypes);
						break;

					case EquipTypePurposeEnum.GasCorrectors:
						nodeListsOfGasMeters = TreeListControl.ObjectNodes.Add("Газовые корректоры", nodeListsOfEquipType, 8, "Газовые корректоры");
						FillSetNodesByEquipType(nodeListsOfGasMeters, pair.Value, dbEquipTypes);
						break;

					case EquipTypePurposeEnum.Electricity:
						nodeListsOfElectricityMeters = TreeListControl.ObjectNodes.Add("Электроучет", nodeListsOfEquipType, 9, "Электроучет");
						FillSetNodesByEquipType(nodeListsOfElectricityMeters, pair.Value, dbEquipTypes);
						break;

					// All other purposes share one "Разные" folder, created on first use.
					default:
						if (nodeListsOfAnothers == null)
							nodeListsOfAnothers = TreeListControl.ObjectNodes.Add("Разные", nodeListsOfEquipType, 10, "Разные");
						FillSetNodesByEquipType(nodeListsOfAnothers, pair.Value, dbEquipTypes);
						break;
				}
			}

			nodeSetsByEquipGroup = TreeListControl.ObjectNodes.Add("По группе приборов", null, 3, "По группе приборов");
			// Items for which GetParentNode returns null are skipped rather than shown at the
			// root.
			foreach (var dbSet in dbSetGroups)
			{
				if (GetParentNode(dbSet) != null)
					UpdateObjectNode(dbSet);
			}

			foreach (var dbSchSym in dbSymbolSchemeGroups)
			{
				if (GetParentNode(dbSchSym) != null)
					UpdateObjectNode(dbSchSym);
			}

			nodeListsOfEquipType.Expanded = true;
			TreeListControl.EndUnboundLoad();
			TreeListControl.ForceInitialize();

			TreeListControl.BestFitColumns();
			TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);

			SubscribeToUserObjectsChanged();

			IsDataLoaded = true;
		}

		/// <summary>
		/// Adds one node per model under the purpose folder. Each node is keyed by its DbEquipType
		/// so that GetParentNode can later find it by EquipTypeId, and it gets icon 2 and the
		/// model's display name. Throws if a model declared in code has no database row with its
		/// code.
		/// </summary>
		private void FillSetNodesByEquipType(DevExpress.XtraTreeList.Nodes.TreeListNode parent, EquipTypeInfoMaker[] equipTypeMakers, Dictionary<EquipTypeCodeEnum, DbEquipType> equipTypes)
		{
			foreach (var maker in equipTypeMakers)
			{
				DbEquipType dbEquipType;

				if (!equipTypes.TryGetValue(maker.Code, out dbEquipType))
					throw new Exception(string.Format("Не удалось получить описание модели прибора\"{0}\" из базы данных", maker.Name));

				TreeListControl.ObjectNodes.Add(dbEquipType, parent, 2, maker.Name);
			}
		}

		/// <summary>
		/// Group sets get icon 12 and group schemes icon 13 from the designer list, and all other
		/// sets and schemes get the shortcut icons added in the constructor. Other object types
		/// leave the settings unchanged.
		/// </summary>
		protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node = null, TreeListNode parentNode = null)
		{
			var dbSet = obj as DbSet;
			if (dbSet != null)
			{
				settings.ImageIndex = (SetTypeEnum)dbSet.Type == SetTypeEnum.EquipGroup ? 12 : setShortcutIndex;
				settings.Name = dbSet.Name;
				return;
			}

			var dbSchSym = obj as DbSymbolScheme;
			if (dbSchSym != null)
			{
				settings.ImageIndex = (SymbolSchemePurposeGroupEnum)dbSchSym.PurposeGroup == SymbolSchemePurposeGroupEnum.Group ? 13 : SymbolSchemeShortcutIndex;
				settings.Name = dbSchSym.Name;
				return;
			}
		}

		/// <summary>
		/// Removes the node keyed by the deleted object.
		/// </summary>
		protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
		{
			TreeListControl.ObjectNodes.Remove(objectInfo.Object);
		}

		/// <summary>
		/// Re-applies the load rules to a changed set or scheme. The item must be allowed for this
		/// user by StatusInfo, must pass the open-to-all or group filter, and must have a parent
		/// node; its node is then added or refreshed through UpdateObjectNode. If any test fails,
		/// the node is removed, so an item that loses eligibility disappears. Other types are
		/// ignored.
		/// </summary>
		protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
		{
			var dbSet = objectInfo.Object as DbSet;
			if (dbSet != null)
			{
				if (StatusInfo.Default.IsAllowedSet(dbSet.Id))
				{
					if (dbSet.AvailableForAll || (SetTypeEnum)dbSet.Type == SetTypeEnum.EquipGroup)
					{
						if (GetParentNode(dbSet) != null)
						{
							UpdateObjectNode(objectInfo.Object);
							return;
						}
					}
				}

				TreeListControl.ObjectNodes.Remove(objectInfo.Object);
				return;
			}

			var dbSchSym = objectInfo.Object as DbSymbolScheme;
			if (dbSchSym != null)
			{
				if (StatusInfo.Default.IsAllowedSymbolScheme(dbSchSym.Id))
				{
					if (dbSchSym.AvailableForAll || (SymbolSchemePurposeGroupEnum)dbSchSym.PurposeGroup == SymbolSchemePurposeGroupEnum.Group)
					{
						if (GetParentNode(dbSchSym) != null)
						{
							UpdateObjectNode(objectInfo.Object);
							return;
						}
					}
				}

				TreeListControl.ObjectNodes.Remove(objectInfo.Object);
				return;
			}
		}

		/// <summary>
		/// Chooses where an item belongs. An item that is open to all and has a model id goes under
		/// that model's node, even if it is also a group item, because that test comes first.
		/// Otherwise a group item goes under the group folder. Anything else yields null, which the
		/// callers here treat as not shown.
		/// </summary>
		private TreeListNode GetParentNode(object obj)
		{
			// Поиск родительского узла
			TreeListNode result = null;

			var dbSet = obj as DbSet;
			if (dbSet != null)
			{
				// sets by equip type
				if (dbSet.AvailableForAll && dbSet.EquipTypeId != null)
					result = TreeListControl.ObjectNodes[dbSet.EquipTypeId];

				// sets by equip group
				else if ((SetTypeEnum)dbSet.Type == SetTypeEnum.EquipGroup)
					result = nodeSetsByEquipGroup;
			}
			else
			{
				var dbSchSym = obj as DbSymbolScheme;
				if (dbSchSym != null)
				{
					// symbol schemes by equip type
					if (dbSchSym.AvailableForAll && dbSchSym.EquipTypeId != null)
						result = TreeListControl.ObjectNodes[dbSchSym.EquipTypeId];

					// symbol schemes by equip group
					else if ((SymbolSchemePurposeGroupEnum)dbSchSym.PurposeGroup == SymbolSchemePurposeGroupEnum.Group)
						result = nodeSetsByEquipGroup;
				}
			}

			return result;
		}

		/// <summary>
		/// Lets the base UpdateObjectNode place sets and schemes where GetParentNode chooses; other
		/// types keep the parent passed in.
		/// </summary>
		protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
		{
			if (obj is DbSet || obj is DbSymbolScheme)
			{
				parentNode = GetParentNode(obj);
			}
		}

		/// <summary>
		/// Each branch first demands the needed right and throws if the user lacks it. New and Open
		/// set e.Handled only when they actually open an editor or viewer.
		/// </summary>
		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			switch (e.Action.ActionType)
			{
				case VspDataControlActionEnum.ItemNew:
					VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SchemesAndSetsEdit);
					var fo = TreeListControl.GetFocusedObject();
					if (Equals(e.Action.UserObject, "Set"))
					{
						// New per-model items need the focused object to be exactly a DbEquipType;
						// the model and "AvailibleForAll" are passed to the editor.
						if (fo != null && fo.GetType() == typeof(DbEquipType))
						{
							VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, fo, "AvailibleForAll");
							e.Handled = true;
						}
					}
					else if (Equals(e.Action.UserObject, "SetGroup"))
					{
						// Group items can be created only while the group folder itself is
						// focused.
						if (TreeListControl.FocusedNode == nodeSetsByEquipGroup)
						{
							VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, SetTypeEnum.EquipGroup);
							e.Handled = true;
						}
					}
					else if (Equals(e.Action.UserObject, "SymbolScheme"))
					{
						if (fo != null && fo.GetType() == typeof(DbEquipType))
						{
							SymbolSchemeHelper.OpenEditor(ParentForm, SetTypeEnum.Single, fo, "AvailibleForAll");
							e.Handled = true;
						}
					}
					else if (Equals(e.Action.UserObject, "SymbolSchemeGroup"))
					{
						if (TreeListControl.FocusedNode == nodeSetsByEquipGroup)
						{
							SymbolSchemeHelper.OpenEditor(ParentForm, SetTypeEnum.EquipGroup);
							e.Handled = true;
						}
					}
					break;

				case VspDataControlActionEnum.ItemOpen:
					VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SchemesAndSetsView);
					var obj = TreeListControl.GetFocusedObject();
					if (obj != null)
					{
						if (obj is DbSet)
						{
							VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, obj);
							e.Handled = true;
						}
						else
						{
							var dbSchSym = obj as DbSymbolScheme;
							if (dbSchSym != null)
							{
								// The third argument is true only for the Open item, which is
								// tagged "Edit".
								SymbolSchemeHelper.OpenSymbolScheme(dbSchSym, null, Equals(e.Action.UserObject, "Edit"));
								e.Handled = true;
							}
						}
					}
					break;

				case VspDataControlActionEnum.ItemDelete:
					VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.SchemesAndSetsEdit);
					var fo2 = TreeListControl.GetFocusedObject();
					if (fo2 != null)
					{
						var fot = fo2.GetType();
						// Only sets and schemes can be deleted, so folders and models are ignored.
						// The list is built from the focused object, and confirmation is asked
						// before deletion.
						if (fot == typeof(DbSet) || fot == typeof(DbSymbolScheme))
						{
							VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, VspFormCommonHelper.GetObjectsToDelete(fo2), "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
						}
					}
					break;
			}
		}

		/// <summary>
		/// Derives menu visibility from the focused node and the user's rights. While in getting
		/// mode, or with nothing focused, all flags stay false and every item is hidden.
		/// </summary>
		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			var canRunSymbolScheme = false;
			var canCreateNew = false;
			var canCreateNewGroup = false;
			var canOpen = false;
			var canDelete = false;

			if (!e.IsGettingMode && e.FocusedObject != null)
			{
				if (e.FocusedObject is DbEquipType)
				{
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsEdit))
						canCreateNew = true;
				}
				else if (Equals(e.FocusedObject, "По группе приборов"))
				{
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsEdit))
						canCreateNewGroup = true;
				}
				else if (e.FocusedObject is DbSet)
				{
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsView))
						canOpen = true;
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsEdit))
						canDelete = true;
				}
				else if (e.FocusedObject is DbSymbolScheme)
				{
					// For a scheme, Run needs view rights, Open needs both view and edit rights,
					// and Delete needs edit rights.
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsView))
					{
						canRunSymbolScheme = true;
						if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsEdit))
							canOpen = true;
					}
					if (VspClient.Default.UserRights.Allow(UserRightEnum.SchemesAndSetsEdit))
						canDelete = true;
				}
			}

			e.BarSettings[BarItemRun] = BarSetting.SetVisibility(canRunSymbolScheme);
			// The New submenu shows if either pair of entries is visible; the set and scheme
			// entries share one flag per pair.
			e.BarSettings[BarItemNewSub] = BarSetting.SetVisibility(canCreateNew || canCreateNewGroup);
			e.BarSettings[BarItemNewSet] = e.BarSettings[BarItemNewSymbolScheme] = BarSetting.SetVisibility(canCreateNew);
			e.BarSettings[BarItemNewSetGroup] = e.BarSettings[BarItemNewSymbolSchemeGroup] = BarSetting.SetVisibility(canCreateNewGroup);
			e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(canOpen);
			e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(canDelete);
		}

		/// <summary>
		/// Releases the designer components, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		// Код для поддержки конструктора
		private System.ComponentModel.IContainer components;
		private DevExpress.Utils.ImageCollection imagesTree;

		/// <summary>
		/// Designer setup of imagesTree. Images 0 to 13 hold the fixed indices used elsewhere in
		/// this class: 3 for root folders, 6 to 10 for purpose folders, 2 for models, and 12 and 13
		/// for group items.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlSetsAndSymbolSchemesTree));
			this.imagesTree = new DevExpress.Utils.ImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.imagesTree)).BeginInit();
			this.SuspendLayout();
			// 
			// imagesTree
			// 
			this.imagesTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesTree.ImageStream")));
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_SystemNode_16x16, "EquipType_SystemNode_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
			this.imagesTree.Images.SetKeyName(0, "EquipType_SystemNode_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
			this.imagesTree.Images.SetKeyName(1, "EquipType_Group_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
			this.imagesTree.Images.SetKeyName(2, "EquipType_Common_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_RootFolder_16x16, "EquipType_RootFolder_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
			this.imagesTree.Images.SetKeyName(3, "EquipType_RootFolder_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_List_16x16, "EquipType_List_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
			this.imagesTree.Images.SetKeyName(4, "EquipType_List_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16, "EquipType_Set_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
			this.imagesTree.Images.SetKeyName(5, "EquipType_Set_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_HeatMeter_16x16, "Purpose_HeatMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
			this.imagesTree.Images.SetKeyName(6, "Purpose_HeatMeter_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_FlowMeter_16x16, "Purpose_FlowMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
			this.imagesTree.Images.SetKeyName(7, "Purpose_FlowMeter_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_GasMeter_16x16, "Purpose_GasMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
			this.imagesTree.Images.SetKeyName(8, "Purpose_GasMeter_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_ElectricityMeter_16x16, "Purpose_ElectricityMeter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
			this.imagesTree.Images.SetKeyName(9, "Purpose_ElectricityMeter_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Purpose_Another_16x16, "Purpose_Another_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 10);
			this.imagesTree.Images.SetKeyName(10, "Purpose_Another_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.SymbolSchemaReal_16x16, "SymbolSchemaReal_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 11);
			this.imagesTree.Images.SetKeyName(11, "SymbolSchemaReal_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_SetGroup_16x16, "EquipType_SetGroup_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 12);
			this.imagesTree.Images.SetKeyName(12, "EquipType_SetGroup_16x16");
			this.imagesTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.SymbolSchemaGroup_16_16, "SymbolSchemaGroup_16_16", typeof(global::ObvaTo.Forms.Properties.Resources), 13);
			this.imagesTree.Images.SetKeyName(13, "SymbolSchemaGroup_16_16");
			// 
			// VspDataControlSetsAndSymbolSchemesTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ImagesTree = this.imagesTree;
			this.Name = "VspDataControlSetsAndSymbolSchemesTree";
			((System.ComponentModel.ISupportInitialize)(this.imagesTree)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
