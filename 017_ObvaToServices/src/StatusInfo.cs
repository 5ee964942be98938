using System;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    /// <summary>
    /// Statuses and access objects of the user signed in through a client: a StatusInfoData snapshot
    /// built from the client's database (StatusInfoCommonData).
    /// </summary>
    public class StatusInfo : IDisposable
    {
        private static StatusInfo _default;

        /// <summary>
        /// Status info of the default client (VspClient.Default).
        /// </summary>
        public static StatusInfo Default
        {
            get
            {
                if (_default == null) _default = new StatusInfo(VspClient.Default, false);
                return _default;
            }
        }

        public VspClient MainClient { get; private set; }
        public bool SkipStatus { get; private set; }
        public StatusInfoData Data { get; private set; }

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
                using (var session = MainClient.CreateUnitOfWork(false))
                {
                    var commonData = new LockObject<StatusInfoCommonData>(nameof(StatusInfo), new StatusInfoCommonData(session, MainClient.UserId, SkipStatus, cancellationToken));
                    var oldData = Data;
                    Data = new StatusInfoData(MainClient.UserId, commonData, true, cancellationToken);
                    oldData?.Dispose();
                }
            }
            catch
            {
                if (throwOnError) throw;
            }
        }

        public void Dispose()
        {
            Data?.Dispose();
            Data = null;
        }

        public bool IsAllowedEquip(int id) => Data.UserAccessObjects.IsAllowedEquip(id);
        public bool IsAllowedEquipList(int id) => Data.UserAccessObjects.IsAllowedEquipList(id);
        public bool IsAllowedMeasureScheme(int id) => Data.UserAccessObjects.IsAllowedMeasureScheme(id);
        public bool IsAllowedMeasureSchemeList(int id) => Data.UserAccessObjects.IsAllowedMeasureSchemeList(id);
        public bool IsAllowedMeasureSchemeGroup(int id) => Data.UserAccessObjects.IsAllowedMeasureSchemeGroup(id);
        public bool IsAllowedBalanceGroup(int id) => Data.UserAccessObjects.IsAllowedBalanceGroup(id);
        public bool IsExistAllowedReports() => Data.GetAllReports().Length > 0;
        public bool IsEquipWithGroupConnection(int equipId) => Data.IsEquipWithGroupConnection(equipId);

        public int[] GetAllEquips(bool includeWithoutGroupConnection) => Data.GetAllEquips(includeWithoutGroupConnection);
        public int[] GetAllEquipLists() => Data.GetAllEquipLists();
        public int[] GetAllGroupConnections() => Data.GetAllGroupConnections();
        public int[] GetAllMeasureSchemes() => Data.GetAllMeasureSchemes();
        public int[] GetAllMeasureSchemeLists() => Data.GetAllMeasureSchemeLists();
        public int[] GetAllMeasureSchemeGroups() => Data.GetAllMeasureSchemeGroups();
        public int[] GetAllBalanceGroups() => Data.GetAllBalanceGroups();
        public int[] GetAllNodes() => Data.GetAllNodes();

        public int? GetEquipByMeasureScheme(int measureSchemeId) => Data.GetEquipByMeasureScheme(measureSchemeId);
        public int[] GetMeasureSchemesByEquip(int equipId) => Data.GetMeasureSchemesByEquip(equipId);
        public int[] GetEquipsByEquipList(int equipListId) => Data.GetEquipsByEquipList(equipListId);
        public int[] GetEquipsByGroupConnection(int groupConnectionId) => Data.GetEquipsByGroupConnection(groupConnectionId);
        public int[] GetGroupConnectionsBySystemNode(int systemNodeId) => Data.GetGroupConnectionsBySystemNode(systemNodeId);
        public int[] GetMeasureSchemesByNode(int nodeId, BalanceSubGroupEnum subGroups) => Data.GetMeasureSchemesByNode(nodeId, subGroups);
        public int[] GetMeasureSchemesByBalanceGroup(int balanceGroupId, bool onlyAllowed, BalanceSubGroupEnum subGroups) => Data.GetMeasureSchemesByBalanceGroup(balanceGroupId, onlyAllowed, subGroups);
        public int[] GetMeasureSchemesByMeasureSchemeList(int id) => Data.GetMeasureSchemesByMeasureSchemeList(id);
        public int[] GetMeasureSchemesByMeasureSchemeGroup(int id) => Data.GetMeasureSchemesByMeasureSchemeGroup(id);
        public int[] GetMeasureSchemesByAddressRecursive(int addressId) => Data.GetMeasureSchemesByAddressRecursive(addressId);
        public int[] GetModemsByModemPool(int modemPoolId, bool onlyAllowed) => Data.GetModemsByModemPool(modemPoolId, onlyAllowed);
    }
}
