/*
 * A base form that keeps its shown data in step with change notifications for persistent classes.
 * Both DataEventToCollections and OnUserObjectsChanged pick a connected XPO session and handle
 * removed objects before updated ones. For each class in SubscriptionClasses they call a batch
 * hook and, unless that hook marks the change handled, a per-object hook; the default hooks pass
 * on only entries whose object is present. The work is wrapped in a BeginUpdate/EndUpdate batch
 * whose counter nests. Closing the outermost batch raises the selection change, which also moves
 * toolbar group separators registered with RegBarGroupItemLink.
 */
namespace ObvaTo.Forms
{
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors.Repository;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using ObvaTo.Data;
    using ObvaTo.Services;

    public class VspDataForm : VspForm, ISubscriberToCollections
    {
        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate calls; zero means no update batch is open.
        /// </summary>
        private int lockUpdate;
        private IContainer components;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected HashSet<DevExpress.Xpo.Metadata.XPClassInfo> SubscriptionClasses { get; private set; }
        protected bool IsLockUpdate => lockUpdate != 0;
        /// <summary>
        /// Maps a group's header link to the links that follow it; RaiseSelectionChanged uses it to
        /// move the group separator when the header is hidden.
        /// </summary>
        protected Dictionary<BarItemLink, List<BarItemLink>> BarItemLinkGroups { get; set; } = new Dictionary<BarItemLink, List<BarItemLink>>();

        public VspDataForm()
        {
            InitializeComponent();

            SubscriptionClasses = new HashSet<DevExpress.Xpo.Metadata.XPClassInfo>();
        }

        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs args)
        {
            // Events can arrive on another thread, so the call is re-queued on the UI thread with
            // BeginInvoke and this invocation returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToCollectionsEventHandler(DataEventToCollections), sender, args);
                return;
            }

            DevExpress.Xpo.Session session = null;

            // The form's own Session is preferred; if it is not connected,
            // DataSession.SessionSpDef is used, and with neither connected the event is dropped.
            if (Session != null && Session.IsConnected)
                session = Session;
            else if (DataSession != null && DataSession.SessionSpDef != null && DataSession.SessionSpDef.IsConnected)
                session = DataSession.SessionSpDef;

            if (session is null) return;

            // The batch is opened only when data is loaded and a subscribed class appears among
            // either the updated or the removed objects, so unrelated events cause no
            // OnBeginUpdate/OnEndUpdate refresh.
            var isBeginUpdate = IsDataLoaded && (SubscriptionClasses.Any(sub => args.ObjectsToUpdate.Keys.Contains(sub)) || SubscriptionClasses.Any(sub => args.ObjectsToRemove.Keys.Contains(sub)));

            try
            {
                if (isBeginUpdate)
                    BeginUpdate();

                // Only subscribed classes reach the hooks, and only when data is loaded; a
                // non-empty identity map alone does nothing in this loop.
                foreach (var removePair in args.ObjectsToRemove)
                {
                    var map = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(session, removePair.Key) as ICollection;
                    var isSubscription = SubscriptionClasses.Contains(removePair.Key);
                    var isRenewData = isSubscription && IsDataLoaded;

                    if (map is not null && map.Count > 0 || isSubscription)
                    {
                        var objectInfos = removePair.Value;

                        if (isRenewData)
                        {
                            var used = false;

                            // The batch hook runs first; when it sets used to true, the per-object
                            // hooks are skipped for this class.
                            OnRemoveObjectsEx(removePair.Key, objectInfos, ref used);

                            // A hook can close the form or its session. Once the session is
                            // disconnected, processing stops, and the finally block still closes
                            // the batch.
                            if (!session.IsConnected)
                                return;

                            if (!used)
                            {
                                foreach (var objectInfo in objectInfos)
                                {
                                    OnRemoveObjectEx(objectInfo.Value, removePair.Key, objectInfo.Key);

                                    if (!session.IsConnected)
                                        return;
                                }
                            }
                        }
                    }
                }

                foreach (var updatePair in args.ObjectsToUpdate)
                {
                    var map = DevExpress.Xpo.Helpers.SessionIdentityMap.GetMap(session, updatePair.Key) as ICollection;
                    var isSubscription = SubscriptionClasses.Contains(updatePair.Key);
                    var isRenewData = isSubscription && IsDataLoaded;

                    // Classes the session holds in its identity map are handled even when not
                    // subscribed: GetObjectsByKey with alwaysGetFromDb set to true reloads those
                    // instances, so the session's cached copies get the new values.
                    if (map is not null && map.Count > 0 || isSubscription)
                    {
                        var loadObjects = session.GetObjectsByKey(updatePair.Key, updatePair.Value.Keys, true).Cast<object>().Where(it => it != null).ToArray();

                        if (isRenewData)
                        {
                            // Every id gets an info holding only its changed properties, and the
                            // loaded object is attached next. Example: for ids 1 and 2 with only
                            // object 1 loaded, info 2 keeps a null Object, which the default
                            // OnUpdateObjectsEx and OnUpdateObjectEx filter out, so OnUpdateObject
                            // runs for object 1 only.
                            var objectInfos = updatePair.Value.ToDictionary(it => it.Key, it => new DataEventObjectInfo(null, it.Value.Properties));

                            if (loadObjects.Length > 0)
                            {
                                foreach (var obj in loadObjects)
                                {
                                    // Keys must be int ids: GetId's result is cast to int to find
                                    // the matching info.
                                    if (objectInfos.TryGetValue((int)updatePair.Key.GetId(obj), out var objectInfo))
                                        objectInfo.SetObject(obj);
                                }
                            }

                            var used = false;
                            OnUpdateObjectsEx(updatePair.Key, objectInfos, ref used);

                            if (!session.IsConnected)
                                return;

                            if (!used)
                            {
                                foreach (var objectInfo in objectInfos)
                                {
                                    OnUpdateObjectEx(objectInfo.Value, updatePair.Key, objectInfo.Key);

                                    if (!session.IsConnected)
                                        return;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (isBeginUpdate)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Uses the same hook protocol as DataEventToCollections for changes reported through
        /// StatusInfoEventArgs. It runs only when data is loaded and a subscribed class is
        /// involved, and it always opens the batch.
        /// </summary>
        protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
        {
            if (!IsDataLoaded)
                return;

            if (!e.ItemsToUpdated.Any(it => SubscriptionClasses.Contains(it.Key))
                && !e.ItemsToRemoved.Any(it => SubscriptionClasses.Contains(it.Key)))
                return;

            DevExpress.Xpo.Session workSession = null;

            if (Session != null && Session.IsConnected)
                workSession = Session;
            else if (DataSession != null && DataSession.SessionSpDef != null && DataSession.SessionSpDef.IsConnected)
                workSession = DataSession.SessionSpDef;

            if (workSession is null) return;

            try
            {
                BeginUpdate();

                foreach (var pair in e.ItemsToRemoved)
                {
                    if (SubscriptionClasses.Contains(pair.Key))
                    {
                        var objectInfos = pair.Value
                            .ToDictionary(it => it, it => DataEventObjectInfo.ParseFromObject(workSession.GetLoadedObjectByKey(pair.Key, it)));

                        var used = false;
                        OnRemoveObjectsEx(pair.Key, objectInfos, ref used);

                        if (!workSession.IsConnected)
                            return;

                        if (!used)
                        {
                            foreach (var objectInfo in objectInfos)
                            {
                                OnRemoveObjectEx(objectInfo.Value, pair.Key, objectInfo.Key);

                                if (!workSession.IsConnected)
                                    return;
                            }
                        }
                    }
                }

                foreach (var pair in e.ItemsToUpdated)
                {
                    if (SubscriptionClasses.Contains(pair.Key))
                    {
                        // The objects are reloaded first, so the GetLoadedObjectByKey calls below
                        // return the refreshed instances. A class with none of its ids loaded is
                        // skipped entirely.
                        var loadObjects = workSession.GetObjectsByKey(pair.Key, pair.Value.ToArray(), true).Cast<object>().Where(it => it != null).ToArray();

                        if (loadObjects.Length > 0)
                        {
                            var objectInfos = pair.Value
                                .ToDictionary(it => it, it => DataEventObjectInfo.ParseFromObject(workSession.GetLoadedObjectByKey(pair.Key, it)));

                            var used = false;
                            OnUpdateObjectsEx(pair.Key, objectInfos, ref used);

                            if (!workSession.IsConnected)
                                return;

                            if (!used)
                            {
                                foreach (var objectInfo in objectInfos)
                                {
                                    OnUpdateObjectEx(objectInfo.Value, pair.Key, objectInfo.Key);

                                    if (!workSession.IsConnected)
                                        return;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Default batch hook: passes only infos that hold an object to OnRemoveObjects. For an
        /// empty list it does nothing and leaves handled unchanged.
        /// </summary>
        protected virtual void OnRemoveObjectsEx(DevExpress.Xpo.Metadata.XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            var objectInfos = objectInfoData.Select(it => it.Value).Where(it => it.Object != null).ToList();

            if (objectInfos.Count > 0)
                OnRemoveObjects(classInfo, objectInfos, ref handled);
        }

        protected virtual void OnRemoveObjects(DevExpress.Xpo.Metadata.XPClassInfo classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
        }

        protected virtual void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object != null)
                OnRemoveObject(objectInfo);
        }

        protected virtual void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
        }

        protected virtual void OnUpdateObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object != null)
                OnUpdateObject(objectInfo);
        }

        protected virtual void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
        }

        protected virtual void OnUpdateObjectsEx(DevExpress.Xpo.Metadata.XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            var objectInfos = objectInfoData.Select(it => it.Value).Where(it => it.Object != null).ToList();

            if (objectInfos.Count > 0)
                OnUpdateObjects(classInfo, objectInfos, ref handled);
        }

        protected virtual void OnUpdateObjects(DevExpress.Xpo.Metadata.XPClassInfo classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
        }

        public void BeginUpdate()
        {
            // The counter makes calls nest. Begin, Begin, End, End runs OnBeginUpdate once at the
            // first call, and OnEndUpdate plus RaiseSelectionChanged once at the last.
            if (lockUpdate++ == 0) OnBeginUpdate();
        }

        public void EndUpdate()
        {
            // An EndUpdate without a matching BeginUpdate is ignored, so the counter never goes
            // negative.
            if (lockUpdate > 0 && --lockUpdate == 0)
            {
                OnEndUpdate();
                RaiseSelectionChanged();
            }
        }

        protected virtual void OnBeginUpdate()
        {
        }

        protected virtual void OnEndUpdate()
        {
        }

        protected void RaiseSelectionChanged()
        {
            // Nothing is raised while a batch is open; EndUpdate calls this again when the last
            // batch closes.
            if (IsLockUpdate)
                return;

            var selEventArgs = new VspDataControlSelectionChangedEventArgs(GetSelectedObjects()
                , GetFocusedObject(), false);

            OnSelectionChanged(selEventArgs);

            // The separator recomputation below is skipped in the designer.
            if (!DesignMode)
            {
                bool? groupPrevVisibility = null;
                foreach (var pair in BarItemLinkGroups)
                {
                    if (pair.Key.Item != null)
                    {
                        // This is true only when the header should start a group but is hidden;
                        // the first visible member then takes that value and every other member
                        // gets false. Example: a hidden header with BeginGroup and members hidden,
                        // visible, visible give BeginGroup false, true, false.
                        groupPrevVisibility = pair.Key.BeginGroup && pair.Key.Item.Visibility == BarItemVisibility.Never;

                        for (var i = 0; i < pair.Value.Count; i++)
                        {
                            if (pair.Value[i].Item.Visibility != BarItemVisibility.Never && groupPrevVisibility.HasValue)
                            {
                                pair.Value[i].BeginGroup = groupPrevVisibility.Value;

                                groupPrevVisibility = null;
                            }
                            else
                                pair.Value[i].BeginGroup = false;
                        }
                    }
                }
            }
        }

        protected virtual void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
        {
        }

        /// <summary>
        /// The base versions report no focused object and an empty selection; overrides supply what
        /// the selection event carries.
        /// </summary>
        internal virtual object GetFocusedObject()
        {
            return null;
        }

        internal virtual object[] GetSelectedObjects()
        {
            return new object[0];
        }

        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
        {
            // The header is registered even when the item is null, which gives it an empty group.
            if (!BarItemLinkGroups.TryGetValue(groupHeader, out var itemLinks))
            {
                itemLinks = new List<BarItemLink>();

                BarItemLinkGroups.Add(groupHeader, itemLinks);
            }

            if (item != null)
                itemLinks.Add(item);
        }

        protected void RegBarGroupItemLink(BarItem header, params BarItem[] items)
        {
            // A bar item can have several links, one for each bar or menu it appears in. Each
            // header link is marked as a group start and paired with the item links in the same
            // container, matched by LinkedObject, in the order the items are passed.
            foreach (BarItemLink headerLink in header.Links)
            {
                headerLink.BeginGroup = true;

                foreach (var item in items)
                {
                    var itemLink = item.Links.FirstOrDefault(it => it.LinkedObject == headerLink.LinkedObject);

                    if (itemLink != null)
                        RegBarGroupItemLink(headerLink, itemLink);
                }
            }
        }

        protected RepositoryItem CreateBoolEditorInstance()
        {
            // Editor for boolean columns with the captions "Да" and "Нет" for true and false; -1
            // means no image.
            return new RepositoryItemImageComboBox
            {
                Items =
                {
                    {"Да", true, -1},
                    {"Нет", false, -1}
                }
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region ISubscriber

        bool ISubscriber.IsDisposed => IsDisposed;

        #endregion
    }
}
