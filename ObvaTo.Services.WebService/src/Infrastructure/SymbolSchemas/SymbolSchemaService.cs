/*
 * Serves symbol schemes stored through XPO to the web layer as JSON. It offers a paged and
 * filtered scheme list, one scheme's metadata with its linked equipment, and the stored template
 * rebuilt into a SymbolSchema object. It also lists equipment that StatusInfo allows and saves a
 * scheme's name, visibility and equipment links. Templates are kept as UTF-16 text compressed with
 * GZip: Save writes them through Compress and GetSchema reads them back through Decompress, so
 * both sides must keep that encoding. Most read methods return empty JSON when VspClient is
 * missing or not opened, while GetSchema, Schema and Save use the client without that check.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.SymbolSchemas;

namespace ObvaTo.Services.WebService.Infrastructure.SymbolSchemas
{
    /// <summary>
    /// Each public method opens its own unit of work from the VspClient passed to the base
    /// constructor, so no database state is kept between calls; StatusInfo decides which schemes
    /// and equipment a caller may see.
    /// </summary>
    internal class SymbolSchemaService : BaseService
    {
        public SymbolSchemaService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Applies the optional filters, then counts, then pages. As a side effect it writes the
        /// total number of matches into param.PageInfo.Items, so the caller can build a pager from
        /// the same param object.
        /// </summary>
        public JArray GetSchemas(SymbolSchemaParams param)
        {
            var result = new JArray();

            if (VspClient != null && VspClient.IsOpened)
            {
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    IEnumerable<DbSymbolScheme> schemes = StatusInfo.GetDbSymbolSchemes(unitOfWork);

                    // The filters stack as AND conditions, and a filter whose value is null or
                    // default is skipped.
                    if (!param.PurposeGroup.IsNullOrDefaultValue())
                        schemes = schemes.Where(r => r.PurposeGroup == (int)param.PurposeGroup.Value);
                    if (!param.Name.IsNullOrDefaultValue())
                        schemes = schemes.Where(r => r.Name.ToLower().Contains(param.Name.ToLower()));
                    // An object name limits results to device schemes whose equipment type name
                    // contains the text, ignoring case, so schemes without an equipment type drop
                    // out.
                    if (!param.ObjectName.IsNullOrDefaultValue())
                        schemes = schemes.Where(r => r.PurposeGroup == (int)SetTypeEnum.Devices && r.EquipTypeId != null && r.EquipTypeId.Name.ToLower().Contains(param.ObjectName.ToLower()));
                    // The count is taken before Skip/Take, so it is the total across all pages,
                    // not the size of this page.
                    var count = schemes.Count();
                    param.PageInfo.Items = count;
                    // Page is 1-based: Page 3 with Size 20 skips 40 rows and takes rows 41–60 in
                    // name order.
                    schemes = schemes.OrderBy(r => r.Name).Skip((param.PageInfo.Page - 1) * param.PageInfo.Size).Take(param.PageInfo.Size);
                    result = JArray.FromObject(schemes.Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["name"] = r.Name,
                        ["purposeGroup"] = r.PurposeGroup,
                        ["equipTypeText"] = r.EquipTypeId?.Name,
                        ["isSystem"] = r.IsSystem,
                        ["availableForAll"] = r.AvailableForAll
                    }));
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the contract from the type's public properties only, so fields are not
        /// serialized. Each property gets a value provider that turns null strings into empty
        /// strings, so the serialized schema never carries null for a string property.
        /// </summary>
        private class NullToEmptyStringResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return type.GetProperties().Select(p =>
                {
                    var jp = base.CreateProperty(p, memberSerialization);
                    jp.ValueProvider = new NullToEmptyStringValueProvider(p);
                    return jp;
                }).ToList();
            }
        }

        private class NullToEmptyStringValueProvider : IValueProvider
        {
            private PropertyInfo _MemberInfo;

            public NullToEmptyStringValueProvider(PropertyInfo memberInfo)
            {
                _MemberInfo = memberInfo;
            }

            /// <summary>
            /// Reads the property by reflection and substitutes "" only when the declared type is
            /// string and the value is null; nulls of other types pass through unchanged.
            /// </summary>
            public object GetValue(object target)
            {
                var result = _MemberInfo.GetValue(target);
                if (_MemberInfo.PropertyType == typeof(string) && result == null) result = "";
                return result;
            }

            /// <summary>
            /// Writes values through unchanged, so the null-to-empty mapping affects serialization
            /// only.
            /// </summary>
            public void SetValue(object target, object value)
            {
                _MemberInfo.SetValue(target, value);
            }
        }

        /// <summary>
        /// Returns null when the client is unavailable or no scheme has that key. The entity comes
        /// from a unit of work that is disposed before the method returns.
        /// </summary>
        public DbSymbolScheme GetDbSchema(int schemaId)
        {
            DbSymbolScheme result = null;

            if (VspClient != null && VspClient.IsOpened)
            {
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    result = unitOfWork.GetObjectByKey<DbSymbolScheme>(schemaId);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs on the thread pool. It loads the scheme, decompresses the template, decodes it as
        /// UTF-16, parses it as XML and lets SymbolSchema.Build fill the object, then adds the
        /// equipment's full name when equipId finds a row.
        /// </summary>
        public async Task<JObject> GetSchema(int schemaId, int? equipId)
        {
            var result = await Task.Run(() =>
            {
                var value = new JObject();
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    var dbSchema = unitOfWork.GetObjectByKey<DbSymbolScheme>(schemaId);
                    // This relies on Template holding GZip data of UTF-16 text, the same format
                    // Save writes for new schemes.
                    var templateStr = Encoding.Unicode.GetString(Decompress(dbSchema.Template));
                    var xml = new XmlDocument();
                    xml.LoadXml(templateStr);
                    var schema = new SymbolSchema();
                    schema.Build(xml);
                    if (equipId.HasValue)
                    {
                        var equip = unitOfWork.GetObjectByKey<DbEquip>(equipId);
                        if (equip != null)
                            value["equipText"] = equip.FullName;
                    }
                    // The schema is stored as a JSON string inside the result, not as a nested
                    // object, so the client has to parse that value a second time.
                    value["schema"] = JsonConvert.SerializeObject(schema, new JsonSerializerSettings()
                    {
                        ContractResolver = new NullToEmptyStringResolver()
                    });
                }

                return value;
            });

            return result;
        }

        private byte[] Compress(byte[] data)
        {
            return Compress(data, 0, data.Length);
        }

        /// <summary>
        /// Disposing the GZipStream before ToArray is what writes the final compressed block and
        /// GZip footer. Reading the memory stream inside the inner using would give truncated data
        /// that cannot be decompressed.
        /// </summary>
        private byte[] Compress(byte[] data, int index, int count)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    gZipStream.Write(data, index, count);
                }
                return memoryStream.ToArray();
            }
        }

        private byte[] Decompress(byte[] data)
        {
            return Decompress(data, 0, data.Length);
        }

        /// <summary>
        /// Reads the decompressed stream in 100-byte chunks until Read returns 0, so output of any
        /// length is collected into the result stream.
        /// </summary>
        private byte[] Decompress(byte[] data, int index, int count)
        {
            using (MemoryStream result = new MemoryStream())
            using (MemoryStream compressed = new MemoryStream(data, index, count))
            {
                int size = 100;
                byte[] buffer = new byte[size];
                using (GZipStream gZipStream = new GZipStream(compressed, CompressionMode.Decompress))
                {
                    int readed;
                    while ((readed = gZipStream.Read(buffer, 0, size)) != 0)
                    {
                        result.Write(buffer, 0, readed);
                    }
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Loads all equipment into memory and keeps rows that StatusInfo allows and that have a
        /// connection group. Each row reports the highest of its common statuses and the group type
        /// that ConnectionTypeHelper maps from the connection type.
        /// </summary>
        public JArray Equips()
        {
            var value = new JArray();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    value = JArray.FromObject(unitOfWork.Query<DbEquip>().ToArray().Where(r => StatusInfo.IsAllowedEquip(r.Id) && r.GroupConnectionId != null)
                    .Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["type"] = (int)StatusTreeNodeType.Equip,
                        ["name"] = r.FullName,
                        ["state"] = (int)StatusInfo.GetEquipCommonStatus(r.Id).GetMaxCommonStatus(),
                        ["connectionGroupType"] = r.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0
                    }));
                }
            }

            return value;
        }

        /// <summary>
        /// Joins name, serial number and equipment type with ", ", adding the serial only when it
        /// is not blank and the type only when it differs from the name. For example, "Pump", "A1",
        /// "Motor" gives "Pump, A1, Motor", and "Motor", "", "Motor" gives "Motor".
        /// </summary>
        private Func<string, string, string, string> FullNameGetter = (name, serialNumber, equipTypeName) =>
        {
            var result = name ?? String.Empty;
            if (!serialNumber.IsNullOrWhiteSpace())
                result += $", {serialNumber}";
            if (name != equipTypeName)
                result += $", {equipTypeName}";
            return result;
        };

        /// <summary>
        /// Lists the allowed, connected equipment whose equipment type is the same entity as the
        /// scheme's. Returns an empty array when no scheme has that id.
        /// </summary>
        public JArray GetEquipsForAction(int id)
        {
            var value = new JArray();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    var schema = unitOfWork.GetObjectByKey<DbSymbolScheme>(id);
                    if (schema != null)
                    {
                        value = JArray.FromObject(unitOfWork.Query<DbEquip>().ToArray().Where(r => r.EquipTypeId == schema.EquipTypeId && StatusInfo.IsAllowedEquip(r.Id) && r.GroupConnectionId != null)
                        .Select(r => new JObject
                        {
                            ["id"] = r.Id,
                            ["type"] = (int)StatusTreeNodeType.Equip,
                            ["text"] = FullNameGetter(r.Name, r.SerialNumber, r.EquipTypeId.Name),
                            ["state"] = (int)StatusInfo.GetEquipCommonStatus(r.Id).GetMaxCommonStatus(),
                            ["connectionGroupType"] = r.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0
                        }));
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Returns an empty object when the scheme is not found. Otherwise "type" and
        /// "purposeGroup" carry the same value, "equips" holds only linked equipment that is
        /// connected and allowed, and "equipType" is added only when the scheme has one.
        /// </summary>
        public JObject Schema(int id)
        {
            var value = new JObject();
            using (var unitOfWork = VspClient.CreateUnitOfWork(true))
            {
                var schema = unitOfWork.Query<DbSymbolScheme>().FirstOrDefault(r => r.Id == id);
                if (schema != null)
                {
                    value = new JObject
                    {
                        ["id"] = id,
                        ["name"] = schema.Name,
                        ["type"] = schema.PurposeGroup,
                        ["isSystem"] = schema.IsSystem,
                        ["availableForAll"] = schema.AvailableForAll,
                        ["purposeGroup"] = schema.PurposeGroup,
                        ["equips"] = JArray.FromObject(unitOfWork.Query<DbSymbolSchemeEquip>().ToArray().Where(r => r.SymbolSchemeId.Id == id && r.EquipId.GroupConnectionId != null && StatusInfo.IsAllowedEquip(r.EquipId.Id))
                        .Select(r => new JObject
                        {
                            ["id"] = r.EquipId.Id,
                            ["type"] = (int)StatusTreeNodeType.Equip,
                            ["name"] = r.EquipId.FullName,
                            ["state"] = (int)StatusInfo.GetEquipCommonStatus(r.EquipId.Id).GetMaxCommonStatus(),
                            ["connectionGroupType"] = r.EquipId.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.EquipId.GroupConnectionId.Type].Group.Type : 0
                        }))
                    };
                    if (schema.EquipTypeId != null)
                    {
                        value["equipType"] = new JObject
                        {
                            ["id"] = schema.EquipTypeId.Id,
                            ["name"] = schema.EquipTypeId.Name
                        };
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Updates an existing scheme when schema.Id is set and creates one otherwise.
        /// PurposeGroup, EquipTypeId, Guid and Template are set only at creation, while name,
        /// AvailableForAll and equipment links are set on every save. All changes are committed
        /// together at the end.
        /// </summary>
        public async Task Save(Schema schema)
        {
            await Task.Run(() =>
            {
                using (var unitOfWork = VspClient.CreateUnitOfWork(true))
                {
                    DbSymbolScheme item = null;
                    if (schema.Id.HasValue)
                    {
                        item = unitOfWork.Query<DbSymbolScheme>().FirstOrDefault(r => r.Id == schema.Id);
                    }
                    else
                    {
                        // A new scheme gets its Guid and an empty template of the desktop editor's new scheme
                        // (850 x 950), stored as the editor stores it: UTF-16 text compressed with GZip.
                        item = new DbSymbolScheme(unitOfWork)
                        {
                            PurposeGroup = schema.Type,
                            EquipTypeId = schema.EquipTypeId.HasValue ? unitOfWork.Query<DbEquipType>().FirstOrDefault(r => r.Id == schema.EquipTypeId.Value) : null,
                            Guid = System.Guid.NewGuid().ToString("D"),
                            Template = Compress(Encoding.Unicode.GetBytes(new XElement("VspSymbolScheme", new XAttribute("Version", new SymbolSchema().SchemaVersion),
                                new XElement("NameSchema", new XAttribute("Value", schema.Name)), new XElement("WidthSchema", new XAttribute("Value", 850)),
                                new XElement("HeightSchema", new XAttribute("Value", 950))).ToString()))
                        };
                    }
                    // These fields are overwritten on every save, for new and existing schemes
                    // alike.
                    item.Name = schema.Name;
                    item.AvailableForAll = schema.AvailableForAll;
                    // A new scheme has no links yet, so nothing can be removed from it.
                    var dbSchemeEquips = schema.Id.HasValue
                        ? unitOfWork.Query<DbSymbolSchemeEquip>().Where(r => r.SymbolSchemeId.Id == schema.Id.Value).ToArray()
                        : new DbSymbolSchemeEquip[0];
                    // A null equipment list is treated as empty, so saving with no equipment
                    // removes every existing link.
                    var dbEquips = schema.Equips != null ? unitOfWork.GetObjectsByKeys<DbEquip>(schema.Equips.ToArray(), true, false) : new List<DbEquip>();
                    // Deletes links whose equipment is not among the requested entities.
                    foreach (var item0 in dbSchemeEquips.Where(r => !dbEquips.Contains(r.EquipId)))
                        item0.Delete();

                    // Adds a link for each requested equipment not already linked, so links
                    // present on both sides stay untouched and no duplicates arise. For example,
                    // existing {1,2} and requested {2,3} deletes 1 and adds 3.
                    foreach (var item0 in dbEquips.Except(dbSchemeEquips.Select(r => r.EquipId)))
                    {
                        // Constructing the object with the unit of work registers it with that
                        // session, so it is saved by CommitChanges even though the variable is not
                        // used again.
                        var s = new DbSymbolSchemeEquip(unitOfWork)
                        {
                            SymbolSchemeId = item,
                            EquipId = item0
                        };
                    }

                    // Nothing is written before this call, so an exception earlier in the lambda
                    // leaves the database unchanged.
                    unitOfWork.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Packs the header row and data rows into one tuple and returns the bytes that the
        /// inherited Export produces for the requested format.
        /// </summary>
        public async Task<byte[]> ExportTable(IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values, ExportType type)
        {
            var result = await Export((columns, values), type);
            return result;
        }
    }
}
