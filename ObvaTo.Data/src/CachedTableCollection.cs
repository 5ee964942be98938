/*
 * Holds the settings and cached rows for a fixed set of XPO tables. Each table is a CachedTable in
 * a dictionary keyed by database table name and guarded by a LockObject. The constructor registers
 * every known table through SetTableSettingsInternal, which records its behavior, priority and the
 * fields to select, and turns the named relation fields into object groups. SetTableSettings adds
 * or reconfigures a table later under the write lock. Clear empties cached data and can also drop
 * the table settings, and Dispose drops everything and marks the instance so that Default builds a
 * fresh one on the next access.
 */
namespace ObvaTo.Data {

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;


    /// <summary>Представляет кеш сессии.</summary>
    public class CachedTableCollection : IDisposable {

        /// <summary>
        /// Shared instance returned by Default; it is replaced whenever it is null or has been
        /// disposed.
        /// </summary>
        private static CachedTableCollection _default;
        /// <summary>
        /// Guards only the check-and-replace of _default; the table dictionary has its own lock in
        /// Locker.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Set once by Dispose; Default reads it to decide whether the shared instance must be
        /// rebuilt.
        /// </summary>
        private bool isDisposed;

        /// <summary>Возвращает текущий объект кеша. При обращении к уничтоженному объекту будет создан новый.</summary>
        public static CachedTableCollection Default {
            // The check and the assignment run under one lock, so two threads that meet a disposed
            // instance at the same time get the same new collection instead of each building its
            // own.
            get {
                lock (locker) {
                    if (_default == null || _default.isDisposed) {
                        _default = new CachedTableCollection();
                    }

                    return _default;
                }
            }
        }

        /// <summary>
        /// Wraps the table dictionary; public methods reach the dictionary through Locker.Write()
        /// and the Object property of the returned value.
        /// </summary>
        public LockObject<Dictionary<string, CachedTable>> Locker { get; private set; }


        public CachedTableCollection() {
            // The dictionary is filled before it is handed to the LockObject at the end, so the
            // registrations below run without taking the lock.
            var tables = new Dictionary<string, CachedTable>();

            #region VspDataXpClassInfo

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSystemNode, CachedTableBehavior.Cache);

            // Relation names are matched against the persistent property names of the class. Each
            // match becomes a grouping field, and a name that matches no persistent property is
            // ignored.
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipType, CachedTableBehavior.Cache, relations: "Code");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipTypeParam, CachedTableBehavior.Cache, relations: "EquipTypeId");

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUser, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserGroup, CachedTableBehavior.Cache);
            // Several relation names give the table one object group for each matched field, here
            // one for UserId and one for UserGroupId.
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserGroupItem, CachedTableBehavior.Cache, relations: new[] { "UserId", "UserGroupId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserBalanceGroup, CachedTableBehavior.Cache, relations: new[] { "UserId", "BalanceGroupId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserEquip, CachedTableBehavior.Cache, relations: new[] { "UserId", "EquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserEquipList, CachedTableBehavior.Cache, relations: new[] { "UserId", "EquipListId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserMeasureScheme, CachedTableBehavior.Cache, relations: new[] { "UserId", "MeasureSchemeId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserMeasureSchemeList, CachedTableBehavior.Cache, relations: new[] { "UserId", "MeasureSchemeListId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserReport, CachedTableBehavior.Cache, relations: new[] { "UserId", "ReportId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbUserAccessObject, CachedTableBehavior.Cache, relations: new[] { "UserId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSipAccount, CachedTableBehavior.Cache, relations: "SystemNodeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbLoRaServer, CachedTableBehavior.Cache, relations: "SystemNodeId");

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbModemPool, CachedTableBehavior.Cache, relations: "SystemNodeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbModem, CachedTableBehavior.Cache, relations: new[] { "SystemNodeId", "ModemPoolId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbGroupConnection, CachedTableBehavior.Cache, relations: new[] { "SystemNodeId", "IsAlone" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquip, CachedTableBehavior.Cache, relations: new[] { "GroupConnectionId", "EquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipReport, CachedTableBehavior.Cache, relations: "EquipId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipSeason, CachedTableBehavior.Cache, relations: "EquipId");

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSet, CachedTableBehavior.Cache, relations: "EquipTypeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSetEquip, CachedTableBehavior.Cache, relations: new[] { "SetId", "EquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSetParam, CachedTableBehavior.Cache, relations: new[] { "SetId", "EquipTypeParamId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSystemMessageStatus, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipList, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbEquipListItem, CachedTableBehavior.Cache, relations: new[] { "EquipListId", "EquipId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbScheme, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSchemeChannel, CachedTableBehavior.Cache, relations: "SchemeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureScheme, CachedTableBehavior.Cache, relations: new[] { "SchemeId", "SystemNodeId", "EquipId", "NodeId", "NodeEquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeList, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeListItem, CachedTableBehavior.Cache, relations: new[] { "MeasureSchemeListId", "MeasureSchemeId" });
            // This is the only registration in the constructor that sets forceSelectAllFields to
            // true; the value is stored on the table as ForceSelectAllFields.
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeParam, CachedTableBehavior.Cache, relations: "MeasureSchemeId", forceSelectAllFields: true);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeReport, CachedTableBehavior.Cache, relations: "MeasureSchemeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeSeason, CachedTableBehavior.Cache, relations: "MeasureSchemeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeGroup, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMeasureSchemeGroupItem, CachedTableBehavior.Cache, relations: new[] { "MeasureSchemeGroupId", "MeasureSchemeId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbNode, CachedTableBehavior.Cache, relations: "AddressId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbNodeEquip, CachedTableBehavior.Cache, relations: new[] { "NodeId", "EquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbAddress, CachedTableBehavior.Cache, relations: "AddressId");

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbBalanceGroup, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbBalanceGroupItem, CachedTableBehavior.Cache, relations: "ParentBalanceGroupId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbCustomProperty, CachedTableBehavior.Cache, relations: "Code");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbCustomPropertyValue, CachedTableBehavior.Cache, relations: "CustomPropertyId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbConsumer, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSymbolScheme, CachedTableBehavior.Cache, relations: "EquipTypeId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbSymbolSchemeEquip, CachedTableBehavior.Cache, relations: new[] { "SymbolSchemeId", "EquipId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReport, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportItem, CachedTableBehavior.Cache, relations: "ReportId");
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportChannel, CachedTableBehavior.Cache, relations: "ReportItemId");

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportTask, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportTaskEquip, CachedTableBehavior.Cache, relations: new[] { "ReportTaskId", "EquipId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportTaskEquipList, CachedTableBehavior.Cache, relations: new[] { "ReportTaskId", "EquipListId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportTaskMeasureScheme, CachedTableBehavior.Cache, relations: new[] { "ReportTaskId", "MeasureSchemeId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbReportTaskMeasureSchemeList, CachedTableBehavior.Cache, relations: new[] { "ReportTaskId", "MeasureSchemeListId" });

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbTemperatureOutside, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbTemperatureGraph, CachedTableBehavior.Cache);

            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMapMeasureScheme, CachedTableBehavior.Cache, relations: new[] { "MeasureSchemeId", "MapId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMapNode, CachedTableBehavior.Cache, relations: new[] { "NodeId", "MapId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMapArea, CachedTableBehavior.Cache, relations: new[] { "AddressId", "MapId" });
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMap, CachedTableBehavior.Cache);
            SetTableSettingsInternal(in tables, VspDataHelper.XpoClasses.DbMapLevel, CachedTableBehavior.Cache, relations: "MapId");

            #endregion


            Locker = new LockObject<Dictionary<string, CachedTable>>(nameof(CachedTableCollection), tables);
        }

        /// <summary>
        /// Adds or reconfigures a table after construction and holds the write lock for the whole
        /// call. The arguments resolve to the overload without forceSelectAllFields, so that flag
        /// is always false for tables set up here.
        /// </summary>
        public void SetTableSettings(in XPClassInfo classInfo, in CachedTableBehavior tableBehavior, in int priority = 0, params string[] relations) {
            using var t = Locker.Write();
            SetTableSettingsInternal(t.Object, classInfo, tableBehavior, priority, relations);
        }

        /// <summary>
        /// Registers a table with priority 0 and no relations. It passes relations as default, i.e.
        /// null, which the main overload treats the same as an empty list.
        /// </summary>
        private void SetTableSettingsInternal(in Dictionary<string, CachedTable> tables, in XPClassInfo classInfo, in CachedTableBehavior tableBehavior) {
            SetTableSettingsInternal(tables, classInfo, tableBehavior, priority: 0, forceSelectAllFields: false, relations: default);
        }

        /// <summary>
        /// Registers a table with a priority and relations, and fixes forceSelectAllFields at
        /// false.
        /// </summary>
        private void SetTableSettingsInternal(in Dictionary<string, CachedTable> tables, in XPClassInfo classInfo, in CachedTableBehavior tableBehavior, in int priority, params string[] relations) {
            SetTableSettingsInternal(tables, classInfo, tableBehavior, priority, forceSelectAllFields: false, relations);
        }

        /// <summary>
        /// Creates or resets the CachedTable stored under classInfo.TableName and rebuilds its
        /// field list. Two classes mapped to the same table name share one entry, and the later
        /// registration wins.
        /// </summary>
        private void SetTableSettingsInternal(in Dictionary<string, CachedTable> tables, in XPClassInfo classInfo, in CachedTableBehavior tableBehavior, in int priority = 0, in bool forceSelectAllFields = false, params string[] relations) {
            if (!tables.TryGetValue(classInfo.TableName, out var table)) {
                table = new();
                tables.Add(classInfo.TableName, table);
            }
            else {
                // A re-registered table keeps its CachedTable object, but its field list and
                // groups are rebuilt from scratch because each group stores a position in
                // SelectFields. Cached rows in Objects are not touched here.
                table.SelectFields.Clear();
                table.GroupObjects.Clear();
            }

            table.ClassInfo = classInfo;
            table.Behavior = tableBehavior;
            table.Priority = priority;
            table.ForceSelectAllFields = forceSelectAllFields;

            // Fields are added in the order XPO lists the persistent properties, and that order
            // fixes each field's position in SelectFields.
            foreach (var member in classInfo.PersistentProperties) {
                // Properties marked with DelayedAttribute get no select field and cannot become a
                // group, even when they are named in relations.
                if (member.HasAttribute(typeof(DelayedAttribute))) {
                    continue;
                }

                // The null-conditional check covers the overloads that pass relations as null.
                if (relations?.Length > 0 && relations.Contains(member.Name)) {
                    // The group gets the position that its field is about to take. For example,
                    // with persistent properties Id, SetId and EquipId and relations SetId and
                    // EquipId, SetId gets index 1 and EquipId index 2, and both fields are flagged
                    // true.
                    table.GroupObjects.Add(member.Name, new CachedObjectGroup(member, table.SelectFields.Count));
                    table.SelectFields.Add(new CachedTableField(member.Name, true));
                }
                else {
                    table.SelectFields.Add(new CachedTableField(member.Name, false));
                }
            }
        }


        /// <summary>
        /// Empties the cached rows, the removed-key list and each group's field values, but keeps
        /// the table's settings. Resetting AllWasFilled marks the table as no longer fully loaded.
        /// </summary>
        private void ClearCachedTable(CachedTable table) {
            table.Objects.Clear();
            table.KeysRemoved.Clear();
            foreach (var group in table.GroupObjects.Values) {
                group.FieldValues.Clear();
            }
            table.AllWasFilled = false;
        }

        /// <summary>
        /// Runs under the write lock. With removeTables false only the cached data is cleared and
        /// the registered tables stay; with true the dictionary is emptied too, so no table has
        /// settings until SetTableSettings adds it again.
        /// </summary>
        public void Clear(bool removeTables = false) {
            using var t = Locker.Write();

            foreach (var item in t.Object) {
                ClearCachedTable(item.Value);
            }

            if (removeTables) {
                t.Object.Clear();
            }
        }

        /// <summary>Закрывает объект кеша, освобождая необходимые ресурсы.</summary>
        public void Dispose() {
            using var t = Locker.Write();

            // Only the first call clears and removes the tables; later calls do nothing. Once the
            // flag is set, Default replaces this instance.
            if (!isDisposed) {
                isDisposed = true;
                Clear(removeTables: true);
            }
        }
    }
}
