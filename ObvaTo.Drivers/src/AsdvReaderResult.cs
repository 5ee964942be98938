/*
 * Result of reading an ASDV file: an error code, the loaded data as a memory stream, and the file
 * path. Only code in this assembly can set the values.
 */
using ObvaTo.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using ObvaTo;
using Timer = System.Timers.Timer;

namespace ObvaTo.Drivers
{
	public class AsdvReaderResult
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AsdvReaderResult()
		{
			// A new result reports a wrong file format until the reader sets another error.
			Error = ErrorEnum.WrongFormatFile;
		}

		public ErrorEnum Error { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
		public MemoryStream Stream { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
		public string FilePath { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
	}
}
