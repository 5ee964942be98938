using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ObvaTo
{
    /// <summary>
    /// Строковые помощники (в том числе методы расширения string).
    /// </summary>
    public static class StringHelper
    {
        static StringHelper()
        {
            VspGlobal.RegisterEncodings();
        }

        /// <summary>
        /// Конец поля в ответе драйверов SP3: "\t" + имя/значение + SepField.
        /// </summary>
        public const string SepField = "\f";

        private const int CodePageDos = 866;
        private const int CodePageWin = 1251;

        #region Проверки и сравнения

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Строка содержит только символы ASCII.
        /// </summary>
        public static bool IsOnlyAscii(this string value)
        {
            return value.All(c => c <= 127);
        }

        /// <summary>
        /// Сравнение без учета регистра (культура ru-RU); результат как у string.Compare.
        /// </summary>
        public static int CompareIC(this string a, string b)
        {
            return string.Compare(a, b, VspGlobal.CultureRu, CompareOptions.IgnoreCase);
        }

        public static bool EqualCompareIC(this string a, string b)
        {
            return CompareIC(a, b) == 0;
        }

        /// <summary>
        /// Равенство без учета регистра и пробелов по краям.
        /// </summary>
        public static bool EqualCompareICTrim(this string a, string b)
        {
            return CompareIC(a?.Trim(), b?.Trim()) == 0;
        }

        /// <summary>
        /// Равенство без учета регистра и пробелов в конце.
        /// </summary>
        public static bool EqualCompareICTrimEnd(this string a, string b)
        {
            return CompareIC(a?.TrimEnd(), b?.TrimEnd()) == 0;
        }

        #endregion Проверки и сравнения

        #region Числа

        /// <summary>
        /// Число с точкой или запятой в качестве десятичного разделителя (пробелы игнорируются);
        /// null, если текст пуст или не число.
        /// </summary>
        public static double? StringToDouble(this string value)
        {
            return TryStringToDouble(value, out double result) ? result : (double?)null;
        }

        public static bool TryStringToDouble(this string value, out double result)
        {
            result = 0;
            if (IsNullOrWhiteSpace(value))
            {
                return false;
            }

            var text = new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray()).Replace(',', '.');
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static float? StringToFloat(this string value)
        {
            return TryStringToDouble(value, out double result) ? (float)result : (float?)null;
        }

        #endregion Числа

        #region Кодировки

        /// <summary>
        /// Текст из байтов в кодовой странице encoding, начиная с firstCharIndex.
        /// </summary>
        public static string StringFromBytes(int encoding, byte[] bytes, int firstCharIndex = 0)
        {
            if (bytes == null)
            {
                return null;
            }

            return Encoding.GetEncoding(encoding).GetString(bytes, firstCharIndex, bytes.Length - firstCharIndex);
        }

        public static byte[] StringToBytes(int encoding, string text)
        {
            return text == null ? null : Encoding.GetEncoding(encoding).GetBytes(text);
        }

        public static byte[] ToBytes(string text, int codePage)
        {
            return StringToBytes(codePage, text);
        }

        public static byte[] ToBytesDos(this string text)
        {
            return StringToBytes(CodePageDos, text);
        }

        public static byte ToByteDos(this char c)
        {
            return Encoding.GetEncoding(CodePageDos).GetBytes(new[] { c })[0];
        }

        public static char ToCharDos(this byte b)
        {
            return Encoding.GetEncoding(CodePageDos).GetChars(new[] { b })[0];
        }

        public static char ToCharWin(this byte b)
        {
            return Encoding.GetEncoding(CodePageWin).GetChars(new[] { b })[0];
        }

        #endregion Кодировки

        #region Разбор и сборка

        /// <summary>
        /// Группа groupIndex первого совпадения; null, если совпадения нет.
        /// </summary>
        public static string RegexMatch(string input, string pattern, int groupIndex = 0)
        {
            if (input == null)
            {
                return null;
            }

            var match = Regex.Match(input, pattern);
            return match.Success ? match.Groups[groupIndex].Value : null;
        }

        /// <summary>
        /// Соединяет строки через separator; ignoreEmpty пропускает пустые строки.
        /// </summary>
        public static string Concat(this IEnumerable<string> items, string separator, bool ignoreEmpty = false)
        {
            return string.Join(separator, ignoreEmpty ? items.Where(it => !IsNullOrWhiteSpace(it)) : items);
        }

        public static string[] Split(string text, string separator)
        {
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }

        /// <summary>
        /// Все фрагменты от start до ближайшего следующего end включительно.
        /// </summary>
        public static List<string> FindSubstrings(this string text, string start, string end, StringComparison comparison = StringComparison.CurrentCulture)
        {
            var result = new List<string>();
            int index = 0;
            while (text != null && (index = text.IndexOf(start, index, comparison)) >= 0)
            {
                int endIndex = text.IndexOf(end, index + start.Length, comparison);
                if (endIndex < 0)
                {
                    break;
                }
                result.Add(text.Substring(index, endIndex + end.Length - index));
                index = endIndex + end.Length;
            }
            return result;
        }

        /// <summary>
        /// "SomeName" -> "someName".
        /// </summary>
        public static string ToCamelCase(this string text)
        {
            if (IsNullOrEmpty(text) || char.IsLower(text[0]))
            {
                return text;
            }
            return char.ToLowerInvariant(text[0]) + text.Substring(1);
        }

        /// <summary>
        /// Заменяет символы, недопустимые в XML, на replacement.
        /// </summary>
        public static string ToLegalXmlString(string text, char replacement)
        {
            if (text == null)
            {
                return null;
            }

            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    sb.Append(c).Append(text[++i]);
                }
                else
                {
                    sb.Append(System.Xml.XmlConvert.IsXmlChar(c) ? c : replacement);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Форма слова при числе: 1 уведомление, 2 уведомления, 5 уведомлений.
        /// </summary>
        public static string GetDeclension(int number, string one, string few, string many)
        {
            int n = Math.Abs(number) % 100;
            if (n >= 11 && n <= 19)
            {
                return many;
            }

            switch (n % 10)
            {
                case 1:
                    return one;
                case 2:
                case 3:
                case 4:
                    return few;
                default:
                    return many;
            }
        }

        #endregion Разбор и сборка

        /// <summary>
        /// string.Format с этой строкой как форматом.
        /// </summary>
        public static string Formato(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string Format2(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Строка из '0' и '1' в байты: символ i - бит i (младший бит байта - первым), например "0100" дает бит 1.
        /// </summary>
        public static byte[] BitStringToBytes(this string bitString)
        {
            var result = new byte[(bitString.Length + 7) / 8];
            for (int i = 0; i < bitString.Length; i++)
            {
                if (bitString[i] == '1')
                    result[i / 8] |= (byte)(1 << (i % 8));
            }
            return result;
        }
    }
}
