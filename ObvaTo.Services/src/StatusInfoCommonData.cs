/*
 * Builds an in-memory snapshot of equipment, group connections, system nodes, measure schemes,
 * nodes, addresses, and their lists and groups, either for one user or for all users, and
 * publishes it through a static lock so it can be shared. The constructor loads slim rows in up to
 * four batched SelectData calls, each restricted by the user's access id sets, then loads message
 * statuses, unconfirmed-message counts and season flags unless skipStatus is set. It turns the
 * rows into id-to-id maps and walks those maps recursively to prebuild a status source for every
 * loaded object, so the relation maps must be filled before the source dictionaries. The public
 * getters only read the maps, and Dispose clears and nulls them, so a disposed snapshot must not
 * be read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    /// <summary>
    /// Every property has a private setter, so after the constructor only Dispose changes an
    /// instance.
    /// </summary>
    public class StatusInfoCommonData : IDisposable
    {
        /// <summary>
        /// UpdateDefault dereferences this without a null check, so it must be assigned before the
        /// first refresh or a NullReferenceException is thrown.
        /// </summary>
        public static LockObject<StatusInfoCommonData> LockDefault { get; set; }

        /// <summary>
        /// Обновить общий объект статусов
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userId"></param>
        /// <param name="skipStatus"></param>
        /// <param name="cancellationToken"></param>
        public static void UpdateDefault(Session session, int? userId, bool skipStatus, CancellationToken cancellationToken)
        {
            // The snapshot is built before the lock is taken, so the database loads happen while
            // the lock is not held. If construction throws, for example on cancellation, the
            // previously published snapshot stays in place unchanged.
            var tmpStatusInfoCommonData = new StatusInfoCommonData(session, userId, skipStatus, cancellationToken);
            using (var ticket = LockDefault.Write(ref cancellationToken))
            {
                // The old snapshot is disposed while the write lock is still held, so no reader
                // can get it once its collections are cleared and set to null. The program that
                // refreshes the snapshot (the web service's ServiceCore) assigns LockDefault.
                ticket.Object?.Dispose();
                // Ownership passes to the lock here, and the next UpdateDefault call disposes this
                // instance.
                ticket.Object = tmpStatusInfoCommonData;
            }
        }

        /// <summary>
        /// Only Dispose sets this, and nothing clears it again, so repeated Dispose calls do
        /// nothing.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Объекты доступа по пользователю
        /// </summary>
        public Dictionary<int, AccessObjects> AccessObjectsByUser { get; private set; }

        #region Объекты с отслеживанием статуса ошибки

        /// <summary>
        /// Оборудование
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> Equips { get; private set; }

        /// <summary>
        /// Каналообразующее оборудование
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> GroupConnections { get; private set; }

        /// <summary>
        /// Системы мощности
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> SystemNodes { get; private set; }

        /// <summary>
        /// Списки оборудования
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> EquipLists { get; private set; }

        /// <summary>
        /// Точки учета
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> MeasureSchemes { get; private set; }

        /// <summary>
        /// Списки точек учета
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> MeasureSchemeLists { get; private set; }

        /// <summary>
        /// Группы точек учета
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> MeasureSchemeGroups { get; private set; }

        /// <summary>
        /// Группы учета
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> BalanceGroups { get; private set; }

        /// <summary>
        /// Узлы
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> Nodes { get; private set; }

        /// <summary>
        /// Адреса
        /// </summary>
        public Dictionary<int, SystemMessageObjectSource> Addresses { get; private set; }

        #endregion

        #region Доступные объекты по пользователю

        /// <summary>
        /// These hold the ids of sets, symbol schemes and reports the user can reach, or of all
        /// rows when the snapshot is built for every user. They come from the fourth batch, start
        /// as empty arrays and are null after Dispose.
        /// </summary>
        public int[] Sets { get; private set; }
        public int[] SymbolSchemes { get; private set; }
        public int[] Reports { get; private set; }

        #endregion

        #region Связи в таблицах

        /// <summary>
        /// Каналообразующее оборудование по системе мощности, ключ - оборудование
        /// </summary>
        public Dictionary<int, int[]> ArrayGroupConnectionsInSystemNode { get; private set; }

        /// <summary>
        /// Оборудование по каналообразующему оборудованию, ключ - оборудование
        /// </summary>
        public Dictionary<int, int[]> ArrayEquipsInGroupConnection { get; private set; }

        /// <summary>
        /// Оборудование по спискок оборудования
        /// </summary>
        public Dictionary<int, int[]> ArrayEquipsInEquipList { get; private set; }

        /// <summary>
        /// Точки учета по оборудованию, ключ - оборудование
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInEquip { get; private set; }

        /// <summary>
        /// Точки учета по узлу, ключ - узел
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInNode1 { get; private set; }

        /// <summary>
        /// Точки учета по списку точек учета
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInMeasureSchemeList { get; private set; }

        /// <summary>
        /// Точки учета по группам точек учета
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInMeasureSchemeGroup { get; private set; }

        /// <summary>
        /// Узлы по адресу
        /// </summary>
        public Dictionary<int, int[]> ArrayNodesInAddress { get; private set; }

        /// <summary>
        /// Адреса по адресу
        /// </summary>
        public Dictionary<int, int[]> ArrayAddressesInAddress { get; private set; }

        /// <summary>
        /// Точки учета по группе учета
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInBalanceGroup1 { get; private set; }

        /// <summary>
        /// Точки учета по подгруппе учета
        /// </summary>
        public Dictionary<int, int[]> ArrayMeasureSchemesInBalanceGroup2 { get; private set; }

        /// <summary>
        /// Модемы по пулу модемов
        /// </summary>
        public Dictionary<int, int[]> ArrayModemsInModemPool { get; private set; }

        /// <summary>
        /// Каналообразующее оборудование по оборудованию, ключ - оборудование
        /// </summary>
        public Dictionary<int, int> GroupConnectionInEquip { get; private set; }

        /// <summary>
        /// Оборудование, выбранное основным в точке учета, ключ - точка учета
        /// </summary>
        public Dictionary<int, int> EquipInMeasureScheme { get; private set; }

        /// <summary>
        /// Оборудование, привязанное к параметрам точки учета, ключ - точка учета
        /// </summary>
        public Dictionary<int, int[]> ArrayEquipsInMeasureScheme { get; private set; }

        #endregion

        /// <summary>
        /// Данные по статусу записей журнала
        /// </summary>
        public Dictionary<SystemMessageObject, SystemMessageStatusDef[]> MessageStatus { get; private set; }

        /// <summary>
        /// Данные по сообщениям, которые не подтверждены пользователем
        /// </summary>
        public Dictionary<int, Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum,int>[]>> NotConfirm { get; private set; }

        /// <summary>
        /// Мгновенные профили мощности с подготовленными сезонами
        /// </summary>
        public int[] MeasureSchemesExistSuggestSeasons { get; private set; }

        /// <summary>
        /// Builds one select over the class's table under the alias N0 that returns the given
        /// columns in the given order. A null columnValues means no id restriction. An empty set
        /// means the user may see nothing, and the method then returns null so the caller skips the
        /// query instead of sending an empty IN list. Example: EquipIds {4, 9} gives N0.Id IN (4,
        /// 9), and EquipIds {} gives null.
        /// </summary>
        private static SelectStatement CreateSelect(XPClassInfo xpClassInfo, string column, HashSet<int> columnValues, CriteriaOperator additionalFilter, params string[] fields)
        {
            // Without at least one column there is nothing to map into the slim objects, so a null
            // or empty list throws ArgumentException.
            if (fields == null || fields.Length == 0)
            {
                throw new ArgumentException(nameof(fields));
            }
            CriteriaOperator filter = null;
            if (columnValues != null)
            {
                // A restriction needs a column to apply to, so non-null values with a null or
                // empty column name throw.
                if (string.IsNullOrEmpty(column))
                {
                    throw new ArgumentException(nameof(column));
                }
                if (columnValues.Count == 0)
                {
                    return null;
                }
                // The operand uses the alias N0, the same alias the statement gets below, so the
                // IN condition binds to this table.
                filter = new InOperator(
                    new QueryOperand(xpClassInfo.Table.GetColumn(column), "N0"),
                    columnValues.Select(c => new OperandValue(c)));
            }
            if (additionalFilter != null)
            {
                // When both filters exist they are ANDed. When no id set was given, the extra
                // filter is used alone, as in the measure-scheme parameter query in all-users
                // mode.
                filter = filter != null ? CriteriaOperator.And(filter, additionalFilter) : additionalFilter;
            }
            var selectStatement = new SelectStatement(xpClassInfo.Table, "N0") {Condition = filter};
            foreach (var field in fields)
            {
                // Each row's Values come back in this column order and are passed whole to the
                // matching DbSlim constructor, whose Fields array is the one given here.
                selectStatement.Operands.Add(new QueryOperand(xpClassInfo.Table.GetColumn(field), selectStatement.Alias));
            }
            return selectStatement;
        }

        /// <summary>
        /// Starts every collection empty. A snapshot that returns early because the user was not
        /// found, or that skips statuses, still answers getters with empty results rather than
        /// null.
        /// </summary>
        private StatusInfoCommonData()
        {
            AccessObjectsByUser = new Dictionary<int, AccessObjects>();

            Equips = new Dictionary<int, SystemMessageObjectSource>();
            GroupConnections = new Dictionary<int, SystemMessageObjectSource>();
            SystemNodes = new Dictionary<int, SystemMessageObjectSource>();
            EquipLists = new Dictionary<int, SystemMessageObjectSource>();
            MeasureSchemes = new Dictionary<int, SystemMessageObjectSource>();
            MeasureSchemeLists = new Dictionary<int, SystemMessageObjectSource>();
            MeasureSchemeGroups = new Dictionary<int, SystemMessageObjectSource>();
            BalanceGroups = new Dictionary<int, SystemMessageObjectSource>();
            Nodes = new Dictionary<int, SystemMessageObjectSource>();
            Addresses = new Dictionary<int, SystemMessageObjectSource>();

            Sets = Array.Empty<int>();
            SymbolSchemes = Array.Empty<int>();
            Reports = Array.Empty<int>();

            ArrayGroupConnectionsInSystemNode = new Dictionary<int, int[]>();
            ArrayEquipsInGroupConnection = new Dictionary<int, int[]>();
            ArrayEquipsInEquipList = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInEquip = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInNode1 = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInMeasureSchemeList = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInMeasureSchemeGroup = new Dictionary<int, int[]>();
            ArrayNodesInAddress = new Dictionary<int, int[]>();
            ArrayAddressesInAddress = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInBalanceGroup1 = new Dictionary<int, int[]>();
            ArrayMeasureSchemesInBalanceGroup2 = new Dictionary<int, int[]>();
            ArrayModemsInModemPool = new Dictionary<int, int[]>();
            GroupConnectionInEquip = new Dictionary<int, int>();
            EquipInMeasureScheme = new Dictionary<int, int>();
            ArrayEquipsInMeasureScheme = new Dictionary<int, int[]>();

            MessageStatus = new Dictionary<SystemMessageObject, SystemMessageStatusDef[]>();
            NotConfirm = new Dictionary<int, Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]>>();

            MeasureSchemesExistSuggestSeasons = Array.Empty<int>();
        }

        /// <summary>
        /// Runs the stages in order: users and access sets, four batches of slim rows, statuses
        /// unless skipStatus, derived maps, then status sources. Cancellation is checked between
        /// stages. A cancelled build throws OperationCanceledException out of the constructor, so
        /// UpdateDefault never publishes the half-filled instance.
        /// </summary>
        public StatusInfoCommonData(Session Session, int? userId, bool skipStatus, CancellationToken cancellationToken) : this()
        {
            // This is checked before the user query, so an already cancelled token causes no
            // database work.
            cancellationToken.ThrowIfCancellationRequested();
            // Загрузка данных
            // Пользователи
            var dbUsers = userId != null ? Session.Query<DbUser>().Where(it => it.Id == userId).ToArray() : Session.Query<DbUser>().ToArray();
            AccessObjectsByUser = AccessObjects.FromDb(dbUsers);
            AccessObjects accessObjects = null;
            if (userId != null)
            {
                // The query above filtered by Id, so this takes the selected user's access sets.
                accessObjects = AccessObjectsByUser.Values.FirstOrDefault();
                // No user row means no access, so the snapshot keeps the empty collections.
                if (accessObjects == null)
                {
                    return;
                }
            }

            // 1я порция объектов
            var slimSelects = new List<SelectStatement>
            {
                CreateSelect(VspDataHelper.XpoClasses.DbSystemNode, "Id", accessObjects?.SystemNodeIds, null, DbSlimSystemNode.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbModemPool, null, null, null, DbSlimModemPool.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbModem, null, null, null, DbSlimModem.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbGroupConnection, "Id", accessObjects?.GroupConnectionIds, null, DbSlimGroupConnection.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbEquipType, null, null, null, DbSlimEquipType.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbEquip, "Id", accessObjects?.EquipIds, null, DbSlimEquip.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbEquipList, "Id", accessObjects?.EquipListIds, null, DbSlimEquipList.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbEquipListItem, "EquipListId", accessObjects?.EquipListIds, null, DbSlimEquipListItem.Fields),
            };

            int index;

            // Null selects, which come from empty access sets, are removed before sending.
            // slimSelects keeps its full length so the result slots stay aligned with the list
            // order.
            var statements = slimSelects.Where(c => c != null).ToArray();
            // The result array is pre-sized with null slots. When every select was skipped no
            // query runs, each slot stays null, and the reads below turn every null slot into an
            // empty array.
            var slimSelectedData = new SelectedData(new SelectStatementResult[slimSelects.Count]);
            if (statements.Length > 0)
            {
                index = 0;
                // All non-null statements go to the data layer in one SelectData call, and the
                // result sets come back in statement order.
                var selectedData = Session.DataLayer.SelectData(statements);
                for (var i = 0; i < slimSelects.Count; i++)
                {
                    // Puts each result back into the slot of the select that produced it. Example:
                    // 8 selects with nulls at positions 0 and 3 send 6 statements. Slots 1, 2, 4,
                    // 5, 6 and 7 receive results 0 to 5, and slots 0 and 3 stay null.
                    slimSelectedData.ResultSet[i] = slimSelects[i] != null ? selectedData.ResultSet[index++] : null;
                }
            }

            index = 0;
            // Each read advances index first and then uses index - 1, so both halves of the
            // conditional refer to the same slot. The reads must stay in the same order as the
            // selects in slimSelects, or rows would be parsed into the wrong slim type.
            var systemNodes = slimSelectedData.ResultSet[index++] == null ? new DbSlimSystemNode[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimSystemNode(c.Values)).ToArray();
            if (slimSelectedData.ResultSet[index++] != null)
            {
                slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimModemPool(c.Values)).ToArray();
            }
            else
            {
                var modemPools = new DbSlimModemPool[0];
            }
            var modems = slimSelectedData.ResultSet[index++] == null ? new DbSlimModem[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimModem(c.Values)).ToArray();
            var groupConnections = slimSelectedData.ResultSet[index++] == null ? new DbSlimGroupConnection[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimGroupConnection(c.Values)).ToArray();
            if (slimSelectedData.ResultSet[index++] != null)
            {
                slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimEquipType(c.Values)).ToArray();
            }
            else
            {
                var equipTypes = new DbSlimEquipType[0];
            }
            var equips = slimSelectedData.ResultSet[index++] == null ? new DbSlimEquip[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimEquip(c.Values)).ToArray();
            var equipLists = slimSelectedData.ResultSet[index++] == null ? new DbSlimEquipList[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimEquipList(c.Values)).ToArray();
            var equipListItems = slimSelectedData.ResultSet[index++] == null ? new DbSlimEquipListItem[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimEquipListItem(c.Values)).ToArray();

            // Checked between batches, so a cancelled refresh stops before the next round trip.
            cancellationToken.ThrowIfCancellationRequested();

            // 2я порция объектов
            slimSelects = new List<SelectStatement>
            {
                CreateSelect(VspDataHelper.XpoClasses.DbAddress, "Id", accessObjects?.AddressIds, null, DbSlimAddress.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbNode, "Id", accessObjects?.NodeIds, null, DbSlimNode.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbNodeEquip, "NodeId", accessObjects?.NodeIds, null, DbSlimNodeEquip.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureScheme, "Id", accessObjects?.MeasureSchemeIds, null, DbSlimMeasureScheme.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureSchemeParam, "MeasureSchemeId", accessObjects?.MeasureSchemeIds,
                    new UnaryOperator(UnaryOperatorType.Not, new UnaryOperator(UnaryOperatorType.IsNull, new QueryOperand(VspDataHelper.XpoClasses.DbMeasureSchemeParam.Table.GetColumn(nameof(DbMeasureSchemeParam.NodeEquipId)), "N0"))),
                    DbSlimMeasureSchemeParam.Fields)
            };

            // Uses the same send-and-realign steps as the first batch, here for addresses, nodes,
            // node equips, measure schemes and their parameters.
            statements = slimSelects.Where(c => c != null).ToArray();
            slimSelectedData = new SelectedData(new SelectStatementResult[slimSelects.Count]);
            if (statements.Length > 0)
            {
                index = 0;
                var selectedData = Session.DataLayer.SelectData(statements);
                for (var i = 0; i < slimSelects.Count; i++)
                {
                    slimSelectedData.ResultSet[i] = slimSelects[i] != null ? selectedData.ResultSet[index++] : null;
                }
            }

            index = 0;
            var addresses = slimSelectedData.ResultSet[index++] == null ? new DbSlimAddress[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimAddress(c.Values)).ToArray();
            var nodes = slimSelectedData.ResultSet[index++] == null ? new DbSlimNode[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimNode(c.Values)).ToArray();
            // Node equips are kept by Id because measure schemes and their parameters refer to
            // them through NodeEquipId. ToDictionary throws ArgumentException on a duplicate Id.
            var allNodeEquips = slimSelectedData.ResultSet[index++] == null ? new Dictionary<int, DbSlimNodeEquip>() : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimNodeEquip(c.Values)).ToDictionary(c => c.Id, c => c);
            var measureSchemes = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureScheme[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureScheme(c.Values)).ToArray();
            // Only parameter rows with a non-null NodeEquipId are returned, because of the extra
            // filter sent with that query. When an access set exists, they are also limited to the
            // user's measure schemes.
            var measureSchemeParams = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureSchemeParam[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureSchemeParam(c.Values)).ToArray();

            cancellationToken.ThrowIfCancellationRequested();

            // 3я порция объектов
            slimSelects = new List<SelectStatement>
            {
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureSchemeList, "Id", accessObjects?.MeasureSchemeListIds, null, DbSlimMeasureSchemeList.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureSchemeListItem, "MeasureSchemeListId", accessObjects?.MeasureSchemeListIds, null, DbSlimMeasureSchemeListItem.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureSchemeGroup, "Id", accessObjects?.MeasureSchemeGroupIds, null, DbSlimMeasureSchemeGroup.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbMeasureSchemeGroupItem, "MeasureSchemeGroupId", accessObjects?.MeasureSchemeGroupIds, null, DbSlimMeasureSchemeGroupItem.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbBalanceGroup, "Id", accessObjects?.BalanceGroupIds, null, DbSlimBalanceGroup.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbBalanceGroupItem, "ParentBalanceGroupId", accessObjects?.BalanceGroupIds, null, DbSlimBalanceGroupItem.Fields)
            };

            // The third batch loads lists, groups and balance groups together with their item
            // rows. Each item query is restricted by the same id set as its parent query, so items
            // of groups the user cannot reach are never loaded.
            statements = slimSelects.Where(c => c != null).ToArray();
            slimSelectedData = new SelectedData(new SelectStatementResult[slimSelects.Count]);
            if (statements.Length > 0)
            {
                index = 0;
                var selectedData = Session.DataLayer.SelectData(statements);
                for (var i = 0; i < slimSelects.Count; i++)
                {
                    slimSelectedData.ResultSet[i] = slimSelects[i] != null ? selectedData.ResultSet[index++] : null;
                }
            }

            index = 0;
            var measureSchemeLists = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureSchemeList[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureSchemeList(c.Values)).ToArray();
            var measureSchemeListItems = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureSchemeListItem[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureSchemeListItem(c.Values)).ToArray();
            var measureSchemeGroups = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureSchemeGroup[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureSchemeGroup(c.Values)).ToArray();
            var measureSchemeGroupItems = slimSelectedData.ResultSet[index++] == null ? new DbSlimMeasureSchemeGroupItem[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimMeasureSchemeGroupItem(c.Values)).ToArray();
            var balanceGroups = slimSelectedData.ResultSet[index++] == null ? new DbSlimBalanceGroup[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimBalanceGroup(c.Values)).ToArray();
            var balanceGroupItems = slimSelectedData.ResultSet[index++] == null ? new DbSlimBalanceGroupItem[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimBalanceGroupItem(c.Values)).ToArray();

            cancellationToken.ThrowIfCancellationRequested();

            // 4я порция объектов
            slimSelects = new List<SelectStatement>
            {
                CreateSelect(VspDataHelper.XpoClasses.DbReport, "Id", accessObjects?.ReportIds, null, DbSlimReport.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbSymbolScheme, "Id", accessObjects?.SymbolSchemeIds, null, DbSlimSymbolScheme.Fields),
                CreateSelect(VspDataHelper.XpoClasses.DbSet, "Id", accessObjects?.SetIds, null, DbSlimSet.Fields)
            };

            // The fourth batch only feeds the Sets, SymbolSchemes and Reports id arrays.
            statements = slimSelects.Where(c => c != null).ToArray();
            slimSelectedData = new SelectedData(new SelectStatementResult[slimSelects.Count]);
            if (statements.Length > 0)
            {
                index = 0;
                var selectedData = Session.DataLayer.SelectData(statements);
                for (var i = 0; i < slimSelects.Count; i++)
                {
                    slimSelectedData.ResultSet[i] = slimSelects[i] != null ? selectedData.ResultSet[index++] : null;
                }
            }

            index = 0;
            var reports = slimSelectedData.ResultSet[index++] == null ? new DbSlimReport[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimReport(c.Values)).ToArray();
            var symbolSchemes = slimSelectedData.ResultSet[index++] == null ? new DbSlimSymbolScheme[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimSymbolScheme(c.Values)).ToArray();
            var sets = slimSelectedData.ResultSet[index++] == null ? new DbSlimSet[0] : slimSelectedData.ResultSet[index - 1].Rows.Select(c => new DbSlimSet(c.Values)).ToArray();

            cancellationToken.ThrowIfCancellationRequested();

            // 5я порция объектов
            // Статус объектов
            ICollection dbDbSystemMessageStatuss;
            // With skipStatus the journal tables are not queried at all. MessageStatus ends up
            // empty, and NotConfirm and MeasureSchemesExistSuggestSeasons are reset to empty,
            // while the relation maps and status sources are still built.
            if (skipStatus)
            {
                dbDbSystemMessageStatuss = new DbSystemMessageStatus[0];
                NotConfirm = new Dictionary<int, Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]>>();
                MeasureSchemesExistSuggestSeasons = new int[0];
            }
            else
            {
                // Loads the status objects through the session with the user's system-object
                // criteria, or with no criteria when accessObjects is null, and with no sorting
                // and no row limit.
                dbDbSystemMessageStatuss = Session.GetObjects(VspDataHelper.XpoClasses.DbSystemMessageStatus, accessObjects?.GetSystemObjectCriteria(), null, 0, true, true);

                // Пользователь не подтверждает сообщения
                var qMessageConfirmation = Session.Query<DbSystemMessageUser>().Where(it => !it.IsConfirm);
                // Only unconfirmed rows are counted. In all-users mode the query covers every
                // user, so NotConfirm gets one entry for each user who has any unconfirmed
                // message.
                if (userId != null)
                {
                    qMessageConfirmation = qMessageConfirmation.Where(it => it.UserId == userId);
                }

                // Each result row is one combination of user, object type, object id and message
                // type, together with the number of unconfirmed messages for it.
                var notConfirmCounts = qMessageConfirmation
                    .GroupBy(it => new
                    {
                        it.UserId,
                        it.SystemMessageId.ObjectType,
                        it.SystemMessageId.ObjectId,
                        it.SystemMessageId.Type
                    })
                    .Select(it => new {it.Key, Count = it.Count()})
                    .ToArray();

                NotConfirm = new Dictionary<int, Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]>>();
                // The flat counts are regrouped in memory, first by user and then by object.
                // Example: user 5 with 3 unconfirmed messages of one type and 1 of another on
                // equip 12 yields NotConfirm[5][(Equip, 12)] = [(first type, 3), (second type,
                // 1)].
                foreach (var userGroup in notConfirmCounts.GroupBy(it => it.Key.UserId))
                {
                    var userNotConfirm = NotConfirm[userGroup.Key] = new Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]>();
                    // Object type and message type are converted through int into the enum types,
                    // so the stored numbers must match the enum values.
                    foreach (var objectGroup in userGroup.GroupBy(it => new SystemMessageObject((SystemMessageObjectTypeEnum)(int)it.Key.ObjectType, it.Key.ObjectId)))
                    {
                        userNotConfirm[objectGroup.Key] = objectGroup.Select(it => new Tuple<SystemMessageTypeEnum, int>((SystemMessageTypeEnum)(int)it.Key.Type, it.Count)).ToArray();
                    }
                }

                // Мгновенные профили мощности, для которых существуют сезоны
                var q = Session.Query<DbMeasureSchemeSeason>().Where(it => it.ConfirmType == 1);
                // The measure-scheme restriction applies only when an access set exists. In
                // all-users mode every season row with ConfirmType 1 counts.
                if (accessObjects?.MeasureSchemeIds != null)
                {
                    q = q.Where(it => accessObjects.MeasureSchemeIds.Contains(it.MeasureSchemeId.Id));
                }

                // Distinct keeps each measure scheme once, however many season rows it has.
                MeasureSchemesExistSuggestSeasons = q.Select(it => it.MeasureSchemeId.Id).Distinct().ToArray();
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Обрабатываем
            var allMeasureSchemeListsDict = measureSchemeLists.ToDictionary(c => c.Id, c => c);
            var allMeasureSchemesDict = measureSchemes.ToDictionary(c => c.Id, c => c);
            var allBalanceGroupsDict = balanceGroups.ToDictionary(c => c.Id, c => c);
            var allNodesDict = nodes.ToDictionary(c => c.Id, c => c);

            // Items are keyed by their parent group object, found by Id in allBalanceGroupsDict.
            // The indexer throws KeyNotFoundException if an item's parent was not loaded. For a
            // restricted user, the group query and the item query filter on the same
            // BalanceGroupIds set.
            var allBalanceGroupItems = balanceGroupItems.GroupBy(it => it.ParentBalanceGroupId).ToDictionary(it => allBalanceGroupsDict[it.Key], it => it.Select(it2 => it2).ToArray());
            var allMeasureSchemeListItems = measureSchemeListItems.GroupBy(it => it.MeasureSchemeListId).ToDictionary(it => allMeasureSchemeListsDict[it.Key], it => it.ToArray());
            // Measure schemes are grouped under their node object. A scheme whose NodeId is not
            // among the loaded nodes makes the indexer throw KeyNotFoundException, so the node and
            // measure-scheme access sets must agree.
            var allMeasureSchemes = measureSchemes.GroupBy(it => it.NodeId).ToDictionary(it => allNodesDict[it.Key], it => it.ToArray());

            // Точки учета по группе учета
            var arrayMeasureSchemesInBalanceGroup1 = new HashSet<DbSlimBalanceGroup>();
            var arrayMeasureSchemesInMeasureSchemeList = new HashSet<DbSlimMeasureSchemeList>();
            var arrayMeasureSchemesInNode = new HashSet<DbSlimMeasureScheme>();
            var arrayNodes = new HashSet<DbSlimNode>();
            var arrayMeasureSchemesInBalanceGroup1Dict = new Dictionary<DbSlimBalanceGroup, DbSlimMeasureScheme[]>();
            var arrayMeasureSchemesInBalanceGroup2Dict = new Dictionary<DbSlimBalanceGroup, DbSlimMeasureScheme[]>();
            // Each balance group is processed separately with both subgroup flags.
            // tmpRootBalanceGroup1 is fresh for each group, while the other hash sets and both
            // result dictionaries are shared across the whole loop.
            foreach (var balanceGroup in balanceGroups)
            {
                var tmpBalanceGroup = balanceGroup;
                var tmpRootBalanceGroup1 = new HashSet<DbSlimBalanceGroup>();

                var tmpDefaultRecursiveProcessParent = true;
                var tmpDefaultSubGroups = BalanceSubGroupEnum.Group1 | BalanceSubGroupEnum.Group2;
                // The helper takes every argument by ref, which is why the loop variable and the
                // default flags are copied into locals first. Of everything it receives, only the
                // two result dictionaries are read afterwards.
                BalanceGroupHelper.MakeAllowBalanceGroupSlim(ref tmpDefaultRecursiveProcessParent, ref tmpDefaultSubGroups, ref tmpBalanceGroup, ref allMeasureSchemeListsDict, ref allMeasureSchemesDict, ref allBalanceGroupsDict, ref allNodesDict, ref allBalanceGroupItems, ref allMeasureSchemeListItems, ref allMeasureSchemes, ref arrayMeasureSchemesInBalanceGroup1Dict, ref arrayMeasureSchemesInBalanceGroup2Dict, ref arrayMeasureSchemesInBalanceGroup1, ref arrayNodes, ref arrayMeasureSchemesInMeasureSchemeList, ref arrayMeasureSchemesInNode, ref tmpRootBalanceGroup1);
            }

            // The helper's object-keyed results are flattened into id maps. Group1 and Group2 stay
            // separate so that GetMeasureSchemesByBalanceGroup can choose either or both.
            ArrayMeasureSchemesInBalanceGroup1 = arrayMeasureSchemesInBalanceGroup1Dict.ToDictionary(c => c.Key.Id, c => c.Value.Select(it => it.Id).ToArray());
            ArrayMeasureSchemesInBalanceGroup2 = arrayMeasureSchemesInBalanceGroup2Dict.ToDictionary(c => c.Key.Id, c => c.Value.Select(it => it.Id).ToArray());

            // Only equips that have a group connection appear here. Example: equips 7 and 9 with
            // GroupConnectionId 3 give ArrayEquipsInGroupConnection {3: [7, 9]} and
            // GroupConnectionInEquip {7: 3, 9: 3}. An equip with a null GroupConnectionId is in
            // neither map.
            ArrayEquipsInGroupConnection = equips.Where(c => c.GroupConnectionId != null).GroupBy(it => it.GroupConnectionId.Value).ToDictionary(it => it.Key, it => it.Select(eq => eq.Id).ToArray());
            GroupConnectionInEquip = equips.Where(c => c.GroupConnectionId != null).ToDictionary(it => it.Id, it => it.GroupConnectionId.Value);
            // Group connections are grouped directly by their int SystemNodeId, with no null
            // filter, so every loaded group connection lands under some system node id.
            ArrayGroupConnectionsInSystemNode = groupConnections.GroupBy(it => it.SystemNodeId).ToDictionary(it => it.Key, it => it.Select(gr => gr.Id).ToArray());
            ArrayEquipsInEquipList = equipListItems.GroupBy(it => it.EquipListId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.EquipId).ToArray());
            // A measure scheme reaches its main equip through its node equip: NodeEquipId selects
            // a row in allNodeEquips, and that row's EquipId becomes the key. Node equips were
            // loaded by the user's NodeIds, so a scheme whose node equip falls outside them makes
            // the indexer throw KeyNotFoundException.
            ArrayMeasureSchemesInEquip = measureSchemes.Where(it => it.NodeEquipId != null).GroupBy(it => allNodeEquips[it.NodeEquipId.Value].EquipId).ToDictionary(it => it.Key, it => it.Select(eq => eq.Id).ToArray());
            // The same lookup in the other direction gives one main equip per measure scheme.
            EquipInMeasureScheme = measureSchemes.Where(it => it.NodeEquipId != null).ToDictionary(it => it.Id, it => allNodeEquips[it.NodeEquipId.Value].EquipId);
            // Parameters can name the same equip several times, so Distinct keeps each equip once
            // per measure scheme. Schemes without parameter-linked equips are absent.
            ArrayEquipsInMeasureScheme = measureSchemeParams.Where(it => it.NodeEquipId != null).GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.Select(it2 => allNodeEquips[it2.NodeEquipId.Value].EquipId).Distinct().ToArray());

            // Every loaded measure scheme appears under its NodeId. This is the only
            // node-to-scheme map, and both GetMeasureSchemesByNode and the node branch of the
            // status walk read it.
            ArrayMeasureSchemesInNode1 = measureSchemes.GroupBy(it => it.NodeId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.Id).ToArray());
            ArrayMeasureSchemesInMeasureSchemeList = measureSchemeListItems.GroupBy(it => it.MeasureSchemeListId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.MeasureSchemeId).ToArray());
            ArrayMeasureSchemesInMeasureSchemeGroup = measureSchemeGroupItems.GroupBy(it => it.MeasureSchemeGroupId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.MeasureSchemeId).ToArray());

            // Addresses form a tree through AddressId, the parent link. A root address with a null
            // parent appears only as a key, and only when it has children.
            // GetAddressByAddressRecursive walks this map.
            ArrayNodesInAddress = nodes.Where(it => it.AddressId != null).GroupBy(it => it.AddressId.Value).ToDictionary(it => it.Key, it => it.Select(it2 => it2.Id).ToArray());
            ArrayAddressesInAddress = addresses.Where(it => it.AddressId != null).GroupBy(it => it.AddressId.Value).ToDictionary(it => it.Key, it => it.Select(it2 => it2.Id).ToArray());

            // Modems without a pool are left out. Modem and pool rows are never restricted by
            // access, so this map is the same for every user.
            ArrayModemsInModemPool = modems.Where(c => c.ModemPoolId != null).GroupBy(it => it.ModemPoolId.Value).ToDictionary(it => it.Key, it => it.Select(eq => eq.Id).ToArray());

            // Statuses are grouped by the object each one belongs to, as given by
            // SystemMessageObject.FromOther, so GetMessageStatus finds all statuses of an object
            // with one lookup.
            MessageStatus = SystemMessageStatusDef.FromDb(dbDbSystemMessageStatuss.Cast<DbSystemMessageStatus>()).GroupBy(it => SystemMessageObject.FromOther(it)).ToDictionary(it => it.Key, it => it.ToArray());

            cancellationToken.ThrowIfCancellationRequested();

            // Формируем словарь ссылок на объекты для быстрого доступа
            Equips = equips.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbEquip, it.Id));
            GroupConnections = groupConnections.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbGroupConnection, it.Id));
            SystemNodes = systemNodes.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbSystemNode, it.Id));
            EquipLists = equipLists.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbEquipList, it.Id));
            MeasureSchemes = measureSchemes.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbMeasureScheme, it.Id));
            MeasureSchemeLists = measureSchemeLists.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbMeasureSchemeList, it.Id));
            MeasureSchemeGroups = measureSchemeGroups.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbMeasureSchemeGroup, it.Id));
            BalanceGroups = balanceGroups.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbBalanceGroup, it.Id));
            Nodes = nodes.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbNode, it.Id));
            Addresses = addresses.ToDictionary(it => it.Id, it => InternalGetObjectStatusSource(VspDataHelper.XpoClasses.DbAddress, it.Id));

            // Only ids are kept for sets, symbol schemes and reports; no relations or sources are
            // built for them.
            Sets = sets.Select(it => it.Id).ToArray();
            SymbolSchemes = symbolSchemes.Select(it => it.Id).ToArray();
            Reports = reports.Select(it => it.Id).ToArray();

            // A final check lets a cancellation that arrived during the in-memory processing still
            // abort the build before the snapshot is published.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Clears each dictionary before dropping the reference, so code still holding one of them
        /// through a property sees it empty. After Dispose every collection property is null and
        /// the getters throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            // The flag is set before anything is cleared, so a second call does nothing.
            if (!IsDisposed)
            {
                IsDisposed = true;

                // Очищаем все коллекции
                if (AccessObjectsByUser != null)
                {
                    AccessObjectsByUser.Clear();
                    AccessObjectsByUser = null;
                }

                if (Equips != null)
                {
                    Equips.Clear();
                    Equips = null;
                }

                if (GroupConnections != null)
                {
                    GroupConnections.Clear();
                    GroupConnections = null;
                }

                if (SystemNodes != null)
                {
                    SystemNodes.Clear();
                    SystemNodes = null;
                }

                if (EquipLists != null)
                {
                    EquipLists.Clear();
                    EquipLists = null;
                }

                if (MeasureSchemes != null)
                {
                    MeasureSchemes.Clear();
                    MeasureSchemes = null;
                }

                if (MeasureSchemeLists != null)
                {
                    MeasureSchemeLists.Clear();
                    MeasureSchemeLists = null;
                }

                if (MeasureSchemeGroups != null)
                {
                    MeasureSchemeGroups.Clear();
                    MeasureSchemeGroups = null;
                }

                if (BalanceGroups != null)
                {
                    BalanceGroups.Clear();
                    BalanceGroups = null;
                }

                if (Nodes != null)
                {
                    Nodes.Clear();
                    Nodes = null;
                }

                if (Addresses != null)
                {
                    Addresses.Clear();
                    Addresses = null;
                }

                // Arrays are dropped without being cleared, so a caller that already holds one
                // keeps its contents.
                Sets = null;
                SymbolSchemes = null;
                Reports = null;

                if (ArrayGroupConnectionsInSystemNode != null)
                {
                    ArrayGroupConnectionsInSystemNode.Clear();
                    ArrayGroupConnectionsInSystemNode = null;
                }

                if (ArrayEquipsInGroupConnection != null)
                {
                    ArrayEquipsInGroupConnection.Clear();
                    ArrayEquipsInGroupConnection = null;
                }

                if (ArrayEquipsInEquipList != null)
                {
                    ArrayEquipsInEquipList.Clear();
                    ArrayEquipsInEquipList = null;
                }

                if (ArrayMeasureSchemesInEquip != null)
                {
                    ArrayMeasureSchemesInEquip.Clear();
                    ArrayMeasureSchemesInEquip = null;
                }

                if (ArrayMeasureSchemesInNode1 != null)
                {
                    ArrayMeasureSchemesInNode1.Clear();
                    ArrayMeasureSchemesInNode1 = null;
                }

                if (ArrayMeasureSchemesInMeasureSchemeList != null)
                {
                    ArrayMeasureSchemesInMeasureSchemeList.Clear();
                    ArrayMeasureSchemesInMeasureSchemeList = null;
                }

                if (ArrayMeasureSchemesInMeasureSchemeGroup != null)
                {
                    ArrayMeasureSchemesInMeasureSchemeGroup.Clear();
                    ArrayMeasureSchemesInMeasureSchemeGroup = null;
                }

                if (ArrayNodesInAddress != null)
                {
                    ArrayNodesInAddress.Clear();
                    ArrayNodesInAddress = null;
                }

                if (ArrayAddressesInAddress != null)
                {
                    ArrayAddressesInAddress.Clear();
                    ArrayAddressesInAddress = null;
                }

                if (ArrayMeasureSchemesInBalanceGroup1 != null)
                {
                    ArrayMeasureSchemesInBalanceGroup1.Clear();
                    ArrayMeasureSchemesInBalanceGroup1 = null;
                }

                if (ArrayMeasureSchemesInBalanceGroup2 != null)
                {
                    ArrayMeasureSchemesInBalanceGroup2.Clear();
                    ArrayMeasureSchemesInBalanceGroup2 = null;
                }

                if (ArrayModemsInModemPool != null)
                {
                    ArrayModemsInModemPool.Clear();
                    ArrayModemsInModemPool = null;
                }

                if (GroupConnectionInEquip != null)
                {
                    GroupConnectionInEquip.Clear();
                    GroupConnectionInEquip = null;
                }

                if (EquipInMeasureScheme != null)
                {
                    EquipInMeasureScheme.Clear();
                    EquipInMeasureScheme = null;
                }

                if (ArrayEquipsInMeasureScheme != null)
                {
                    ArrayEquipsInMeasureScheme.Clear();
                    ArrayEquipsInMeasureScheme = null;
                }

                if (MessageStatus != null)
                {
                    MessageStatus.Clear();
                    MessageStatus = null;
                }

                if (NotConfirm != null)
                {
                    NotConfirm.Clear();
                    NotConfirm = null;
                }

                MeasureSchemesExistSuggestSeasons = null;
            }
        }

        /// <summary>
        /// Получить описатель объекта для работы с журналом
        /// </summary>
        /// <param name="classInfo"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public SystemMessageObjectSource GetObjectStatusSource(XPClassInfo classInfo, int id)
        {
            // Равенство через == - это не ошибка, XPClassInfo это особый класс, можно просто сравнивать через ==
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                // Returns the source prebuilt in the constructor, so this is a lookup and not a
                // walk. The set of objects and their relations is fixed when the snapshot is
                // built.
                if (Equips.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                if (GroupConnections.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                if (SystemNodes.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                if (MeasureSchemes.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbEquipList)
            {
                if (EquipLists.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbNode)
            {
                if (Nodes.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbAddress)
            {
                if (Addresses.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureSchemeList)
            {
                if (MeasureSchemeLists.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureSchemeGroup)
            {
                if (MeasureSchemeGroups.TryGetValue(id, out var res)) return res;
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbBalanceGroup)
            {
                if (BalanceGroups.TryGetValue(id, out var res)) return res;
            }
            else
            {
                // Class infos without a prebuilt map, such as modems or sets, are rejected with
                // NotSupportedException.
                throw new NotSupportedException();
            }
            // A supported class with an id that was not loaded into the snapshot gets a new empty
            // source rather than null.
            return new SystemMessageObjectSource();
        }

        /// <summary>
        /// Получить описатель объекта для работы с журналом
        /// </summary>
        /// <param name="classInfo"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private SystemMessageObjectSource InternalGetObjectStatusSource(XPClassInfo classInfo, int id)
        {
            // Only the object itself receives this filter; nested calls pass their own.
            var result = new SystemMessageObjectSource();
            const SystemMessageFilterEnum filter = SystemMessageFilterEnum.None;
            InternalFillObjectStatusSource(result, classInfo, id, filter);
            return result;
        }

        /// <summary>
        /// Adds the object and, recursively, what it contains to statusSource, which is changed
        /// through its methods even though it is passed as in. The walk goes down the hierarchy:
        /// system node to group connections to equips, node or address to measure schemes, lists
        /// and groups to their members, and a measure scheme to its equips. An equip also adds its
        /// own group connection. Lists, groups, nodes and addresses add only their members, not
        /// themselves.
        /// </summary>
        private void InternalFillObjectStatusSource(in SystemMessageObjectSource statusSource, in XPClassInfo classInfo, in int id, in SystemMessageFilterEnum filter = SystemMessageFilterEnum.None)
        {
            // Равенство через == - это не ошибка, XPClassInfo это особый класс, можно просто сравнивать через ==
            if (classInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                // Добавились текущий эл-т
                statusSource.AddObject(SystemMessageObjectTypeEnum.Equip, id, filter);

                // По каналообразующему оборудованию
                if (GroupConnectionInEquip.TryGetValue(id, out var groupConnectionId))
                {
                    // The group connection is added without passing filter, so AddObject's default
                    // applies. Example: system node 1 with group connection 3 holding equips 7 and
                    // 9 adds SystemNode 1, GroupConnection 3, Equip 7, GroupConnection 3, Equip 9
                    // and GroupConnection 3, because each equip passes its group connection again.
                    statusSource.AddObject(SystemMessageObjectTypeEnum.GroupConnection, groupConnectionId);
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbGroupConnection)
            {
                // Добавились текущий эл-т
                statusSource.AddObject(SystemMessageObjectTypeEnum.GroupConnection, id, filter);

                // По оборудованию
                if (ArrayEquipsInGroupConnection.TryGetValue(id, out var equipIds))
                {
                    foreach (var eqId in equipIds)
                    {
                        // Nested equips get the default filter, whatever filter the group
                        // connection itself received.
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbEquip, in eqId);
                    }
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // Добавились текущий эл-т
                statusSource.AddObject(SystemMessageObjectTypeEnum.SystemNode, id, filter);

                // По каналообразующему оборудоваию
                if (ArrayGroupConnectionsInSystemNode.TryGetValue(id, out var groupConnectionIds))
                {
                    foreach (var groupConnectionId in groupConnectionIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbGroupConnection, in groupConnectionId);
                    }
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                // Добавились текущий эл-т
                statusSource.AddObject(SystemMessageObjectTypeEnum.MeasureScheme, id, filter);

                // По оборудованию, которое выбрано основным
                if (EquipInMeasureScheme.TryGetValue(id, out var mainEquipId))
                {
                    // Linked equips are passed MainEquip, which is the flag GetMessageStatus
                    // checks when it skips Error statuses for an entry.
                    InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbEquip, in mainEquipId, SystemMessageFilterEnum.MainEquip);
                }

                // По оборудованию, которое привязано к параметрам
                if (ArrayEquipsInMeasureScheme.TryGetValue(id, out var equipIds))
                {
                    foreach (var eqId in equipIds)
                    {
                        // An equip can be both the main equip and parameter-linked. In that case
                        // it is walked twice with the same flag.
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbEquip, in eqId, SystemMessageFilterEnum.MainEquip);
                    }
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbEquipList)
            {
                // По оборудованию
                if (ArrayEquipsInEquipList.TryGetValue(id, out var equipIds))
                {
                    foreach (var eqId in equipIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbEquip, in eqId);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbNode)
            {
                // По точкам учета
                if (ArrayMeasureSchemesInNode1.TryGetValue(id, out var measureSchemeIds))
                {
                    foreach (var scId in measureSchemeIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                    }
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbAddress)
            {
                // По точкам учета
                var measureSchemeIds = GetMeasureSchemesByAddressRecursive(id);
                // Addresses have no direct scheme map. The scheme ids come from the nodes of this
                // address and of all its descendant addresses.
                foreach (var scId in measureSchemeIds)
                {
                    InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureSchemeList)
            {
                // По точкам учета
                if (ArrayMeasureSchemesInMeasureSchemeList.TryGetValue(id, out var measureSchemeIds))
                {
                    foreach (var scId in measureSchemeIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbMeasureSchemeGroup)
            {
                // По точкам учета
                if (ArrayMeasureSchemesInMeasureSchemeGroup.TryGetValue(id, out var measureSchemeIds))
                {
                    foreach (var scId in measureSchemeIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (classInfo == VspDataHelper.XpoClasses.DbBalanceGroup)
            {
                // По точкам учета
                if (ArrayMeasureSchemesInBalanceGroup1.TryGetValue(id, out var measureSchemeIds))
                {
                    foreach (var scId in measureSchemeIds)
                    {
                        // A balance group walks its Group1 schemes and then its Group2 schemes, so
                        // a scheme present in both is walked twice.
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                    }
                }
                // По точкам учета
                if (ArrayMeasureSchemesInBalanceGroup2.TryGetValue(id, out measureSchemeIds))
                {
                    foreach (var scId in measureSchemeIds)
                    {
                        InternalFillObjectStatusSource(in statusSource, VspDataHelper.XpoClasses.DbMeasureScheme, in scId);
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Nested calls only use the equip, group connection and measure scheme classes, so
                // this branch is reached only by a direct call with another class.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Получить список статусов сообщений по источнику
        /// </summary>
        /// <param name="sourse"></param>
        /// <returns></returns>
        public SystemMessageStatusDef[] GetMessageStatus(IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> sourse)
        {
            // Collects the statuses of each requested object in input order. Objects without
            // statuses add nothing, and repeated inputs repeat their statuses. Example: two pairs
            // for equip 7, one of them with MainEquip, give all of equip 7's statuses and then its
            // non-Error statuses again.
            var list = new List<SystemMessageStatusDef>();
            foreach (var ms in sourse)
            {
                if (MessageStatus.TryGetValue(ms.Key, out var statuses))
                {
                    foreach (var status in statuses)
                    {
                        // MainEquip suppresses only Error statuses. Any other type passes, and
                        // without the flag every status passes.
                        if (ms.Value.HasFlag(SystemMessageFilterEnum.MainEquip) && (status.Code.Type == SystemMessageTypeEnum.Error))
                        {
                            continue;
                        }
                        list.Add(status);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Получить каналообразующее оборудование по системе мощности
        /// </summary>
        /// <param name="systemNodeId"></param>
        /// <returns></returns>
        public int[] GetGroupConnectionsBySystemNode(int systemNodeId)
        {
            // Returns the array stored in the map itself, not a copy, so callers must not modify
            // it. An unknown id gives a new empty array.
            return !ArrayGroupConnectionsInSystemNode.TryGetValue(systemNodeId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить оборудование по каналообразующему оборудованию
        /// </summary>
        /// <param name="groupConnectionId"></param>
        /// <returns></returns>
        public int[] GetEquipsByGroupConnection(int groupConnectionId)
        {
            // Follows the same rule: the stored array, or a new empty one for an unknown id.
            return !ArrayEquipsInGroupConnection.TryGetValue(groupConnectionId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Оборудование, привязанное к каналообразующему
        /// </summary>
        /// <returns></returns>
        public int[] GetEquipsWithGroupConnection()
        {
            // These are the keys of GroupConnectionInEquip, that is, every loaded equip whose
            // GroupConnectionId is set, in no guaranteed order.
            return GroupConnectionInEquip.Keys.ToArray();
        }

        /// <summary>
        /// Получить оборудование по системе мощности
        /// </summary>
        /// <param name="systemNodeId"></param>
        /// <returns></returns>
        public int[] GetEquipsBySystemNode(int systemNodeId)
        {
            var result = new List<int>();
            // Concatenates the equips of each group connection in turn. Example: system node 1
            // with group connections 3 [7, 9] and 4 [11] gives [7, 9, 11].
            foreach (var groupConnection in GetGroupConnectionsBySystemNode(systemNodeId))
            {
                result.AddRange(GetEquipsByGroupConnection(groupConnection));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить оборудование, привязанное к точке учета (протестирована)
        /// </summary>
        /// <param name="measureSchemeId"></param>
        /// <returns></returns>
        public int? GetEquipByMeasureScheme(int measureSchemeId)
        {
            // Null means the measure scheme has no main equip or was not loaded.
            return !EquipInMeasureScheme.TryGetValue(measureSchemeId, out var result) ? (int?) null : result;
        }

        /// <summary>
        /// Получить оборудование по списку оборудования
        /// </summary>
        /// <param name="equipListId"></param>
        /// <returns></returns>
        public int[] GetEquipsByEquipList(int equipListId)
        {
            return !ArrayEquipsInEquipList.TryGetValue(equipListId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить точки учета по оборудованию
        /// </summary>
        /// <param name="equipId"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByEquip(int equipId)
        {
            // Keys are equip ids reached through node equips, so only measure schemes with a
            // NodeEquipId are found here.
            return !ArrayMeasureSchemesInEquip.TryGetValue(equipId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить точки учета по узлу учета
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="subGroups"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByNode(int nodeId, BalanceSubGroupEnum subGroups)
        {
            // The HashSet drops repeated ids. Only the Group1 flag reads
            // ArrayMeasureSchemesInNode1, so a call without Group1 returns an empty array.
            var tmpHashSet = new HashSet<int>();
            if (subGroups.HasFlag(BalanceSubGroupEnum.Group1))
            {
                if (ArrayMeasureSchemesInNode1.TryGetValue(nodeId, out var result)) tmpHashSet.AddRange(result);
            }
            return tmpHashSet.ToArray();
        }

        /// <summary>
        /// Получить точки учета по адресу
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByAddress(int addressId)
        {
            var result = new List<int>();
            // Only the address's own nodes are used here; GetMeasureSchemesByAddressRecursive also
            // includes descendants. Results are concatenated, so a scheme is listed once per node
            // that holds it.
            foreach (var nodeId in GetNodesByAddress(addressId))
            {
                result.AddRange(GetMeasureSchemesByNode(nodeId, BalanceSubGroupEnum.Group1 | BalanceSubGroupEnum.Group2));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить точки учета по адресу, включая дочерние адреса
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByAddressRecursive(int addressId)
        {
            var result = new List<int>();
            // Nodes come from the address and all its descendants, in the order given by
            // GetNodesByAddressRecursive.
            foreach (var nodeId in GetNodesByAddressRecursive(addressId))
            {
                result.AddRange(GetMeasureSchemesByNode(nodeId, BalanceSubGroupEnum.Group1 | BalanceSubGroupEnum.Group2));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить точки учета по списку точек учета
        /// </summary>
        /// <param name="measureSchemeListId"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByMeasureSchemeList(int measureSchemeListId)
        {
            return !ArrayMeasureSchemesInMeasureSchemeList.TryGetValue(measureSchemeListId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить точки учета по группе точек учета
        /// </summary>
        /// <param name="measureSchemeGroupId"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByMeasureSchemeGroup(int measureSchemeGroupId)
        {
            return !ArrayMeasureSchemesInMeasureSchemeGroup.TryGetValue(measureSchemeGroupId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить точки учета по группе учета
        /// </summary>
        /// <param name="balanceGroupId"></param>
        /// <param name="subGroups"></param>
        /// <returns></returns>
        public int[] GetMeasureSchemesByBalanceGroup(int balanceGroupId, BalanceSubGroupEnum subGroups)
        {
            // With both flags, Group1 and Group2 are merged through the HashSet, so a scheme in
            // both appears once. Example: Group1 [1, 2] and Group2 [2, 3] with both flags give 1,
            // 2 and 3.
            var tmpHashSet = new HashSet<int>();
            if (subGroups.HasFlag(BalanceSubGroupEnum.Group1))
            {
                if (ArrayMeasureSchemesInBalanceGroup1.TryGetValue(balanceGroupId, out var result)) tmpHashSet.AddRange(result);
            }
            if (subGroups.HasFlag(BalanceSubGroupEnum.Group2))
            {
                if (ArrayMeasureSchemesInBalanceGroup2.TryGetValue(balanceGroupId, out var result)) tmpHashSet.AddRange(result);
            }
            return tmpHashSet.ToArray();
        }

        /// <summary>
        /// Получить узлы по адресу
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetNodesByAddress(int addressId)
        {
            // Returns only direct nodes. An address without nodes gives an empty array.
            return !ArrayNodesInAddress.TryGetValue(addressId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить узлы по адресу, включая дочерние адреса
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetNodesByAddressRecursive(int addressId)
        {
            var result = new List<int>();
            // Own nodes come first, then the nodes of each descendant in the depth-first order of
            // GetAddressByAddressRecursive.
            result.AddRange(GetNodesByAddress(addressId));
            foreach (var addr in GetAddressByAddressRecursive(addressId))
            {
                result.AddRange(GetNodesByAddress(addr));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить адреса по адресу
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetAddressByAddress(int addressId)
        {
            return !ArrayAddressesInAddress.TryGetValue(addressId, out var result) ? new int[0] : result;
        }

        /// <summary>
        /// Получить адреса по адресу, включая дочерние адреса
        /// </summary>
        /// <param name="addressId"></param>
        /// <returns></returns>
        public int[] GetAddressByAddressRecursive(int addressId)
        {
            var result = new List<int>();
            // Depth-first, with each parent listed before its subtree. Example: address 1 has
            // children 2 and 3, and 2 has child 4. Add 2 and recurse into it, which gives [4];
            // then add 3, whose recursion gives []. The result is [2, 4, 3], without the start
            // address itself.
            foreach (var childAddressId in GetAddressByAddress(addressId))
            {
                result.Add(childAddressId);
                result.AddRange(GetAddressByAddressRecursive(childAddressId));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получить модемы по пулу модемов
        /// </summary>
        /// <param name="modemPoolId"></param>
        /// <returns></returns>
        public int[] GetModemsByModemPool(int modemPoolId)
        {
            // Modem and pool rows are loaded without access filtering, so this gives the same
            // answer in every user's snapshot.
            return !ArrayModemsInModemPool.TryGetValue(modemPoolId, out var result) ? new int[0] : result;
        }
    }
}
