/*
 * Describes one Tmk device command: its name, a function number, the request byte sent, and
 * whether the frame carries a checksum. Each value is fixed when the object is built.
 */
using ObvaTo.Data;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using ObvaTo;
using Timer = System.Timers.Timer;

namespace ObvaTo.Drivers.Drivers.Tmk
{
	public class TmkCommand
	{
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public int FunctionNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public byte Request { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		/// <summary>
		/// если есть CRC или LRC, то ставим true
		/// </summary>
		public bool IsCRCHave { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// The private setters mean these values can't be changed after this constructor runs, so a
		/// command can be shared between requests without risk of change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TmkCommand(string name, int functionNumber, byte request, bool isCRCHave)
		{
			this.Name = name;
			this.FunctionNumber = functionNumber;
			this.Request = request;
			this.IsCRCHave = isCRCHave;
		}
	}
}
