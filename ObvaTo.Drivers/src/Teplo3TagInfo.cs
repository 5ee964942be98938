using System;

namespace ObvaTo.Drivers
{
    public class Teplo3TagInfo
    {
        //Параметры архива из EEPROM
        public int ArchiveLength; //Длинна одной записи архива
        /// <summary>
        /// Number of records the archive holds.
        /// </summary>
        public uint ArchiveRecordsCount; //Длинна архива количество записей
        /// <summary>
        /// Address of the pointer to the last hourly record.
        /// </summary>
        public int EEP_HOU; //Адрес указателя на последнюю запись в архиве
        /// <summary>
        /// Address of the pointer to the last daily record.
        /// </summary>
        public int EEP_DAY; //Адрес указателя на последнюю запись в архиве
        /// <summary>
        /// Address of the flags word read together with the archive pointers.
        /// </summary>
        public int I2C_FLAGS; //Адрес указателя на последнюю запись в архиве

        public int StartMainArchiveRecordAddress; //Адрес первого архива для записи

        public DateTime StartMainArchiveRecordDateTime;
        //Дата и время первого байта архива для записи

        public int YoungestArchiveRecordIndex; //Адрес последнего архива
        public int YoungestArchiveRecordAddress;
        public DateTime YoungestRecordDateTime;

        public int OldestArchiveRecordAddress; //Адрес первого архива
        public int OldestArchiveRecordIndex; //Адрес первого архива
        public DateTime OldestRecordDateTime;

        public int
            StartAdditionalArchiveRecordAddress; //Адрес первого первого байта (найденой записи) доп. архива для записи

        public int
            MainArchiveRecordLength; //Количество записей которое будет записанно в основной архив и должно быть считанно в доп. архив

        public int AdditionalArchiveRecordLength; //Количество записей в доп архиве (пуст вначале)
        public ushort SearchIndex;
        /// <summary>
        /// Set when the first half of a split archive read has already been consumed.
        /// </summary>
        public bool FirstHalfOfArchiveСonsumed;
        public byte[] FirstArchiveArray;
        public byte[] SecondArchiveArray;
        public byte[] FullReceivedBuffer;
        public bool OldestDateTimeErrorIsArchiveFull;
    }
}
