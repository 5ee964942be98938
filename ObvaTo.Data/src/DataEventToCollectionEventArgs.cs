/*
 * Event arguments for changes to one class: the sessions involved, plus objects to update and
 * objects to remove, each keyed by an int id. The constructor creates all three collections empty.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data;

public sealed class DataEventToCollectionEventArgs : EventArgs {
	#region - public
	public DataEventSourceEnum                         Source { get; set; }
	public HashSet<Session>                            Sessions { get; set; }
	public XPClassInfo                                 ClassInfo { get; set; }
	public Dictionary<int, DataEventObjectInfo>        ObjectsToUpdate { get; set; }
	public Dictionary<int, DataEventObjectInfo>        ObjectsToRemove { get; set; }

	public DataEventToCollectionEventArgs() {
		this.Sessions       = new HashSet<Session>();
		this.ObjectsToUpdate = new Dictionary<int, DataEventObjectInfo>();
		this.ObjectsToRemove = new Dictionary<int, DataEventObjectInfo>();
	}

	/// <summary>
	/// Clear empties only the three collections, so Source and ClassInfo keep their values when an
	/// instance is reused.
	/// </summary>
	public void Clear() {
		this.Sessions.Clear();
		this.ObjectsToUpdate.Clear();
		this.ObjectsToRemove.Clear();
	}
	#endregion
}
