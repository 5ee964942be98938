/*
 * Carries a transport-service request and maps it to XML and back. Scalar settings become
 * attributes on the request element, RequestId becomes a child element, and each non-empty list of
 * definitions goes into a wrapper element named after the list. OnFromXml reads each part only
 * when it is present and appends to the existing lists. Fields missing from the XML keep their
 * defaults: GetData, no parameter events and a silence pause of 2. Subclasses set the command type
 * in their constructors.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using System.Collections.Generic;
using System.Globalization;

namespace ObvaTo.Services {
    public class TsRequestContentBase: VspContentRequest, ITsContentData {
        /// <summary>
        /// Always written as a plain integer attribute and read with Int32.Parse, so a non-numeric
        /// value throws FormatException.
        /// </summary>
        public int ConnectionEvents;

        /// <summary>
        /// Written and read as a plain integer attribute, and stays 0 when the attribute is absent.
        /// </summary>
        public int Priority;

        /// <summary>
        /// When null, no RequestId element is written, and on reading an absent element leaves it
        /// null.
        /// </summary>
        public int? RequestId;

        public TransportServiceCommandEnum CommandType { get; set; }

        /// <summary>
        /// Stored as the enum's integer value, unlike CommandType, which is stored by name. None is
        /// the default.
        /// </summary>
        public ResponseEventTypeEnum ParamEvents { get; set; }

        /// <summary>
        /// Written in the invariant constant format "c" and read back with ParseExact in the same
        /// format. For example, 90 minutes gives "01:30:00" and 26 hours gives "1.02:00:00".
        /// </summary>
        public TimeSpan? UpdatePeriod { get; set; }

        /// <summary>
        /// SetAttributeValue with a null value removes the attribute, so a null request writes
        /// nothing and reading leaves the property null.
        /// </summary>
        public string ValueRequest { get; set; }

        /// <summary>
        /// Defaults to 2 when the attribute is absent. The value is always written, so a round trip
        /// keeps it.
        /// </summary>
        public int MaxUserSilencePause = 2;

        /// <summary>
        /// The lists have private setters and start empty, so callers fill them in place, and
        /// OnFromXml adds to them rather than replacing them.
        /// </summary>
        public List<GroupConnectionDef> GroupConnections { get; private set; } =  new();

        public List<EquipDef> Equips { get; private set; } = new();

        public List<ParamDef> Params { get; private set; } = new();

        public List<RequestDef> Requests { get; private set; } = new();

        public List<SipAccountDef> SipAccounts { get; private set; } = new();

        public List<LoRaServerDef> LoRaServers { get; private set; } = new();

        public List<RedirectEndpointDef> RedirectEndpoints { get; private set; } = new();

        public List<ModemPoolDef> ModemPools { get; private set; } = new();

        public List<ModemDef> Modems { get; private set; } = new();


        /// <summary>
        /// The constructor is protected, so only subclasses create instances. GetData and None are
        /// the defaults that reading keeps when the attributes are absent.
        /// </summary>
        protected TsRequestContentBase() {
            this.CommandType = TransportServiceCommandEnum.GetData;
            this.ParamEvents = ResponseEventTypeEnum.None;
        }

        protected override void OnToXml(XElement xObject) {
            // The command is written by name, for example Connect, and read back with
            // Enum.TryParse, where an unknown name leaves the default.
            xObject.SetAttributeValue(nameof(CommandType), this.CommandType.ToString());
            xObject.SetAttributeValue(nameof(ConnectionEvents), this.ConnectionEvents);
            xObject.SetAttributeValue(nameof(ParamEvents), ((int)this.ParamEvents).ToString());
            xObject.SetAttributeValue(nameof(Priority), this.Priority);

            xObject.SetAttributeValue(nameof(MaxUserSilencePause), this.MaxUserSilencePause);
            if (this.UpdatePeriod != null) {
                xObject.SetAttributeValue(nameof(UpdatePeriod), this.UpdatePeriod.Value.ToString("c", CultureInfo.InvariantCulture));
            }
            xObject.SetAttributeValue(nameof(ValueRequest), this.ValueRequest);


            // RequestId is written as a child element rather than an attribute, and only when it
            // has a value.
            if (this.RequestId != null) {
                xObject.Add(new XElement(nameof(RequestId), this.RequestId.Value.ToString()));
            }

            // A list is wrapped only when it has items, so an empty list writes no wrapper and
            // reading leaves that list empty.
            if (this.GroupConnections.Count > 0) {
                var xObjectGroups = new XElement(nameof(GroupConnections));

                foreach (var xModelObject in this.GroupConnections) {
                    var xModelElement = xModelObject.ToXml();
                    xObjectGroups.Add(xModelElement);
                }

                // The wrapper element is named after the list property, for example
                // GroupConnections, while its children take whatever names the items' ToXml gives
                // them.
                xObject.Add(xObjectGroups);
            }
            if (this.Equips.Count > 0) {
                var xObjectEquips = new XElement(nameof(Equips));

                foreach (var xModelObject in this.Equips) {
                    var xModelElement = xModelObject.ToXml();
                    xObjectEquips.Add(xModelElement);
                }

                xObject.Add(xObjectEquips);
            }
            if (this.SipAccounts.Count > 0) {
                var xObjectSipAccounts = new XElement(nameof(SipAccounts));

                foreach (var xModelOject in this.SipAccounts) {
                    var xModelElement = xModelOject.ToXml();
                    xObjectSipAccounts.Add(xModelElement);
                }

                xObject.Add(xObjectSipAccounts);
            }
            if (this.LoRaServers.Count > 0) {
                var xObjectLoRaServers = new XElement(nameof(LoRaServers));

                foreach (var xModelObject in this.LoRaServers) {
                    var xModelElement = xModelObject.ToXml();
                    xObjectLoRaServers.Add(xModelElement);
                }

                xObject.Add(xObjectLoRaServers);
            }
            if (this.RedirectEndpoints.Count > 0) {
                var xObjectRedirectEndpoints = new XElement(nameof(RedirectEndpoints));

                foreach (var xModelObject in this.RedirectEndpoints) {
                    xObjectRedirectEndpoints.Add(xModelObject.ToXml());
                }

                xObject.Add(xObjectRedirectEndpoints);
            }
            if (this.ModemPools.Count > 0) {
                var xObjectModemPools = new XElement(nameof(ModemPools));

                foreach (var xModelObject in this.ModemPools) {
                    xObjectModemPools.Add(xModelObject.ToXml());
                }

                xObject.Add(xObjectModemPools);
            }
            if (this.Modems.Count > 0) {
                var xObjectModems = new XElement(nameof(Modems));
                foreach (var xModelObject in this.Modems) {
                    xObjectModems.Add(xModelObject.ToXml());
                }
                xObject.Add(xObjectModems);
            }
            // Lists are written in this order: groups, equipment, SIP accounts, LoRa servers,
            // redirects, modem pools, modems, params and requests. Reading finds elements by name,
            // so this order does not matter to OnFromXml.
            if (this.Params.Count > 0) {
                var xObjectParams = new XElement(nameof(Params));

                foreach (var xModelObject in this.Params) {
                    var xModelElement = xModelObject.ToXml();
                    xObjectParams.Add(xModelElement);
                }

                xObject.Add(xObjectParams);
            }
            if (this.Requests.Count > 0) {
                var xObjectRequests = new XElement(nameof(Requests));

                foreach (var xModelObject in this.Requests) {
                    var xModelElement = xModelObject.ToXml();
                    xObjectRequests.Add(xModelElement);
                }

                xObject.Add(xObjectRequests);
            }
        }

        protected override void OnFromXml(XElement xObject) {
            var xAttribute = xObject.Attribute(nameof(CommandType));
            // TryParse is used only for the command, and it also accepts numeric strings such as
            // "3".
            if (xAttribute != null && Enum.TryParse(xAttribute.Value, out TransportServiceCommandEnum commandType)) {
                this.CommandType = commandType;
            }
            if ((xAttribute = xObject.Attribute(nameof(ConnectionEvents))) != null) {
                // The other attributes are parsed strictly, so a present but non-numeric value
                // throws instead of falling back to the default.
                this.ConnectionEvents = Int32.Parse(xAttribute.Value);
            }
            if ((xAttribute = xObject.Attribute(nameof(ParamEvents))) != null) {
                this.ParamEvents = (ResponseEventTypeEnum)Int32.Parse(xAttribute.Value);
            }
            if ((xAttribute = xObject.Attribute(nameof(Priority))) != null) {
                this.Priority = Int32.Parse(xAttribute.Value);
            }
            if ((xAttribute = xObject.Attribute(nameof(MaxUserSilencePause))) != null) {
                this.MaxUserSilencePause = Int32.Parse(xAttribute.Value);
            }
            if ((xAttribute = xObject.Attribute(nameof(UpdatePeriod))) != null) {
                // ParseExact with "c" throws on any other format, such as a culture-specific one.
                this.UpdatePeriod = TimeSpan.ParseExact(xAttribute.Value, "c", CultureInfo.InvariantCulture);
            }
            if ((xAttribute = xObject.Attribute(nameof(ValueRequest))) != null) {
                this.ValueRequest = xAttribute.Value;
            }

            // RequestId is taken from the first child element with that name.
            var xObjectChildElement = xObject.Element(nameof(RequestId));
            if (xObjectChildElement != null) {
                this.RequestId = Int32.Parse(xObjectChildElement.Value);
            }
            xObjectChildElement = xObject.Element(nameof(GroupConnections));
            if (xObjectChildElement != null) {
                // Items are read only from children with the singular name GroupConnection, and
                // other children of the wrapper are skipped.
                foreach (var xModelElement in xObjectChildElement.Elements("GroupConnection")) {
                    this.GroupConnections.Add(GroupConnectionDef.FromXml(xModelElement));
                }
            }

            xObjectChildElement = xObject.Element(nameof(SipAccounts));
            if (xObjectChildElement != null) {
                foreach (var xModelElementModel in xObjectChildElement.Elements("SipAccount")) {
                    this.SipAccounts.Add(SipAccountDef.FromXml(xModelElementModel));
                }
            }

            xObjectChildElement = xObject.Element(nameof(LoRaServers));
            if (xObjectChildElement != null) {
                foreach (var xModelElementModel in xObjectChildElement.Elements(nameof(LoRaServers))) {
                    this.LoRaServers.Add(LoRaServerDef.FromXml(xModelElementModel));
                }
            }

            xObjectChildElement = xObject.Element(nameof(RedirectEndpoints));
            if (xObjectChildElement != null) {
                foreach (var xModelElement in xObjectChildElement.Elements("RedirectEndpoint")) {
                    this.RedirectEndpoints.Add(RedirectEndpointDef.FromXml(xModelElement));
                }
            }

            xObjectChildElement = xObject.Element(nameof(ModemPools));
            if (xObjectChildElement != null) {
                foreach (var xModelElement in xObjectChildElement.Elements("ModemPool")) {
                    this.ModemPools.Add(ModemPoolDef.FromXml(xModelElement));
                }
            }

            xObjectChildElement = xObject.Element(nameof(Modems));
            if ( xObjectChildElement != null) {
                foreach (var xModelElementModel in xObjectChildElement.Elements("Modem")) {
                    this.Modems.Add(ModemDef.FromXml(xModelElementModel));
                }
            }
            xObjectChildElement = xObject.Element(nameof(Equips));
            if (xObjectChildElement != null) {
                foreach (var xObjectElement in xObjectChildElement.Elements("Equip")) {
                    this.Equips.Add(EquipDef.FromXml(xObjectElement));
                }
            }
            xObjectChildElement = xObject.Element(nameof(Params));
            if (xObjectChildElement != null) {
                // Params come from children named Param and requests from children named Request,
                // each parsed by its own Def type's FromXml.
                foreach (var xCurvesDef in xObjectChildElement.Elements("Param")) {
                    this.Params.Add(ParamDef.FromXml(xCurvesDef));
                }
            }
            xObjectChildElement = xObject.Element(nameof(Requests));
            if (xObjectChildElement != null) {
                foreach (var xRequestModel in xObjectChildElement.Elements("Request")) {
                    this.Requests.Add(RequestDef.FromXml(xRequestModel));
                }
            }
        }
    }
}
