/*
 * Holds one row of a client's object list: a collection session id, a polling flag, an optional
 * connection group, an optional error code, and one slot for each supported kind of communication
 * channel, each holding that channel's settings object. AdapterSysInfo picks a single active
 * channel by checking the slots in a fixed order, and GetConnectionAdapterKey asks that channel
 * for its key. ToXml and FromXml convert the row to and from a "ListRow" element. Scalar values
 * become child elements, and each non-null channel slot becomes a nested element built or read by
 * that channel type's own ToXml/FromXml.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;
using ObvaTo.Data;

namespace ObvaTo.Data.Transport
{
    /// <summary>Строка данных таблицы списка объектов клиента</summary>
    public class ListRow
    {
        /// <summary>
        /// Информация связи АССВ 
        /// </summary>
        public AssvSysInfo AssvSysInfo;

        /// <summary>
        /// Информация связи СПД
        /// </summary>
        public SpdSysInfo SpdSysInfo;

        /// <summary>
        /// Информация связи GPRS телеофиса
        /// </summary>
        public TeleofisSysInfo TeleofisSysInfo;

        /// <summary>
        /// Информация связи GPRS/GSM модема Esco
        /// </summary>
        public EscoGPRSSysInfo EscoGPRSSysInfo;

        /// <summary>
        /// Информация связи ЭЛДИС GPRS
        /// </summary>
        public EldisGPRSSysInfo EldisGPRSSysInfo;

        /// <summary>
        /// Информация связи Сервис VegaLoRa
        /// </summary>
        public LoRaVegaServerSysInfo LoRaVegaServerSysInfo;

        /// <summary>
        /// Информация связи GSM/GPRS
        /// </summary>
        public GPRSSysInfo GPRSSysInfo;

        /// <summary>
        /// Информация связи Bars02 Multiport GPRS/LTE
        /// </summary>
        public Bars02MultiportGPRSSysInfo Bars02MultiportGPRSSysInfo;
        
        /// <summary>
        /// Информация связи Usr-Gprs730
        /// </summary>
        public UsrGprs730SysInfo UsrGprs730SysInfo;

        /// <summary>
        /// Информация связи АРМ iRZ
        /// </summary>
        public iRZSysInfo iRZSysInfo;

        /// <summary>
        /// Информация связи BitCord+SprutNet (GPRS/LTE)
        /// </summary>
        public BitCordSprutNetGPRSSysInfo BitCordSprutNetSysInfo;

        /// <summary>
        /// Информация связи Пульсар GPRS/LTE
        /// </summary>
        public PulsarGPRSSysInfo PulsarGPRSSysInfo;

        /// <summary>
        /// Информация связи Robustel GPRS
        /// </summary>
        public RobustelGPRSSysInfo RobustelGPRSSysInfo;

        /// <summary>
        /// Информация связи Ebyte GPRS
        /// </summary>
        public EbyteGPRSSysInfo EbyteGPRSSysInfo;

        /// <summary>
        /// Информация связи ЛЕРС Lite
        /// </summary>
        public LersLiteSysInfo LersLiteSysInfo;

        /// <summary>
        /// Информация связи ЛЕРС Plus
        /// </summary>
        public LersPlusSysInfo LersPlusSysInfo;

        /// <summary>
        /// Информация связи Карат-902
        /// </summary>
        public Karat902SysInfo Karat902SysInfo;
        
        /// <summary>
        /// Информация связи Эльдис 1203 GPRS
        /// </summary>
        public Eldis1203GPRSSysInfo Eldis1203GPRSSysInfo;

        /// <summary>Сессия сбора данных</summary>
        public int CommSessionId { get; set; }

        /// <summary>Истина - необходим опрос данных (аварии со сбросом) по строке списка</summary>
        public bool IsAlive { get; set; }

        /// <summary>
        /// ID группы связи (0 - нет группы)
        /// </summary>
        public int GroupConnectionId { get; set; }

        /// <summary>
        /// A null value leaves the Error element out of ToXml, and FromXml keeps it null when that
        /// element is absent.
        /// </summary>
        public ErrorEnum? Error { get; set; }

        /// <summary>
        /// Информация об адаптере данной строки списка
        /// </summary>
        public AdapterSysInfo AdapterSysInfo
        {
            // Returns the first non-null channel slot in the fixed order below, from AssvSysInfo
            // through Eldis1203GPRSSysInfo. If several slots are filled, only the earliest in this
            // order is reported; for example, with both SpdSysInfo and GPRSSysInfo set, the result
            // is SpdSysInfo. Reordering these checks changes which channel wins.
            get
            {
                if (AssvSysInfo != null)
                    return AssvSysInfo;
                if (SpdSysInfo != null)
                    return SpdSysInfo;
                if (TeleofisSysInfo != null)
                    return TeleofisSysInfo;
                if (EscoGPRSSysInfo != null)
                    return EscoGPRSSysInfo;
                if (EldisGPRSSysInfo != null)
                    return EldisGPRSSysInfo;
                if (LoRaVegaServerSysInfo != null)
                    return LoRaVegaServerSysInfo;
                if (GPRSSysInfo != null)
                    return GPRSSysInfo;
                if (Bars02MultiportGPRSSysInfo != null)
                    return Bars02MultiportGPRSSysInfo;
                if (UsrGprs730SysInfo != null)
                    return UsrGprs730SysInfo;
                if (iRZSysInfo != null)
                    return iRZSysInfo;
                if (BitCordSprutNetSysInfo != null)
                    return BitCordSprutNetSysInfo;
                if (PulsarGPRSSysInfo != null)
                    return PulsarGPRSSysInfo;
                if (RobustelGPRSSysInfo != null)
                    return RobustelGPRSSysInfo;
                if (EbyteGPRSSysInfo != null)
                    return EbyteGPRSSysInfo;
                if (LersLiteSysInfo != null)
                    return LersLiteSysInfo;
                if (LersPlusSysInfo != null)
                    return LersPlusSysInfo;
                if (Karat902SysInfo != null)
                    return Karat902SysInfo;
                if (Eldis1203GPRSSysInfo != null)
                    return Eldis1203GPRSSysInfo;
                // Null when no channel slot is set, so callers such as GetConnectionAdapterKey
                // must allow for it.
                return null;
            }
        }

        /// <summary>
        /// Возвращает ключ адаптера по умолчанию, или null если ничего не подходит
        /// </summary>
        public ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The null-conditional operator returns null instead of throwing when AdapterSysInfo
            // finds no channel; otherwise the key comes from the selected channel object.
            return AdapterSysInfo?.GetConnectionAdapterKey();
        }

        /// <summary>
        /// Сериализация списка объектов в XML
        /// </summary>
        public XElement ToXml()
        {
            // The root name must stay "ListRow" because FromXml rejects any other element name.
            var xElement = new XElement("ListRow");

            // CommSessionId and IsAlive are always written. bool.ToString gives "True" or "False",
            // which Boolean.Parse in FromXml accepts.
            xElement.Add(new XElement("CommSessionId", CommSessionId.ToString()));
            xElement.Add(new XElement("IsAlive", IsAlive.ToString()));
            // A zero group id is left out; FromXml then keeps the default 0, so the value comes
            // back unchanged without the element.
            if (GroupConnectionId != 0)
                xElement.Add(new XElement("GroupConnectionId", GroupConnectionId.ToString()));
            // The enum is written as its integer code, so a value whose underlying code is 3
            // becomes <Error>3</Error>, and FromXml casts the parsed integer back.
            if (Error != null)
                xElement.Add(new XElement("Error", (int)Error.Value));
            // Unlike AdapterSysInfo, this writes every non-null channel slot, not just the first,
            // so a row with several slots filled yields several nested elements. Each nested
            // element's name comes from that channel type's own ToXml.
            if (AssvSysInfo != null)
                xElement.Add(AssvSysInfo.ToXml());
            if (SpdSysInfo != null)
                xElement.Add(SpdSysInfo.ToXml());
            if (TeleofisSysInfo != null)
                xElement.Add(TeleofisSysInfo.ToXml());
            if (EscoGPRSSysInfo != null)
                xElement.Add(EscoGPRSSysInfo.ToXml());
            if (EldisGPRSSysInfo != null)
                xElement.Add(EldisGPRSSysInfo.ToXml());
            if (LoRaVegaServerSysInfo != null)
                xElement.Add(LoRaVegaServerSysInfo.ToXml());
            if (GPRSSysInfo != null)
                xElement.Add(GPRSSysInfo.ToXml());
            if (Bars02MultiportGPRSSysInfo != null)
                xElement.Add(Bars02MultiportGPRSSysInfo.ToXml());
            if (UsrGprs730SysInfo != null)
                xElement.Add(UsrGprs730SysInfo.ToXml());
            if (iRZSysInfo != null)
                xElement.Add(iRZSysInfo.ToXml());
            if (BitCordSprutNetSysInfo != null)
                xElement.Add(BitCordSprutNetSysInfo.ToXml());
            if (PulsarGPRSSysInfo != null)
                xElement.Add(PulsarGPRSSysInfo.ToXml());
            if (RobustelGPRSSysInfo != null)
                xElement.Add(RobustelGPRSSysInfo.ToXml());
            if (EbyteGPRSSysInfo != null)
                xElement.Add(EbyteGPRSSysInfo.ToXml());
            if (LersLiteSysInfo != null)
                xElement.Add(LersLiteSysInfo.ToXml());
            if (LersPlusSysInfo != null)
                xElement.Add(LersPlusSysInfo.ToXml());
            if (Karat902SysInfo != null)
                xElement.Add(Karat902SysInfo.ToXml());
            if (Eldis1203GPRSSysInfo != null)
                xElement.Add(Eldis1203GPRSSysInfo.ToXml());

            return xElement;
        }

        /// <summary>
        /// Десериализация объекта из узла XML документа
        /// </summary>
        /// <returns>Объект</returns>
        public static ListRow FromXml(XElement xObject)
        {
            // XName is compared with the string through an implicit conversion, so a ListRow
            // element in an XML namespace does not match. The exception message carries the local
            // name that was found.
            if (xObject.Name != "ListRow")
                throw new ArgumentException(xObject.Name.LocalName);

            XElement xRow;

            // A new row starts with all slots null, CommSessionId 0 and IsAlive false. Each step
            // below overwrites a field only when its element is present, so missing elements keep
            // these defaults.
            var listRow = new ListRow();

            // Int32.Parse throws FormatException for non-numeric text and OverflowException for
            // values outside the int range. Nothing here catches them, so one bad value aborts the
            // whole row. Element() returns the first child with the given name, so later
            // duplicates are ignored.
            if ((xRow = xObject.Element("CommSessionId")) != null)
                listRow.CommSessionId = Int32.Parse(xRow.Value);
            if ((xRow = xObject.Element("IsAlive")) != null)
                listRow.IsAlive = Boolean.Parse(xRow.Value);
            if ((xRow = xObject.Element("GroupConnectionId")) != null)
                listRow.GroupConnectionId = Int32.Parse(xRow.Value);
            // The cast does not check that the integer is a defined ErrorEnum member; any int
            // value is accepted.
            if ((xRow = xObject.Element("Error")) != null)
                listRow.Error = (ErrorEnum)(Int32.Parse(xRow.Value));
            // Each channel element is found by name and passed to that type's FromXml. The name
            // searched for must equal the one that type's ToXml writes, and it can differ from the
            // field name: the BitCordSprutNetSysInfo field is filled from an element named
            // "BitCordSprutNetGPRSSysInfo".
            if ((xRow = xObject.Element("AssvSysInfo")) != null)
                listRow.AssvSysInfo = AssvSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("SpdSysInfo")) != null)
                listRow.SpdSysInfo = SpdSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("TeleofisSysInfo")) != null)
                listRow.TeleofisSysInfo = TeleofisSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("EscoGPRSSysInfo")) != null)
                listRow.EscoGPRSSysInfo = EscoGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("EldisGPRSSysInfo")) != null)
                listRow.EldisGPRSSysInfo = EldisGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("LoRaVegaServerSysInfo")) != null)
                listRow.LoRaVegaServerSysInfo = LoRaVegaServerSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("GPRSSysInfo")) != null)
                listRow.GPRSSysInfo = GPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("Bars02MultiportGPRSSysInfo")) != null)
                listRow.Bars02MultiportGPRSSysInfo = Bars02MultiportGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("UsrGprs730SysInfo")) != null)
                listRow.UsrGprs730SysInfo = UsrGprs730SysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("iRZSysInfo")) != null)
                listRow.iRZSysInfo = iRZSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("BitCordSprutNetGPRSSysInfo")) != null)
                listRow.BitCordSprutNetSysInfo = BitCordSprutNetGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("PulsarGPRSSysInfo")) != null)
                listRow.PulsarGPRSSysInfo = PulsarGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("RobustelSysInfo")) != null)
                listRow.RobustelGPRSSysInfo = RobustelGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("EbyteGPRSSysInfo")) != null)
                listRow.EbyteGPRSSysInfo = EbyteGPRSSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("LersLiteSysInfo")) != null)
                listRow.LersLiteSysInfo = LersLiteSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("LersPlusSysInfo")) != null)
                listRow.LersPlusSysInfo = LersPlusSysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("Karat902SysInfo")) != null)
                listRow.Karat902SysInfo = Karat902SysInfo.FromXml(xRow);
            if ((xRow = xObject.Element("Eldis1203GPRSSysInfo")) != null)
                listRow.Eldis1203GPRSSysInfo = Eldis1203GPRSSysInfo.FromXml(xRow);

            // The row is returned even if no channel element was found, in which case its
            // AdapterSysInfo is null.
            return listRow;
        }
    }
}
