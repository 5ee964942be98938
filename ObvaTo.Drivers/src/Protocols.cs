/*
 * Holds one shared instance of each supported meter and transport protocol class in static
 * properties, so callers use, for example, Protocols.ModBusRTU instead of creating their own
 * object. The static constructor creates each instance once, and the private setters stop any
 * other code from replacing them. Every caller therefore shares the same protocol objects, so any
 * change to one of them, such as its StuffRequest settings, is seen everywhere. IsModbus lets
 * callers test a protocol object against the four generic Modbus framing types.
 */
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Class helps to use only One instance of every protocol
    /// </summary>
    public static class Protocols
    {
        /// <summary>
        /// Each property stays null until the static constructor has run, and only that constructor
        /// assigns it. A new protocol therefore needs both a property here and a matching
        /// assignment below, or reading it returns null.
        /// </summary>
        public static SpDataProtocol SpData { get; private set; }
        public static ModBusRTUProtocol ModBusRTU { get; private set; }
        public static ModBusAsciiProtocol ModBusAscii { get; private set; }
        public static ModBusPPPProtocol ModBusPPP { get; private set; }
        public static ModBusTCPProtocol ModBusTCP { get; private set; }
        public static M4DataProtocol M4Data { get; private set; }
        public static M4ExtendedProtocol M4Extended { get; private set; }
        // public static BitBus232Protocol BitBus232 { get; private set; } (protocol file not built, see ObvaTo.Drivers.csproj)
        public static BitBus485Protocol BitBus485 { get; private set; }
        public static MirtProtocol Mirt { get; private set; }
        public static SPD_Protocol SPD { get; private set; }
        public static TEM104Protocol Tem104 { get; private set; }
        public static TEMTesmartProtocol TemTesmart { get; private set; }
        public static MercuryProtocol Mercury { get; private set; }
        public static Set4Tm03Protocol Set4Tm03 {  get; private set; }
        public static Pch3ArtProtocol Pch3Art { get; private set; }
        // public static Vkt7Protocol Vkt7 { get; private set; } (protocol file not built, see ObvaTo.Drivers.csproj)
        public static Vkt4Protocol Vkt4 { get; private set; }
        public static KM5Protocol Km5 { get; private set; }
        public static Eu20MProtocol Eu20M { get; private set; }
        public static EscoTProtocol EscoT { get; private set; }
        // public static VTDProtocol Vtd { get; private set; } (the protocol exists nowhere, see ObvaTo.Drivers.csproj)
        public static MayakProtocol Mayak { get; private set; }
        public static TMKProtocol TMK { get; private set; }
        public static VKTProtocol VKT { get; private set; }
        public static GallezaUS01_Protocol GallezaUS01 { get; private set; }
        public static IM2300Protocol IM2300 { get; private set; }
        public static Multical6xxProtocol Multical6xx { get; private set; }
        // public static Multical66CDEProtocol Multical66CDE { get; private set; } (protocol file not built, see ObvaTo.Drivers.csproj)
        // public static MulticalIIIProtocol MulticalIII { get; private set; } (protocol file not built, see ObvaTo.Drivers.csproj)
        public static UnimexKPRProtocol UnimexKPR { get; private set; }
        public static SKU01Protocol Sku01 { get; private set; }
        /// <summary>
        /// This property has the same name as its type. Inside this class, C# still resolves new
        /// SA94_Protocol() below to the type, so the assignment compiles.
        /// </summary>
        public static SA94_Protocol SA94_Protocol { get; private set; }
        public static ApzTC11Protocol TC11Protocol { get; private set; }
        public static VegaLoRa_Protocol VegaLoRa { get; private set; }
        public static MKTSProtocol MKTS { get; private set; }
        public static ElsterLIS200Protocol ElsterLIS200 { get; private set; }
        public static ТSVProtocol TSV { get; private set; }
        public static HydraLink_Protocol HydraLink { get; private set; }
        public static WAKEProtocol WAKE { get; private set; }
        public static SIGNURProtocol SIGNUR { get; private set; }
        public static D2MagikaProtocol D2Magika { get; private set; }
        public static VTEProtocol VTE {  get; private set; }
        public static TerossProtocol Teross {  get; private set; }
        public static URSV311Vega_Protocol VegaUrsv311 {  get; private set; }
        public static PulsarProtocol Pulsar {  get; private set; }
        public static ModemProtocol Modem { get; private set; }
        public static TSSh_1M_02Protocol TSSh_1M_02 { get; private set; }
        public static TST_1MProtocol TST_1M { get; private set; }
        public static EldisProtocol Eldis { get; private set; }
        public static MicontBusRTUProtocol MicontBusRTU { get; private set; }
        public static MicontBusASCIIProtocol MicontBusASCII { get; private set; }
        /// <summary>
        /// These Modbus-named protocols have their own types. Whether IsModbus counts them as
        /// Modbus depends only on how IsAssignableTo treats them against the four generic types.
        /// </summary>
        public static UVR011ModbusProtocol UVR011ModBusRTU { get; private set; }
        public static SevenKTProtocol SevenKT { get; private set; }
        public static Sempal232Protocol Sempal232 { get; private set; }
        public static Sempal485Protocol Sempal485 { get; private set; }
        public static TeploModBusASCIIProtocol TeploModbusASCII { get; private set; }
        /// <summary>
        /// The runtime runs this once, before any member of the class is first used. If any
        /// protocol constructor throws, the class fails to initialise, and every later access to
        /// Protocols throws TypeInitializationException.
        /// </summary>
        static Protocols()
        {
            // Nothing here depends on order: GallezaUS01 is created before TMK, and VegaLoRa
            // before TC11Protocol, unlike in the declarations above. What matters is that each
            // declared property gets exactly one assignment.
            SpData = new SpDataProtocol();
            ModBusRTU = new ModBusRTUProtocol();
            ModBusAscii = new ModBusAsciiProtocol();
            ModBusPPP = new ModBusPPPProtocol();
            ModBusTCP = new ModBusTCPProtocol();
            M4Data = new M4DataProtocol();
            M4Extended = new M4ExtendedProtocol();
            // BitBus232 = new BitBus232Protocol(); (protocol file not built, see ObvaTo.Drivers.csproj)
            BitBus485 = new BitBus485Protocol();
            Mirt = new MirtProtocol();
            SPD = new SPD_Protocol();
            Tem104 = new TEM104Protocol();
            TemTesmart = new TEMTesmartProtocol();
            Mercury = new MercuryProtocol();
            Set4Tm03 = new Set4Tm03Protocol();
            Pch3Art = new Pch3ArtProtocol();
            // Vkt7 = new Vkt7Protocol(); (protocol file not built, see ObvaTo.Drivers.csproj)
            Vkt4 = new Vkt4Protocol();
            Km5 = new KM5Protocol();
            Eu20M = new Eu20MProtocol();
            EscoT = new EscoTProtocol();
            // Vtd = new VTDProtocol(); (the protocol exists nowhere, see ObvaTo.Drivers.csproj)
            Mayak = new MayakProtocol();
            GallezaUS01 = new GallezaUS01_Protocol();
            TMK = new TMKProtocol();
            VKT = new VKTProtocol();
            IM2300 = new IM2300Protocol();
            Multical6xx = new Multical6xxProtocol();
            // Multical66CDE = new Multical66CDEProtocol(); (protocol file not built, see ObvaTo.Drivers.csproj)
            // MulticalIII = new MulticalIIIProtocol(); (protocol file not built, see ObvaTo.Drivers.csproj)
            UnimexKPR = new UnimexKPRProtocol();
            Sku01 = new SKU01Protocol();
            SA94_Protocol = new SA94_Protocol();
            VegaLoRa = new VegaLoRa_Protocol();
            TC11Protocol = new ApzTC11Protocol();
            MKTS = new MKTSProtocol();
            ElsterLIS200 = new ElsterLIS200Protocol();
            TSV = new ТSVProtocol();
            HydraLink = new HydraLink_Protocol();
            WAKE = new WAKEProtocol();
            SIGNUR = new SIGNURProtocol();
            D2Magika = new D2MagikaProtocol();
            VTE = new VTEProtocol();
            Teross = new TerossProtocol();
            VegaUrsv311 = new URSV311Vega_Protocol();
            Pulsar = new PulsarProtocol();
            Modem = new ModemProtocol();
            TSSh_1M_02 = new TSSh_1M_02Protocol();
            TST_1M = new TST_1MProtocol();
            Eldis = new EldisProtocol();
            MicontBusRTU = new MicontBusRTUProtocol();
            MicontBusASCII = new MicontBusASCIIProtocol();
            UVR011ModBusRTU = new UVR011ModbusProtocol();
            SevenKT = new SevenKTProtocol();
            Sempal232 = new Sempal232Protocol();
            Sempal485 = new Sempal485Protocol();
            // This is the last assignment. After it returns, every property declared above holds
            // its own instance.
            TeploModbusASCII = new TeploModBusASCIIProtocol();

        }

        /// <summary>
        /// Returns true when the given object passes IsAssignableTo for any of ModBusRTU,
        /// ModBusAscii, ModBusPPP or ModBusTCP protocol types. The || operators short-circuit, so
        /// checking stops at the first match.
        /// </summary>
        public static bool IsModbus(Protocol protocol)
        {
            return
                protocol.IsAssignableTo(typeof(ModBusRTUProtocol)) ||
                protocol.IsAssignableTo(typeof(ModBusAsciiProtocol)) ||
                protocol.IsAssignableTo(typeof(ModBusPPPProtocol)) ||
                protocol.IsAssignableTo(typeof(ModBusTCPProtocol));
        }
    }
}
