/*
 * Holds the cache state for one table: rows keyed by an object key, a set of removed keys, and
 * named groups that each pair a member description and an index with a set of distinct field
 * values. The constructors create every collection empty, and SelectFields is initialized inline,
 * so callers never meet null collections.
 */
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data;

/// <summary>
/// A HashSet is used for FieldValues, so adding the same value twice keeps one entry.
/// </summary>
internal class CachedObjectGroup {
	#region - public
	internal int                                     Index      { get; private set; }
	internal XPMemberInfo                            FieldInfo  { get; private set; }
	internal HashSet<object>                         FieldValues { get; private set; }
	#endregion
	#region - ctor
	internal CachedObjectGroup(XPMemberInfo memberInfo, int index) {
		this.Index      = index;
		this.FieldInfo  = memberInfo;
		this.FieldValues = new HashSet<object>();
	}
	#endregion
}

public class CachedTable {
	#region - public
	public XPClassInfo ClassInfo { get; internal set; }

	public CachedTableBehavior Behavior { get; internal set; }

	public int Priority { get; internal set; }

	public bool ForceSelectAllFields { get; internal set; }

	internal List<CachedTableField> SelectFields { get; private set; } = new List<CachedTableField>();

	/// <summary>
	/// This is a plain field with no initializer, so it reads false until code sets it.
	/// </summary>
	internal bool AllWasFilled;

	internal Dictionary<string, CachedObjectGroup>         GroupObjects { get; private set; }

	internal Dictionary<object, SelectStatementResultRow>    Objects { get; private set; }

	internal HashSet<object>                                 KeysRemoved { get; private set; }
	#endregion
	#region - ctor
	internal CachedTable() {
		this.Objects     = new Dictionary<object, SelectStatementResultRow>();
		this.KeysRemoved = new HashSet<object>();
		this.GroupObjects = new Dictionary<string, CachedObjectGroup>();
	}
	#endregion
}
