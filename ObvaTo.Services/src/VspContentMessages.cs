/*
 * Defines the payloads exchanged with the services as XML: common ping, cancel and connection
 * messages, application service file and database queries, data service poll and save requests,
 * and transfer service licence messages. Each class marked with a content ident writes its
 * properties into a given element in OnToXml and restores them in OnFromXml, so writer and reader
 * must agree on every attribute and child name. Optional values are left out when null, false or
 * default, and they keep their property defaults on reading. A few required values throw when
 * absent. AsFilePathInfo supplies the shared path-list encoding used by two responses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    #region Common

    /// <summary>
    /// Carries no fields and both hooks are empty, so the serialized element holds only what the
    /// base class writes.
    /// </summary>
    [VspContentIdent(VspContentClasses.PingRequest)]
    public class VspContentPingRequest : VspContentRequest
    {
        /// <summary>
        /// Builds a fresh attribute on every access from the same constant that marks the class.
        /// </summary>
        public static VspContentIdentAttribute ContentIdent => new VspContentIdentAttribute(VspContentClasses.PingRequest);

        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    /// <summary>
    /// Отмена запроса с идентификатором RequestId.
    /// </summary>
    [VspContentIdent(VspContentClasses.CancelRequest)]
    public class VspContentCancelRequest : VspContentRequest
    {
        public static VspContentIdentAttribute ContentIdent => new VspContentIdentAttribute(VspContentClasses.CancelRequest);

        /// <summary>
        /// Id of the request to cancel; it stays 0 when the attribute is missing on reading.
        /// </summary>
        public int RequestId { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Always written, so a receiver reads 0 only when the sender really set 0.
            xObject.Add(new XAttribute("RequestId", RequestId.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            // The assignment inside the condition fetches the attribute once. A missing attribute
            // leaves RequestId unchanged, while a non-numeric value makes int.Parse throw
            // FormatException.
            if ((xAttribute = xObject.Attribute("RequestId")) != null)
                RequestId = int.Parse(xAttribute.Value);
        }
    }

    /// <summary>
    /// Параметры подключения клиента к службе приложений.
    /// </summary>
    [VspContentIdent(VspContentClasses.ClientConnectionSettings)]
    public class VspClientConnectionSettings : VspContent
    {
        public string Address { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Defaults to 60, and OnFromXml overwrites it only when the attribute is present, so a
        /// message without it keeps 60.
        /// </summary>
        public int ConnectTimeOut { get; set; } = 60;
        public string User { get; set; }
        public string Password { get; set; }
        public OsUserInfo OsUser { get; set; }
        public bool ChangePassword { get; set; }
        public string NewPassword { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Null strings are skipped rather than written as empty attributes, so on reading null
            // stays distinct from an empty string.
            if (Address != null)
                xObject.Add(new XAttribute("Address", Address));
            // Port and ConnectTimeOut are always written, even when 0.
            xObject.Add(new XAttribute("Port", Port.ToString()));
            xObject.Add(new XAttribute("ConnectTimeOut", ConnectTimeOut.ToString()));
            if (User != null)
                xObject.Add(new XAttribute("User", User));
            if (Password != null)
                xObject.Add(new XAttribute("Password", Password));
            // OsUser goes in as a child element built by its own ToXml. OnFromXml looks it up by
            // the name OsUser, so that is the element name OsUserInfo.ToXml has to produce.
            if (OsUser != null)
                xObject.Add(OsUser.ToXml());
            // Both values are written only together: setting ChangePassword without a NewPassword
            // sends neither, and the receiver then reads ChangePassword as false.
            if (ChangePassword && NewPassword != null)
            {
                // bool.ToString gives "True" or "False", which bool.Parse accepts without regard
                // to case.
                xObject.Add(new XAttribute("ChangePassword", ChangePassword.ToString()));
                xObject.Add(new XAttribute("NewPassword", NewPassword));
            }
        }

        /// <summary>
        /// Each property is set only when its attribute or element is present, so values already on
        /// the instance survive for missing ones; a malformed number or boolean throws.
        /// </summary>
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("Address")) != null)
                Address = xa.Value;
            if ((xa = xObject.Attribute("Port")) != null)
                Port = int.Parse(xa.Value);
            if ((xa = xObject.Attribute("ConnectTimeOut")) != null)
                ConnectTimeOut = int.Parse(xa.Value);
            if ((xa = xObject.Attribute("User")) != null)
                User = xa.Value;
            if ((xa = xObject.Attribute("Password")) != null)
                Password = xa.Value;
            XElement xe;
            if ((xe = xObject.Element("OsUser")) != null)
                OsUser = OsUserInfo.FromXml(xe);
            // ChangePassword and NewPassword are read independently. A hand-built message can
            // therefore carry one without the other, even though OnToXml never produces that.
            if ((xa = xObject.Attribute("ChangePassword")) != null)
                ChangePassword = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("NewPassword")) != null)
                NewPassword = xa.Value;
        }
    }

    /// <summary>
    /// Результат подключения клиента (VspClient.Connect).
    /// </summary>
    public class VspClientConnectResult
    {
        /// <summary>
        /// Unlike the content classes, this holder has no XML hooks, so the code here never writes
        /// it into a message.
        /// </summary>
        public VspContentAuthorizationResponse AuthorizationResult { get; set; }
        public Exception Error { get; set; }
        public ErrorEnum ErrorCode { get; set; }
        public bool NeedClear { get; set; }
        public object Data { get; set; }
    }

    #endregion

    #region As

    /// <summary>
    /// Сведения о файле: путь относительно корня, размер и CRC32 (если запрошен).
    /// </summary>
    public class AsFilePathInfo
    {
        public string Path { get; set; }
        public long Size { get; set; }
        public int? Crc { get; set; }

        /// <summary>
        /// Path is required, because the XAttribute constructor throws ArgumentNullException for a
        /// null value. Size is always written, and Crc only when it has a value, so "no CRC" stays
        /// distinct from a CRC of 0.
        /// </summary>
        public XElement ToXml()
        {
            XElement xObject = new XElement("Path", new XAttribute("Path", Path), new XAttribute("Size", Size.ToString()));
            if (Crc.HasValue)
                xObject.Add(new XAttribute("Crc", Crc.Value.ToString()));
            return xObject;
        }

        /// <summary>
        /// Path and Size are required, and a missing one throws NullReferenceException at .Value.
        /// Crc is optional: an element like Path="a/b.dll" Size="1024" yields Crc null, and adding
        /// Crc="-5" yields -5, since the CRC is held as a signed int.
        /// </summary>
        public static AsFilePathInfo FromXml(XElement xObject)
        {
            XAttribute xa = xObject.Attribute("Crc");
            return new AsFilePathInfo
            {
                Path = xObject.Attribute("Path").Value,
                Size = long.Parse(xObject.Attribute("Size").Value),
                Crc = xa != null ? int.Parse(xa.Value) : (int?)null
            };
        }

        /// <summary>
        /// An empty list writes no Paths wrapper at all. The reader treats a missing wrapper as no
        /// items, so both sides agree on zero entries.
        /// </summary>
        internal static void ToXml(XElement xObject, List<AsFilePathInfo> paths)
        {
            if (paths.Count > 0)
                xObject.Add(new XElement("Paths", paths.Select(c => c.ToXml())));
        }

        /// <summary>
        /// Appends to the given list instead of replacing it, so reading twice into the same
        /// instance duplicates entries. Only child elements named Path are taken.
        /// </summary>
        internal static void FromXml(XElement xObject, List<AsFilePathInfo> paths)
        {
            XElement xPaths = xObject.Element("Paths");
            if (xPaths != null)
                paths.AddRange(xPaths.Elements("Path").Select(FromXml));
        }
    }

    [VspContentIdent(VspContentClasses.AsFilePathRequest)]
    public class AsFilePathRequestContent : VspContentRequest
    {
        /// <summary>
        /// Source and SearchOption travel as their integer values, so both ends must share the same
        /// enum numbering; for System.IO.SearchOption, 0 is TopDirectoryOnly and 1 is
        /// AllDirectories.
        /// </summary>
        public AsFilePathSourceEnum Source { get; set; }
        public string RelativePath { get; set; }
        public string Filter { get; set; }
        public System.IO.SearchOption SearchOption { get; set; }
        public bool CalcCrc { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Source", ((int)Source).ToString()));
            // RelativePath and Filter are optional and read back as null when omitted;
            // SearchOption and CalcCrc are always written.
            if (RelativePath != null)
                xObject.Add(new XAttribute("RelativePath", RelativePath));
            if (Filter != null)
                xObject.Add(new XAttribute("Filter", Filter));
            xObject.Add(new XAttribute("SearchOption", ((int)SearchOption).ToString()));
            xObject.Add(new XAttribute("CalcCrc", CalcCrc.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("Source")) != null)
                Source = (AsFilePathSourceEnum)int.Parse(xa.Value);
            if ((xa = xObject.Attribute("RelativePath")) != null)
                RelativePath = xa.Value;
            if ((xa = xObject.Attribute("Filter")) != null)
                Filter = xa.Value;
            if ((xa = xObject.Attribute("SearchOption")) != null)
                SearchOption = (System.IO.SearchOption)int.Parse(xa.Value);
            if ((xa = xObject.Attribute("CalcCrc")) != null)
                CalcCrc = bool.Parse(xa.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsFilePathResponse)]
    public class AsFilePathResponseContent : VspContentResponse
    {
        public string RootPath { get; set; }
        /// <summary>
        /// The private setter with an initializer means the list always exists. OnFromXml fills it
        /// through AsFilePathInfo.FromXml rather than assigning a new one.
        /// </summary>
        public List<AsFilePathInfo> Paths { get; private set; } = new List<AsFilePathInfo>();

        protected override void OnToXml(XElement xObject)
        {
            // The base part is written first, then RootPath and the Paths wrapper; OnFromXml reads
            // in the same order.
            base.OnToXml(xObject);
            if (RootPath != null)
                xObject.Add(new XAttribute("RootPath", RootPath));
            AsFilePathInfo.ToXml(xObject, Paths);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xa;
            if ((xa = xObject.Attribute("RootPath")) != null)
                RootPath = xa.Value;
            AsFilePathInfo.FromXml(xObject, Paths);
        }
    }

    [VspContentIdent(VspContentClasses.AsFilePathUpdateRequest)]
    public class AsFilePathUpdateRequestContent : VspContentRequest
    {
        /// <summary>
        /// Cast to int for transport and back to the enum on reading, so any bit combination held
        /// in SetupComponent comes through unchanged.
        /// </summary>
        public SetupComponent Components { get; set; }
        public bool CalcCrc { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Components", ((int)Components).ToString()));
            xObject.Add(new XAttribute("CalcCrc", CalcCrc.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("Components")) != null)
                Components = (SetupComponent)int.Parse(xa.Value);
            if ((xa = xObject.Attribute("CalcCrc")) != null)
                CalcCrc = bool.Parse(xa.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsFilePathUpdateResponse)]
    public class AsFilePathUpdateResponseContent : VspContentResponse
    {
        /// <summary>
        /// Command and Arguments are independent optional attributes; a null value is omitted and
        /// reads back as null.
        /// </summary>
        public string Command { get; set; }
        public string Arguments { get; set; }
        public List<AsFilePathInfo> Paths { get; private set; } = new List<AsFilePathInfo>();

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            if (Command != null)
                xObject.Add(new XAttribute("Command", Command));
            if (Arguments != null)
                xObject.Add(new XAttribute("Arguments", Arguments));
            AsFilePathInfo.ToXml(xObject, Paths);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xa;
            if ((xa = xObject.Attribute("Command")) != null)
                Command = xa.Value;
            if ((xa = xObject.Attribute("Arguments")) != null)
                Arguments = xa.Value;
            AsFilePathInfo.FromXml(xObject, Paths);
        }
    }

    /// <summary>
    /// Часть файла: Count байт от Offset.
    /// </summary>
    [VspContentIdent(VspContentClasses.AsFilePathDownloadRequest)]
    public class AsFilePathDownloadRequest : VspContentRequest
    {
        public AsFilePathSourceEnum Source { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Offset and Count are long, written with ToString and read with long.Parse, so file
        /// positions beyond int.MaxValue survive the round trip.
        /// </summary>
        public long Offset { get; set; }
        public long Count { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Source", ((int)Source).ToString()));
            if (FilePath != null)
                xObject.Add(new XAttribute("FilePath", FilePath));
            xObject.Add(new XAttribute("Offset", Offset.ToString()));
            xObject.Add(new XAttribute("Count", Count.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("Source")) != null)
                Source = (AsFilePathSourceEnum)int.Parse(xa.Value);
            if ((xa = xObject.Attribute("FilePath")) != null)
                FilePath = xa.Value;
            if ((xa = xObject.Attribute("Offset")) != null)
                Offset = long.Parse(xa.Value);
            if ((xa = xObject.Attribute("Count")) != null)
                Count = long.Parse(xa.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsFilePathDownloadResponse)]
    public class AsFilePathDownloadResponse : VspContentResponse
    {
        /// <summary>
        /// Data travels as Base64 text inside a Data element, where every 3 bytes become 4
        /// characters, so a 3000-byte chunk grows to 4000 characters. A null array writes no
        /// element and reads back null, while an empty array writes an empty element and reads back
        /// as an empty array.
        /// </summary>
        public byte[] Data { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            if (Data != null)
                xObject.Add(new XElement("Data", Convert.ToBase64String(Data)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XElement xData;
            if ((xData = xObject.Element("Data")) != null)
                Data = Convert.FromBase64String(xData.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsDbAllowShrinkDatabaseRequest)]
    public class AsDbAllowShrinkDatabaseRequest : VspContentRequest
    {
        /// <summary>
        /// This request carries no parameters; both hooks are empty.
        /// </summary>
        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    [VspContentIdent(VspContentClasses.AsDbAllowShrinkDatabaseResponse)]
    public class AsDbAllowShrinkDatabaseResponse : VspContentResponse
    {
        public bool Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Passing the bool directly makes LINQ to XML format it as lowercase "true" or
            // "false", unlike the ToString calls elsewhere that give "True" or "False". bool.Parse
            // reads both forms.
            xObject.Add(new XAttribute("Result", Result));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Result")) != null)
                Result = bool.Parse(xAttribute.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsDbAutoCreateOptionRequest)]
    public class AsDbAutoCreateOptionRequest : VspContentRequest
    {
        protected override void OnToXml(XElement xObject)
        {
        }

        protected override void OnFromXml(XElement xObject)
        {
        }
    }

    [VspContentIdent(VspContentClasses.AsDbAutoCreateOptionResponse)]
    public class AsDbAutoCreateOptionResponse : VspContentResponse
    {
        public AutoCreateOption AutoCreateOption { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // The enum is sent by member name and parsed back by name with Enum.Parse, which is
            // case-sensitive by default. Unlike the integer encoding used for other enums here,
            // renaming a member breaks the exchange while renumbering does not.
            xObject.Add(new XAttribute("AutoCreateOption", AutoCreateOption.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("AutoCreateOption")) != null)
                AutoCreateOption = (AutoCreateOption)Enum.Parse(typeof(AutoCreateOption), xAttribute.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsDbDoResponse)]
    public class AsDbDoResponse : VspContentResponse
    {
        /// <summary>
        /// A null Result writes nothing and stays null on reading.
        /// </summary>
        public object Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // XML.Serialize turns the value into text stored as a single attribute. Reading
            // deserializes it with object as the target type, so the receiver has to cast the
            // result itself.
            if (Result != null)
                xObject.Add(new XAttribute("Result", XML.Serialize(Result)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Result")) != null)
                Result = XML.Deserialize<object>(xAttribute.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsDbGetStorageTablesListRequest)]
    public class AsDbGetStorageTablesListRequest : VspContentRequest
    {
        /// <summary>
        /// Always written; a message without the attribute leaves IncludeViews false.
        /// </summary>
        public bool IncludeViews { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("IncludeViews", IncludeViews));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("IncludeViews")) != null)
                IncludeViews = bool.Parse(xAttribute.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsDbGetStorageTablesListResponse)]
    public class AsDbGetStorageTablesListResponse : VspContentResponse
    {
        public string[] Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Each name becomes an Item element under Result. A null array writes no Result
            // element and reads back null, while an empty array writes an empty Result and reads
            // back as an empty array, so the two cases stay distinct.
            if (Result != null)
                xObject.Add(new XElement("Result", Result.Select(c => new XElement("Item", c))));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xResult = xObject.Element("Result");

            if (xResult != null)
                Result = xResult.Elements("Item").Select(c => c.Value).ToArray();
        }
    }

    [VspContentIdent(VspContentClasses.AsDbGetStorageTablesRequest)]
    public class AsDbGetStorageTablesRequest : VspContentRequest
    {
        public string[] Tables { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // Uses the same Item-list encoding as the tables list response, applied to the
            // requested table names.
            if (Tables != null)
                xObject.Add(new XElement("Tables", Tables.Select(c => new XElement("Item", c))));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xTables = xObject.Element("Tables");

            if (xTables != null)
                Tables = xTables.Elements("Item").Select(c => c.Value).ToArray();
        }
    }

    [VspContentIdent(VspContentClasses.AsConnectedUsersRequest)]
    public class VspConnectedUsersRequest : VspContentRequest
    {
        /// <summary>
        /// Defaults to 1 and is always written; a message without the attribute keeps 1 on the
        /// receiving side.
        /// </summary>
        public int SystemNodeId { get; set; } = 1;

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("SystemNodeId")) != null)
                SystemNodeId = int.Parse(xAttribute.Value);
        }
    }

    /// <summary>
    /// Идентификаторы пользователей, подключенных к службе приложений.
    /// </summary>
    [VspContentIdent(VspContentClasses.AsConnectedUsersResponse)]
    public class VspConnectedUsersResponse : VspContentResponse
    {
        /// <summary>
        /// The setter is public, and OnFromXml replaces the whole list when a Users element exists.
        /// OnToXml always writes the wrapper, so an empty list round-trips as an empty Users
        /// element.
        /// </summary>
        public List<int> Users { get; set; } = new List<int>();

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            xObject.Add(new XElement("Users", Users.Select(c => new XElement("User", c.ToString()))));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XElement xUsers = xObject.Element("Users");
            if (xUsers != null)
                Users = xUsers.Elements("User").Select(c => int.Parse(c.Value)).ToList();
        }
    }

    [VspContentIdent(VspContentClasses.AsCreateCertificateRequest)]
    public class VspCreateCertificateRequest : VspContentRequest
    {
        /// <summary>
        /// Defaults to 1 like the connected-users request and is always written.
        /// </summary>
        public int SystemNodeId { get; set; } = 1;
        public string SubjectName { get; set; }
        public string Password { get; set; }
        public bool RootCertificate { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("SystemNodeId", SystemNodeId.ToString()));
            if (SubjectName != null)
                xObject.Add(new XAttribute("SubjectName", SubjectName));
            if (Password != null)
                xObject.Add(new XAttribute("Password", Password));
            // RootCertificate is always written, while SubjectName and Password are optional and
            // read back as null when omitted.
            xObject.Add(new XAttribute("RootCertificate", RootCertificate.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("SystemNodeId")) != null)
                SystemNodeId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute("SubjectName")) != null)
                SubjectName = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("Password")) != null)
                Password = xAttribute.Value;
            if ((xAttribute = xObject.Attribute("RootCertificate")) != null)
                RootCertificate = bool.Parse(xAttribute.Value);
        }
    }

    [VspContentIdent(VspContentClasses.AsCreateCertificateResponse)]
    public class VspCreateCertificateResponse : VspContentResponse
    {
        /// <summary>
        /// The result string is carried as an attribute; null is omitted and stays null after
        /// reading.
        /// </summary>
        public string Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            if (Result != null)
                xObject.Add(new XAttribute("Result", Result));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xAttribute;
            if ((xAttribute = xObject.Attribute("Result")) != null)
                Result = xAttribute.Value;
        }
    }

    #endregion

    #region Ds

    /// <summary>
    /// Настройки запроса чтения: какие данные, глубина архива, перезапись.
    /// </summary>
    [VspContentIdent("PollDataRequestTask")]
    public class DsPollDataRequestTask : VspContent
    {
        /// <summary>
        /// Sent as the long value of PollDataTypeEnum, so any bit combination of that enum survives
        /// the cast in both directions.
        /// </summary>
        public PollDataTypeEnum Data { get; set; }
        public PollDataTimeBase TimeDepth { get; set; }
        public bool AllowFillDataFar { get; set; }
        public bool ForcePollEquipSettings { get; set; }
        public bool ReWrite { get; set; }
        public bool ReWriteMissing { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Data", ((long)Data).ToString()));
            // TimeDepth is written through its ToString and restored with PollDataTimeBase.Parse,
            // so those two must stay inverse of each other. A null TimeDepth omits the attribute.
            if (TimeDepth != null)
                xObject.Add(new XAttribute("TimeDepth", TimeDepth.ToString()));
            // The four flags are always written, even when false.
            xObject.Add(new XAttribute("AllowFillDataFar", AllowFillDataFar.ToString()));
            xObject.Add(new XAttribute("ForcePollEquipSettings", ForcePollEquipSettings.ToString()));
            xObject.Add(new XAttribute("ReWrite", ReWrite.ToString()));
            xObject.Add(new XAttribute("ReWriteMissing", ReWriteMissing.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;

            if ((xa = xObject.Attribute("Data")) != null)
                Data = (PollDataTypeEnum)long.Parse(xa.Value);
            if ((xa = xObject.Attribute("TimeDepth")) != null)
                TimeDepth = PollDataTimeBase.Parse(xa.Value);
            if ((xa = xObject.Attribute("AllowFillDataFar")) != null)
                AllowFillDataFar = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("ForcePollEquipSettings")) != null)
                ForcePollEquipSettings = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("ReWrite")) != null)
                ReWrite = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("ReWriteMissing")) != null)
                ReWriteMissing = bool.Parse(xa.Value);
        }
    }

    public class DsPollDataRequestEquip
    {
        /// <summary>
        /// Only Id is serialized for each requested equipment entry.
        /// </summary>
        public int Id { get; set; }
    }

    /// <summary>
    /// Ход опроса прибора: Error по завершении, иначе процент выполнения.
    /// </summary>
    public class DsPollDataResponseEquip
    {
        public int Id { get; set; }
        /// <summary>
        /// Starts as ErrorEnum.Unknown until a result is assigned.
        /// </summary>
        public ErrorEnum Error { get; set; } = ErrorEnum.Unknown;
        public int? Percent { get; set; }
    }

    /// <summary>
    /// Опрос приборов службой данных; без Task служба берет настройки опроса приборов.
    /// </summary>
    [VspContentIdent(VspContentClasses.DsPollDataRequest)]
    public class DsPollDataRequestContent : VspContentRequest
    {
        public RequestProcessStyleEnum ProcessStyle { get; set; }
        public DsPollDataRequestTask Task { get; set; }
        public List<DsPollDataRequestEquip> Equips { get; private set; } = new List<DsPollDataRequestEquip>();

        protected override void OnToXml(XElement xObject)
        {
            // ProcessStyle goes out as its integer value and is cast back on reading.
            xObject.Add(new XAttribute("ProcessStyle", ((int)ProcessStyle).ToString()));
            // The task's own element is nested inside a Task wrapper, so reading unwraps one level
            // by taking the first child of Task. A Task element without children makes First throw
            // InvalidOperationException.
            if (Task != null)
                xObject.Add(new XElement("Task", Task.ToXml()));
            // Equips is always written, one Equip element per entry carrying only Id, so an empty
            // list gives an empty Equips element.
            xObject.Add(new XElement("Equips", Equips.Select(c => new XElement("Equip", new XAttribute("Id", c.Id.ToString())))));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xa;
            XElement xe;

            if ((xa = xObject.Attribute("ProcessStyle")) != null)
                ProcessStyle = (RequestProcessStyleEnum)int.Parse(xa.Value);
            if ((xe = xObject.Element("Task")) != null)
                Task = FromXml<DsPollDataRequestTask>(xe.Elements().First());
            if ((xe = xObject.Element("Equips")) != null)
                Equips.AddRange(xe.Elements("Equip").Select(c => new DsPollDataRequestEquip { Id = int.Parse(c.Attribute("Id").Value) }));
        }
    }

    [VspContentIdent(VspContentClasses.DsPollDataResponse)]
    public class DsPollDataResponseContent : VspContentResponse
    {
        public List<DsPollDataResponseEquip> Equips { get; private set; } = new List<DsPollDataResponseEquip>();

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            XElement xEquips = new XElement("Equips");
            foreach (var equip in Equips)
            {
                // Error is always written as its integer value, and Percent only when it has one.
                XElement xEquip = new XElement("Equip", new XAttribute("Id", equip.Id.ToString()), new XAttribute("Error", ((int)equip.Error).ToString()));
                if (equip.Percent.HasValue)
                    xEquip.Add(new XAttribute("Percent", equip.Percent.Value.ToString()));
                xEquips.Add(xEquip);
            }
            xObject.Add(xEquips);
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XElement xEquips = xObject.Element("Equips");
            if (xEquips != null)
            {
                foreach (XElement xEquip in xEquips.Elements("Equip"))
                {
                    // Id and Error are required per entry, and a missing one throws
                    // NullReferenceException; a missing Percent gives null.
                    XAttribute xPercent = xEquip.Attribute("Percent");
                    Equips.Add(new DsPollDataResponseEquip
                    {
                        Id = int.Parse(xEquip.Attribute("Id").Value),
                        Error = (ErrorEnum)int.Parse(xEquip.Attribute("Error").Value),
                        Percent = xPercent != null ? int.Parse(xPercent.Value) : (int?)null
                    });
                }
            }
        }
    }

    /// <summary>
    /// Запись данных прибора (архив Table или текущие DataTable) службой данных.
    /// </summary>
    [VspContentIdent(VspContentClasses.DsSaveDataRequest)]
    public class DsSaveDataRequestContent : VspContentRequest
    {
        public GroupConnectionDef GroupConnection { get; set; }
        public EquipDef Equip { get; set; }
        public PollDataTypeEnum PollDataType { get; set; }
        public ArchiveTable Table { get; set; }
        public DataTable DataTable { get; set; }
        public bool DontMakePresent { get; set; }
        public bool DontMakeStatistic { get; set; }
        public DateTime? MakePresentLookTimeStart { get; set; }
        public int? UserId { get; set; }
        public PollDataSourceEnum PollDataSource { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // GroupConnection is an optional child. Equip is written unconditionally, so a null
            // Equip throws NullReferenceException here, and OnFromXml likewise expects an element
            // named Equip.
            if (GroupConnection != null)
                xObject.Add(GroupConnection.ToXml());
            xObject.Add(Equip.ToXml());
            xObject.Add(new XAttribute("PollDataType", ((long)PollDataType).ToString()));
            if (Table != null)
                xObject.Add(Table.ToXml());
            if (DataTable != null)
            {
                XElement xDataTable = new XElement("DataTable");
                // The table name is stored as its own attribute because OnFromXml needs it to
                // construct the DataTable before ReadXml runs.
                xDataTable.Add(new XAttribute("TableName", DataTable.TableName));
                using (XmlWriter writer = xDataTable.CreateWriter())
                {
                    // WriteSchema puts the inline schema ahead of the rows, so ReadXml on the
                    // other side can rebuild columns and types without a predefined structure. The
                    // using block closes the writer, which completes the content inside the
                    // element before the element is added.
                    DataTable.WriteXml(writer, XmlWriteMode.WriteSchema);
                }
                xObject.Add(xDataTable);
            }
            // The two Dont flags are written only when true; absent attributes read back as false.
            if (DontMakePresent)
                xObject.Add(new XAttribute("DontMakePresent", DontMakePresent.ToString()));
            if (DontMakeStatistic)
                xObject.Add(new XAttribute("DontMakeStatistic", DontMakeStatistic.ToString()));
            if (MakePresentLookTimeStart.HasValue)
                xObject.Add(new XAttribute("MakePresentLookTimeStart", MakePresentLookTimeStart.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (UserId.HasValue)
                xObject.Add(new XAttribute("UserId", UserId.Value.ToString()));
            // Omitted when Unknown; on reading, a missing attribute leaves the property at its
            // default value.
            if (PollDataSource != PollDataSourceEnum.Unknown)
                xObject.Add(new XAttribute("PollDataSource", ((int)PollDataSource).ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xe;
            XAttribute xa;

            if ((xe = xObject.Element("GroupConnection")) != null)
                GroupConnection = GroupConnectionDef.FromXml(xe);
            // Equip and PollDataType are required on reading. A missing Equip element is passed to
            // EquipDef.FromXml as null, and a missing PollDataType attribute throws
            // NullReferenceException.
            Equip = EquipDef.FromXml(xObject.Element("Equip"));
            PollDataType = (PollDataTypeEnum)long.Parse(xObject.Attribute("PollDataType").Value);
            if ((xe = xObject.Element("Table")) != null)
                Table = ArchiveTable.FromXml(xe);
            if ((xe = xObject.Element("DataTable")) != null)
            {
                DataTable = new DataTable(xe.Attribute("TableName").Value);
                // FirstNode must be the root written by DataTable.WriteXml, so any node placed
                // before it inside the DataTable element would break reading. The reader then sees
                // the schema followed by the rows.
                using (XmlReader reader = xe.FirstNode.CreateReader())
                {
                    DataTable.ReadXml(reader);
                }
            }
            if ((xa = xObject.Attribute("DontMakePresent")) != null)
                DontMakePresent = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("DontMakeStatistic")) != null)
                DontMakeStatistic = bool.Parse(xa.Value);
            if ((xa = xObject.Attribute("MakePresentLookTimeStart")) != null)
                MakePresentLookTimeStart = DateTime.ParseExact(xa.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if ((xa = xObject.Attribute("UserId")) != null)
                UserId = int.Parse(xa.Value);
            if ((xa = xObject.Attribute("PollDataSource")) != null)
                PollDataSource = (PollDataSourceEnum)int.Parse(xa.Value);
        }
    }

    [VspContentIdent(VspContentClasses.DsSaveDataResponse)]
    public class DsSaveDataResponseContent : VspContentResponse
    {
        public int? EquipId { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            // A null EquipId omits the attribute, and it reads back as null.
            if (EquipId != null)
                xObject.Add(new XAttribute("EquipId", EquipId.Value.ToString()));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            XAttribute xAttribute;
            if ((xAttribute = xObject.Attribute("EquipId")) != null)
                EquipId = int.Parse(xAttribute.Value);
        }
    }

    #endregion

    #region Ts

    /// <summary>
    /// Запрос лицензии у службы передачи данных (по токену узла).
    /// </summary>
    [VspContentIdent(VspContentClasses.TsLicenseRequest)]
    public class TsLicenseRequestContent : VspContentRequest
    {
        public static VspContentIdentAttribute ContentIdent => new VspContentIdentAttribute(VspContentClasses.TsLicenseRequest);

        public string Token { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            // The token goes out as a child element named Token, and only when it has
            // non-whitespace text, so a blank token arrives as null.
            if (!StringHelper.IsNullOrWhiteSpace(Token))
                xObject.Add(new XElement(nameof(Token), Token));
        }

        protected override void OnFromXml(XElement xObject)
        {
            XElement xToken = xObject.Element(nameof(Token));

            // Unlike the other readers here, a missing element explicitly resets Token to null
            // instead of keeping an earlier value.
            Token = xToken != null ? xToken.Value : null;
        }
    }

    [VspContentIdent(VspContentClasses.TsLicenseResponse)]
    public class TsLicenseResponseContent : VspContentResponse
    {
        public XElement XLicense { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);

            // The licence element is wrapped in License. If XLicense already belongs to another
            // parent, LINQ to XML adds a copy, so the caller's tree is left intact.
            if (XLicense != null)
                xObject.Add(new XElement("License", XLicense));
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);

            XElement xLicense = xObject.Element("License");
            // Takes the first child element of License, or null when License is missing or has no
            // element children; any further children are ignored.
            XLicense = xLicense != null ? xLicense.Elements().FirstOrDefault() : null;
        }
    }

    #endregion
}
