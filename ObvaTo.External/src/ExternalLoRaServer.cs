/*
 * Holds one LoRa server's connection settings and moves them between a database row, XML and a
 * LoRaServerDef. Password and Token pass through CryptHelper on every path: the XML writer calls
 * it without a flag, while both readers call it with the flag true, so the values held in memory
 * are those returned by the reading call. Each optional text or port is written only when set and
 * read only when present, and the system node is resolved through Data by its id.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("LoraServer")]
    public class ExternalLoRaServer : ExternalDataObject
    {
        public int Id { get; internal set; }
        public ExternalSystemNode SystemNode { get; set; }
        public LoRaTypeEnum Type { get; set; }
        public string Name { get; set; }
        public string NetworkAddress { get; set; }
        public int? NetworkPort { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public string Note { get; set; }
        #region ctor
        public ExternalLoRaServer()
        {
        }
        #endregion ctor
        #region Methods
        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute(nameof(Id), Id.ToString()));
            // SystemNode is dereferenced unconditionally here, while OnFromXml sets it only when
            // the attribute is present, looking it up by indexer in Data.SystemNodes.
            xObject.Add(new XAttribute(nameof(SystemNode) + "Id", SystemNode.Id.ToString()));
            xObject.Add(new XAttribute(nameof(Type), (int)Type));
            if ( Name != null) xObject.Add(new XAttribute(nameof(Name), Name));
            if ( NetworkAddress != null) xObject.Add(new XAttribute(nameof(NetworkAddress), NetworkAddress));
            // A null port writes no attribute, so reading back leaves NetworkPort null instead of
            // parsing an empty value.
            if ( NetworkPort.HasValue) xObject.Add(new XAttribute(nameof(NetworkPort), NetworkPort));
            if ( UserName != null) xObject.Add(new XAttribute(nameof(UserName), UserName));
            // OnFromXml applies the same helper with the flag true, so changing one of the two
            // calls without the other changes what reads back.
            if (Password != null) xObject.Add(new XAttribute(nameof(Password), CryptHelper.CryptStringToStringUTF8(Password)));
            if ( Token != null) xObject.Add(new XAttribute(nameof(Token), CryptHelper.CryptStringToStringUTF8(Token)));
            if ( Note != null) xObject.Add(new XAttribute(nameof(Note), Note));
        }
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;
            if((xAttr = xObject.Attribute(nameof(Id))) != null) Id = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(nameof(SystemNode) + "Id")) != null) SystemNode = Data.SystemNodes[int.Parse(xAttr.Value)];
            // A missing Type attribute falls back to the enum value 2, not to the enum's default
            // value.
            Type = (LoRaTypeEnum)((xAttr = xObject.Attribute(nameof(Type))) != null ? int.Parse(xAttr.Value) : 2);
            if ((xAttr = xObject.Attribute(nameof(Name))) != null) Name = xAttr.Value;
            if ((xAttr = xObject.Attribute(nameof(NetworkAddress))) != null) NetworkAddress = xAttr.Value;
            if ((xAttr = xObject.Attribute(nameof(NetworkPort))) != null) NetworkPort = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(nameof(UserName))) != null) UserName = xAttr.Value;
            if ((xAttr = xObject.Attribute(nameof(Password))) != null) Password = CryptHelper.CryptStringToStringUTF8(xAttr.Value, true);
            if ((xAttr = xObject.Attribute(nameof(Token))) != null) Token = CryptHelper.CryptStringToStringUTF8(xAttr.Value, true);
            if ((xAttr = xObject.Attribute(nameof(Note))) != null) Note = xAttr.Value;
        }
        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbLoRaServer dbObj = (DbLoRaServer)obj;
            Id = dbObj.Id;
            SystemNode = (ExternalSystemNode)Data.UpdateObject(dbObj.SystemNodeId);
            Type = (LoRaTypeEnum)dbObj.Type;
            Name = dbObj.Name;
            NetworkAddress = dbObj.NetworkAddress;
            NetworkPort = dbObj.NetworkPort;
            UserName = dbObj.UserName;
            // Blank or whitespace-only stored values become null, so OnToXml then omits the
            // attribute instead of passing an empty string to CryptHelper.
            Password = dbObj.Password.IsNullOrWhiteSpace() ? null : CryptHelper.CryptStringToStringUTF8(dbObj.Password, true);
            Token = dbObj.Token.IsNullOrWhiteSpace() ? null : CryptHelper.CryptStringToStringUTF8(dbObj.Token, true);
            Note = dbObj.Note;
        }
        /// <summary>
        /// Copies every setting except SystemNode into a new LoRaServerDef; Password and Token go
        /// in as held in memory, after the reading CryptHelper call.
        /// </summary>
        internal LoRaServerDef ToLoRaServerDef()
        {
            return new LoRaServerDef
            {
                Id = Id,
                Type = Type,
                Name = Name,
                NetworkAddress = NetworkAddress,
                NetworkPort = NetworkPort,
                UserName = UserName,
                Password = Password,
                Token = Token,
                Note = Note,
            };
        }
        #endregion Methods
    }
}
