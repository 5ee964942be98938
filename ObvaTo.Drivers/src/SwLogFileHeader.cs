/*
 * Reads a text file into a name-to-value dictionary and converts stored time strings with one
 * fixed format. Read returns null with lockError set when the file cannot be opened, so the caller
 * can try again later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Чтение заголовка файла журнала ПО, записанного AssvSwLogFile/SpdSwLogFile.SaveToFile ("[Header]", строки "Имя=Значение")
    /// </summary>
    internal static class SwLogFileHeader
    {
        /// <summary>
        /// null и lockError = true: файл занят или отсутствует (его можно прочитать позже)
        /// </summary>
        internal static Dictionary<string, string> Read(string filePath, out bool lockError)
        {
            lockError = false;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(filePath, Encoding.UTF8);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Only I/O and access errors are caught, so any other exception reaches the
                // caller.
                lockError = true;
                return null;
            }

            var result = new Dictionary<string, string>();
            foreach (var line in lines)
            {
                int index = line.IndexOf('=');
                // A name must come before the first '=', so "[Header]" is skipped. A repeated name
                // keeps its last value, and a value may itself contain '='.
                if (index > 0)
                    result[line.Substring(0, index)] = line.Substring(index + 1);
            }
            return result;
        }

        /// <summary>
        /// ParseExact throws a FormatException when the text does not match the format exactly.
        /// </summary>
        internal static DateTime ParseTime(string value) =>
            DateTime.ParseExact(value, VspGlobal.StandardDateTimeFormat7.ShortText, CultureInfo.InvariantCulture);
    }
}
