using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Forms;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public static partial class SymbolSchemeHelper
    {
        /// <summary>
        /// Осуществляет поиск объектов узлов вложенного дерева, соответствующий объекту.
        /// </summary>
        /// <param name="treeList">Дерево.</param>
        /// <param name="Tag">Объект поиска.</param>
        /// <returns>Найдньные объекты узла.</returns>
        public static TreeListNode[] FindNodebyTag(TreeList treeList, object Tag)
        {
            var result = new List<TreeListNode>();
            if (Tag == null)
                return result.ToArray();
            GetNodes(result, treeList.Nodes, Tag);
            return result.ToArray();
        }

        public static TreeListNode[] FindNodebyTag(TreeListNodes Nodes, object Tag)
        {
            var result = new List<TreeListNode>();
            if (Tag == null)
                return result.ToArray();
            GetNodes(result, Nodes, Tag);
            return result.ToArray();
        }

        public static void GetNodes(List<TreeListNode> TreeListNode, TreeListNodes Nodes, object Tag)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Tag != null)
                {
                    // A node matches either when its Tag equals the target, or when the target is
                    // a collection containing the Tag; each node is added at most once.
                    if (Nodes[i].Tag.Equals(Tag))
                    {
                        TreeListNode.Add(Nodes[i]);
                    }
                    else if (Tag is IEnumerable<object>)
                    {
                        foreach (var item in (IEnumerable<object>)Tag)
                        {
                            if (Nodes[i].Tag.Equals(item))
                            {
                                TreeListNode.Add(Nodes[i]);
                                break;
                            }
                        }
                    }
                }
                // The search always descends into children, matched or not, so nested matches are
                // found too.
                GetNodes(TreeListNode, Nodes[i].Nodes, Tag);
            }
        }

        /// <summary>
        /// Осуществляет поиск объектов узлов дерева, соответствующие объекту или типу этого объекта.
        /// </summary>
        /// <param name="treeList">Дерево.</param>
        /// <param name="TagType">Объект или тип.</param>
        /// <param name="onlyVisible">Только видимые узлы.</param>
        /// <returns>Найдньные объекты узлов.</returns>
        public static TreeListNode[] FindNodebyTagType(this TreeList treeList, Type TagType, bool onlyVisible = false)
        {
            List<TreeListNode> result = new List<TreeListNode>();
            GetNodes(result, treeList.Nodes, TagType, onlyVisible);
            return result.ToArray();
        }

        /// <summary>
        /// Осуществляет поиск объектов узлов вложенного дерева, соответствующие объекту или типу этого объекта.
        /// </summary>
        /// <param name="Nodes">Дерево.</param>
        /// <param name="TagType">Объект или тип.</param>
        /// <param name="onlyVisible">Только видимые узлы.</param>
        /// <returns>Найдньные объекты узлов.</returns>
        public static TreeListNode[] FindNodebyTagType(this TreeListNodes Nodes, Type TagType, bool onlyVisible = false)
        {
            List<TreeListNode> result = new List<TreeListNode>();
            GetNodes(result, Nodes, TagType, onlyVisible);
            return result.ToArray();
        }

        static void GetNodes(List<TreeListNode> ListTreeListNode, TreeListNodes Nodes, Type TagType, bool onlyVisible = false)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                // A hidden node is skipped together with its whole subtree.
                if (onlyVisible && !Nodes[i].Visible)
                    continue;

                if (Nodes[i].Tag != null)
                {
                    Type type = Nodes[i].Tag.GetType();
                    // A node matches on the exact type, a subclass or an implemented interface.
                    if (type == TagType || type.IsSubclassOf(TagType) || type.GetInterfaces().Contains(TagType))
                    {
                        ListTreeListNode.Add(Nodes[i]);
                    }
                }
                GetNodes(ListTreeListNode, Nodes[i].Nodes, TagType, onlyVisible);
            }
        }

        /// <summary>
        /// Получение списка объектов ПУ, входящих в корневой элемент.
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="obj">Корневой объект.</param>
        /// <returns></returns>
        public static List<DbEquip> GetEquipsByRootObject(Session session, Object obj)
        {
            List<DbEquip> result = new List<DbEquip>();

            // All sites, groups and meters are read into memory once and grouped, so lookups below
            // are dictionary hits instead of queries.
            var ListSystemNode = session.Query<DbSystemNode>().ToArray();

            Dictionary<DbSystemNode, DbGroupConnection[]> DictSystemListGroupConnection =
                (from it in session.Query<DbGroupConnection>().ToArray() group it by it.SystemNodeId into it select it).ToDictionary(it => it.Key, it => it.ToArray());

            Dictionary<DbGroupConnection, DbEquip[]> DictGroupConnectionListEquip =
                (from c in session.Query<DbEquip>().ToArray().Where(c => c.GroupConnectionId != null) group c by c.GroupConnectionId into it select it)
                    .ToDictionary(it => it.Key, it => it.ToArray());

            DbGroupConnection[] ListGroupConnection = null;
            DbEquip[] ListEquip = null;

            if (obj.GetType() == typeof(DbSystemNode))
            {
                // The object is reloaded by id through this session so it matches the dictionary
                // keys, which come from this session's queries; a node with no connection groups
                // returns an empty list.
                var systemNode = session.Query<DbSystemNode>().FirstOrDefault(it => it.Id == (obj as DbSystemNode).Id);
                if (DictSystemListGroupConnection.TryGetValue(systemNode, out ListGroupConnection))
                {
                    foreach (var item in ListGroupConnection)
                    {
                        DictGroupConnectionListEquip.TryGetValue(item, out ListEquip);
                        if (ListEquip != null)
                        {
                            result.AddRange(ListEquip);
                        }
                    }
                }
            }
            else if (obj.GetType() == typeof(DbGroupConnection))
            {
                var groupConnection = session.Query<DbGroupConnection>().FirstOrDefault(it => it.Id == (obj as DbGroupConnection).Id);
                DictGroupConnectionListEquip.TryGetValue(groupConnection, out ListEquip);
                if (ListEquip != null)
                {
                    result.AddRange(ListEquip);
                }
            }
            else // all
            {
                foreach (var it in ListSystemNode)
                {
                    // This condition is always false in this branch, so every site is included.
                    if (obj.GetType() == typeof(DbSystemNode) && (DbSystemNode)obj != it)
                        continue;

                    if (DictSystemListGroupConnection.TryGetValue(it, out ListGroupConnection))
                    {
                        foreach (var item in ListGroupConnection)
                        {
                            DictGroupConnectionListEquip.TryGetValue(item, out ListEquip);
                            if (ListEquip != null)
                            {
                                result.AddRange(ListEquip);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Получения данных для построения схем для списка ПУ (ERP).
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="strSchemaVersion">Версия схемы.</param>
        /// <param name="SymbolSchemeType"></param>
        /// <param name="itemsEquip">Список ПУ.</param>
        /// <returns></returns>
        public static List<EquipSchemes> GetEquipSchemes(Session session, string strSchemaVersion, TypeParameterViewSymbolSchemeEnum SymbolSchemeType, DbEquip[] itemsEquip)
        {
            List<EquipSchemes> result = new List<EquipSchemes>();

            for (int i = 0; i < itemsEquip.Length; i++)
            {
                if (itemsEquip[i] != null)
                {
                    EquipSchemes item = new EquipSchemes();
                    item.EquipExtraFullName = itemsEquip[i].FullName;
                    item.EquipID = itemsEquip[i].Id;
                    item.EquipIdAsoi = itemsEquip[i].Id;
                    // GroupConnectionId and EquipTypeId are dereferenced without checks, so a
                    // meter lacking either throws here, outside any try, and aborts the whole
                    // call.
                    item.GroupID = itemsEquip[i].GroupConnectionId.Id;
                    item.EquipTypeID = itemsEquip[i].EquipTypeId.Id;
                    result.Add(item);
                }
            }

            // Grouping by IDObvaTo only batches work; an exception that escapes the inner catch
            // marks every meter in that group ConnectionError, while an error on one meter marks
            // only that meter ReadError.
            var grp = (from it in result group it by it.IDObvaTo).ToArray();
            for (int idx = 0; idx < grp.Length; idx++)
            {
                try
                {
                    foreach (var it in grp[idx])
                    {
                        try
                        {
                            DbEquip equip = session.GetObjectByKey<DbEquip>(it.EquipID);
                            DbEquipType type = session.GetObjectByKey<DbEquipType>(equip.EquipTypeId.Id);
                            if (SymbolSchemeType == TypeParameterViewSymbolSchemeEnum.Current)
                                it.Itemlist = GetCurrentItems(session, type, equip);
                            else
                                it.Itemlist = GetArhFields(session, strSchemaVersion, type, equip);

                            // A null list means the parameter builder failed (GetCurrentItems
                            // shows its own message box and returns null), which is reported as
                            // DisplayError rather than ReadError.
                            if (it.Itemlist == null)
                                it.Error = EquipSchemes.ErrorEnum.DisplayError;
                            else
                                it.Error = EquipSchemes.ErrorEnum.NoError;
                        }
                        catch { it.Error = EquipSchemes.ErrorEnum.ReadError; }
                    }
                }
                catch { foreach (var it in grp[idx]) it.Error = EquipSchemes.ErrorEnum.ConnectionError; }
            }
            return result;

        }

        /// <summary>
        /// Получения данных для построения схем для типового ПУ (Слежение АСОИ).
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="strSchemaVersion">Версия схемы.</param>
        /// <param name="SymbolSchemeType"></param>
        /// <param name="itemsEquipType">Список типовых ПУ.</param>
        /// <returns></returns>
        public static List<EquipSchemes> GetEquipTypeSchemes(Session session, string strSchemaVersion, TypeParameterViewSymbolSchemeEnum SymbolSchemeType, DbEquipType itemsEquipType = null)
        {
            List<EquipSchemes> result = new List<EquipSchemes>();

            {
                // Exactly one entry is built for the given meter type; the default null argument
                // throws on the next line, so a type must always be passed.
                EquipSchemes item = new EquipSchemes();
                item.EquipTypeID = itemsEquipType.Id;
                result.Add(item);
            }

            var grp = (from it in result group it by it.IDObvaTo).ToArray();
            for (int idx = 0; idx < grp.Length; idx++)
            {
                try
                {
                    foreach (var it in grp[idx])
                    {
                        try
                        {
                            DbEquipType type = session.GetObjectByKey<DbEquipType>(it.EquipTypeID);
                            if (SymbolSchemeType == TypeParameterViewSymbolSchemeEnum.Current)
                                it.Itemlist = GetCurrentItems(session, type, null);
                            else
                                it.Itemlist = GetArhFields(session, strSchemaVersion, type, null);

                            if (it.Itemlist == null)
                                it.Error = EquipSchemes.ErrorEnum.DisplayError;
                            else
                                it.Error = EquipSchemes.ErrorEnum.NoError;
                        }
                        catch { it.Error = EquipSchemes.ErrorEnum.ReadError; }
                    }
                }
                catch { foreach (var it in grp[idx]) it.Error = EquipSchemes.ErrorEnum.ConnectionError; }
            }
            return result;

        }

        /// <summary>
        /// Получения ПУ, фигурирующих в заданной схеме.
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="xmlString">Схема в формате xml.</param>
        /// <returns></returns>
        public static List<DbEquip> GetEquipsFromXmlString(Session session, string xmlString)
        {
            List<DbEquip> result = new List<DbEquip>();
            if (xmlString == null || xmlString.Length == 0)
                return result;
            try
            {
                XmlDocument xmlSchema = new XmlDocument();
                xmlSchema.XmlResolver = null;
                xmlSchema.LoadXml(xmlString);
                // Only the two known root element names are scanned; any other root gives an empty
                // list instead of an error.
                if (xmlSchema.DocumentElement == null || (xmlSchema.DocumentElement.Name != "VspSymbolScheme" && xmlSchema.DocumentElement.Name != "PAUzelSchema"))
                    return result;

                for (int i = 0; i < xmlSchema.DocumentElement.ChildNodes.Count; i++)
                {
                    XmlNode Item = xmlSchema.DocumentElement.ChildNodes[i];
                    if (Item.Name == "Item")
                    {
                        for (int j = 0; j < Item.ChildNodes.Count; j++)
                        {
                            XmlNode PAList = Item.ChildNodes[j];
                            if (PAList.Name == "EquipIdAsoi")
                            {
                                // A non-numeric EquipIdAsoi throws here, and the catch below then
                                // returns the meters gathered so far, so one bad entry ends the
                                // scan early instead of being skipped.
                                int id = Int32.Parse(PAList.InnerText);
                                DbEquip equip = session.GetObjectByKey<DbEquip>(id);
                                // The same meter id may appear under several Item elements;
                                // Contains keeps each meter once, in order of first appearance. A
                                // missing key yields null and is not added.
                                if (!result.Contains(equip) && equip != null)
                                {
                                    result.Add(equip);
                                }
                            }
                        }
                    }
                }
                return result;
            }
            catch { }
            return result;
        }

        /// <summary>
        /// получение текущих параметров типового ПУ.
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="itemEquipType">Типовое ПУ.</param>
        /// <param name="itemEquip">ПУ.</param>
        /// <returns>Список параметров.</returns>
        public static List<PAMelvizaParam> GetCurrentItems(Session session, DbEquipType itemEquipType, DbEquip itemEquip = null)
        {
            try
            {
                List<int> ListPropertyType = new List<int>();
                List<PAMelvizaParam> Listres = new List<PAMelvizaParam>();

                if (itemEquip != null)
                {
                    var gc = session.GetObjectByKey<DbGroupConnection>(itemEquip.GroupConnectionId.Id);

#if ADAPTER_MESSAGE_PROTOCOLS
                    // Only these Modbus and IEC 104 protocol types get an adapter messages group,
                    // placed first in the list.
                    if (gc.Type == (int)protocolTypeEnum.MODBUS_RTU_AC
                       || gc.Type == (int)protocolTypeEnum.MODBUS_TCP_CLIENT
                       || gc.Type == (int)protocolTypeEnum.MODBUS_TCP_SERVER
                       || gc.Type == (int)protocolTypeEnum.IEC104_CLIENT
                       || gc.Type == (int)protocolTypeEnum.IEC104_SERVER
                       )
                    {
                        PAMelvizaParam paParamAdapterMessage = new PAMelvizaParam("Сообщения адаптера");
                        paParamAdapterMessage.TypeParam = TypeParam.msgAdapter;
                        Listres.Add(paParamAdapterMessage);
                        // The adapter group is matched by the msgAdapter code compared against
                        // DbEquipTypeParam.Property, so it only gets parameters whose Property
                        // equals that numeric value.
                        ListPropertyType.Add((int)TypeParam.msgAdapter);
                    }
#endif
                }

                PAMelvizaParam paParamUser = new PAMelvizaParam();
                paParamUser.Name = @"Пользовательские";
                paParamUser.TypeParam = TypeParam.msgDynamic;
                Listres.Add(paParamUser);
                ListPropertyType.Add((int)EquipTypeParamPropertyEnum.None);

                PAMelvizaParam paParamSer = new PAMelvizaParam();
                paParamSer.Name = @"Служебные";
                paParamSer.TypeParam = TypeParam.msgDynamic;
                Listres.Add(paParamSer);
                // The "Служебные" group collects the service parameters (Property equal to IsService).
                ListPropertyType.Add((int)EquipTypeParamPropertyEnum.IsService);

                List<DbEquipTypeParam> ListParam = session.Query<DbEquipTypeParam>().Where(c => c.EquipTypeId.Id == itemEquipType.Id).ToList();

                // Listres and ListPropertyType are filled in step, so index i in both refers to
                // the same group; adding a group to one list without the other shifts every later
                // group onto the wrong property code.
                for (int i = 0; i < ListPropertyType.Count; i++)
                {
                    for (int j = 0; j < ListParam.Count; j++)
                    {
                        if (ListParam[j].Property == ListPropertyType[i])
                        {
                            PAMelvizaParamItem itemPAMelvizaParam = new PAMelvizaParamItem();
                            itemPAMelvizaParam.ParamID = ListParam[j].Id;
                            itemPAMelvizaParam.ParamName = ListParam[j].Name;
                            itemPAMelvizaParam.Channel = ListParam[j].ChannelNumber;
                            // A nonzero ArrayCode marks an array parameter; null and 0 both mean a
                            // plain parameter.
                            if (ListParam[j].ArrayCode != null && ListParam[j].ArrayCode != 0)
                            {
                                itemPAMelvizaParam.ParamType = ParamMelvizaTypeEnum.PAArray;
                                itemPAMelvizaParam.Array = new PAMelvizaArray();
                            }
                            else
                            {
                                itemPAMelvizaParam.ParamType = ParamMelvizaTypeEnum.PAParam;
                            }
                            Listres[i].Params.Add(itemPAMelvizaParam);
                        }
                    }

                    // Within each group parameters are sorted by name, then channel, e.g. ("P",
                    // 2), ("P", 1), ("A", 5) becomes ("A", 5), ("P", 1), ("P", 2).
                    Listres[i].Params = Listres[i].Params.OrderBy(it => it.ParamName).ThenBy(it => it.Channel).ToList();
                }
                return Listres;
            }
            catch
            {
                XtraMessageBox.Show("Ошибка при получении списка параметров.", "Ошибка...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Получение параметров архивной таблицы для ПУ для отображения (для формы редактирования видов ПУ).
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="strSchemaVersion">Версия схемы</param>
        /// <param name="itemEquipType">Тип ПУ.</param>
        /// <param name="itemEquip">(Опционально) Объект ПУ.</param>
        /// <returns></returns>
        public static List<PAMelvizaParam> GetArhFields(Session session, string strSchemaVersion, DbEquipType itemEquipType, DbEquip itemEquip = null)
        {
            List<int> ListPropertyType = new List<int>();
            List<PAMelvizaParam> Listres = new List<PAMelvizaParam>();

            if (itemEquip != null)
            {
                var gc = session.GetObjectByKey<DbGroupConnection>(itemEquip.GroupConnectionId.Id);

#if ADAPTER_MESSAGE_PROTOCOLS
                if (gc.Type == (int)protocolTypeEnum.MODBUS_RTU_AC
                   || gc.Type == (int)protocolTypeEnum.MODBUS_TCP_CLIENT
                   || gc.Type == (int)protocolTypeEnum.MODBUS_TCP_SERVER
                   || gc.Type == (int)protocolTypeEnum.IEC104_CLIENT
                   || gc.Type == (int)protocolTypeEnum.IEC104_SERVER
                   )
                {
                    PAMelvizaParam paParamAdapterMessage = new PAMelvizaParam("Сообщения адаптера");
                    paParamAdapterMessage.TypeParam = TypeParam.msgAdapter;
                    Listres.Add(paParamAdapterMessage);
                    ListPropertyType.Add((int)TypeParam.msgAdapter);
                }
#endif
            }

            // The catalogue type is found by the meter type's code; an unknown type yields only the
            // adapter group, if any.
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)itemEquipType.Code);
            TableInfo itemTable = null;
            PAMelvizaParam paParam = null;
            if (equipType != null)
            {
                // Archive groups are added in fixed order averaged, archive, event, each only if
                // the type defines that table; ListPropertyType is filled but not read afterwards
                // in this method.
                itemTable = equipType.FindArchiveTable(ArchiveTypeEnum.Averaged);
                if (itemTable != null)
                {
                    paParam = new PAMelvizaParam();
                    paParam.Name = ObvaTo.VspCommonHelper.GetDescription<ArchiveTypeEnum>(ArchiveTypeEnum.Averaged);
                    paParam.TypeParam = TypeParam.msgAveraged;
                    ListPropertyType.Add((int)TypeParam.msgAveraged);
                    for (int j = 0; j < itemTable.Fields.Count; j++)
                    {
                        PAMelvizaParamItem paParamItem = new PAMelvizaParamItem();
                        paParamItem.ParamType = ParamMelvizaTypeEnum.PAParamArh;
                        paParamItem.ParamName = itemTable.Fields[j].Name;

                        if (itemTable.Fields[j].MeasureParam != null)
                        {
                            if (itemTable.Fields[j].MeasureParam.Channel != null)
                                paParamItem.Channel = itemTable.Fields[j].MeasureParam.Channel.Number;
                            paParamItem.DefaultName = itemTable.Fields[j].MeasureParam.Name;
                            paParamItem.Description = itemTable.Fields[j].MeasureParam.Description;
                        }
                        // Fields whose name matches an event group get that group's events as
                        // selectable values, number and name.
                        if (equipType.EquipEventGroups.Keys.Contains(paParamItem.ParamName))
                        {
                            var equipEventGroup = equipType.EquipEventGroups[paParamItem.ParamName];
                            if (equipEventGroup != null)
                            {
                                foreach (var it in equipEventGroup.EquipEvents.Values)
                                {
                                    paParamItem.ItemValues.Add(new PAMelvizaItemValue(it.Number, it.Name));
                                }
                            }
                        }
                        paParam.Params.Add(paParamItem);
                    }
                    Listres.Add(paParam);
                }

                itemTable = equipType.FindArchiveTable(ArchiveTypeEnum.Archive);
                if (itemTable != null)
                {
                    paParam = new PAMelvizaParam();
                    paParam.Name = ObvaTo.VspCommonHelper.GetDescription<ArchiveTypeEnum>(ArchiveTypeEnum.Archive);
                    paParam.TypeParam = TypeParam.msgArray;
                    ListPropertyType.Add((int)TypeParam.msgArray);
                    for (int j = 0; j < itemTable.Fields.Count; j++)
                    {
                        PAMelvizaParamItem paParamItem = new PAMelvizaParamItem();
                        paParamItem.ParamType = ParamMelvizaTypeEnum.PAParamArh;
                        paParamItem.ParamName = itemTable.Fields[j].Name;

                        if (itemTable.Fields[j].MeasureParam != null)
                        {
                            if (itemTable.Fields[j].MeasureParam.Channel != null)
                                paParamItem.Channel = itemTable.Fields[j].MeasureParam.Channel.Number;
                            paParamItem.DefaultName = itemTable.Fields[j].MeasureParam.Name;
                            paParamItem.Description = itemTable.Fields[j].MeasureParam.Description;
                        }
                        if (equipType.EquipEventGroups.Keys.Contains(paParamItem.ParamName))
                        {
                            var equipEventGroup = equipType.EquipEventGroups[paParamItem.ParamName];
                            if (equipEventGroup != null)
                            {
                                foreach (var it in equipEventGroup.EquipEvents.Values)
                                {
                                    paParamItem.ItemValues.Add(new PAMelvizaItemValue(it.Number, it.Name));
                                }
                            }
                        }
                        paParam.Params.Add(paParamItem);
                    }
                    Listres.Add(paParam);
                }

                itemTable = equipType.FindArchiveTable(ArchiveTypeEnum.Event);
                if (itemTable != null)
                {
                    paParam = new PAMelvizaParam();
                    paParam.Name = ObvaTo.VspCommonHelper.GetDescription<ArchiveTypeEnum>(ArchiveTypeEnum.Event);
                    paParam.TypeParam = TypeParam.msgEvent;
                    ListPropertyType.Add((int)TypeParam.msgEvent);
                    for (int j = 0; j < itemTable.Fields.Count; j++)
                    {
                        PAMelvizaParamItem paParamItem = new PAMelvizaParamItem();
                        paParamItem.ParamType = ParamMelvizaTypeEnum.PAParamArh;
                        paParamItem.ParamName = itemTable.Fields[j].Name;

                        if (itemTable.Fields[j].MeasureParam != null)
                        {
                            if (itemTable.Fields[j].MeasureParam.Channel != null)
                                paParamItem.Channel = itemTable.Fields[j].MeasureParam.Channel.Number;
                            paParamItem.DefaultName = itemTable.Fields[j].MeasureParam.Name;
                            paParamItem.Description = itemTable.Fields[j].MeasureParam.Description;
                        }
                        if (equipType.EquipEventGroups.Keys.Contains(paParamItem.ParamName))
                        {
                            var equipEventGroup = equipType.EquipEventGroups[paParamItem.ParamName];
                            if (equipEventGroup != null)
                            {
                                foreach (var it in equipEventGroup.EquipEvents.Values)
                                {
                                    paParamItem.ItemValues.Add(new PAMelvizaItemValue(it.Number, it.Name));
                                }
                            }
                        }
                        paParam.Params.Add(paParamItem);
                    }
                    Listres.Add(paParam);
                }
            }
            return Listres;
        }

        /// <summary>
        /// Получение объекта связи мнем. схемы и ПУ.
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="itemEquip">ПУ.</param>
        /// <returns></returns>
        public static DbSymbolSchemeEquip[] GetSymbolSchemeEquipForEquip(Session session, DbEquip itemEquip)
        {
            return session.Query<DbSymbolSchemeEquip>().Where(it => it.EquipId == itemEquip.EquipId).ToArray();
        }

        /// <summary>
        /// Получение объекта мнем. схемы для ПУ.
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="itemEquip">ПУ.</param>
        /// <returns></returns>
        public static DbSymbolScheme[] GetSymbolSchemeForEquip(Session session, DbEquip itemEquip)
        {
            var symbolSchemeList = session.Query<DbSymbolScheme>().Where(it => it.AvailableForAll)
                .Where(it => it.EquipTypeId == itemEquip.EquipTypeId).ToHashSet();
            // The result is a set, so a scheme both available for the type and linked directly to
            // the meter appears once.
            symbolSchemeList.AddRange(GetSymbolSchemeEquipForEquip(session, itemEquip).Select(it => it.SymbolSchemeId));
            return symbolSchemeList.ToArray();
        }

        /// <summary>
        /// Вывод мнемосхемы в форме просмотра (ERP).
        /// </summary>
        /// <param name="session">Менеджер работы с БД.</param>
        /// <param name="Data">Параметры.</param>
        /// <param name="parent">Родительская форма.</param>
        public static void OpenVspSymbolSchemeViewer(Session session, DataForOpenVspSymbolSchemeViewer Data, Form parent)
        {
            // Nothing opens without a scheme and at least one meter; only the first meter is used.
            if (Data.item == null || Data.itemsEquip == null || Data.itemsEquip.Length == 0)
                return;

            List<DbSymbolScheme> dataSchemes = new List<DbSymbolScheme>();

            string strName = string.Empty;
            string strSchemaVersion = Data.item.Name;
            // The meter and group purposes add the scheme; as in OpenSymbolScheme, a scheme
            // without a purpose (a template) is not opened.
            switch ((SetTypeEnum)Data.item.PurposeGroup)
            {
                case SetTypeEnum.None: return;
                case SetTypeEnum.EquipVisual:
                case SetTypeEnum.EquipProperty:
                case SetTypeEnum.EquipGroup:
                    {
                        dataSchemes.Add(Data.item);
                        if (Data.itemsEquip[0] != null)
                        {
                            strName = session.GetObjectByKey<DbEquip>(Data.itemsEquip[0].Id).FullName + ". " + strSchemaVersion;
                        }
                    }
                    break;
            }

            if (Data.oldForm == null)
                VspFormManager.OpenForm<VspFormSymbolSchemeViewer>(parent, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New, dataSchemes[0], Data.itemsEquip[0]);
            else
            {
                // A standalone old form opened from the main window is replaced by a new MDI
                // viewer; otherwise the existing form is stopped, given the new scheme and meter,
                // and reloaded.
                if (!Data.oldForm.IsMdiChild && parent == VspFormManager.MainForm)
                {
                    VspFormManager.OpenForm<VspFormSymbolSchemeViewer>(parent, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, dataSchemes[0], Data.itemsEquip[0]);
                }
                else
                {

                    // Requests are stopped before Params change so no running load uses the old
                    // objects.
                    Data.oldForm.StopRequest();
                    List<object> listObject = new List<object>();
                    if (dataSchemes.Count > 0)
                        listObject.Add(dataSchemes[0]);
                    if (Data.itemsEquip.Length > 0)
                        listObject.Add(Data.itemsEquip[0]);
                    Data.oldForm.Params.Objects = listObject.ToArray();

                    Data.oldForm.DataLoad();
                }
            }


        }

        /// <summary>
        /// Открытие мнемосхемы.
        /// </summary>
        /// <param name="symbolScheme">Мнемосхема.</param>
        /// <param name="equip">ПУ.</param>
        /// <param name="isEdit"></param>
        /// <returns></returns>
        public static bool OpenSymbolScheme(DbSymbolScheme symbolScheme, DbEquip equip = null, bool isEdit = false)
        {
            if (isEdit)
            {
                // Rights are checked first and throw when denied, so no dialog or form is shown
                // without them.
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Sp_Page_Mnems_Modification);
                // System schemes cannot be edited outside debug mode; the user may instead edit a
                // copy with a new Guid and IsSystem cleared.
                if (!VspGlobal.IsDebug && symbolScheme.IsSystem)
                {
                    if (XtraMessageBox.Show("Выбранная мнемосхема является системной, ее редактирование невозможно.\r\nВы хотите создать ее пользовательскую копию?",
                        VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return false;

                    var storeOriginal = FileStore.FromDatabase(symbolScheme);
                    var schemeInfo = SymbolSchemeInfo.Load(storeOriginal);
                    // The copy is created in a separate unit of work that is not committed here;
                    // the editor is given the new object.
                    using (var uow = VspClient.Default.CreateUnitOfWork(false))
                    {
                        var symbolSchemeNew = new DbSymbolScheme(uow);
                        var storeNew = FileStore.FromDatabase(symbolSchemeNew);
                        schemeInfo.Guid = Guid.NewGuid();
                        schemeInfo.IsSystem = false;
                        schemeInfo.Save(storeNew);
                        VspFormManager.OpenForm<VspFormSymbolSchemeEditor>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, symbolSchemeNew, equip);
                    }
                }
                else
                {
                    VspFormManager.OpenForm<VspFormSymbolSchemeEditor>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, symbolScheme, equip);
                }
            }
            else
            {
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Sp_Page_Mnems_View);

                switch ((SetTypeEnum)symbolScheme.PurposeGroup)
                {
                    // Schemes without a purpose are never opened.
                    case SetTypeEnum.None: return false;
                    case SetTypeEnum.EquipVisual:
                        // A meter-visual scheme needs a meter; if none is given and the scheme has
                        // a type, the user picks one, and cancelling returns false.
                        if (equip == null && symbolScheme.EquipTypeId != null)
                        {
                            equip = VspFormManager.OpenForm<VspFormSelectEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, (EquipTypeCodeEnum)symbolScheme.EquipTypeId.Code) as DbEquip;
                        }
                        if (equip == null)
                            return false;
                        break;
                }

                VspFormManager.OpenForm<VspFormSymbolSchemeViewer>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, symbolScheme, equip);
            }
            return true;
        }
    }
}
