
namespace ObvaTo.Data.Adapters
{
    /// <summary>
    /// Base for adapter system information. Each subclass supplies its connection adapter key.
    /// </summary>
    public abstract class AdapterSysInfo
    {
        /// <summary>
        /// Получить ключ адаптера подключения.
        /// </summary>
        /// <returns></returns>
        public abstract ConnectionAdapterKey GetConnectionAdapterKey();
        protected AdapterSysInfo() { }
    }
}
