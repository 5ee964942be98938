using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Доступность шин связи и физического адреса для указанного типа шины
    /// </summary>
    public class BusAddressAvailability
    {
        /// <summary>
        /// Тип шины
        /// </summary>
        public BusAddressTypeEnum Type { get; set; }

        /// <summary>
        /// Видимость
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Разрешено
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="type">Тип шины</param>
        /// <param name="availability">Признак видимости = признак разрешения</param>
        public BusAddressAvailability(BusAddressTypeEnum type, bool availability = false)
        {
            Type = type;
            // With the short constructor a bus is either shown and editable or hidden and
            // disabled; use the three-argument form for shown but read-only.
            Visible = Enabled = availability;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="type">Тип шины</param>
        /// <param name="visible">Видимость</param>
        /// <param name="enabled">Разрешение</param>
        public BusAddressAvailability(BusAddressTypeEnum type, bool visible, bool enabled)
        {
            Type = type;
            Visible = visible;
            Enabled = enabled;
        }
    }
}
