namespace ObvaTo.Services
{
    /// <summary>
    /// Объекты, к которым могут применяться разрешения
    /// </summary>
    public class ObjectRoot
    {
        /// <summary>
        /// Имя объекта
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Инициализация объекта
        /// </summary>
        /// <param name="name">Имя объекта</param>
        public ObjectRoot(string name)
        {
            // The name is stored as given: null, empty or duplicate names are accepted. Equals is
            // not overridden, so two instances with the same name are different objects, and
            // comparisons work by reference. The static fields are public and not readonly, so
            // code anywhere can replace them. The mailing recipients entry is named
            // "Пользователи", not "Пользователи рассылки", so its display name differs from its
            // summary.
            Name = name;
        }

        /// <summary>
        /// Приборы
        /// </summary>
        public static ObjectRoot Equips = new ObjectRoot("Приборы");
        /// <summary>
        /// Списки приборов
        /// </summary>
        public static ObjectRoot EquipLists = new ObjectRoot("Списки приборов");
        /// <summary>
        /// Точки учета
        /// </summary>
        public static ObjectRoot MeasureSchemes = new ObjectRoot("Точки учета");
        /// <summary>
        /// Списки точек учета
        /// </summary>
        public static ObjectRoot MeasureSchemeLists = new ObjectRoot("Списки точек учета");
        /// <summary>
        /// Балансовые группы
        /// </summary>
        public static ObjectRoot BalanceGroups = new ObjectRoot("Балансовые группы");
        /// <summary>
        /// Группы точек учета
        /// </summary>
        public static ObjectRoot MeasureSchemeGroups = new ObjectRoot("Группы точек учета");
        /// <summary>
        /// COM-порты
        /// </summary>
        public static ObjectRoot SerialPorts = new ObjectRoot("COM-порты");
        /// <summary>
        /// Модемы и пулы
        /// </summary>
        public static ObjectRoot ModemAndPools = new ObjectRoot("Модемы и пулы");
        /// <summary>
        /// Пользователи рассылки
        /// </summary>
        public static ObjectRoot MailingUsers = new ObjectRoot("Пользователи");
    }
}
