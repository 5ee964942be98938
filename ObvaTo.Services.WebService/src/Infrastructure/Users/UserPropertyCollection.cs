using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Infrastructure.Users
{
    /// <summary>
    /// Представляет нод пользовательской конфигурации содержащий данные относительно всей системы
    /// </summary>
    class SystemNodeProperty
    {
    }

    /// <summary>
    /// Представляет связь между группой баланса и значением баланса группы
    /// </summary>
    public class BalanceGroupProp
    {
        /// <summary>
        /// Id группы баланса
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Значение
        /// </summary>
        public int Value { get; set; }
    }

    /// <summary>
    /// Представляет пользовательскую конфигурацию для типа объекта событий
    /// </summary>
    public class EventProp
    {
        /// <summary>
        /// Тип события
        /// </summary>
        public SystemMessageTypeEnum MessageType { get; set; }
        /// <summary>
        /// Источник события
        /// </summary>
        public ObjectSourceEnum Source { get; set; }
        /// <summary>
        /// Статус прочтения события
        /// </summary>
        public string Selected { get; set; }
    }
}
