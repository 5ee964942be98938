// Stand-in for the GsmComm PDU converter (not the vendor's code): SMS-SUBMIT / SMS-DELIVER PDUs after 3GPP TS 23.040 and 23.038.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GsmComm.PduConverter
{
	/// <summary>
	/// Время центра SMS (7 полуоктетов: год, месяц, день, час, минута, секунда, пояс в четвертях часа)
	/// </summary>
	public class SmsTimestamp
	{
		public DateTime DateTime { get; }
		public int TimeZoneQuarters { get; }

		public SmsTimestamp(DateTime dateTime, int timeZoneQuarters)
		{
			DateTime = dateTime;
			TimeZoneQuarters = timeZoneQuarters;
		}

		public override string ToString() => DateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Общая часть PDU: кодировка, данные пользователя (с заголовком UDH или без него)
	/// </summary>
	public abstract class SmsPdu
	{
		public const byte DcsGsm7 = 0x00, Dcs8Bit = 0x04, DcsUcs2 = 0x08;

		/// <summary>Адрес центра SMS ("" - центр по умолчанию)</summary>
		public string SmscAddress { get; set; } = string.Empty;
		public byte ProtocolID { get; set; }
		public byte DataCodingScheme { get; set; }
		/// <summary>TP-UDL: септеты для 7-битной кодировки, иначе октеты (вместе с заголовком)</summary>
		public byte UserDataLength { get; protected set; }
		/// <summary>TP-UD как есть (вместе с заголовком)</summary>
		public byte[] UserData { get; protected set; } = new byte[0];
		/// <summary>Заголовок данных пользователя (UDH) или null</summary>
		public byte[] UserDataHeader { get; protected set; }

		protected bool IsUcs2 => (DataCodingScheme & 0x0C) == DcsUcs2;
		protected bool Is8Bit => (DataCodingScheme & 0x0C) == Dcs8Bit;

		/// <summary>Текст сообщения без заголовка UDH</summary>
		public string UserDataText
		{
			get
			{
				int headerOctets = UserDataHeader == null ? 0 : UserDataHeader.Length + 1;
				if (IsUcs2)
					return Encoding.BigEndianUnicode.GetString(UserData, headerOctets, UserData.Length - headerOctets);
				if (Is8Bit)
					return new string(UserData.Skip(headerOctets).Select(b => (char)b).ToArray());
				int headerSeptets = (headerOctets * 8 + 6) / 7;
				return Gsm7.Decode(Gsm7.Unpack(UserData, UserDataLength).Skip(headerSeptets).ToArray());
			}
		}

		/// <summary>Задать текст: UCS2 или 7-битная кодировка; header - UDH без байта длины</summary>
		protected void SetUserData(string text, bool unicode, byte[] header)
		{
			UserDataHeader = header;
			var udh = header == null ? new byte[0] : new[] { (byte)header.Length }.Concat(header).ToArray();
			if (unicode)
			{
				DataCodingScheme = DcsUcs2;
				UserData = udh.Concat(Encoding.BigEndianUnicode.GetBytes(text)).ToArray();
				UserDataLength = (byte)UserData.Length;
			}
			else
			{
				DataCodingScheme = DcsGsm7;
				int fill = udh.Length == 0 ? 0 : (7 - udh.Length * 8 % 7) % 7;
				var septets = Gsm7.Encode(text);
				var bits = new List<bool>();
				foreach (var b in udh)
					for (int i = 0; i < 8; i++) bits.Add((b >> i & 1) != 0);
				for (int i = 0; i < fill; i++) bits.Add(false);
				foreach (var s in septets)
					for (int i = 0; i < 7; i++) bits.Add((s >> i & 1) != 0);
				UserData = Gsm7.PackBits(bits);
				UserDataLength = (byte)((udh.Length * 8 + fill) / 7 + septets.Length);
			}
		}

		/// <summary>Длина TPDU в октетах (без адреса центра SMS), как её ждёт AT+CMGS</summary>
		public int ActualLength => EncodeTpdu().Length;

		protected abstract byte[] EncodeTpdu();

		/// <summary>PDU шестнадцатеричной строкой вместе с адресом центра SMS</summary>
		public override string ToString()
		{
			return Hex(EncodeSmsc(SmscAddress)) + Hex(EncodeTpdu());
		}

		#region Кодирование полей

		internal static string Hex(IEnumerable<byte> bytes) => string.Concat(bytes.Select(b => b.ToString("X2")));

		internal static byte[] FromHex(string hex)
		{
			var result = new byte[hex.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return result;
		}

		private static byte[] Semi(string digits)
		{
			if (digits.Length % 2 != 0) digits += "F";
			var result = new byte[digits.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = (byte)(Convert.ToInt32(digits[2 * i + 1].ToString(), 16) << 4 | Convert.ToInt32(digits[2 * i].ToString(), 16));
			return result;
		}

		private static string Unsemi(byte[] data, int offset, int count) =>
			string.Concat(data.Skip(offset).Take(count).Select(b => ((b & 0x0F).ToString("X") + (b >> 4).ToString("X")))).TrimEnd('F');

		/// <summary>Адрес отправителя/получателя: число цифр, тип (0x91 - международный), цифры полуоктетами</summary>
		internal static byte[] EncodeAddress(string number)
		{
			bool international = number.StartsWith("+");
			string digits = number.TrimStart('+');
			return new[] { (byte)digits.Length, international ? (byte)0x91 : (byte)0x81 }.Concat(Semi(digits)).ToArray();
		}

		internal static string DecodeAddress(byte[] data, ref int pos)
		{
			int digits = data[pos++];
			byte type = data[pos++];
			int octets = (digits + 1) / 2;
			string result = (type & 0x70) == 0x50
				? Gsm7.Decode(Gsm7.Unpack(data.Skip(pos).Take(octets).ToArray(), digits * 4 / 7))
				: ((type & 0x70) == 0x10 ? "+" : "") + Unsemi(data, pos, octets);
			pos += octets;
			return result;
		}

		private static byte[] EncodeSmsc(string address)
		{
			if (string.IsNullOrEmpty(address))
				return new byte[] { 0 };
			var a = EncodeAddress(address);
			return new[] { (byte)(a.Length - 1) }.Concat(a.Skip(1)).ToArray();
		}

		/// <summary>Разбор PDU: пропуск адреса центра SMS (если есть), проверка длины TPDU</summary>
		internal static byte[] GetTpdu(string pdu, bool includesSmscData, int actualLength, out string smsc)
		{
			var data = FromHex(pdu);
			smsc = string.Empty;
			int pos = 0;
			if (includesSmscData)
			{
				int len = data[0];
				if (len > 0)
				{
					var type = data[1];
					smsc = ((type & 0x70) == 0x10 ? "+" : "") + Unsemi(data, 2, len - 1);
				}
				pos = len + 1;
			}
			if (actualLength > 0 && data.Length - pos != actualLength)
				throw new ArgumentException("Длина PDU не совпадает с указанной.", nameof(pdu));
			return data.Skip(pos).ToArray();
		}

		internal void ReadUserData(byte[] tpdu, int pos, bool hasHeader)
		{
			UserDataLength = tpdu[pos++];
			int octets = IsUcs2 || Is8Bit ? UserDataLength : (UserDataLength * 7 + 7) / 8;
			if (pos + octets > tpdu.Length)
				throw new ArgumentException("Данные пользователя короче заявленных.");
			UserData = tpdu.Skip(pos).Take(octets).ToArray();
			UserDataHeader = hasHeader && octets > 0 ? UserData.Skip(1).Take(UserData[0]).ToArray() : null;
		}

		internal static SmsTimestamp DecodeTimestamp(byte[] data, int pos)
		{
			int Bcd(int i) => (data[pos + i] & 0x0F) * 10 + (data[pos + i] >> 4);
			int tz = (data[pos + 6] & 0x07) * 10 + (data[pos + 6] >> 4);
			if ((data[pos + 6] & 0x08) != 0) tz = -tz;
			return new SmsTimestamp(new DateTime(2000 + Bcd(0), Bcd(1), Bcd(2), Bcd(3), Bcd(4), Bcd(5)), tz);
		}

		#endregion
	}

	/// <summary>Входящее сообщение (от центра SMS к телефону)</summary>
	public abstract class IncomingSmsPdu : SmsPdu
	{
		/// <summary>Разбор входящего PDU (поддерживается SMS-DELIVER)</summary>
		public static IncomingSmsPdu Decode(string pdu, bool includesSmscData, int actualLength)
		{
			var tpdu = GetTpdu(pdu, includesSmscData, actualLength, out var smsc);
			// Only SMS-DELIVER is decoded here: a first octet whose low two bits are not zero
			// throws. GsmComm's decoder also turns SMS-STATUS-REPORT and SMS-SUBMIT-REPORT PDUs
			// into their own PDU classes.
			if ((tpdu[0] & 0x03) != 0x00)
				throw new NotSupportedException("Тип входящего сообщения не поддерживается.");
			var result = new SmsDeliverPdu { SmscAddress = smsc };
			result.Read(tpdu);
			return result;
		}

		public static IncomingSmsPdu Decode(string pdu, bool includesSmscData) => Decode(pdu, includesSmscData, -1);
	}

	/// <summary>Исходящее сообщение (от телефона к центру SMS)</summary>
	public abstract class OutgoingSmsPdu : SmsPdu
	{
		/// <summary>Разбор исходящего PDU (поддерживается SMS-SUBMIT)</summary>
		public static OutgoingSmsPdu Decode(string pdu, bool includesSmscData, int actualLength)
		{
			var tpdu = GetTpdu(pdu, includesSmscData, actualLength, out var smsc);
			if ((tpdu[0] & 0x03) != 0x01)
				throw new NotSupportedException("Тип исходящего сообщения не поддерживается.");
			var result = new SmsSubmitPdu { SmscAddress = smsc };
			result.Read(tpdu);
			return result;
		}

		public static OutgoingSmsPdu Decode(string pdu, bool includesSmscData) => Decode(pdu, includesSmscData, -1);
	}

	/// <summary>SMS-DELIVER: отправитель, время центра SMS, текст</summary>
	public class SmsDeliverPdu : IncomingSmsPdu
	{
		public string OriginatingAddress { get; set; } = string.Empty;
		public SmsTimestamp SCTimestamp { get; private set; }
		private byte firstOctet = 0x04;

		public SmsDeliverPdu() { }

		public SmsDeliverPdu(string text, bool unicode, string originatingAddress, DateTime timestamp)
		{
			OriginatingAddress = originatingAddress;
			SCTimestamp = new SmsTimestamp(timestamp, 0);
			SetUserData(text, unicode, null);
		}

		internal void Read(byte[] tpdu)
		{
			int pos = 0;
			firstOctet = tpdu[pos++];
			OriginatingAddress = DecodeAddress(tpdu, ref pos);
			ProtocolID = tpdu[pos++];
			DataCodingScheme = tpdu[pos++];
			SCTimestamp = DecodeTimestamp(tpdu, pos);
			pos += 7;
			ReadUserData(tpdu, pos, (firstOctet & 0x40) != 0);
		}

		protected override byte[] EncodeTpdu()
		{
			var t = SCTimestamp.DateTime;
			byte Bcd(int v) => (byte)(v % 10 << 4 | v / 10 % 10);
			var result = new List<byte> { (byte)(firstOctet | (UserDataHeader != null ? 0x40 : 0)) };
			result.AddRange(EncodeAddress(OriginatingAddress));
			result.Add(ProtocolID);
			result.Add(DataCodingScheme);
			result.AddRange(new[] { Bcd(t.Year % 100), Bcd(t.Month), Bcd(t.Day), Bcd(t.Hour), Bcd(t.Minute), Bcd(t.Second), Bcd(SCTimestamp.TimeZoneQuarters) });
			result.Add(UserDataLength);
			result.AddRange(UserData);
			return result.ToArray();
		}
	}

	/// <summary>SMS-SUBMIT: получатель, срок хранения (относительный), текст</summary>
	public class SmsSubmitPdu : OutgoingSmsPdu
	{
		public string DestinationAddress { get; set; } = string.Empty;
		public byte MessageReference { get; set; }
		/// <summary>Относительный срок хранения (TP-VP), null - не указан</summary>
		public byte? ValidityPeriod { get; set; } = 0xA7; // 24 часа

		public SmsSubmitPdu() { }

		public SmsSubmitPdu(string text, string destinationAddress, bool unicode) : this(text, destinationAddress, unicode, null) { }

		internal SmsSubmitPdu(string text, string destinationAddress, bool unicode, byte[] header)
		{
			DestinationAddress = destinationAddress;
			SetUserData(text, unicode, header);
		}

		internal void Read(byte[] tpdu)
		{
			int pos = 0;
			byte firstOctet = tpdu[pos++];
			MessageReference = tpdu[pos++];
			DestinationAddress = DecodeAddress(tpdu, ref pos);
			ProtocolID = tpdu[pos++];
			DataCodingScheme = tpdu[pos++];
			switch (firstOctet >> 3 & 0x03)
			{
				case 0: ValidityPeriod = null; break;
				case 2: ValidityPeriod = tpdu[pos++]; break;
				// An absolute or enhanced validity period is skipped as 7 octets and read back as
				// null, so it is lost on decode. GsmComm keeps a validity period as an object that
				// can hold these formats, not as a single relative byte.
				default: ValidityPeriod = null; pos += 7; break;
			}
			ReadUserData(tpdu, pos, (firstOctet & 0x40) != 0);
		}

		protected override byte[] EncodeTpdu()
		{
			byte firstOctet = (byte)(0x01 | (ValidityPeriod != null ? 0x10 : 0) | (UserDataHeader != null ? 0x40 : 0));
			var result = new List<byte> { firstOctet, MessageReference };
			result.AddRange(EncodeAddress(DestinationAddress));
			result.Add(ProtocolID);
			result.Add(DataCodingScheme);
			if (ValidityPeriod != null)
				result.Add(ValidityPeriod.Value);
			result.Add(UserDataLength);
			result.AddRange(UserData);
			return result.ToArray();
		}
	}

	/// <summary>
	/// Стандартный 7-битный алфавит GSM (23.038) с таблицей расширения и упаковка септетов
	/// </summary>
	internal static class Gsm7
	{
		private const string Basic =
			"@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\u001bÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?" +
			"¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
		private const string ExtChars = "\f^{}\\[~]|€";
		private static readonly byte[] ExtCodes = { 0x0A, 0x14, 0x28, 0x29, 0x2F, 0x3C, 0x3D, 0x3E, 0x40, 0x65 };

		internal static byte[] Encode(string text)
		{
			var result = new List<byte>();
			foreach (char c in text)
			{
				int i = Basic.IndexOf(c);
				if (i >= 0 && c != '\u001b')
					result.Add((byte)i);
				else if ((i = ExtChars.IndexOf(c)) >= 0)
				{
					result.Add(0x1B);
					result.Add(ExtCodes[i]);
				}
				else
					result.Add(0x3F); // '?'
			}
			return result.ToArray();
		}

		internal static string Decode(byte[] septets)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < septets.Length; i++)
			{
				if (septets[i] == 0x1B && i + 1 < septets.Length)
				{
					int e = Array.IndexOf(ExtCodes, septets[++i]);
					sb.Append(e >= 0 ? ExtChars[e] : ' ');
				}
				else
					sb.Append(Basic[septets[i] & 0x7F]);
			}
			return sb.ToString();
		}

		internal static byte[] Unpack(byte[] data, int septetCount)
		{
			var result = new byte[septetCount];
			for (int i = 0; i < septetCount; i++)
			{
				int bit = i * 7, value = 0;
				for (int j = 0; j < 7; j++, bit++)
					if (bit / 8 < data.Length && (data[bit / 8] >> (bit % 8) & 1) != 0)
						value |= 1 << j;
				result[i] = (byte)value;
			}
			return result;
		}

		internal static byte[] PackBits(List<bool> bits)
		{
			var result = new byte[(bits.Count + 7) / 8];
			for (int i = 0; i < bits.Count; i++)
				if (bits[i]) result[i / 8] |= (byte)(1 << (i % 8));
			return result;
		}
	}
}
