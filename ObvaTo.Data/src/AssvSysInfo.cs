/*
 * Holds system information reported by an ASSV or ASEV adapter and round-trips part of it through
 * XML. ToXml writes Id, Time, the version and type numbers, ProtocolVersion and DeviceVersionName
 * when set, and the enums as integers. FromXml reverses this, requires Id and leaves any other
 * missing element at its default. SwLogFlagLenght, SignalLevel, measureChanelCount and
 * Measurements are never written, so they come back at their defaults after a round trip.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data
{
    /// <summary>
    /// Системная информация адаптера АССВ-030 / АСЕВ-040 (из ответа на инициализацию).
    /// </summary>
    public class AssvSysInfo : AdapterSysInfo
    {
        /// <summary>
        /// Root element name; FromXml rejects any other.
        /// </summary>
        public const string XmlName = "AssvSysInfo";

        public string Id = string.Empty;
        /// <summary>
        /// Converted through AssvDateTime to and from DateTime for the XML form.
        /// </summary>
        public AssvDateTime Time;
        public int KernelVersion;
        public int DriverType;
        public int DriverVersion;
        public int ConnectReason;
        public int SwLogRowCount;
        public int SwLogFlagLenght;
        public Version ProtocolVersion;
        public bool DisableEquipControl;
        public AssvDeviceTypeEnum DeviceType;
        public string DeviceVersionName;
        public AssvInfoFlagsEnum InfoFlags;
        public SimNumberEnum ActiveSim;
        /// <summary>Уровень сигнала GSM (из ответа на инициализацию)</summary>
        public byte SignalLevel;
        /// <summary>Число измерительных (счетных) каналов адаптера</summary>
        public byte measureChanelCount;
        /// <summary>Счетные каналы: начальное и текущее показание, единица</summary>
        public List<AssvCounterChanel> Measurements = new List<AssvCounterChanel>();

        public override ConnectionAdapterKey GetConnectionAdapterKey()
        {
            // The key is built only from group AssvAsev and Id; no other field enters it.
            return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.AssvAsev, this.Id);
        }

        public XElement ToXml()
        {
            var xElement = new XElement(XmlName);
            xElement.Add(new XElement(nameof(Id), Id));
            // Written to the minute in the invariant culture, so seconds are dropped: a time of
            // 12:34:56 comes back from FromXml as 12:34:00.
            xElement.Add(new XElement(nameof(Time), AssvDateTime.ToDateTime(Time).ToString("dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture)));
            xElement.Add(new XElement(nameof(KernelVersion), KernelVersion));
            xElement.Add(new XElement(nameof(DriverType), DriverType));
            xElement.Add(new XElement(nameof(DriverVersion), DriverVersion));
            xElement.Add(new XElement(nameof(ConnectReason), ConnectReason));
            xElement.Add(new XElement(nameof(SwLogRowCount), SwLogRowCount));
            // Omitted when null, and FromXml then leaves it null.
            if (ProtocolVersion != null)
                xElement.Add(new XElement(nameof(ProtocolVersion), ProtocolVersion.ToString()));
            xElement.Add(new XElement(nameof(DisableEquipControl), DisableEquipControl));
            // Enums are written as integers, so renaming their members keeps stored XML readable,
            // but renumbering them does not.
            xElement.Add(new XElement(nameof(DeviceType), (int)DeviceType));
            if (DeviceVersionName != null)
                xElement.Add(new XElement(nameof(DeviceVersionName), DeviceVersionName));
            xElement.Add(new XElement(nameof(InfoFlags), (int)InfoFlags));
            xElement.Add(new XElement(nameof(ActiveSim), (int)ActiveSim));
            return xElement;
        }

        public static AssvSysInfo FromXml(XElement xObject)
        {
            // The XName is compared with the string name; a wrong root throws ArgumentException
            // that carries the actual local name.
            if (xObject.Name != XmlName)
                throw new ArgumentException(xObject.Name.LocalName);

            var result = new AssvSysInfo();
            XElement x;
            // Id is required. The null-forgiving operator only silences the compiler, so a missing
            // Id element throws NullReferenceException.
            result.Id = xObject.Element(nameof(Id))!.Value;
            // Each optional element is read only if present, and the assignment inside the
            // condition reuses x for every field.
            if ((x = xObject.Element(nameof(Time))) != null)
                result.Time = AssvDateTime.FromDateTime(DateTime.ParseExact(x.Value, "dd.MM.yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            if ((x = xObject.Element(nameof(KernelVersion))) != null)
                result.KernelVersion = int.Parse(x.Value);
            if ((x = xObject.Element(nameof(DriverType))) != null)
                result.DriverType = int.Parse(x.Value);
            if ((x = xObject.Element(nameof(DriverVersion))) != null)
                result.DriverVersion = int.Parse(x.Value);
            if ((x = xObject.Element(nameof(ConnectReason))) != null)
                result.ConnectReason = int.Parse(x.Value);
            if ((x = xObject.Element(nameof(SwLogRowCount))) != null)
                result.SwLogRowCount = int.Parse(x.Value);
            // Version.Parse reads the text that Version.ToString wrote in ToXml.
            if ((x = xObject.Element(nameof(ProtocolVersion))) != null)
                result.ProtocolVersion = Version.Parse(x.Value);
            // bool.Parse accepts the lowercase true/false that XElement writes for a bool.
            if ((x = xObject.Element(nameof(DisableEquipControl))) != null)
                result.DisableEquipControl = bool.Parse(x.Value);
            if ((x = xObject.Element(nameof(DeviceType))) != null)
                result.DeviceType = (AssvDeviceTypeEnum)int.Parse(x.Value);
            if ((x = xObject.Element(nameof(DeviceVersionName))) != null)
                result.DeviceVersionName = x.Value;
            if ((x = xObject.Element(nameof(InfoFlags))) != null)
                result.InfoFlags = (AssvInfoFlagsEnum)int.Parse(x.Value);
            if ((x = xObject.Element(nameof(ActiveSim))) != null)
                result.ActiveSim = (SimNumberEnum)int.Parse(x.Value);
            return result;
        }
    }

    /// <summary>
    /// Счетный канал адаптера АССВ: начальное и текущее показание и код единицы.
    /// </summary>
    public class AssvCounterChanel
    {
        /// <summary>
        /// Start reading of the counting channel.
        /// </summary>
        public double startValue;
        /// <summary>
        /// Current reading of the counting channel.
        /// </summary>
        public double currentValue;
        public byte measureUnit;
    }
}
