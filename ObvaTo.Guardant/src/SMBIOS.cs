/*
 * Reads the raw SMBIOS firmware table through GetSystemFirmwareTable and extracts the baseboard's
 * manufacturer, product and serial number. Collect calls the API twice: first with no buffer to
 * learn the size, then to fill a buffer of that size. It walks the structures one by one until it
 * finds the first baseboard record, meets a type 127 record, or runs out of data. Any failure
 * returns null, while a table with no baseboard record gives an object whose Board is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ObvaTo.Guardant
{
    /// <summary>
    /// Сведения SMBIOS (Windows): системная плата из таблицы прошивки 'RSMB'
    /// </summary>
    internal sealed class SMBIOS
    {
        internal sealed class BoardInfo
        {
            internal string ManufacturerName { get; set; }
            internal string ProductName { get; set; }
            internal string SerialNumber { get; set; }
        }

        internal BoardInfo Board { get; private set; }

        [DllImport("kernel32.dll")]
        private static extern uint GetSystemFirmwareTable(uint firmwareTableProviderSignature, uint firmwareTableId, byte[] firmwareTableBuffer, uint bufferSize);

        /// <summary>
        /// Возвращает null, если таблицу прочитать не удалось
        /// </summary>
        internal static SMBIOS Collect()
        {
            try
            {
                const uint rsmb = 0x52534D42; // 'RSMB'
                var size = GetSystemFirmwareTable(rsmb, 0, null, 0);
                // A zero size means the table could not be obtained.
                if (size == 0)
                    return null;
                var raw = new byte[size];
                // A byte count different from the first call is treated as failure.
                if (GetSystemFirmwareTable(rsmb, 0, raw, size) != size)
                    return null;
                // RawSMBIOSData: 8 байт заголовка, затем структуры (тип, длина, дескриптор, поля, строки до двойного нуля)
                var result = new SMBIOS();
                var pos = 8;
                // At least the 4-byte structure header must fit: type, length and a two-byte
                // handle.
                while (pos + 4 <= raw.Length)
                {
                    int type = raw[pos], length = raw[pos + 1];
                    var strings = new List<string>();
                    // Strings start right after the formatted part, whose size is the length byte.
                    // Each string ends with a zero, and the whole set ends with one extra zero.
                    var sp = pos + length;
                    while (sp < raw.Length && raw[sp] != 0)
                    {
                        var start = sp;
                        while (sp < raw.Length && raw[sp] != 0)
                            sp++;
                        strings.Add(Encoding.ASCII.GetString(raw, start, sp - start).Trim());
                        sp++;
                    }
                    if (type == 2 && length >= 8) // Baseboard Information
                    {
                        // Fields hold 1-based string numbers; 0 or a number past the strings found
                        // gives null. Example: a byte of 2 at pos+5 picks strings[1] as the
                        // product name.
                        string Str(int index) => index > 0 && index <= strings.Count ? strings[index - 1] : null;
                        result.Board = new BoardInfo { ManufacturerName = Str(raw[pos + 4]), ProductName = Str(raw[pos + 5]), SerialNumber = Str(raw[pos + 7]) };
                        break;
                    }
                    if (type == 127)
                        break;
                    // With strings, sp stops on the set's final zero, so sp+1 is the next
                    // structure. With no strings, sp sits on the first of two zero bytes, so sp+2
                    // is needed.
                    pos = (strings.Count == 0 ? sp + 2 : sp + 1);
                }
                return result;
            }
            catch (Exception)
            {
                // Any exception from the native call or the parsing gives null, the same as an
                // unreadable table.
                return null;
            }
        }
    }
}
