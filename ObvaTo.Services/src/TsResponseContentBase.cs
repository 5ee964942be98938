/*
 * Serializes a transport-service response to XML and back, on top of the base response fields. The
 * command type goes into an attribute, the two status strings into child elements, and the device,
 * request and session lists each into a wrapper element. Writing skips blank strings and empty
 * lists, and reading fills only what is present, so absent parts keep their defaults.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data.Transport;
using ObvaTo.Services;

namespace ObvaTo.Services
{
    public class TsResponseContentBase: VspContentResponse {
        
        public string RequestStatus;

        public string RequestStatusInfo;

        public List<RequestDef> Responses = new();

        public List<DeviceDescription> ComDevices = new();

        public List<SessionDef> Sessions = new();

        public TransportServiceCommandEnum CommandType { get; set; }

        protected TsResponseContentBase() {
            this.CommandType = TransportServiceCommandEnum.GetData;
        }

        protected override void OnToXml(XElement xObject) {
            // Base fields are written before the ones added here, and reading calls the base in
            // the same order.
            base.OnToXml(xObject);

            xObject.SetAttributeValue(nameof(CommandType), this.CommandType.ToString());

            // A null, empty or whitespace status writes no element, so on reading into a new
            // instance the field stays null.
            if (!this.RequestStatus.IsNullOrWhiteSpace()) {
                xObject.Add(new XElement(nameof(RequestStatus), this.RequestStatus));
            }
            if (!this.RequestStatusInfo.IsNullOrWhiteSpace()) {
                xObject.Add(new XElement(nameof(RequestStatusInfo), this.RequestStatusInfo));
            }

            if (this.ComDevices.Count > 0) {
                var xObject2 = new XElement(nameof(this.ComDevices));

                foreach (var dataReport in this.ComDevices) {
                    var xReport = dataReport.ToXml();
                    xObject2.Add(xReport);
                }

                xObject.Add(xObject2);
            }
            if (this.Responses.Count > 0) {
                var xObject2 = new XElement(nameof(this.Responses));

                foreach (var dataReport in this.Responses) {
                    var xReport = dataReport.ToXml();
                    xObject2.Add(xReport);
                }

                xObject.Add(xObject2);
            }
            if (this.Sessions.Count > 0) {
                var xObject2 = new XElement(nameof(Sessions));

                foreach (var dataReport in this.Sessions) {
                    var xReport = dataReport.ToXml();
                    xObject2.Add(xReport);
                }

                xObject.Add(xObject2);
            }
        }

        protected override void OnFromXml(XElement xObject) {
            base.OnFromXml(xObject);

            var xAttribute = xObject.Attribute(nameof(CommandType));
            // An absent or unrecognized command name leaves the GetData default from the
            // constructor, and Enum.TryParse also accepts numeric strings.
            if (xAttribute != null && System.Enum.TryParse(xAttribute.Value, out TransportServiceCommandEnum commandType)) {
                this.CommandType = commandType;
            }

            var xObject2 = xObject.Element(nameof(RequestStatus));
            if (xObject2 != null) {
                this.RequestStatus = xObject2.Value;
            }

            xObject2 = xObject.Element(nameof(RequestStatusInfo));
            if (xObject2 != null) {
                this.RequestStatusInfo = xObject2.Value;
            }

            xObject2 = xObject.Element(nameof(ComDevices));
            if (xObject2 != null) {
                // Device children are matched by the DeviceDescription type name, unlike responses
                // and sessions, which use the fixed names Request and Session.
                foreach (var xReport in xObject2.Elements(nameof(DeviceDescription))) {
                    this.ComDevices.Add(DeviceDescription.FromXml(xReport));
                }
            }
            xObject2 = xObject.Element(nameof(Responses));
            if (xObject2 != null) {
                // Responses reuse RequestDef, so their items are read from elements named Request.
                // The lists are appended to, not cleared.
                foreach (var xReport in xObject2.Elements("Request")) {
                    this.Responses.Add(RequestDef.FromXml(xReport));
                }
            }
            xObject2 = xObject.Element(nameof(Sessions));
            if (xObject2 != null) {
                foreach (var xReport in xObject2.Elements("Session")) {
                    this.Sessions.Add(SessionDef.FromXml(xReport));
                }
            }
        }
    }
}
