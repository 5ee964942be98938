using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Структура архива Пульсар для различного типа записи параметра ТВ104
    /// </summary>
    public class PulsarArchiveStructure
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public Byte ChannelNumber { get; private set; }

        /// <summary>
        /// Channel number within a Pulsar archive record that holds the field.
        /// </summary>
        public PulsarArchiveStructure(Byte chNumber)
        {
            ChannelNumber = chNumber;
        }
    }
}
