/*
 * Builds the external-data model of equipment, group connections, addresses and nodes from an
 * Excel file described by a separate import specification. The import handler is created from the
 * two settings paths. OnOpen checks the specification and its tags, and LoadDefines then parses
 * the file, applies constants and tag mappings, and converts each parsed row dictionary into
 * objects. Properties are filled by reflection, where each object kind's spec maps row tags to
 * property names, with optional field groups chosen by a key field's value. Rows whose objects
 * cannot be built are skipped rather than failing the whole load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Data.Validation;
using ObvaTo.Services;

namespace ObvaTo.External.GenericExcel
{
    [VspContentIdent("Connection:GenericExcel")]
    public class ExternalConnectionGenericExcel : ExternalConnection<ExternalConnectionSettingsGenericExcel>
    {
        private ExcelImportHandler _importHandler;

        public ExternalConnectionGenericExcel(ExternalConnectionSettingsGenericExcel connectionSettings) : base(connectionSettings)
        {
            _importHandler = new ExcelImportHandler(ConnectionSettings.SpecFilePath, ConnectionSettings.ExcelFilePath);
        }

        /// <summary>
        /// Errors are reported by throwing UserException whatever throwOnError is; a true return
        /// means both the spec and the tag sources checked out.
        /// </summary>
        protected override bool OnOpen(bool throwOnError)
        {
            var validationResult = _importHandler.ValidateSpecification();
            if (!validationResult.IsValid)
            {
                var errorText = String.Join("\n", validationResult.Errors.Select(e => e.Message));
                throw new UserException("Ошибка при проверке спецификации импорта!\r\n" + errorText);
            }

            string[] unhandledTags;
            // Every tag used in the spec needs some data source, and the tags without one are
            // quoted in the message.
            if(!_importHandler.ValidateAllTags(out unhandledTags))
            {
                var tagsText = String.Join(", ", unhandledTags.Select(t => "\"" + t + "\""));
                throw new UserException("Некоторые теги в спецификации импорта не имеют источников данных: " + tagsText + ".\r\n");
            }

            return true;
        }

        public override ExternalData LoadDefines(ExternalWork work)
        {
            // A failed parse stops the load with a UserException; otherwise constants and mappings
            // are applied through the handler before the rows are converted.
            if (!_importHandler.ParseExcelFile())
            {
                throw new UserException("Ошибка загрузки данных из файла Excel!");
            }
            _importHandler.SetConstants();
            _importHandler.ApplyTagMappings();
            _importHandler.ApplyMultiTagMappings();

            return GenerateExternalData();
        }

        private ExternalData GenerateExternalData()
        {
            var data = new ExternalData(this);
            // Every row's group connection hangs off this one system node with Id 1.
            var node = new ExternalSystemNode { Id = 1, Name = "Файл Excel" };
            data.SystemNodes.Add(node.Id, node);
            foreach (var dict in _importHandler.ParseResultRows)
            {
                ExternalEquipType equipType;
                // An equip type that throws while loading skips the row. One that loads but has no
                // Info is kept and marked WrongEquipType, and its equip is marked the same way
                // below.
                if (!TryCreateExternalEquipType(dict, out equipType))
                {
                    continue;
                }
                else if (equipType.Info == null)
                {
                    equipType.Error = ErrorEnum.WrongEquipType;
                }

                ExternalGroupConnection groupConnection;
                // Each row gets its own group connection (IsAlone), numbered
                // data.GroupConnections.Count + 1. It enters that dictionary only once the equip
                // succeeds, so a skipped row leaves no gap in the numbering.
                if (!TryCreateExternalGroupConnection(dict, data.GroupConnections.Count, out groupConnection))
                {
                    continue;
                }
                else
                {
                    groupConnection.SystemNode = node;
                    node.GroupConnections.Add(groupConnection);
                }

                ExternalEquip equip;
                if (!TryCreateExternalEquip(dict, data.Equips.Count, out equip))
                {
                    // Removing the link keeps the node free of a group connection that has no
                    // equip and is absent from data.GroupConnections.
                    node.GroupConnections.Remove(groupConnection);
                    continue;
                }
                else
                {
                    equip.EquipType = equipType;
                    if (equipType.Info == null)
                    {
                        equip.Error = ErrorEnum.WrongEquipType;
                    }
                    equip.GroupConnection = groupConnection;
                    equip.GroupConnection.Equips.Add(equip);
                    data.Equips.Add(equip.Id, equip);
                    data.GroupConnections.Add(groupConnection.Id, groupConnection);
                }

                ExternalNode externalNode;
                ExternalAddress externalAddress;
                // Addresses and nodes are built only when both specs exist and are enabled. A
                // failure here still keeps the equip, just without a node link.
                if (_importHandler.Specification.Objects.Node != null && _importHandler.Specification.Objects.Node.Enabled && 
                    _importHandler.Specification.Objects.Address != null && _importHandler.Specification.Objects.Address.Enabled &&
                    TryCreateExternalAddressAndNode(dict, data.Nodes.Values, data.Addresses.Values, out externalNode, out externalAddress) &&
                    externalAddress != null && externalNode != null)
                {
                    // The returned address or node may be one already stored by an earlier row, so
                    // it is added only when its Id is new.
                    if (!data.Addresses.ContainsKey(externalAddress.Id))
                    {
                        data.Addresses.Add(externalAddress.Id, externalAddress);
                    }
                    if(!data.Nodes.ContainsKey(externalNode.Id))
                    {
                        data.Nodes.Add(externalNode.Id, externalNode);
                    }

                    // One link is made per linked row, with Ids counting up from 1 in row order.
                    var nodeEquip = new ExternalNodeEquip
                    {
                        Id = data.NodeEquips.Count + 1,
                        Node = externalNode,
                        Equip = equip
                    };
                    data.NodeEquips.Add(nodeEquip.Id, nodeEquip);
                    externalNode.NodeEquips.Add(nodeEquip);
                }
            }

            return data;
        }

        /// <summary>
        /// Ids are counter + 1, where counter is the current size of the target collection, so
        /// stored items run 1, 2, 3. Any exception from field loading, such as a failed conversion
        /// or a property the object lacks, becomes false.
        /// </summary>
        private bool TryCreateExternalEquip(Dictionary<string, object> row, int counter, out ExternalEquip equip)
        {
            try
            {
                equip = new ExternalEquip { Id = counter + 1 };
                LoadObjectData(row, _importHandler.Specification.Objects.Equip, equip);
            }
            catch (Exception)
            {
                equip = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsSystem is preset before field loading, which overwrites it if the spec maps that
        /// property.
        /// </summary>
        private bool TryCreateExternalEquipType(Dictionary<string, object> row, out ExternalEquipType equipType)
        {
            try
            {
                equipType = new ExternalEquipType { IsSystem = true };
                LoadObjectData(row, _importHandler.Specification.Objects.EquipType, equipType);
            }
            catch (Exception)
            {
                equipType = null;
                return false;
            }

            return true;
        }

        private bool TryCreateExternalGroupConnection(Dictionary<string, object> row, int counter, out ExternalGroupConnection conn)
        {
            try
            {
                conn = new ExternalGroupConnection { Id = counter + 1, IsAlone = true };
                LoadObjectData(row, _importHandler.Specification.Objects.GroupConnection, conn);
            }
            catch (Exception)
            {
                conn = null;
                return false;
            }

            return true;
        }

        private bool TryCreateExternalAddressAndNode(Dictionary<string, object> row, 
            IEnumerable<ExternalNode> nodeCollection, 
            IEnumerable<ExternalAddress> addressCollection,
            out ExternalNode node, out ExternalAddress address)
        {
            node = null;
            address = null;

            try
            {
                // Both Ids are taken from the collection sizes before any match is known, and they
                // are used only when no existing item is found.
                var tempNode = new ExternalNode { Id = nodeCollection.Count() + 1, Type = (int)NodeTypeEnum.Master, NodeEquips = new List<ExternalNodeEquip>() };
                LoadObjectData(row, _importHandler.Specification.Objects.Node, tempNode);
                var tempAddress = new ExternalAddress { Id = addressCollection.Count() + 1, Type = (int)AddressTypeEnum.NodeAddress };
                LoadObjectData(row, _importHandler.Specification.Objects.Address, tempAddress);

                // Addresses are matched by name regardless of case, so "Depot" and "depot" share
                // one address; two null names also count as equal.
                var foundAddress = addressCollection.FirstOrDefault(n => n.Name?.ToLower() == tempAddress.Name?.ToLower());
                address = foundAddress ?? tempAddress;

                // A node is reused only when its name matches and its Address equals the found
                // address. With a new address, foundAddress is null, so only a node whose Address
                // is null could match.
                var foundNode = nodeCollection.FirstOrDefault(n => n.Name?.ToLower() == tempNode.Name?.ToLower() && n.Address == foundAddress);
                node = foundNode ?? tempNode;
                // The chosen address is set on the node in both cases, reused or new.
                node.Address = address;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void ProcessFieldSpec(Dictionary<string, object> row, ObjectFieldImportSpecification field, object obj)
        {
            // Only fields whose Method is "get" read from the row; fields with other methods are
            // left alone here.
            if (field.Method != "get")
            {
                return;
            }

            object val;
            // A tag missing from the row leaves the property unchanged.
            if (row.TryGetValue(field.Tag, out val))
            {
                // A property name the object lacks makes prop null, and the access below then
                // throws, which the Try* callers turn into false.
                var prop = obj.GetType().GetProperty(field.Name, BindingFlags.Instance | BindingFlags.Public);

                if (prop.PropertyType.GetTypeInfo().IsEnum)
                {
                    // Enum values are parsed from the value's text ignoring case, so "master" and
                    // "Master" both work, and a whole number's text parses as the numeric enum
                    // value.
                    prop.SetValue(obj, Enum.Parse(prop.PropertyType, val.ToString(), true));
                }
                else
                {
                    // Nullable properties convert to their underlying type, since
                    // Convert.ChangeType cannot target Nullable<T>. For example, a double 3.0 from
                    // a numeric cell becomes int 3 for an int? property.
                    var type = Nullable.GetUnderlyingType(prop.PropertyType);
                    if (type != null)
                    {
                        prop.SetValue(obj, Convert.ChangeType(val, type));
                    }
                    else
                    {
                        prop.SetValue(obj, Convert.ChangeType(val, prop.PropertyType));
                    }
                }
            }
        }

        private void ProcessFieldGroupSpec(GenericObjectImportSpecification spec, Dictionary<string, object> row, ObjectFieldGroupImportSpecification group, object obj)
        {
            ObjectFieldImportSpecification keyFieldSpec;
            // The key field is read back from the object, so it must already be loaded;
            // LoadObjectData runs the plain fields first, which loads it.
            if (spec.FieldSpecs.TryGetValue(group.KeyField, out keyFieldSpec))
            {
                var prop = obj.GetType().GetProperty(keyFieldSpec.Name);
                if(prop != null)
                {
                    var objVal = prop.GetValue(obj);
                    if(objVal == null)
                    {
                        return;
                    }

                    string[] fields = null;
                    // The map is tried with the raw value first and then with its string form, so
                    // a double 2 from the sheet finds key "2" and an enum value finds its name.
                    if (!group.FieldMap.TryGetValue(objVal, out fields) && !group.FieldMap.TryGetValue(objVal.ToString(), out fields))
                    {
                        return;
                    }

                    if(fields == null)
                    {
                        return;
                    }

                    foreach(var field in fields)
                    {
                        ObjectFieldImportSpecification fieldSpec;
                        if(spec.FieldSpecs.TryGetValue(field, out fieldSpec))
                        {
                            ProcessFieldSpec(row, fieldSpec, obj);
                        }
                    }
                }
            }
        }

        private void LoadObjectData(Dictionary<string, object> row, GenericObjectImportSpecification spec, object obj)
        {
            // Fields listed in GroupFields are skipped here and are loaded only through the group
            // whose key value selects them.
            foreach (var field in spec.Fields)
            {
                if (!spec.GroupFields.Contains(field.Name))
                {
                    ProcessFieldSpec(row, field, obj);
                }
            }
            // A null FieldGroups means the object has no grouped fields.
            if (spec.FieldGroups != null)
            {
                foreach (var group in spec.FieldGroups)
                {
                    ProcessFieldGroupSpec(spec, row, group, obj);
                }
            }
        }
    }
}
