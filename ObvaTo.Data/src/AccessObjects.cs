/*
 * Works out which equipment, measuring schemes, reports and related objects a user may see, and
 * stores the result as one set of integer ids per object kind. A null set means that kind is
 * unrestricted, and an empty set means nothing of that kind is allowed. The public constructor
 * expands a user's chosen objects into full allowed sets, using the relation maps in
 * AccessObjectsData. ToDb writes those sets as DbUserAccessObject rows for the user, and FromDb
 * and FromDbUser read such rows back into instances. Callers then check ids with the IsAllowed
 * methods, narrow sequences with Filter, load entities with the GetDb methods or build XPO
 * criteria, and merge two instances with Intersect and Join.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data;

/// <summary>
/// Every IsAllowed method, Filter and criteria builder treats a null set as allowing every id and a
/// non-null set as an exact whitelist, so null and empty must not be swapped when these properties
/// are assigned.
/// </summary>
public class AccessObjects {
  /// <summary>
  /// Every property stays null, so every IsAllowed check returns true; FromDb hands this one shared
  /// instance to every user who has no limit flag set.
  /// </summary>
  public static readonly AccessObjects All = new();

  /// <summary>
  /// Every set is empty rather than null, so every IsAllowed check returns false, and Intersect
  /// with this instance yields an empty set for every kind.
  /// </summary>
  public static readonly AccessObjects None = new()
  {
    EquipListIds = new HashSet<int>(),
    SystemNodeIds = new HashSet<int>(),
    GroupConnectionIds = new HashSet<int>(),
    EquipIds = new HashSet<int>(),
    SetIds = new HashSet<int>(),
    SymbolSchemeIds = new HashSet<int>(),
    MeasureSchemeIds = new HashSet<int>(),
    MeasureSchemeListIds = new HashSet<int>(),
    MeasureSchemeGroupIds = new HashSet<int>(),
    NodeIds = new HashSet<int>(),
    AddressIds = new HashSet<int>(),
    ReportIds = new HashSet<int>(),
    BalanceGroupIds = new HashSet<int>()
  };

  /// <summary>
  /// Filled only under the equip limit: explicitly selected lists plus every non-empty list whose
  /// equips are all allowed.
  /// </summary>
  public HashSet<int> EquipListIds { get; private set; }

  /// <summary>
  /// Selected system nodes together with the system nodes reached through the allowed equips' group
  /// connections.
  /// </summary>
  public HashSet<int> SystemNodeIds { get; private set; }
  /// <summary>
  /// Group connections of allowed equips, plus connections without equips that belong to a selected
  /// system node.
  /// </summary>
  public HashSet<int> GroupConnectionIds { get; private set; }
  public HashSet<int> EquipIds { get; private set; }
  public HashSet<int> SetIds { get; private set; }

  public HashSet<int> SymbolSchemeIds
  {
    get;
    private set;
  }

  public HashSet<int> MeasureSchemeIds { get; private set; }
  public HashSet<int> MeasureSchemeListIds { get; private set; }
  public HashSet<int> MeasureSchemeGroupIds { get; private set; }
  /// <summary>
  /// Nodes named by the settings, reached through balance groups or addresses, or owning any
  /// allowed measure scheme.
  /// </summary>
  public HashSet<int> NodeIds { get; private set; }
  /// <summary>
  /// Addresses of allowed nodes together with every parent address above them.
  /// </summary>
  public HashSet<int> AddressIds { get; private set; }
  /// <summary>
  /// Holds only the explicitly selected reports; no relation widens it.
  /// </summary>
  public HashSet<int> ReportIds { get; private set; }
  public HashSet<int> BalanceGroupIds { get; private set; }

  /// <summary>
  /// Leaves every set null; the static instances, FromRefObjects, Intersect and Join then assign
  /// only the sets they need.
  /// </summary>
  private AccessObjects() { }

  #region CONSTRUCTORS

  /// <summary>
  /// Builds allowed entity sets in a fixed order: explicit equip selections, explicit
  /// measure-scheme selections, related equips, related schemes, then objects derived from those
  /// (sets, symbol schemes, lists, groups, balance groups, nodes, addresses). Finally each set is
  /// turned into an id set. A kind whose UseLimit flag is off keeps a null id set and so stays
  /// unrestricted.
  /// </summary>
  public AccessObjects(AccessObjectsSettings settings, AccessObjectsData data) {
    // These stay null for disabled limits, and later code only touches them under the same flag or
    // behind a short-circuit on it.
    HashSet<DbEquipList> allowEquipLists = null;
    HashSet<DbEquip> allowEquips = null;
    HashSet<DbSet> allowSets = null;
    HashSet<DbSymbolScheme> allowSymbolSchemes = null;
    HashSet<DbBalanceGroup> allowBalanceGroups = null;
    HashSet<DbMeasureSchemeList> allowMeasureSchemeLists = null;
    HashSet<DbMeasureSchemeGroup> allowMeasureSchemeGroups = null;
    HashSet<DbMeasureScheme> allowMeasureSchemes = null;
    HashSet<DbNode> allowNodes = null;
    HashSet<DbAddress> allowAddresses = null;

    // Equips come from three sources: members of selected equip lists, explicitly selected equips,
    // and equips under selected system nodes.
    if (settings.UseLimitEquips) {
      allowEquips = new HashSet<DbEquip>();
      allowEquipLists = new HashSet<DbEquipList>();

      if (settings.EquipLists != null) {
        foreach (var equipList in settings.EquipLists) {
          allowEquipLists.Add(equipList);
          // A selected list missing from EquipListItems is still allowed itself but contributes no
          // equips.
          if (data.EquipListItems.TryGetValue(equipList,
                out var dbEquips)) {
            allowEquips.AddRange(dbEquips);
          }
        }
      }

      if (settings.Equips != null) {
        foreach (var equip in settings.Equips)
          allowEquips.Add(equip);
      }

      // Both maps must be present. If SystemNodeEquips is null, the selected nodes are neither
      // expanded nor recorded here, and SystemNodeIds is later built from the equips alone.
      if (settings.SystemNodes != null && data.SystemNodeEquips != null) {
        foreach (var systemNode in settings.SystemNodes) {
          if (data.SystemNodeEquips.TryGetValue(systemNode, out var dbEquips)) {
            allowEquips.AddRange(dbEquips);
          }
        }

        SystemNodeIds = settings.SystemNodes.Select(n => n.Id).ToHashSet();
      }
    }

    // Schemes are gathered from selected balance groups, nodes, scheme lists, scheme groups,
    // explicit schemes and addresses; the helpers add into these sets through their ref
    // parameters.
    if (settings.UseLimitMeasureSchemes) {
      allowBalanceGroups = new HashSet<DbBalanceGroup>();
      allowMeasureSchemeLists = new HashSet<DbMeasureSchemeList>();
      allowMeasureSchemeGroups = new HashSet<DbMeasureSchemeGroup>();
      allowMeasureSchemes = new HashSet<DbMeasureScheme>();
      allowNodes = new HashSet<DbNode>();
      allowAddresses = new HashSet<DbAddress>();

      // Local copies of the data maps, because the helpers take them by ref.
      var balanceGroupItems = data.BalanceGroupItems;
      var measureSchemeListItems = data.MeasureSchemeListItems;
      var measureSchemeGroupItems = data.MeasureSchemeGroupItems;
      var nodeMeasureSchemes = data.NodeMeasureSchemes;
      var balanceGroupMeasureSchemes = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();
      var childBalanceGroupMeasureSchemes = new Dictionary<DbBalanceGroup, DbMeasureScheme[]>();

      if (settings.BalanceGroups != null) {
        foreach (var item in settings.BalanceGroups) {
          // A fresh usedIds set is made for each selected balance group, so nothing one call
          // records carries into the next.
          var usedIds = new HashSet<int>();
          BalanceGroupHelper.MakeAllowBalanceGroup(true, item.Item2, item.Item1, ref balanceGroupItems,
            ref measureSchemeListItems, ref nodeMeasureSchemes, ref balanceGroupMeasureSchemes,
            ref childBalanceGroupMeasureSchemes, ref allowBalanceGroups, ref allowNodes, ref allowMeasureSchemeLists,
            ref allowMeasureSchemes, in usedIds);
        }
      }

      if (settings.Nodes != null) {
        foreach (var node in settings.Nodes) {
          BalanceGroupHelper.MakeAllowNode(true, node, ref nodeMeasureSchemes, ref allowNodes, ref allowMeasureSchemes);
        }
      }

      if (settings.MeasureSchemeLists != null) {
        foreach (var measureSchemeList in settings.MeasureSchemeLists) {
          BalanceGroupHelper.MakeAllowMeasureSchemeList(true, measureSchemeList, ref measureSchemeListItems,
            ref allowMeasureSchemeLists, ref allowMeasureSchemes);
        }
      }

      if (settings.MeasureSchemeGroups != null) {
        foreach (var measureSchemeGroup in settings.MeasureSchemeGroups) {
          BalanceGroupHelper.MakeAllowMeasureSchemeGroup(true, measureSchemeGroup, ref measureSchemeGroupItems,
            ref allowMeasureSchemeGroups, ref allowMeasureSchemes);
        }
      }

      if (settings.MeasureSchemes != null) {
        foreach (var measureScheme in settings.MeasureSchemes) allowMeasureSchemes.Add(measureScheme);
      }

      // An address matches when its own id or any id in its AddressIds is selected. Example:
      // selected {7}, address 3 with AddressIds [7,9] gives ids [7,9,3], which matches, so every
      // node under it and each node's schemes become allowed.
      if (settings.Addresses != null && data.AddressNodes != null) {
        var sIds = settings.Addresses.Select(a => a.Id).ToHashSet();
        foreach (var item in data.AddressNodes) {
          var ids = item.Key.AddressIds.Select(a => a.Id).ToList();
          ids.Add(item.Key.Id);
          if (ids.Any(id => sIds.Contains(id))) {
            foreach (var node in item.Value) {
              allowNodes.Add(node);
              if (data.NodeMeasureSchemes.TryGetValue(node,
                    out var measureSchemes)) {
                allowMeasureSchemes.AddRange(measureSchemes);
              }
            }
          }
        }
      }
    }

    // For related equips, every scheme in data is scanned when schemes are unlimited; otherwise
    // only the schemes allowed so far are scanned. Each scanned scheme's node equip and linked
    // equips become allowed.
    if (settings.UseLimitEquips && settings.IncludeRelatedEquips) {
      IEnumerable<DbMeasureScheme> qms;
      if (!settings.UseLimitMeasureSchemes) {
        qms = data.MeasureSchemes;
      } else {
        qms = allowMeasureSchemes;
      }

      foreach (var measureScheme in qms) {
        if (measureScheme.NodeEquipId != null) allowEquips.Add(measureScheme.NodeEquipId.EquipId);
        if (data.MeasureSchemeEquips.TryGetValue(measureScheme,
              out var equips)) {
          foreach (var equip in equips) {
            allowEquips.Add(equip);
          }
        }
      }
    }

    // Runs after the related-equips step, so equips added there also bring in their schemes, but
    // schemes added here are not fed back into equips. When equips are unlimited, allowEquips is
    // null and the UseLimitEquips test short-circuits before it is read, so the schemes of every
    // equip are added.
    if (settings.UseLimitMeasureSchemes && settings.IncludeRelatedMeasureSchemes) {
      foreach (var equipIt in data.EquipMeasureSchemes) {
        if (!settings.UseLimitEquips || allowEquips.Contains(equipIt.Key)) {
          foreach (var allowMeasureScheme in equipIt.Value) {
            allowMeasureSchemes.Add(allowMeasureScheme);
          }
        }
      }
    }

    // This second equip pass derives lists, sets and symbol schemes from the now final
    // allowEquips.
    if (settings.UseLimitEquips) {
      allowSets = new HashSet<DbSet>();
      allowSymbolSchemes = new HashSet<DbSymbolScheme>();

      foreach (var egit in data.EquipListItems) {
        // A list is derived only if it is non-empty and all of its equips are allowed. For
        // example, list {1,2} is added with allowed {1,2,5} but not with allowed {1}.
        if (egit.Value.Length > 0 && egit.Value.All(c => allowEquips.Contains(c))) allowEquipLists.Add(egit.Key);
      }

      // Equip types of the allowed equips, used to grant type-wide sets and symbol schemes.
      var setEquipTypeIds =
        allowEquips.Select(it => it.EquipTypeId).Distinct().ToHashSet();

      foreach (var it in data.Sets) {
        // Only EquipType and EquipGroup sets can be allowed; sets of any other type are skipped.
        switch ((SetTypeEnum)it.Type) {
          case SetTypeEnum.EquipType:
            // A set available for all equips of a type needs just one allowed equip of that type;
            // any other type set needs at least one of its own equips allowed.
            if (it.AvailableForAll) {
              if (it.EquipTypeId != null && setEquipTypeIds.Contains(it.EquipTypeId)) {
                allowSets.Add(it);
              }
            } else if (data.SetEquips.TryGetValue(it,
                         out var setEquips)) {
              if (setEquips.Any(c => allowEquips.Contains(c))) {
                allowSets.Add(it);
              }
            }

            break;
          case SetTypeEnum.EquipGroup:
            // A group set needs every one of its equips allowed, and a group with no equips is
            // never allowed.
            if (data.SetEquips.TryGetValue(it,
                  out var groupEquips) &&
                groupEquips.Length > 0) {
              if (groupEquips.All(c => allowEquips.Contains(c))) {
                allowSets.Add(it);
              }
            }

            break;
        }
      }

      // Symbol schemes follow the same rules as sets, keyed by PurposeGroup and looked up in
      // SymbolSchemesEquips.
      foreach (var it in data.SymbolSchemes) {
        switch ((SetTypeEnum)it.PurposeGroup) {
          case SetTypeEnum.EquipType:
            if (it.AvailableForAll) {
              if (it.EquipTypeId != null && setEquipTypeIds.Contains(it.EquipTypeId)) {
                allowSymbolSchemes.Add(it);
              }
            } else if (data.SymbolSchemesEquips.TryGetValue(it,
                         out var setEquips)) {
              if (setEquips.Any(c => allowEquips.Contains(c))) {
                allowSymbolSchemes.Add(it);
              }
            }

            break;
          case SetTypeEnum.EquipGroup:
            if (data.SymbolSchemesEquips.TryGetValue(it,
                  out var groupEquips) &&
                groupEquips.Length > 0) {
              if (groupEquips.All(c => allowEquips.Contains(c))) {
                allowSymbolSchemes.Add(it);
              }
            }

            break;
        }
      }

      EquipListIds = allowEquipLists.Select(it => it.Id).ToHashSet();

      {
        // The query is lazy and runs as SystemNodeIds is filled or extended, merging the system
        // nodes reached through group connections with any already taken from the settings.
        var sysNs = allowEquips
          .Where(it => it.GroupConnectionId != null).Select(it =>
            it.GroupConnectionId.SystemNodeId.Id);
        if (SystemNodeIds == null) {
          SystemNodeIds = sysNs.ToHashSet();
        } else {
          SystemNodeIds.AddRange(sysNs);
        }
      }

      GroupConnectionIds = allowEquips
        .Where(it => it.GroupConnectionId != null).Select(it => it.GroupConnectionId.Id).ToHashSet();
      EquipIds = allowEquips.Select(it => it.Id).ToHashSet();
      SetIds = allowSets.Select(it => it.Id).ToHashSet();
      SymbolSchemeIds = allowSymbolSchemes.Select(it => it.Id).ToHashSet();

      // Group connections with no equips cannot be reached through allowEquips, so those under a
      // selected system node are added directly.
      if (settings.SystemNodes != null && data.GroupConnectionsWithoutEquips != null) {
        foreach (var kv in data.GroupConnectionsWithoutEquips) {
          if (settings.SystemNodes.Contains(kv.Key)) {
            GroupConnectionIds.AddRange(kv.Value.Select(i => i.Id).ToArray());
          }
        }
      }
    }

    // Runs after the related schemes were added, so derived lists and groups reflect the final
    // scheme set.
    if (settings.UseLimitMeasureSchemes) {
      foreach (var measureSchemeList in data.MeasureSchemeListItems) {
        // Items are compared by their MeasureSchemeId, and an empty list or group is never added.
        if (measureSchemeList.Value.Length > 0 &&
            measureSchemeList.Value.All(c => allowMeasureSchemes.Contains(c.MeasureSchemeId))) {
          allowMeasureSchemeLists.Add(measureSchemeList.Key);
        }
      }

      foreach (var measureSchemeGroup in data.MeasureSchemeGroupItems) {
        if (measureSchemeGroup.Value.Length > 0 &&
            measureSchemeGroup.Value.All(c => allowMeasureSchemes.Contains(c.MeasureSchemeId))) {
          allowMeasureSchemeGroups.Add(measureSchemeGroup.Key);
        }
      }

      // Called once per balance group entry after schemes and lists are settled, passing the same
      // final sets by ref.
      var bgi = data.BalanceGroupItems;
      foreach (var it in data.BalanceGroupItems) {
        BalanceGroupHelper.MakeAllowBalanceGroupByChilds(null, it, ref bgi, ref allowBalanceGroups, ref allowNodes,
          ref allowMeasureSchemeLists, ref allowMeasureSchemes);
      }

      // Every allowed scheme's node is allowed, whichever step added the scheme.
      foreach (var measureScheme in allowMeasureSchemes) {
        allowNodes.Add(measureScheme.NodeId);
      }

      foreach (var node in allowNodes) {
        // Walks up through AddressId until it reaches null, so a node grants its own address and
        // every ancestor. For a chain C→B→A, the addresses C, B and A are all added.
        for (var address = node.AddressId; address != null; address = address.AddressId) {
          allowAddresses.Add(address);
        }
      }

      MeasureSchemeIds = allowMeasureSchemes.Select(it => it.Id).ToHashSet();
      MeasureSchemeListIds = allowMeasureSchemeLists.Select(it => it.Id).ToHashSet();
      MeasureSchemeGroupIds = allowMeasureSchemeGroups.Select(it => it.Id).ToHashSet();
      NodeIds = allowNodes.Select(it => it.Id).ToHashSet();
      AddressIds = allowAddresses.Select(it => it.Id).ToHashSet();
      BalanceGroupIds = allowBalanceGroups.Select(it => it.Id).ToHashSet();
    }

    // Reports have no relations: the limit allows exactly the selected reports, and an empty
    // selection allows none.
    if (settings.UseLimitReports) {
      var allowReports = new HashSet<DbReport>();
      if (settings.Reports != null) {
        foreach (var report in settings.Reports) allowReports.Add(report);
      }

      ReportIds = allowReports.Select(it => it.Id).ToHashSet();
    }
  }

  #endregion

  #region MEMBERS

  /// <summary>
  /// A null set adds nothing, so an unrestricted kind produces no pairs.
  /// </summary>
  private void AddAccessObjects(HashSet<SystemMessageObject> result, SystemMessageObjectTypeEnum objectType,
    HashSet<int> objectIds) {
    if (objectIds != null) {
      result.AddRange(objectIds.Select(it => new SystemMessageObject(objectType, it)));
    }
  }

  /// <summary>
  /// Brings the user's DbUserAccessObject rows in line with the current sets. It builds (type, id)
  /// pairs, creates rows in the user's session for missing pairs and deletes rows whose pair is
  /// gone; nothing is committed here. Because null sets yield no pairs, making a kind unrestricted
  /// deletes all of that kind's stored rows.
  /// </summary>
  public void ToDb(DbUser user) {
    var objectIds = new HashSet<SystemMessageObject>();
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.EquipList, EquipListIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.SystemNode, SystemNodeIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.GroupConnection, GroupConnectionIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.Equip, EquipIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.Set, SetIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.SymbolScheme, SymbolSchemeIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.MeasureScheme, MeasureSchemeIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.MeasureSchemeList, MeasureSchemeListIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.MeasureSchemeGroup, MeasureSchemeGroupIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.Node, NodeIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.Address, AddressIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.Report, ReportIds);
    AddAccessObjects(objectIds, SystemMessageObjectTypeEnum.BalanceGroup, BalanceGroupIds);

    // Existing rows are keyed by the same (type, id) pair; ToDictionary throws if two rows share a
    // pair.
    var userAccessObjects = user.Session.Query<DbUserAccessObject>().Where(it => it.UserId == user).ToArray()
      .ToDictionary(it => new SystemMessageObject((SystemMessageObjectTypeEnum)it.ObjectType, it.ObjectId));

    foreach (var objectId in objectIds) {
      if (!userAccessObjects.TryGetValue(objectId,
            out var userAccessObject)) {
        // The new row is bound to the session through its constructor; the local is not used
        // afterwards.
        userAccessObject = new DbUserAccessObject(user.Session) {
          UserId = user,
          ObjectType = (byte)objectId.ObjectType,
          ObjectId = objectId.ObjectId
        };
      }
    }

    // Runs over the rows loaded before any were created, so only previously stored rows can be
    // deleted.
    foreach (var userAccessObject in userAccessObjects) {
      if (!objectIds.Contains(userAccessObject.Key)) {
        userAccessObject.Value.Delete();
      }
    }
  }

  /// <summary>
  /// Absent data or an absent type yields an empty set, which blocks that kind instead of leaving
  /// it unrestricted.
  /// </summary>
  private static HashSet<int> GetCollection(Dictionary<SystemMessageObjectTypeEnum, int[]> data,
    SystemMessageObjectTypeEnum objectType) {
    if (data != null && data.TryGetValue(objectType, out var d)) {
      return d.ToHashSet();
    }

    return new HashSet<int>();
  }

  /// <summary>
  /// Returns the single entry that FromDb builds; First throws if that result is empty.
  /// </summary>
  public static AccessObjects FromDbUser(DbUser user) {
    return FromDb(new[] { user }).Values.First();
  }

  /// <summary>
  /// Loads access objects for several users in one query, keyed by user id. Every user is queried
  /// through the first user's session, and an empty array returns an empty dictionary.
  /// </summary>
  public static Dictionary<int, AccessObjects> FromDb(DbUser[] users) {
    var result = new Dictionary<int, AccessObjects>(users.Length);
    if (users.Length > 0) {
      var session = users[0].Session;

      var limits = AccessObjectsLimit.FormDb(users);
      var limitedUserIds = new List<KeyValuePair<int, AccessObjectsLimit>>();

      foreach (var limit in limits) {
        // Users with no limit flag receive the shared All instance rather than a new object.
        if (!limit.Value.UseLimitEquips && !limit.Value.UseLimitMeasureSchemes && !limit.Value.UseLimitReports) {
          result[limit.Key] = All;
        } else {
          limitedUserIds.Add(limit);
        }
      }

      if (limitedUserIds.Count > 0) {
        var userIds = limitedUserIds.Select(it => it.Key).ToArray();
        // A single query loads the rows of all limited users, which are then grouped by user id.
        var objectsDict = session.Query<DbUserAccessObject>()
          .Where(it => userIds.Contains(it.UserId.Id)).ToArray().GroupBy(it => it.UserId).ToDictionary(it => it.Key.Id);

        foreach (var userId in limitedUserIds) {
          Dictionary<SystemMessageObjectTypeEnum, int[]> refObjects = null;
          // A limited user with no rows keeps refObjects null, so each limited kind becomes an
          // empty set and allows nothing.
          if (objectsDict.TryGetValue(userId.Key, out var uo)) {
            refObjects = uo.GroupBy(it => it.ObjectType)
              .ToDictionary(it => (SystemMessageObjectTypeEnum)it.Key, it => it.Select(it2 => it2.ObjectId).ToArray());
          }

          result[userId.Key] = FromRefObjects(userId.Value, refObjects);
        }
      }
    }

    return result;
  }

  /// <summary>
  /// Fills only the kinds whose limit flag is set, and the rest stay null and unrestricted; a null
  /// limits object fills every kind.
  /// </summary>
  private static AccessObjects FromRefObjects(AccessObjectsLimit limits,
    Dictionary<SystemMessageObjectTypeEnum, int[]> data) {
    var result = new AccessObjects();
    if (limits == null || limits.UseLimitEquips) {
      result.EquipListIds = GetCollection(data, SystemMessageObjectTypeEnum.EquipList);
      result.SystemNodeIds = GetCollection(data, SystemMessageObjectTypeEnum.SystemNode);
      result.GroupConnectionIds = GetCollection(data, SystemMessageObjectTypeEnum.GroupConnection);
      result.EquipIds = GetCollection(data, SystemMessageObjectTypeEnum.Equip);
      result.SetIds = GetCollection(data, SystemMessageObjectTypeEnum.Set);
      result.SymbolSchemeIds = GetCollection(data, SystemMessageObjectTypeEnum.SymbolScheme);
    }

    if (limits == null || limits.UseLimitMeasureSchemes) {
      result.MeasureSchemeIds = GetCollection(data, SystemMessageObjectTypeEnum.MeasureScheme);
      result.MeasureSchemeListIds = GetCollection(data, SystemMessageObjectTypeEnum.MeasureSchemeList);
      result.MeasureSchemeGroupIds = GetCollection(data, SystemMessageObjectTypeEnum.MeasureSchemeGroup);
      result.NodeIds = GetCollection(data, SystemMessageObjectTypeEnum.Node);
      result.AddressIds = GetCollection(data, SystemMessageObjectTypeEnum.Address);
      result.BalanceGroupIds = GetCollection(data, SystemMessageObjectTypeEnum.BalanceGroup);
    }

    if (limits == null || limits.UseLimitReports) {
      result.ReportIds = GetCollection(data, SystemMessageObjectTypeEnum.Report);
    }

    return result;
  }

  /// <summary>
  /// Only system nodes, group connections, equips and measure schemes are handled; any other type
  /// returns false, even when its set is null.
  /// </summary>
  public bool IsAllowObject(SystemMessageObjectTypeEnum type, int Id) {
    switch (type) {
      case SystemMessageObjectTypeEnum.SystemNode: return IsAllowedSystemNode(Id);
      case SystemMessageObjectTypeEnum.GroupConnection: return IsAllowedGroupConnection(Id);
      case SystemMessageObjectTypeEnum.Equip: return IsAllowedEquip(Id);
      case SystemMessageObjectTypeEnum.MeasureScheme: return IsAllowedMeasureScheme(Id);
    }

    return false;
  }

  /// <summary>
  /// Loads the allowed equips through WhereIdIn on EquipIds; each GetDb method below does the same
  /// for its own kind.
  /// </summary>
  public DbEquip[] GetDbEquips(Session session) {
    return session.Query<DbEquip>().WhereIdIn(EquipIds).ToArray();
  }

  public DbGroupConnection[] GetDbGroupConnections(Session session) {
    return session.Query<DbGroupConnection>().WhereIdIn(GroupConnectionIds).ToArray();
  }

  public DbSystemNode[] GetDbSystemNodes(Session session) {
    return session.Query<DbSystemNode>().WhereIdIn(SystemNodeIds).ToArray();
  }

  public DbEquipList[] GetDbEquipLists(Session session) {
    return session.Query<DbEquipList>().WhereIdIn(EquipListIds).ToArray();
  }

  public DbSet[] GetDbSets(Session session) {
    return session.Query<DbSet>().WhereIdIn(SetIds).ToArray();
  }

  public DbSymbolScheme[] GetDbSymbolSchemes(Session session) {
    return session.Query<DbSymbolScheme>().WhereIdIn(SymbolSchemeIds).ToArray();
  }

  public DbMeasureScheme[] GetDbMeasureSchemes(Session session) {
    return session.Query<DbMeasureScheme>().WhereIdIn(MeasureSchemeIds).ToArray();
  }

  public DbMeasureSchemeList[] GetDbMeasureSchemeLists(Session session) {
    return session.Query<DbMeasureSchemeList>().WhereIdIn(MeasureSchemeListIds).ToArray();
  }

  public DbMeasureSchemeGroup[] GetDbMeasureSchemeGroups(Session session) {
    return session.Query<DbMeasureSchemeGroup>().WhereIdIn(MeasureSchemeGroupIds).ToArray();
  }

  public DbBalanceGroup[] GetDbBalanceGroups(Session session) {
    return session.Query<DbBalanceGroup>().WhereIdIn(BalanceGroupIds).ToArray();
  }

  public DbAddress[] GetDbAddresses(Session session) {
    return session.Query<DbAddress>().WhereIdIn(AddressIds).ToArray();
  }

  public DbNode[] GetDbNodes(Session session) {
    return session.Query<DbNode>().WhereIdIn(NodeIds).ToArray();
  }

  public DbReport[] GetDbReports(Session session) {
    return session.Query<DbReport>().WhereIdIn(ReportIds).ToArray();
  }

  /// <summary>
  /// A null set lets every id pass, while a non-null set passes only its members; each IsAllowed
  /// method below follows this rule.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedEquip(int equipId) {
    return EquipIds == null || EquipIds.Contains(equipId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedGroupConnection(int groupConnectionId) {
    return GroupConnectionIds == null || GroupConnectionIds.Contains(groupConnectionId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedSystemNode(int systemNodeId) {
    return SystemNodeIds == null || SystemNodeIds.Contains(systemNodeId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedEquipList(int equipListId) {
    return EquipListIds == null || EquipListIds.Contains(equipListId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedSet(int setId) {
    return SetIds == null || SetIds.Contains(setId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedSymbolScheme(int SymbolSchemeId) {
    return SymbolSchemeIds == null || SymbolSchemeIds.Contains(SymbolSchemeId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedMeasureScheme(int measureSchemeId) {
    return MeasureSchemeIds == null || MeasureSchemeIds.Contains(measureSchemeId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedMeasureSchemeList(int measureSchemeListId) {
    return MeasureSchemeListIds == null || MeasureSchemeListIds.Contains(measureSchemeListId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedMeasureSchemeGroup(int measureSchemeGroupId) {
    return MeasureSchemeGroupIds == null || MeasureSchemeGroupIds.Contains(measureSchemeGroupId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedNode(int nodeId) {
    return NodeIds == null || NodeIds.Contains(nodeId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedAddress(int addressId) {
    return AddressIds == null || AddressIds.Contains(addressId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedReport(int reportId) {
    return ReportIds == null || ReportIds.Contains(reportId);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool IsAllowedBalanceGroup(int balanceGroupId) {
    return BalanceGroupIds == null || BalanceGroupIds.Contains(balanceGroupId);
  }

  /// <summary>
  /// A null id set returns the source unchanged. Otherwise filtering is deferred, so the set is
  /// read only when the result is enumerated.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static IEnumerable<TSource> Filter<TSource>(IEnumerable<TSource> source, HashSet<int> ids,
    Func<TSource, int> idSelector) {
    if (ids != null) {
      return source.Where(it => ids.Contains(idSelector(it)));
    }

    return source;
  }

  /// <summary>
  /// Applies the same null-means-all rule to a plain sequence of ids.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static IEnumerable<int> Filter(IEnumerable<int> source, HashSet<int> ids) {
    if (ids != null) {
      return source.Where(it => ids.Contains(it));
    }

    return source;
  }

  /// <summary>
  /// When all four message-related sets are null, pairs pass untouched. Otherwise each pair is kept
  /// only if IsAllowObject accepts it, which drops every other object type.
  /// </summary>
  public IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> Filter(
    IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> sourse) {
    if (SystemNodeIds == null &&
        GroupConnectionIds == null &&
        EquipIds == null &&
        MeasureSchemeIds == null) {
      return sourse;
    }

    return sourse.Where(it => IsAllowObject(it.Key.ObjectType, it.Key.ObjectId));
  }

  /// <summary>
  /// Returns null, meaning no filtering, when all four message-related sets are null; otherwise
  /// returns an OR of one clause per handled object type.
  /// </summary>
  public CriteriaOperator GetSystemObjectCriteria() {
    if (SystemNodeIds == null &&
        GroupConnectionIds == null &&
        EquipIds == null &&
        MeasureSchemeIds == null) {
      return null;
    }

    // Each clause pairs the ObjectType test with an IN on ObjectId; for a null set, GetCriteria
    // supplies null as the second operand of that clause.
    return CriteriaOperator.Or(
      CriteriaOperator.And(CriteriaOperator.Parse(
        "[ObjectType] = ?", (byte)SystemMessageObjectTypeEnum.SystemNode), GetCriteria("ObjectId", SystemNodeIds)),
      CriteriaOperator.And(CriteriaOperator.Parse(
        "[ObjectType] = ?", (byte)SystemMessageObjectTypeEnum.GroupConnection),
        GetCriteria("ObjectId", GroupConnectionIds)),
      CriteriaOperator.And(
        CriteriaOperator.Parse("[ObjectType] = ?", (byte)SystemMessageObjectTypeEnum.Equip),
        GetCriteria("ObjectId", EquipIds)),
      CriteriaOperator.And(
        CriteriaOperator.Parse("[ObjectType] = ?", (byte)SystemMessageObjectTypeEnum.MeasureScheme),
        GetCriteria("ObjectId", MeasureSchemeIds)));
  }

  /// <summary>
  /// Shortcut for an IN criterion on the Id property.
  /// </summary>
  public static CriteriaOperator GetCriteria(IEnumerable<int> ids) {
    return GetCriteria("Id", ids);
  }

  /// <summary>
  /// Null ids give a null criterion, and any other sequence gives an InOperator over exactly those
  /// ids.
  /// </summary>
  public static CriteriaOperator GetCriteria(string propertyName, IEnumerable<int> ids) {
    if (ids == null) {
      return null;
    }

    return new InOperator(propertyName, ids);
  }

  #endregion

  /// <summary>
  /// Intersects each kind, treating null as unrestricted. For example, null with {5} gives {5}, and
  /// {1,2} with {2,3} gives {2}.
  /// </summary>
  public static AccessObjects Intersect(AccessObjects x, AccessObjects y) {
    return new AccessObjects {
      EquipListIds = Intersect(x.EquipListIds, y.EquipListIds),
      SystemNodeIds = Intersect(x.SystemNodeIds, y.SystemNodeIds),
      GroupConnectionIds = Intersect(x.GroupConnectionIds, y.GroupConnectionIds),
      EquipIds = Intersect(x.EquipIds, y.EquipIds),
      SetIds = Intersect(x.SetIds, y.SetIds),
      SymbolSchemeIds = Intersect(x.SymbolSchemeIds, y.SymbolSchemeIds),
      MeasureSchemeIds = Intersect(x.MeasureSchemeIds, y.MeasureSchemeIds),
      MeasureSchemeListIds = Intersect(x.MeasureSchemeListIds, y.MeasureSchemeListIds),
      MeasureSchemeGroupIds = Intersect(x.MeasureSchemeGroupIds, y.MeasureSchemeGroupIds),
      NodeIds = Intersect(x.NodeIds, y.NodeIds),
      AddressIds = Intersect(x.AddressIds, y.AddressIds),
      ReportIds = Intersect(x.ReportIds, y.ReportIds),
      BalanceGroupIds = Intersect(x.BalanceGroupIds, y.BalanceGroupIds)
    };
  }

  /// <summary>
  /// Unions each kind; if either side is unrestricted for a kind, the result stays unrestricted for
  /// it.
  /// </summary>
  public static AccessObjects Join(AccessObjects x, AccessObjects y) {
    return new AccessObjects {
      EquipListIds = Join(x.EquipListIds, y.EquipListIds),
      SystemNodeIds = Join(x.SystemNodeIds, y.SystemNodeIds),
      GroupConnectionIds = Join(x.GroupConnectionIds, y.GroupConnectionIds),
      EquipIds = Join(x.EquipIds, y.EquipIds),
      SetIds = Join(x.SetIds, y.SetIds),
      SymbolSchemeIds = Join(x.SymbolSchemeIds, y.SymbolSchemeIds),
      MeasureSchemeIds = Join(x.MeasureSchemeIds, y.MeasureSchemeIds),
      MeasureSchemeListIds = Join(x.MeasureSchemeListIds, y.MeasureSchemeListIds),
      MeasureSchemeGroupIds = Join(x.MeasureSchemeGroupIds, y.MeasureSchemeGroupIds),
      NodeIds = Join(x.NodeIds, y.NodeIds),
      AddressIds = Join(x.AddressIds, y.AddressIds),
      ReportIds = Join(x.ReportIds, y.ReportIds),
      BalanceGroupIds = Join(x.BalanceGroupIds, y.BalanceGroupIds)
    };
  }

  /// <summary>
  /// When one side is null, the other input set itself is returned, so the result can share a
  /// HashSet instance with x or y.
  /// </summary>
  private static HashSet<int> Intersect(HashSet<int> x, HashSet<int> y) {
    if (x == null)
      return y;
    if (y == null)
      return x;
    return x.Where(it => y.Contains(it)).ToHashSet();
  }

  /// <summary>
  /// Example: {1,2} and {2,3} give a new set {1,2,3}, while {1,2} and null give null.
  /// </summary>
  private static HashSet<int> Join(HashSet<int> x, HashSet<int> y) {
    if (x == null || y == null)
      return null;
    var res = new HashSet<int>();
    res.AddRange(x);
    res.AddRange(y);
    return res;
  }
}
