/*
 * Wraps stored user notification settings, their per-message-type entries and user report links as
 * editable objects for the forms layer. WrapUserNotification copies its scalar columns in the
 * constructor, loads the ten kinds of child link rows once in LoadData, and writes everything back
 * in SaveData, either updating the rows it already wraps or, with saveAs, creating new ones.
 * Children carry their own removed flag, and marking the notification removed sets that flag on
 * every child, so a single SaveData pass deletes the whole set. The parent row is assigned before
 * any child is saved because every child row points back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

#nullable enable

namespace ObvaTo.Forms
{
    /// <summary>
    /// Editable view of one notification: scalar settings plus child collections for message types
    /// and the targets it watches, each target collection keyed by the target's id.
    /// </summary>
    public class WrapUserNotification : WrapObjectEx
    {
        /// <summary>
        /// Hides the base Object with a typed view; the getter casts, so a base object of another
        /// type throws InvalidCastException, while null passes through.
        /// </summary>
        public new DbUserNotification? Object
        {
            get => (DbUserNotification) base.Object;
            protected set => base.Object = value;
        }

        public string? Name { get; set; }

        /// <summary>
        /// Defaults stay in force for a wrapper built without a row, until the form edits them or
        /// SaveData writes them out.
        /// </summary>
        public NotificationPriorityEnum Priority { get; set; } = NotificationPriorityEnum.Normal;

        public ObjectSourceEnum SourceEquip { get; set; } = ObjectSourceEnum.All;

        public ObjectSourceEnum SourceMeasureScheme { get; set; } = ObjectSourceEnum.All;

        public bool IncludeRelatedEquips { get; set; }

        /// <summary>
        /// Mirrors the row's IncludeRelatedMeasureSchemes column in both directions, in the
        /// constructor and in SaveData.
        /// </summary>
        public bool IncludeRetatedMeasureSchemes { get; set; }

        /// <summary>
        /// A list rather than a dictionary; entries are found by their Type through
        /// FindUserNotificationMessageType.
        /// </summary>
        public List<WrapUserNotificationMessageType> UserNotificationMessageTypes { get; set; } = new List<WrapUserNotificationMessageType>();

        /// <summary>
        /// Keyed by the linked equipment id taken from the link row, so one equipment appears at
        /// most once; the dictionaries below are keyed the same way by their own target id.
        /// </summary>
        public Dictionary<int, WrapObjectEquip> UserNotificationEquips { get; set; } = new Dictionary<int, WrapObjectEquip>();

        public Dictionary<int, WrapObjectEquipList> UserNotificationEquipLists { get; set; } = new Dictionary<int, WrapObjectEquipList>();

        public Dictionary<int, WrapObjectMeasureScheme> UserNotificationMeasureSchemes { get; set; } = new Dictionary<int, WrapObjectMeasureScheme>();

        public Dictionary<int, WrapObjectMeasureSchemeGroup> UserNotificationMeasureSchemeGroups { get; set; } = new Dictionary<int, WrapObjectMeasureSchemeGroup>();

        public Dictionary<int, WrapObjectMeasureSchemeList> UserNotificationMeasureSchemeLists { get; set; } = new Dictionary<int, WrapObjectMeasureSchemeList>();

        public Dictionary<int, WrapObjectBalanceGroup> UserNotificationBalanceGroups { get; set; } = new Dictionary<int, WrapObjectBalanceGroup>();

        public Dictionary<int, WrapObjectNode> UserNotificationNodes { get; set; } = new Dictionary<int, WrapObjectNode>();

        public Dictionary<int, WrapObjectSystemNode> UserNotificationSystemNodes { get; set; } = new Dictionary<int, WrapObjectSystemNode>();

        public Dictionary<int, WrapObjectAddress> UserNotificationAddresses { get; set; } = new Dictionary<int, WrapObjectAddress>();

        /// <summary>
        /// Only scalar columns are copied here; child collections stay empty until LoadData runs
        /// with a session.
        /// </summary>
        public WrapUserNotification(object obj) : base(obj)
        {
            if (Object != null)
            {
                Name = Object.Name;
                // The int columns are cast without range checks, so a stored value with no
                // matching enum member still passes through unchanged.
                Priority = (NotificationPriorityEnum) Object.Priority;
                SourceEquip = (ObjectSourceEnum) Object.SourceEquip;
                SourceMeasureScheme = (ObjectSourceEnum) Object.SourceMeasureScheme;

                IncludeRelatedEquips = Object.IncludeRelatedEquips;
                IncludeRetatedMeasureSchemes = Object.IncludeRelatedMeasureSchemes;
            }
        }

        /// <summary>
        /// Runs at most once per wrapper: the IsDataLoaded guard stops a second call from adding
        /// duplicate list entries, and nothing is loaded when there is no row yet.
        /// </summary>
        public override void LoadData(Session session)
        {
            if (!IsDataLoaded && Object != null)
            {
                // Each query filters link rows by reference to this notification's persistent
                // object, so only its own rows come back.
                foreach (var it in session.Query<DbUserNotificationMessageType>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationMessageTypes.Add(new WrapUserNotificationMessageType(it));
                }

                foreach (var it in session.Query<DbUserNotificationEquip>().Where(it => it.UserNotificationId == Object))
                {
                    // Indexer assignment means two rows for the same equipment leave only the
                    // later one in the dictionary.
                    UserNotificationEquips[it.EquipId.Id] = new WrapObjectEquip(it);
                }

                foreach (var it in session.Query<DbUserNotificationEquipList>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationEquipLists[it.EquipListId.Id] = new WrapObjectEquipList(it);
                }

                foreach (var it in session.Query<DbUserNotificationMeasureScheme>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationMeasureSchemes[it.MeasureSchemeId.Id] = new WrapObjectMeasureScheme(it);
                }

                foreach (var it in session.Query<DbUserNotificationMeasureSchemeGroup>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationMeasureSchemeGroups[it.MeasureSchemeGroupId.Id] = new WrapObjectMeasureSchemeGroup(it);
                }

                foreach (var it in session.Query<DbUserNotificationMeasureSchemeList>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationMeasureSchemeLists[it.MeasureSchemeListId.Id] = new WrapObjectMeasureSchemeList(it);
                }

                foreach (var it in session.Query<DbUserNotificationBalanceGroup>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationBalanceGroups[it.BalanceGroupId.Id] = new WrapObjectBalanceGroup(it);
                }

                foreach (var it in session.Query<DbUserNotificationNode>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationNodes[it.NodeId.Id] = new WrapObjectNode(it);
                }

                foreach (var it in session.Query<DbUserNotificationSystemNode>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationSystemNodes[it.SystemNodeId.Id] = new WrapObjectSystemNode(it);
                } 
                
                foreach (var it in session.Query<DbUserNotificationAddress>().Where(it => it.UserNotificationId == Object))
                {
                    UserNotificationAddresses[it.AddressId.Id] = new WrapObjectAddress(it);
                }

                // Set only after all ten collections are filled, so a failure part way leaves the
                // flag false.
                IsDataLoaded = true;
            }
        }

        /// <summary>
        /// args[0] is expected to be the owning DbUser and args[1] the DbUserGroup; both are cast
        /// directly, so fewer than two arguments throws, while null values are stored as null.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object?[] args)
        {
            // A removed notification is deleted only on a plain save; under saveAs it is simply
            // left out of the copy, and the children below follow the same rule.
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    Delete();
                }
            }
            else
            {
                // saveAs always creates a new row, so the existing row stays unchanged and the
                // copy receives the current edits.
                if (saveAs || Object == null)
                {
                    Object = new DbUserNotification(session);
                }

                Object.UserId = (DbUser) args[0];
                Object.UserGroupId = (DbUserGroup) args[1];

                Object.Name = Name;
                Object.Priority = (int) Priority;
                Object.SourceEquip = (int) SourceEquip;
                Object.SourceMeasureScheme = (int) SourceMeasureScheme;

                Object.IncludeRelatedEquips = IncludeRelatedEquips;
                Object.IncludeRelatedMeasureSchemes = IncludeRetatedMeasureSchemes;
            }

            // Message types save themselves and receive the parent row as their first argument,
            // unlike the other children whose link rows are filled in here.
            foreach (var it in UserNotificationMessageTypes)
            {
                it.SaveData(session, saveAs, Object);
            }

            // Same pattern for each target collection: removed entries are deleted on a plain save
            // and skipped on saveAs; others get a new link row when saveAs is set or none exists,
            // then point at this notification and at the target fetched by its id.
            foreach (var it in UserNotificationEquips.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    // With saveAs every surviving equipment gets a fresh link row, so the copy
                    // never shares link rows with the original.
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationEquip(session);
                    }

                    ((DbUserNotificationEquip) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationEquip) it.Object).EquipId = session.GetObjectByKey<DbEquip>(it.EquipId);
                }
            }

            foreach (var it in UserNotificationEquipLists.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationEquipList(session);
                    }

                    ((DbUserNotificationEquipList) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationEquipList) it.Object).EquipListId = session.GetObjectByKey<DbEquipList>(it.EquipListId);
                }
            }

            foreach (var it in UserNotificationMeasureSchemes.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationMeasureScheme(session);
                    }

                    ((DbUserNotificationMeasureScheme) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationMeasureScheme) it.Object).MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(it.MeasureSchemeId);
                }
            }

            foreach (var it in UserNotificationMeasureSchemeGroups.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationMeasureSchemeGroup(session);
                    }

                    ((DbUserNotificationMeasureSchemeGroup) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationMeasureSchemeGroup) it.Object).MeasureSchemeGroupId = session.GetObjectByKey<DbMeasureSchemeGroup>(it.MeasureSchemeGroupId);
                }
            }

            foreach (var it in UserNotificationMeasureSchemeLists.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationMeasureSchemeList(session);
                    }

                    ((DbUserNotificationMeasureSchemeList) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationMeasureSchemeList) it.Object).MeasureSchemeListId = session.GetObjectByKey<DbMeasureSchemeList>(it.MeasureSchemeListId);
                }
            }

            // Balance groups and nodes also store their SubGroup value, cast to int for the
            // column.
            foreach (var it in UserNotificationBalanceGroups.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationBalanceGroup(session);
                    }

                    ((DbUserNotificationBalanceGroup) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationBalanceGroup) it.Object).BalanceGroupId = session.GetObjectByKey<DbBalanceGroup>(it.BalanceGroupId);
                    ((DbUserNotificationBalanceGroup) it.Object).SubGroup = (int) it.SubGroup;
                }
            }

            foreach (var it in UserNotificationNodes.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationNode(session);
                    }

                    ((DbUserNotificationNode) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationNode) it.Object).NodeId = session.GetObjectByKey<DbNode>(it.NodeId);
                    ((DbUserNotificationNode) it.Object).SubGroup = (int) it.SubGroup;
                }
            }

            // System nodes and addresses are saved by helpers that follow the same removed/saveAs
            // pattern and rely on Object already being assigned above.
            SaveUserNotificationSystemNodes(session, saveAs);

            SaveUserNotificationAddresses(session, saveAs);
        }

        /// <summary>
        /// Writes system node links to the current Object, deleting removed ones except under
        /// saveAs.
        /// </summary>
        private void SaveUserNotificationSystemNodes(Session session, bool saveAs)
        {
            foreach (var it in UserNotificationSystemNodes.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationSystemNode(session);
                    }

                    ((DbUserNotificationSystemNode) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationSystemNode) it.Object).SystemNodeId = session.GetObjectByKey<DbSystemNode>(it.SystemNodeId);
                }
            }
        }

        /// <summary>
        /// Writes address links to the current Object, deleting removed ones except under saveAs.
        /// </summary>
        private void SaveUserNotificationAddresses(Session session, bool saveAs)
        {
            foreach (var it in UserNotificationAddresses.Values)
            {
                if (it.IsRemoved)
                {
                    if (!saveAs)
                    {
                        it.Delete();
                    }
                }
                else
                {
                    if (saveAs || it.Object == null)
                    {
                        it.Object = new DbUserNotificationAddress(session);
                    }

                    ((DbUserNotificationAddress) it.Object).UserNotificationId = Object;
                    ((DbUserNotificationAddress) it.Object).AddressId = session.GetObjectByKey<DbAddress>(it.AddressId);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Returns the edited Name, which can be null for a new notification.
        /// </summary>
        public override string? ToString() => Name;

        #endregion

        #region Methods

        /// <summary>
        /// Finds the entry for a message type; with allowNew a missing one is created and kept.
        /// Example: asking for a type not in the list with allowNew true adds an entry whose Object
        /// is null, so the next SaveData creates its row.
        /// </summary>
        public WrapUserNotificationMessageType? FindUserNotificationMessageType(SystemMessageTypeEnum systemMessageType, bool allowNew = false)
        {
            var wrapType = UserNotificationMessageTypes.FirstOrDefault(it => it.Type == systemMessageType);

            if (wrapType == null && allowNew)
            {
                // Built without a row so that its own SaveData creates a
                // DbUserNotificationMessageType.
                wrapType = new(null);
                wrapType.Type = systemMessageType;
                UserNotificationMessageTypes.Add(wrapType);
            }

            return wrapType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting true marks every child in all ten collections removed so SaveData deletes them
        /// too; setting false clears only this wrapper's flag and leaves children marked.
        /// </summary>
        public override bool IsRemoved
        {
            get => base.IsRemoved;
            set
            {
                base.IsRemoved = value;

                if (value)
                {
                    foreach (var it in UserNotificationMessageTypes)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationEquips.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationEquipLists.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationMeasureSchemes.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationMeasureSchemeLists.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationBalanceGroups.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationMeasureSchemeGroups.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationNodes.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationSystemNodes.Values)
                    {
                        it.IsRemoved = true;
                    }

                    foreach (var it in UserNotificationAddresses.Values)
                    {
                        it.IsRemoved = true;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Editable entry for one system message type of a notification, with its source filter and
    /// selection text.
    /// </summary>
    public class WrapUserNotificationMessageType : WrapObjectEx
    {
        public new DbUserNotificationMessageType? Object
        {
            get => (DbUserNotificationMessageType) base.Object;
            protected set => base.Object = value;
        }

        public SystemMessageTypeEnum Type { get; set; }

        public ObjectSourceEnum Source { get; set; } = ObjectSourceEnum.All;

        public string? Selected { get; set; }

        /// <summary>
        /// Accepts null for new entries, as FindUserNotificationMessageType does; fields are copied
        /// only when a row exists.
        /// </summary>
        public WrapUserNotificationMessageType(object? obj) : base(obj)
        {
            if (Object != null)
            {
                Type = (SystemMessageTypeEnum) Object.Type;
                Source = (ObjectSourceEnum) Object.Source;
                Selected = Object.Selected;
            }
        }

        /// <summary>
        /// Expects args[0] to be the parent DbUserNotification; removed entries are deleted only on
        /// a plain save.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object?[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    Delete();
                }
            }
            else
            {
                if (saveAs || Object == null)
                {
                    Object = new DbUserNotificationMessageType(session);
                }

                // Reassigned on every save so that under saveAs the new row links to the parent's
                // new copy.
                Object.UserNotificationId = (DbUserNotification) args[0];
                Object.Type = (int) Type;
                Object.Source = (int) Source;
                Object.Selected = Selected;

                // Outside a UnitOfWork the row is saved at once; inside one it is left to the unit
                // of work's commit.
                if (!(session is UnitOfWork))
                {
                    session.Save(Object);
                }
            }
        }
    }

    /// <summary>
    /// Link between a user and one report, ordered by report id.
    /// </summary>
    public class WrapUserReport : WrapObjectEx, IComparable
    {
        public new DbUserReport? Object
        {
            get => (DbUserReport) base.Object;
            protected set => base.Object = value;
        }

        public int ReportId { get; set; }

        public string? Name { get; set; }

        /// <summary>
        /// Reads the id and name through the row's ReportId reference, which must not be null.
        /// </summary>
        public WrapUserReport(DbUserReport obj) : base(obj)
        {
            if (Object != null)
            {
                ReportId = Object.ReportId.Id;
                Name = Object.ReportId.Name;
            }
        }

        /// <summary>
        /// Starts with no row, so SaveData creates a DbUserReport for this report.
        /// </summary>
        public WrapUserReport(DbReport report) : base(null)
        {
            ReportId = report.Id;
            Name = report.Name;
        }

        public override void SaveData(Session session, bool saveAs, params object?[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    Delete();
                }
            }
            else
            {
                if (saveAs || Object == null)
                {
                    Object = new DbUserReport(session);
                }

                Object.UserId = (DbUser) args[0];
                // Looks the report up by the stored id; the true argument asks XPO to read it from
                // the data store rather than its cache.
                Object.ReportId = session.GetObjectByKey<DbReport>(ReportId, true);

                if (!(session is UnitOfWork))
                {
                    session.Save(Object);
                }
            }
        }

        #region IComparable

        /// <summary>
        /// Compares by ReportId only; for ids 3 and 7 the result is negative, so 3 sorts first.
        /// </summary>
        public int CompareTo(object? obj)
        {
            if (obj is WrapUserReport report)
            {
                return ReportId.CompareTo(report.ReportId);
            }

            // Anything that is not a WrapUserReport, null included, makes this instance compare as
            // smaller.
            return -1;
        }

        #endregion
    }
}
