/*
 * Defines the string identifiers that name each message content kind, grouped into base, common,
 * As, Ds and Ts areas, and registers the content classes. RegisterClasses passes every listed type
 * to VspContent.RegisterContent. The authorization request and response classes declared here bind
 * themselves to identifiers through VspContentIdent attributes. Those two classes write their
 * fields into an XElement in OnToXml and read them back in OnFromXml. They use attributes for
 * scalar values and child elements for nested objects.
 */
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    public static class VspContentClasses
    {
        #region Base

        public const string Request = "Request:Base";
        public const string Response = "Response:Base";

        #endregion

        #region Common

        /// <summary>
        /// The doubled backslash is a C# escape, so the stored identifier holds a single backslash,
        /// as in Request:Common\Authorization. The authorization classes below refer to this pair
        /// by constant.
        /// </summary>
        public const string AuthorizationRequest = "Request:Common\\Authorization";
        public const string AuthorizationResponse = "Response:Common\\Authorization";

        public const string DataEventRequest = "Request:Common\\DataEvent";
        public const string DataEventResponse = "Response:Common\\DataEvent";

        /// <summary>
        /// Cancel and ServiceDisconnected have no partner constant, and neither do
        /// DsSendEmailRequest and ClientConnectionSettings. RegisterClasses likewise registers a
        /// single type for each of these.
        /// </summary>
        public const string CancelRequest = "Request:Common\\Cancel";

        public const string PingRequest = "Request:Common\\Ping";
        public const string PingResponse = "Response:Common\\Ping";

        public const string ServiceDisconnected = "Response:Common\\ServiceDisconnected";

        #endregion

        #region As

        /// <summary>
        /// As identifiers come in request and response pairs. They are the text handed to
        /// VspContentIdent attributes, as the authorization classes below show for the common pair.
        /// </summary>
        public const string AsFilePathRequest = "Request:As\\FilePath";
        public const string AsFilePathResponse = "Response:As\\FilePath";

        public const string AsFilePathUpdateRequest = "Request:As\\FilePathUpdate";
        public const string AsFilePathUpdateResponse = "Response:As\\FilePathUpdate";

        public const string AsFilePathDownloadRequest = "Request:As\\FilePathDownload";
        public const string AsFilePathDownloadResponse = "Response:As\\FilePathDownload";

        public const string AsDbAllowShrinkDatabaseRequest = "Request:As\\DbAllowShrinkDatabaseRequest";
        public const string AsDbAllowShrinkDatabaseResponse = "Request:As\\DbAllowShrinkDatabaseResponse";

        public const string AsDbAutoCreateOptionRequest = "Request:As\\DbAutoCreateOptionRequest";
        public const string AsDbAutoCreateOptionResponse = "Request:As\\DbAutoCreateOptionResponse";

        public const string AsDbDoRequest = "Request:As\\DbDoRequest";
        public const string AsDbDoResponse = "Request:As\\DbDoResponse";

        public const string AsDbGetStorageTablesListRequest = "Request:As\\DbGetStorageTablesListRequest";
        public const string AsDbGetStorageTablesListResponse = "Request:As\\DbGetStorageTablesListResponse";

        public const string AsDbGetStorageTablesRequest = "Request:As\\DbGetStorageTablesRequest";
        public const string AsDbGetStorageTablesResponse = "Request:As\\DbGetStorageTablesResponse";

        public const string AsDbModifyDataRequest = "Request:As\\DbModifyDataRequest";
        public const string AsDbModifyDataResponse = "Request:As\\DbModifyDataResponse";

        public const string AsDbSelectDataRequest = "Request:As\\DbSelectDataRequest";
        public const string AsDbSelectDataResponse = "Request:As\\DbSelectDataResponse";

        public const string AsDbShrinkDatabaseRequest = "Request:As\\DbShrinkDatabaseRequest";
        public const string AsDbShrinkDatabaseResponse = "Request:As\\DbShrinkDatabaseResponse";

        public const string AsDbUpdateSchemaRequest = "Request:As\\DbUpdateSchemaRequest";
        public const string AsDbUpdateSchemaResponse = "Request:As\\DbUpdateSchemaResponse";

        public const string AsDbWarpSelectDataRequest = "Request:As\\DbWarpSelectDataRequest";
        public const string AsDbWarpSelectDataResponse = "Request:As\\DbWarpSelectDataResponse";

        public const string AsConnectedUsersRequest = "Request:As\\ConnectedUsers";
        public const string AsConnectedUsersResponse = "Response:As\\ConnectedUsers";

        public const string AsCertificatesRequest = "Request:As\\Certificates";
        public const string AsCertificatesResponse = "Response:As\\Certificates";

        public const string AsCreateCertificateRequest = "Request:As\\CreateCertificate";
        public const string AsCreateCertificateResponse = "Response:As\\CreateCertificate";

        public const string AsSignReportRequest = "Request:As\\SignReport";
        public const string AsSignReportResponse = "Response:As\\SignReport";

        public const string AsGetCertificatesRequest = "Request:As\\GetCertificates";
        public const string AsGetCertificatesResponse = "Response:As\\GetCertificates";

        #endregion

        #region Ds

        public const string DsPollDataRequest = "Request:Ds\\PollData";
        public const string DsPollDataResponse = "Response:Ds\\PollData";

        public const string DsSaveDataRequest = "Request:Ds\\SaveData";
        public const string DsSaveDataResponse = "Response:Ds\\SaveData";

        public const string DsSaveDataMsRequest = "Request:Ds\\SaveDataMs";
        public const string DsSaveDataMsResponse = "Response:Ds\\SaveDataMs";

        public const string DsUpdateMessageRequest = "Request:Ds\\UpdateMessage";
        public const string DsUpdateMessageResponse = "Response:Ds\\UpdateMessage";

        public const string DsSendEmailRequest = "Request:Ds\\SendEmail";

        #endregion

        #region Ts

        public const string TsRequestOld = "Request:Ts\\Old";
        public const string TsResponseOld = "Response:Ts\\Old";

        public const string TsLicenseRequest = "Request:Ts\\License";
        public const string TsLicenseResponse = "Response:Ts\\License";

        public const string TsLicenseActivateRequest = "Request:Ts\\LicenseActivate";
        public const string TsLicenseActivateResponse = "Response:Ts\\LicenseActivate";

        public const string TsLicenseRemoveRequest = "Request:Ts\\LicenseRemove";
        public const string TsLicenseRemoveResponse = "Response:Ts\\LicenseRemove";

        public const string TsMachineIdRequest = "Request:Ts\\MachineId";
        public const string TsMachineIdResponse = "Response:Ts\\MachineId";

        public const string TsConnectRequest = "Request:Ts\\Connect";
        public const string TsConnectResponse = "Response:Ts\\Connect";

        public const string TsKeepAliveRequest = "Request:Ts\\KeepAlive";
        public const string TsKeepAliveResponse = "Response:Ts\\KeepAlive";

        public const string TsControlModemRequest = "Request:Ts\\ControlModem";
        public const string TsControlModemResponse = "Response:Ts\\ControlModem";

        #endregion

        /// <summary>
        /// This identifier uses its own prefix rather than Request or Response, and its type is
        /// registered next to the Ts content types.
        /// </summary>
        public const string ClientConnectionSettings = "ClientConnectionSettings:Base";

        /// <summary>
        /// Registers the content types one call at a time: one request and one response type for
        /// most identifiers above, and a single type for the one-sided ones. The authorization
        /// classes show the pattern for a content kind: an identifier constant here, a
        /// VspContentIdent attribute on the class, and a RegisterContent call in this method.
        /// </summary>
        public static void RegisterClasses()
        {
            VspContent.RegisterContent(typeof(VspContentRequest));
            VspContent.RegisterContent(typeof(VspContentResponse));

            VspContent.RegisterContent(typeof(VspContentAuthorizationRequest));
            VspContent.RegisterContent(typeof(VspContentAuthorizationResponse));

            VspContent.RegisterContent(typeof(VspContentDataEventRequest));
            VspContent.RegisterContent(typeof(VspContentDataEventResponse));

            VspContent.RegisterContent(typeof(VspContentCancelRequest));

            VspContent.RegisterContent(typeof(VspContentPingRequest));
            VspContent.RegisterContent(typeof(VspContentPingResponse));

            VspContent.RegisterContent(typeof(VspContentServiceDisconnectedResponse));

            VspContent.RegisterContent(typeof(AsFilePathRequestContent));
            VspContent.RegisterContent(typeof(AsFilePathResponseContent));

            VspContent.RegisterContent(typeof(AsFilePathUpdateRequestContent));
            VspContent.RegisterContent(typeof(AsFilePathUpdateResponseContent));

            VspContent.RegisterContent(typeof(AsFilePathDownloadRequest));
            VspContent.RegisterContent(typeof(AsFilePathDownloadResponse));

            VspContent.RegisterContent(typeof(AsDbAllowShrinkDatabaseRequest));
            VspContent.RegisterContent(typeof(AsDbAllowShrinkDatabaseResponse));

            VspContent.RegisterContent(typeof(AsDbAutoCreateOptionRequest));
            VspContent.RegisterContent(typeof(AsDbAutoCreateOptionResponse));

            VspContent.RegisterContent(typeof(AsDbDoRequest));
            VspContent.RegisterContent(typeof(AsDbDoResponse));

            VspContent.RegisterContent(typeof(AsDbGetStorageTablesListRequest));
            VspContent.RegisterContent(typeof(AsDbGetStorageTablesListResponse));

            VspContent.RegisterContent(typeof(AsDbGetStorageTablesRequest));
            VspContent.RegisterContent(typeof(AsDbGetStorageTablesResponse));

            VspContent.RegisterContent(typeof(AsDbModifyDataRequest));
            VspContent.RegisterContent(typeof(AsDbModifyDataResponse));

            VspContent.RegisterContent(typeof(AsDbSelectDataRequest));
            VspContent.RegisterContent(typeof(AsDbSelectDataResponse));

            VspContent.RegisterContent(typeof(AsDbShrinkDatabaseRequest));
            VspContent.RegisterContent(typeof(AsDbShrinkDatabaseResponse));

            VspContent.RegisterContent(typeof(AsDbUpdateSchemaRequest));
            VspContent.RegisterContent(typeof(AsDbUpdateSchemaResponse));

            VspContent.RegisterContent(typeof(AsDbWarpSelectDataRequest));
            VspContent.RegisterContent(typeof(AsDbWarpSelectDataResponse));

            VspContent.RegisterContent(typeof(DsPollDataRequestContent));
            VspContent.RegisterContent(typeof(DsPollDataResponseContent));

            VspContent.RegisterContent(typeof(DsSaveDataRequestContent));
            VspContent.RegisterContent(typeof(DsSaveDataResponseContent));

            VspContent.RegisterContent(typeof(DsSaveDataMsRequestContent));
            VspContent.RegisterContent(typeof(DsSaveDataMsResponseContent));

            VspContent.RegisterContent(typeof(DsUpdateMessageRequestContent));
            VspContent.RegisterContent(typeof(DsUpdateMessageResponseContent));

            VspContent.RegisterContent(typeof(DsSendEmailRequestContent));

            VspContent.RegisterContent(typeof(TsRequestContent));
            VspContent.RegisterContent(typeof(TsResponseContent));

            VspContent.RegisterContent(typeof(TsLicenseRequestContent));
            VspContent.RegisterContent(typeof(TsLicenseResponseContent));

            VspContent.RegisterContent(typeof(TsLicenseActivateRequestContent));
            VspContent.RegisterContent(typeof(TsLicenseActivateResponseContent));

            VspContent.RegisterContent(typeof(TsLicenseRemoveRequestContent));
            VspContent.RegisterContent(typeof(TsLicenseRemoveResponseContent));

            VspContent.RegisterContent(typeof(TsMachineIdRequestContent));
            VspContent.RegisterContent(typeof(TsMachineIdResponseContent));

            VspContent.RegisterContent(typeof(TsConnectRequestContent));
            VspContent.RegisterContent(typeof(TsConnectResponseContent));

            VspContent.RegisterContent(typeof(TsKeepAliveRequestContent));
            VspContent.RegisterContent(typeof(TsKeepAliveResponseContent));

            VspContent.RegisterContent(typeof(TsControlModemRequestContent));
            VspContent.RegisterContent(typeof(TsControlModemResponseContent));
            VspContent.RegisterContent(typeof(VspClientConnectionSettings));

            VspContent.RegisterContent(typeof(VspConnectedUsersRequest));
            VspContent.RegisterContent(typeof(VspConnectedUsersResponse));

            VspContent.RegisterContent(typeof(VspCertificatesRequest));
            VspContent.RegisterContent(typeof(VspCertificatesResponse));

            VspContent.RegisterContent(typeof(VspCreateCertificateRequest));
            VspContent.RegisterContent(typeof(VspCreateCertificateResponse));

            VspContent.RegisterContent(typeof(VspSignReportRequest));
            VspContent.RegisterContent(typeof(VspSignReportResponse));

            VspContent.RegisterContent(typeof(VspGetCertificatesRequest));
            VspContent.RegisterContent(typeof(VspGetCertificatesResponse));
        }
    }

    #region VspAuthorization

    /// <summary>
    /// Request content bound to the authorization request identifier. It is serialized as XML
    /// attributes, with the OS user as a nested element.
    /// </summary>
    [VspContentIdent(VspContentClasses.AuthorizationRequest)]
    public class VspContentAuthorizationRequest : VspContentRequest
    {
        public string User { get; set; }
        public string Password { get; set; }
        public string DataSource { get; set; }
        /// <summary>
        /// NewPassword is written and read only while ChangePassword is true.
        /// </summary>
        public bool ChangePassword { get; set; }
        public string NewPassword { get; set; }

        public System.Version ProductVersion { get; set; }
        public System.Version ProtocolVersion { get; set; }

        /// <summary>
        /// A null value leaves the InstanceId attribute out of the XML.
        /// </summary>
        public System.Guid? InstanceId { get; set; }

        public OsUserInfo OsUser { get; set; }

        /// <summary>
        /// Always written, so a false value also survives a round trip.
        /// </summary>
        public bool LogSuccessfulLogin { get; set; }

        /// <summary>
        /// Text fields are written only when they hold non-whitespace text, so null, empty and
        /// blank values all come back as null after a round trip.
        /// </summary>
        protected override void OnToXml(XElement xObject)
        {
            if (!StringHelper.IsNullOrWhiteSpace(User))
                xObject.Add(new XAttribute("User", User));
            if (!StringHelper.IsNullOrWhiteSpace(Password))
                xObject.Add(new XAttribute("Password", Password));
            if (!StringHelper.IsNullOrWhiteSpace(DataSource))
                xObject.Add(new XAttribute("DataSource", DataSource));
            // Versions are written with Version.ToString as dotted major.minor text with optional
            // build and revision parts, which Version.Parse accepts when reading.
            if (ProductVersion != null)
                xObject.Add(new XAttribute("ProductVersion", ProductVersion.ToString()));
            if (ProtocolVersion != null)
                xObject.Add(new XAttribute("ProtocolVersion", ProtocolVersion.ToString()));
            // Format D writes 32 hex digits in hyphenated groups without braces, the only form
            // that ParseExact with D accepts when reading.
            if (InstanceId.HasValue)
                xObject.Add(new XAttribute("InstanceId", InstanceId.Value.ToString("D")));
            if (OsUser != null)
                xObject.Add(OsUser.ToXml());
            // Both flags are always written as True or False, which is the text bool.ToString
            // produces and bool.Parse and bool.TryParse accept.
            xObject.Add(new XAttribute("LogSuccessfulLogin", LogSuccessfulLogin.ToString()));
            xObject.Add(new XAttribute("ChangePassword", ChangePassword.ToString()));
            // A new password is sent only together with a true ChangePassword flag; null is
            // skipped, but an empty string is still written.
            if (ChangePassword && NewPassword != null)
                xObject.Add(new XAttribute("NewPassword", NewPassword));
        }

        /// <summary>
        /// Every attribute is optional here; an absent one leaves its property at the current
        /// value.
        /// </summary>
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("User")) != null)
                this.User = xa.Value;
            if ((xa = xObject.Attribute("Password")) != null)
                this.Password = xa.Value;
            if ((xa = xObject.Attribute("DataSource")) != null)
                this.DataSource = xa.Value;
            // Malformed version or id text throws from Parse or ParseExact instead of being
            // skipped.
            if ((xa = xObject.Attribute("ProductVersion")) != null)
                this.ProductVersion = System.Version.Parse(xa.Value);
            if ((xa = xObject.Attribute("ProtocolVersion")) != null)
                this.ProtocolVersion = System.Version.Parse(xa.Value);
            if ((xa = xObject.Attribute("InstanceId")) != null)
                this.InstanceId = System.Guid.ParseExact(xa.Value, "D");

            XElement xi;

            // The OS user comes from a child element named OsUser rather than from an attribute.
            if ((xi = xObject.Element("OsUser")) != null)
                this.OsUser = OsUserInfo.FromXml(xi);

            // bool.Parse throws on any text other than True or False, in any letter case.
            if ((xa = xObject.Attribute("LogSuccessfulLogin")) != null)
                this.LogSuccessfulLogin = bool.Parse(xa.Value);

            // ChangePassword is read leniently: TryParse turns malformed text into false, and only
            // a true value sets the flag and reads NewPassword. A false flag leaves both
            // properties as they were and any NewPassword attribute unread.
            if ((xa = xObject.Attribute("ChangePassword")) != null && bool.TryParse(xa.Value, out bool changePassword) && changePassword)
            {
                this.ChangePassword = changePassword;
                if ((xa = xObject.Attribute("NewPassword")) != null)
                    this.NewPassword = xa.Value;
            }
        }
    }

    [VspContentIdent(VspContentClasses.AuthorizationResponse)]
    public class VspContentAuthorizationResponse : VspContentResponse
    {
        public int UserId { get; set; }
        public int SystemNodeId { get; set; }
        public System.Version ProductVersion { get; set; }
        public System.Guid? InstanceId { get; set; }

        public string DbConnectionStringHash { get; set; }

        public DomainUpdateProperties DomainUpdateProperties { get; set; }

        public string ErrorMessage { get; set; }

        public DataEventInfo DataEvent { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // The base response fields are written first, and OnFromXml reads them back first
            // through base.OnFromXml.
            base.OnToXml(xObject);

            xObject.Add(new XAttribute("UserId", UserId));
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId));
            // UserGroup is always written as 0 and is not read back by OnFromXml.
            xObject.Add(new XAttribute("UserGroup", 0));

            // ProductVersion must be set before serializing, since ToString is called on it
            // without a null check.
            xObject.Add(new XAttribute("ProductVersion", ProductVersion.ToString()));

            // A null hash omits the attribute, while an empty string is still written.
            if (DbConnectionStringHash != null)
                xObject.Add(new XAttribute("DbConnectionStringHash", DbConnectionStringHash));

            if (InstanceId.HasValue)
                xObject.Add(new XAttribute("InstanceId", InstanceId.Value.ToString("D")));

            // Error text is written only when it has non-whitespace content.
            if (!StringHelper.IsNullOrWhiteSpace(ErrorMessage))
                xObject.Add(new XAttribute("ErrorMessage", ErrorMessage));

            // The element name passed here must match the name OnFromXml looks up and passes to
            // FromXml, so the two change together.
            if (DomainUpdateProperties != null)
                xObject.Add(DomainUpdateProperties.ToXml("DomainUpdateProperties"));

            if (DataEvent != null)
                xObject.Add(DataEvent.ToXml());
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            // UserId, SystemNodeId and ProductVersion are required. A missing attribute makes
            // Attribute return null and the Value access throw, and non-numeric text makes
            // int.Parse throw.
            this.UserId = int.Parse(xObject.Attribute("UserId").Value);
            this.SystemNodeId = int.Parse(xObject.Attribute("SystemNodeId").Value);

            this.ProductVersion = System.Version.Parse(xObject.Attribute("ProductVersion").Value);

            XAttribute xa;

            // The remaining fields are optional and keep their current values when their attribute
            // or element is absent.
            if ((xa = xObject.Attribute("DbConnectionStringHash")) != null)
                this.DbConnectionStringHash = xa.Value;
            if ((xa = xObject.Attribute("InstanceId")) != null)
                this.InstanceId = System.Guid.ParseExact(xa.Value, "D");

            if ((xa = xObject.Attribute("ErrorMessage")) != null)
                this.ErrorMessage = xa.Value;

            XElement xe;

            if ((xe = xObject.Element("DomainUpdateProperties")) != null)
                this.DomainUpdateProperties = DomainUpdateProperties.FromXml(xe, "DomainUpdateProperties");

            // Unlike DomainUpdateProperties, the DataEvent element name is fixed here and is not
            // passed to DataEventInfo.FromXml.
            if ((xe = xObject.Element("DataEvent")) != null)
                this.DataEvent = DataEventInfo.FromXml(xe);
        }
    }

    #endregion
}
