/*
 * Builds one user's view of shared status data, then answers status, unconfirmed-message and
 * child-id queries from it. The constructor opens a read ticket on the shared StatusInfoCommonData
 * and picks up the user's AccessObjects and unconfirmed-message map. It then builds one
 * id-to-status dictionary per object kind, using AccessObjects.Filter and
 * SystemMessageHelper.GetCommonStatus. Later calls either read those dictionaries without locking
 * or open a fresh read ticket on the shared data. Dispose sets the dictionaries to null, and when
 * this instance owns the shared data it also disposes that data under a write ticket, so no query
 * may follow Dispose.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services {
    /// <summary>
    /// Every status dictionary and EquipsWithConnection is assigned only in the constructor and in
    /// Dispose. Changes to the shared data after construction therefore show up only in the methods
    /// that open a new read ticket.
    /// </summary>
    public class StatusInfoData : IDisposable {

        /// <summary>
        /// Shared data guarded by read and write tickets. The constructor and the methods that
        /// query shared data at call time open a read ticket; Dispose opens a write ticket only
        /// when this instance owns the data.
        /// </summary>
        readonly LockObject<StatusInfoCommonData> LockCommonData;
        /// <summary>
        /// True when this instance owns the shared StatusInfoCommonData. Dispose then disposes it
        /// and also clears NotConfirm, which the constructor may have taken by reference from that
        /// shared data.
        /// </summary>
        readonly bool NeedDisposeCommonData;

        /// <summary>
        /// id пользователя
        /// </summary>
        public int UserId { get; private set; }
        /// <summary>
        /// Данные уничтожены
        /// </summary>
        public bool IsDisposed { get; private set; }

        // Могут меняться

        /// <summary>
        /// Объекты доступные пользователю
        /// </summary>
        public AccessObjects UserAccessObjects { get; private set; }

        /// <summary>
        /// Не подтвержденные сообщения или ошибки по объектам.
        /// [Тип объекта : [Тип сообщения || тип ошибка : количество]]
        /// </summary>
        public Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]> NotConfirm { get; private set; }

        // Не меняются

        public HashSet<int> EquipsWithConnection { get; private set; }
        /// <summary>
        /// Общие статусы созданных ObjectStatus байт
        /// </summary>
        public Dictionary<int, CommonStatusEnum> EquipCommonStatuses { get; private set; }
        /// <summary>
        /// Like EquipCommonStatuses, each of these maps an id the user may see to a status computed
        /// once in the constructor. Several of their key sets also act as the user's id lists in
        /// the GetAll methods and in InternalGetObjectStatusSource.
        /// </summary>
        public Dictionary<int, CommonStatusEnum> GroupConnectionCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> SystemNodeCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> EquipListCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> MeasureSchemeCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> MeasureSchemeListCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> MeasureSchemeGroupCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> NodeCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> AddressCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> SetCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> SymbolSchemesCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> ReportCommonStatuses { get; private set; }
        public Dictionary<int, CommonStatusEnum> BalanceGroupCommonStatuses { get; private set; }


        // Вычисляемые параметры

        public int AllCountNotConfirm { get; private set; }
        /// <summary>
        /// Флаг нужно смотреть предлагаемые данные
        /// </summary>
        public bool ExistSuggestSeasons { get; private set; }

        /// <summary>
        /// Assignment order matters. UserAccessObjects and NotConfirm must be set before the status
        /// dictionaries, because fGetCommonStatus reads both. The equip, group connection, system
        /// node and measure scheme dictionaries must exist before AllCountNotConfirm is computed,
        /// because the All case of InternalGetObjectStatusSource reads their keys. That All source
        /// gives every object SystemMessageFilterEnum.None, so Solve counts are included in
        /// AllCountNotConfirm.
        /// </summary>
        public StatusInfoData(int userId, LockObject<StatusInfoCommonData> lockCommonData, bool needDisposeCommonData, CancellationToken cancellationToken) {
            UserId = userId;
            LockCommonData = lockCommonData;
            NeedDisposeCommonData = needDisposeCommonData;

            // All dictionaries are built while this one read ticket is held. If a cancellation
            // check throws OperationCanceledException, the using block still releases the ticket
            // and the constructor never returns an instance.
            using (var ticket = LockCommonData.Read(ref cancellationToken)) {
                var commonData = ticket.Object;

                // A user with no entry in AccessObjectsByUser gets AccessObjects.None instead of
                // null, so the later Filter and IsAllowed calls always have an object to work on.
                if(commonData.AccessObjectsByUser.TryGetValue(UserId, out var userAccessObjects)) {
                    UserAccessObjects = userAccessObjects;
                } else {
                    UserAccessObjects = AccessObjects.None;
                }

                if(commonData.NotConfirm.TryGetValue(UserId, out var notConfirm)) {
                    // The shared dictionary itself is stored here, not a copy. That is why Dispose
                    // clears it only when this instance owns the shared data.
                    NotConfirm = notConfirm;
                } else {
                    // An unknown user gets a new empty map, so GetNotConfirm returns false and
                    // every not-confirmed count is 0 for them.
                    NotConfirm = new Dictionary<SystemMessageObject, Tuple<SystemMessageTypeEnum, int>[]>();
                }

                // Общие статусы созданных ObjectStatus байт
                EquipCommonStatuses = AccessObjects.Filter(commonData.Equips, UserAccessObjects.EquipIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));

                // Equip ids pass through the same user filter as EquipCommonStatuses, so this set
                // holds the user's equips that the shared data lists as having a group connection,
                // captured once. IsEquipWithGroupConnection and GetAllEquips read the shared data
                // at call time instead.
                EquipsWithConnection = AccessObjects.Filter(commonData.GetEquipsWithGroupConnection(), UserAccessObjects.EquipIds).ToHashSet();
                // Each kept entry's value is a SystemMessageObjectSource that fGetCommonStatus
                // reduces to one status. An entry whose source is null gets the zero status.
                GroupConnectionCommonStatuses = AccessObjects.Filter(commonData.GroupConnections, UserAccessObjects.GroupConnectionIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                SystemNodeCommonStatuses = AccessObjects.Filter(commonData.SystemNodes, UserAccessObjects.SystemNodeIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                EquipListCommonStatuses = AccessObjects.Filter(commonData.EquipLists, UserAccessObjects.EquipListIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));

                // Cancellation is checked only between batches. A cancel that arrives during a
                // batch of Filter and ToDictionary calls takes effect once that batch finishes.
                cancellationToken.ThrowIfCancellationRequested();

                MeasureSchemeCommonStatuses = AccessObjects.Filter(commonData.MeasureSchemes, UserAccessObjects.MeasureSchemeIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                MeasureSchemeListCommonStatuses = AccessObjects.Filter(commonData.MeasureSchemeLists, UserAccessObjects.MeasureSchemeListIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                MeasureSchemeGroupCommonStatuses = AccessObjects.Filter(commonData.MeasureSchemeGroups, UserAccessObjects.MeasureSchemeGroupIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                BalanceGroupCommonStatuses = AccessObjects.Filter(commonData.BalanceGroups, UserAccessObjects.BalanceGroupIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                NodeCommonStatuses = AccessObjects.Filter(commonData.Nodes, UserAccessObjects.NodeIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));
                AddressCommonStatuses = AccessObjects.Filter(commonData.Addresses, UserAccessObjects.AddressIds, it => it.Key)
                    .ToDictionary(it => it.Key, it => fGetCommonStatus(commonData, it.Value));

                // This second check runs before the set, symbol scheme and report dictionaries and
                // the not-confirmed count are built.
                cancellationToken.ThrowIfCancellationRequested();

                // Sets, symbol schemes and reports have no message source, so they get
                // CommonStatusEnum.Unknown as a marker value. Only their keys, which are the ids the
                // user may see, are used.
                SetCommonStatuses = AccessObjects.Filter<int>(commonData.Sets, UserAccessObjects.SetIds, it => it)
                    .ToDictionary(it => it, it => CommonStatusEnum.Unknown);
                SymbolSchemesCommonStatuses = AccessObjects.Filter<int>(commonData.SymbolSchemes, UserAccessObjects.SymbolSchemeIds, it => it)
                    .ToDictionary(it => it, it => CommonStatusEnum.Unknown);
                ReportCommonStatuses = AccessObjects.Filter<int>(commonData.Reports, UserAccessObjects.ReportIds, it => it)
                    .ToDictionary(it => it, it => CommonStatusEnum.Unknown);

                // Вычисляемые параметры

                AllCountNotConfirm = InternalGetCountNotConfirm(InternalGetObjectStatusSource(commonData, new[] { SystemMessageShowObject.All }));

                // True as soon as one id in MeasureSchemesExistSuggestSeasons passes
                // IsAllowedMeasureScheme for this user. Any stops at the first match, and an empty
                // source gives false.
                ExistSuggestSeasons = commonData.MeasureSchemesExistSuggestSeasons.Any(it => UserAccessObjects.IsAllowedMeasureScheme(it));

                // A cancel that arrives after the last assignment still discards the finished
                // instance, because the exception leaves the constructor.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Repeat calls do nothing because IsDisposed is set first. Afterwards the status
        /// dictionaries, EquipsWithConnection and UserAccessObjects are null, so lookups that use
        /// them fail; callers must stop using the instance.
        /// </summary>
        public void Dispose() {
            if (!IsDisposed) {
                IsDisposed = true;

                if (NeedDisposeCommonData) {
                    // Under the write ticket the shared object is disposed and its slot set to
                    // null. Any other holder of the same LockObject then gets a null Object from
                    // its tickets.
                    using (var ticket = LockCommonData.Write()) {
                        ticket.Object?.Dispose();
                        ticket.Object = null;
                    }
                }

                // UserAccessObjects came from the shared data or from AccessObjects.None, so the
                // reference is dropped without touching the object.
                UserAccessObjects = null;
                if (NotConfirm != null) {
                    // Only the owner clears the shared NotConfirm map. A non-owner just drops its
                    // reference, so other instances built from the same shared data keep their
                    // entries.
                    if (NeedDisposeCommonData) {
                        NotConfirm.Clear();
                    }
                    NotConfirm = null;
                }
                // The remaining collections were created by ToDictionary or ToHashSet in the
                // constructor and belong to this instance alone, so clearing them changes no
                // shared state.
                if (EquipCommonStatuses != null) {
                    EquipCommonStatuses.Clear();
                    EquipCommonStatuses = null;
                }
                if (this.EquipsWithConnection != null) {
                    EquipsWithConnection.Clear();
                    EquipsWithConnection = null;
                }
                if (GroupConnectionCommonStatuses != null) {
                    GroupConnectionCommonStatuses.Clear();
                    GroupConnectionCommonStatuses = null;
                }
                if (SystemNodeCommonStatuses != null) {
                    SystemNodeCommonStatuses.Clear();
                    SystemNodeCommonStatuses = null;
                }
                if (EquipListCommonStatuses != null) {
                    EquipListCommonStatuses.Clear();
                    EquipListCommonStatuses = null;
                }
                if (MeasureSchemeCommonStatuses != null) {
                    MeasureSchemeCommonStatuses.Clear();
                    MeasureSchemeCommonStatuses = null;
                }
                if (MeasureSchemeListCommonStatuses != null) {
                    MeasureSchemeListCommonStatuses.Clear();
                    MeasureSchemeListCommonStatuses = null;
                }
                if (MeasureSchemeGroupCommonStatuses != null) {
                    MeasureSchemeGroupCommonStatuses.Clear();
                    MeasureSchemeGroupCommonStatuses = null;
                }
                if (BalanceGroupCommonStatuses != null) {
                    BalanceGroupCommonStatuses.Clear();
                    BalanceGroupCommonStatuses = null;
                }
                if (NodeCommonStatuses != null) {
                    NodeCommonStatuses.Clear();
                    NodeCommonStatuses = null;
                }
                if (AddressCommonStatuses != null) {
                    AddressCommonStatuses.Clear();
                    AddressCommonStatuses = null;
                }
                if (SetCommonStatuses != null) {
                    SetCommonStatuses.Clear();
                    SetCommonStatuses = null;
                }
                if (SymbolSchemesCommonStatuses != null) {
                    SymbolSchemesCommonStatuses.Clear();
                    SymbolSchemesCommonStatuses = null;
                }
                if (ReportCommonStatuses != null) {
                    ReportCommonStatuses.Clear();
                    ReportCommonStatuses = null;
                }
            }
        }

        /// <summary>
        /// Narrows the source to the user's allowed objects. It then passes the shared message
        /// status of that narrowed source, plus the GetNotConfirm answer for it, to
        /// SystemMessageHelper.GetCommonStatus. A null source returns default, the zero value of
        /// CommonStatusEnum, which GetEquipCommonStatus documents as normal.
        /// </summary>
        CommonStatusEnum fGetCommonStatus(StatusInfoCommonData commonData, SystemMessageObjectSource sourse) {
            if (sourse != null) {
                var objStatusSource = UserAccessObjects.Filter(sourse);
                return SystemMessageHelper.GetCommonStatus(commonData.GetMessageStatus(objStatusSource), GetNotConfirm(objStatusSource));
            } else {
                return default;
            }
        }

        /// <summary>
        /// Narrows the source the same way as fGetCommonStatus but returns the raw status array. A
        /// null source, which the per-kind lookups pass for an unknown id, gives an empty array
        /// without calling the shared data.
        /// </summary>
        SystemMessageStatusDef[] GetMessageStatus(StatusInfoCommonData commonData, SystemMessageObjectSource sourse) {
            if (sourse != null) {
                var objStatusSource = UserAccessObjects.Filter(sourse);
                return commonData.GetMessageStatus(objStatusSource);
            } else {
                return Array.Empty<SystemMessageStatusDef>();
            }
        }

        #region GetCommonStatus

        /// <summary>
        /// Общий статус устройства (0 - норма).
        /// </summary>
        public CommonStatusEnum GetEquipCommonStatus(int id) {
            // An id missing from the dictionary, whether unknown or not allowed for this user,
            // returns the zero status, the same value a normal object has. The getters below
            // behave the same way on their own dictionaries.
            EquipCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetGroupConnectionCommonStatus(int id) {
            GroupConnectionCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetSystemNodeCommonStatus(int id) {
            SystemNodeCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetEquipListCommonStatus(int id) {
            EquipListCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetMeasureSchemeCommonStatus(int id) {
            // The initial 0 and the out parameter give the same result as the other getters: a
            // missing id returns 0.
            CommonStatusEnum ret = 0;
            MeasureSchemeCommonStatuses.TryGetValue(id, out ret);
            return ret;
        }

        public CommonStatusEnum GetMeasureSchemeListCommonStatus(int id) {
            MeasureSchemeListCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetMeasureSchemeGroupCommonStatus(int id) {
            MeasureSchemeGroupCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetBalanceGroupCommonStatus(int id) {
            BalanceGroupCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetNodeCommonStatus(int id) {
            NodeCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        public CommonStatusEnum GetAddressCommonStatus(int id) {
            AddressCommonStatuses.TryGetValue(id, out var ret);
            return ret;
        }

        #endregion GetCommonStatus

        #region NotConfirm

        /// <summary>
        /// Есть ли не подтвержденные сообщения или ошибки по объектам.
        /// </summary>
        public bool GetNotConfirm(IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> sourse) {
            // Returns true at the first tuple that counts. It never reads the count Item2, so a
            // tuple with count 0 still makes the answer true. Example: with SkipSolved set and
            // tuples (Solve, 3) then (another type, 0), the loop skips the first and returns true
            // on the second; with only (Solve, 3) it returns false.
            foreach (var obj in sourse) {
                if (NotConfirm.TryGetValue(obj.Key, out var it)) {
                    // Будем пропускать Решено в фильтре
                    foreach (var numInfo in it) {
                        // A tuple is skipped only when the source entry carries the SkipSolved
                        // flag and the tuple's type is Solve. With any other flag combination
                        // every tuple counts.
                        if (!((obj.Value & SystemMessageFilterEnum.SkipSolved) == SystemMessageFilterEnum.SkipSolved
                            && numInfo.Item1 == SystemMessageTypeEnum.Solve)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// GetObjectStatusSource opens and releases a read ticket to build the source. Counting
        /// then runs without a ticket, because it reads only this instance's NotConfirm map.
        /// </summary>
        public int GetCountNotConfirm(SystemMessageShowObject obj) => InternalGetCountNotConfirm(GetObjectStatusSource(obj));

        /// <summary>
        /// Sums Item2 over every counted tuple in all source entries. Example: entry A has
        /// SkipSolved with NotConfirm tuples (Solve, 3) and (another type, 2), and entry B has None
        /// with (Solve, 4); the result is 2 + 4 = 6. Keys with no NotConfirm entry add nothing.
        /// </summary>
        private int InternalGetCountNotConfirm(IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> sourse) {
            int n = 0;
            foreach (var obj in sourse) {
                if (NotConfirm.TryGetValue(obj.Key, out var it)) {
                    // Будем пропускать Решено в фильтре
                    foreach (var numInfo in it) {
                        if (!((obj.Value & SystemMessageFilterEnum.SkipSolved) == SystemMessageFilterEnum.SkipSolved
                            && numInfo.Item1 == SystemMessageTypeEnum.Solve)) {
                            n += numInfo.Item2;
                        }
                    }
                }
            }
            return n;
        }

        #endregion NotConfirm

        #region SystemMessage

        #region GetMessageStatus [Добавление новых для обработки сообщений]

        /// <summary>
        /// Wraps one object in a one-element array so both overloads share the locked path below.
        /// </summary>
        public SystemMessageStatusDef[] GetMessageStatus(SystemMessageShowObject obj) => GetMessageStatus(new[] { obj });

        public SystemMessageStatusDef[] GetMessageStatus(IEnumerable<SystemMessageShowObject> objs) {
            // The source is built and the shared status read under one read ticket, so both steps
            // see the same shared data.
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                var objStatusSource = InternalGetObjectStatusSource(commonData, objs);
                return commonData.GetMessageStatus(objStatusSource);
            }
        }

        #endregion GetMessageStatus

        #region GetObjectStatusSource

        public SystemMessageObjectSource GetObjectStatusSource(SystemMessageShowObject obj) => GetObjectStatusSource(new[] { obj });

        public SystemMessageObjectSource GetObjectStatusSource(IEnumerable<SystemMessageShowObject> objs) {
            // The result is the new SystemMessageObjectSource created inside
            // InternalGetObjectStatusSource, returned after the ticket is released.
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                return InternalGetObjectStatusSource(commonData, objs);
            }
        }

        /// <summary>
        /// Merges the objects for every requested show-object into one source. All and AllEquips
        /// take ids from the dictionaries built in the constructor, so they cover only what the
        /// user could see at construction. All adds measure schemes on top of the equip, group
        /// connection and system node ids that AllEquips adds. Other show-object types add nothing,
        /// and an empty input returns an empty source.
        /// </summary>
        private SystemMessageObjectSource InternalGetObjectStatusSource(StatusInfoCommonData commonData, IEnumerable<SystemMessageShowObject> objs) {
            SystemMessageObjectSource result = new SystemMessageObjectSource();
            // Each object added this way carries SystemMessageFilterEnum.None, so SkipSolved never
            // applies to it when NotConfirm is counted.
            void addObject(SystemMessageObject obj) => result[obj] = SystemMessageFilterEnum.None;

            foreach (var obj in objs) {
                switch (obj.Type) {
                case SystemMessageShowObjectTypeEnum.All:

                    EquipCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.Equip, id)));
                    GroupConnectionCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.GroupConnection, id)));
                    SystemNodeCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.SystemNode, id)));
                    MeasureSchemeCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.MeasureScheme, id)));
                    break;

                case SystemMessageShowObjectTypeEnum.AllEquips:

                    EquipCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.Equip, id)));
                    GroupConnectionCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.GroupConnection, id)));
                    SystemNodeCommonStatuses.Keys.ForEach(id => addObject(new SystemMessageObject(SystemMessageObjectTypeEnum.SystemNode, id)));
                    break;

                case SystemMessageShowObjectTypeEnum.AllMeasureSchemes:

                    // Unlike the All case, this reads each allowed measure scheme's own source
                    // from the shared data and narrows it with UserAccessObjects.Filter. The added
                    // objects and their filter flags therefore come from that source, not from
                    // bare ids.
                    AccessObjects.Filter(commonData.MeasureSchemes, UserAccessObjects.MeasureSchemeIds, it => it.Key)
                        .ForEach(it => result.AddObjects(UserAccessObjects.Filter(it.Value)));

                    break;

                case SystemMessageShowObjectTypeEnum.DbObject:

                    // Resolves any database object by its XPO class info and id through the shared
                    // data, narrowed to the user's allowed objects by the private overload below.
                    result.AddObjects(GetObjectStatusSource(commonData, obj.ClassInfo, obj.Id));

                    break;
                }
            }

            return result;
        }

        private IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> GetObjectStatusSource(StatusInfoCommonData commonData, XPClassInfo classInfo, int id) =>
            UserAccessObjects.Filter(commonData.GetObjectStatusSource(classInfo, id));

        #endregion GetObjectStatusSource

        #region GetMessageStatus

        /// <summary>
        /// TryGetValue leaves sourse null for an unknown id, and GetMessageStatus then returns an
        /// empty array. The shared status is read while the ticket is held. The other per-kind
        /// methods below follow the same pattern on their own shared maps.
        /// </summary>
        public SystemMessageStatusDef[] GetEquipMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.Equips.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetGroupConnectionMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.GroupConnections.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetSystemNodeMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.SystemNodes.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetEquipListMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.EquipLists.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetMeasureSchemeMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.MeasureSchemes.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetMeasureSchemeListMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.MeasureSchemeLists.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetBalanceGroupMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.BalanceGroups.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetNodeMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.Nodes.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        public SystemMessageStatusDef[] GetAddressMessageStatus(int id) {
            using (var ticket = LockCommonData.Read()) {
                var commonData = ticket.Object;
                commonData.Addresses.TryGetValue(id, out var sourse);
                return GetMessageStatus(commonData, sourse);
            }
        }

        #endregion GetMessageStatus

        #endregion SystemMessage

        #region GetChildrensIds

        /// <summary>
        /// The shared lookup is narrowed to the user's group connection ids and copied with ToArray
        /// inside the using block. Enumeration therefore finishes while the read ticket is held,
        /// and the caller gets its own array. The child-id methods below repeat this with the
        /// allowed id set for their result kind.
        /// </summary>
        public int[] GetGroupConnectionsBySystemNode(int systemNodeId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetGroupConnectionsBySystemNode(systemNodeId), UserAccessObjects.GroupConnectionIds).ToArray();
            }
        }

        public int[] GetEquipsByGroupConnection(int groupConnectionId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetEquipsByGroupConnection(groupConnectionId), UserAccessObjects.EquipIds).ToArray();
            }
        }

        /// <summary>
        /// Copies the set built in the constructor, so it needs no ticket and ignores later changes
        /// to the shared data.
        /// </summary>
        public int[] GetEquipsWithGroupConnection() => EquipsWithConnection.ToArray();

        public int[] GetEquipsBySystemNode(int systemNodeId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetEquipsBySystemNode(systemNodeId), UserAccessObjects.EquipIds).ToArray();
            }
        }

        /// <summary>
        /// Returns null both when the shared data has no equip for the measure scheme and when that
        /// equip is not allowed for the user, so callers cannot tell the two cases apart.
        /// </summary>
        public int? GetEquipByMeasureScheme(int measureSchemeId) {
            using (var ticket = LockCommonData.Read()) {
                var id = ticket.Object.GetEquipByMeasureScheme(measureSchemeId);
                return id != null && UserAccessObjects.IsAllowedEquip(id.Value) ? id.Value : (int?)null;
            }
        }

        public int[] GetEquipsByEquipList(int equipListId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetEquipsByEquipList(equipListId), UserAccessObjects.EquipIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByEquip(int equipId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByEquip(equipId), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        /// <summary>
        /// subGroups is passed unchanged to the shared lookup; only the returned ids are narrowed
        /// to the user's measure schemes.
        /// </summary>
        public int[] GetMeasureSchemesByNode(int nodeId, BalanceSubGroupEnum subGroups) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByNode(nodeId, subGroups), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByAddress(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByAddress(addressId), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByAddressRecursive(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByAddressRecursive(addressId), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByMeasureSchemeList(int measureSchemeListId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByMeasureSchemeList(measureSchemeListId), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByMeasureSchemeGroup(int measureSchemeGroupId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByMeasureSchemeGroup(measureSchemeGroupId), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetMeasureSchemesByBalanceGroup(int balanceGroupId, bool onlyAllowed, BalanceSubGroupEnum subGroups) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetMeasureSchemesByBalanceGroup(balanceGroupId, subGroups), UserAccessObjects.MeasureSchemeIds).ToArray();
            }
        }

        public int[] GetNodesByAddress(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetNodesByAddress(addressId), UserAccessObjects.NodeIds).ToArray();
            }
        }

        public int[] GetNodesByAddressRecursive(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetNodesByAddressRecursive(addressId), UserAccessObjects.NodeIds).ToArray();
            }
        }

        /// <summary>
        /// Returns the child addresses the shared data links to addressId, narrowed to the user's
        /// AddressIds. The recursive variant below applies the same filter to the recursive lookup.
        /// </summary>
        public int[] GetAddressByAddress(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetAddressByAddress(addressId), UserAccessObjects.AddressIds).ToArray();
            }
        }

        public int[] GetAddressByAddressRecursive(int addressId) {
            using (var ticket = LockCommonData.Read()) {
                return AccessObjects.Filter(ticket.Object.GetAddressByAddressRecursive(addressId), UserAccessObjects.AddressIds).ToArray();
            }
        }

        public int[] GetModemsByModemPool(int modemPoolId, bool onlyAllowed) {
            using (var ticket = LockCommonData.Read()) {
                return ticket.Object.GetModemsByModemPool(modemPoolId);
            }
        }

        #endregion GetChildrensIds

        #region GetAll

        /// <summary>
        /// Returns the keys of a constructor-built dictionary as a new array, so the result is the
        /// user's objects as of construction time. The other GetAll methods work the same way.
        /// </summary>
        public int[] GetAllMeasureSchemes() => MeasureSchemeCommonStatuses.Keys.ToArray();

        public int[] GetAllMeasureSchemeGroups() => MeasureSchemeGroupCommonStatuses.Keys.ToArray();

        public int[] GetAllMeasureSchemeLists() => MeasureSchemeListCommonStatuses.Keys.ToArray();

        /// <summary>
        /// With includeWithoutGroupConnection false, each equip id goes through
        /// IsEquipWithGroupConnection, which opens its own read ticket per id against current
        /// shared data. With true, every key is returned without locking. Example: keys 1, 2 and 3,
        /// with only 2 in GroupConnectionInEquip, give [2] for false and [1, 2, 3] for true.
        /// </summary>
        public int[] GetAllEquips(bool includeWithoutGroupConnection) =>
            EquipCommonStatuses.Keys.Where(it => (includeWithoutGroupConnection || IsEquipWithGroupConnection(it))).ToArray();

        public int[] GetAllEquipLists() => EquipListCommonStatuses.Keys.ToArray();

        public int[] GetAllNodes() => NodeCommonStatuses.Keys.ToArray();

        public int[] GetAllReports() => ReportCommonStatuses.Keys.ToArray();

        public int[] GetAllBalanceGroups() => BalanceGroupCommonStatuses.Keys.ToArray();

        public int[] GetAllGroupConnections() => GroupConnectionCommonStatuses.Keys.ToArray();

        #endregion GetAll

        #region GetAssigned

        /// <summary>
        /// Answers from the shared GroupConnectionInEquip map at call time, independent of the
        /// user's allowed ids and of the EquipsWithConnection set.
        /// </summary>
        public bool IsEquipWithGroupConnection(int equipId) {
            using (var ticket = LockCommonData.Read()) {
                return ticket.Object.GroupConnectionInEquip.ContainsKey(equipId);
            }
        }
        #endregion GetAssigned

        // EquipGroupConnectionMap

        public DbGroupConnection[] GetDbGroupConnections(DbSystemNode systemNode) {
            // Loads the user-filtered group connection ids as XPO objects in the system node's own
            // Session, so the results share a Session with the node. The GetDb methods below use
            // the same pattern with their argument's Session.
            return systemNode.Session.GetObjectsByKeys<DbGroupConnection>(GetGroupConnectionsBySystemNode(systemNode.Id), false, false).ToArray();
        }

        public DbEquip[] GetDbEquips(DbGroupConnection groupConnection) {
            return groupConnection.Session.GetObjectsByKeys<DbEquip>(GetEquipsByGroupConnection(groupConnection.Id), false, false).ToArray();
        }

        public DbEquip[] GetDbEquipsWithGroupConnection(Session session) {
            // Loads equips from the EquipsWithConnection set captured at construction, using the
            // Session the caller passes in.
            return session.GetObjectsByKeys<DbEquip>(GetEquipsWithGroupConnection(), false, false).ToArray();
        }

        public DbEquip[] GetDbEquips(DbSystemNode systemNodeId) {
            return systemNodeId.Session.GetObjectsByKeys<DbEquip>(GetEquipsBySystemNode(systemNodeId.Id), false, false).ToArray();
        }

        public DbEquip[] GetDbEquips(DbEquipList equipList) {
            return equipList.Session.GetObjectsByKeys<DbEquip>(GetEquipsByEquipList(equipList.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbMeasureScheme[] GetDbMeasureSchemes(DbEquip equip) {
            // Measure scheme ids for the equip are narrowed to the user's allowed ids before the
            // objects are loaded.
            return equip.Session.GetObjectsByKeys<DbMeasureScheme>(GetMeasureSchemesByEquip(equip.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbMeasureScheme[] GetDbMeasureSchemes(DbNode node, BalanceSubGroupEnum subGroups) {
            return node.Session.GetObjectsByKeys<DbMeasureScheme>(GetMeasureSchemesByNode(node.Id, subGroups), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbMeasureScheme[] GetDbMeasureSchemes(DbAddress address, bool recursive) {
            // recursive chooses between the direct and recursive address lookups. Both are
            // narrowed to the user's measure scheme ids before the objects are loaded.
            return address.Session.GetObjectsByKeys<DbMeasureScheme>(recursive ? GetMeasureSchemesByAddressRecursive(address.Id) :
                GetMeasureSchemesByAddress(address.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbMeasureScheme[] GetDbMeasureSchemes(DbMeasureSchemeList measureSchemeList) {
            return measureSchemeList.Session.GetObjectsByKeys<DbMeasureScheme>(GetMeasureSchemesByMeasureSchemeList(measureSchemeList.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbMeasureScheme[] GetDbMeasureSchemes(DbMeasureSchemeGroup measureSchemeGroup) {
            return measureSchemeGroup.Session.GetObjectsByKeys<DbMeasureScheme>(GetMeasureSchemesByMeasureSchemeGroup(measureSchemeGroup.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbNode[] GetDbNodes(DbAddress address, bool recursive) {
            // recursive chooses between the direct and recursive node lookups. Both are narrowed
            // to the user's NodeIds before loading.
            return address.Session.GetObjectsByKeys<DbNode>(recursive ? GetNodesByAddressRecursive(address.Id) :
                GetNodesByAddress(address.Id), false, false).ToArray();
        }

        /// <summary>
        /// Упорядоченно по id
        /// </summary>
        public DbAddress[] GetDbAddresses(DbAddress address, bool recursive) {
            // recursive picks GetAddressByAddressRecursive over GetAddressByAddress. The child
            // address ids are narrowed to the user's AddressIds before the objects are loaded.
            return address.Session.GetObjectsByKeys<DbAddress>(recursive ? GetAddressByAddressRecursive(address.Id) :
                GetAddressByAddress(address.Id), false, false).ToArray();
        }
    }
}
