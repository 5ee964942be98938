/*
 * Holds the Zulu file path, user, password and OCX version, and composes from them a full path
 * that embeds the credentials.
 */
using System;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры подключения к Zulu
    /// </summary>
    public class ZuluConnectParams
    {
        public string FullFilePath
        {
            get
            {
                if (StringHelper.IsNullOrWhiteSpace(this.FilePath))
                {
                    return "";
                }
                try
                {
                    if (!this.FilePath.Contains("zulu://") || FilePath.Contains('@'))
                    {
                        return this.FilePath;
                    }
                    return $"zulu://{(!StringHelper.IsNullOrWhiteSpace(this.User) ? this.User : "")}:{(!StringHelper.IsNullOrWhiteSpace(this.Password) ? CryptHelper.CryptStringToStringUTF8(Password, true, false) : "")}@{this.FilePath.Substring(7)}";
                }
                catch
                {
                    return "";
                }
            }
        }

        public string FilePath = "";
        public string User = "";
        public string Password = "";
        public ZuluOCXVersion OCXVersion = ZuluOCXVersion.V8;
    }
}
