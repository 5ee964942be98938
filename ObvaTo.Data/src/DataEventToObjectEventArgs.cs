/*
 * Event arguments for a change to a single object: its class, the event type, its int id and the
 * parsed object info. Every value except Source is fixed at construction; Source can still be
 * reassigned inside the assembly.
 */
using System;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data;

public sealed class DataEventToObjectEventArgs : EventArgs {
	#region - public
	public	DataEventSourceEnum         Source { get; internal set; }
	public	XPClassInfo				    ClassInfo { get; private set; }
	public	DataEventTypeEnum			EventType { get; private set; }
	public	int							Id { get; private set; }
	public	DataEventObjectInfo	ObjectInfo { get; private set; }
	#endregion
	#region - ctor
	public DataEventToObjectEventArgs(DataEventSourceEnum source, XPClassInfo classInfo, DataEventTypeEnum eventType, int id, DataEventObjectInfo changedObject) {
		this.Source     = source;
		this.ClassInfo  = classInfo;
		this.EventType  = eventType;
		this.Id         = id;
		this.ObjectInfo = changedObject;
	}
	#endregion
}
