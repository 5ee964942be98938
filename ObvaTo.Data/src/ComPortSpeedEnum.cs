/*
 * Serial baud rates whose values equal the rate, so (int)s9600 is 9600.
 */
namespace ObvaTo.Data
{
	public enum ComPortSpeedEnum
	{
		s1200 = 1200,
		s2400 = 2400,
		s4800 = 4800,
		s9600 = 9600,
		s19200 = 19200,
		s38400 = 38400,
		s57600 = 57600,
		s115200 = 115200
	}
}
