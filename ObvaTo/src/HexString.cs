using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ObvaTo
{
    /// <summary>
    /// Преобразование байтов в шестнадцатеричный текст ("0A1B") и обратно.
    /// </summary>
    public static class HexString
    {
        public static string FromBytes(in byte[] bytes)
        {
            return FromBytes((IEnumerable<byte>)bytes, false);
        }

        /// <summary>
        /// Две заглавные шестнадцатеричные цифры на байт, без разделителей; withPrefix добавляет "0x".
        /// </summary>
        public static string FromBytes(in IEnumerable<byte> bytes, in bool withPrefix = false)
        {
            if (bytes == null)
            {
                return null;
            }

            var sb = new StringBuilder(withPrefix ? "0x" : string.Empty);
            foreach (var b in bytes)
            {
                sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Текст из пар шестнадцатеричных цифр (допускается префикс "0x"); при неверном тексте
        /// бросает FormatException.
        /// </summary>
        public static byte[] ToBytes(in string text)
        {
            return ToBytes(text, true);
        }

        /// <summary>
        /// При throwOnError = false неверный текст дает null.
        /// </summary>
        public static byte[] ToBytes(in string text, in bool throwOnError)
        {
            var hex = text ?? string.Empty;
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }

            if (hex.Length % 2 != 0)
            {
                return Fail(throwOnError, text);
            }

            var result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
                {
                    return Fail(throwOnError, text);
                }
            }
            return result;
        }

        private static byte[] Fail(bool throwOnError, string text)
        {
            if (throwOnError)
            {
                throw new FormatException($"Неверная шестнадцатеричная строка \"{text}\".");
            }
            return null;
        }
    }
}
