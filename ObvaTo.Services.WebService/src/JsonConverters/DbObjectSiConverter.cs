/*
 * Shared base for JSON converters that write data-layer records for the client. It holds the
 * StatusInfo used for permission and status lookups, catalog root tree items that subclasses use
 * as parents, and the list of record types the converter accepts. Newtonsoft calls CanConvert to
 * decide whether to route a value here; WriteJson is left to subclasses, and reading is not
 * supported.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.JsonConverters
{
    /// <summary>
    /// Преобразование объектов базы данных в JSON объекты для работы с клиентским приложением.
    /// </summary>
    abstract class DbObjectSiConverter : JsonConverter
    {
        /// <summary>
        /// The StatusInfo passed in is the one that every later allow check and status lookup in
        /// subclasses uses.
        /// </summary>
        protected DbObjectSiConverter(StatusInfo statusInfo)
        {
            StatusInfo = statusInfo;
        }

        protected StatusInfo StatusInfo { get; set; }

        /// <summary>
        /// Every catalog root has id 0. Subclasses copy their Id and Type into the Parent
        /// references of new items; the text is the root's display caption.
        /// </summary>
        protected readonly Models.UI.TreeItem EquipLists = new Models.UI.TreeItem(0, ItemType.EquipListCatalog, "Списки приборов");
        protected readonly Models.UI.TreeItem Equips = new Models.UI.TreeItem(0, ItemType.EquipCatalog, "Приборы");

        protected readonly Models.UI.TreeItem PointLists = new Models.UI.TreeItem(0, ItemType.MeasureSchemeListCatalog, "Списки точек учета");
        protected readonly Models.UI.TreeItem Points = new Models.UI.TreeItem(0, ItemType.MeasureSchemeCatalog, "Точки учета");

        protected readonly Models.UI.TreeItem ReportTasks = new Models.UI.TreeItem(0, ItemType.ReportTasksCatalog, "Автоматическое формирование отчетов");

        /// <summary>
        /// Типы для сериализации.
        /// </summary>
        protected readonly Type[] Types = {
            typeof(DbEquipList),  typeof(DbSystemNode), typeof(DbGroupConnection), typeof(DbEquip), typeof(DbMeasureSchemeList), 
            typeof(DbAddress), typeof(DbNode), typeof(DbMeasureScheme), typeof(DbBalanceGroup),typeof(DbReport),
            typeof(DbReportTask),
            typeof(DbReportFile), typeof(DbMeasureSchemeGroup), typeof(DbUser), typeof(DbUserGroupItem), typeof(DbSet), typeof(DbSetEquip),
            typeof(DbUserGroup), typeof(DbCustomProperty), typeof(DbEquipReport), typeof(DbMeasureSchemeReport),
            typeof(DbSymbolScheme), typeof(DbEquipType), typeof(DbTemperatureOutside), typeof(DbTemperatureGraph)
        };
        /// <summary>
        /// Проверяет, поддерживается ли данный объект для сереилзации/десериализации.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // Exact match against Types, so derived types and unlisted types are left to the
            // serializer's default handling.
            return Types.Any(t => (t == objectType));
        }

        /// <summary>
        /// Чтение JSON объектов не поддерживается.
        /// </summary>          
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Deserializing any listed type through this converter throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
