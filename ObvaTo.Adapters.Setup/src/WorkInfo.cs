/*
 * Carries everything one piece of work run through a DialCom needs: client, start data, reader,
 * port and adapter network settings, timeouts, the work type and file path, and the memory parts
 * to handle. The constructor links the dialog back to this object, so the DialCom and its WorkInfo
 * point to each other.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Services.Clients;

namespace ObvaTo.Adapters.Setup
{
	internal class WorkInfo
	{
		internal DialCom DialCom { get; set; }
		internal VspClient Client { get; set; }
		internal AdaptersStartData StartData { get; set; }
		internal AssvReader AssvReader { get; set; }
		internal string PortName { get; set; }
		internal ComPortSpeedEnum? PortSpeed { get; set; }
		internal int ListenPort { get; set; }
		internal string AdapterUrl { get; set; }
		internal int AdapterPort { get; set; }
		internal UInt32 TimeOut { get; set; }
		internal AssvDeviceTypeEnum DefaultAdapterType { get; set; }
		internal WorkTypeEnum WorkType { get; set; }
		internal string FilePath { get; set; }
		internal UInt32 WorkTime { get; set; }
		internal AssvSysInfo AdapterSysInfo { get; set; }
		/// <summary>
		/// Starts empty and cannot be replaced from outside; callers add parts to this same list.
		/// </summary>
		internal List<WorkInfoPart> Parts { get; private set; } = new List<WorkInfoPart>();
		internal WorkInfo(DialCom dialCom, AssvDeviceTypeEnum defaultAdapterType, WorkTypeEnum workType)
		{
			// The back-reference is set first; a null dialCom throws here before any property is
			// assigned.
			dialCom.Work = this;
			DialCom = dialCom;
			DefaultAdapterType = defaultAdapterType;
			WorkType = workType;
		}
	}

	/// <summary>
	/// Describes one range of a memory store, Offset and Length within Data; Message is left null
	/// by the constructor and set separately.
	/// </summary>
	internal class WorkInfoPart
	{
		internal MemoryStoreEnum Store { get; set; }
		internal byte[] Data { get; set; }
		internal int Offset { get; set; }
		internal int Length { get; set; }
		internal string Message { get; set; }
		internal WorkInfoPart(MemoryStoreEnum store, byte[] data, int offset, int length)
		{
			Store = store;
			Data = data;
			Offset = offset;
			Length = length;
		}
	}
}
