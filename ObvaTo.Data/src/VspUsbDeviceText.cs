/*
 * Pairs a VspUsbDeviceInfo with its display text for lists and serializes both as camelCase JSON.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data
{
	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy)),
	 Obfuscation]
	public class VspUsbDeviceText
	{
		const string NotExistsPostfix = " (н/д)";

		public string Text { get; set; }
		public VspUsbDeviceInfo VspUsbDevice { get; set; }


		public override string ToString()
		{
			return Text;
		}


		public VspUsbDeviceText()
		{
		}


		/// <summary>
		/// Text is taken once from the device's ToString, with a suffix added when notExist is
		/// true. Later changes to the device do not update it.
		/// </summary>
		public VspUsbDeviceText(VspUsbDeviceInfo vspUsbDevice, bool notExist = false)
		{
			VspUsbDevice = vspUsbDevice;
			Text = vspUsbDevice.ToString();
			if (notExist)
			{
				Text += NotExistsPostfix;
			}
		}
	}
}
