namespace ObvaTo.Adapters.Setup
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Параметры, записываемые в ASSV<br />
    /// Должны быть выровнены "0"
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct ASSV_SYSPAR
    {
        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        internal byte[] IdentStr;

        /// <summary>
        /// Пароль третьего уровня
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        internal byte[] PassCtrl;

        /// <summary>
        /// Признак входящего звонка
        /// </summary>
        internal sbyte IncomeCall;

        /// <summary>
        /// Период проверки связи (мин)
        /// </summary>
        internal byte CheckPeriod;

        /// <summary>
        /// Маска неисправностей
        /// </summary>
        internal byte MaskInv;

        /// <summary>
        /// Маска установки датчиков
        /// </summary>
        internal byte MaskSet;

        /// <summary>
        /// Маска сброса датчиков
        /// </summary>
        internal byte MaskClear;

        /// <summary>
        /// Маска SMS сообщений
        /// </summary>
        internal byte MaskSms;

        /// <summary>
        /// Дата начала расписаний (d:1..30)
        /// </summary>
        internal sbyte TTDate;

        /// <summary>
        /// Время первого расписания (чч:мм)
        /// </summary>
        internal TIME TTStart;

        /// <summary>
        /// Период проведения сеансов (чч:мм)
        /// </summary>
        internal TIME TTPeriod;

        /// <summary>
        /// Останов сеансов при успешном УМ
        /// </summary>
        internal sbyte StopOnSuccess;

        /// <summary>
        /// Время начала окна приоритетного сеанса
        /// </summary>
        internal TIME TTWindowBeg;

        /// <summary>
        /// Время окончания окна приоритетного сеанса
        /// </summary>
        internal TIME TTWindowEnd;

        /// <summary>
        /// Точка доступа
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] APN;

        /// <summary>
        /// User Name доступа к точке
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] UserName;

        /// <summary>
        /// Password доступа к точке
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] PassWord;

        /// <summary>
        /// Номер центра SMS-ки
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] CenterSms;

        /// <summary>
        /// Телефон, на который отсылаются SMS-ки
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] PhoneSms;

        /// <summary>
        /// IP адрес TCP сервера (111.222.333.444)<br />
        /// 0 - '1' 1 - '1'<br />
        /// 1 - '1' 1 - '2'<br />
        /// 2 - '2' 1 - '2'<br />
        /// 3 - '2' 1 - '3'<br />
        /// 4 - '2' 0 - '4'<br />
        /// 5 - '8' 0 - '4'<br />
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        internal byte[] ServIP;

        /// <summary>
        /// Порт TCP сервера (только первые 5)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] ServPort;

        /// <summary>
        /// PIN код SIM карты
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] PinCode;

        /// <summary>
        /// Control Sum
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] cs;
        /// <summary>
        /// iPaus and cControl sit between cs and FiltrRS485. The struct has no StructLayout
        /// attribute, so the default sequential layout applies and field order sets every later
        /// offset. Removing or moving these two shifts FiltrRS485 and everything after it.
        /// </summary>
        internal sbyte iPaus;
        /// <summary>
        /// This is a single byte, and the default packing applies here. ASSV_V_ASSV2 differs
        /// because it declares Pack = 1, so alignment padding may fall before later wider fields
        /// such as AbonentTime.
        /// </summary>
        internal byte cControl;

        /// <summary>
        /// Фильтрация мусора от преобразователя интерфейсов на линии RS485<br />
        /// 0 - нет фильтрации; 1 - фильтрация (по умолчанию)
        /// </summary>
        internal byte FiltrRS485;

        /// <summary>
        /// IP адрес резервного TCP сервера
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] ServIP2;

        /// <summary>
        /// зарезервировано
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54)]
        internal byte[] reserv1;

        /// <summary>
        /// CS вышеописанного
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] cs3;

        /// <summary>
        /// флаг запрета записи вышеописанных данных по delorean-е и RS232 для АСЭВ
        /// </summary>
        internal byte RemoteWriteFlag;

        /// <summary>
        /// битовая маска перечисляемых сигналов
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] MapMask;

        /// <summary>
        /// замещает предыдущие два байта
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] cs2;

        /// <summary>
        /// время, в течении которого разрешен вход в unlock_abonent_status
        /// </summary>
        internal short AbonentTime;

        /// <summary>
        /// номера абонетов, которым разрешен вход в unlock_abonent_status
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal ASSV_ALLOWED_ABONENT[] Abonents;
    }

    /// <summary>
    /// Параметры, доступные только для выработки УСВ-2Р<br />
    /// Должны быть выровнены "0"
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct ASSV_SYSPAR2
    {
        #region Доступ SIM2

        /// <summary>
        /// Точка доступа SIM2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] APN2;

        /// <summary>
        /// User Name SIM2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] UserName2;

        /// <summary>
        /// Password SIM2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] PassWord2;

        /// <summary>
        /// Номер центра сообщений SIM2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] CenterSms2;

        /// <summary>
        /// PIN код SIM2
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] PinCode2;

        /// <summary>
        /// Разрешение работы SIM2
        /// </summary>
        internal sbyte EnableSim2;

        #endregion

        /// <summary>
        /// Режим работы адаптера
        /// </summary>
        internal byte AdapterMode;

        /// <summary>
        /// Режим работы DIO
        /// </summary>
        internal byte DioMode;

        /// <summary>
        /// Разрешение работы с загрузчиком
        /// </summary>
        internal sbyte Bootloader;

        /// <summary>
        /// Счетчик сессий
        /// </summary>
        internal uint SessionCounter;

        /// <summary>
        /// Время непрерывной работы сессии
        /// </summary>
        internal uint SessionTime;

        /// <summary>
        /// Время включения модема
        /// </summary>
        internal uint ModemPowerOnTime;

        /// <summary>
        /// Предельные значения питания (минимальное)
        /// </summary>
        internal uint InputVoltageMin;

        /// <summary>
        /// Предельные значения питания (максимальное)
        /// </summary>
        internal uint InputVoltageMax;

        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 334)]
        internal byte[] Reserv;

        /// <summary>
        /// CS вышеописанного
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] cs;
    }

    /// <summary>
    /// Параметры ASSV
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct ASSV_SYSSTS
    {
        /// <summary>
        /// действующий режим
        /// </summary>
        internal sbyte Mode;

        /// <summary>
        /// причина запуска АСЭВ
        /// </summary>
        internal sbyte JobKey;

        /// <summary>
        /// причина отказа регулярного сеанса
        /// </summary>
        internal sbyte SysFail;

        /// <summary>
        /// причина отказа обработки запроса
        /// </summary>
        internal sbyte SysFailExt;

        /// <summary>
        /// копия Job_Key
        /// </summary>
        internal sbyte JobKeyCopy;

        /// <summary>
        /// статус отправки SMS
        /// </summary>
        internal sbyte SmsSts;

        /// <summary>
        /// копия SmsSts
        /// </summary>
        internal sbyte SmsStsCopy;

        /// <summary>
        /// флаг IMEI
        /// </summary>
        internal byte FlagImei;

        /// <summary>
        /// номер IMEI
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        internal byte[] NumberImei;

        /// <summary>
        /// флаг версии
        /// </summary>
        internal byte FlagVer;

        /// <summary>
        /// номер версии
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] NumberVer;

        /// <summary>
        /// резерв под Creps_Out (Creps_In - не меняется)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 216)]
        internal byte[] reserv;
    }

    /// <summary>
    /// Мгновенные значения с любой выработки АСЭВ - сигналы с выхода DI
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ASSV_V_ASSV2
    {
        /// <summary>
        /// состояние сигналов TS и TS2 (1-наличие напряжения)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal ASSV_INT_FLOAT[] V;

        /// <summary>
        /// Control Sum
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] cs;
    }
}
