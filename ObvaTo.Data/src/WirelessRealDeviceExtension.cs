/*
 * Holds a mask and a shift value exactly as given.
 */
namespace ObvaTo.Data
{
	public class WirelessRealDeviceExtension
	{
		public int Mask;
		public int Shift;

		public WirelessRealDeviceExtension(int mask, int shift)
		{
			Mask = mask;
			Shift = shift;
		}
	}
}
