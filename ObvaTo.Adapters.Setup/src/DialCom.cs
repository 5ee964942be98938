/*
 * Parses Intel HEX firmware files into one flash image and holds byte buffers for the adapter
 * memory areas. TranslateFileIntoLines decodes each line, keys data bytes by absolute address in a
 * sorted map, then copies them into one contiguous array. SetError keeps the first non-Ok error as
 * the result. BufferAdd grows a buffer and appends bytes to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Setup
{
	/// <summary>
	/// Обмен с адаптером: области памяти, прочитанные из адаптера, и разбор файлов прошивки.
	/// Обмен с самим устройством - в DialCom.Device.cs (stubs/AdapterDevice).
	/// </summary>
	internal partial class DialCom
	{
		// Тексты кодов журнала адаптера нигде не заданы: коды показываются как "Общая ошибка N".
		internal static readonly string[] tab_messages_assv = new string[0];
		internal static readonly string[] tab_messages_asev = new string[0];

		internal WorkInfo Work { get; set; }
		internal AdapterModel model;

		internal byte[] pStartCodeArea;
		internal byte[] pCodeArea;
		internal byte[] pEepromArea;
		internal byte[] pEepromKernArea;
		internal byte[] pEepromDrivArea;
		internal byte[] pEepromDrivAreaAssv20;
		internal byte[] pEeprom2DopArea;
		internal byte[] pEepromCounterArea;
		internal byte[] pEepromCounterCurrentValueArea;
		internal byte[] pEepromDopArea;

		/// <summary>
		/// Первая ошибка работы остаётся результатом: последующий Ok её не затирает.
		/// </summary>
		internal void SetError(VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e, ErrorEnum error)
		{
			// A result that is not an ErrorEnum, or that is Ok, counts as unset and is
			// overwritten.
			if (e.Args.Result is ErrorEnum current && current != ErrorEnum.Ok) return;
			e.Args.Result = error;
		}

		internal void BufferAdd(ref byte[] buffer, byte[] data, int count)
		{
			// A null buffer counts as empty, so the first call creates it with exactly count
			// bytes.
			var offset = buffer?.Length ?? 0;
			Array.Resize(ref buffer, offset + count);
			Array.Copy(data, 0, buffer, offset, count);
		}

		/// <summary>
		/// Читает файл прошивки в формате Intel HEX в один участок памяти: от младшего адреса до
		/// старшего, пропуски заполнены 0xFF.
		/// </summary>
		internal ValidateDataResult TranslateFileIntoLines(string fileName, out WorkInfoPart workInfoPart)
		{
			workInfoPart = null;
			if (!File.Exists(fileName)) return new ValidateDataResult($"Не удалось найти файл - \"{fileName}\".", MessageBoxIcon.Warning);
			var data = new SortedDictionary<int, byte>();
			int baseAddress = 0;
			foreach (var rawLine in File.ReadAllLines(fileName))
			{
				var line = rawLine.Trim();
				if (line.Length == 0) continue;
				byte[] record;
				try
				{
					// A record is ':' followed by hex pairs, so a valid line always has an odd
					// length.
					if (line[0] != ':' || line.Length % 2 == 0) throw new FormatException();
					record = new byte[(line.Length - 1) / 2];
					for (int i = 0; i < record.Length; i++) record[i] = byte.Parse(line.Substring(1 + i * 2, 2), NumberStyles.HexNumber);
				}
				catch (FormatException)
				{
					return new ValidateDataResult($"Ошибка формата файла - \"{fileName}\".", MessageBoxIcon.Warning);
				}
				byte sum = 0;
				foreach (var b in record) sum += b;
				// The five extra bytes are count, two address bytes, type and checksum, so a
				// record with 2 data bytes is 7 bytes long. All bytes must sum to zero modulo 256.
				if (record.Length < 5 || record[0] + 5 != record.Length || sum != 0)
					return new ValidateDataResult($"Ошибка формата файла - \"{fileName}\".", MessageBoxIcon.Warning);
				int address = (record[1] << 8) | record[2];
				switch (record[3])
				{
					// Data bytes land at base plus record address. A later record for the same
					// address overwrites an earlier one.
					case 0: for (int i = 0; i < record[0]; i++) data[baseAddress + address + i] = record[4 + i]; break;
					case 1: break;
					// The segment value is multiplied by 16, so 0x1000 gives base 0x10000.
					case 2: baseAddress = ((record[4] << 8) | record[5]) << 4; break;
					case 4: baseAddress = ((record[4] << 8) | record[5]) << 16; break;
				}
			}
			if (data.Count == 0) return new ValidateDataResult($"Ошибка формата файла - \"{fileName}\".", MessageBoxIcon.Warning);
			int first = -1, last = 0;
			// Keys come in ascending order, so first is the lowest address and last is the
			// highest.
			foreach (var address in data.Keys) { if (first < 0) first = address; last = address; }
			// Data at 0x100 and 0x103 gives a 4-byte image whose two middle bytes stay 0xFF.
			var image = new byte[last - first + 1];
			for (int i = 0; i < image.Length; i++) image[i] = 0xFF;
			foreach (var c in data) image[c.Key - first] = c.Value;
			workInfoPart = new WorkInfoPart(MemoryStoreEnum.Flash, image, first, image.Length);
			return new ValidateDataResult(true);
		}
	}
}
