/*
 * Pairs a serial port name with an availability flag for display and sorting. Identity, hashing
 * and every comparison operator use only PortName through the private Compare method. The same
 * port with different availability therefore counts as equal.
 */
using System;

namespace ObvaTo.Data
{
	public class SerialPortInfo : IComparable
	{
		/// <summary>
		/// ToString appends this suffix when the port is not available.
		/// </summary>
		public const string NotExistsPostfix = " (н/д)";

		[Obsolete]
		public int Number => SerialPortHelper.GetSerialPortNumber(PortName).GetValueOrDefault();
		public string PortName { get; set; }
		public bool IsAvailable { get; set; }

		public SerialPortInfo(string portName, bool isAvailable = true)
		{
			PortName = portName;
			IsAvailable = isAvailable;
		}

		public override string ToString()
		{
			return IsAvailable ? PortName : PortName + NotExistsPostfix;
		}

		static int Compare(SerialPortInfo obj1, SerialPortInfo obj2)
		{
			// The same reference, including two nulls, gives 0; a single null sorts before any
			// instance.
			if (ReferenceEquals(obj1, obj2))
			{
				return 0;
			}

			if (obj1 is null)
			{
				return -1;
			}

			if (obj2 is null)
			{
				return 1;
			}

			// string.CompareTo is culture-sensitive, so the order follows the current culture.
			return obj1.PortName.CompareTo(obj2.PortName);
		}

		public override int GetHashCode()
		{
			return PortName.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is SerialPortInfo))
				return false;

			return Compare(this, (SerialPortInfo)obj) == 0;
		}

		public static bool operator ==(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) == 0;
		}

		public static bool operator !=(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) != 0;
		}

		public static bool operator <(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) < 0;
		}

		public static bool operator <=(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) <= 0;
		}

		public static bool operator >(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) > 0;
		}

		public static bool operator >=(SerialPortInfo left, SerialPortInfo right)
		{
			return Compare(left, right) >= 0;
		}

		public int CompareTo(object obj)
		{
			// A null or non-SerialPortInfo argument returns -1.
			if (!(obj is SerialPortInfo))
				return -1;

			return Compare(this, (SerialPortInfo)obj);
		}
	}
}
