namespace ObvaTo.Adapters.Setup
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Перечисление типом интерфейса
    /// </summary>
    internal enum AssvInterfaceEnum
    {
        /// <summary>
        /// Unknown (-1) marks an interface that has not been chosen. Device codes run from 0 to 2.
        /// </summary>
        Unknown = -1,
        RS232   = 0,
        RS485   = 1,
        USB     = 2
    }

    /// <summary>
    /// Перечисление типом коммуникации
    /// </summary>
    internal enum AssvCommunicationTypeEnum
    {
        /// <summary>
        /// Unknown (-1) is not a valid link type. Only CSD (0) and GPRS (1) are real codes.
        /// </summary>
        Unknown = -1,
        CSD     = 0,
        GPRS    = 1
    }

    /// <summary>
    /// Перечисление оператора GSM
    /// </summary>
    internal enum AssvOperatorEnum
    {
        /// <summary>
        /// User (0) is the operator entered by hand. The numbers are fixed codes, so adding or
        /// reordering members must not renumber the existing ones.
        /// </summary>
        User    = 0,
        Megafon = 1,
        MTS     = 2,
        Beeline = 3,
        Tele2   = 4
    }

    /// <summary>
    /// Перечисление опции
    /// </summary>
    [Flags]
    internal enum AssvOptionsEnum
    {
        /// <summary>
        /// Each member is one bit of a single byte, and bit 0 is left undefined. Example:
        /// EnergySaving | Roaming = 0x02 | 0x10 = 0x12.
        /// </summary>
        None           = 0b_0000_0000,
        EnergySaving   = 0b_0000_0010,
        USBInterface   = 0b_0000_0100,
        RS485          = 0b_0000_1000,
        Roaming        = 0b_0001_0000,
        /// <summary>
        /// Bits 5 to 7 share their values with AsevOptionsEnum, so the two enums must be kept in
        /// step.
        /// </summary>
        DailyReboot    = 0b_0010_0000,
        Synch485       = 0b_0100_0000,
        Paus485        = 0b_1000_0000,
    }

    /// <summary>
    /// Перечисление режима работы выходов
    /// </summary>
    [Flags]
    internal enum AssvDioModeEnum
    {
        /// <summary>
        /// Only the upper four bits are used, one per output. Example: Dio1 | Dio3 = 0x10 | 0x40 =
        /// 0x50. The lower four bits stay free.
        /// </summary>
        None          = 0b_0000_0000,
        Dio1          = 0b_0001_0000,
        Dio2          = 0b_0010_0000,
        Dio3          = 0b_0100_0000,
        Dio4          = 0b_1000_0000
    }

    /// <summary>
    /// Перечисление управления состоянием работы станции
    /// </summary>
    [Flags]
    internal enum ControlEnum
    {
        /// <summary>
        /// Only bits 6 and 7 are defined. Both together give 0x40 | 0x80 = 0xC0.
        /// </summary>
        None       = 0b_0000_0000,
        Control    = 0b_0100_0000,
        Raspisanie = 0b_1000_0000,
    }

    /// <summary>
    /// Параметры ASSV2<br />
    /// Должны быть выровнены "0"
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct AssvSettingsSp3
    {
        /// <summary>
        /// Размер массива
        /// </summary>
        private int iSize;

        /// <summary>
        /// Имя доступа SIM1
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sIdentification;

        /// <summary>
        /// Pass SIM1
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sPassword;

        /// <summary>
        /// Pin SIM1
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sPin;

        /// <summary>
        /// Оператор E1- модем
        /// </summary>
        internal int iGSM;

        /// <summary>
        /// IP-адрес используемого модема E1- модем
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] IpAddress;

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
        /// These schedule fields have the same names and order as in AsevSettingsSp3, where each is
        /// documented: E is the end time, F the start time, P the period, S the time setting, each
        /// as a separate hour int and minute int.
        /// </summary>
        internal int iDate;
        internal int iEHour;
        internal int iEMin;
        internal int iFHour;
        internal int iFMin;
        internal int iPHour;
        internal int iPMin;
        internal int iSHour;
        internal int iSMin;
        /// <summary>
        /// This int holds a boolean flag, and it still takes four bytes in the layout.
        /// </summary>
        internal int bFinOnSucc;

        /// <summary>
        /// Operator GSM
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sOperName;

        /// <summary>
        /// Имя доступа AT-команд GSM
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sAbonName;

        /// <summary>
        /// Пароль доступа AT-команд GSM
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sAbonPsw;

        /// <summary>
        /// Объем SMS хранилища
        /// </summary>
        internal int iSMSHran;

        /// <summary>
        /// Номер центра SMS-ки
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] sSMSCPhone;

        /// <summary>
        /// Период ожидания SMS сообщений
        /// </summary>
        internal int iSMSInterval;

        /// <summary>
        /// Телефон, на который отсылаются SMS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] sSMSPhone;

        /// <summary>
        /// Количество повторных попыток отправки SMS
        /// </summary>
        internal int iSMSRetry;

        /// <summary>
        /// Список внешних сигналов
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal int[] ExternSignals;

        /// <summary>
        /// Нестандартный список внешних сигналов
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2400)]
        internal int[] AbnormalSignals;

        /// <summary>
        /// BIT0 - выполнить опрос объектов из doppoll.tmp
        /// </summary>
        internal int bDopBlock;

        /// <summary>
        /// Привязка к начальным условиям 1 - IP-адрес UDP-клиента, 0 - IP-адрес TCP-сервера
        /// </summary>
        internal int iPollPeriod;
        /// <summary>
        /// These four ints take 16 bytes together. Their order must stay as it is, because the
        /// single bytes that follow are placed right after them.
        /// </summary>
        internal int iTCPPort;
        internal int iSysFail;
        internal int iSysFailExt;
        internal int RetryTimeout;
        /// <summary>
        /// cControl and FiltrRS485 are single bytes. AbonentTime is a short that follows them, so
        /// padding under the default packing can depend on their count.
        /// </summary>
        internal byte cControl;

        /// <summary>
        /// Фильтрация мусора от преобразователя интерфейсов на линии 485. 0f - выключен(по умолчанию), 0d - включен
        /// </summary>
        internal byte FiltrRS485;
        /// <summary>
        /// This is two bytes. It sits right before the three-element Abonents array.
        /// </summary>
        internal short AbonentTime;

        /// <summary>
        /// доступные телефонные номера моей компании, от которых входящие звонки отклонять не будим
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal ALLOWED_ABONENT_MYDATA[] Abonents;

        /// <summary>
        /// IP-адрес или DNS name опрашиваемого UDP или TCP-сервера Если в строке обнаружены только цифры и знак “.”, то - это IP-адрес, который будет подключен к IP порту, , серле ':'- по умолчанию порт 16001, если входящий IP ('>>') - то 16002<br />
        /// Иначе - это доменное имя, для которого будет операционной системой вызвана процедура получения IP-адреса<br />
        /// Способ идентификации - SMS: DNS name и порт UDP|TCP, email=UDP|TCP: 192.168.230.100:16007
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] ServIP;
        /// <summary>
        /// The SIM2 fields use the same lengths as their SIM1 counterparts: sPin 10, sOperName,
        /// sAbonName and sAbonPsw 100 each, sSMSCPhone 20.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal byte[] sPin2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sOperName2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sAbonName2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] sAbonPsw2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] sSMSCPhone2;
        /// <summary>
        /// This is a signed byte, followed by two unsigned bytes, AdapterMode and DioMode.
        /// </summary>
        internal sbyte EnableSim2;
        internal byte AdapterMode;
        internal byte DioMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] sDevPassword;
        /// <summary>
        /// All six m_ arrays have four elements, so one index is valid in each of them. Element
        /// sizes differ: int and float take 4 bytes, double takes 8, so each double array takes 32
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal int[] m_CounterOn;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal float[] m_impulseWeght;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal double[] m_startValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal int[] m_Unit;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal int[] m_initValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal double[] m_CurrentValue;
    }

    /// <summary>
    /// Столбцы таблицы событий адаптера: В (установка), У (сброс), С (SMS/GPRS), как их пишет GetAdapterSettingsMask.
    /// </summary>
    internal enum AssvEventNumEnum
    {
        AlarmBit  = 0,
        NormalBit = 1,
        NoAnsBit  = 2,
    }

    /// <summary>
    /// Последний из входов 0..3, у которых маски инверсии (значения '0'/'1').
    /// </summary>
    internal enum AssvLowSignalNumEnum
    {
        Tr = 3,
    }

    /// <summary>
    /// Резервный вход 4 (его маска пропускается, см. GetAdapterSettingsMask); номер взят по этому пропуску, код его не называет.
    /// </summary>
    internal enum AssvReserveSignalNumEnum
    {
        Cnt = 4,
    }
}
