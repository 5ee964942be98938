/*
 * Holds the state of one VKT-9 archive read. It keeps the archive description, a busy flag, an
 * optional start time, a task id, the list of pending archive requests, and the raw reply bytes,
 * grouped first by archive time stamp and then by an int key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObvaTo.Data;
using ObvaTo;
using System.IO.Compression;
using Timer = System.Timers.Timer;

namespace ObvaTo.Drivers
{
	internal class Vkt9ArchiveThread
	{
		/// <summary>
		/// ArchiveInfo, DriverBusy, StartTime and EquipTaskId have public setters inside the
		/// assembly, so any owner can replace or reset them during a read.
		/// </summary>
		internal Vkt9ArchiveInfo ArchiveInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal bool DriverBusy { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal DateTime? StartTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal int EquipTaskId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal List<Vkt9ArchiveRequestInfo> EquipTasks { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		internal Dictionary<ArchiveTimeStamp, Dictionary<int, byte[]>> Responses { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

		/// <summary>
		/// Both collections are created empty here, and their setters are private. Callers can add
		/// to them without null checks, and the same instances last for the object's lifetime.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Vkt9ArchiveThread()
		{
			ArchiveInfo = new Vkt9ArchiveInfo();
			EquipTasks = new List<Vkt9ArchiveRequestInfo>();
			Responses = new Dictionary<ArchiveTimeStamp, Dictionary<int, byte[]>>();
		}
	}
}
