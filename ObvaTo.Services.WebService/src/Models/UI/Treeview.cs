/*
 * Builds navigation tree nodes from XPO database objects, one TreeItem subclass per kind of item,
 * each passing Id, Type and Text to the base constructor. Most constructors take a StatusInfo,
 * whose status codes are folded into State by SystemMessageHelper.GetMaxCommonStatus. The same
 * StatusInfo decides which children make an item a folder and whether report types are offered.
 * Equipment capabilities come from EquipTypeHelper.FindEquipType. The file also holds an equipment
 * event payload, an error view model and a JSON table column descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Enums;

namespace ObvaTo.Services.WebService.Models.UI
{
    /// <summary>
    /// Common shape of every tree node. Whatever a subclass does not set stays at these defaults:
    /// isFolder false, Children and Parent null.
    /// </summary>
    public class TreeItem
    {
        public int Id { get; private set; }
        public string Text { get; private set; }
        public CommonStatusEnum State { get; set; }
        public ItemType Type { get; private set; }
        public bool isFolder { get; set; }
        public List<TreeItem> Children { get; set; }
        public bool Selected { get; set; }
        /// <summary>
        /// Typed as object; the constructors below store a KeyValuePair whose id is 0 and whose
        /// value is the ItemType of the parent level.
        /// </summary>
        public object Parent { get; set; }

        public TreeItem(int id, ItemType type, string text)
        {
            Id = id;
            Type = type;
            Text = text;
            // Starts State at -1, cast without a check, so it need not be a named enum member.
            // Constructors that call GetMaxCommonStatus overwrite it, while the lightweight
            // id-and-name constructors keep it.
            State = (CommonStatusEnum)(-1);
        }
    }

    public class AddressTreeItem : TreeItem
    {
        public int AddressType { get; private set; }

        /// <summary>
        /// Takes State from the address's statuses. The address is a folder when at least one child
        /// address or node passes the StatusInfo allow checks.
        /// </summary>
        public AddressTreeItem(DbAddress address, StatusInfo statusInfo)
            : base(address.Id, ItemType.Address, address.Name)
        {
            AddressType = address.Type;
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetAddressCommonStatus(address.Id));
            // The non-short-circuit | runs both Any calls, so nodes are scanned even when a child
            // address already qualifies; the result is the same as with ||.
            isFolder = address.DbAddressCollection.Any(r => statusInfo.IsAllowedAddress(r.Id)) | address.Nodes.Any(r => statusInfo.IsAllowedNode(r.Id));
        }

        /// <summary>
        /// For callers that have only id, type and name: State stays -1 and isFolder stays false.
        /// </summary>
        public AddressTreeItem(int id, int type, string name) : base(id, ItemType.Address, name)
        {
            AddressType = type;
        }
    }

    public class BalanceGroupTreeItem : TreeItem
    {
        public string Code { get; set; }
        public bool HasSet { get; set; }
        public List<ReportTypeEnum> ReportTypes { get; set; }
        public ConnectionGroupTypeEnum ConnectionGroupType { get; set; }
        /// <summary>
        /// Code, HasSet and ConnectionGroupType are not set by this constructor, and ReportTypes is
        /// empty unless the archive check below succeeds.
        /// </summary>
        public BalanceGroupTreeItem(DbBalanceGroup group, StatusInfo statusInfo)
            : base(group.Id, ItemType.BalanceGroup, group.Name)
        {
            var reports = new List<ReportTypeEnum>();
            if (statusInfo.IsExistAllowedReports())
            {
                if (group != null)
                {
                    //Архива
                    if (statusInfo.GetMeasureSchemesByBalanceGroup(group.Id, true, BalanceSubGroupEnum.Both)
                        .Select(r => group.Session.GetObjectByKey<DbMeasureScheme>(r, true))
                        .Where(r => r != null && r.NodeEquipId != null)
                        .Select(r => EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)r.NodeEquipId.EquipId.EquipTypeId.Code))
                        .Where(r => r != null && r.IsHaveArchives).Any())
                    {
                        // Reached when Any finds the first measure scheme on equipment whose type
                        // keeps archives. The LINQ chain is lazy, so schemes after that match are
                        // never loaded. Schemes that fail to load, have no NodeEquipId or have an
                        // unknown type are filtered out rather than throwing.
                        reports.Add(ReportTypeEnum.DailyReport);
                        reports.Add(ReportTypeEnum.HourReport);
                    }
                }
            }
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetBalanceGroupCommonStatus(group.Id));
            ReportTypes = reports;
            // The literal 0 converts implicitly to ItemType, so the parent type is the enum's zero
            // value.
            Parent = new KeyValuePair<int, ItemType>(0, 0);
        }
    }

    public class PointGroupTreeItem : TreeItem
    {
        public List<ReportTypeEnum> ReportTypes { get; set; }
        /// <summary>
        /// ReportTypes is left null here; Parent names the Address level.
        /// </summary>
        public PointGroupTreeItem(DbMeasureSchemeGroup group, StatusInfo statusInfo)
            : base(group.Id, ItemType.PointGroup, group.Name)
        {
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetMeasureSchemeGroupCommonStatus(group.Id));
            Parent = new KeyValuePair<int, ItemType>(0, ItemType.Address);
        }
    }

    public class EquipListTreeItem : TreeItem
    {
        /// <summary>
        /// State comes from the list's statuses, Parent names the BalanceGroup level, and isFolder
        /// stays false.
        /// </summary>
        public EquipListTreeItem(DbEquipList list, StatusInfo statusInfo)
            : base(list.Id, ItemType.EquipList, list.Name)
        {
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetEquipListCommonStatus(list.Id));
            Parent = new KeyValuePair<int, ItemType>(0, ItemType.BalanceGroup);
        }
    }

    public class PointListTreeItem : TreeItem
    {
        public List<ReportTypeEnum> ReportTypes { get; set; }
        /// <summary>
        /// ReportTypes is left null here; Parent names the PointGroup level.
        /// </summary>
        public PointListTreeItem(DbMeasureSchemeList list, StatusInfo statusInfo)
            : base(list.Id, ItemType.PointList, list.Name)
        {
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetMeasureSchemeListCommonStatus(list.Id));
            Parent = new KeyValuePair<int, ItemType>(0, ItemType.PointGroup);
        }
    }

    public class NodeTreeItem : TreeItem
    {
        public double[] Coords { get; private set; }
        public int NodeType { get; private set; }
        public NodeTreeItem(DbNode node, StatusInfo statusInfo)
            : base(node.Id, ItemType.Node, node.Name)
        {
            // Coords is set only when both latitude and longitude exist; otherwise it stays null.
            if (node.Latitude != null && node.Longitude != null)
            {
                // Truncates toward zero at six decimals by scaling by 1e6, cutting to int and
                // dividing back. For example 55.7558261 becomes 55755826.1, then 55755826, then
                // 55.755826, and -37.6173009 becomes -37.6173. Degrees up to 180 give at most
                // 180000000, well inside the int range.
                Coords = new[] { (int)((double)node.Latitude * 1000000) / 1000000.0, (int)((double)node.Longitude * 1000000) / 1000000.0 };
            }
            NodeType = node.Type;
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetNodeCommonStatus(node.Id));
            // The node is a folder when at least one of its measure schemes passes
            // IsAllowedMeasureScheme.
            isFolder = node.MeasureSchemes.Any(r => statusInfo.IsAllowedMeasureScheme(r.Id));
        }

        /// <summary>
        /// Lightweight constructor: State stays -1, Coords null and isFolder false.
        /// </summary>
        public NodeTreeItem(int id, string name, int type) : base(id, ItemType.Node, name)
        {
            NodeType = type;
        }
    }

    public class EquipTreeItem : TreeItem
    {
        public string Code { get; set; }
        public bool HasSet { get; set; }
        public bool HasEquipEvents { get; set; }
        public bool HasSetDataColdWater { get; set; }
        public bool HasColdWater { get; set; }
        public bool HasTimeSync { get; set; }
        public List<ReportTypeEnum> ReportTypes { get; set; }
        public ConnectionGroupTypeEnum ConnectionGroupType { get; set; }
        /// <summary>
        /// When FindEquipType returns null, every Has flag stays false and ReportTypes is empty,
        /// but Code, ConnectionGroupType and State are still set.
        /// </summary>
        public EquipTreeItem(DbEquip equip, StatusInfo statusInfo)
            : base(equip.Id, ItemType.Equip, equip.FullName)
        {
            var hasGroupConnection = equip.GroupConnectionId != null;
            var reports = new List<ReportTypeEnum>();
            var typeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (typeInfo != null)
            {
                if (statusInfo.IsExistAllowedReports())
                {
                    if (typeInfo.IsHaveArchives)
                    {
                        // Only the Archive report is offered, and only when StatusInfo reports
                        // allowed reports and the type keeps archives.
                        reports.Add(ReportTypeEnum.Archive);
                    }
                }
                HasSet = typeInfo.AllowSetParams();
                HasEquipEvents = typeInfo.AllowPollDataEquipEvents();
                HasSetDataColdWater = typeInfo.AllowSetDataColdWater();
                HasColdWater = typeInfo.AllowColdWater();
                HasTimeSync = typeInfo.AllowSetDateTime();
            }
            // Enum member name of the type code; a code with no named member comes out as its
            // number in text, as Enum.ToString does.
            Code = ((EquipTypeCodeEnum)equip.EquipTypeId.Code).ToString();
            // Looks up the group connection's Type in ConnectionTypeHelper.ConnectionTypes and
            // takes its group type; None when there is no group connection.
            ConnectionGroupType = hasGroupConnection ? ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)equip.GroupConnectionId.Type].Group.Type : ConnectionGroupTypeEnum.None;
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetEquipCommonStatus(equip.Id));
            // A folder only when the group connection lists an entry pointing back at this same
            // equipment; entries with a null EquipId are skipped.
            isFolder = hasGroupConnection ? equip.GroupConnectionId.Equips.Any(r => r.EquipId != null && r.EquipId.Id == equip.Id) : false;
            ReportTypes = reports;
        }
    }

    /// <summary>
    /// Flat counterpart of EquipTreeItem that does not derive from TreeItem. It derives the same
    /// flags and reports in the same way, but has Type EquipCollection and carries no folder,
    /// parent or children data.
    /// </summary>
    public class EquipmentCollectionItemEventData
    {
        public int Id { get; private set; }
        public string Text { get; private set; }
        public CommonStatusEnum State { get; set; }
        public ItemType Type { get; private set; }
        public string Code { get; set; }
        public bool HasSet { get; set; }
        public bool HasEquipEvents { get; set; }
        public bool HasSetDataColdWater { get; set; }
        public bool HasColdWater { get; set; }
        public bool HasTimeSync { get; set; }
        public List<ReportTypeEnum> ReportTypes { get; set; }
        public ConnectionGroupTypeEnum ConnectionGroupType { get; set; }
        public Infrastructure.EquipmentCollection.EquipmentCollectionItem CollectionItem { get; set; }

        public EquipmentCollectionItemEventData(DbEquip equip, StatusInfo statusInfo)
        {
            Id = equip.Id;
            Type = ItemType.EquipCollection;
            Text = equip.FullName;
            var reports = new List<ReportTypeEnum>();
            var typeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (typeInfo != null)
            {
                if (statusInfo.IsExistAllowedReports())
                {
                    if (typeInfo.IsHaveArchives)
                    {
                        reports.Add(ReportTypeEnum.Archive);
                    }
                }
                HasSet = typeInfo.AllowSetParams();
                HasEquipEvents = typeInfo.AllowPollDataEquipEvents();
                HasSetDataColdWater = typeInfo.AllowSetDataColdWater();
                HasColdWater = typeInfo.AllowColdWater();
                HasTimeSync = typeInfo.AllowSetDateTime();
            }
            Code = ((EquipTypeCodeEnum)equip.EquipTypeId.Code).ToString();
            ConnectionGroupType = equip.GroupConnectionId != null ? ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)equip.GroupConnectionId.Type].Group.Type : ConnectionGroupTypeEnum.None;
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetEquipCommonStatus(equip.Id));
            ReportTypes = reports;
            // The collection item is built by EquipmentCollectionService with null as the second
            // argument and sent along with the flags.
            CollectionItem = Infrastructure.EquipmentCollection.EquipmentCollectionService.CreateCollectionItem(equip, null, statusInfo);
        }
    }

    public class PointTreeItem : TreeItem
    {
        public double[] Coords { get; private set; }
        public int SystemType { get; set; }
        public List<ReportTypeEnum> ReportTypes { get; set; }
        /// <summary>
        /// Coordinates use the same six-decimal truncation as NodeTreeItem and stay null if either
        /// one is missing.
        /// </summary>
        public PointTreeItem(DbMeasureScheme point, StatusInfo statusInfo)
            : base(point.Id, ItemType.Point, point.FullName)
        {
            if (point.Latitude != null && point.Longitude != null)
            {
                Coords = new[] { (int)((double)point.Latitude * 1000000) / 1000000.0, (int)((double)point.Longitude * 1000000) / 1000000.0 };
            }
            // Read through the point's scheme, so SchemeId must be loaded and non-null here.
            SystemType = point.SchemeId.SystemType;
            State = SystemMessageHelper.GetMaxCommonStatus(statusInfo.GetMeasureSchemeCommonStatus(point.Id));
            // Points are always leaves of the tree.
            isFolder = false;
        }
    }

    /// <summary>
    /// The Display names label action, controller and description wherever the model is shown;
    /// Exception has no Display attribute.
    /// </summary>
    public class HandleErrorInfoModel
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Действие")]
        public string ActionName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Контроллер")]
        public string ControllerName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Описание")]
        public string Message { get; set; }

        public System.Exception Exception { get; set; }
    }

    /// <summary>
    /// OptIn serialises only members marked JsonProperty, so TableEventPair never reaches the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class TableColumn
    {
        [Newtonsoft.Json.JsonProperty]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string Text { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string Format { get; set; }

        public ObvaTo.Data.TableEventPair TableEventPair { get; set; }

        /// <summary>
        /// Left out of the JSON when null; otherwise written as the enum member name in camel case.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter), typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
        public SortType? Sort { get; set; }
    }
}
