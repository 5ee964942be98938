/*
 * Wraps one database object, or an array of measure schemes, as a report object with a type, a
 * display name and an Id. The FromDb factories take the type from the runtime class unless the
 * caller passes one. The Get methods then switch on that same stored object to read back the equip
 * or the measure schemes. CloneToSession rebuilds the wrapper through FromDb so that the result
 * belongs to another XPO session, and FindReportTables hands the whole object to ReportHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Объект отчета: прибор, точка учета, список или группа точек учета, балансовая группа или
    /// объект учета.
    /// </summary>
    public class ReportObject
    {
        public ReportObjectTypeEnum Type { get; private set; }

        /// <summary>
        /// Объект базы данных (для списка точек учета - массив DbMeasureScheme).
        /// </summary>
        public object Object { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Идентификатор объекта базы данных (0 - список или объект без Id).
        /// </summary>
        public int Id => (Object as IIdProvider)?.Id ?? 0;

        /// <summary>
        /// Private, so every instance goes through FromDb, which limits Object to the shown
        /// database classes or to a DbMeasureScheme array.
        /// </summary>
        private ReportObject(ReportObjectTypeEnum type, object obj, string name)
        {
            Type = type;
            Object = obj;
            Name = name;
        }

        /// <summary>
        /// A non-null type overrides the type derived from the class, so the same DbMeasureScheme
        /// can carry another ReportObjectTypeEnum; CloneToSession passes Type here so that an
        /// overridden type is kept.
        /// </summary>
        public static ReportObject FromDb(PersistentBase dbObject, ReportObjectTypeEnum? type = null)
        {
            switch (dbObject)
            {
                case DbEquip dbEquip:
                    return new ReportObject(type ?? ReportObjectTypeEnum.Equip, dbEquip, dbEquip.Name);
                case DbMeasureScheme dbMeasureScheme:
                    return new ReportObject(type ?? ReportObjectTypeEnum.MeasureScheme, dbMeasureScheme, dbMeasureScheme.Name);
                case DbMeasureSchemeGroup dbMeasureSchemeGroup:
                    return new ReportObject(type ?? ReportObjectTypeEnum.MeasureSchemeGroup, dbMeasureSchemeGroup, dbMeasureSchemeGroup.Name);
                case DbMeasureSchemeList dbMeasureSchemeList:
                    return new ReportObject(type ?? ReportObjectTypeEnum.ListOfMeasureSchemes, dbMeasureSchemeList, dbMeasureSchemeList.Name);
                case DbBalanceGroup dbBalanceGroup:
                    return new ReportObject(type ?? ReportObjectTypeEnum.BalanceObject, dbBalanceGroup, dbBalanceGroup.Name);
                case DbNode dbNode:
                    return new ReportObject(type ?? ReportObjectTypeEnum.Node, dbNode, dbNode.Name);
                case null:
                    throw new ArgumentNullException(nameof(dbObject));
                default:
                    // Any other persistent class is rejected, with its class name as the message.
                    throw new ArgumentException(dbObject.GetType().Name);
            }
        }

        /// <summary>
        /// Список точек учета.
        /// </summary>
        public static ReportObject FromDb(IEnumerable measureSchemes)
        {
            // Cast throws if an element is not a DbMeasureScheme. The name joins the scheme names,
            // so schemes named A and B give "A, B", and an empty sequence gives an empty name; Id
            // is 0 because an array is not an IIdProvider.
            var array = measureSchemes.Cast<DbMeasureScheme>().ToArray();
            return new ReportObject(ReportObjectTypeEnum.ListOfMeasureSchemes, array, string.Join(", ", array.Select(it => it.Name)));
        }

        public DbEquip GetEquip()
        {
            switch (Object)
            {
                case DbEquip dbEquip:
                    return dbEquip;
                case DbMeasureScheme dbMeasureScheme:
                    // A scheme yields the equip of its node equip, or null when NodeEquipId is not
                    // set.
                    return dbMeasureScheme.NodeEquipId?.EquipId;
                default:
                    return null;
            }
        }

        public DbMeasureScheme GetMeasureScheme()
        {
            return Object as DbMeasureScheme;
        }

        /// <summary>
        /// Точки учета объекта отчета (для прибора - точки учета, в которых он узловой).
        /// </summary>
        public DbMeasureScheme[] GetMeasureSchemes()
        {
            switch (Object)
            {
                case DbMeasureScheme dbMeasureScheme:
                    return new[] { dbMeasureScheme };
                // Returns the stored array itself, so any change to the result also changes this
                // report object.
                case DbMeasureScheme[] dbMeasureSchemes:
                    return dbMeasureSchemes;
                case DbMeasureSchemeList dbMeasureSchemeList:
                    // List items without a measure scheme are dropped, and the rest keep the order
                    // of the collection.
                    return dbMeasureSchemeList.MeasureSchemeListItems.Select(it => it.MeasureSchemeId).Where(it => it != null).ToArray();
                case DbMeasureSchemeGroup dbMeasureSchemeGroup:
                    // Group items are sorted by Number first, so items numbered 2 and 1 come back
                    // as the scheme of item 1 followed by the scheme of item 2.
                    return dbMeasureSchemeGroup.MeasureSchemeGroupItems.OrderBy(it => it.Number).Select(it => it.MeasureSchemeId).Where(it => it != null).ToArray();
                case DbBalanceGroup dbBalanceGroup:
                    return dbBalanceGroup.BalanceGroupItems.Select(it => it.MeasureSchemeId).Where(it => it != null).ToArray();
                case DbNode dbNode:
                    return dbNode.MeasureSchemes.ToArray();
                case DbEquip dbEquip:
                    // Flattens the schemes of all node equips with no Distinct, so a scheme
                    // reached through two node equips appears twice.
                    return dbEquip.NodeEquips.SelectMany(it => it.MeasureSchemes).ToArray();
                default:
                    // Never returns null: an unhandled object gives an empty array.
                    return new DbMeasureScheme[0];
            }
        }

        public List<ReportTableInfo> FindReportTables(ReportDataSourceEnum dataSource)
        {
            return ReportHelper.FindReportTables(this, dataSource);
        }

        /// <summary>
        /// Тот же объект отчета, прочитанный в указанной сессии.
        /// </summary>
        public ReportObject CloneToSession(Session session)
        {
            // An array is re-read item by item by Id and rebuilt through the list factory, so its
            // type is always ListOfMeasureSchemes.
            if (Object is DbMeasureScheme[] dbMeasureSchemes)
                return FromDb(dbMeasureSchemes.Select(it => session.GetObjectByKey<DbMeasureScheme>(it.Id)).ToArray());

            var dbObject = (PersistentBase)Object;
            // Any other object is looked up in the target session by its class info and key, and
            // Type is passed on so that an overridden type survives.
            return FromDb((PersistentBase)session.GetObjectByKey(dbObject.ClassInfo, dbObject.ClassInfo.GetId(dbObject)), Type);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
