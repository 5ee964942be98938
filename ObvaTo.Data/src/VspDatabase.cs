/*
 * Wraps an XPO data store in a cache and data layers, hands out sessions and units of work, and
 * carries data-change notifications to subscribers. Sessions created with subscription enabled
 * have their flush and commit events wired here: objects to save and delete are snapshotted before
 * a flush, and after commit they are turned into Local events for subscribers of the other
 * sessions. Changes made elsewhere reach subscribers through SyncDataEvents, which polls the
 * DbSystemDataEvent table in a sliding window that starts one minute before the last event time
 * seen. Both paths reload changed rows through LoadUpdatedObjectsFromDb and pass removed ids to
 * the cached store before notifying. The Subscriptions, objectsToUpdate, objectsToRemove and
 * DataEventsTraced dictionaries are shared by all these paths.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DXT = DevExpress.Xpo.DB.SortingDirection;
using SPD = ObvaTo.Data.SpDef;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace ObvaTo.Data
	{
	public sealed class VspDatabase : IDisposable
		{
		/// <summary>
		/// Wraps the caller's store; every data layer created here reads and writes through it, and
		/// CreateDataLayerSpDef and CreateDataLayerSpData share it with DataLayerDef.
		/// </summary>
		private CachedDataStore CachedDataStore { get; set; }
		private BaseDataLayer DataLayerDef { get; set; }
		private Session DataEventSession { get; set; }
		/// <summary>
		/// Latest event time known, first read from UtcNow in InitSyncDataEvents and then advanced
		/// by SyncDataEvents; it never moves backwards.
		/// </summary>
		private DateTime DataEventLastTime;
		/// <summary>
		/// Lower bound of the polling window, one minute before DataEventLastTime, so events
		/// written with slightly late timestamps are still picked up. With a last time of T, events
		/// from T-1min onward are queried.
		/// </summary>
		private DateTime DataEventStartTime => DataEventLastTime.AddMinutes(-1);
		/// <summary>
		/// Replaced whenever SyncDataEvents sees a new last time; its Age counts those
		/// replacements.
		/// </summary>
		public DataEventInfo DataEvent { get; private set; }

		/// <summary>Простой слой доступа к данным (DataLayerTypeEnum.Simple).</summary>
		public VspDatabase(IDataStore dataStore) : this(dataStore, DataLayerTypeEnum.Simple)
			{
			}
		public VspDatabase(IDataStore dataStore, DataLayerTypeEnum dataLayerType) : this(dataStore, dataLayerType, tables: null, allowSyncDataEvents: true)
			{
			}
		public VspDatabase(IDataStore dataStore, DataLayerTypeEnum dataLayerType, CachedTableCollection tables) : this(dataStore, dataLayerType, tables, allowSyncDataEvents: true)
			{
			}
		/// <summary>
		/// With allowSyncDataEvents false no DataEventSession is created, and SyncDataEvents then
		/// throws InvalidOperationException.
		/// </summary>
		public VspDatabase(IDataStore dataStore, DataLayerTypeEnum dataLayerType, CachedTableCollection tables, Boolean allowSyncDataEvents)
			{
			// If any step fails, whatever was already built is disposed before the exception is
			// rethrown, so a failed constructor leaves nothing open.
			try
				{
				CachedDataStore = new CachedDataStore(dataStore, tables);
				DataLayerDef = dataLayerType == DataLayerTypeEnum.ThreadSafe ?
					VspThreadSafeDataLayer.Create(VspDataHelper.XpoDictionary, CachedDataStore) :
					VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, CachedDataStore);
				if (allowSyncDataEvents)
					{
					InitSyncDataEvents();
					}
				}
			catch
				{
				FreeResources();
				throw;
				}
			}


		/// <summary>
		/// Seeds polling state: the starting time, the events already in the window, and age 0.
		/// </summary>
		private void InitSyncDataEvents()
			{
			DataEventSession = new Session(DataLayerDef);
			// Evaluates UtcNow through the session instead of reading the local clock, so the
			// starting point uses the clock that evaluates the expression.
			DataEventLastTime = (DateTime)DataEventSession.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.UtcNow), null);
			// Loads the last minute of events, newest first, so index 0 holds the latest one.
			SPD.DbSystemDataEvent[] dataEvents = DevExpress.Xpo.XPQueryExtensions.Query<SPD.DbSystemDataEvent>(DataEventSession)
				.Where(it => it.Time >= DataEventStartTime)
				.OrderByDescending(it => it.Time)
				.ToArray();
			// If an event is newer than the clock reading, the window moves forward. Example:
			// clock T, newest event T+5s; last time becomes T+5s and the window start T-55s.
			if ((dataEvents.Length > 0) && (dataEvents[0].Time > DataEventLastTime))
				{
				DataEventLastTime = dataEvents[0].Time;
				}
			// Re-filters with the possibly moved window start, so events older than one minute
			// before the newest are not traced. The map is keyed by TableId, then ObjectId, and
			// SyncDataEvents uses it to skip events it has already reported.
			DataEventsTraced = dataEvents
				.Where(it => it.Time >= DataEventStartTime)
				.GroupBy(it => it.Key.TableId)
				.ToDictionary(it => it.Key, it => it
				.ToDictionary(row => row.Key.ObjectId));
			DataEvent = new DataEventInfo(0UL, DataEventLastTime);
			// Drops the loaded event objects so the next query reads fresh rows.
			DataEventSession.DropIdentityMap();
			}
		public void SetDataStore(IDataStore provider)
			{
			CachedDataStore.SetDataStore(provider);
			}
		public void ClearCache()
			{
			// Clears the cache held by CachedDataStore; the false argument is passed through
			// unchanged.
			CachedDataStore.Clear(false);
			}
		public VspSimpleDataLayer CreateDataLayerSpDef()
			{
			// Returns a new layer over the same cached store and dictionary as DataLayerDef; the
			// caller owns and disposes it.
			return VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, CachedDataStore);
			}
		public VspSimpleDataLayer CreateDataLayerSpData()
			{
			// Builds a layer with the dictionary from CreateDictionarySpData, over the same cached
			// store.
			return VspSimpleDataLayer.Create(VspDataHelper.CreateDictionarySpData(), CachedDataStore);
			}
		public Session CreateSession(Boolean subscribe = true)
			{
			return CreateSessionInternal<Session>(DataLayerDef, subscribe);
			}
		public UnitOfWork CreateUnitOfWork(Boolean subscribe = true)
			{
			return CreateSessionInternal<UnitOfWork>(DataLayerDef, subscribe);
			}
		public VspUnitOfWork CreateVspUnitOfWork(Boolean subscribe = true)
			{
			return CreateSessionInternal<VspUnitOfWork>(DataLayerDef, subscribe);
			}
		/// <summary>
		/// Picks the concrete class by comparing T exactly, so any T other than VspUnitOfWork or
		/// UnitOfWork gets a plain Session, and the "as T" cast then yields null for other Session
		/// subclasses.
		/// </summary>
		private T CreateSessionInternal<T>(BaseDataLayer dataLayer, Boolean subscribe = true)
			where T : Session
			{
			T result;
			if (typeof(T) == typeof(VspUnitOfWork))
				{
				result = new VspUnitOfWork(dataLayer) as T;
				}
			else if (typeof(T) == typeof(UnitOfWork))
				{
				result = new UnitOfWork(dataLayer) as T;
				}
			else
				{
				result = new Session(dataLayer) as T;
				}
			// Wires the four handlers that make up the local change pipeline: snapshot before
			// flush, discard on failed flush, notify after commit, and drop the subscription entry
			// on dispose.
			if (subscribe)
				{
				result.Disposed += OnSubscribtionSessionDisposed;
				result.BeforeFlushChanges += OnSubscriptionSessionBeforeFlushChanges;
				result.FailedFlushChanges += OnSubscriptionSessionFailedFlushChanges;
				result.AfterCommitTransaction += OnSubscriptionSessionAfterCommitTransaction;
				}
			return result;
			}
		public VspDataSession<UnitOfWork, UnitOfWork> CreateSessionBag(Boolean subscribeSpDef = true)
			{
			return CreateSessionBag<UnitOfWork, UnitOfWork>(subscribeSpDef);
			}
		/// <summary>
		/// The data session is never subscribed, so commits made through it raise no events here;
		/// only the definition session follows subscribeSpDef.
		/// </summary>
		public VspDataSession<TDef, TData> CreateSessionBag<TDef, TData>(Boolean subscribeSpDef = true)
			where TDef : Session
			where TData : Session
			{
			BaseDataLayer dataLayerSpData = null;
			TData sessionData = default;
			TDef sessionDef = default;
			try
				{
				dataLayerSpData = CreateDataLayerSpData();
				sessionData = CreateSessionInternal<TData>(dataLayerSpData, false);
				sessionDef = CreateSessionInternal<TDef>(DataLayerDef, subscribeSpDef);
				// On success the returned bag takes the layer and both sessions; this method keeps
				// no reference to them.
				return new VspDataSession<TDef, TData>(dataLayerSpData, sessionDef, sessionData);
				}
			catch
				{
				// Cleans up in reverse order of creation; null checks cover a failure partway
				// through.
				sessionDef?.Dispose();
				sessionData?.Dispose();
				dataLayerSpData?.Dispose();
				throw;
				}
			}
		/// <summary>
		/// Each member is disposed once and set to null, so repeated calls do nothing; IsOpened
		/// reads false once CachedDataStore is null.
		/// </summary>
		private void FreeResources()
			{
			if (DataEventSession != null)
				{
				DataEventSession.Dispose();
				DataEventSession = null;
				}
			if (DataLayerDef != null)
				{
				DataLayerDef.Dispose();
				DataLayerDef = null;
				}
			if (CachedDataStore != null)
				{
				CachedDataStore.Dispose();
				CachedDataStore = null;
				}
			}
		/// <summary>
		/// Makes Dispose run FreeResources only on its first call.
		/// </summary>
		private Boolean isDisposabled;
		public void Dispose()
			{
			if (!isDisposabled)
				{
				isDisposabled = true;
				FreeResources();
				}
			GC.SuppressFinalize(this);
			}
		~VspDatabase()
			{
			FreeResources();
			}

		/// <summary>
		/// Events already reported in the current window, by table name and then object id;
		/// SyncDataEvents replaces it on each successful poll.
		/// </summary>
		private Dictionary<string, Dictionary<int, SPD.DbSystemDataEvent>> DataEventsTraced = new Dictionary<string, Dictionary<int, SPD.DbSystemDataEvent>>();
		/// <summary>
		/// Objects saved by each session's pending flush, minus the ones also being deleted; filled
		/// before flush and read after commit.
		/// </summary>
		private Dictionary<Session, ObjectSet> objectsToUpdate = new Dictionary<Session, ObjectSet>();
		/// <summary>
		/// Objects deleted by each session's pending flush.
		/// </summary>
		private Dictionary<Session, ObjectSet> objectsToRemove = new Dictionary<Session, ObjectSet>();
		
		/// <summary>
		/// One Subscription per session; removed when the session is disposed.
		/// </summary>
		private Dictionary<Session, Subscription> Subscriptions = new Dictionary<Session, Subscription>();
		/// <summary>Подписка на изменения коллекций (SubscriberTarget.Collections).</summary>
		public void SubscribeToDataEvents(Session session, ISubscriberToCollections subscriber)
			{
			SubscribeToDataEvents(session, subscriber, SubscriberTarget.Collections);
			}
		public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target)
			{
			SubscribeToDataEvents(session, subscriber, target, new XPClassInfo[0]);
			}
		public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target, params Type[] objectTypes)
			{
			SubscribeToDataEvents(session, subscriber, target, objectTypes.Select(c => VspDataHelper.XpoDictionary.GetClassInfo(c)).ToArray());
			}
		/// <summary>
		/// A class list is required for the Collection and Object targets, and only those targets
		/// use it; Collections subscribers receive all changes. Repeated calls add to the session's
		/// existing Subscription.
		/// </summary>
		public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target, params XPClassInfo[] classInfoArray)
			{
			if (session == null)
				{
				throw new ArgumentNullException(nameof(session));
				}
			if (subscriber == null)
				{
				throw new ArgumentNullException(nameof(subscriber));
				}
			// Each requested target must match an interface the subscriber implements; a mismatch
			// throws InvalidOperationException before anything is registered.
			if (target.HasFlag(SubscriberTarget.Collections) && (!VspCommonHelper.IsAssignableTo(subscriber, typeof(ISubscriberToCollections))))
				{
				throw new InvalidOperationException();
				}
			if (target.HasFlag(SubscriberTarget.Collection) && ((!VspCommonHelper.IsAssignableTo(subscriber, typeof(ISubscriberToCollection))) || (classInfoArray.Length == 0)))
				{
				throw new InvalidOperationException();
				}
			if (target.HasFlag(SubscriberTarget.Object) && ((!VspCommonHelper.IsAssignableTo(subscriber, typeof(ISubscriberToObject))) || (classInfoArray.Length == 0)))
				{
				throw new InvalidOperationException();
				}
			if (!Subscriptions.TryGetValue(session, out Subscription subscription))
				{
				subscription = new Subscription();
				Subscriptions.Add(session, subscription);
				}
			// When the subscriber is disposed, it is removed from every session's Subscription,
			// not just this one.
			subscriber.Disposed += OnSubscriberDisposed;
			if (target.HasFlag(SubscriberTarget.Collections))
				{
				subscription.ToCollections.Add((ISubscriberToCollections)subscriber);
				}
			if (classInfoArray != null)
				{
				foreach (XPClassInfo classInfo in classInfoArray)
					{
					if (target.HasFlag(SubscriberTarget.Collection))
						{
						if (!subscription.ToCollection.TryGetValue(classInfo, out HashSet<ISubscriberToCollection> toCollection))
							{
							toCollection = new HashSet<ISubscriberToCollection>();
							subscription.ToCollection.Add(classInfo, toCollection);
							}
						toCollection.Add((ISubscriberToCollection)subscriber);
						}
					if (target.HasFlag(SubscriberTarget.Object))
						{
						if (!subscription.ToObject.TryGetValue(classInfo, out HashSet<ISubscriberToObject> toObject))
							{
							toObject = new HashSet<ISubscriberToObject>();
							subscription.ToObject.Add(classInfo, toObject);
							}
						toObject.Add((ISubscriberToObject)subscriber);
						}
					}
				}
			}
		/// <summary>
		/// Walks all subscriptions, because one subscriber may be registered for several sessions.
		/// </summary>
		private void OnSubscriberDisposed(object sender, EventArgs e)
			{
			foreach (Subscription subscription in Subscriptions.Values)
				{
				subscription.DeleteSubscriber((ISubscriber)sender);
				}
			}
		private void OnSubscribtionSessionDisposed(object sender, EventArgs e)
			{
			Subscriptions.Remove((Session)sender);
			}
		/// <summary>
		/// Snapshots the pending changes before the flush runs. An object that is both saved and
		/// deleted stays only in objectsToRemove, so subscribers see it once, as removed.
		/// </summary>
		private void OnSubscriptionSessionBeforeFlushChanges(object sender, SessionManipulationEventArgs e)
			{
			objectsToUpdate[e.Session] = VspDataHelper.CreateNewObjectSet(e.Session.GetObjectsToSave());
			objectsToRemove[e.Session] = VspDataHelper.CreateNewObjectSet(e.Session.GetObjectsToDelete());
			foreach (Object removedObject in objectsToRemove[e.Session])
				{
				objectsToUpdate[e.Session].Remove(removedObject);
				}
			}
		/// <summary>
		/// A failed flush discards the snapshots, so nothing is reported for it.
		/// </summary>
		private void OnSubscriptionSessionFailedFlushChanges(object sender, SessionOperationFailEventArgs e)
			{
			objectsToUpdate.Remove((Session)sender);
			objectsToRemove.Remove((Session)sender);
			}
		/// <summary>
		/// Builds one Local event from the snapshots of every session in objectsToUpdate and
		/// objectsToRemove, not only the committing one. Subscribers of sessions that contributed
		/// changes are not notified.
		/// </summary>
		private void OnSubscriptionSessionAfterCommitTransaction(object sender, SessionManipulationEventArgs e)
			{
			XPClassInfo classInfo;
			Int32 id;
			Dictionary<Int32, DataEventObjectInfo> dictOfObjectsToSendTo;
			DataEventToCollectionsEventArgs dataChanged = new DataEventToCollectionsEventArgs();
			dataChanged.Source = DataEventSourceEnum.Local;
			foreach (KeyValuePair<Session, ObjectSet> kvp in objectsToRemove)
				{
				// Objects of tables in SkipEventsForTables raise no events and are not removed
				// from the cache.
				IEnumerable<PersistentBase> objectsRemoved = kvp.Value.Cast<PersistentBase>().Where(it => !VspDataHelper.SkipEventsForTables.Contains(it.ClassInfo.TableName));
				if (objectsRemoved.Any())
					{
					dataChanged.Sessions.Add(kvp.Key);
					foreach (PersistentBase removedObject in objectsRemoved)
						{
						classInfo = removedObject.ClassInfo;
						if (!dataChanged.ObjectsToRemove.TryGetValue(classInfo, out dictOfObjectsToSendTo))
							{
							dictOfObjectsToSendTo = new Dictionary<Int32, DataEventObjectInfo>();
							dataChanged.ObjectsToRemove.Add(classInfo, dictOfObjectsToSendTo);
							}
						// Ids are cast to Int32, so tracked classes need Int32 keys. The first
						// occurrence of an id wins; later duplicates are skipped.
						id = (Int32)VspDataHelper.GetId(classInfo, removedObject);
						if (!dictOfObjectsToSendTo.ContainsKey(id))
							{
							dictOfObjectsToSendTo.Add(id, DataEventObjectInfo.ParseFromObject(removedObject));
							}
						// Passes each removed id to the cached store so the cache stops holding
						// that row.
						CachedDataStore.UnregisterObjectById(classInfo.TableName, id);
						}
					}
				}
			foreach (KeyValuePair<Session, ObjectSet> kvp in objectsToUpdate)
				{
				IEnumerable<PersistentBase> changedObjects = kvp.Value.Cast<PersistentBase>().Where(it => !VspDataHelper.SkipEventsForTables.Contains(it.ClassInfo.TableName));
				if (changedObjects.Any())
					{
					dataChanged.Sessions.Add(kvp.Key);
					foreach (PersistentBase changedObject in changedObjects)
						{
						classInfo = changedObject.ClassInfo;
						if (!dataChanged.ObjectsToUpdate.TryGetValue(classInfo, out dictOfObjectsToSendTo))
							{
							dictOfObjectsToSendTo = new Dictionary<Int32, DataEventObjectInfo>();
							dataChanged.ObjectsToUpdate.Add(classInfo, dictOfObjectsToSendTo);
							}
						id = (Int32)VspDataHelper.GetId(classInfo, changedObject);
						if (!dictOfObjectsToSendTo.ContainsKey(id))
							{
							dictOfObjectsToSendTo.Add(id, DataEventObjectInfo.ParseFromObject(changedObject));
							}
						}
					}
				}
			// Reloads the changed rows, up to three attempts, before subscribers are told about
			// them.
			LoadUpdatedObjectsFromDb(dataChanged.ObjectsToUpdate, 3);
			// Leaves out every session listed in dataChanged.Sessions, so the sessions that made
			// the changes are not notified of their own edits.
			Dictionary<Session, Subscription> subscriptionsCopy = new Dictionary<Session, Subscription>();
			foreach (KeyValuePair<Session, Subscription> kvpSubcriptions in Subscriptions)
				{
				if (!dataChanged.Sessions.Contains(kvpSubcriptions.Key))
					{
					subscriptionsCopy.Add(kvpSubcriptions.Key, kvpSubcriptions.Value);
					}
				}
			SendNotifyOfDataEvents(dataChanged, subscriptionsCopy);
			// Only the committing session's snapshots are cleared; entries for other sessions stay
			// until their own commit or failure.
			objectsToUpdate.Remove(e.Session);
			objectsToRemove.Remove(e.Session);
			}
		private void SendNotifyOfDataEvents(DataEventToCollectionsEventArgs dataChanged, Dictionary<Session, Subscription> subscriptions)
			{
			foreach (KeyValuePair<Session, Subscription> kvp in subscriptions)
				{
				SendNotifyOfDataEvents(dataChanged, kvp.Key, kvp.Value);
				}
			}
		/// <summary>
		/// Delivers one event set to one session's subscribers, on the right thread and with
		/// removed objects mapped to that session's instances.
		/// </summary>
		private void SendNotifyOfDataEvents(DataEventToCollectionsEventArgs dataChanged, Session session, Subscription subscription)
			{
			foreach (ISubscriber subscriber in subscription.GetSubscribers())
				{
				// If any subscriber must be called on another thread, the whole call is posted to
				// that subscriber's thread with BeginInvoke and this call returns; the posted call
				// runs these checks again.
				if ((subscriber is ISynchronizeInvoke invoker) && VspThread.IsInvokeRequired(invoker))
					{
					invoker.BeginInvoke(new SendNotifyOfDataEventsHandler(SendNotifyOfDataEvents), new Object[]
						{
							dataChanged,
							session,
							subscription
						});
					return;
					}
				}
			// A session that is no longer connected gets no notification.
			if (!session.IsConnected)
				{
				return;
				}

			// Each session gets its own copy because the removed entries refer to session-specific
			// instances; the Sessions set is shared, not copied.
			DataEventToCollectionsEventArgs dataChangedCopy = new DataEventToCollectionsEventArgs()
				{
				Source = dataChanged.Source,
				Sessions = dataChanged.Sessions
				};
			foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in dataChanged.ObjectsToUpdate)
				{
				Dictionary<Int32, DataEventObjectInfo> keyValuePairs;
				dataChangedCopy.ObjectsToUpdate[kvp.Key] = keyValuePairs = new Dictionary<int, DataEventObjectInfo>(kvp.Value.Count);
				Dictionary<Int32, DataEventObjectInfo> rangeObjectsToUpdate = keyValuePairs;
				foreach (KeyValuePair<Int32, DataEventObjectInfo> kvpUpdate in kvp.Value)
					{
					// Update entries carry only property values with a null object, so subscribers
					// reload the object in their own session.
					rangeObjectsToUpdate[kvpUpdate.Key] = new DataEventObjectInfo(null, kvpUpdate.Value.Properties);
					}
				}
			foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in dataChanged.ObjectsToRemove)
				{
				Dictionary<Int32, DataEventObjectInfo> keyValuePairs;
				dataChangedCopy.ObjectsToRemove[kvp.Key] = keyValuePairs = new Dictionary<int, DataEventObjectInfo>(kvp.Value.Count);
				Dictionary<Int32, DataEventObjectInfo> rangeObjectsToRemove = keyValuePairs;
				foreach (KeyValuePair<Int32, DataEventObjectInfo> kvpRemove in kvp.Value)
					{
					// Looks up this session's instance of each removed object; when present it is
					// unregistered from the identity map and passed to subscribers.
					Object loadedObject = session.GetLoadedObjectByKey(kvp.Key, kvpRemove.Key);
					rangeObjectsToRemove[kvpRemove.Key] = new DataEventObjectInfo(loadedObject, kvpRemove.Value.Properties);
					if (loadedObject != null)
						{
						SessionIdentityMap.UnregisterObject(session, loadedObject);
						}
					}
				}
			try
				{
				SendNotifyOfDataEvents(dataChangedCopy, subscription);
				}
			finally
				{
				// After notifying, even if a subscriber threw, each removed instance found in this
				// session is deleted there, provided the session is still connected.
				if (session.IsConnected)
					{
					foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in dataChangedCopy.ObjectsToRemove)
						{
						foreach (DataEventObjectInfo removedObject in kvp.Value.Values)
							{
							if (removedObject.Object != null)
								{
								session.Delete(removedObject.Object);
								}
							}
						}
					}
				}
			}
		/// <summary>
		/// Notifies in three tiers: Collections subscribers with the full event set, Collection
		/// subscribers once per changed class, and Object subscribers once per changed object.
		/// Every call is preceded by a ContainsSubscriber check.
		/// </summary>
		private void SendNotifyOfDataEvents(DataEventToCollectionsEventArgs dataChanged, Subscription subscription)
			{
			foreach (ISubscriberToCollections subscriber in subscription.ToCollections)
				{
				if (subscription.ContainsSubscriber(subscriber))
					{
					subscriber.DataEventToCollections(this, dataChanged);
					}
				}
			// The per-class work is skipped when the subscription has no Collection or Object
			// subscribers.
			if (((subscription.ToCollection.Count > 0) || (subscription.ToObject.Count > 0)))
				{
				HashSet<XPClassInfo> changedClasses = new HashSet<XPClassInfo>();
				foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in dataChanged.ObjectsToRemove)
					{
					changedClasses.Add(kvp.Key);
					}
				foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in dataChanged.ObjectsToUpdate)
					{
					changedClasses.Add(kvp.Key);
					}
				foreach (XPClassInfo classInfo in changedClasses)
					{
					DataEventToCollectionEventArgs classDataChanged = new DataEventToCollectionEventArgs
						{
						ClassInfo = classInfo,
						Source = dataChanged.Source,
						Sessions = dataChanged.Sessions
						};
					Dictionary<Int32, Tuple<DataEventObjectInfo, DataEventTypeEnum>> objectsToTraceSubscriber = new Dictionary<int, Tuple<DataEventObjectInfo, DataEventTypeEnum>>();
					if (dataChanged.ObjectsToUpdate.TryGetValue(classInfo, out Dictionary<Int32, DataEventObjectInfo> objects))
						{
						classDataChanged.ObjectsToUpdate = objects;
						if (subscription.ToObject.Count > 0)
							{
							foreach (KeyValuePair<Int32, DataEventObjectInfo> kvp in objects)
								{
								objectsToTraceSubscriber.Add(kvp.Key, new Tuple<DataEventObjectInfo, DataEventTypeEnum>(kvp.Value, DataEventTypeEnum.Update));
								}
							}
						}
					if (dataChanged.ObjectsToRemove.TryGetValue(classInfo, out objects))
						{
						classDataChanged.ObjectsToRemove = objects;
						if (subscription.ToObject.Count > 0)
							{
							foreach (KeyValuePair<int, DataEventObjectInfo> kvp in objects)
								{
								// An id both updated and removed is reported once with
								// Update|Remove, keeping the update's object info. Example: id 5
								// in both sets gives one event typed Update|Remove.
								if (objectsToTraceSubscriber.TryGetValue(kvp.Key, out Tuple<DataEventObjectInfo, DataEventTypeEnum> oldEvent))
									{
									objectsToTraceSubscriber[kvp.Key] = new Tuple<DataEventObjectInfo, DataEventTypeEnum>(oldEvent.Item1, oldEvent.Item2 | DataEventTypeEnum.Remove);
									}
								else
									{
									objectsToTraceSubscriber.Add(kvp.Key, new Tuple<DataEventObjectInfo, DataEventTypeEnum>(kvp.Value, DataEventTypeEnum.Remove));
									}
								}
							}
						}
					if (subscription.ToCollection.TryGetValue(classInfo, out HashSet<ISubscriberToCollection> toCollection))
						{
						foreach (ISubscriberToCollection subscriber in toCollection)
							{
							if (subscription.ContainsSubscriber(subscriber))
								{
								subscriber.DataEventToCollection(this, classDataChanged);
								}
							}
						}
					if ((objectsToTraceSubscriber.Count > 0) && subscription.ToObject.TryGetValue(classInfo, out HashSet<ISubscriberToObject> toObject))
						{
						foreach (ISubscriberToObject subscriber in toObject)
							{
							foreach (KeyValuePair<int, Tuple<DataEventObjectInfo, DataEventTypeEnum>> kvp in objectsToTraceSubscriber)
								{
								if (subscription.ContainsSubscriber(subscriber))
									{
									subscriber.DataEventToObject(this, new DataEventToObjectEventArgs(dataChanged.Source, classInfo, kvp.Value.Item2, kvp.Key, kvp.Value.Item1));
									}
								}
							}
						}
					}
				changedClasses.Clear();
				}
			}
		/// <summary>
		/// Returns true after processing; with throwOnError false any failure returns false and
		/// leaves the polling state as it was before the failed step.
		/// </summary>
		public Boolean SyncDataEvents(DataEventInfo assignDataEvent = null, Boolean throwOnError = false)
			{
			if (DataEventSession == null)
				{
				throw new InvalidOperationException();
				}
			try
				{
				List<KeyValuePair<String, Object>> expression = new List<KeyValuePair<String, Object>>();
				// Always bounds the query from below by the window start.
				expression.Add(new KeyValuePair<String, Object>("[Time] >= ?", DataEventStartTime));
				if (assignDataEvent != null)
					{
					if (assignDataEvent.LastTime.HasValue)
						{
						// With a caller-given last time, events later than that time plus 100 ms
						// are left for a later poll.
						expression.Add(new KeyValuePair<String, Object>("[Time] < ?", assignDataEvent.LastTime.Value.AddMilliseconds(100)));
						}
					}
				CriteriaOperator criteria = null;
				if (expression.Count > 0)
					{
					String strExpr = "";
					for (Int32 i = 0; i < expression.Count; i++)
						{
						if (i < expression.Count - 1)
							{
							strExpr = strExpr + expression[i].Key + " AND ";
							}
						else
							{
							strExpr = strExpr + expression[i].Key;
							}
						}
					// Joins the conditions with AND and binds their values in order, for example
					// "[Time] >= ? AND [Time] < ?".
					criteria = CriteriaOperator.Parse(strExpr, expression.Select(c => c.Value).ToArray());
					}
				XPClassInfo dbClassInfo = VspDataHelper.XpoDictionary.GetClassInfo(typeof(SPD.DbSystemDataEvent));
				// Drops the identity map before the query so event rows are read fresh rather than
				// served from earlier loads.
				DataEventSession.DropIdentityMap();
				SortingCollection sorting = new SortingCollection(new[] { new SortProperty("Time", DXT.Ascending) });
				// Sorts ascending by Time, so dataEventLastTime advances in time order.
				ICollection dataEvents = DataEventSession.GetObjects(dbClassInfo, criteria, sorting, 0, false, true);
				// Only tables mapped by classes from the same assembly as DbUser are tracked (the classes of the
				// dictionary the databases are made with). Events for any other table are ignored.
				Dictionary<string, XPClassInfo> tablesSpData = VspDataHelper.XpoDictionary.Classes
					.Cast<XPClassInfo>()
					.Where(c => c.TableName != null && c.ClassType.Assembly == typeof(SPD.DbUser).Assembly)
					.ToDictionary(c => c.TableName);

				Dictionary<string, Dictionary<int, SPD.DbSystemDataEvent>> dataEventLog = new Dictionary<string, Dictionary<int, SPD.DbSystemDataEvent>>();
				DateTime dataEventLastTime = DataEventLastTime;
				if (dataEvents.Count > 0)
					{
					foreach (SPD.DbSystemDataEvent dataEvent in dataEvents)
						{
						if (tablesSpData.ContainsKey(dataEvent.Key.TableId))
							{
							// An event is new unless the same table and object id was traced with
							// exactly the same Time. Example: an object traced at T-30s with an
							// unchanged row is skipped; a later write to it has a new Time and is
							// kept.
							if (!DataEventsTraced.TryGetValue(dataEvent.Key.TableId, out Dictionary<int, SPD.DbSystemDataEvent> cachedEvents) ||
								!cachedEvents.TryGetValue(dataEvent.Key.ObjectId, out SPD.DbSystemDataEvent cachedEvent) ||
								(dataEvent.Time != cachedEvent.Time))
								{
								if (!dataEventLog.TryGetValue(dataEvent.Key.TableId, out Dictionary<int, SPD.DbSystemDataEvent> tableEvents))
									{
									tableEvents = new Dictionary<int, SPD.DbSystemDataEvent>();
									dataEventLog.Add(dataEvent.Key.TableId, tableEvents);
									}
								tableEvents.Add(dataEvent.Key.ObjectId, dataEvent);
								if (dataEvent.Time > dataEventLastTime)
									{
									dataEventLastTime = dataEvent.Time;
									}
								}
							}
						}
					}
				dataEvents = null;
				if (dataEventLog.Count > 0)
					{
					VspLog.Default?.Write(VspLogMessageType.Trace, $"DB UPDATE. SyncDataEvents. Count: {dataEventLog.Values.SelectMany(it => it.Values).Count()}");
					Dictionary<Int32, DataEventObjectInfo> keyValuePairs;
					Dictionary<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> currentEventDict;
					Dictionary<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> currentEventDictToUpdate = new Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>();
					Dictionary<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> currentEventDictToRemove = new Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>();
					foreach (KeyValuePair<String, Dictionary<Int32, SPD.DbSystemDataEvent>> tableKvp in dataEventLog)
						{
						// Every key of dataEventLog came through the tablesSpData check, so this
						// lookup finds it.
						dbClassInfo = tablesSpData[tableKvp.Key];
						foreach (KeyValuePair<Int32, SPD.DbSystemDataEvent> eventKvp in tableKvp.Value)
							{
							// Operations equal to Remove go to the remove set; any other value
							// counts as an update.
							if (eventKvp.Value.Operation == (Int32)DataEventTypeEnum.Remove)
								{
								currentEventDict = currentEventDictToRemove;
								}
							else
								{
								currentEventDict = currentEventDictToUpdate;
								}
							if (!currentEventDict.TryGetValue(dbClassInfo, out keyValuePairs))
								{
								keyValuePairs = new Dictionary<Int32, DataEventObjectInfo>();
								currentEventDict.Add(dbClassInfo, keyValuePairs);
								}
							keyValuePairs.Add(eventKvp.Value.Key.ObjectId, DataEventObjectInfo.ParseFormDbSystemDataEvent(null, eventKvp.Value));
							}
						}
					currentEventDict = null;
					// Reloads updated rows before the cache drops removed ids and before
					// subscribers are notified.
					LoadUpdatedObjectsFromDb(currentEventDictToUpdate, 3);
					foreach (KeyValuePair<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> kvp in currentEventDictToRemove)
						{
						CachedDataStore.UnregisterObjectsById(kvp.Key.TableName, kvp.Value.Keys);
						}
					if (Subscriptions.Count > 0)
						{
						DataEventToCollectionsEventArgs dataChanged = new DataEventToCollectionsEventArgs();
						dataChanged.Source = DataEventSourceEnum.Remote;
						foreach (Session session in Subscriptions.Keys)
							{
							dataChanged.Sessions.Add(session);
							}
						dataChanged.ObjectsToUpdate = currentEventDictToUpdate;
						dataChanged.ObjectsToRemove = currentEventDictToRemove;
						// A Remote event goes to every subscribed session, including its own; a
						// copy of Subscriptions is passed so handlers may change the original.
						SendNotifyOfDataEvents(dataChanged, new Dictionary<Session, Subscription>(Subscriptions));
						}
					}
				// Moves the window forward before pruning, so the checks below use the new start.
				DataEventLastTime = dataEventLastTime;
				// Drops newly logged events that already fall before the new window start, and
				// tables left empty. Lists are copied first because the dictionaries change inside
				// the loops.
				foreach (KeyValuePair<String, Dictionary<Int32, SPD.DbSystemDataEvent>> tableKvp in new List<KeyValuePair<String, Dictionary<Int32, SPD.DbSystemDataEvent>>>(dataEventLog))
					{
					foreach (KeyValuePair<Int32, SPD.DbSystemDataEvent> eventKvp in new List<KeyValuePair<Int32, SPD.DbSystemDataEvent>>(tableKvp.Value))
						{
						if (eventKvp.Value.Time < DataEventStartTime)
							{
							tableKvp.Value.Remove(eventKvp.Value.Key.ObjectId);
							}
						}
					if (tableKvp.Value.Count == 0)
						{
						dataEventLog.Remove(tableKvp.Key);
						}
					}
				// Keeps previously traced events that are still inside the window without
				// overwriting newer entries, so they keep being skipped while the window still
				// returns them.
				foreach (KeyValuePair<String, Dictionary<Int32, SPD.DbSystemDataEvent>> tableKvp in DataEventsTraced)
					{
					Dictionary<Int32, SPD.DbSystemDataEvent> tablesTraced = null;
					foreach (KeyValuePair<Int32, SPD.DbSystemDataEvent> eventKvp in tableKvp.Value)
						{
						if (eventKvp.Value.Time >= DataEventStartTime)
							{
							if ((tablesTraced == null) && (!dataEventLog.TryGetValue(tableKvp.Key, out tablesTraced)))
								{
								tablesTraced = new Dictionary<Int32, SPD.DbSystemDataEvent>();
								dataEventLog.Add(tableKvp.Key, tablesTraced);
								}
							if (!tablesTraced.ContainsKey(eventKvp.Value.Key.ObjectId))
								{
								tablesTraced.Add(eventKvp.Value.Key.ObjectId, eventKvp.Value);
								}
							}
						}
					}
				DataEventsTraced.Clear();
				DataEventsTraced = dataEventLog;
				DataEventSession.DropIdentityMap();
				// A new DataEventInfo is published only when the last time changed; Age wraps from
				// UInt64.MaxValue back to 0.
				if (DataEvent.LastTime != DataEventLastTime)
					{
					DataEvent = new DataEventInfo(DataEvent.Age == UInt64.MaxValue ? 0UL : DataEvent.Age + 1, DataEventLastTime);
					}
				return true;
				}
			catch
				{
				if (throwOnError)
					{
					throw;
					}
				return false;
				}
			}
		/// <summary>
		/// Выполняет запрос на загрузку набора объектов, изменненых / удаленных во внешней сессии до tryCount раз.
		/// Параметры обязательные не проверяются!
		/// </summary>
		/// <param name="tryCount">Число попыток чтения с паузой 1с. между каждой.</param>
		private void LoadUpdatedObjectsFromDb(Dictionary<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> currentEventDictToUpdate, Int32 tryCount)
			{
			// Tries up to tryCount times with a one-second pause between tries. With 3: try,
			// pause, try, pause, try, then stop, so three attempts and two pauses at most.
			for (Int32 i = 0; !LoadUpdatedObjectsFromDb(currentEventDictToUpdate) && (++i < tryCount); )
				{
				VspThread.Sleep(1000, CancellationToken.None);
				}
			}
		/// <summary>
		/// Выполняет запрос на загрузку набора объектов, изменненых / удаленных во внешней сессии.
		/// Параметры обязательные не проверяются!
		/// </summary>
		private Boolean LoadUpdatedObjectsFromDb(Dictionary<XPClassInfo, Dictionary<Int32, DataEventObjectInfo>> currentEventDictToUpdate)
			{
			// An empty dictionary counts as success.
			if (currentEventDictToUpdate.Count > 0)
				{
				ObjectsQuery[] queries;
				// Only tables the cached store handles are queried, checked under its read lock;
				// the lock is released before the database is hit.
				using (LockTicket<Dictionary<String, CachedTable>> lockTicket = CachedDataStore.Tables.Locker.Read())
					{
					// One query per class: an IN filter on its key property over all changed ids.
					queries = currentEventDictToUpdate
						.Where(it => CachedDataStore.IsCachedTable(lockTicket, it.Key.TableName))
						.Select(c => new ObjectsQuery(c.Key, new InOperator(c.Key.KeyProperty.Name, c.Value.Keys), null, -1, null, true))
						.ToArray();
					}
				if (queries.Length > 0)
					{
					// Uses an unsubscribed session so this load raises no change events of its
					// own.
					using (Session session = CreateSession(false))
						{
						ICollection[] lists = session.ObjectLayer.LoadObjects(session, queries);
						if (queries.Length != lists.Length)
							{
							VspLog.Default?.Write(VspLogMessageType.Warning, $"DB UPDATE. Не удалось загрузить обновленные записи из базы данных");
							return false;
							}
						// Проверка результирующих коллекций, которые, по идее, должны содержать все запрашиваемые объекты 
						// Метод применен из тех соображений, что ORM не создает исключение при чтении объекта из таблицы, 
						// ключа которой нет в оперативном словаре базовой сессии.
						List<Tuple<String, Object>> objectsNotExists = null;
						for (Int32 i = 0; i < queries.Length; i++)
							{
							ObjectsQuery query = queries[i];
							// Collects the ids returned for the queried class only; any requested
							// id missing from them is logged, and false is returned so the caller
							// retries.
							HashSet<Object> objectKeys = lists[i].OfType<XPBaseObject>()
								.Where(it => it.ClassInfo == query.ClassInfo)
								.Select(it => it.ClassInfo.GetId(it))
								.ToHashSet();
							foreach (OperandValue value in ((InOperator)query.Criteria).Operands.Cast<OperandValue>())
								{
								if (!objectKeys.Contains(value.Value))
									{
									if (objectsNotExists == null)
										{
										objectsNotExists = new List<Tuple<String, Object>>();
										}
									objectsNotExists.Add(new Tuple<String, Object>(query.ClassInfo.TableName, value.Value));
									}
								}
							}
						if (objectsNotExists != null)
							{
							String objectsNotExistsDesc = String.Join("; ", objectsNotExists
								.GroupBy(it => it.Item1, it => it.Item2)
								.Select(it => $"{it.Key}: {String.Join(", ", it)}"));
							VspLog.Default?.Write(VspLogMessageType.Warning, $"DB UPDATE. Не удалось загрузить обновленные записи из базы данных.", objectsNotExistsDesc);
							return false;
							}
						}
					}
				}
			return true;
			}

		public String[] GetStorageTablesList(String dataSource, Boolean includeViews)
			{
			// Only the two literal data source names are accepted; anything else throws
			// ArgumentException.
			if ((dataSource != "{VSpDb:spdef}") && (dataSource != "{VSpDb:spbase}"))
				{
				throw new ArgumentException(nameof(dataSource));
				}
			return CachedDataStore.GetStorageTablesList(includeViews);
			}
		public Boolean ExistTable(String dataSource, XPClassInfo xpoClass)
			{
			if ((dataSource != "{VSpDb:spdef}") && (dataSource != "{VSpDb:spbase}"))
				{
				throw new ArgumentException(nameof(dataSource));
				}
			// Asks the store whether the class's table exists; the true argument tells
			// UpdateSchema not to create it when it is missing.
			return CachedDataStore.UpdateSchema(true, xpoClass.Table) != UpdateSchemaResult.FirstTableNotExists;
			}
		public Boolean CreateArchiveTableIfNotExists(String dataSource, XPClassInfo dbClassInfo, SystemMessageObjectTypeEnum objectType, PollDataTypeEnum pollDataType)
			{
			if ((dataSource != "{VSpDb:spdef}") && (dataSource != "{VSpDb:spbase}"))
				{
				throw new ArgumentException(nameof(dataSource));
				}
			return CachedDataStore.CreateArchiveTableIfNotExists(dbClassInfo, objectType, pollDataType);
			}
		public void DropTable(String dataSource, DBTable table)
			{
			// Only "{VSpDb:spbase}" is accepted here; "{VSpDb:spdef}" throws like any other name.
			switch (dataSource)
				{
				case "{VSpDb:spbase}": CachedDataStore.DropTable(table); break;
				default: throw new ArgumentException(nameof(dataSource));
				}
			}

		public Boolean AllowShrinkDatabase(String dataSource)
			{
			if ((dataSource != "{VSpDb:spdef}") && (dataSource != "{VSpDb:spbase}"))
				{
				throw new ArgumentException(nameof(dataSource));
				}
			return CachedDataStore.AllowShrinkDatabase();
			}

		public Boolean ShrinkDatabase(String dataSource)
			{
			if ((dataSource != "{VSpDb:spdef}") && (dataSource != "{VSpDb:spbase}"))
				{
				throw new ArgumentException(nameof(dataSource));
				}
			return CachedDataStore.ShrinkDatabase();
			}

		public Boolean IsOpened => CachedDataStore?.IsOpened ?? false;
		public Int32 CommandTimeOut { get => CachedDataStore.CommandTimeOut; set => CachedDataStore.CommandTimeOut = value; }

		/// <summary>
		/// Matches the per-session SendNotifyOfDataEvents overload so that call can be posted
		/// through ISynchronizeInvoke.BeginInvoke.
		/// </summary>
		public delegate void SendNotifyOfDataEventsHandler(DataEventToCollectionsEventArgs dataChanged, Session session, Subscription subscription);
		}
	}
