/*
 * Keeps a snapshot of object statuses and access rights for the user of one client and answers
 * queries against it. Init builds a new StatusInfoData from a fresh unit of work of the client and
 * swaps it into a locked holder. It then compares the new snapshot class by class with the one it
 * replaced and raises UserObjectsChanged with the added, removed and status-changed ids. Every
 * query reads the current snapshot under a read ticket and delegates to it, and the access checks
 * turn a refusal into AccessObjectException. Default caches one instance for VspClient.Default and
 * rebuilds it when that client is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    /// <summary>
    /// Statuses and access objects of the user signed in through a client: a StatusInfoData snapshot
    /// built from the client's database (StatusInfoCommonData). Each new snapshot is compared with the
    /// previous one and the differences are raised as UserObjectsChanged.
    /// </summary>
    public class StatusInfo : IDisposable
    {
        /// <summary>
        /// Cache behind Default; it is compared with VspClient.Default on every read.
        /// </summary>
        private static StatusInfo _default;

        /// <summary>
        /// Status info of the default client (VspClient.Default); made anew when that client has been recreated
        /// (after a change of user).
        /// </summary>
        public static StatusInfo Default
        {
            get
            {
                // A freshly made instance holds no snapshot, so Init or Start must run before its
                // queries work.
                if (_default == null || _default.MainClient != VspClient.Default) _default = new StatusInfo(VspClient.Default, false);
                return _default;
            }
        }

        /// <summary>
        /// Supplies the database session and UserId for every snapshot, and Default compares it
        /// against VspClient.Default to detect a recreated client.
        /// </summary>
        public VspClient MainClient { get; private set; }
        /// <summary>
        /// Passed on to StatusInfoCommonData on every Init; the Default instance always uses false.
        /// </summary>
        public bool SkipStatus { get; private set; }
        /// <summary>
        /// Null until the first successful Init and again after Dispose. While it is null, every
        /// query throws NullReferenceException, because the delegates dereference the snapshot.
        /// </summary>
        public LockObject<StatusInfoData> Data { get; private set; } = new LockObject<StatusInfoData>(nameof(StatusInfo));

        /// <summary>
        /// Raised on the thread that ran Init, after the new snapshot is already in place, and only
        /// when at least one class or the unconfirmed count changed.
        /// </summary>
        public event EventHandler<StatusInfoEventArgs> UserObjectsChanged;

        public StatusInfo(VspClient mainClient, bool skipStatus)
        {
            MainClient = mainClient;
            SkipStatus = skipStatus;
        }

        /// <summary>
        /// Loads the snapshot for the client's user; a failure leaves the previous one unless throwOnError.
        /// </summary>
        public void Init(CancellationToken cancellationToken, bool throwOnError)
        {
            try
            {
                StatusInfoData newData;
                // The snapshot is built entirely from this unit of work, outside the lock, and the
                // session is disposed before the swap, so the lock is held only for the swap
                // itself.
                using (var session = MainClient.CreateUnitOfWork(false))
                {
                    var commonData = new LockObject<StatusInfoCommonData>(nameof(StatusInfo), new StatusInfoCommonData(session, MainClient.UserId, SkipStatus, cancellationToken));
                    newData = new StatusInfoData(MainClient.UserId, commonData, true, cancellationToken);
                }
                StatusInfoData oldData;
                // The swap is the only step under the write ticket, so a query sees either the
                // whole old snapshot or the whole new one.
                using (var ticket = Data.Write())
                {
                    oldData = ticket.Object;
                    ticket.Object = newData;
                }
                // There is no previous snapshot on the first load or after Dispose, so nothing is
                // compared and no event is raised.
                if (oldData != null)
                {
                    var args = GetChanges(oldData, newData);
                    // The old snapshot is disposed only after the comparison has finished reading
                    // its dictionaries.
                    oldData.Dispose();
                    if (args.ItemsToAdded.Count > 0 || args.ItemsToUpdated.Count > 0 || args.ItemsToRemoved.Count > 0 || args.AllCountNotConfirmUpdated)
                        UserObjectsChanged?.Invoke(this, args);
                }
            }
            catch
            {
                // Without throwOnError every failure is swallowed, cancellation included. A
                // failure before the swap keeps the previous snapshot, while an exception from a
                // UserObjectsChanged handler leaves the new one in place.
                if (throwOnError) throw;
            }
        }

        /// <summary>
        /// Start and ForseUpdate both reload without cancellation and without surfacing any error.
        /// </summary>
        public void Start() => Init(CancellationToken.None, false);

        public void ForseUpdate() => Init(CancellationToken.None, false);

        private static StatusInfoEventArgs GetChanges(StatusInfoData oldData, StatusInfoData newData)
        {
            // The unconfirmed count is compared as a single number, while ids are compared per
            // class below.
            var args = new StatusInfoEventArgs { AllCountNotConfirmUpdated = oldData.AllCountNotConfirm != newData.AllCountNotConfirm };
            var classes = VspDataHelper.XpoClasses;
            // A local function that captures args, so each call adds its class's sets straight
            // into the shared result.
            void Compare(XPClassInfo classInfo, Dictionary<int, CommonStatusEnum> oldItems, Dictionary<int, CommonStatusEnum> newItems)
            {
                // For example, old {1: A, 2: B} and new {2: C, 3: A} give added {3}, removed {1}
                // and updated {2}; an id whose status did not change appears in none of the sets.
                var added = newItems.Keys.Where(id => !oldItems.ContainsKey(id)).ToHashSet();
                var removed = oldItems.Keys.Where(id => !newItems.ContainsKey(id)).ToHashSet();
                var updated = newItems.Where(it => oldItems.TryGetValue(it.Key, out var status) && status != it.Value).Select(it => it.Key).ToHashSet();
                // Empty sets are left out, so a class appears in a dictionary only when it has ids
                // there. Each class is compared exactly once, because Add would throw on a second
                // entry for the same class.
                if (added.Count > 0) args.ItemsToAdded.Add(classInfo, added);
                if (removed.Count > 0) args.ItemsToRemoved.Add(classInfo, removed);
                if (updated.Count > 0) args.ItemsToUpdated.Add(classInfo, updated);
            }
            // Thirteen classes are compared, each using its own status dictionary from both
            // snapshots.
            Compare(classes.DbEquip, oldData.EquipCommonStatuses, newData.EquipCommonStatuses);
            Compare(classes.DbGroupConnection, oldData.GroupConnectionCommonStatuses, newData.GroupConnectionCommonStatuses);
            Compare(classes.DbSystemNode, oldData.SystemNodeCommonStatuses, newData.SystemNodeCommonStatuses);
            Compare(classes.DbEquipList, oldData.EquipListCommonStatuses, newData.EquipListCommonStatuses);
            Compare(classes.DbMeasureScheme, oldData.MeasureSchemeCommonStatuses, newData.MeasureSchemeCommonStatuses);
            Compare(classes.DbMeasureSchemeList, oldData.MeasureSchemeListCommonStatuses, newData.MeasureSchemeListCommonStatuses);
            Compare(classes.DbMeasureSchemeGroup, oldData.MeasureSchemeGroupCommonStatuses, newData.MeasureSchemeGroupCommonStatuses);
            Compare(classes.DbBalanceGroup, oldData.BalanceGroupCommonStatuses, newData.BalanceGroupCommonStatuses);
            Compare(classes.DbNode, oldData.NodeCommonStatuses, newData.NodeCommonStatuses);
            Compare(classes.DbAddress, oldData.AddressCommonStatuses, newData.AddressCommonStatuses);
            Compare(classes.DbSet, oldData.SetCommonStatuses, newData.SetCommonStatuses);
            Compare(classes.DbSymbolScheme, oldData.SymbolSchemesCommonStatuses, newData.SymbolSchemesCommonStatuses);
            Compare(classes.DbReport, oldData.ReportCommonStatuses, newData.ReportCommonStatuses);
            return args;
        }

        public void Dispose()
        {
            // Disposes the current snapshot and clears it, so a second call finds null and does
            // nothing more. A later Init loads a new snapshot without raising an event.
            using (var ticket = Data.Write())
            {
                ticket.Object?.Dispose();
                ticket.Object = null;
            }
        }

        private T Get<T>(Func<StatusInfoData, T> func)
        {
            // Each query takes its own read ticket, so two consecutive calls can see different
            // snapshots if Init swaps in between. When several answers must agree, read Data under
            // a single ticket.
            using (var ticket = Data.Read())
                return func(ticket.Object);
        }

        /// <summary>
        /// Throws AccessObjectException when the user may not see the object (DbEquip, DbMeasureScheme, DbNode, ...).
        /// </summary>
        public void ThrowExeptionIfForbidden(object dbObject)
        {
            // Only the ten listed classes are checked. Any other object, and null, which matches
            // no type pattern, falls to the discard and passes.
            bool allowed = dbObject switch
            {
                DbEquip equip => IsAllowedEquip(equip.Id),
                DbMeasureScheme measureScheme => IsAllowedMeasureScheme(measureScheme.Id),
                DbNode node => IsAllowedNode(node.Id),
                DbAddress address => IsAllowedAddress(address.Id),
                DbGroupConnection groupConnection => IsAllowedGroupConnection(groupConnection.Id),
                DbSystemNode systemNode => IsAllowedSystemNode(systemNode.Id),
                DbEquipList equipList => IsAllowedEquipList(equipList.Id),
                DbMeasureSchemeList measureSchemeList => IsAllowedMeasureSchemeList(measureSchemeList.Id),
                DbMeasureSchemeGroup measureSchemeGroup => IsAllowedMeasureSchemeGroup(measureSchemeGroup.Id),
                DbBalanceGroup balanceGroup => IsAllowedBalanceGroup(balanceGroup.Id),
                _ => true,
            };
            // Code after a call to this method runs only for allowed objects.
            if (!allowed) throw new AccessObjectException();
        }

        /// <summary>
        /// The object named as the web client names it: "DbEquip", "DbMeasureScheme", else a node.
        /// </summary>
        public void ThrowExeptionIfForbidden(string typeName, int id)
        {
            // Names are matched exactly and every other name, null included, is checked as a node;
            // for example, ('DbAddress', 5) checks node 5.
            bool allowed = typeName switch
            {
                nameof(DbEquip) => IsAllowedEquip(id),
                nameof(DbMeasureScheme) => IsAllowedMeasureScheme(id),
                _ => IsAllowedNode(id),
            };
            if (!allowed) throw new AccessObjectException();
        }

        /// <summary>
        /// The snapshot's unconfirmed count; a change in this number alone is enough to raise
        /// UserObjectsChanged.
        /// </summary>
        public int AllCountNotConfirm => Get(d => d.AllCountNotConfirm);
        public int GetCountNotConfirm(SystemMessageShowObject obj) => Get(d => d.GetCountNotConfirm(obj));
        /// <summary>
        /// A new set is built from the snapshot's report ids on every call.
        /// </summary>
        public HashSet<int> GetUserReports() => Get(d => d.GetAllReports().ToHashSet());

        /// <summary>
        /// These checks go to the user's access objects in the current snapshot, and both
        /// ThrowExeptionIfForbidden overloads are built on them.
        /// </summary>
        public bool IsAllowedEquip(int id) => Get(d => d.UserAccessObjects.IsAllowedEquip(id));
        public bool IsAllowedEquipList(int id) => Get(d => d.UserAccessObjects.IsAllowedEquipList(id));
        public bool IsAllowedGroupConnection(int id) => Get(d => d.UserAccessObjects.IsAllowedGroupConnection(id));
        public bool IsAllowedSystemNode(int id) => Get(d => d.UserAccessObjects.IsAllowedSystemNode(id));
        public bool IsAllowedMeasureScheme(int id) => Get(d => d.UserAccessObjects.IsAllowedMeasureScheme(id));
        public bool IsAllowedMeasureSchemeList(int id) => Get(d => d.UserAccessObjects.IsAllowedMeasureSchemeList(id));
        public bool IsAllowedMeasureSchemeGroup(int id) => Get(d => d.UserAccessObjects.IsAllowedMeasureSchemeGroup(id));
        public bool IsAllowedBalanceGroup(int id) => Get(d => d.UserAccessObjects.IsAllowedBalanceGroup(id));
        public bool IsAllowedNode(int id) => Get(d => d.UserAccessObjects.IsAllowedNode(id));
        public bool IsAllowedAddress(int id) => Get(d => d.UserAccessObjects.IsAllowedAddress(id));
        public bool IsAllowedReport(int id) => Get(d => d.UserAccessObjects.IsAllowedReport(id));
        public bool IsAllowedSet(int id) => Get(d => d.UserAccessObjects.IsAllowedSet(id));
        public bool IsAllowedSymbolScheme(int id) => Get(d => d.UserAccessObjects.IsAllowedSymbolScheme(id));
        /// <summary>
        /// True when the snapshot lists at least one report.
        /// </summary>
        public bool IsExistAllowedReports() => Get(d => d.GetAllReports().Length > 0);
        public bool IsEquipWithGroupConnection(int equipId) => Get(d => d.IsEquipWithGroupConnection(equipId));

        public CommonStatusEnum GetEquipCommonStatus(int id) => Get(d => d.GetEquipCommonStatus(id));
        public CommonStatusEnum GetEquipListCommonStatus(int id) => Get(d => d.GetEquipListCommonStatus(id));
        public CommonStatusEnum GetGroupConnectionCommonStatus(int id) => Get(d => d.GetGroupConnectionCommonStatus(id));
        public CommonStatusEnum GetSystemNodeCommonStatus(int id) => Get(d => d.GetSystemNodeCommonStatus(id));
        public CommonStatusEnum GetMeasureSchemeCommonStatus(int id) => Get(d => d.GetMeasureSchemeCommonStatus(id));
        public CommonStatusEnum GetMeasureSchemeListCommonStatus(int id) => Get(d => d.GetMeasureSchemeListCommonStatus(id));
        public CommonStatusEnum GetMeasureSchemeGroupCommonStatus(int id) => Get(d => d.GetMeasureSchemeGroupCommonStatus(id));
        public CommonStatusEnum GetBalanceGroupCommonStatus(int id) => Get(d => d.GetBalanceGroupCommonStatus(id));
        public CommonStatusEnum GetNodeCommonStatus(int id) => Get(d => d.GetNodeCommonStatus(id));
        public CommonStatusEnum GetAddressCommonStatus(int id) => Get(d => d.GetAddressCommonStatus(id));

        public SystemMessageStatusDef[] GetMessageStatus(SystemMessageShowObject obj) => Get(d => d.GetMessageStatus(obj));
        public SystemMessageStatusDef[] GetMessageStatus(IEnumerable<SystemMessageShowObject> objs) => Get(d => d.GetMessageStatus(objs));
        public SystemMessageStatusDef[] GetMeasureSchemeMessageStatus(int id) => Get(d => d.GetMeasureSchemeMessageStatus(id));
        public SystemMessageObjectSource GetObjectStatusSource(SystemMessageShowObject obj) => Get(d => d.GetObjectStatusSource(obj));
        public SystemMessageObjectSource GetObjectStatusSource(IEnumerable<SystemMessageShowObject> objs) => Get(d => d.GetObjectStatusSource(objs));

        public int[] GetAllEquips(bool includeWithoutGroupConnection) => Get(d => d.GetAllEquips(includeWithoutGroupConnection));
        public int[] GetAllEquipLists() => Get(d => d.GetAllEquipLists());
        public int[] GetAllGroupConnections() => Get(d => d.GetAllGroupConnections());
        public int[] GetAllMeasureSchemes() => Get(d => d.GetAllMeasureSchemes());
        public int[] GetAllMeasureSchemeLists() => Get(d => d.GetAllMeasureSchemeLists());
        public int[] GetAllMeasureSchemeGroups() => Get(d => d.GetAllMeasureSchemeGroups());
        public int[] GetAllBalanceGroups() => Get(d => d.GetAllBalanceGroups());
        public int[] GetAllNodes() => Get(d => d.GetAllNodes());

        /// <summary>
        /// Returns null when the snapshot gives no device for the scheme.
        /// </summary>
        public int? GetEquipByMeasureScheme(int measureSchemeId) => Get(d => d.GetEquipByMeasureScheme(measureSchemeId));
        public int[] GetMeasureSchemesByEquip(int equipId) => Get(d => d.GetMeasureSchemesByEquip(equipId));
        public int[] GetEquipsByEquipList(int equipListId) => Get(d => d.GetEquipsByEquipList(equipListId));
        public int[] GetEquipsByGroupConnection(int groupConnectionId) => Get(d => d.GetEquipsByGroupConnection(groupConnectionId));
        public int[] GetGroupConnectionsBySystemNode(int systemNodeId) => Get(d => d.GetGroupConnectionsBySystemNode(systemNodeId));
        public int[] GetMeasureSchemesByNode(int nodeId, BalanceSubGroupEnum subGroups) => Get(d => d.GetMeasureSchemesByNode(nodeId, subGroups));
        public int[] GetMeasureSchemesByBalanceGroup(int balanceGroupId, bool onlyAllowed, BalanceSubGroupEnum subGroups) => Get(d => d.GetMeasureSchemesByBalanceGroup(balanceGroupId, onlyAllowed, subGroups));
        public int[] GetMeasureSchemesByMeasureSchemeList(int id) => Get(d => d.GetMeasureSchemesByMeasureSchemeList(id));
        public int[] GetMeasureSchemesByMeasureSchemeGroup(int id) => Get(d => d.GetMeasureSchemesByMeasureSchemeGroup(id));
        public int[] GetMeasureSchemesByAddressRecursive(int addressId) => Get(d => d.GetMeasureSchemesByAddressRecursive(addressId));
        public int[] GetModemsByModemPool(int modemPoolId, bool onlyAllowed) => Get(d => d.GetModemsByModemPool(modemPoolId, onlyAllowed));

        // The objects of one class the user may see, loaded in the caller's session.
        public DbEquip[] GetDbEquips(Session session) => Get(d => d.UserAccessObjects.GetDbEquips(session));
        public DbGroupConnection[] GetDbGroupConnections(Session session) => Get(d => d.UserAccessObjects.GetDbGroupConnections(session));
        public DbSystemNode[] GetDbSystemNodes(Session session) => Get(d => d.UserAccessObjects.GetDbSystemNodes(session));
        public DbEquipList[] GetDbEquipLists(Session session) => Get(d => d.UserAccessObjects.GetDbEquipLists(session));
        public DbSet[] GetDbSets(Session session) => Get(d => d.UserAccessObjects.GetDbSets(session));
        public DbSymbolScheme[] GetDbSymbolSchemes(Session session) => Get(d => d.UserAccessObjects.GetDbSymbolSchemes(session));
        public DbMeasureScheme[] GetDbMeasureSchemes(Session session) => Get(d => d.UserAccessObjects.GetDbMeasureSchemes(session));
        public DbMeasureSchemeList[] GetDbMeasureSchemeLists(Session session) => Get(d => d.UserAccessObjects.GetDbMeasureSchemeLists(session));
        public DbMeasureSchemeGroup[] GetDbMeasureSchemeGroups(Session session) => Get(d => d.UserAccessObjects.GetDbMeasureSchemeGroups(session));
        public DbBalanceGroup[] GetDbBalanceGroups(Session session) => Get(d => d.UserAccessObjects.GetDbBalanceGroups(session));
        public DbAddress[] GetDbAddresses(Session session) => Get(d => d.UserAccessObjects.GetDbAddresses(session));
        public DbNode[] GetDbNodes(Session session) => Get(d => d.UserAccessObjects.GetDbNodes(session));
        /// <summary>
        /// Unlike the rest of this group, answered by the snapshot itself rather than by its
        /// UserAccessObjects.
        /// </summary>
        public DbEquip[] GetDbEquipsWithGroupConnection(Session session) => Get(d => d.GetDbEquipsWithGroupConnection(session));

        // The objects under an object, as far as the user may see them.
        public DbGroupConnection[] GetDbGroupConnections(DbSystemNode systemNode) => Get(d => d.GetDbGroupConnections(systemNode));
        public DbEquip[] GetDbEquips(DbSystemNode systemNode) => Get(d => d.GetDbEquips(systemNode));
        public DbEquip[] GetDbEquips(DbGroupConnection groupConnection) => Get(d => d.GetDbEquips(groupConnection));
        public DbEquip[] GetDbEquips(DbEquipList equipList) => Get(d => d.GetDbEquips(equipList));
        public DbMeasureScheme[] GetDbMeasureSchemes(DbEquip equip) => Get(d => d.GetDbMeasureSchemes(equip));
        public DbMeasureScheme[] GetDbMeasureSchemes(DbNode node, BalanceSubGroupEnum subGroups) => Get(d => d.GetDbMeasureSchemes(node, subGroups));
        public DbMeasureScheme[] GetDbMeasureSchemes(DbAddress address, bool recursive) => Get(d => d.GetDbMeasureSchemes(address, recursive));
        public DbMeasureScheme[] GetDbMeasureSchemes(DbMeasureSchemeList measureSchemeList) => Get(d => d.GetDbMeasureSchemes(measureSchemeList));
        public DbMeasureScheme[] GetDbMeasureSchemes(DbMeasureSchemeGroup measureSchemeGroup) => Get(d => d.GetDbMeasureSchemes(measureSchemeGroup));
        public DbNode[] GetDbNodes(DbAddress address, bool recursive) => Get(d => d.GetDbNodes(address, recursive));
        public DbAddress[] GetDbAddresses(DbAddress address, bool recursive) => Get(d => d.GetDbAddresses(address, recursive));
    }

    /// <summary>
    /// The user may not see the object.
    /// </summary>
    public class AccessObjectException : Exception
    {
        /// <summary>
        /// The message text is fixed and does not say which object was refused.
        /// </summary>
        public AccessObjectException() : base("Нет доступа к объекту.")
        {
        }
    }
}
