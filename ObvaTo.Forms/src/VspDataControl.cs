/*
 * Base user control that shows data objects, lets the user pick them, and keeps an owning popup
 * editor's value in step with the selection. LoadData runs the load hooks and marks the data as
 * loaded; selection changes then refresh the bar items through the event arguments and the menu
 * group separators. Data-change notifications for subscribed XPO classes are marshalled to the UI
 * thread, matched against a connected session and passed to the remove and update hooks, batched
 * inside BeginUpdate/EndUpdate. The lock counter suppresses selection events until the outermost
 * EndUpdate. Edit values are a null, a single object or an object array, converted by
 * ObjectsToObject and ObjectToObjects.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Базовый компонент управления
    /// </summary>
    public class VspDataControl : VspUserControl, ISubscriberToCollections
    {
        /// <summary>
        /// Captions for the standard menu items; the getting, new, open and delete actions and the
        /// auto-filter row toggle share these texts.
        /// </summary>
        public const string BarItemCaptionGet = "Выбрать";
        public const string BarItemCaptionNew = "Добавить";
        public const string BarItemCaptionOpen = "Открыть";
        public const string BarItemCaptionDelete = "Удалить";
        public const string BarItemCaptionFilter = "Показать/скрыть строку авто-фильтра";

        /// <summary>
        /// Backing field of ReadOnly; OnReadOnlyChanged reads it directly when pushing the mode to
        /// child controls.
        /// </summary>
        private bool readOnly;

        private IContainer components;

        /// <summary>
        /// Режим доступа
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get => readOnly;
            set
            {
                // Reacts only to a real change, so setting the same value does not re-walk the
                // child controls or raise a selection event.
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Параметры контрола
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspDataControlParams Params { get; internal set; }

        /// <summary>
        /// Подписки классов
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected HashSet<XPClassInfo> SubscriptionClasses { get; private set; }

        /// <summary>
        /// Группы пунктов меню
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Dictionary<BarItemLink, List<BarItemLink>> BarItemLinkGroups { get; private set; }

        /// <summary>
        /// Backing field of Filter; GetNewEditValue receives it to decide which edit-value objects
        /// survive a refresh.
        /// </summary>
        private ObjectFilter filter;

        /// <summary>
        /// Фильтр объектов выбора
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ObjectFilter Filter
        {
            set
            {
                if (filter != value)
                {
                    filter = value;

                    // Before the first load there is nothing to refilter, so the new filter is
                    // only stored and takes effect when data is loaded.
                    if (IsDataLoaded)
                    {
                        // The derived control refilters its view first, so that the owner edit
                        // value is then checked against the new filter and objects it rejects are
                        // dropped.
                        OnUpdateFilter();
                        RaiseUpdateEditValue();
                    }
                }
            }
            get => filter;
        }

        /// <summary>
        /// Private events: only code inside this class can subscribe to them, and they are raised
        /// after the matching protected On... hook.
        /// </summary>
        private event EventHandler<VspDataControlActionEventArgs> Action;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event EventHandler<VspDataControlItemGetEventArgs> ItemGet;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event EventHandler UpdateEditValue;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event EventHandler<VspDataControlDisplayTextEventArgs> DisplayText;
        private event EventHandler<VspDataControlSelectionChangedEventArgs> SelectionChanged;
        private event EventHandler<VspDataControlPopupShowingEventArgs> PopupShowing;

        /// <summary>
        /// True while any BeginUpdate has not yet been balanced by EndUpdate; RaiseSelectionChanged
        /// does nothing in that state.
        /// </summary>
        protected bool IsLockUpdate => lockUpdate != 0;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; only the 0 to 1 and 1 to 0 transitions call the
        /// begin and end hooks.
        /// </summary>
        private int lockUpdate;

        private VspDataControlGettingModeEnum gettingMode;

        /// <summary>
        /// Режим выбора объекта
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspDataControlGettingModeEnum GettingMode
        {
            get => gettingMode;
            set
            {
                // Only a real change calls OnGettingModeChanged, which derived controls use to
                // adapt to the new mode.
                if (gettingMode != value)
                {
                    gettingMode = value;
                    OnGettingModeChanged();
                }
            }
        }

        /// <summary>
        /// Разрешить выбор при отсутствии выбранных объектов
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowGetNull { get; set; }

        /// <summary>
        /// Разрешить загрузку конфигурации контрола
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowLoadConfiguration { get; set; } = true;

        /// <summary>
        /// Разрешить сохранение конфигурации контрола
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowSaveConfiguration { get; set; } = true;

        /// <summary>
        /// Explicit interface member that forwards the subscriber's disposed state to the control's
        /// own IsDisposed.
        /// </summary>
        bool ISubscriber.IsDisposed => base.IsDisposed;

        //==========

        public VspDataControl()
        {
            // Creates the component container before the collections, so Dispose can release it
            // even if a derived constructor adds components.
            InitializeComponent();

            Params = new VspDataControlParams();
            SubscriptionClasses = new HashSet<XPClassInfo>();
            BarItemLinkGroups = new Dictionary<BarItemLink, List<BarItemLink>>();
        }

        /// <summary>
        /// Only creates the container that Dispose releases; derived controls add their own parts.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the group map so bar item links registered by RegBarGroupItemLink are no
                // longer held after disposal.
                BarItemLinkGroups.Clear();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public virtual void ForceFocusedRow()
        {
        }

        /// <summary>
        /// Stores the arguments in Params.Objects before loading, so OnLoadData can read them; a
        /// call without arguments stores an empty array.
        /// </summary>
        public void LoadData(params object[] objects)
        {
            Params.Objects = objects;
            LoadData();
        }

        public void LoadData()
        {
            // Holds the main form's previous cursor so the finally block can restore it even if
            // loading throws.
            Cursor cursor = null;
            try
            {
                if (VspFormManager.MainForm != null)
                {
                    cursor = VspFormManager.MainForm.Cursor;
                    VspFormManager.MainForm.Cursor = Cursors.WaitCursor;
                }

                // Order matters: IsDataLoaded is set only after OnLoadData succeeds, so
                // OnAfterLoadData and the selection refresh already see loaded data, and a
                // throwing load leaves the control marked as not loaded.
                OnLoadData();
                IsDataLoaded = true;
                OnAfterLoadData();

                // Raised after loading so bar item states match the freshly loaded selection; it
                // is skipped while an update lock is held.
                RaiseSelectionChanged();
            }
            finally
            {
                // The cursor is restored only if one was captured, so a main form that appears
                // during loading is not given a null cursor.
                if (VspFormManager.MainForm != null && cursor != null)
                {
                    VspFormManager.MainForm.Cursor = cursor;
                }
            }
        }

        protected virtual void OnCreateSession()
        {
        }

        protected virtual void OnLoadData()
        {
        }

        protected virtual void OnAfterLoadData()
        {
        }

        protected void RaiseMenuItemClick(object sender, ItemClickEventArgs e)
        {
            // The tag must be exactly VspDataControlAction; a derived type is ignored by this
            // exact-type check, as is any other tag.
            if (e.Item.Tag != null && e.Item.Tag.GetType() == typeof(VspDataControlAction))
            {
                RaiseAction((VspDataControlAction)e.Item.Tag, e);
            }
        }

        /// <summary>
        /// Enter or a double action opens the object when nothing is being chosen, and chooses it
        /// when the control works as a picker, for example inside a popup editor.
        /// </summary>
        protected VspDataControlActionEnum GetOpenAction()
        {
            return GettingMode == VspDataControlGettingModeEnum.None
                ? VspDataControlActionEnum.ItemOpen
                : VspDataControlActionEnum.ItemGet;
        }

        /// <summary>
        /// Maps keys to actions; Keys.Add is the numeric keypad plus key. Handled and
        /// SuppressKeyPress keep the key from also reaching the focused editor.
        /// </summary>
        protected void DoKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    RaiseAction(GetOpenAction());
                    break;
                case Keys.Add:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    RaiseAction(VspDataControlActionEnum.ItemNew);
                    break;
                case Keys.Delete:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    RaiseAction(VspDataControlActionEnum.ItemDelete);
                    break;
            }
        }

        protected void RaiseAction(VspDataControlActionEnum actionType)
        {
            RaiseAction(new VspDataControlAction(actionType), null);
        }

        /// <summary>
        /// Derived controls get the action first through OnAction, then outside subscribers through
        /// the Action event; either can set Handled to stop the built-in handling below.
        /// </summary>
        protected void RaiseAction(VspDataControlAction action, ItemClickEventArgs itemClickArgs = null)
        {
            var args = new VspDataControlActionEventArgs(action, itemClickArgs);
            OnAction(args);
            Action?.Invoke(this, args);

            if (!args.Handled)
            {
                // Only Filter, CheckedFilter and ItemGet have a built-in default; open, new and
                // delete actions do nothing unless a handler took them.
                switch (args.Action.ActionType)
                {
                    case VspDataControlActionEnum.Filter:
                        ToggleFilter();
                        break;
                    case VspDataControlActionEnum.CheckedFilter:
                        // UserObject must hold a CheckedFilterEnum value here, otherwise the
                        // unboxing cast throws.
                        RaiseCheckedFilter((CheckedFilterEnum)args.Action.UserObject);
                        break;
                    case VspDataControlActionEnum.ItemGet:
                        {
                            // Sends the current selection to RaiseItemGet, which applies the
                            // getting-mode rules and may close the owner popup.
                            RaiseItemGet(GetSelectedObjects());
                            break;
                        }
                }
            }
        }

        protected virtual void OnAction(VspDataControlActionEventArgs e)
        {
        }

        protected virtual void OnReadOnlyChanged()
        {
            // Applies the mode only to direct child controls; SetReadOnly receives each one
            // together with the new value.
            Controls.Cast<Control>().ForEach(it => VspControlExtension.SetReadOnly(readOnly, it));

            // Refreshes the selection so that handlers can enable or disable bar items for the new
            // access mode.
            RaiseSelectionChanged();
        }

        protected virtual void OnGettingModeChanged()
        {
        }

        /// <summary>
        /// A DisplayText handler that sets Handled supplies the whole text; otherwise item texts
        /// are joined with "; ", so two objects A and B give "A; B" and a null edit value gives an
        /// empty string.
        /// </summary>
        public string GetEditValueDisplayText(object editValue)
        {
            var objs = ObjectToObjects(editValue);

            if (DisplayText != null)
            {
                var args = new VspDataControlDisplayTextEventArgs(objs);
                DisplayText(this, args);
                if (args.Handled)
                {
                    return args.DisplayText;
                }
            }

            var text = String.Empty;
            for (int i = 0; i < objs.Length; i++)
            {
                if (i > 0)
                    text += "; ";

                text += GetEditValueItemDisplayText(objs[i]);
            }

            return text;
        }

        /// <summary>
        /// Default per-item text: the object's ToString, or an empty string for a null item.
        /// </summary>
        protected virtual string GetEditValueItemDisplayText(object obj)
        {
            if (obj == null)
                return String.Empty;
            
            return obj.ToString();
        }

        internal virtual object GetFocusedObject()
        {
            return null;
        }

        /// <summary>
        /// Subscribers are notified first, then the owner editor's value is rebuilt so that
        /// deleted, filtered-out or missing objects disappear from it.
        /// </summary>
        internal void RaiseUpdateEditValue()
        {
            UpdateEditValue?.Invoke(this, EventArgs.Empty);

            var edit = GetOwnerEdit();
            if (edit != null)
            {
                edit.EditValue = GetNewEditValue(edit.EditValue, Filter);
                edit.Refresh();
            }
        }

        /// <summary>
        /// Keeps only non-null items that still exist in their session and pass the filter; with no
        /// filter, every item is kept before data is loaded, and afterwards only items for which
        /// IsExistObject returns true. For example, three items where one was deleted from its
        /// session give a two-element array.
        /// </summary>
        internal object GetNewEditValue(object oldEditValue, ObjectFilter filter)
        {
            var objs = new List<object>();
            foreach (var item in ObjectToObjects(oldEditValue))
            {
                if (item != null)
                {
                    // XPO objects that are no longer in their session are dropped before the
                    // filter is consulted.
                    if (item is XPBaseObject xpoItem && !xpoItem.ExistInSession())
                    {
                        continue;
                    }

                    if (filter != null
                        ? filter.AllowObject(item)
                        : !IsDataLoaded || IsExistObject(item))
                    {
                        objs.Add(item);
                    }
                }
            }

            // An empty result becomes null, so the editor is cleared when nothing is left.
            return ObjectsToObject(objs.ToArray());
        }

        internal virtual bool IsExistObject(object obj)
        {
            return false;
        }

        /// <summary>
        /// Edit value shape: no objects gives null, one gives the object itself, two or more give
        /// the array; ObjectToObjects reverses this.
        /// </summary>
        protected object ObjectsToObject(object[] objects)
        {
            return objects.Length == 0
                ? null
                : objects.Length == 1 ? objects[0] : objects;
        }

        protected object[] ObjectToObjects(object obj)
        {
            // A null gives an empty array, an object array is returned as it is, and any other
            // value is wrapped in a one-element array.
            return obj != null ? (obj is object[] ? (object[])obj : new[] { obj }) : new object[0];
        }

        /// <summary>
        /// Creates the control's session on first use if it has none yet, so objects can be moved
        /// into it.
        /// </summary>
        internal object ToEditValue(object obj)
        {
            if (Session == null)
            {
                OnCreateSession();
            }

            return ParseEditValue(Session, obj);
        }

        internal object FromEditValue(Session sessionDestination, object obj)
        {
            return ParseEditValue(sessionDestination, obj);
        }

        /// <summary>
        /// Objects from another session are looked up again by class and key in the destination
        /// session, so the returned value never mixes sessions; nothing is converted when the
        /// destination is null or not connected.
        /// </summary>
        protected virtual object ParseEditValue(Session sessionDestination, object obj)
        {
            var objs = ObjectToObjects(obj).ToArray();
            if ((sessionDestination?.IsConnected ?? false) && objs.Length > 0)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is IXPSimpleObject xpSimpleObj && xpSimpleObj.Session != sessionDestination)
                    {
                        objs[i] = sessionDestination.GetObjectByKey(xpSimpleObj.ClassInfo, xpSimpleObj.ClassInfo.GetId(objs[i]));
                    }
                }
            }

            return ObjectsToObject(objs);
        }

        protected object GetEditValue(params object[] selectedObjects)
        {
            // In Single mode only the first selected object is kept, so the value is never an
            // array.
            if (selectedObjects.Length > 1
                && GettingMode == VspDataControlGettingModeEnum.Single)
            {
                selectedObjects = new[] { selectedObjects[0] };
            }

            return ObjectsToObject(selectedObjects);
        }

        /// <summary>
        /// Accepts the edit-value shape (null, one object or an array) and passes it on as an
        /// array.
        /// </summary>
        internal void SetEditValue(object selectedValue)
        {
            SetSelectedObjects(ObjectToObjects(selectedValue));
        }

        internal virtual object[] GetSelectedObjects()
        {
            return new object[0];
        }

        public virtual object[] GetVisibleObjects()
        {
            return new object[0];
        }

        internal virtual void SetSelectedObjects(params object[] selectedObjects)
        {
        }

        public void MakeVisibleObject(object obj)
        {
            OnMakeVisibleObject(obj);
        }

        protected virtual void OnMakeVisibleObject(object obj)
        {
        }

        public virtual object GetObjectImageKey(object obj)
        {
            return null;
        }

        public virtual Image GetObjectImage(object obj)
        {
            return null;
        }

        /// <summary>
        /// Only a control hosted in a VspPopupContainerControl has an owner editor; the popup's own
        /// OwnerEdit wins over the one in its properties.
        /// </summary>
        protected BaseEdit GetOwnerEdit()
        {
            return Parent is VspPopupContainerControl popup
                ? (popup.OwnerEdit ?? popup.PopupContainerProperties?.OwnerEdit)
                : null;
        }

        /// <summary>
        /// Does nothing in None mode, or when the selection is empty and AllowGetNull is false. An
        /// ItemGet handler may set Handled to keep the editor value unchanged, but the owner popup
        /// is closed either way.
        /// </summary>
        protected void RaiseItemGet(params object[] selectedObjects)
        {
            if (GettingMode == VspDataControlGettingModeEnum.None)
                return;

            if (!AllowGetNull && selectedObjects.Length == 0)
            {
                return;
            }

            // Same first-object rule as GetEditValue, so Single mode never passes several objects
            // to ItemGet.
            if (GettingMode == VspDataControlGettingModeEnum.Single && selectedObjects.Length > 1)
            {
                selectedObjects = new[] { selectedObjects[0] };
            }

            var args = new VspDataControlItemGetEventArgs(selectedObjects, ObjectsToObject(selectedObjects));
            ItemGet?.Invoke(this, args);

            var edit = GetOwnerEdit();
            if (edit != null)
            {
                if (!args.Handled)
                {
                    edit.EditValue = args.EditValue;
                }

                if (edit is PopupBaseEdit popupEdit)
                {
                    popupEdit.ClosePopup();
                }
            }
        }

        /// <summary>
        /// Derived controls get the popup event first through OnPopupShowing, then the private
        /// PopupShowing subscribers.
        /// </summary>
        protected void RaisePopupShowing(VspDataControlPopupShowingEventArgs args)
        {
            OnPopupShowing(args);
            PopupShowing?.Invoke(this, args);
        }

        protected virtual void OnPopupShowing(VspDataControlPopupShowingEventArgs e)
        {
        }

        /// <summary>
        /// Adds an item link to the group of its header link, creating the list the first time the
        /// header is seen.
        /// </summary>
        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
        {
            if (!BarItemLinkGroups.TryGetValue(groupHeader, out var list))
            {
                list = new List<BarItemLink>();
                BarItemLinkGroups.Add(groupHeader, list);
            }

            list.Add(item);
        }

        /// <summary>
        /// For every place the header appears, marks it as starting a group and registers the item
        /// links that sit in the same bar or menu, matched by the same LinkedObject.
        /// </summary>
        protected void RegBarGroupItemLink(BarItem header, params BarItem[] items)
        {
            foreach (BarItemLink headerLink in header.Links)
            {
                headerLink.BeginGroup = true;

                foreach (var item in items)
                {
                    var link = item.Links.FirstOrDefault(it => it.LinkedObject == headerLink.LinkedObject);
                    if (link != null)
                    {
                        RegBarGroupItemLink(headerLink, link);
                    }
                }
            }
        }

        protected void RaiseSelectionChanged()
        {
            // Skipped while locked; EndUpdate raises it once when the outermost lock is released.
            if (IsLockUpdate)
                return;

            // The last argument tells handlers whether the control is in a getting mode.
            var args = new VspDataControlSelectionChangedEventArgs(GetSelectedObjects(), GetFocusedObject(), GettingMode != VspDataControlGettingModeEnum.None);
            OnSelectionChanged(args);
            SelectionChanged?.Invoke(this, args);

            // Handlers fill BarSettings; a null Enable or Visibility leaves that property of the
            // bar item unchanged.
            foreach (var pair in args.BarSettings)
            {
                if (pair.Value != null)
                {
                    if (pair.Value.Enable != null)
                    {
                        pair.Key.Enabled = pair.Value.Enable.Value;
                    }
                    if (pair.Value.Visibility != null)
                    {
                        pair.Key.Visibility = pair.Value.Visibility.Value;
                    }
                }
            }

            // Moves group separators: when a header that starts a group is hidden, the first
            // visible item of its group takes the separator and all other items lose it. For
            // example, a hidden header with items [hidden, visible, visible] gives BeginGroup
            // false, true, false.
            if (!DesignMode)
            {
                bool? beginGroup;

                beginGroup = null;
                foreach (var pair in BarItemLinkGroups)
                {
                    if (pair.Key.Item != null)
                    {
                        // When the header is visible this is false rather than null, so the first
                        // visible item is set to false, the same as the rest.
                        beginGroup = pair.Key.BeginGroup && pair.Key.Item.Visibility == BarItemVisibility.Never;

                        for (int i = 0; i < pair.Value.Count; i++)
                        {
                            if (pair.Value[i].Item.Visibility != BarItemVisibility.Never && beginGroup != null)
                            {
                                pair.Value[i].BeginGroup = beginGroup.Value;
                                beginGroup = null;
                            }
                            else
                            {
                                pair.Value[i].BeginGroup = false;
                            }
                        }
                    }
                }
            }
        }

        protected virtual void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
        }

        protected virtual void ToggleFilter()
        {
        }

        protected virtual void RaiseCheckedFilter(CheckedFilterEnum checkedFilter)
        {
        }

        //==========

        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs args)
        {
            // Notifications can arrive on another thread; the call is re-posted to the UI thread
            // and this thread returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToCollectionsEventHandler(DataEventToCollections), sender, args);
                return;
            }

            Session session = null;
            // Uses the control's own session if it is connected, otherwise the connected data
            // session, and gives up when neither is available.
            if (Session is { IsConnected: true })
            {
                session = Session;
            }
            else if (DataSession?.SessionSpDef is { IsConnected: true })
            {
                session = DataSession.SessionSpDef;
            }

            if (session == null)
            {
                return;
            }

            // True when any subscribed class appears in the updated or removed sets; only then,
            // and only when data is loaded, is the whole batch wrapped in an update lock.
            var subscribedRemove = SubscriptionClasses.Any(sub => args.ObjectsToUpdate.Keys.Contains(sub));
            var subscribedUpdate = SubscriptionClasses.Any(sub => args.ObjectsToRemove.Keys.Contains(sub));
            var handleEvent = IsDataLoaded && (subscribedRemove || subscribedUpdate);
            try
            {
                if (handleEvent)
                {
                    BeginUpdate();
                }

                // Removals are handled before updates. A class is skipped when the session holds
                // no loaded objects of it and the control does not subscribe to it.
                foreach (var data in args.ObjectsToRemove)
                {
                    var objs = SessionIdentityMap.GetMap(session, data.Key) as ICollection;
                    var subscribed = SubscriptionClasses.Contains(data.Key);
                    var subscribedAndDataReady = subscribed && IsDataLoaded;
                    if ((objs?.Count > 0 || subscribed) == false)
                    {
                        continue;
                    }

                    var dict = data.Value;

                    // Handlers run only for subscribed classes once data is loaded; the batch hook
                    // runs first and per-object calls follow unless it set handled.
                    if (subscribedAndDataReady)
                    {
                        bool handled = false;
                        OnRemoveObjectsEx(data.Key, dict, ref handled);
                        // A handler may disconnect the session; processing stops at once, the
                        // finally block still releases the lock, and the edit value is not
                        // refreshed.
                        if (session.IsConnected == false)
                        {
                            return;
                        }
                        
                        if (handled == false)
                        {
                            foreach (var pair in dict)
                            {
                                OnRemoveObjectEx(pair.Value, data.Key, pair.Key);
                                if (session.IsConnected == false)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                foreach (var data in args.ObjectsToUpdate)
                {
                    var objs = SessionIdentityMap.GetMap(session, data.Key) as ICollection;
                    var subscribed = SubscriptionClasses.Contains(data.Key);
                    var subscribedAndDataReady = subscribed && IsDataLoaded;
                    if ((objs?.Count > 0 || subscribed) == false)
                    {
                        continue;
                    }

                    // The true argument reads the objects from the data store, not the session
                    // cache, so loaded instances are refreshed even for classes that are only
                    // cached and not subscribed.
                    var objects = session
                        .GetObjectsByKey(data.Key, data.Value.Keys, true)
                        .Cast<object>()
                        .Where(it => it != null)
                        .ToArray();

                    // Every changed id gets an entry with its changed properties; only ids whose
                    // object was loaded above get the object attached, the others keep a null
                    // object, which the Ex hooks skip.
                    var dict = data.Value.ToDictionary(
                        it => it.Key,
                        it => new DataEventObjectInfo(null, it.Value.Properties));

                    if (subscribedAndDataReady)
                    {
                        if (objects.Length > 0)
                        {
                            foreach (var obj in objects)
                            {
                                // Matching is by integer key, so this path works only for classes
                                // whose keys convert to int.
                                if (dict.TryGetValue((int)data.Key.GetId(obj), out var dataEvent))
                                {
                                    dataEvent.SetObject(obj);
                                }
                            }
                        }

                        bool handled = false;
                        OnUpdateObjectsEx(data.Key, dict, ref handled);
                        if (session.IsConnected == false)
                        {
                            return;
                        }
                        
                        if (handled == false)
                        {
                            foreach (var pair in dict)
                            {
                                OnUpdateObjectEx(pair.Value, data.Key, pair.Key);
                                if (session.IsConnected == false)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (handleEvent)
                {
                    EndUpdate();
                }
            }

            // Once the batch is done, a picker control revalidates its owner editor's value, which
            // may now refer to deleted or filtered-out objects.
            if (GettingMode != VspDataControlGettingModeEnum.None)
            {
                RaiseUpdateEditValue();
            }
        }

        /// <summary>
        /// Handles user-level object changes only after loading and only when a subscribed class is
        /// involved; unlike DataEventToCollections, the edit value is refreshed whatever the
        /// getting mode.
        /// </summary>
        protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
        {
            if (IsDataLoaded == false)
            {
                return;
            }

            if (e.ItemsToUpdated.Any(it => SubscriptionClasses.Contains(it.Key)) == false
                && e.ItemsToRemoved.Any(it => SubscriptionClasses.Contains(it.Key)) == false)
            {
                return;
            }

            Session session = null;
            if (Session is { IsConnected: true })
            {
                session = Session;
            }
            else if (DataSession?.SessionSpDef is { IsConnected: true })
            {
                session = DataSession.SessionSpDef;
            }

            if (session == null)
            {
                return;
            }

            try
            {
                BeginUpdate();

                foreach (var pair in e.ItemsToRemoved)
                {
                    if (SubscriptionClasses.Contains(pair.Key))
                    {
                        // Each removed id is mapped to the information built from the object still
                        // loaded in the session under that key.
                        var dict = pair.Value.ToDictionary(
                            it => it,
                            it => DataEventObjectInfo.ParseFromObject(session.GetLoadedObjectByKey(pair.Key, it)));

                        bool handled = false;
                        OnRemoveObjectsEx(pair.Key, dict, ref handled);
                        if (session.IsConnected == false)
                        {
                            return;
                        }
                        
                        if (handled == false)
                        {
                            foreach (var dictPair in dict)
                            {
                                OnRemoveObjectEx(dictPair.Value, pair.Key, dictPair.Key);
                                if (session.IsConnected == false)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                foreach (var pair in e.ItemsToUpdated)
                {
                    if (SubscriptionClasses.Contains(pair.Key))
                    {
                        // The reload from the store refreshes the loaded instances; when none of
                        // the ids is found, the update hooks are skipped for that class.
                        var objects = session
                            .GetObjectsByKey(pair.Key, pair.Value.ToArray(), true)
                            .Cast<object>()
                            .Where(it => it != null)
                            .ToArray();
                        if (objects.Length > 0)
                        {
                            var dict = pair.Value.ToDictionary(
                                it => it,
                                it => DataEventObjectInfo.ParseFromObject(session.GetLoadedObjectByKey(pair.Key, it)));

                            bool handled = false;
                            OnUpdateObjectsEx(pair.Key, dict, ref handled);
                            if (session.IsConnected == false)
                            {
                                return;
                            }
                            
                            if (handled == false)
                            {
                                foreach (var dictPair in dict)
                                {
                                    OnUpdateObjectEx(dictPair.Value, pair.Key, dictPair.Key);
                                    if (session.IsConnected == false)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs inside the lock, so the selection event is raised once, by EndUpdate in the
                // finally block.
                RaiseUpdateEditValue();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Default batch hook: drops entries without a loaded object and calls OnRemoveObjects only
        /// when at least one remains; handled stays false unless the override sets it.
        /// </summary>
        protected virtual void OnRemoveObjectsEx(XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            var objs = objectInfoData.Select(it => it.Value).Where(it => it.Object != null).ToList();
            if (objs.Count > 0)
            {
                OnRemoveObjects(classInfo, objs, ref handled);
            }
        }

        protected virtual void OnRemoveObjects(XPClassInfo classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
        }

        /// <summary>
        /// Per-object fallback used when the batch hook left handled false; entries whose object
        /// was not loaded are ignored.
        /// </summary>
        protected virtual void OnRemoveObjectEx(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object != null)
            {
                OnRemoveObject(objectInfo);
            }
        }

        protected virtual void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
        }

        /// <summary>
        /// Per-object fallback for updates; entries with a null object, meaning ids not loaded in
        /// the session, are ignored.
        /// </summary>
        protected virtual void OnUpdateObjectEx(DataEventObjectInfo objectInfo, XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object != null)
            {
                OnUpdateObject(objectInfo);
            }
        }

        protected virtual void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
        }

        /// <summary>
        /// Same filtering as OnRemoveObjectsEx: OnUpdateObjects sees only entries with a loaded
        /// object and is not called for an empty list.
        /// </summary>
        protected virtual void OnUpdateObjectsEx(XPClassInfo classInfo, Dictionary<int, DataEventObjectInfo> objectInfoData, ref bool handled)
        {
            var objs = objectInfoData.Select(it => it.Value).Where(it => it.Object != null).ToList();
            if (objs.Count > 0)
            {
                OnUpdateObjects(classInfo, objs, ref handled);
            }
        }

        protected virtual void OnUpdateObjects(XPClassInfo classInfo, List<DataEventObjectInfo> objectInfos, ref bool handled)
        {
        }

        /// <summary>
        /// Nested calls only raise the counter; OnBeginUpdate runs for the outermost call only.
        /// Each call must be paired with EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            if (lockUpdate++ == 0)
            {
                OnBeginUpdate();
            }
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls are ignored while the counter is zero. For example, after two
            // BeginUpdate calls the first EndUpdate only lowers the count to 1, and the second
            // runs OnEndUpdate and then the deferred selection refresh.
            if (lockUpdate > 0 && --lockUpdate == 0)
            {
                OnEndUpdate();
                RaiseSelectionChanged();
            }
        }

        protected virtual void OnUpdateFilter()
        {
        }

        protected virtual void OnBeginUpdate()
        {
        }

        protected virtual void OnEndUpdate()
        {
        }

        //==========

        protected void OpenFormForCreateObject<T, R>(params object[] objects)
            where T : VspForm, new()
            where R : IXPObject
        {
            // A plain browser opens the edit form non-modally with this control's form as owner; a
            // picker opens it as a dialog so the created object can be selected when it closes.
            OpenForm<T, R>(
                ParentForm,
                GettingMode == VspDataControlGettingModeEnum.None ? VspFormShowTypeEnum.SetOwner : VspFormShowTypeEnum.Dialog,
                VspFormReasonTypeEnum.New,
                objects);
        }

        protected void OpenForm<T, R>(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType, params object[] objects)
            where T : VspForm, new()
            where R : IXPObject
        {
            var obj = VspFormManager.OpenForm<T>(previousForm, showType, reasonType, out var createFormResult, objects);
            // A dialog has finished when OpenForm returns, so its result is processed right away;
            // a non-modal form reports through its FormClosed event.
            if (showType == VspFormShowTypeEnum.Dialog)
            {
                OnFormClosed<R>(obj);
            }
            else if (createFormResult?.Form != null && createFormResult.IsNewForm)
            {
                // The handler is attached only to a newly created form, so a form that was already
                // open is not given another one; the result is read from the closing form's engine
                // parameters.
                createFormResult.Form.FormClosed += (sender, args) => OnFormClosed<R>(((IVspForm) sender).Engine.Params.Result);
            }
        }

        protected virtual void OnFormClosed<R>(object result)
            where R : IXPObject
        {
            // Only a boxed int result is taken as the key of a created object; a null or any other
            // result type is ignored.
            if (result != null && result.GetType() == typeof(int))
            {
                Session workSession = null;
                if (Session is { IsConnected: true })
                {
                    workSession = Session;
                }
                else if (DataSession?.SessionSpDef is { IsConnected: true })
                {
                    workSession = DataSession.SessionSpDef;
                }

                if (workSession == null)
                {
                    return;
                }

                // The object is loaded from the first connected session, selected in the control
                // and, in a getting mode, handed on through RaiseItemGet as the chosen value.
                var obj = workSession.GetObjectByKey<R>(result);
                if (obj != null)
                {
                    SetSelectedObjects(obj);

                    if (GettingMode != VspDataControlGettingModeEnum.None)
                    {
                        RaiseItemGet(obj);
                    }
                }
            }
        }

    }
}
