/*
 * Keeps subscribers in three groups: subscribers to all collections, and per-class sets of
 * collection subscribers and object subscribers. A subscriber can sit in several groups and under
 * several classes, because each method tests it against every group it is assignable to.
 * ContainsSubscriber, DeleteSubscriber and GetSubscribers all walk the groups in the same order.
 */
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data;

public class Subscription {
	#region - public
	public HashSet<ISubscriberToCollections>													ToCollections { get; private set; }
	public Dictionary<XPClassInfo, HashSet<ISubscriberToCollection>>							ToCollection { get; private set; }
	public Dictionary<XPClassInfo, HashSet<ISubscriberToObject>>								ToObject { get; private set; }
	#endregion
	#region - ctor
	public Subscription() {
		this.ToCollections = new HashSet<ISubscriberToCollections>();
		this.ToCollection   = new Dictionary<XPClassInfo, HashSet<ISubscriberToCollection>>();
		this.ToObject      = new Dictionary<XPClassInfo, HashSet<ISubscriberToObject>>();
	}
	#endregion
	public bool ContainsSubscriber(ISubscriber subscriber) {
		// A disposed subscriber is reported as absent even if it is still stored in a set.
		if(subscriber.IsDisposed) {
			return false;
		}
		if(subscriber.IsAssignableTo(typeof(ISubscriberToCollections)) && this.ToCollections.Contains((ISubscriberToCollections)subscriber)) {
			return true;
		}
		if(subscriber.IsAssignableTo(typeof(ISubscriberToCollection))) {
			foreach(var pair in this.ToCollection) {
				if(pair.Value.Contains((ISubscriberToCollection)subscriber)) {
					return true;
				}
			}
		}
		if(subscriber.IsAssignableTo(typeof(ISubscriberToObject))) {
			foreach(var pair in this.ToObject) {
				if(pair.Value.Contains((ISubscriberToObject)subscriber)) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Removes the subscriber from every class set but leaves empty sets and their class keys in
	/// place. Unlike ContainsSubscriber, this does not check IsDisposed.
	/// </summary>
	public void DeleteSubscriber(ISubscriber subscriber) {
		if(subscriber.IsAssignableTo(typeof(ISubscriberToCollections))) {
			this.ToCollections.Remove((ISubscriberToCollections)subscriber);
		}
		if(subscriber.IsAssignableTo(typeof(ISubscriberToCollection))) {
			foreach(var pair in this.ToCollection) {
				pair.Value.Remove((ISubscriberToCollection)subscriber);
			}
		}
		if(subscriber.IsAssignableTo(typeof(ISubscriberToObject))) {
			foreach(var pair in this.ToObject) {
				pair.Value.Remove((ISubscriberToObject)subscriber);
			}
		}
	}
	/// <summary>
	/// Returns a new set, so a subscriber stored under several classes or groups appears once, and
	/// changing the result does not change the registry.
	/// </summary>
	public HashSet<ISubscriber> GetSubscribers() {
		var result = new HashSet<ISubscriber>();
		result.AddRange(this.ToCollections);
		this.ToCollection.Values.ForEach(it => result.AddRange(it));
		this.ToObject.Values.ForEach(it => result.AddRange(it));
		return result;
	}
}
