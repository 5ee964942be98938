namespace ObvaTo.Data
{
	/// <summary>
	/// Unknown is -1 so the remaining modes keep implicit values from 0 upward; inserting a member
	/// shifts every later value.
	/// </summary>
	public enum AdapterModeEnum
	{
		Unknown = -1,
		Load,
		Test,
		TestSignal,
		Modem,
		Work,
		MainAbend,
		Ready,
		// Members used by other parts
		Assv2 = 7, GsmModem, Invalid, Normal, Sp5, Urovmer,
	}
}
