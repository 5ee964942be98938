using System;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// A journal entry passed between parts of the system; it has no XML methods of its own.
    /// </summary>
    public class LogMessage
    {
        /// <summary>Идентификатор записи в журнале</summary>
        public Guid Id;

        /// <summary>Идентификатор объекта</summary>
        public Guid ObjectId;

        /// <summary>Id объекта 2</summary>
        public Guid ObjectId2;

        /// <summary>Категория сообщения</summary>
        public VSpLogCategories LogCategory;

        /// <summary>Тип сообщения</summary>
        public int iType;

        /// <summary>Код сообщения</summary>
        public int iCode;

        /// <summary>Уровень важности сообщения</summary>
        public int iLevel;

        /// <summary>Время формирования сообщения</summary>
        public DateTime dtMessage;

        /// <summary>Описание сообщения</summary>
        public string sMainMessage;

        /// <summary>Дополнительно описание сообщения</summary>
        public string sSubMessage;

        public LogMessage()
        {
            // Each new message gets a fresh identifier, so two messages built from the same data
            // are still distinct entries.
            Id = Guid.NewGuid();
            // Local time, not UTC, taken when the object is created rather than when the event
            // happened.
            dtMessage = DateTime.Now;
        }
    }
}
