/*
 * Holds a modem's configuration on a system node, optionally inside a modem pool, and moves it
 * between database rows, XML and the ModemDef used elsewhere. The system node and pool are
 * referenced by id and resolved through Data on read. The serial port is kept as a name but is
 * also written as a number when one can be derived, so either form can be read back.
 */
namespace ObvaTo.External
{
    using Data;
    using Data.SpDef;
    using Services;
    using System;
    using System.Xml.Linq;

    [VspContentIdent("Modem")]
    public class ExternalModem : ExternalDataObject
    {
        public int Id { get; internal set; }
        public ExternalSystemNode SystemNode { get; set; }

        public ExternalModemPool ModemPool { get; set; }

        public string Name { get; set; }

        public string ComPortName { get; set; }

        public string ComSpeeds { get; set; }

        public string ModemInitString { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // SystemNode is dereferenced without a check, so it must be set before writing.
            xObject.Add(new XAttribute("SystemNodeId", SystemNode.Id.ToString()));

            if (ModemPool != null) { xObject.Add(new XAttribute("ModemPoolId", ModemPool.Id.ToString())); }
            if (Name != null) { xObject.Add(new XAttribute("Name", Name)); }
            if (ComPortName != null)
            {
                xObject.Add(new XAttribute("ComPortName", ComPortName));
                // The numeric ComPort attribute is added only when SerialPortHelper can extract a
                // port number from the name; otherwise only ComPortName is written.
                if (SerialPortHelper.TryGetSerialPortNumber(ComPortName, out var portNumber)) { xObject.Add(new XAttribute("ComPort", portNumber.Value)); }
            }
            if (ComSpeeds != null) { xObject.Add(new XAttribute("ComSpeeds", ComSpeeds)); }
            if (ModemInitString != null) { xObject.Add(new XAttribute("ModemInitString", ModemInitString)); }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Id")) != null) { Id = int.Parse(xAttr.Value); }
            if ((xAttr = xObject.Attribute("SystemNodeId")) != null) { SystemNode = Data.SystemNodes[int.Parse(xAttr.Value)]; }
            if ((xAttr = xObject.Attribute("ModemPoolId")) != null) { ModemPool = Data.ModemPools[int.Parse(xAttr.Value)]; }
            if ((xAttr = xObject.Attribute("Name")) != null) { Name = xAttr.Value; }
            // ComPortName wins when both attributes exist; the numeric ComPort is turned back into
            // a name only when the name attribute is absent.
            if (xObject.TryGetAttributeValue("ComPortName", out string comPortName)) { ComPortName = comPortName; }
            else if (xObject.TryGetAttributeValue("ComPort", out string comPortNumber)) { ComPortName = SerialPortHelper.GetSerialPortName(int.Parse(comPortNumber)); }
            if ((xAttr = xObject.Attribute("ComSpeeds")) != null) { ComSpeeds = xAttr.Value; }
            if ((xAttr = xObject.Attribute("ModemInitString")) != null) { ModemInitString = xAttr.Value; }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            var dbModem = (DbModem)obj;

            Id = dbModem.Id;
            // The system node is always resolved through Data.UpdateObject, while the pool is
            // resolved only when the row has a pool id, leaving ModemPool untouched otherwise.
            SystemNode = (ExternalSystemNode)Data.UpdateObject(dbModem.SystemNodeId);
            if (dbModem.ModemPoolId != null) { ModemPool = (ExternalModemPool)Data.UpdateObject(dbModem.ModemPoolId); }
            Name = dbModem.Name;
            ComPortName = dbModem.ComPortName;
            ComSpeeds = dbModem.ComSpeeds;
            ModemInitString = dbModem.ModemInitString;
        }

        internal ModemDef ToModemDef()
        {
            var r = new ModemDef();
            r.Id = Id;
            // With no pool, ModemPoolId keeps whatever default ModemDef gives it.
            if (ModemPool != null) { r.ModemPoolId = ModemPool.Id; }
            r.Name = Name;
            r.ComPortName = ComPortName;
            // ComSpeeds is held here as one packed string and is unpacked into the definition's
            // speed collection.
            VspCommonHelper.UpsertRange(r.ComSpeeds, SerialPortHelper.UnpackSpeedsFromString(ComSpeeds));
            r.ModemInitString = ModemInitString;
            return r;
        }
    }
}
