using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ObvaTo
{
    /// <summary>
    /// Шифрование паролей в настройках (AES, ключ из внутреннего секрета и дополнительного ключа)
    /// и хеши (MD5, 32 шестнадцатеричные цифры).
    /// </summary>
    public static class CryptHelper
    {
        private const string InternalSecret = "ObvaTo.CryptHelper.v1";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("ObvaTo.Salt.2015");

        #region Шифрование

        /// <summary>
        /// decrypt = false (по умолчанию): шифрует текст (UTF-8) и возвращает Base64; decrypt = true - обратно.
        /// ignoreErrors: текст, который не расшифровывается, дает null вместо исключения.
        /// key добавляется к ключу.
        /// </summary>
        public static string CryptStringToStringUTF8(this string value, bool decrypt = false, bool ignoreErrors = false, string key = null)
        {
            if (value == null)
            {
                return null;
            }

            if (decrypt)
            {
                try
                {
                    return Encoding.UTF8.GetString(CryptBytes(Convert.FromBase64String(value), true, false, key));
                }
                catch (Exception ex) when (ignoreErrors && (ex is FormatException || ex is CryptographicException || ex is ArgumentException))
                {
                    return null;
                }
            }
            return Convert.ToBase64String(CryptBytes(Encoding.UTF8.GetBytes(value), false, false, key));
        }

        /// <summary>
        /// Зашифрованные данные - вектор инициализации (16 байт), затем шифротекст.
        /// ignoreErrors: данные, которые не расшифровываются, дают null вместо исключения.
        /// </summary>
        public static byte[] CryptBytes(byte[] data, bool decrypt, bool ignoreErrors, string key)
        {
            if (data == null)
            {
                return null;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                if (decrypt)
                {
                    try
                    {
                        var iv = new byte[16];
                        Array.Copy(data, iv, iv.Length);
                        aes.IV = iv;
                        using (var decryptor = aes.CreateDecryptor())
                        {
                            return decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        }
                    }
                    catch (Exception ex) when (ignoreErrors && (ex is CryptographicException || ex is ArgumentException))
                    {
                        return null;
                    }
                }

                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    var cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    ms.Write(cipher, 0, cipher.Length);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Шифрование строки для передачи другой программе (параметр командной строки).
        /// </summary>
        public static string Crypt(string value)
        {
            return CryptStringToStringUTF8(value, false);
        }

        public static string DeCrypt(string value)
        {
            return CryptStringToStringUTF8(value, true);
        }

        private static byte[] DeriveKey(string key)
        {
            var password = InternalSecret + "|" + key;
            using (var derive = new Rfc2898DeriveBytes(password, Salt, 1000, HashAlgorithmName.SHA256))
            {
                return derive.GetBytes(32);
            }
        }

        #endregion Шифрование

        #region Хеши

        /// <summary>
        /// MD5 строки (UTF-8) в виде 32 заглавных шестнадцатеричных цифр; так хранятся пароли
        /// пользователей.
        /// </summary>
        public static string GetHashFromString(string value)
        {
            return value == null ? null : GetHashFromBytes(Encoding.UTF8.GetBytes(value));
        }

        public static string GetHashFromBytes(this byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            using (var md5 = MD5.Create())
            {
                return HexString.FromBytes(md5.ComputeHash(data));
            }
        }

        /// <summary>
        /// Ключ, который клиент передает серверу вместо хеша пароля.
        /// </summary>
        public static string GetHashedPasswordKeyFromHashedPassword(string hashedPassword)
        {
            return hashedPassword == null ? null : CryptStringToStringUTF8(hashedPassword, false);
        }

        /// <summary>
        /// Сервер: ключ клиента соответствует хешу пароля, хранимому в базе.
        /// </summary>
        public static bool VerifyHashedPasswordKeyWithHashedPassword(string hashedPasswordKey, string hashedPassword)
        {
            if (hashedPasswordKey == null || hashedPassword == null)
            {
                return false;
            }

            try
            {
                return string.Equals(CryptStringToStringUTF8(hashedPasswordKey, true), hashedPassword, StringComparison.OrdinalIgnoreCase);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        #endregion Хеши
    }
}
