/*
 * Shows every measurement scheme and scheme group in a checkable tree and turns the checked items
 * into the caller's user selection lists. OnLoadData opens its own unit of work, clones the DbUser
 * passed in Params into it, and adds groups and schemes. OnUpdateObjectNode uses GetRootObject to
 * create each missing parent on demand: node, then address, then a placeholder. Once the nodes
 * exist, UpdateCheckState checks the items already in the caller's lists. ApplyData writes the
 * tree's check states back into those same lists. Data events from the shared session add, refresh
 * or remove nodes while the control is open.
 */
namespace ObvaTo.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using ObvaTo.Data;
    using DevExpress.Xpo;
    using System.Windows.Forms;
    using DevExpress.Xpo.Metadata;
    using ObvaTo.Data.SpDef;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.Xpo.DB;
    using ObvaTo.Services.Clients;
    using ObvaTo.Utils;
    using ObvaTo.Utils.Extensions;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.Xpo.Helpers;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views.Grid;
    using ObvaTo.Services;
    using Utils;
    using System.Runtime.Serialization.Json;
    using System.Xml.Serialization;

    public partial class VspUserMeasureSchemesControl : VspDataControlTree {
        /// <summary>
        /// Hides the create, open and delete bar items, so the tree is used only for selection.
        /// Then it sets up the sort ranks, the scheme image indices and the check box behaviour.
        /// </summary>
        public VspUserMeasureSchemesControl() {
            InitializeComponent();
            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarManager.ForceLinkCreate();
            // Ranks are taken from dicType.Count as each type is added: placeholder 0, address 1,
            // node 2, scheme 3. treeListControl_CompareNodeValues gives an unlisted type such as
            // DbMeasureSchemeList the rank 4, so groups sort after schemes.
            dicType.Add(typeof(VspTreePlaceholder), dicType.Count);
            dicType.Add(typeof(DbAddress), dicType.Count);
            dicType.Add(typeof(DbNode), dicType.Count);
            dicType.Add(typeof(DbMeasureScheme), dicType.Count);
            // Nothing gets rank 0 and AllDb gets rank 1, so the Nothing placeholder sorts above
            // AllDb.
            dicPlaceholders.Add(vspNothingVal, dicPlaceholders.Count);
            dicPlaceholders.Add(vspAllBdVal, dicPlaceholders.Count);
            RemoveEmptyNodes = true;
            ColumnName = TreeListControl.Columns.Add();
            ColumnName.Caption = "Наименование";
            ColumnName.Visible = true;
            // Custom sort mode sends every comparison through treeListControl_CompareNodeValues.
            // AllowSort false keeps the user from changing that order.
            ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            ColumnName.OptionsColumn.AllowSort = false;
            TreeListControl.OptionsSelection.MultiSelect = true;
            // These values are positions in the designer's image collection, 2 through 9. Position
            // 1 is the fallback for other system types, and positions 0 and 10–12 are set directly
            // in OnFillObjectNodeSettings.
            dicImageIndex[Data.SchemeSystemTypeEnum.SO] = 2;
            dicImageIndex[Data.SchemeSystemTypeEnum.GvsVkFt] = 3;
            dicImageIndex[Data.SchemeSystemTypeEnum.SoGvsVkFt] = 4;
            dicImageIndex[Data.SchemeSystemTypeEnum.HVS] = 5;
            dicImageIndex[Data.SchemeSystemTypeEnum.Electric] = 6;
            dicImageIndex[Data.SchemeSystemTypeEnum.Gas] = 7;
            dicImageIndex[Data.SchemeSystemTypeEnum.PS] = 8;
            dicImageIndex[Data.SchemeSystemTypeEnum.PS_GVS] = 9;
            TreeListControl.OptionsView.ShowCheckBoxes = true;
            TreeListControl.OptionsView.AutoWidth = false;
            TreeListControl.OptionsMenu.EnableColumnMenu = false;
            TreeListControl.OptionsMenu.EnableFooterMenu = false;
            TreeListControl.OptionsSelection.MultiSelect = true;
            TreeListControl.MultiCheck = true;
            TreeListControl.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(treeListControl_CompareNodeValues);
            TreeListControl.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(treeListControl_BeforeCheckNode);            
        }

        /// <summary>
        /// Scheme entries that UpdateCheckState reads and ApplyData rewrites in place. Entries that
        /// are not selected stay in the list with IsRemoved set instead of being deleted.
        /// </summary>
        internal List<WrapUserMeasureScheme> WrapMeasureScheme { get; set; }

        /// <summary>
        /// Scheme group entries, handled the same way as WrapMeasureScheme.
        /// </summary>
        internal List<WrapUserMeasureSchemeList> WrapMsQSchemeList { get; set; }

        /// <summary>
        /// Equipment entries, written only by ApplyData and derived from the checked schemes.
        /// </summary>
        internal List<WrapUserEquip> WrapEquipData { get; set; }

        /// <summary>
        /// Disabled nodes cannot be checked. For the others, the new state is spread through the
        /// tree inside one BeginUpdate/EndUpdate pair, so the tree redraws once.
        /// </summary>
        private void treeListControl_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e) {
            if (!TreeListControl.GetEnableNode(e.Node)) {
                e.CanCheck = false;
                return;
            }
            TreeListControl.BeginUpdate();
            TreeListControl.SetCheckStateWithRecursion(e);
            TreeListControl.EndUpdate();
        }

        /// <summary>
        /// These placeholders are tree root objects and also keys in dicPlaceholders. Equal values
        /// therefore map to the same tree node.
        /// </summary>
        VspTreePlaceholder vspNothingVal = VspTreePlaceholder.Nothing;
        VspTreePlaceholder vspAllBdVal = VspTreePlaceholder.AllDb;

        Dictionary<Type, int> dicType = new Dictionary<Type, int>();
        Dictionary<object, int> dicPlaceholders = new Dictionary<object, int>();
        Dictionary<Data.SchemeSystemTypeEnum, int> dicImageIndex = new Dictionary<Data.SchemeSystemTypeEnum, int>();
        DbUser dbUser;
        /// <summary>
        /// The IsDataLoaded guard makes repeat calls do nothing. A missing DbUser in Params stops
        /// loading with ArgumentNullException before any node is built.
        /// </summary>
        protected override void OnLoadData() {
            if (IsDataLoaded) return;
            Session = VspClient.Default.CreateUnitOfWork(true);
            foreach (object obj in Params.Objects) {
                if (obj is DbUser) {
                    dbUser = VspDataHelper.CloneObject(Session, (DbUser)obj);
                }
            }
            if (dbUser == null) throw new ArgumentNullException("dbUser");
            DbAddress[] dbAdsData = Session.Query<DbAddress>().ToArray();
            DbNode[] dbNodesData = Session.Query<DbNode>().ToArray();
            // Groups and schemes are added inside a single update. Each UpdateObjectNode call
            // pulls in the parent chain through OnUpdateObjectNode.
            this.BeginUpdate();
            foreach (DbMeasureSchemeList dbMlist in Session.Query<DbMeasureSchemeList>()) {
                UpdateObjectNode(dbMlist);
            }
            foreach(DbMeasureScheme dbMscheme in Session.Query<DbMeasureScheme>()){
                UpdateObjectNode(dbMscheme);
            }
            TreeListControl.ExpandAll();
            // Must run after the nodes exist, because UpdateCheckState finds them through
            // ObjectNodes.
            UpdateCheckState();
            this.EndUpdate();
            TreeListControl.ForceInitialize();
            TreeListControl.BestFitColumns();
            // Focuses the first visible row once sorting and layout are final.
            TreeListControl.FocusedNode = TreeListControl.GetNodeByVisibleIndex(0);
            // Subscribes this control to data events on its session, and records the four classes
            // it keeps in the tree.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.View);
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureSchemeList)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbAddress)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbNode)));
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbMeasureScheme)));            
            // Set last, so an exception above leaves the control able to try loading again.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Устанавливает в дереве галки на те схемы и группы схем, которые выбраны
        /// </summary>
        public void UpdateCheckState() {
            // Returns silently until the session, both lists and the tree exist. A call before
            // OnLoadData therefore does nothing, and OnLoadData calls it again once nodes exist.
            if (Session == null) return;
            if (WrapMeasureScheme == null) return;
            if (WrapMsQSchemeList == null) return;
            if (TreeListControl == null) return;
            TreeListNode node;
            foreach (WrapUserMeasureScheme wrapMSc in WrapMeasureScheme) {
                if (!wrapMSc.IsRemoved) {
                    // The XPO flag true reloads the object from the database. Ids that no longer
                    // resolve, and schemes without a tree node, are skipped.
                    DbMeasureScheme dbMsc = Session.GetObjectByKey<DbMeasureScheme>(wrapMSc.MeasureSchemeId, true);
                    if (dbMsc != null) {
                        if ((node = TreeListControl.ObjectNodes[dbMsc]) != null) {
                            // Checking with recursion also updates related nodes, so parents may
                            // become checked or indeterminate.
                            TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked);
                        }
                    }
                }
            }
            DbMeasureSchemeList msl;
            // Group entries marked removed are skipped, as with schemes above.
            foreach (WrapUserMeasureSchemeList wraplMSl in WrapMsQSchemeList) {      
                if (wraplMSl.IsRemoved) continue;
                msl = Session.GetObjectByKey<DbMeasureSchemeList>(wraplMSl.MeasureSchemeListId, true);
                if (msl != null) {
                    if ((node = TreeListControl.ObjectNodes[msl]) != null) {                        
                        TreeListControl.SetCheckStateWithRecursion(node, CheckState.Checked);
                    }
                }
            }                       
        }
        

        /// <summary>
        /// Matches on the exact runtime type, so a subclass of these types gets no image or name
        /// here.
        /// </summary>
        protected override void OnFillObjectNodeSettings(ObjectNodeSettings settings, object obj, TreeListNode node, TreeListNode parentNode) {
            Type objType = obj.GetType();
            if (objType == typeof(VspTreePlaceholder)) {
                settings.ImageIndex = 10;
                settings.Name = ((VspTreePlaceholder)obj).Name;
            } else if (objType == typeof(DbMeasureSchemeList)) {
                settings.ImageIndex = 12;
                settings.Name = ((DbMeasureSchemeList)obj).Name;
            } else if (objType == typeof(DbAddress)) {
                settings.ImageIndex = 11;
                settings.Name = ((DbAddress)obj).Name;
            } else if (objType == typeof(DbNode)) {
                settings.ImageIndex = 0;
                settings.Name = ((DbNode)obj).Name;
            } else if (objType == typeof(DbMeasureScheme)) {                
                var dbScheme = (DbMeasureScheme)obj;
                SchemeIdStruct schemeId = dbScheme.SchemeId;
                Data.SchemeSystemTypeEnum systemType = schemeId.SystemType;
                int imageNum;
                // Example: a Gas scheme gets image 7. A system type missing from dicImageIndex
                // falls back to image 1.
                if (!dicImageIndex.TryGetValue(systemType, out imageNum)) imageNum = 1;
                settings.ImageIndex = imageNum;
                settings.Name = dbScheme.Name;
            }
        }

        /// <summary>
        /// Events for classes outside the subscription are ignored. For the rest, the object's node
        /// is removed.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass) {
            if (!isSubscriptionClass) return;
            RemoveObjectNode(objectInfo.Object);            
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass) {
            if (!isSubscriptionClass) return;
            // Schemes and groups are always added or refreshed. Addresses and nodes are refreshed
            // only if already shown, so a container with no schemes does not appear just because
            // it changed.
            if ((objectInfo.Object is DbMeasureScheme) || (objectInfo.Object is DbMeasureSchemeList) || TreeListControl.ObjectNodes[objectInfo.Object] != null) {
                UpdateObjectNode(objectInfo.Object);
            }            
        }

        /// <summary>
        /// Возвращает объект корневой для объекта obj
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        object GetRootObject(object obj) {
            // Example chain: a scheme goes under the object in its NodeId. A node whose AddressId
            // is null goes under AllDb. Groups always sit under the Nothing placeholder.
            // Placeholders, and any other type, return null and become top-level nodes.
            if (obj is DbMeasureSchemeList) {
                return vspNothingVal;
            } else if (obj is DbAddress) {
                object addressId = (obj as DbAddress).AddressId;
                if (addressId == null) addressId = vspAllBdVal;
                return addressId;
            } else if (obj is DbNode) {
                object addressId = (obj as DbNode).AddressId;
                if (addressId == null) addressId = vspAllBdVal;
                return addressId;
            } else if (obj is DbMeasureScheme) {
                return (obj as DbMeasureScheme).NodeId;
            } else {
                return null;
            }
        }

        /// <summary>
        /// If the parent is not in the tree yet, UpdateObjectNode is called on it, which comes back
        /// here for its own parent. The chain is therefore built from the root down. It stops at a
        /// placeholder or at a null root, such as a scheme whose NodeId is null.
        /// </summary>
        protected override void OnUpdateObjectNode(Type objType, object obj, ref TreeListNode parentNode) {
            object rootObject = GetRootObject(obj);
            if (rootObject != null) {
                parentNode = TreeListControl.ObjectNodes[rootObject];
                if (parentNode == null) {
                    parentNode = UpdateObjectNode(rootObject);
                }
            }
        }

        void treeListControl_CompareNodeValues(object sender, DevExpress.XtraTreeList.CompareNodeValuesEventArgs e) {
            // Nodes of the same type compare by placeholder rank when both are placeholders,
            // otherwise by StringHelper.CompareIC on their name cells. Nodes of different types
            // compare by their dicType rank.
            if (e.Node1.Tag.GetType() == e.Node2.Tag.GetType()) {
                int a1, b1;
                if (dicPlaceholders.TryGetValue(e.Node1.Tag, out a1) && dicPlaceholders.TryGetValue(e.Node2.Tag, out b1)) {
                    e.Result = a1.CompareTo(b1);
                } else {
                    e.Result = StringHelper.CompareIC((string)e.NodeValue1, (string)e.NodeValue2);
                }
            } else {
                int a, b;
                if (!dicType.TryGetValue(e.Node1.Tag.GetType(), out a)) {
                    a = dicType.Count;
                }
                if (!dicType.TryGetValue(e.Node2.Tag.GetType(), out b)) {
                    b = dicType.Count;
                }
                // Example: DbAddress (1) against DbNode (2) gives a negative result, so addresses
                // come first among siblings.
                e.Result = a.CompareTo(b);
            }
        }

        /// <summary>
        /// Collects every node that is not Unchecked, so indeterminate nodes count as selected too.
        /// </summary>
        internal void ApplyData() {
            var list = TreeListControl.GetAllNodes().Where(c => c.CheckState != System.Windows.Forms.CheckState.Unchecked).ToList();
            List<DbMeasureScheme> lstSchemes = new List<DbMeasureScheme>();
            List<DbMeasureSchemeList> lstGroups = new List<DbMeasureSchemeList>();
            foreach (var node in list) {
                if (node.Tag is DbMeasureScheme) {
                    lstSchemes.Add((DbMeasureScheme)node.Tag);
                } else if (node.Tag is DbMeasureSchemeList) {
                    lstGroups.Add((DbMeasureSchemeList)node.Tag);
                }
            }

            // Every entry is marked removed first. The loops below then clear the flag on entries
            // that are still checked and append new entries for the rest. Unchecked items stay in
            // the lists, flagged as removed.
            WrapMeasureScheme.ForEach(c => c.IsRemoved = true);
            WrapMsQSchemeList.ForEach(c => c.IsRemoved = true);
            WrapEquipData.ForEach(c => c.IsRemoved = true);

            foreach (var measureScheme in lstSchemes) {                
                // Matches on MeasureSchemeId. Only the first entry with that id is revived.
                WrapUserMeasureScheme wu = WrapMeasureScheme.FirstOrDefault(c => c.MeasureSchemeId == measureScheme.Id);
                if (wu != null) {
                    wu.IsRemoved = false;
                } else {
                    wu = new WrapUserMeasureScheme(null) {
                        MeasureSchemeId = measureScheme.Id
                    };
                    WrapMeasureScheme.Add(wu);
                }

                // A checked scheme with NodeEquipId also selects that equipment. Equipment
                // belonging only to unchecked schemes stays marked removed.
                if (measureScheme.NodeEquipId != null) {
                    WrapUserEquip wrEq = WrapEquipData.FirstOrDefault(c => c.EquipId == measureScheme.NodeEquipId.EquipId.Id);

                    if (wrEq != null) {
                        wrEq.IsRemoved = false;
                    } else {
                        wrEq = new WrapUserEquip(null) {
                            EquipId = measureScheme.NodeEquipId.EquipId.Id
                        };
                        WrapEquipData.Add(wrEq);
                    }
                }                
            }

            // Groups follow the same revive-or-append rule, matched on MeasureSchemeListId.
            foreach (var msl in lstGroups) {
                WrapUserMeasureSchemeList wM = WrapMsQSchemeList.FirstOrDefault(c => c.MeasureSchemeListId == msl.Id);
                if (wM != null) {
                    wM.IsRemoved = false;
                } else {
                    wM = new WrapUserMeasureSchemeList(null) {
                        MeasureSchemeListId = msl.Id
                    };
                    WrapMsQSchemeList.Add(wM);
                }
            }
        }

        /// <summary>
        /// With RemoveEmptyNodes on, childless placeholders, addresses and nodes are pruned. Empty
        /// groups and schemes stay visible.
        /// </summary>
        protected override bool OnRemoveEmptyNode(TreeListNode node) {
            if (node.Tag != null) {
                if (node.Tag is VspTreePlaceholder || node.Tag is DbAddress || node.Tag is DbNode) {
                    return true;
                }
            }
            return false;
        }
    }
}
