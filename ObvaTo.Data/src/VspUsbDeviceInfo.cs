/*
 * Identifies a USB device by vendor id, product id and serial number, and carries a display name.
 * It serializes to camelCase JSON through Newtonsoft.Json. Name takes no part in equality or
 * hashing.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data
{
	[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy)),
	 Obfuscation]
	public class VspUsbDeviceInfo : IEquatable<VspUsbDeviceInfo>
	{
		public int Vid { get; set; }
		public int Pid { get; set; }
		public string SerialNumber { get; set; }
		public string Name { get; set; }


		public override string ToString()
		{
			// For example, a device named "Port" with serial "A1" shows as "Port, A1". A blank
			// name is replaced by a placeholder, and a blank serial is dropped.
			var result = StringHelper.IsNullOrWhiteSpace(Name) ? "<Нет имени>" : Name;
			if (!StringHelper.IsNullOrWhiteSpace(SerialNumber))
			{
				result += ", " + SerialNumber;
			}

			return result;
		}


		public override bool Equals(object obj)
		{
			return obj is VspUsbDeviceInfo other && Equals(other);
		}


		public bool Equals(VspUsbDeviceInfo other)
		{
			return Vid == other.Vid && Pid == other.Pid && SerialNumber == other.SerialNumber;
		}


		public override int GetHashCode()
		{
			var result = Vid.GetHashCode() ^ Pid.GetHashCode();
			// Skipping a blank serial still keeps hashes equal for equal objects, because Equals
			// compares serials exactly.
			if (!StringHelper.IsNullOrWhiteSpace(SerialNumber))
			{
				result = result ^ SerialNumber.GetHashCode();
			}

			return result;
		}

		public string ToJson()
		{
			return JsonConvert.SerializeObject(this);
		}

		public static VspUsbDeviceInfo FromJson(string json)
		{
			return JsonConvert.DeserializeObject<VspUsbDeviceInfo>(json);
		}
	}
}
