// Stand-in for the GsmComm PDU converter (not the vendor's code): splitting a long text into concatenated SMS-SUBMIT parts.
using System;
using System.Collections.Generic;

namespace GsmComm.PduConverter.SmartMessaging
{
	public static class SmartMessageFactory
	{
		private static int reference;

		/// <summary>
		/// Текст одним сообщением, если помещается (70 знаков UCS2 / 160 септетов), иначе частями
		/// с заголовком сцепления (UDH 00 03 ссылка, всего, номер): 67 знаков UCS2 / 153 септета на часть.
		/// </summary>
		public static SmsSubmitPdu[] CreateConcatTextMessage(string userDataText, bool unicode, string destinationAddress)
		{
			int single = unicode ? 70 : 160, part = unicode ? 67 : 153;
			if (Length(userDataText, unicode) <= single)
				return new[] { new SmsSubmitPdu(userDataText, destinationAddress, unicode) };

			var parts = new List<string>();
			int start = 0;
			while (start < userDataText.Length)
			{
				int count = 0;
				while (start + count < userDataText.Length && Length(userDataText.Substring(start, count + 1), unicode) <= part)
					count++;
				parts.Add(userDataText.Substring(start, count));
				start += count;
			}
			if (parts.Count > 255)
				throw new ArgumentException("Текст слишком длинный для сцепленного сообщения.", nameof(userDataText));
			byte refNumber = (byte)(++reference & 0xFF);
			var result = new SmsSubmitPdu[parts.Count];
			for (int i = 0; i < parts.Count; i++)
				result[i] = new SmsSubmitPdu(parts[i], destinationAddress, unicode, new byte[] { 0x00, 0x03, refNumber, (byte)parts.Count, (byte)(i + 1) });
			return result;
		}

		private static int Length(string text, bool unicode) => unicode ? text.Length : Gsm7.Encode(text).Length;
	}
}
