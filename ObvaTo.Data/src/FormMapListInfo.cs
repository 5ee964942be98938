using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация об параметрах, для открытия окна настройки DbMap
    /// </summary>
    public class FormMapListInfo
    {
        /// <summary>
        /// Действие над картой
        /// </summary>
        public GISActionEnum GISAction;
        /// <summary>
        /// ID DbMap
        /// </summary>
        public int IDMap;
        /// <summary>
        /// Имя подключения из конфига
        /// </summary>
        public string ConnectNameConMap;
    }
}
