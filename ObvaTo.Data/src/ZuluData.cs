using System.Runtime.CompilerServices;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс для хранения данных ZU
    /// </summary>
    public static class ZuluData
    {
        /// <summary>
        /// Версия последней успешной попытки подключения к файлу
        /// </summary>
        public static ZuluOCXVersion? LastOCXVersion { get; set; }

        /// <summary>
        /// Список имен файлов OCX
        /// </summary>
        public static string[] OCXFileNames = new string[] { "Zb.dll", "ZuluChrt.dll", "ZuluCtrl.dll", "ZuluImpExp.dll", "ZuluLib.dll", "zulurep.dll", "zuluui.dll" };
    }
}
