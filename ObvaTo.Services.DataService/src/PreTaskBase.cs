/*
 * Holds a pending task's type, fixed once at construction, and a flag that callers can set to mark
 * it as a user task.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Concurrent;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService {
	internal class PreTaskBase {
		internal DsEquipTaskTypeEnum Type { get; private set; }
		internal bool IsUserTask { get; set; }

		internal PreTaskBase(DsEquipTaskTypeEnum type) {
			Type = type;
		}
	}
}
