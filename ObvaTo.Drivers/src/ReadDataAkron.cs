/*
 * Plain mutable holder for archive-reading state: record counts, indices and timestamps, search
 * indices, and the last response text and bytes, all public except Stage.
 */
using System;

namespace ObvaTo.Drivers
{
	public class ReadDataAkron
	{
		public DateTime firstRecordDateTime;
		public DateTime DeviceTime;
		public int lastRecord;
		public DateTime lastRecordDateTime;
		public int oldRecord;
		public DateTime oldRecordDateTime;
		public int totalRecord;

		
		public int offset;

		public int ArchiveStage;
		public int SearchAlgorithm;
		public short SearchIndex;
		public short LeftIndex;
		public short RightIndex;
		public string response;
		public byte[] ReceivedBuffer;
		private int Stage { get; }
		/// <summary>
		/// Stage is fixed here, since its property has no setter.
		/// </summary>
		public ReadDataAkron(int Stage)
		{
			this.Stage = Stage;
		}
	}
}
