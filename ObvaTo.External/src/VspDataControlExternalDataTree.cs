//HintName: Forms/External/VspDataControlExternalDataTree.cs
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ArchiveExchange;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ExternalModel;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;

namespace ObvaTo.External
{
    /// <summary>
    /// A tree control that shows an import job's external data (addresses, nodes, measure schemes,
    /// system nodes, connection groups and equipment) with check boxes, a note column and a fixed
    /// sort order. OnLoadData takes the ImportJob from Params, matches groups and equipment against
    /// database records read through the session, and adds every object through UpdateObjectNode.
    /// The overrides OnUpdateObjectNode and OnFillObjectNodeSettings choose each node's parent and
    /// its icon, name and note. Two folder nodes created first at load serve as roots for objects
    /// that have no other parent. GetRemovableObjects expands the checked equipment, group and
    /// scheme nodes into the set of objects they depend on, drops those with errors, and marks the
    /// rest active.
    /// </summary>
    public class VspDataControlExternalDataTree : VspDataControlTree
    {
        /// <summary>
        /// Полный конфиг
        /// </summary>
        private ImportJob externalConfigFull;

        /// <summary>
        /// Сортировка типов
        /// </summary>
        private readonly Dictionary<Type, int> sortTypes = new Dictionary<Type, int>();

        /// <summary>
        /// Сортировка по типам данных внешних протоколов 
        /// </summary>
        private readonly Dictionary<object, int> sortExternalTypes = new Dictionary<object, int>();

        /// <summary>
        /// Root folder for the log channel. As a dictionary key it ranks first among the folders,
        /// and addresses or nodes without an owning address are placed under its node.
        /// </summary>
        private readonly TreeFolder logChannel = new TreeFolder("");

        /// <summary>
        /// Folder key ranked second in the folder sort order.
        /// </summary>
        private readonly TreeFolder logger = new TreeFolder("");

        /// <summary>
        /// Root folder whose node holds every system node; it ranks third among the folders.
        /// </summary>
        private readonly TreeFolder errorsChannel = new TreeFolder("");

        /// <summary>
        /// Folder key ranked fourth in the folder sort order.
        /// </summary>
        private readonly TreeFolder errors = new TreeFolder("");

        /// <summary>
        /// Tree node of logChannel, created in OnLoadData before any object that may need it as a
        /// parent; OnVisibleNode keeps it visible under any filter.
        /// </summary>
        private TreeListNode logChannelNode;

        /// <summary>
        /// Tree node of errorsChannel; OnUpdateObjectNode returns it as the parent of every
        /// SystemNode, so it must exist before system nodes are added.
        /// </summary>
        private TreeListNode errorNode;

        /// <summary>
        /// Maps a measure scheme's system type to a position in the tree image collection filled in
        /// InitializeComponent; unmapped types fall back to index 7 in OnFillObjectNodeSettings.
        /// </summary>
        private readonly Dictionary<SchemeSystemTypeEnum, int> scemeTypesIconDictionary = new Dictionary<SchemeSystemTypeEnum, int>();

        /// <summary>
        /// Settings button shown in both the toolbar and the popup menu; its tag sends clicks to
        /// OnAction as "MenuSettingsClick".
        /// </summary>
        protected BarButtonItem BarItemSettings { get; private set; }

        protected BarButtonItem BarItemExpandAll { get; private set; }

        protected BarButtonItem BarItemCollapseAll { get; private set; }

        /// <summary>
        /// Колонка примечания
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeListColumn ColumnNote { get; protected set; }

        /// <summary>
        /// Hides the base create, open and delete commands, adds the settings, collapse and expand
        /// items, sets the sort ranks and icon map, and adds a custom-sorted name column and a note
        /// column.
        /// </summary>
        public VspDataControlExternalDataTree()
        {
            InitializeComponent();

            // Добавляем новые пункты
            BarManager.ForceLinkCreate();
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;

            int linkIndex = 0;
            // The image is appended, so after the add its index is Count - 1; that index is what
            // the settings button uses.
            ImagesMenu.AddImage(VspFormsResources.Equip_Settings);
            BarItemSettings = new BarButtonItem(BarManager, "", ImagesMenu.Images.Count - 1);
            // The method name in the tag must match a branch in OnAction, otherwise the click does
            // nothing.
            BarItemSettings.Tag = new VspDataControlAction(VspDataControlActionEnum.CallMethod, "MenuSettingsClick");
            BarItemSettings.ItemClick += BarMenuItemClick;
            // Settings goes to position 0 of both menus; collapse and expand follow at popup
            // positions 1 and 2.
            MenuBar.ItemLinks.Insert(linkIndex, BarItemSettings);
            MenuPopup.ItemLinks.Insert(linkIndex, BarItemSettings);
            linkIndex++;

            BarItemCollapseAll = new BarButtonItem(BarManager, "", -1);
            BarItemCollapseAll.Tag = new VspDataControlAction(VspDataControlActionEnum.CallMethod, "MenuCollapseAllClick");
            BarItemCollapseAll.ItemClick += BarMenuItemClick;
            MenuPopup.ItemLinks.Insert(linkIndex, BarItemCollapseAll);
            linkIndex++;

            BarItemExpandAll = new BarButtonItem(BarManager, "", -1);
            BarItemExpandAll.Tag = new VspDataControlAction(VspDataControlActionEnum.CallMethod, "MenuExpandAllClick");
            BarItemExpandAll.ItemClick += BarMenuItemClick;
            MenuPopup.ItemLinks.Insert(linkIndex, BarItemExpandAll);

            // отделяем группы пунктов
            List<BarItemLink> groupLinks = new List<BarItemLink>();
            // The filter and collapse-all links each start a new group, so a separator appears
            // before them.
            groupLinks.AddRange(BarItemFilter.Links.Cast<BarItemLink>());
            groupLinks.AddRange(BarItemCollapseAll.Links.Cast<BarItemLink>());
            foreach (BarItemLink link in groupLinks)
            {
                link.BeginGroup = true;
            }

            // добавляем типы и порядок их сортировки
            sortTypes.Add(typeof(TreeFolder), sortTypes.Count);
            // Ranks for siblings of different types: TreeFolder 0, SystemNode 1, ConnectionGroup
            // 2, IExternalEquip 3, Address 4, IExternalNode 5, MeasureScheme 6. Any other type
            // gets 7 in the comparer.
            sortTypes.Add(typeof(SystemNode), sortTypes.Count);
            sortTypes.Add(typeof(ConnectionGroup), sortTypes.Count);
            sortTypes.Add(typeof(IExternalEquip), sortTypes.Count);
            sortTypes.Add(typeof(Address), sortTypes.Count);
            sortTypes.Add(typeof(IExternalNode), sortTypes.Count);
            sortTypes.Add(typeof(MeasureScheme), sortTypes.Count);

            // добавляем типы, и присваиваем им порядок
            sortExternalTypes.Add(logChannel, sortExternalTypes.Count);
            // Keyed by the folder objects themselves, so two folder siblings are ordered by rank 0
            // to 3 rather than by name.
            sortExternalTypes.Add(logger, sortExternalTypes.Count);
            sortExternalTypes.Add(errorsChannel, sortExternalTypes.Count);
            sortExternalTypes.Add(errors, sortExternalTypes.Count);

            // добавляем иконки для схем ОПУ
            scemeTypesIconDictionary[SchemeSystemTypeEnum.Undefined] = 8;
            // Values are positions in the tree image collection, and several scheme types share
            // one icon; for example, Undefined and AvrInputMixed both use 8.
            scemeTypesIconDictionary[SchemeSystemTypeEnum.Avr] = 9;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.Input] = 10;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.AvrInputMixed] = 8;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.AvrSwitch] = 9;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.InputSwitch] = 10;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.Ups] = 11;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.EquipExitControl] = 12;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.EquipEntranceControl] = 13;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.FuncGroup] = 14;
            scemeTypesIconDictionary[SchemeSystemTypeEnum.FuncGroupUnion] = 15;

            // Обновляем ссылку на колонку имени
            ColumnName = TreeListControl.Columns.Add();
            // The name column replaces the base reference. Its Custom sort mode sends all ordering
            // through the CompareNodeValues handler below, and the user cannot change it.
            ColumnName.Caption = "Объект";
            ColumnName.Visible = true;
            ColumnName.SortMode = ColumnSortMode.Custom; // пользовательская сортировка
            ColumnName.SortOrder = SortOrder.Ascending; // сортировать с начала по возрастанию
            ColumnName.OptionsColumn.AllowSort = false; // пользователь не может выбирать сортировку
            ColumnName.MinWidth = 200;

            // Добавляем колонку комментариев
            ColumnNote = TreeListControl.Columns.Add();
            ColumnNote.Caption = "Примечание";
            ColumnNote.Visible = true;
            ColumnNote.OptionsColumn.AllowSort = false; // пользователь не может выбирать сортировку
            ColumnNote.MinWidth = 200;

            // Добавляем чекбоксы
            TreeListControl.OptionsView.ShowCheckBoxes = true;
            TreeListControl.OptionsView.AutoWidth = false; // Расширять колонки на всю ширину просмотра дерева
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;
            TreeListControl.OptionsSelection.MultiSelect = true;
            TreeListControl.CompareNodeValues += (s, e) =>
                {
                    // Siblings of the same runtime type are ordered by rank when both are ranked
                    // folders; otherwise they are ordered by their displayed cell values compared
                    // with StringHelper.CompareIC. The cast expects string cell values.
                    if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType())
                    {
                        // сравнения одного типа, компарим по порядку сортировки
                        int n1Sort;
                        int n2Sort;
                        if (sortExternalTypes.TryGetValue(e.Node1.Tag, out n1Sort)
                            && sortExternalTypes.TryGetValue(e.Node2.Tag, out n2Sort))
                        {
                            // Example: logChannel (rank 0) against errorsChannel (rank 2) gives a
                            // negative result, so the log folder comes first.
                            e.Result = n1Sort.CompareTo(n2Sort);
                        }
                        else
                        {
                            e.Result = StringHelper.CompareIC((string) e.NodeValue1, (string) e.NodeValue2);
                        }
                    }
                    else
                    {
                        int n1Sort;
                        // Siblings of different types are ordered by the rank of their exact
                        // runtime type; for example, a TreeFolder (0) against a MeasureScheme (6)
                        // puts the folder first.
                        if (!sortTypes.TryGetValue(e.Node1.Tag.GetType(), out n1Sort))
                        {
                            // An unlisted type gets the count (7), so it sorts after all listed
                            // types; two different unlisted types compare as equal.
                            n1Sort = sortTypes.Count;
                        }

                        int n2Sort;
                        if (!sortTypes.TryGetValue(e.Node2.Tag.GetType(), out n2Sort))
                        {
                            n2Sort = sortTypes.Count;
                        }

                        e.Result = n1Sort.CompareTo(n2Sort);
                    }
                };

            TreeListControl.MultiCheck = true;
            TreeListControl.BeforeCheckNode += (s, e) =>
                {
                    // A disabled node refuses the check altogether.
                    if (!TreeListControl.GetEnableNode(e.Node))
                    {
                        e.CanCheck = false;
                        return;
                    }

                    // The recursive check propagation runs between BeginUpdate and EndUpdate, so
                    // the tree redraws once after all affected nodes change.
                    TreeListControl.BeginUpdate();
                    TreeListControl.SetCheckStateWithRecursion(e);
                    TreeListControl.EndUpdate();
                };
        }

        protected override void OnLoadData()
        {
            if (Session == null)
            {
                // The session is created only on the first load and is kept for later reloads.
                Session = VspClient.Default.CreateUnitOfWork(true); // never reset! important for create note
            }

            // Cleared so that a reload without an ImportJob in Params throws instead of reusing
            // the previous config.
            externalConfigFull = null;

            // If Params holds several ImportJob objects, the last one wins.
            foreach (object configObj in Params.Objects)
            {
                if (configObj is ImportJob)
                {
                    externalConfigFull = (ImportJob) configObj;
                }
            }

            if (externalConfigFull == null)
            {
                throw new ArgumentNullException(@"Конфигурационный файл протоколов не загружен");
            }

            // All group connections and equipment are read into lists once; the matching calls
            // below then search these lists for each object.
            List<DbGroupConnection> groupConnections = Session.Query<DbGroupConnection>().ToList();
            List<DbEquip> equips = Session.Query<DbEquip>().ToList();
            // ClearNodes inside an unbound load rebuilds the whole tree on every load;
            // EndUnboundLoad below closes the batch.
            TreeListControl.BeginUnboundLoad();
            TreeListControl.ClearNodes();

            // Both folder nodes must be created before any object, because OnUpdateObjectNode
            // returns them as the parents of system nodes and of address-less addresses and nodes.
            logChannelNode = UpdateObjectNode(logChannel);
            errorNode = UpdateObjectNode(errorsChannel);

            // Missing parents are created on demand, so an address, node or scheme is placed
            // correctly even if its owner appears later in the dictionary.
            foreach (Address address in externalConfigFull.ExternalData.Addresses.Values)
            {
                UpdateObjectNode(address);
            }

            foreach (IExternalNode node in externalConfigFull.ExternalData.Nodes.Values)
            {
                UpdateObjectNode(node);
            }

            foreach (MeasureScheme measureScheme in externalConfigFull.ExternalData.MeasureSchemes.Values)
            {
                UpdateObjectNode(measureScheme);
            }

            if (logChannelNode != null)
                logChannelNode.Expanded = true;

            TreeListNode systemNode = null;
            foreach (var systemNodeItem in externalConfigFull.ExternalData.SystemNodes.Values)
            {
                var systemNodeItemTmp = systemNodeItem;
                systemNode = UpdateObjectNode(systemNodeItemTmp);
                // Only the groups whose system node has this Id are processed; the filtered groups
                // are copied to an array before the loop.
                foreach (
                    ConnectionGroup externalGroupConnection in
                        externalConfigFull.ExternalData.GroupConnections.Values.Where(c => c.SystemNode.Id == systemNodeItemTmp.Id)
                            .ToArray())
                {
                    // заполняем GroupConnection
                    externalGroupConnection.ParamControl = ArchiveExchangeConnection.FindGroupConnection(groupConnections, externalGroupConnection);

                    // A group that is alone and has exactly one equipment gets no node of its own,
                    // and that equipment hangs directly under the system node. This rule must
                    // match the one in OnUpdateObjectNode.
                    if (!externalGroupConnection.IsAlone || externalGroupConnection.Equips.Count != 1)
                    {
                        UpdateObjectNode(externalGroupConnection);
                    }
                    foreach (IExternalEquip equip in externalGroupConnection.Equips)
                    {
                        // The matched DbEquip becomes ParamControl, which supplies the note column
                        // text.
                        equip.ParamControl = ArchiveExchangeConnection.FindMatchingEquip(equips, equip);
                        UpdateObjectNode(equip);
                    }
                }
                // Each system node is expanded right after its groups and equipment are added.
                if (systemNode != null)
                    systemNode.Expanded = true;
            }

            if (errorNode != null)
                errorNode.Expanded = true;
            TreeListControl.EndUnboundLoad();
            TreeListControl.ForceInitialize();
            // Sizes the columns to their content once all nodes exist.
            TreeListControl.BestFitColumns(false);

            // If the first node already has focus, assigning it again would change nothing, so the
            // selection change is raised directly. With an empty tree both values are null and
            // this branch also runs.
            TreeListNode it = TreeListControl.GetNodeByVisibleIndex(0);
            if (TreeListControl.FocusedNode != it)
            {
                TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
            }
            else
            {
                RaiseSelectionChanged();
            }
        }

        protected override VspTreeListNodeVisibleEnum OnVisibleNode(TreeListNode node, bool isFitFilter)
        {
            // Only the log channel node bypasses the filter; every other node, and null, goes
            // through the base rules.
            if (node == null || node != logChannelNode)
            {
                return base.OnVisibleNode(node, isFitFilter);
            }

            return VspTreeListNodeVisibleEnum.ShowNode; // пропускаем журнал всегда
        }

        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode)
        {
            // Icon and name are chosen by exact runtime type, and the ImageIndex values are
            // positions in the tree image collection. For a type not listed here, these settings
            // are left as they are.
            Type type = obj.GetType();
            if (type == typeof (TreeFolder))
            {
                settings.ImageIndex = 3;
                settings.Name = ((TreeFolder) obj).Name;
            }
            else if (type == typeof (SystemNode))
            {
                settings.ImageIndex = 0;
                settings.Name = ((SystemNode) obj).Name;
            }
            else if (type == typeof (ConnectionGroup))
            {
                settings.ImageIndex = 1;
                settings.Name = ((ConnectionGroup) obj).Name;
            }
            else if (type == typeof (IExternalEquip))
            {
                settings.ImageIndex = 2;
                settings.Name = ((IExternalEquip) obj).Text;
            }
            else if (type == typeof (Address))
            {
                settings.ImageIndex = 1;
                settings.Name = ((Address) obj).Name;
            }
            else if (type == typeof (IExternalNode))
            {
                settings.ImageIndex = 6;
                settings.Name = ((IExternalNode) obj).Name;
            }
            else if (type == typeof (MeasureScheme))
            {
                MeasureScheme ems = (MeasureScheme) obj;
                int imgIndex;
                // A scheme gets the icon of its system type only when the scheme, its info and a
                // mapping all exist; otherwise it gets index 7.
                if (ems.Scheme != null && ems.Scheme.SchemeInfo != null && scemeTypesIconDictionary.TryGetValue(ems.Scheme.SchemeInfo.SystemType, out imgIndex))
                {
                    settings.ImageIndex = imgIndex;
                }
                else
                {
                    settings.ImageIndex = 7;
                }
                settings.Name = ((MeasureScheme) obj).GetName();
            }

            if (type.IsAssignableTo(typeof (ArchiveQuery)))
            {
                ArchiveQuery extBase = (ArchiveQuery) obj;
                // For any ArchiveQuery, an ErrorType above Ok puts the error description in the
                // note, and this takes priority over the matched record.
                if (extBase.ErrorType > ErrorEnum.Ok)
                {
                    settings.ColumnValues[ColumnNote.AbsoluteIndex] = extBase.ErrorType.GetDescription(); // при ошибке выводим её
                    return;
                }

                // Otherwise the note is the matched equipment's full name or the group's name; any
                // other ParamControl type sets the note to null.
                if (extBase.ParamControl != null)
                {
                    string note = null;
                    Type pType = extBase.ParamControl.GetType();
                    if (pType == typeof (DbEquip))
                    {
                        note = ((DbEquip) extBase.ParamControl).FullName;
                    }
                    else if (pType == typeof (DbGroupConnection))
                    {
                        note = ((DbGroupConnection) extBase.ParamControl).Name;
                    }
                    settings.ColumnValues[ColumnNote.AbsoluteIndex] = note;
                }
            }
        }

        /// <summary>
        /// Sets the parent through the ref argument; for any type not handled here, parentNode
        /// stays as the caller passed it.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode)
        {
            // детей смотрим по типу объекта
            if (objType == typeof (SystemNode))
            {
                // Every system node is placed under the errors channel folder.
                parentNode = errorNode;
            }
            else if (objType == typeof (ConnectionGroup))
            {
                ConnectionGroup groupConnection = (ConnectionGroup) obj;
                // A lookup of a missing object gives null, and the parent is then created first
                // through UpdateObjectNode, so parents always exist before their children whatever
                // the load order.
                if ((parentNode = TreeListControl.ObjectNodes[groupConnection.SystemNode]) == null)
                {
                    parentNode = UpdateObjectNode(groupConnection.SystemNode);
                }
            }
            else if (objType == typeof (IExternalEquip))
            {
                ConnectionGroup groupConnection = ((IExternalEquip) obj).GroupConnection;
                // Same alone-with-one-equipment rule as in OnLoadData. If the two rules disagreed,
                // this lookup would create the group node that the load skipped.
                if (groupConnection.IsAlone && groupConnection.Equips.Count == 1)
                {
                    if ((parentNode = TreeListControl.ObjectNodes[groupConnection.SystemNode]) == null)
                    {
                        parentNode = UpdateObjectNode(groupConnection.SystemNode);
                    }
                }
                else
                {
                    if ((parentNode = TreeListControl.ObjectNodes[groupConnection]) == null)
                    {
                        parentNode = UpdateObjectNode(groupConnection);
                    }
                }
            }
            else if ((objType == typeof (Address) || objType == typeof (IExternalNode)))
            {
                // Takes the owning address of an address or a node. Chains are built top-down by
                // recursion: for a node under address B, which is under address A, the code
                // creates A, then B under A, then the node under B.
                Address address = objType == typeof (Address)
                                              ? ((Address) obj).Address
                                              : ((IExternalNode) obj).Address;
                if (address != null)
                {
                    if ((parentNode = TreeListControl.ObjectNodes[address]) == null)
                    {
                        parentNode = UpdateObjectNode(address);
                    }
                }
                else
                {
                    // Objects without an owning address go under the log channel folder.
                    parentNode = logChannelNode;
                }
            }
            else if (objType == typeof (MeasureScheme))
            {
                MeasureScheme ems = (MeasureScheme) obj;
                // A measure scheme is placed under the tree node of its own Node, which is created
                // if missing.
                if ((parentNode = TreeListControl.ObjectNodes[ems.Node]) == null)
                {
                    parentNode = UpdateObjectNode(ems.Node);
                }
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            var actionType = e.Action.ActionType;
            // Only CallMethod actions with a string payload are handled; the strings are the ones
            // set in the button tags in the constructor.
            if (actionType == VspDataControlActionEnum.CallMethod
                && e.Action.UserObject is string)
            {
                string method = (string) e.Action.UserObject;
                if (method == "MenuSettingsClick")
                {
                    // The settings form opens modally, and only after a config has been loaded.
                    if (externalConfigFull != null)
                        VspFormManager.OpenForm<VspFormExternalDataTreeSettings>(ParentForm, VspFormShowTypeEnum.Modal, VspFormReasonTypeEnum.Edit,
                                                                                 externalConfigFull);
                }
                else if (method == "MenuExpandAllClick")
                {
                    TreeListControl.ExpandAll();
                }
                else if (method == "MenuCollapseAllClick")
                {
                    TreeListControl.CollapseAll();
                }
            }
        }

        /// <summary>
        /// Adds obj and every object it depends on to range, with ancestors added before their
        /// dependents; the HashSet keeps a shared ancestor only once. Schemes, groups and equipment
        /// that carry errors add nothing.
        /// </summary>
        private void GetAllSubNodes(ref HashSet<ArchiveQuery> range, ArchiveQuery obj)
        {
            if (obj is Address)
            {
                Address ad = (Address) obj;
                if (ad.Address != null)
                {
                    // The recursion climbs the parent address chain, so each outer address is
                    // added before the inner one.
                    GetAllSubNodes(ref range, ad.Address); // включаем в диапазон верхние объекты
                }

                range.Add(ad);
                return;
            }

            if (obj is IExternalNode)
            {
                IExternalNode nd = (IExternalNode) obj;
                if (nd.Address != null)
                {
                    GetAllSubNodes(ref range, nd.Address); // включаем в диапазон верхние объекты
                }

                range.Add(nd);
                return;
            }

            if (obj is EquipItem)
            {
                EquipItem ei = (EquipItem) obj;
                // The item's equipment and its dependencies go in before the item itself.
                GetAllSubNodes(ref range, ei.Equip); // включаем в диапазон верхние объекты

                range.Add(ei);
                return;
            }

            if (obj is MeasureScheme)
            {
                MeasureScheme ems = (MeasureScheme) obj;
                // A scheme is dropped whole if it, its node, its equipment or its scheme carries
                // an error; nothing is added partially.
                if (ems.ErrorType > ErrorEnum.Ok)
                    return;
                if (ems.Node != null && ems.Node.ErrorType > ErrorEnum.Ok)
                    return;
                if (ems.Equip != null && ems.Equip.ErrorType > ErrorEnum.Ok)
                    return;
                if (ems.Scheme != null && ems.Scheme.ErrorType > ErrorEnum.Ok)
                    return;

                GetAllSubNodes(ref range, ems.Node); // включаем в диапазон верхние объекты
                if (ems.NodeEquip != null)
                {
                    GetAllSubNodes(ref range, ems.NodeEquip); // включаем в диапазон верхние объекты
                }

                if (ems.Scheme != null)
                {
                    range.Add(ems.Scheme);
                }

                // добавляем источники пересчитываемых параметров
                foreach (MeasureSchemeParamEntry mp in ems.Params)
                {
                    // The source equipment of each parameter, with its dependencies, also goes in.
                    if (mp.NodeEquip != null)
                        GetAllSubNodes(ref range, mp.NodeEquip);
                }

                range.Add(ems); // добавляем сам объект
                return;
            }

            if (obj is ConnectionGroup)
            {
                ConnectionGroup egc = (ConnectionGroup) obj;
                // A group is skipped if it or its system node has an error.
                if (egc.ErrorType > ErrorEnum.Ok)
                    return;
                if (egc.SystemNode != null && egc.SystemNode.ErrorType > ErrorEnum.Ok)
                    return;

                // The system node is added directly, without recursion.
                range.Add(egc.SystemNode); // включаем в диапазон верхние объекты
                range.Add(egc); // добавляем сам объект
                return;
            }

            if (obj is IExternalEquip)
            {
                IExternalEquip ee = (IExternalEquip) obj;
                if (ee.ErrorType > ErrorEnum.Ok)
                    return;
                // An equipment under a group with an error is dropped too, even if the equipment
                // itself has no error.
                if (ee.GroupConnection != null && ee.GroupConnection.ErrorType > ErrorEnum.Ok)
                    return;
                if (ee.GroupConnection != null)
                    GetAllSubNodes(ref range, ee.GroupConnection); // включаем в диапазон верхние объекты

                if (ee.EquipType != null)
                {
                    GetAllSubNodes(ref range, ee.EquipType); // включаем в диапазон верхние объекты
                }

                range.Add(ee); // добавляем сам объект
                return;
            }

            range.Add(obj); // добавляем объект
        }

        /// <summary>
        /// Collects equipment, group and scheme nodes in any check state other than Unchecked,
        /// including partly checked ones, and expands them through GetAllSubNodes.
        /// </summary>
        internal HashSet<ArchiveQuery> GetRemovableObjects()
        {
            List<TreeListNode> selectNodes = new List<TreeListNode>();
            ReadOnlyDictionary<object, TreeListNode> nodeObjRO = null;
            // A null result from GetObjectsByType means there are no objects of that type, and the
            // type is skipped.
            if ((nodeObjRO = (ReadOnlyDictionary<object, TreeListNode>) TreeListControl.ObjectNodes.GetObjectsByType(typeof (IExternalEquip))) != null)
                selectNodes.AddRange(nodeObjRO.Values.Where(it => it.CheckState != CheckState.Unchecked));

            if ((nodeObjRO = (ReadOnlyDictionary<object, TreeListNode>) TreeListControl.ObjectNodes.GetObjectsByType(typeof (ConnectionGroup))) != null)
                selectNodes.AddRange(nodeObjRO.Values.Where(it => it.CheckState != CheckState.Unchecked));

            if ((nodeObjRO = (ReadOnlyDictionary<object, TreeListNode>) TreeListControl.ObjectNodes.GetObjectsByType(typeof (MeasureScheme))) != null)
                selectNodes.AddRange(nodeObjRO.Values.Where(it => it.CheckState != CheckState.Unchecked));

            HashSet<Type> dontNeedTypes = new HashSet<Type>();
            dontNeedTypes.Add(typeof (SystemNode));

            HashSet<ArchiveQuery> selectedRange = new HashSet<ArchiveQuery>();
            foreach (TreeListNode it in selectNodes)
            {
                ArchiveQuery virtSel = it.Tag as ArchiveQuery;
                if (virtSel != null)
                {
                    GetAllSubNodes(ref selectedRange, virtSel);
                }
            }

            // All returns true for an empty set, so a set left empty by no selection or by error
            // checks yields an empty result; the same happens when only SystemNode entries remain.
            if (selectedRange.All(it => dontNeedTypes.Contains(it.GetType())))
            {
                return new HashSet<ArchiveQuery>();
            }

            // активируем объекты
            foreach (ArchiveQuery sel in selectedRange)
            {
                // The flag is set on the model objects themselves; this method only sets it and
                // never clears it on objects left out.
                sel.IsActive = true;
            }

            return selectedRange;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Image collection whose positions 0 to 15, set in InitializeComponent, are the ImageIndex
        /// values used by OnFillObjectNodeSettings and the scheme icon map. Reordering the images
        /// changes which icons are shown.
        /// </summary>
        private DevExpress.Utils.ImageCollection ımagesTree;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The image collection was created with components as its container, so disposing the
            // container also releases the collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (VspDataControlExternalDataTree));
            this.ımagesTree = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize) (this.ımagesTree)).BeginInit();
            this.SuspendLayout();
            // 
            // ımagesTree
            // 
            this.ımagesTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer) (resources.GetObject("ımagesTree.ImageStream")));
            this.ımagesTree.RegisterAssemblies(new string[] {
            "DevExpress.Images.v14.1"});
            this.ımagesTree.InsertImage(Properties.ExternalResources.HistoryAgisterPreview, "HistoryAgisterPreview", typeof (DevExpress.Images.ImageResourceCache), 0);
            this.ımagesTree.Images.SetKeyName(0, "HistoryAgisterPreview");
            this.ımagesTree.InsertImage(Properties.ExternalResources.ConnectionGroup, "ConnectionGroup", typeof (DevExpress.Images.ImageResourceCache), 1);
            this.ımagesTree.Images.SetKeyName(1, "ConnectionGroup");
            this.ımagesTree.InsertImage(Properties.ExternalResources.Equip_2, "Equip_2", typeof (DevExpress.Images.ImageResourceCache), 2);
            this.ımagesTree.Images.SetKeyName(2, "Equip_2");
            this.ımagesTree.InsertImage(Properties.ExternalResources.Equip_Settings, "Equip_Settings", typeof (DevExpress.Images.ImageResourceCache), 3);
            this.ımagesTree.Images.SetKeyName(3, "Equip_Settings");
            this.ımagesTree.InsertImage(Properties.ExternalResources.ZamenaPodstavitEr_16x16, "ZamenaPodstavitEr_16x16", typeof (DevExpress.Images.ImageResourceCache), 4);
            this.ımagesTree.Images.SetKeyName(4, "ZamenaPodstavitEr_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.Send_16x16, "Send_16x16", typeof (DevExpress.Images.ImageResourceCache), 5);
            this.ımagesTree.Images.SetKeyName(5, "Send_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.HardDrive_16x16, "HardDrive_16x16", typeof (DevExpress.Images.ImageResourceCache), 6);
            this.ımagesTree.Images.SetKeyName(6, "HardDrive_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.Group_16x16, "Group_16x16", typeof (DevExpress.Images.ImageResourceCache), 7);
            this.ımagesTree.Images.SetKeyName(7, "Group_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupMixed_16x16, "GroupMixed_16x16", typeof (DevExpress.Images.ImageResourceCache), 8);
            this.ımagesTree.Images.SetKeyName(8, "GroupMixed_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupSwitch_16x16, "GroupSwitch_16x16", typeof (DevExpress.Images.ImageResourceCache), 9);
            this.ımagesTree.Images.SetKeyName(9, "GroupSwitch_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupSwitchOff_16x16, "GroupSwitchOff_16x16", typeof (DevExpress.Images.ImageResourceCache), 10);
            this.ımagesTree.Images.SetKeyName(10, "GroupSwitchOff_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupUps_16x16, "GroupUps_16x16", typeof (DevExpress.Images.ImageResourceCache), 11);
            this.ımagesTree.Images.SetKeyName(11, "GroupUps_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupEqipExit_16x16, "GroupEqipExit_16x16", typeof (DevExpress.Images.ImageResourceCache), 12);
            this.ımagesTree.Images.SetKeyName(12, "GroupEqipExit_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.GroupEqipEnter_16x16, "GroupEqipEnter_16x16", typeof (DevExpress.Images.ImageResourceCache), 13);
            this.ımagesTree.Images.SetKeyName(13, "GroupEqipEnter_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.FuncGroup_16x16, "FuncGroup_16x16", typeof (DevExpress.Images.ImageResourceCache), 14);
            this.ımagesTree.Images.SetKeyName(14, "FuncGroup_16x16");
            this.ımagesTree.InsertImage(Properties.ExternalResources.FuncGroupUnion_16x16, "FuncGroupUnion_16x16", typeof (DevExpress.Images.ImageResourceCache), 15);
            this.ımagesTree.Images.SetKeyName(15, "FuncGroupUnion_16x16");
            // 
            // VspDataControlExternalDataTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ImagesTree = this.ımagesTree;
            this.Name = "VspDataControlExternalDataTree";
            ((System.ComponentModel.ISupportInitialize) (this.ımagesTree)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
