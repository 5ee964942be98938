using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    /// <summary>
    /// Transport definitions carried by a content (request or helper task) that TsContentHelper merges.
    /// </summary>
    public interface ITsContentData
    {
        List<GroupConnectionDef> GroupConnections { get; }
        List<SipAccountDef> SipAccounts { get; }
        List<ModemPoolDef> ModemPools { get; }
        List<ModemDef> Modems { get; }
        List<EquipDef> Equips { get; }
    }

    /// <summary>
    /// Content sent as raw bytes (VspGrpcHeaderDataCodec.Bytes) instead of XML.
    /// </summary>
    public interface IBytesContent
    {
        ArraySegment<byte> ToBytes();
        void FromBytes(in ArraySegment<byte> data);
    }

    /// <summary>
    /// A task a service starts for a client request and stops with the client's session.
    /// </summary>
    public interface IServiceTask
    {
        void Start();
        void Stop();
    }

    /// <summary>
    /// Display names of the services (ServiceControl.ServiceDescriptions).
    /// </summary>
    internal static class VspProjectInfo
    {
        internal static class Constants
        {
            internal const string AppServiceFullName = "ObvaTo Application Service";
            internal const string TransportServiceFullName = "ObvaTo Transport Service";
            internal const string DataServiceFullName = "ObvaTo Data Service";
            internal const string WebServiceFullName = "ObvaTo Web Service";
            internal const string OpcServiceNameFullName = "ObvaTo OPC Service";
            internal const string OpcServiceProxyNameFullName = "ObvaTo OPC Service Proxy";
            internal const string ExtensionServiceNameFullName = "ObvaTo Extension Service";
        }
    }

    internal static class Globals
    {
        internal static class Obfuscation
        {
            internal const string SharpObfuscationFeatureExcludeFromObfuscation = "exclude";
        }
    }
}

namespace ObvaTo.Services.Clients
{
    public delegate void ReceiveServiceResponseEventHandler(object sender, ReceiveServiceResponseEventArgs e);
}

namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Identifies a metering point in extension requests (code, factory number, house code).
    /// </summary>
    public interface IMeteringPointKey
    {
        int MeteringPointCode { get; }
        string FactoryNumber { get; }
        int HouseCode { get; }
    }
}

namespace ObvaTo.Services.Extension.Itb
{

    /// <summary>
    /// SOAP contract of the extension service: every operation takes and returns the request/response text.
    /// </summary>
    [ServiceContract]
    public interface IWcfService
    {
        [OperationContract] string MeasurementsGet(string iParameters);
        [OperationContract] string NSGet(string iParameters);
        [OperationContract] string CalculatedMeasurementsGet(string iParameters);
        [OperationContract] string MeasurePointListGet(string iParameters);
        [OperationContract] string UpdateMeasurePoint(string iParameters);
        [OperationContract] string ArchiveStatisticGet(string iParameters);
        [OperationContract] string EquipSettingsListGet(string iParameters);
        [OperationContract] string EquipsGet(string iParameters);
        [OperationContract] string MeteringPointDefinesGet(string iParameters);
        [OperationContract] string UpdateMeasurePointShutdown(string iParameters);
        [OperationContract] string MeasurePointShutdownGet(string iParameters);
        [OperationContract] string UpdateMeasurePointUnserviceability(string iParameters);
        [OperationContract] string MeasurePointUnserviceabilityGet(string iParameters);
    }

    /// <summary>
    /// A client of the extension service (SOAP or plain HTTP).
    /// </summary>
    public interface IExtentionClient : IWcfService, IDisposable
    {
        Task<string> MeasurePointListGetAsync(string iParameters);
    }
}

namespace ObvaTo.Services
{
    /// <summary>
    /// Packed form of select results sent in AsDbWarpSelectDataResponse: the XML of SelectedData, zipped.
    /// </summary>
    public static class XpoDataSerializer
    {
        public static byte[] Warp(DevExpress.Xpo.DB.SelectedData data)
        {
            return ZipHelper.StringToZip(XML.Serialize(data));
        }

        public static DevExpress.Xpo.DB.SelectStatementResult[] Unwarp(byte[] data)
        {
            return XML.Deserialize<DevExpress.Xpo.DB.SelectedData>(ZipHelper.ZipToString(data)).ResultSet;
        }
    }
}
