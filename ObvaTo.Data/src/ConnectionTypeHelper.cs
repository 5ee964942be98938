/*
 * Builds, once and on first use of the class, an in-memory catalogue of connection kinds and
 * answers every later question about them from that catalogue. The static constructor must run its
 * steps in order: descriptors keyed by their own Type, then group descriptors, then two-way
 * linking of each descriptor with its group, then the adapter-group index derived from each
 * descriptor's AdapterGroup, then hand-kept category lists. The helper methods only read these
 * tables. They cover predicates, null-returning lookups, a display-text builder, adapter and
 * duplicate searches over DbGroupConnection rows, and keepAlive group and interval selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описывает тип вида подключения
    /// </summary>
    public static class ConnectionTypeHelper
    {
        /// <summary>
        /// Идентификатор Любого модема для исходящих звонков
        /// </summary>
        public const string AnyModem = "AnyModem";

        /// <summary>
        /// Текст "Любой модем" для исходящих звонков
        /// </summary>
        public const string AnyModemText = "Любой модем";

        /// <summary>
        /// Идентификатор Любого SIP-аккаунта
        /// </summary>
        public const string AnySip = "AnySip";

        /// <summary>
        /// Текст "Любой SIP-аккаунт"
        /// </summary>
        public const string AnySipText = "Любой SIP-аккаунт";

        /// <summary>
        /// Количество повторений при опросе. По умолчанию
        /// </summary>
        public const int RetryDefault = 3;

        /// <summary>
        /// Количество повторений при опросе. Минимум
        /// </summary>
        public const int RetryMin = 1;

        /// <summary>
        /// Количество повторений при опросе. Максимум
        /// </summary>
        public const int RetryMax = 5;

        /// <summary>
        /// Период опроса, по умолчанию (1 секунда)
        /// </summary>
        public static readonly TimeSpan UpdatePeriodDefault = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Минимальное значение времени keepAlive (3 с)
        /// </summary>
        public const uint MinKeepAlive = 3000;

        /// <summary>
        /// Максимальное время Ожидания"ничегонеделанья".
        /// </summary>
        public const uint MaxPacketJobSilenсeTime = 3000;

        /// <summary>
        /// Интервал посылки keepAlive для АССВ  = 25 c
        /// Наибольшее значение интервала keepAlive для АССВ = 30 c
        /// </summary>
        public const uint KeepAliveIntervalForAssv = 25000, KeepAliveIntervalBorderForAssv = 30000;

        /// <summary>
        /// Время таймаута соединения для модема.
        /// </summary>
        public const int ConnectTimeOut_Modem = 30;

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public static readonly TimeSpan LoraDefaultTimeOut = TimeSpan.FromHours(12);

        /// <summary>
        /// Минимальное значение
        /// </summary>
        public static readonly TimeSpan LoraMinTimeOut = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public static readonly TimeSpan LoraMaxTimeOut = TimeSpan.FromDays(31);

        /// <summary>
        /// Дескрипторы видов подключения
        /// </summary>
        public static ReadOnlyDictionary<ConnectionTypeEnum, ConnectionTypeInfo> ConnectionTypes { get; private set; }

        /// <summary>
        /// Дескрипторы групп видов подключения
        /// </summary>
        public static ReadOnlyDictionary<ConnectionGroupTypeEnum, ConnectionGroupTypeInfo> ConnectionGroupTypes { get; private set; }

        /// <summary>
        /// виды подключения для настроек адаптеров
        /// </summary>
        public static ReadOnlyDictionary<ConnectionAdapterGroupEnum, HashSet<ConnectionTypeEnum>> AdapterConnectionTypes { get; private set; }

        /// <summary>
        /// Неопрашиваемые виды подключения
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> NoReadTypes { get; private set; }

        /// <summary>
        /// Виды подключения, при операции "Архивируемый опрос" для которых будет осуществлен выбор архива (ожидания от пользователя пути к архиву)
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> ArchiveReaderTypes { get; private set; }

        /// <summary>
        /// Подключения для АСЕВ
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> AsevConnectionTypes { get; private set; }

        /// <summary>
        /// Подключения для АССВ
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> AssvConnectionTypes { get; private set; }

        /// <summary>
        /// Круглосуточные виды подключенений
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> AlwaysOnlineConnectionTypes { get; private set; }

        /// <summary>
        /// SIP-подключения
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> SipConnectionTypes { get; private set; }

        /// <summary>
        /// Зовущие модемные подключения
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> ModemCallingConnectionTypes { get; private set; }

        /// <summary>
        /// Последовательные порты
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> SerialPortConnectionTypes { get; private set; }

        /// <summary>
        /// Модемное подключение, включая RS232, RS485, Радио
        /// </summary>
        internal static ReadOnlyCollection<ConnectionTypeEnum> ModemConnectionTypes { get; private set; }

        /// <summary>
        /// Описатели видов подключения (статические инициализаторы)
        /// </summary>
        static ConnectionTypeHelper()
        {
            // Each tuple pairs a group with one descriptor; the key of ConnectionTypes comes later
            // from the descriptor's own Type, not from this array. The cast to ConnectionTypeInfo
            // gives every element the same Tuple<ConnectionGroupTypeEnum, ConnectionTypeInfo>
            // type, which the implicitly typed array needs because Tuple is not covariant. Array
            // order is the order in which descriptors are added to their group at the linking
            // step.
            var declaredTypeInfos = new[]
            {
                Tuple.Create(ConnectionGroupTypeEnum.None, (ConnectionTypeInfo)new ConnectionTypeInfo_None()),
                Tuple.Create(ConnectionGroupTypeEnum.ComPort, (ConnectionTypeInfo)new ConnectionTypeInfo_ComPort_RS232()),
                Tuple.Create(ConnectionGroupTypeEnum.ComPort, (ConnectionTypeInfo)new ConnectionTypeInfo_ComPort_RS485()),
                Tuple.Create(ConnectionGroupTypeEnum.ComPort, (ConnectionTypeInfo)new ConnectionTypeInfo_ComPort_RSEthernet()),
                Tuple.Create(ConnectionGroupTypeEnum.OptoPortIEC1107, (ConnectionTypeInfo)new ConnectionTypeInfo_OptoPort_IEC1107()),
                Tuple.Create(ConnectionGroupTypeEnum.Internet_TFTP, (ConnectionTypeInfo)new ConnectionTypeInfo_Ethernet_TFTP()),
                Tuple.Create(ConnectionGroupTypeEnum.Modem, (ConnectionTypeInfo)new ConnectionTypeInfo_Modem()),
                Tuple.Create(ConnectionGroupTypeEnum.Modem, (ConnectionTypeInfo)new ConnectionTypeInfo_Modem_ASEV()),
                Tuple.Create(ConnectionGroupTypeEnum.Radio, (ConnectionTypeInfo)new ConnectionTypeInfo_Radio()),
                Tuple.Create(ConnectionGroupTypeEnum.Radio, (ConnectionTypeInfo)new ConnectionTypeInfo_Radio_ASEV()),
                Tuple.Create(ConnectionGroupTypeEnum.ASDV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASDV()),
                Tuple.Create(ConnectionGroupTypeEnum.ASSV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASSV_CSD()),
                Tuple.Create(ConnectionGroupTypeEnum.ASSV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASSV_GPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.ASSV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASSV_GPRS_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.ASSV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASSV_GPRS_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.ASEV, (ConnectionTypeInfo)new ConnectionTypeInfo_ASEV()),
                Tuple.Create(ConnectionGroupTypeEnum.SPD, (ConnectionTypeInfo)new ConnectionTypeInfo_SPD()),
                Tuple.Create(ConnectionGroupTypeEnum.TELEOFIS_WRX, (ConnectionTypeInfo)new ConnectionTypeInfo_TeleofisWRX()),
                Tuple.Create(ConnectionGroupTypeEnum.TELEOFIS_WRX, (ConnectionTypeInfo)new ConnectionTypeInfo_TeleofisWRX_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.TELEOFIS_WRX, (ConnectionTypeInfo)new ConnectionTypeInfo_TeleofisWRX_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Esco_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_EscoGPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.Eldis210x_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Eldis210x_GPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.Eldis310x_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Eldis310x_GPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.IOT_Vega_Server, (ConnectionTypeInfo)new ConnectionTypeInfo_IOT_Vega_Server()),
                Tuple.Create(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Bars02MultiportGPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Bars02MultiportGPRS_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Bars02MultiportGPRS_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Usr_Gprs232_730, (ConnectionTypeInfo)new ConnectionTypeInfo_GPRS232_730()),
                Tuple.Create(ConnectionGroupTypeEnum.iRZ_ATM, (ConnectionTypeInfo)new ConnectionTypeInfo_iRZ_ATM()),
                Tuple.Create(ConnectionGroupTypeEnum.iRZ_ATM, (ConnectionTypeInfo)new ConnectionTypeInfo_iRZ_ATM_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.iRZ_ATM, (ConnectionTypeInfo)new ConnectionTypeInfo_iRZ_ATM_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.BitCordSprutNet, (ConnectionTypeInfo)new ConnectionTypeInfo_BitCordSprutNet_Modem()),
                Tuple.Create(ConnectionGroupTypeEnum.BitCordSprutNet, (ConnectionTypeInfo)new ConnectionTypeInfo_BitCordSprutNet_GPRS_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.PulsarGPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_PulsarGPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.Robustel, (ConnectionTypeInfo)new ConnectionTypeInfo_Robustel()),
                Tuple.Create(ConnectionGroupTypeEnum.Robustel, (ConnectionTypeInfo)new ConnectionTypeInfo_Robustel_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.Robustel, (ConnectionTypeInfo)new ConnectionTypeInfo_Robustel_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Ebyte, (ConnectionTypeInfo)new ConnectionTypeInfo_Ebyte_GPRS_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Lite, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Lite()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Lite, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Lite_SMS()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Lite, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Lite_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Lite, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Lite_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Plus, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Plus()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Plus, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Plus_SMS()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Plus, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Plus_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.Lers_Plus, (ConnectionTypeInfo)new ConnectionTypeInfo_Lers_GSM_Plus_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.LoRa, (ConnectionTypeInfo)new ConnectionTypeInfo_LoRa()),
                Tuple.Create(ConnectionGroupTypeEnum.Karat902, (ConnectionTypeInfo)new ConnectionTypeInfo_Karat902()),
                Tuple.Create(ConnectionGroupTypeEnum.Karat902, (ConnectionTypeInfo)new ConnectionTypeInfo_Karat902_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.Karat902, (ConnectionTypeInfo)new ConnectionTypeInfo_Karat902_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_GPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_GPRS_SIP()),
                Tuple.Create(ConnectionGroupTypeEnum.GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_GPRS_WithoutCall()),
                Tuple.Create(ConnectionGroupTypeEnum.Eldis1203_GPRS, (ConnectionTypeInfo)new ConnectionTypeInfo_Eldis1203_GPRS()),
                Tuple.Create(ConnectionGroupTypeEnum.Usb, (ConnectionTypeInfo)new ConnectionTypeInfo_Usb())
            };

            // ToDictionary throws if two descriptors report the same Type, so each Type may appear
            // only once in the array. A throw here surfaces as a TypeInitializationException on
            // any later use of the class. A ConnectionTypeEnum value with no descriptor, such as
            // Unknown, is simply absent, so FindConnectionType returns null for it. The wrapper
            // stops callers from adding or removing entries, but the descriptors themselves stay
            // mutable, which the linking loop relies on.
            ConnectionTypes = new ReadOnlyDictionary<ConnectionTypeEnum, ConnectionTypeInfo>(
                declaredTypeInfos
                .ToDictionary(
                    c => c.Item2.Type,
                    c => c.Item2)
                );

            // One ConnectionGroupTypeInfo per group enum, keyed by its Type. Every group used in
            // the tuple array must appear here, or the indexer in the linking loop throws during
            // static initialization. A group listed twice makes ToDictionary throw. A group listed
            // here but used by no descriptor stays in the table with no connection types.
            ConnectionGroupTypes = new ReadOnlyDictionary<ConnectionGroupTypeEnum, ConnectionGroupTypeInfo>(
                new[] {
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.None),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.ComPort),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.OptoPortIEC1107),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Modem),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Radio),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.ASDV),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.ASSV),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.ASEV),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Internet_TFTP),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.SPD),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.TELEOFIS_WRX),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Esco_GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Eldis210x_GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Eldis310x_GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.IOT_Vega_Server),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Bars02Multiport_GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Usr_Gprs232_730),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.iRZ_ATM),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.BitCordSprutNet),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.PulsarGPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Robustel),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Ebyte),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Lers_Lite),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Lers_Plus),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.LoRa),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Karat902),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Eldis1203_GPRS),
                    new ConnectionGroupTypeInfo(ConnectionGroupTypeEnum.Usb)
                }
                .ToDictionary(
                    c => c.Type,
                    c => c)
                );

            // Links both ways, which must happen after both dictionaries exist. Each descriptor's
            // Group is set, and the descriptor is added to that group's connectionTypes in array
            // order. GetConnectionTypes later reads Group.Type and would fail on a descriptor left
            // unlinked.
            foreach (var tuple in declaredTypeInfos)
            {
                // The indexer, unlike FindConnectionGroupType, throws KeyNotFoundException for a
                // group missing from the table above, so a mismatch is caught at type
                // initialization rather than later.
                var connectionGroupType = ConnectionGroupTypes[tuple.Item1];
                tuple.Item2.Group = connectionGroupType;
                connectionGroupType.connectionTypes.Add(tuple.Item2);
            }

            // Inverts the descriptors' AdapterGroup property into a map from adapter group to the
            // set of connection types that belong to it. FindAdapterConnections uses this map to
            // decide which stored rows take part in an adapter-id or port comparison.
            var adapterConnectionTypes = new Dictionary<ConnectionAdapterGroupEnum, HashSet<ConnectionTypeEnum>>();

            foreach (var typeInfo in ConnectionTypes.Values)
            {
                // Descriptors with no adapter group are skipped, so None never becomes a key. A
                // search by ConnectionAdapterGroupEnum.None therefore finds no types and returns
                // an empty list.
                if (typeInfo.AdapterGroup == ConnectionAdapterGroupEnum.None)
                    continue;

                // The set is created lazily on the first descriptor of each adapter group. An
                // adapter group that no descriptor reports gets no key at all.
                if (!adapterConnectionTypes.TryGetValue(typeInfo.AdapterGroup, out HashSet<ConnectionTypeEnum> hashSet))
                {
                    hashSet = new HashSet<ConnectionTypeEnum>();
                    adapterConnectionTypes.Add(typeInfo.AdapterGroup, hashSet);
                }

                // HashSet ignores repeats. If two descriptors report the same non-None
                // AdapterGroup, both of their Types end up in that one set, and a search for that
                // adapter group compares rows of either type against each other.
                hashSet.Add(typeInfo.Type);
            }

            // Only the dictionary is read-only; the HashSet values are the same mutable instances
            // built above and are handed out as they are.
            AdapterConnectionTypes = new ReadOnlyDictionary<ConnectionAdapterGroupEnum, HashSet<ConnectionTypeEnum>>(adapterConnectionTypes);

            // Kinds that are never polled. These lists hold plain enum values, independent of the
            // descriptor table, which is why Unknown can appear here although no descriptor exists
            // for it.
            NoReadTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.Unknown,
                ConnectionTypeEnum.None,
                ConnectionTypeEnum.ASDV
            });

            // Kinds for which an archived poll asks the user for an archive path: the three
            // never-polled kinds plus the local transports (COM ports, opto-port, TFTP, USB). A
            // new local transport has to be added by hand to take part.
            ArchiveReaderTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.Unknown,
                ConnectionTypeEnum.None,
                ConnectionTypeEnum.ASDV,
                ConnectionTypeEnum.ComPort_RS232,
                ConnectionTypeEnum.ComPort_RS485,
                ConnectionTypeEnum.ComPort_RSEthernet,
                ConnectionTypeEnum.OptoPort_IEC1107,
                ConnectionTypeEnum.Ethernet_TFTP,
                ConnectionTypeEnum.Usb
            });

            // A single-entry list, so IsAsevType is true only for ASEV itself; Modem_ASEV and
            // Radio_ASEV are not included.
            AsevConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ASEV
            });

            // All four ASSV variants, so IsAssvType ignores whether the variant is CSD, GPRS, SIP
            // or without a call.
            AssvConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ASSV_CSD,
                ConnectionTypeEnum.ASSV_GPRS,
                ConnectionTypeEnum.ASSV_GPRS_SIP,
                ConnectionTypeEnum.ASSV_GPRS_WithoutCall
            });

            // Kinds treated as permanently connected. IsAlwaysOnlineConnection also requires that
            // the connection does not carry the ForcedDisconnect property flag. This list and
            // SipConnectionTypes share no members.
            AlwaysOnlineConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall,
                ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall,
                ConnectionTypeEnum.Ebyte_GPRS_WithoutCall,
                ConnectionTypeEnum.Eldis210x_GPRS,
                ConnectionTypeEnum.Esco_GPRS,
                ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall,
                ConnectionTypeEnum.IRZ_ATM_WithoutCall,
                ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall,
                ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall,
                ConnectionTypeEnum.PulsarGPRS,
                ConnectionTypeEnum.Robustel_GPRS_WithoutCall,
                ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall,
                ConnectionTypeEnum.Usr_Gprs232_730,
                ConnectionTypeEnum.Karat902_WithoutCall,
                ConnectionTypeEnum.Eldis310x_GPRS
            });

            // SIP variants only; none of them is in AlwaysOnlineConnectionTypes or
            // ModemCallingConnectionTypes, so a SIP type is never reported as calling through a
            // modem.
            SipConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ASSV_GPRS_SIP,
                ConnectionTypeEnum.Bars02Multiport_GPRS_SIP,
                ConnectionTypeEnum.IRZ_ATM_SIP,
                ConnectionTypeEnum.LERS_GSM_Lite_SIP,
                ConnectionTypeEnum.LERS_GSM_Plus_SIP,
                ConnectionTypeEnum.Robustel_GPRS_SIP,
                ConnectionTypeEnum.TELEOFIS_WRX_SIP,
                ConnectionTypeEnum.Karat902_SIP,
                ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP
            });

            // Kinds that dial out through a modem. Every entry here also appears in
            // ModemConnectionTypes, so IsModemCallingType being true implies IsModemType is true,
            // but not the other way round.
            ModemCallingConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ASSV_GPRS,
                ConnectionTypeEnum.Bars02Multiport_GPRS,
                ConnectionTypeEnum.IRZ_ATM,
                ConnectionTypeEnum.LERS_GSM_Lite,
                ConnectionTypeEnum.LERS_GSM_Plus,
                ConnectionTypeEnum.LERS_GSM_Lite_SMS,
                ConnectionTypeEnum.LERS_GSM_Plus_SMS,
                ConnectionTypeEnum.Robustel_GPRS,
                ConnectionTypeEnum.TELEOFIS_WRX,
                ConnectionTypeEnum.Karat902,
                ConnectionTypeEnum.GPRS_WithoutIdentifications
            });

            // Only RS232, RS485 and the opto-port count as serial; ComPort_RSEthernet and Usb do
            // not, although GetKeepAliveGroup puts Usb in the Serial keepAlive group.
            SerialPortConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ComPort_RS232,
                ConnectionTypeEnum.ComPort_RS485,
                ConnectionTypeEnum.OptoPort_IEC1107
            });

            // The wider modem set: the calling kinds plus ASSV_CSD, BitCordSprutNet_Modem, the
            // plain and ASEV modem and radio kinds. Like the other lists it is kept by hand, so a
            // new modem kind needs an entry here as well as in the descriptor array.
            ModemConnectionTypes = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[]
            {
                ConnectionTypeEnum.ASSV_CSD,
                ConnectionTypeEnum.ASSV_GPRS,
                ConnectionTypeEnum.Bars02Multiport_GPRS,
                ConnectionTypeEnum.BitCordSprutNet_Modem,
                ConnectionTypeEnum.IRZ_ATM,
                ConnectionTypeEnum.LERS_GSM_Lite,
                ConnectionTypeEnum.LERS_GSM_Plus,
                ConnectionTypeEnum.LERS_GSM_Lite_SMS,
                ConnectionTypeEnum.LERS_GSM_Plus_SMS,
                ConnectionTypeEnum.Modem,
                ConnectionTypeEnum.Modem_ASEV,
                ConnectionTypeEnum.Radio,
                ConnectionTypeEnum.Radio_ASEV,
                ConnectionTypeEnum.Robustel_GPRS,
                ConnectionTypeEnum.TELEOFIS_WRX,
                ConnectionTypeEnum.Karat902,
                ConnectionTypeEnum.GPRS_WithoutIdentifications
            });
        }

        /// <summary>
        /// Количество повторений при опросе. Проверяется диапазон
        /// </summary>
        public static int GetRetry(int? retry)
        {
            // Out-of-range values are replaced by the default rather than clamped. Traced: null
            // gives 3, 0 gives 3, 1 gives 1, 5 gives 5, and 6 gives 3, not 5. The HasValue test
            // runs first, so the lifted comparison with RetryMax only ever sees a real value.
            if (!retry.HasValue || retry.Value < RetryMin || retry > RetryMax)
                return RetryDefault;

            return retry.Value;
        }

        /// <summary>
        /// Проверяет, что подключение круглосуточное
        /// </summary>
        public static bool IsAlwaysOnlineConnection(GroupConnectionDef groupConnectionDef) => AlwaysOnlineConnectionTypes.Contains(groupConnectionDef.Type)
            && !groupConnectionDef.Properties.HasFlag(DbGroupConnectionPropertyEnum.ForcedDisconnect);

        /// <summary>
        /// Проверяет, что тип подключения является неопрашиваемым
        /// </summary>
        public static bool IsNoReadType(ConnectionTypeEnum connectionType) => NoReadTypes.Contains(connectionType);

        /// <summary>
        /// Проверяет, что тип подключения свядан с операцией "Архивируемый опрос"
        /// </summary>
        public static bool IsArchiveReaderType(ConnectionTypeEnum connectionType) => ArchiveReaderTypes.Contains(connectionType);

        /// <summary>
        /// Проверяет, что идентификатор типа подключения для АСЕВ
        /// </summary>
        public static bool IsAsevType(ConnectionTypeEnum connectionType) => AsevConnectionTypes.Contains(connectionType);

        /// <summary>
        /// Проверяет, что идентификатор типа подключения для АССВ
        /// </summary>
        public static bool IsAssvType(ConnectionTypeEnum connectionType) => AssvConnectionTypes.Contains(connectionType);

        /// <summary>
        /// Проверяет, что идентификатор типа подключения для SIP-аккаунта
        /// </summary>
        public static bool IsSipType(this ConnectionTypeEnum connectionType) => SipConnectionTypes.Contains(connectionType);

        /// <summary>
        /// Определяет, что идентификатор типа подключения работает с модемом (зовно)
        /// </summary>
        public static bool IsModemCallingType(this ConnectionTypeEnum connectionType) => ModemCallingConnectionTypes.Contains(connectionType);

        /// <summary>
        /// An extension method: true only for RS232, RS485 and the opto-port, as listed in
        /// SerialPortConnectionTypes, and false for every other value including undefined ones.
        /// </summary>
        public static bool IsSerialPortType(this ConnectionTypeEnum connectionType) => SerialPortConnectionTypes.Contains(connectionType);

        /// <summary>
        /// An extension method over ModemConnectionTypes; a linear Contains over a short fixed
        /// list, with no descriptor lookup involved.
        /// </summary>
        public static bool IsModemType(this ConnectionTypeEnum connectionType) => ModemConnectionTypes.Contains(connectionType);

        /// <summary>
        /// Получает дескриптор группы подключений по ID
        /// </summary>
        public static ConnectionGroupTypeInfo FindConnectionGroupType(ConnectionGroupTypeEnum type)
        {
            // Returns null instead of throwing when the group is absent, so callers must check the
            // result; the static constructor itself uses the throwing indexer instead.
            if (ConnectionGroupTypes.TryGetValue(type, out ConnectionGroupTypeInfo value))
                return value;
            return null;
        }

        /// <summary>
        /// Получает дескриптор вида подключения по ID
        /// </summary>
        public static ConnectionTypeInfo FindConnectionType(ConnectionTypeEnum type)
        {
            // Null for any value without a descriptor, for example Unknown or an integer cast from
            // storage that matches no declared descriptor.
            if (ConnectionTypes.TryGetValue(type, out ConnectionTypeInfo value))
                return value;
            return null;
        }

        /// <summary>
        /// Получает дескриптор вида подключения по ID из базы данных
        /// </summary>
        public static ConnectionTypeInfo FindConnectionType(DbGroupConnection dbGroupConnection)
        {
            // A null row yields null, the same answer as an unregistered type, so callers cannot
            // tell the two cases apart.
            if (dbGroupConnection == null)
                return null;
            // The stored integer is cast to the enum without a range check; a value that no
            // descriptor reports simply misses in the dictionary and null comes back.
            return FindConnectionType((ConnectionTypeEnum)dbGroupConnection.Type);
        }

        /// <summary>
        /// Получает описание группового подключения
        /// </summary>
        public static string GetGroupConnectionDescription(this DbGroupConnection dbGroupConnection)
        {
            // A null row gives a null description, matching the other overload's result for types
            // it does not describe.
            if (dbGroupConnection == null)
                return null;

            // Converts the row and its LoRa server id into definition objects and passes both to
            // the overload below, which builds the text from those definitions only.
            return GetGroupConnectionDescription(GroupConnectionDef.FromDb(dbGroupConnection),
                LoRaServerDef.FromDb(dbGroupConnection.LoRaServerId));
        }

        /// <summary>
        /// Получает описание группового подключения
        /// </summary>
        public static string GetGroupConnectionDescription(GroupConnectionDef groupConnection, LoRaServerDef LoRaServer)
        {
            // Stays null for any type that has no case below, such as Unknown, so callers may
            // receive null even for a non-null connection.
            string result = null;

            switch (groupConnection.Type)
            {
                case ConnectionTypeEnum.None:
                    result = "Без подключения";
                    break;

                case ConnectionTypeEnum.ComPort_RS232:
                case ConnectionTypeEnum.ComPort_RS485:
                    // The stored speed is mapped to ComPortSpeedEnum and printed as its integer
                    // value. A blank port name and an unknown speed both print "(?)", so an empty
                    // row reads "(?), скорость:(?)".
                    ComPortSpeedEnum? speed1 = SerialPortHelper.FindSpeed(groupConnection.ComSpeed);
                    result = $"{(string.IsNullOrWhiteSpace(groupConnection.ComPortName) ? "(?)" : groupConnection.ComPortName)}, скорость:{(speed1.HasValue ? ((int)speed1.Value).ToString() : "(?)")}";
                    break;

                case ConnectionTypeEnum.OptoPort_IEC1107:
                    // Only the port name is shown; the speed is not part of the opto-port text.
                    result = $"Опто-порт, {(string.IsNullOrWhiteSpace(groupConnection.ComPortName) ? "(?)" : groupConnection.ComPortName)}";
                    break;

                case ConnectionTypeEnum.ComPort_RSEthernet:
                    // The address is printed as stored, so a null address leaves an empty gap
                    // after "адрес:", while a missing port prints "(?)".
                    result = $"COM-порт, адрес:{groupConnection.NetworkAddress}, порт:{(groupConnection.NetworkPort.HasValue ? groupConnection.NetworkPort.ToString() : "(?)")}";
                    break;

                case ConnectionTypeEnum.Ethernet_TFTP:
                    // Only the address; TFTP connections have no port shown.
                    result = $"Интернет (TFTP), адрес:{groupConnection.NetworkAddress}";
                    break;

                case ConnectionTypeEnum.SPD:
                    // The phone is appended only when it is not blank; an empty adapter id still
                    // prints the label with nothing after the colon.
                    result = $"Взлет СПД, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall:
                case ConnectionTypeEnum.TELEOFIS_WRX_SIP:
                case ConnectionTypeEnum.TELEOFIS_WRX:
                    // All three Teleofis variants produce the same text, so the variant cannot be
                    // read from the description. The two phones are checked separately: with
                    // PhoneNumber blank and PhoneNumber2 "X", the text ends in ", телефон 2:X"
                    // with no phone 1.
                    result = $"Teleofis WRX, IMEI:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.IRZ_ATM_WithoutCall:
                case ConnectionTypeEnum.IRZ_ATM_SIP:
                case ConnectionTypeEnum.IRZ_ATM:
                    // Same pattern as Teleofis: the variant is not shown, and each phone is added
                    // only when it is not blank.
                    result = $"iRZ ATM, IMEI:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.Esco_GPRS:
                    // One phone only; PhoneNumber2 is never shown for this kind.
                    result = $"ЭСКО-GPRS, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Eldis210x_GPRS:
                    // The adapter id is labelled IMEI for this kind, and only the first phone is
                    // shown.
                    result = $"GPRS-модем EL-210X, IMEI:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.Modem_ASEV:
                    // Unlike most cases, the phone is inserted even when blank, so an empty number
                    // yields "Модем, телефон:".
                    result = $"Модем, телефон:{groupConnection.PhoneNumber}";
                    break;

                case ConnectionTypeEnum.Radio:
                case ConnectionTypeEnum.Radio_ASEV:
                    // Radio reuses the PhoneNumber field as the callsign, again inserted even when
                    // blank.
                    result = $"Радио, позывной:{groupConnection.PhoneNumber}";
                    break;

                case ConnectionTypeEnum.ASSV_CSD:
                case ConnectionTypeEnum.ASSV_GPRS:
                case ConnectionTypeEnum.ASSV_GPRS_SIP:
                case ConnectionTypeEnum.ASSV_GPRS_WithoutCall:
                    // Plain concatenation; a null AdapterId adds nothing after "идентификатор:".
                    result = "АССВ-030, идентификатор:" + groupConnection.AdapterId;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.ASEV:
                    // Shows id, address and port together; a missing port prints "(?)", and a null
                    // address or id prints as empty.
                    result = $"АСЕВ-040, идентификатор:{groupConnection.AdapterId}, адрес:{groupConnection.NetworkAddress}, порт:{(groupConnection.NetworkPort.HasValue ? groupConnection.NetworkPort.ToString() : "(?)")}";
                    break;

                case ConnectionTypeEnum.IOT_Vega_Server:
                    // Server address and port are added only when the LoRa server definition was
                    // supplied. A connection without a server id still prints "номер:(?)".
                    result = $"LoRa-сервер IOT Vega, номер:{(groupConnection.LoRaServerId.HasValue ? groupConnection.LoRaServerId.Value.ToString() : "(?)")}";
                    if (LoRaServer != null)
                        result += $", адрес:{LoRaServer.NetworkAddress}, порт:{LoRaServer.NetworkPort}";
                    break;

                case ConnectionTypeEnum.LoRa:
                    // Falls back to "(?)" when the adapter id is null or empty, unlike the GPRS
                    // cases that print an empty id as is.
                    result = "Адаптер LoRa, идентификатор:" + (!groupConnection.AdapterId.IsNullOrEmpty() ? groupConnection.AdapterId : "(?)");
                    break;

                case ConnectionTypeEnum.ASDV:
                    // A fixed label; no field of the connection is used.
                    result = "АСДВ-020";
                    break;

                case ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall:
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP:
                case ConnectionTypeEnum.GPRS_WithoutIdentifications:
                    // These kinds are identified by listening port alone, so the port leads the
                    // text and no adapter id is shown.
                    result = $"GPRS-адаптер на порте {(groupConnection.NetworkPort.HasValue ? groupConnection.NetworkPort.ToString() : "(?)")}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall:
                case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
                case ConnectionTypeEnum.Bars02Multiport_GPRS:
                    // All three Bars-02 variants share one text with a single phone.
                    result = $"GPRS-модем БАРС-02(Многопортовый), идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Usr_Gprs232_730:
                    // One phone only, appended when not blank.
                    result = $"GPRS-модем USR-GPRS232-730, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall:
                case ConnectionTypeEnum.BitCordSprutNet_Modem:
                    // The modem and GPRS variants share the text, and both phones may appear.
                    result = $"GPRS-модем BitCord SprutNet, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.PulsarGPRS:
                    // One phone only, appended when not blank.
                    result = $"GPRS-модем Пульсар, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Robustel_GPRS_WithoutCall:
                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                case ConnectionTypeEnum.Robustel_GPRS:
                    // All three Robustel variants share one text; each phone is appended
                    // independently.
                    result = $"GPRS-модем Robustel, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.Ebyte_GPRS_WithoutCall:
                    // One phone only, appended when not blank.
                    result = $"GPRS-модем EBYTE, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                case ConnectionTypeEnum.LERS_GSM_Lite:
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                    // All four Lite variants, including the SMS one, share the text, and
                    // PhoneNumber2 is not shown.
                    result = $"Адаптер ЛЭРС GSM Lite, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                case ConnectionTypeEnum.LERS_GSM_Plus:
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                    // Same as Lite, with the Plus label; the four variants are indistinguishable
                    // in the text.
                    result = $"Адаптер ЛЭРС GSM Plus, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Karat902_WithoutCall:
                case ConnectionTypeEnum.Karat902_SIP:
                case ConnectionTypeEnum.Karat902:
                    // Both phones may appear, each only when not blank.
                    result = $"Коммуникатор GSM/GPRS КАРАТ-902, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.Eldis1203_GPRS:
                    // One phone only, appended when not blank.
                    result = $"GPRS-модем EL-1203, идентификатор:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон:" + groupConnection.PhoneNumber;
                    break;

                case ConnectionTypeEnum.Eldis310x_GPRS:
                    // Labels the id as IMEI like EL-210X, but shows both phones.
                    result = $"GPRS-модем EL-310X, IMEI:{groupConnection.AdapterId}";
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber))
                        result += ", телефон 1:" + groupConnection.PhoneNumber;
                    if (!string.IsNullOrWhiteSpace(groupConnection.PhoneNumber2))
                        result += ", телефон 2:" + groupConnection.PhoneNumber2;
                    break;

                case ConnectionTypeEnum.Usb:
                    // The null-conditional call makes a missing device yield "USB, ", since
                    // concatenating null adds nothing.
                    result = "USB, " + groupConnection.VspUsbDevice?.ToString();
                    break;
            }

            // Any type not matched above returns null.
            return result;
        }

        /// <summary>
        /// Получает группы видов подключения, допустимые для типа оборудования
        /// </summary>
        public static HashSet<ConnectionGroupTypeEnum> GetConnectionTypes(EquipTypeInfo equipTypeInfo, ConnectionTypeCaseEnum groupConnectionTypeCase)
        {
            // Collects the groups offered for an equipment type in the given case. A HashSet is
            // used because several connection types of one group collapse into a single group
            // entry.
            var result = new HashSet<ConnectionGroupTypeEnum>();

            foreach (var item in equipTypeInfo.ConnectionTypes)
            {
                // HasFlag is true only when every bit of the requested case is set in the
                // equipment's flags. A zero case value is contained in any flags, so it would let
                // every entry through.
                if (!item.Value.HasFlag(groupConnectionTypeCase))
                    continue;

                // Skips equipment entries whose type has no descriptor, which also keeps the
                // indexer on the next line from throwing.
                if (!ConnectionTypes.ContainsKey(item.Key))
                    continue;

                // Group is set for every descriptor by the linking loop in the static constructor,
                // so it is not null here.
                ConnectionGroupTypeEnum groupTypeEnum = ConnectionTypes[item.Key].Group.Type;

                // The None group is never offered, even when the equipment lists
                // ConnectionTypeEnum.None for the requested case.
                if (groupTypeEnum == ConnectionGroupTypeEnum.None)
                    continue;

                // Duplicates vanish: if the equipment allows two types declared under the same
                // group in the array, that group is added once.
                result.Add(groupTypeEnum);
            }

            return result;
        }

        /// <summary>
        /// Определяет, является ли полученный вид подключения портом для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static bool IsAdapterConnection(ConnectionTypeEnum connectionType)
        {
            // An unregistered type yields null here, which the next line turns into false instead
            // of an exception.
            ConnectionTypeInfo connectionTypeInfo = FindConnectionType(connectionType);

            // True only when the descriptor names an adapter group other than None; the same rule
            // decides membership in AdapterConnectionTypes.
            return connectionTypeInfo == null ? false : connectionTypeInfo.AdapterGroup != ConnectionAdapterGroupEnum.None;
        }

        /// <summary>
        /// Проверяет наличие подключений для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static bool ExistsAdapterConnection(DevExpress.Xpo.Session session, ConnectionTypeEnum connectionType, int? systemNodeId, int? skipGroupConnectionId, string adapterId, int? networkPort = null)
        {
            // Builds the full matching list and tests its Count, so the cost is that of
            // FindAdapterConnections, not of an early-exit check.
            return FindAdapterConnections(session, connectionType, systemNodeId, skipGroupConnectionId, adapterId, networkPort).Count > 0;
        }

        /// <summary>
        /// Проверяет наличие подключений для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static bool ExistsAdapterConnection(DevExpress.Xpo.Session session, ConnectionAdapterGroupEnum connectionAdapterGroup, int? systemNodeId, int? skipGroupConnectionId, string adapterId, int? networkPort = null)
        {
            // session.Query is passed as IEnumerable, so the filtering in the last overload binds
            // to Enumerable.Where and runs in memory over every DbGroupConnection row the query
            // returns.
            return FindAdapterConnections(session.Query<DbGroupConnection>(), connectionAdapterGroup, systemNodeId, skipGroupConnectionId, adapterId, networkPort).Count > 0;
        }

        /// <summary>
        /// Находит подключения для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static List<DbGroupConnection> FindAdapterConnections(DevExpress.Xpo.Session session, ConnectionTypeEnum connectionType, int? systemNodeId, int? skipGroupConnectionId, string adapterId, int? networkPort = null)
        {
            // The adapter group is taken from the descriptor of the given type; an unknown type
            // has no descriptor and gives an empty list.
            ConnectionTypeInfo connectionTypeInfo = FindConnectionType(connectionType);
            if (connectionTypeInfo == null)
            {
                return new List<DbGroupConnection>();
            }

            // A type whose descriptor has AdapterGroup None reaches the final overload and gets an
            // empty list there, since None is never a key.
            return FindAdapterConnections(session.Query<DbGroupConnection>(), connectionTypeInfo.AdapterGroup, systemNodeId, skipGroupConnectionId, adapterId, networkPort);
        }

        /// <summary>
        /// Находит подключения для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static List<DbGroupConnection> FindAdapterConnections(DevExpress.Xpo.Session session, ConnectionAdapterGroupEnum connectionAdapterGroup, int? systemNodeId, int? skipGroupConnectionId, string adapterId, int? networkPort = null)
        {
            // Same as the overload above, but the adapter group is passed directly instead of
            // being looked up from a connection type.
            return FindAdapterConnections(session.Query<DbGroupConnection>(), connectionAdapterGroup, systemNodeId, skipGroupConnectionId, adapterId, networkPort);
        }

        /// <summary>
        /// Находит подключения для АСЕВ/АССВ/АСДВ/АСУВ
        /// </summary>
        public static List<DbGroupConnection> FindAdapterConnections(IEnumerable<DbGroupConnection> allGroupConnections, ConnectionAdapterGroupEnum connectionAdapterGroup, int? systemNodeId, int? skipGroupConnectionId, string adapterId, int? networkPort = null)
        {
            // An adapter group absent from the index, including None, returns an empty list before
            // any row is read.
            if (!AdapterConnectionTypes.TryGetValue(connectionAdapterGroup, out HashSet<ConnectionTypeEnum> types))
            {
                return new List<DbGroupConnection>();
            }

            // DbGroupConnection.Type is stored as an int, so the group's enum values are converted
            // once for comparison.
            List<int> intConnectionTypes = types.Select(c => (int)c).ToList();

            // Rows must have a type in the adapter group and, when given, belong to the system
            // node. When skipGroupConnectionId is given, the row with that Id is left out. Null
            // filters switch their condition off rather than matching null.
            var query = allGroupConnections
                .Where(c =>
                    intConnectionTypes.Contains(c.Type)
                    && (!systemNodeId.HasValue || c.SystemNodeId.Id == systemNodeId.Value)
                    && (!skipGroupConnectionId.HasValue || c.Id != skipGroupConnectionId.Value)
                    );

            // The Gprs adapter group matches on NetworkPort only, and adapterId is ignored. The
            // comparison is lifted: a null networkPort matches rows whose port is null, and port
            // 5000 matches only rows with port 5000.
            if (connectionAdapterGroup == ConnectionAdapterGroupEnum.Gprs)
            {
                return query.Where(c => c.NetworkPort == networkPort).ToList();
            }
            else
            {
                // Other groups ignore networkPort and compare adapter ids through AdaptersHelper,
                // using the identifier type of each row's own descriptor. FindConnectionType
                // cannot return null here, because every type that passes the filter came from a
                // registered descriptor.
                return query.Where(c => AdaptersHelper.EqualAdaptersId(
                    FindConnectionType((ConnectionTypeEnum)c.Type).AdapterIdentificatorType,
                    c.AdapterId,
                    adapterId
                    )).ToList();
            }
        }

        /// <summary>
        /// Находит подключения, совпадающие с указанным по выбранным признакам
        /// </summary>
        public static List<DbGroupConnection> FindConnections(IEnumerable<DbGroupConnection> allGroupConnections, GroupConnectionDef connection, ConnectionTypeCompareEnum options)
        {
            // A null definition matches nothing, rather than everything.
            if (connection == null)
            {
                return new List<DbGroupConnection>();
            }

            // Each selected option narrows the same sequence further, so all chosen criteria must
            // hold at once; with no options set, every row is returned.
            IEnumerable<DbGroupConnection> query = allGroupConnections;

            // An Id of 0 skips this criterion even when Id is requested, so a definition with Id 0
            // is compared by its other fields only.
            if (options.HasFlag(ConnectionTypeCompareEnum.Id) && connection.Id != 0)
            {
                query = query.Where(c => c.Id == connection.Id);
            }

            if (options.HasFlag(ConnectionTypeCompareEnum.Name))
            {
                // string.Equals is an ordinal, case-sensitive comparison, and two null names count
                // as equal.
                query = query.Where(c => string.Equals(c.Name, connection.Name));
            }

            if (options.HasFlag(ConnectionTypeCompareEnum.Type))
            {
                // The definition's enum type is converted to the stored integer form for the
                // comparison.
                query = query.Where(c => c.Type == (int)connection.Type);
            }

            if (options.HasFlag(ConnectionTypeCompareEnum.SystemNodeId))
            {
                // Compares the node id of the row's node reference with the definition's plain
                // SystemNodeId value.
                query = query.Where(c => c.SystemNodeId.Id == connection.SystemNodeId);
            }

            // The transport comparison depends on the category of the definition's own type. A
            // type in none of the three local lists, such as USB, LoRa or SPD, gets no transport
            // filter at all.
            if (options.HasFlag(ConnectionTypeCompareEnum.TransportProperties))
            {
                var comPort = new List<int>
                {
                    (int)ConnectionTypeEnum.ComPort_RS232,
                    (int)ConnectionTypeEnum.ComPort_RS485
                };

                var phone = new List<int>
                {
                    (int)ConnectionTypeEnum.Modem,
                    (int)ConnectionTypeEnum.Radio,
                    (int)ConnectionTypeEnum.ASSV_GPRS,
                    (int)ConnectionTypeEnum.ASSV_CSD,
                    (int)ConnectionTypeEnum.ASSV_GPRS_SIP,
                    (int)ConnectionTypeEnum.ASSV_GPRS_WithoutCall,
                    (int)ConnectionTypeEnum.TELEOFIS_WRX,
                    (int)ConnectionTypeEnum.TELEOFIS_WRX_SIP,
                    (int)ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall,
                    (int)ConnectionTypeEnum.Bars02Multiport_GPRS_SIP,
                    (int)ConnectionTypeEnum.Bars02Multiport_GPRS,
                    (int)ConnectionTypeEnum.BitCordSprutNet_Modem,
                    (int)ConnectionTypeEnum.IRZ_ATM,
                    (int)ConnectionTypeEnum.IRZ_ATM_SIP,
                    (int)ConnectionTypeEnum.IRZ_ATM_WithoutCall,
                    (int)ConnectionTypeEnum.Robustel_GPRS,
                    (int)ConnectionTypeEnum.Robustel_GPRS_SIP,
                    (int)ConnectionTypeEnum.Robustel_GPRS_WithoutCall,
                    (int)ConnectionTypeEnum.LERS_GSM_Lite,
                    (int)ConnectionTypeEnum.LERS_GSM_Lite_SIP,
                    (int)ConnectionTypeEnum.LERS_GSM_Lite_SMS,
                    (int)ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall,
                    (int)ConnectionTypeEnum.LERS_GSM_Plus,
                    (int)ConnectionTypeEnum.LERS_GSM_Plus_SIP,
                    (int)ConnectionTypeEnum.LERS_GSM_Plus_SMS,
                    (int)ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall,
                    (int)ConnectionTypeEnum.Karat902,
                    (int)ConnectionTypeEnum.Karat902_SIP,
                    (int)ConnectionTypeEnum.Karat902_WithoutCall,
                    (int)ConnectionTypeEnum.GPRS_WithoutIdentifications,
                    (int)ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP,
                    (int)ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall
                };

                var network = new List<int>
                {
                    (int)ConnectionTypeEnum.ComPort_RSEthernet,
                    (int)ConnectionTypeEnum.Ethernet_TFTP,
                    (int)ConnectionTypeEnum.ASEV
                };

                // RS232 and RS485 are treated as one port family, so an RS485 row on the same port
                // name and speed matches an RS232 definition.
                if (comPort.Contains((int)connection.Type))
                {
                    query = query.Where(c => comPort.Contains(c.Type));
                    // Exact string equality, so port names differing only in letter case do not
                    // match.
                    query = query.Where(c => c.ComPortName == connection.ComPortName);
                    query = query.Where(c => c.ComSpeed == connection.ComSpeed);
                }
                else if (phone.Contains((int)connection.Type))
                {
                    // The definition's two phones are cross-checked against both phone fields of
                    // each row, and blank phones of the definition are ignored. Example:
                    // definition phone "A" with phone 2 blank matches a row whose PhoneNumber2 is
                    // "A". When both of the definition's phones are blank, nothing matches.
                    query = query.Where(c => phone.Contains(c.Type)
                         && (!string.IsNullOrWhiteSpace(connection.PhoneNumber) && (c.PhoneNumber == connection.PhoneNumber || c.PhoneNumber2 == connection.PhoneNumber)
                         || !string.IsNullOrWhiteSpace(connection.PhoneNumber2) && (c.PhoneNumber == connection.PhoneNumber2 || c.PhoneNumber2 == connection.PhoneNumber2))
                    );
                }
                else if (network.Contains((int)connection.Type))
                {
                    // Network kinds match on exact address equality, again across the whole
                    // family, so a TFTP row can match an ASEV definition with the same address.
                    query = query.Where(c => network.Contains(c.Type)
                         && c.NetworkAddress == connection.NetworkAddress
                    );

                    // A set port must equal the row's port exactly, and a row with no port never
                    // matches a definition that has one.
                    if (connection.NetworkPort.HasValue)
                    {
                        query = query.Where(c => c.NetworkPort.HasValue && c.NetworkPort.Value == connection.NetworkPort.Value);
                    }
                    else
                    {
                        // A definition without a port matches only rows that also have no port.
                        query = query.Where(c => !c.NetworkPort.HasValue);
                    }
                }
            }

            // The query runs only here, when the list is built; the lists captured above are read
            // row by row during that enumeration.
            return query.ToList();
        }

        /// <summary>
        /// Определяет, что это типы подключения модема или интернет в IEC
        /// </summary>
        public static bool IsModemOrGprsConnectionTimeOut(ConnectionTypeEnum connectionType)
        {
            // True for every listed modem, radio, SPD and GPRS kind; every other value falls to
            // default and gives false. That includes None, the COM ports, opto-port, TFTP, ASEV,
            // ASDV, LoRa, IOT Vega and USB.
            switch (connectionType)
            {
                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.Modem_ASEV:
                case ConnectionTypeEnum.Radio:
                case ConnectionTypeEnum.Radio_ASEV:
                case ConnectionTypeEnum.ASSV_CSD:
                case ConnectionTypeEnum.ASSV_GPRS:
                case ConnectionTypeEnum.SPD:
                case ConnectionTypeEnum.ASSV_GPRS_SIP:
                case ConnectionTypeEnum.ASSV_GPRS_WithoutCall:
                case ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall:
                case ConnectionTypeEnum.Esco_GPRS:
                case ConnectionTypeEnum.Eldis210x_GPRS:
                case ConnectionTypeEnum.TELEOFIS_WRX_SIP:
                case ConnectionTypeEnum.TELEOFIS_WRX:
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall:
                case ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall:
                case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
                case ConnectionTypeEnum.Bars02Multiport_GPRS:
                case ConnectionTypeEnum.Usr_Gprs232_730:
                case ConnectionTypeEnum.IRZ_ATM_WithoutCall:
                case ConnectionTypeEnum.IRZ_ATM_SIP:
                case ConnectionTypeEnum.IRZ_ATM:
                case ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall:
                case ConnectionTypeEnum.PulsarGPRS:
                case ConnectionTypeEnum.Robustel_GPRS_WithoutCall:
                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                case ConnectionTypeEnum.Robustel_GPRS:
                case ConnectionTypeEnum.Ebyte_GPRS_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                case ConnectionTypeEnum.LERS_GSM_Lite:
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                case ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                case ConnectionTypeEnum.LERS_GSM_Plus:
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                case ConnectionTypeEnum.BitCordSprutNet_Modem:
                case ConnectionTypeEnum.Karat902_WithoutCall:
                case ConnectionTypeEnum.Karat902_SIP:
                case ConnectionTypeEnum.Karat902:
                case ConnectionTypeEnum.GPRS_WithoutIdentifications_SIP:
                case ConnectionTypeEnum.GPRS_WithoutIdentifications:
                case ConnectionTypeEnum.Eldis1203_GPRS:
                case ConnectionTypeEnum.Eldis310x_GPRS:
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Добавляет постфикс для голосового вызова
        /// </summary>
        public static bool AddVoiceCallPostfixToPhone(string phone, out string result)
        {
            // The phone must not be null, because TrimEnd is called on it before any check.
            // Traced: "123 " gives "123;" and true; "123;" gives false with the input unchanged;
            // "12; " trims to "12;", ends with ";", so false and result keeps the original "12; ";
            // a blank string gives false and returns the input.
            if (!phone.TrimEnd().IsNullOrEmpty() && !phone.TrimEnd().EndsWith(";"))
            {
                result = phone.TrimEnd() + ";";
                return true;
            }
            result = phone;
            return false;
        }

        /// <summary>
        /// Определяет группу keepAlive для типа подключения
        /// </summary>
        public static ConnectionKeepAliveGroupEnum GetKeepAliveGroup(this ConnectionTypeEnum connectionType, bool isPowerSavingMode)
        {
            // Maps a connection type to the keepAlive group whose default interval
            // GetDefaultKeepAliveTimeOut returns. Types with no case below fall through to
            // Default, for example None, ASDV, LoRa and Radio.
            switch (connectionType)
            {
                case ConnectionTypeEnum.ComPort_RS232:
                case ConnectionTypeEnum.ComPort_RS485:
                case ConnectionTypeEnum.OptoPort_IEC1107:
                case ConnectionTypeEnum.Usb:
                    // Serial group: the local port kinds plus USB, which SerialPortConnectionTypes
                    // does not count as serial.
                    return ConnectionKeepAliveGroupEnum.Serial;

                case ConnectionTypeEnum.ComPort_RSEthernet:
                case ConnectionTypeEnum.Ethernet_TFTP:
                case ConnectionTypeEnum.IOT_Vega_Server:
                    // The LoRa server kind shares the Ethernet group with the network-attached
                    // kinds.
                    return ConnectionKeepAliveGroupEnum.Ethernet;

                case ConnectionTypeEnum.Modem:
                case ConnectionTypeEnum.Modem_ASEV:
                case ConnectionTypeEnum.ASSV_CSD:
                case ConnectionTypeEnum.BitCordSprutNet_Modem:
                    // Circuit-switched kinds; BitCordSprutNet_Modem lands here while its GPRS
                    // variant goes to the GPRS group.
                    return ConnectionKeepAliveGroupEnum.CSD;

                case ConnectionTypeEnum.ASEV:
                    return ConnectionKeepAliveGroupEnum.ASEV;

                case ConnectionTypeEnum.SPD:
                    return ConnectionKeepAliveGroupEnum.SPD;

                case ConnectionTypeEnum.ASSV_GPRS:
                case ConnectionTypeEnum.ASSV_GPRS_SIP:
                case ConnectionTypeEnum.ASSV_GPRS_WithoutCall:
                    // Only the ASSV GPRS kinds depend on the power-saving flag. Traced with
                    // GetDefaultKeepAliveTimeOut: ASSV_GPRS without power saving gives 40000, and
                    // with it gives 10000.
                    if (!isPowerSavingMode)
                        return ConnectionKeepAliveGroupEnum.ASSV_GPRS;
                    return ConnectionKeepAliveGroupEnum.ASSV_GPRS_PowerSavingMode;

                case ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall:
                case ConnectionTypeEnum.Esco_GPRS:
                case ConnectionTypeEnum.Eldis210x_GPRS:
                case ConnectionTypeEnum.Bars02Multiport_GPRS_WithoutCall:
                case ConnectionTypeEnum.Bars02Multiport_GPRS_SIP:
                case ConnectionTypeEnum.Bars02Multiport_GPRS:
                case ConnectionTypeEnum.Usr_Gprs232_730:
                case ConnectionTypeEnum.IRZ_ATM_WithoutCall:
                case ConnectionTypeEnum.IRZ_ATM_SIP:
                case ConnectionTypeEnum.IRZ_ATM:
                case ConnectionTypeEnum.BitCordSprutNet_GPRS_WithoutCall:
                case ConnectionTypeEnum.PulsarGPRS:
                case ConnectionTypeEnum.Robustel_GPRS_WithoutCall:
                case ConnectionTypeEnum.Robustel_GPRS_SIP:
                case ConnectionTypeEnum.Robustel_GPRS:
                case ConnectionTypeEnum.Ebyte_GPRS_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Lite_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Lite_SIP:
                case ConnectionTypeEnum.LERS_GSM_Lite:
                case ConnectionTypeEnum.LERS_GSM_Lite_SMS:
                case ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall:
                case ConnectionTypeEnum.LERS_GSM_Plus_SIP:
                case ConnectionTypeEnum.LERS_GSM_Plus:
                case ConnectionTypeEnum.LERS_GSM_Plus_SMS:
                case ConnectionTypeEnum.Karat902_WithoutCall:
                case ConnectionTypeEnum.Karat902_SIP:
                case ConnectionTypeEnum.Karat902:
                case ConnectionTypeEnum.Eldis1203_GPRS:
                case ConnectionTypeEnum.Eldis310x_GPRS:
                    // All these kinds share the GPRS group, whose interval is the 60000 fallback
                    // because GetDefaultKeepAliveTimeOut has no GPRS case.
                    return ConnectionKeepAliveGroupEnum.GPRS;
            }
            // Reached for every type not listed above, including undefined enum values; it carries
            // the same 60000 interval as GPRS.
            return ConnectionKeepAliveGroupEnum.Default;
        }

        /// <summary>
        /// Определяет интервал по умолчанию для группы подключений
        /// </summary>
        public static uint GetDefaultKeepAliveTimeOut(this ConnectionKeepAliveGroupEnum keepAliveGroup)
        {
            // Values are in milliseconds, the same unit as MinKeepAlive (3000 = 3 s). Serial's
            // 3000 equals that minimum. Groups without a case, that is GPRS and Default, fall
            // through to 60000.
            switch (keepAliveGroup)
            {
                case ConnectionKeepAliveGroupEnum.Serial:
                    return 3000u;

                case ConnectionKeepAliveGroupEnum.Ethernet:
                    return 5000u;

                case ConnectionKeepAliveGroupEnum.CSD:
                case ConnectionKeepAliveGroupEnum.SPD:
                case ConnectionKeepAliveGroupEnum.ASSV_GPRS_PowerSavingMode:
                    // CSD, SPD and power-saving ASSV share 10000, so enabling power saving lowers
                    // the ASSV GPRS interval from 40000 to this value.
                    return 10000u;

                case ConnectionKeepAliveGroupEnum.ASEV:
                    return 20000u;

                case ConnectionKeepAliveGroupEnum.ASSV_GPRS:
                    return 40000u;
            }
            // Fallback for GPRS, Default and any group value without a case; a new group gets this
            // interval unless a case is added.
            return 60000u;
        }
    }
}
