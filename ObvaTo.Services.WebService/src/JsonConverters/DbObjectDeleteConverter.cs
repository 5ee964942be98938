/*
 * Turns Item<Type> values into small JSON objects that name a database object by id and numeric
 * item-type code, with an optional nested parent in the same shape. WriteJson looks up each CLR
 * type in the Mapper table, and reading JSON back is not supported.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models;

namespace ObvaTo.Services.WebService.JsonConverters
{

    internal class DbObjectDeleteConverter : JsonConverter
    {
        /// <summary>
        /// Maps each entity class to the ItemType code written to JSON. A type missing here makes
        /// the indexer throw KeyNotFoundException while writing.
        /// </summary>
        private readonly Dictionary<Type, ItemType> Mapper = new Dictionary<Type, ItemType>
        {
            { typeof(DbAddress), ItemType.Address },
            { typeof(DbBalanceGroup), ItemType.BalanceGroup},
            { typeof(DbCustomProperty), ItemType.CustomProperty},
            { typeof(DbEquip), ItemType.Equip},
            { typeof(DbEquipList), ItemType.EquipList},
            { typeof(DbEquipReport), ItemType.EquipReport},
            { typeof(DbEquipType), ItemType.EquipType},
            { typeof(DbGroupConnection), ItemType.GroupConnection},
            { typeof(DbMeasureScheme), ItemType.MeasureScheme},
            { typeof(DbMeasureSchemeList), ItemType.MeasureSchemeList},
            { typeof(DbMeasureSchemeReport), ItemType.MeasureSchemeReport},
            { typeof(DbMeasureSchemeGroup), ItemType.MeasureSchemeGroup},
            { typeof(DbNode), ItemType.Node},
            { typeof(DbReport), ItemType.Report},
            { typeof(DbReportFile), ItemType.ReportFile},
            { typeof(DbReportTask), ItemType.ReportTask},
            { typeof(DbSet), ItemType.Set},
            { typeof(DbSetEquip), ItemType.SetEquip},
            { typeof(DbSymbolScheme), ItemType.SymbolScheme},
            { typeof(DbSystemNode), ItemType.SystemNode},
            { typeof(DbTemperatureGraph), ItemType.TemperatureGraph},
            { typeof(DbTemperatureOutside), ItemType.TemperatureOutside},
            { typeof(DbUser), ItemType.User },
            { typeof(DbUserGroup), ItemType.UserGroup },
            { typeof(DbUserGroupItem), ItemType.UserGroupItem },
        };

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The cast holds because CanConvert admits only Item<Type>.
            var val = (Item<Type>)value;

            // For example, Id 5 with Type typeof(DbNode) yields
            // {"id":5,"type":(int)ItemType.Node}.
            var data = new JObject()
            {
                ["id"] = val.Id,
                ["type"] = (int)Mapper[val.Type]
            };

            // Items without a parent get no "parent" key. A parent's type goes through the same
            // Mapper lookup.
            if (val.Parent != null)
            {
                data["parent"] = new JObject()
                {
                    ["id"] = val.Parent.Id,
                    ["type"] = (int)Mapper[val.Parent.Type]
                };
            }

            data.WriteTo(writer);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact closed type matches, so derived types and other Item<T>
            // instantiations are not handled by this converter.
            if (objectType == typeof(Item<Type>))
                return true;

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Deserializing Item<Type> through this converter always throws.
            throw new NotSupportedException();
        }
    }

}
