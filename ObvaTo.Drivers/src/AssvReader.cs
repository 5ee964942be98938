/*
 * Serial reader that adds nothing to AsReader and inherits its request handling unchanged.
 */
using System.IO.Ports;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	public class AssvReader : AsReader
	{
		public AssvReader(): base()
		{
		}
	}
}
