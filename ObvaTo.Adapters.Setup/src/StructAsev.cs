namespace ObvaTo.Adapters.Setup
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Перечисление типом коммуникации
    /// </summary>
    internal enum AsevCommunicationTypeEnum
    {
        /// <summary>
        /// Unknown (-1) is never a device value. It marks a type that has not been read or
        /// recognised yet, apart from the real codes 0 and 1.
        /// </summary>
        Unknown    = -1,
        Ethernet   = 0,
        Modem      = 1
    }

    /// <summary>
    /// Перечисление типом модема
    /// </summary>
    internal enum AsevModemTypeEnum
    {
        /// <summary>
        /// Unknown (-1) lies outside the device range. Only Modem (0) and Radio (1) are real codes.
        /// </summary>
        Unknown    = -1,
        Modem      = 0,
        Radio      = 1
    }

    /// <summary>
    /// Перечисление опции
    /// </summary>
    [Flags]
    internal enum AsevOptionsEnum
    {
        /// <summary>
        /// Only bits 5 to 7 are defined. They match the same bits of AssvOptionsEnum one for one,
        /// so a byte can be read with either enum for these flags.
        /// </summary>
        None       = 0b_0000_0000,
        /// <summary>
        /// Bit 5 is 0x20. DailyReboot | Paus485 gives 0x20 | 0x80 = 0xA0.
        /// </summary>
        DailyReboot = 0b_0010_0000,
        Synch485   = 0b_0100_0000,
        Paus485    = 0b_1000_0000,
    }

    /// <summary>
    /// Параметры АСЭВ Пульсар
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct AsevSettingsSp3
    {
        /// <summary>
        /// Four bytes at offset 0. Every field after it is placed relative to this int, so it must
        /// stay first and stay an int.
        /// </summary>
        private int iSize;

        /// <summary>
        /// Username
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sIdentification;

        /// <summary>
        /// Password
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sPassword;

        /// <summary>
        /// Тип АСЭВ
        /// </summary>
        internal int iEquip;

        /// <summary>
        /// Скорость
        /// </summary>
        internal int iSpeed;

        /// <summary>
        /// Количество попыток
        /// </summary>
        internal int iRetry;

        /// <summary>
        /// Протокол обмена
        /// </summary>
        internal int iProtocol;

        /// <summary>
        /// Адрес модуля/счетчика
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sDevAddress;

        /// <summary>
        /// Дата начала проведения автоматических сеансов
        /// </summary>
        internal int iDate;

        /// <summary>
        /// Часы окончания проведения автоматических сеансов
        /// </summary>
        internal int iEHour;

        /// <summary>
        /// Минуты окончания проведения автоматических сеансов
        /// </summary>
        internal int iEMin;

        /// <summary>
        /// Часы начала проведения автоматических сеансов
        /// </summary>
        internal int iFHour;

        /// <summary>
        /// Минуты начала проведения автоматических сеансов
        /// </summary>
        internal int iFMin;

        /// <summary>
        /// Часы периода проведения автоматических сеансов
        /// </summary>
        internal int iPHour;

        /// <summary>
        /// Минуты периода проведения автоматических сеансов
        /// </summary>
        internal int iPMin;

        /// <summary>
        /// Часы установки времени в модуле/счетчике
        /// </summary>
        internal int iSHour;

        /// <summary>
        /// Минуты установки времени в модуле/счетчике
        /// </summary>
        internal int iSMin;

        /// <summary>
        /// TRUE - опрашивать объекты в списке до первого успешного опроса, TRUE – опрашивать все объекты в списке
        /// </summary>
        internal int bFinOnSucc;

        /// <summary>
        /// Тип интерфейса чтения/записи параметров станции ASEV
        /// </summary>
        internal byte InterfaceType;

        /// <summary>
        /// IP-адрес для связи с ASEV по локальной сети
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] SelfIP;

        /// <summary>
        /// Порт TCP сервера программ конфигурирования
        /// </summary>
        internal ushort SelfPort;

        /// <summary>
        /// Маска локальной сети
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] SelfMask;

        /// <summary>
        /// Адрес TCP/IP сервера, принимающего информацию от АСЭВ
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] ServIP;

        /// <summary>
        /// Порт TCP/IP сервера, принимающего информацию от АСЭВ
        /// </summary>
        internal short ServPort;

        /// <summary>
        /// Адрес шлюза (Gateway), через которого осуществляется связь по локальной сети
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] GateIP;

        /// <summary>
        /// Ограниченный доступ: режим AbonentLimit. (выключен 0x00 включен 0х01)
        /// </summary>
        internal byte AbonentLimit;

        /// <summary>
        /// Ограниченный доступ: время входа
        /// </summary>
        internal short AbonentTime;

        #region Номера телефонов абонентов

        /// <summary>
        /// Номер телефона абонента 1
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] Abonent1;

        /// <summary>
        /// Номер телефона абонента 2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] Abonent2;

        /// <summary>
        /// Номер телефона абонента 3
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] Abonent3;

        #endregion

        /// <summary>
        /// Тип модема: 00H — наборный модем
        /// </summary>
        internal byte ModemType;

        /// <summary>
        /// Скорость модема: 00H — 300 бит/с, 01H — 1200 бит/с, 02H — 2400 бит/с, 03H — 4800 бит/с
        /// </summary>
        internal byte ModemSpeed;

        /// <summary>
        /// Время задержки передачи: 00H — от 00 до 10 секунд, 01H — от 01 до 20 секунд, 02H — от 11 до 30 секунд, 03H — от 21 до 40 секунд, 04H — от 31 до 50 секунд, 05H — от 41 до 60 секунд
        /// </summary>
        internal byte TransmitDelay;

        /// <summary>
        /// Автоответ, способ коммутации заявки: 00Н - входящая линия Включен (Автоответ) Цифровой, 01Н - входящая линия Включен Аналоговый, 02Н - входящая линия Выключен (запрет Автоответа)
        /// </summary>
        internal byte AutoAnswer;

        /// <summary>
        /// Время ожидания ответа
        /// </summary>
        internal byte RetryTimeout;

        /// <summary>
        /// Разрешить и запретить запись в регистрационный журнал событий связи Включен (0Ch) Выключен (03Ch)
        /// </summary>
        internal byte TcpLog;

        /// <summary>
        /// Фильтрация мусора от преобразователя интерфейсов на линии RS-485 (0Ch) Выключен, 00Dh - Включен
        /// </summary>
        internal byte FiltrRS485;

        /// <summary>
        /// Список анализируемых внешних сигналов: Пульсар (24 байта) DALLAS (48 байт)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal int[] ExternSignals;

        /// <summary>
        /// Список анализируемых нестандартных внешних сигналов Пульсар (2400 байт) DALLAS (4800 байт)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2400)]
        internal int[] AbnormalSignals;

        /// <summary>
        /// Bit 0 — выполнить опрос объектов из doppoll.tmp
        /// </summary>
        internal int bDopBlock;

        /// <summary>
        /// Период опроса по расписанию DALLAS (дни)
        /// </summary>
        internal int iPollPeriod;

        /// <summary>
        /// Причина отказа очередного сеанса
        /// </summary>
        internal int iSysFail;

        /// <summary>
        /// Причина отказа обработки запроса от адаптера
        /// </summary>
        internal int iSysFailExt;

        /// <summary>
        /// Сетевой адрес адаптера DALLAS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] bMACCurrent;

        /// <summary>
        /// Заводской сетевой адрес адаптера DALLAS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] bMACFactory;

        /// <summary>
        /// Пароль для доступа к параметрам DALLAS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] sDevPassword;

        /// <summary>
        /// Контрольный байт
        /// </summary>
        internal byte cControl;
    }
}
