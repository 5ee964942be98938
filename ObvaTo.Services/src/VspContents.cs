/*
 * Defines message contents that travel as XML elements named by their kind, such as Request or
 * Response, with a Type attribute naming the concrete message. VspContent keeps a static map from
 * ident Id to type: CollectContents or RegisterContent fill it from each class's VspContentIdent
 * attribute, and FromXml reads the element name and Type attribute back through that map to build
 * the matching object, which then reads its own data. ToXml runs the other way, writing the
 * element and Type attribute before OnToXml adds the fields. Responses add Error, RequestId and
 * Message attributes and may carry a JSON payload in a Data element. TsHelperTask and
 * TsContentHelper hold group connections, modems, SIP accounts and equips and copy them between
 * ITsContentData holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    /// <summary>
    /// Implements ITsContentData with its own lists, so the TsContentHelper upsert methods can fill
    /// a task the same way as any other holder, next to the task's own state fields.
    /// </summary>
    public class TsHelperTask : ITsContentData
    {
        /// <summary>
        /// Each list starts empty and has a private setter, so callers add to it in place rather
        /// than replace it, and the upsert helpers never meet a null list.
        /// </summary>
        public List<GroupConnectionDef> GroupConnections { get; private set; } = new List<GroupConnectionDef>();
        public List<SipAccountDef> SipAccounts { get; private set; } = new List<SipAccountDef>();
        public List<ModemPoolDef> ModemPools { get; private set; } = new List<ModemPoolDef>();
        public List<ModemDef> Modems { get; private set; } = new List<ModemDef>();
        public List<RedirectEndpointDef> RedirectEndpoints { get; private set; } = new List<RedirectEndpointDef>();
        public List<EquipDef> Equips { get; private set; } = new List<EquipDef>();
        public List<RequestDef> Requests { get; private set; } = new List<RequestDef>();
        public Dictionary<int, EquipSettingProcessInfo> EquipSettingProcesses { get; private set; } = new Dictionary<int, EquipSettingProcessInfo>();

        public int SystemNodeId { get; set; }
        public TsHelperTaskTypeEnum Type { get; set; }
        public EquipDef Equip { get; set; }
        public ParamDef Param { get; set; }
        public EquipRequestStageEnum RequestStage { get; internal set; }
        public int? LastRequestId { get; set; }
        public string ValueWrite { get; set; }
        public TableKeyTypeEnum TableKeyType { get; set; }
        public ResponseEventTypeEnum ParamEvents { get; set; }
        public TaskStateEnum State { get; set; }

        public TsHelperTask()
        {
            // A new task begins in the Start state with no response events flagged.
            State = TaskStateEnum.Start;
            ParamEvents = ResponseEventTypeEnum.None;
        }
    }

    [VspContentIdent("Response:Common\\Ping")]
    public class VspContentPingResponse : VspContentResponse
    {
        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
        }
    }

    [VspContentIdent("Response:Common\\ServiceDisconnected")]
    public class VspContentServiceDisconnectedResponse : VspContentResponse
    {
        public VspContentServiceDisconnectedResponse()
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
        }
    }

    [VspContentIdent("Request:Ds\\SendEmail")]
    public class DsSendEmailRequestContent : VspContentRequest
    {
        public SmtpProperties SmtpProperties { get; set; }
        public string RecipientEmail { get; set; }

        /// <summary>
        /// SmtpProperties must be set before serializing, since ToXml is called on it directly.
        /// </summary>
        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XElement(nameof(RecipientEmail), RecipientEmail));
            xObject.Add(SmtpProperties.ToXml());
        }

        protected override void OnFromXml(XElement xObject)
        {
            // A missing RecipientEmail element makes Element return null and .Value then throws,
            // so both children written by OnToXml are expected.
            RecipientEmail = xObject.Element(nameof(RecipientEmail)).Value;
            SmtpProperties = SmtpProperties.FromXml(xObject.Element(SmtpProperties.RootName));
        }
    }

    [VspContentIdent("Request:Ts\\KeepAlive")]
    public class TsKeepAliveRequestContent : TsRequestContentBase
    {
        public TsKeepAliveRequestContent()
        {
            CommandType = TransportServiceCommandEnum.KeepAlive;
        }
    }

    [VspContentIdent("Response:Ts\\KeepAlive")]
    public class TsKeepAliveResponseContent : TsResponseContentBase
    {
        public TsKeepAliveResponseContent()
        {
            CommandType = TransportServiceCommandEnum.KeepAlive;
        }
    }

    [VspContentIdent("Request:Ts\\LicenseRemove")]
    public class TsLicenseRemoveRequestContent : VspContentRequest
    {
        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    [VspContentIdent("Request:Ts\\LicenseActivate")]
    public class TsLicenseActivateRequestContent : VspContentRequest
    {
        public string License { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // A null or blank license is not written at all, so it reads back as null rather than
            // as whitespace.
            if (!StringHelper.IsNullOrWhiteSpace(License))
                xObject.Add(new XElement(nameof(License), License));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xLicense = xObject.Element(nameof(License));

            License = xLicense != null ? xLicense.Value : null;
        }
    }

    [VspContentIdent("Response:Ts\\LicenseRemove")]
    public class TsLicenseRemoveResponseContent : VspContentResponse
    {
    }

    [VspContentIdent("Response:Ts\\LicenseActivate")]
    public class TsLicenseActivateResponseContent : VspContentResponse
    {
    }

    [VspContentIdent("Request:Ts\\MachineId")]
    public class TsMachineIdRequestContent : VspContentRequest
    {
        /// <summary>
        /// Returns a new attribute on each access with the same id as the class attribute, so the
        /// ident is reachable without an instance; the two strings must stay equal.
        /// </summary>
        public static VspContentIdentAttribute ContentIdent => new VspContentIdentAttribute("Request:Ts\\MachineId");

        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    [VspContentIdent("Response:Ts\\MachineId")]
    public class TsMachineIdResponseContent : VspContentResponse
    {
        public XElement XMachineId { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // OnFromXml looks for a child named MachineId, so the element assigned here must carry
            // that name to survive a round trip.
            if (XMachineId != null)
                xObject.Add(XMachineId);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XMachineId = xObject.Element("MachineId");
        }
    }

    [VspContentIdent("Request:Ts\\ControlModem")]
    public class TsControlModemRequestContent : TsRequestContent
    {
        /// <summary>
        /// Defaults to 5, and OnFromXml keeps this value when the attribute is absent.
        /// </summary>
        public int MessageSmsPartCount { get; set; } = 5;

        public TsControlModemRequestContent()
        {
            CommandType = TransportServiceCommandEnum.ControlModem;
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // Written even at its default, so the reader always gets an explicit value.
            xObject.Add(new XAttribute(nameof(MessageSmsPartCount), MessageSmsPartCount.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XAttribute xAttr;

            // int.Parse throws FormatException on a non-numeric attribute instead of falling back
            // to the default.
            if ((xAttr = xObject.Attribute(nameof(MessageSmsPartCount))) != null)
                MessageSmsPartCount = int.Parse(xAttr.Value);
        }
    }

    [VspContentIdent("Response:Ts\\ControlModem")]
    public class TsControlModemResponseContent : TsResponseContent
    {
        public TsControlModemResponseContent()
        {
            CommandType = TransportServiceCommandEnum.ControlModem;
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
        }
    }

    public static class TsContentHelper
    {
        /// <summary>
        /// Copies the group connections of objFrom into objTo one at a time, each together with the
        /// items it references.
        /// </summary>
        public static void UpsertGroupConnections(this ITsContentData objTo, ITsContentData objFrom)
        {
            objFrom.GroupConnections.ForEach(c => objTo.UpsertGroupConnection(objFrom, c));
        }

        public static void UpsertGroupConnection(this ITsContentData objTo, ITsContentData objFrom, GroupConnectionDef groupConnectionDef)
        {
            // The connection itself is stored as a clone, matched by Id, while the SIP account,
            // modem pool and modem below go in as the same instances taken from objFrom.
            objTo.GroupConnections.Upsert((GroupConnectionDef)groupConnectionDef.Clone(), c => c.Id == groupConnectionDef.Id);

            SipAccountDef sipAccount;
            ModemPoolDef modemPool;
            ModemDef modem;

            // Each reference is followed only when its id is set and objFrom holds an item with
            // that id; an id with no match in objFrom is skipped without error.
            if (groupConnectionDef.SipAccountId.HasValue)
            {
                sipAccount = objFrom.SipAccounts.FirstOrDefault(c => c.Id == groupConnectionDef.SipAccountId.Value);

                if (sipAccount != null)
                    objTo.SipAccounts.Upsert(sipAccount, c => c.Id == groupConnectionDef.SipAccountId.Value);
            }

            if (groupConnectionDef.ModemPoolId.HasValue)
            {
                modemPool = objFrom.ModemPools.FirstOrDefault(c => c.Id == groupConnectionDef.ModemPoolId.Value);

                if (modemPool != null)
                    objTo.ModemPools.Upsert(modemPool, c => c.Id == groupConnectionDef.ModemPoolId.Value);
            }

            if (groupConnectionDef.ModemId.HasValue)
            {
                modem = objFrom.Modems.FirstOrDefault(c => c.Id == groupConnectionDef.ModemId.Value);

                if (modem != null)
                    objTo.Modems.Upsert(modem, c => c.Id == groupConnectionDef.ModemId.Value);
            }
        }

        public static void UpsertGroupConnection(this ITsContentData objTo, DbGroupConnection dbGroupConnection)
        {
            // Builds the defs from the database record with FromDb; here SipAccountId, ModemPoolId
            // and ModemId are related records, null when absent, whose Id keys each upsert.
            objTo.GroupConnections.Upsert(GroupConnectionDef.FromDb(dbGroupConnection), c => c.Id == dbGroupConnection.Id);

            if (dbGroupConnection.SipAccountId != null)
                objTo.SipAccounts.Upsert(SipAccountDef.FromDb(dbGroupConnection.SipAccountId), c => c.Id == dbGroupConnection.SipAccountId.Id);

            if (dbGroupConnection.ModemPoolId != null)
                objTo.ModemPools.Upsert(ModemPoolDef.FromDb(dbGroupConnection.ModemPoolId), c => c.Id == dbGroupConnection.ModemPoolId.Id);

            if (dbGroupConnection.ModemId != null)
                objTo.Modems.Upsert(ModemDef.FromDb(dbGroupConnection.ModemId), c => c.Id == dbGroupConnection.ModemId.Id);
        }

        public static void UpsertEquip(this ITsContentData objTo, EquipDef equip, EquipSettingsInfo equipSettingsForReplace = null)
        {
            // Stores a clone of equip built with equipSettingsForReplace, which is null by
            // default, and matches the existing entry by Id.
            objTo.Equips.Upsert(equip.Clone(equipSettingsForReplace), c => c.Id == equip.Id);
        }
    }

    public abstract class VspContent
    {
        /// <summary>
        /// Maps an ident Id such as Request:Ts\KeepAlive to its content type; filled by
        /// RegisterContent and CollectContents and read by the lookup and factory methods.
        /// </summary>
        private static Dictionary<string, Type> typedContents;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static VspContentIdentAttribute GetContentIdent(Type type)
        {
            // inherit is true, but the attribute is declared with Inherited = false, so a subclass
            // without its own VspContentIdent attribute gets null here.
            return type.GetCustomAttributes(typeof(VspContentIdentAttribute), true).FirstOrDefault() as VspContentIdentAttribute;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Type GetContentObjectType(string identId)
        {
            Type type;

            // An unknown id yields null rather than an exception, leaving the reaction to the
            // caller.
            if (!typedContents.TryGetValue(identId, out type))
                return null;

            return type;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Type GetContentObjectType(XElement xObject)
        {
            XAttribute xType;

            if ((xType = xObject.Attribute("Type")) == null)
                return null;

            // The key is the element name plus the Type attribute, so a Response element with Type
            // Common\Ping looks up Response:Common\Ping, the reverse of what ToXml writes.
            return GetContentObjectType(xObject.Name.LocalName + ":" + xType.Value);
        }

        /// <summary>
        /// A read-only view over the same dictionary, so types registered later show up here too.
        /// </summary>
        public static ReadOnlyDictionary<string, Type> TypedContents { get; private set; }

        public VspContentIdentAttribute Ident
        {
            get
            {
                return GetContentIdent(GetType());
            }
        }

        static VspContent()
        {
            typedContents = new Dictionary<string, Type>();
            // The static constructor creates both before any registration can run, so the wrapper
            // never needs rebuilding.
            TypedContents = new ReadOnlyDictionary<string, Type>(typedContents);
        }

        public static void RegisterContent(Type type)
        {
            VspContentIdentAttribute ident = GetContentIdent(type);

            // Ids without a colon, or with nothing but blanks after it, are ignored. Unlike
            // CollectContents, an Id registered twice reaches Dictionary.Add, which throws
            // ArgumentException.
            if (ident != null && !StringHelper.IsNullOrWhiteSpace(ident.TypeName))
            {
                typedContents.Add(ident.Id, type);
            }
        }

        /// <summary>
        /// Registers every VspContent subclass in the given assemblies. Ids that are already
        /// registered are skipped and keep their first registered type.
        /// </summary>
        public static void CollectContents(System.Reflection.Assembly[] assemblies)
        {
            foreach (System.Reflection.Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // IsSubclassOf matches every type below VspContent, abstract ones included, as
                    // long as it carries its own ident attribute.
                    if (type.IsSubclassOf(typeof(VspContent)))
                    {
                        VspContentIdentAttribute ident = type.GetCustomAttributes(typeof(VspContentIdentAttribute), true).FirstOrDefault() as VspContentIdentAttribute;

                        if (ident != null && !StringHelper.IsNullOrWhiteSpace(ident.TypeName) && !typedContents.ContainsKey(ident.Id))
                        {
                            typedContents.Add(ident.Id, type);
                        }
                    }
                }
            }
        }

        public XElement ToXml()
        {
            VspContentIdentAttribute ident = GetContentIdent(GetType());

            // The element is named after the part of the Id before the colon, so
            // Request:Ts\ControlModem gives a Request element with Type Ts\ControlModem; each
            // serialized type needs its own attribute, since ident is null otherwise.
            XElement xObject = new XElement(ident.NodeName);

            // An Id without a colon writes no Type attribute, so FromXml(XElement) cannot resolve
            // the result later.
            if (ident.TypeName != null)
            {
                xObject.SetAttributeValue("Type", ident.TypeName);
            }

            OnToXml(xObject);

            return xObject;
        }

        protected abstract void OnToXml(XElement xObject);
        protected abstract void OnFromXml(XElement xObject);

        public static VspContent FromXml(XElement xObject)
        {
            // Throws InvalidCastException when the element has no Type attribute or its Id was
            // never registered.
            Type type = GetContentObjectType(xObject);

            if (type == null)
                throw new InvalidCastException();

            return FromXml(xObject, type);
        }

        public static VspContent FromXml(XElement xObject, Type objectType)
        {
            // objectType needs a public parameterless constructor; its defaults stay for anything
            // OnFromXml does not read.
            VspContent obj = (VspContent)Activator.CreateInstance(objectType);

            obj.OnFromXml(xObject);

            return obj;
        }

        public static T FromXml<T>(XElement xObject) where T : VspContent, new()
        {
            // Bypasses the registry, so T works even when it was never registered.
            T obj = new T();

            obj.OnFromXml(xObject);

            return obj;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspContent CreateEmptyObject(string identId)
        {
            // An unregistered id gives a null type, which Activator.CreateInstance rejects with
            // ArgumentNullException.
            return CreateEmptyObject(GetContentObjectType(identId));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static VspContent CreateEmptyObject(Type objectType)
        {
            return (VspContent)Activator.CreateInstance(objectType);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override string ToString()
        {
            // Serializes the whole content on each call, including a response's JSON payload.
            return ToXml().ToString();
        }
    }

    [VspContentIdent("Request:Common\\DataEvent")]
    public class VspContentDataEventRequest : VspContentRequest
    {
        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    [VspContentIdent("Response:Common\\DataEvent")]
    public class VspContentDataEventResponse : VspContentResponse
    {
        public DataEventInfo DataEvent { get; set; }

        public VspContentDataEventResponse()
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            if (DataEvent != null)
                xObject.Add(DataEvent.ToXml());
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            // The child is looked up by the name DataEvent, so the round trip depends on
            // DataEventInfo.ToXml naming its element that way.
            XElement xData = xObject.Element("DataEvent");

            if (xData != null)
                DataEvent = DataEventInfo.FromXml(xData);
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class VspContentIdentAttribute : Attribute
    {
        public string Id { get; private set; }

        public string NodeName
        {
            get
            {
                // Splits at the first colon: Response:Common\Ping gives NodeName Response and
                // TypeName Common\Ping, while an Id with no colon is all NodeName and has a null
                // TypeName.
                int idx = Id.IndexOf(':');

                if (idx == -1)
                    return Id;

                return Id.Substring(0, idx);
            }
        }

        public string TypeName
        {
            get
            {
                int idx = Id.IndexOf(':');

                if (idx == -1)
                    return null;

                return Id.Substring(idx + 1);
            }
        }

        public VspContentIdentAttribute(string id)
        {
            Id = id;
        }
    }

    [VspContentIdent("Request:Base")]
    public abstract class VspContentRequest : VspContent
    {
    }

    /// <summary>
    /// Once registered, a Response element with Type Base resolves to this class itself, giving a
    /// plain response with only the common fields.
    /// </summary>
    [VspContentIdent("Response:Base")]
    public class VspContentResponse : VspContent
    {
        public int RequestId { get; set; }
        public ErrorEnum Error { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// _data holds the live object and _dataPayload its JSON text; either may come first,
        /// depending on whether the response was built in code or read from XML.
        /// </summary>
        private object _data { get; set; }
        private string _dataPayload { get; set; }
        
        public VspContentResponse()
        {
            // Unknown is the default and is never written to XML, so a response read without an
            // Error attribute also ends as Unknown.
            Error = ErrorEnum.Unknown;
        }

        public VspContentResponse(ErrorEnum error)
        {
            Error = error;
        }

        public VspContentResponse(ErrorEnum error, string message)
        {
            Error = error;
            Message = message;
        }

        public VspContentResponse(ErrorEnum error, object data)
        {
            Error = error;
            _data = data;
        }

        public VspContentResponse(ErrorEnum error, string message, object data)
        {
            Error = error;
            Message = message;
            _data = data;
        }

        protected override void OnToXml(XElement xObject)
        {
            // Error, RequestId and Message are written only when they differ from Unknown, 0 and
            // null, so those values round trip by being absent.
            if (Error != ErrorEnum.Unknown)
                xObject.SetAttributeValue("Error", ((int)Error).ToString());

            if (RequestId != 0)
                xObject.SetAttributeValue("RequestId", RequestId.ToString());

            if (Message != null)
                xObject.SetAttributeValue("Message", Message);

            // When an object is held, the payload is serialized again on each call, replacing any
            // text read earlier.
            if (_data != null)
                _dataPayload = JsonConvert.SerializeObject(_data);

            if (_dataPayload != null)
            {
                // The payload is rebuilt from _data when one is held and wrapped in CDATA so
                // JSON characters such as < or & pass through the XML unescaped.
                XElement xData = new XElement("Data", new XCData(_dataPayload));

                xObject.Add(xData);
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("Error")) != null)
                Error = (ErrorEnum)int.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("RequestId")) != null)
                RequestId = int.Parse(xAttr.Value);

            if ((xAttr = xObject.Attribute("Message")) != null)
                Message = xAttr.Value;

            // Only the raw text is kept here; turning it into an object waits for GetData, which
            // knows the target type.
            XElement xData = xObject.Element("Data");

            if (xData != null)
            {
                _dataPayload = xData.Value; // Value = Text + CDataValue
            }
        }

        public T GetData<T>() where T : class
        {
            // A held object of another type yields null, with no attempt to read the payload
            // again.
            if (_data != null && !(_data is T))
                return default;

            if (_data != null)
                return _data as T;

            if (_dataPayload == null)
                return default;

            // The result is cached in _data, so after GetData<A>() a later GetData<B>() with an
            // unrelated B returns null although the payload remains; a JSON literal null leaves
            // _data null and is parsed again next time.
            _data = JsonConvert.DeserializeObject<T>(_dataPayload);

            return _data as T;
        }
    }
}
