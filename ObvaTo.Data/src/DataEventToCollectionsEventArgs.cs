/*
 * Event arguments for changes spanning several classes. Objects to update or remove are grouped
 * first by class info, then by int id. The constructor creates every collection empty, and Clear
 * empties them again, leaving Source unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data;

public sealed class DataEventToCollectionsEventArgs : EventArgs {
	#region - public
	public DataEventSourceEnum                                                                       Source { get; set; }
	public HashSet<Session>                                                                          Sessions { get; set; }
	public Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>          ObjectsToUpdate { get; set; }
	public Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>          ObjectsToRemove { get; set; }

	public DataEventToCollectionsEventArgs() {
		this.Sessions       = new HashSet<Session>();
		this.ObjectsToUpdate = new Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>();
		this.ObjectsToRemove = new Dictionary<XPClassInfo, Dictionary<int, DataEventObjectInfo>>();
	}

	public void Clear() {
		this.Sessions.Clear();
		this.ObjectsToUpdate.Clear();
		this.ObjectsToRemove.Clear();
	}

	/// <summary>
	/// Sums the inner entries across both maps. For example, updates holding 2 ids for class A and
	/// 1 for class B, plus removals holding 1 id for class A, give 4. An id present in both maps is
	/// counted twice.
	/// </summary>
	public int Count => (from it in this.ObjectsToUpdate
						 from it2 in it.Value
						 select it2).Count() + (from it in this.ObjectsToRemove
													from it2 in it.Value
													select it2).Count();
	#endregion
	#region - overrides
	/// <summary>
	/// Builds one line per class, with all removal lines before all update lines. Each line starts
	/// with "Remove: " or "Update: " and the table name, followed by that class's ids. The lines
	/// are joined with CR LF, so an empty instance gives an empty string.
	/// </summary>
	public override string ToString() {
		var items = new List<string>();
		foreach(var pair in this.ObjectsToRemove) {
			var sId = (from it in pair.Value.Keys select it.ToString()).ToList().Concat(", ", false);
			items.Add($"Remove: {pair.Key.TableName}: {sId}");
		}
		foreach(var pair in this.ObjectsToUpdate) {
			var sId = (from it in pair.Value.Keys select it.ToString()).ToList().Concat(", ", false);
			items.Add($"Update: {pair.Key.TableName}: {sId}");
		}
		return string.Join("\r\n", items);
	}
	#endregion
}
