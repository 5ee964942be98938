// Stand-in for the OPC UA SDK (not the vendor's code): node ids, status codes, well-known ids, texts and helpers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Opc.Ua
{
    /// <summary>
    /// Only numeric and string identifiers can be built here. The SDK's NodeId also takes Guid and
    /// opaque (byte string) identifiers.
    /// </summary>
    public sealed class NodeId : IEquatable<NodeId>
    {
        public NodeId(uint value, ushort namespaceIndex = 0)
        {
            Identifier = value;
            NamespaceIndex = namespaceIndex;
        }

        public NodeId(string value, ushort namespaceIndex = 0)
        {
            Identifier = value ?? throw new ArgumentNullException(nameof(value));
            NamespaceIndex = namespaceIndex;
        }

        public object Identifier { get; }
        public ushort NamespaceIndex { get; }

        public bool Equals(NodeId other) => other is not null && NamespaceIndex == other.NamespaceIndex && Identifier.Equals(other.Identifier);
        public override bool Equals(object obj) => Equals(obj as NodeId);
        public override int GetHashCode() => HashCode.Combine(NamespaceIndex, Identifier);
        public static bool operator ==(NodeId a, NodeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(NodeId a, NodeId b) => !(a == b);
        public override string ToString() => (NamespaceIndex != 0 ? "ns=" + NamespaceIndex + ";" : "") + (Identifier is string ? "s=" : "i=") + Identifier;
    }

    public struct StatusCode
    {
        public StatusCode(uint code) => Code = code;

        public uint Code { get; }

        /// <summary>The two top bits of a code give its severity: 00 good, 01 uncertain, 10 bad.</summary>
        public static bool IsGood(StatusCode code) => (code.Code & 0xC0000000u) == 0;
        public static bool IsBad(StatusCode code) => (code.Code & 0x80000000u) != 0;

        public static implicit operator StatusCode(uint code) => new StatusCode(code);
        public static bool operator ==(StatusCode a, StatusCode b) => a.Code == b.Code;
        public static bool operator !=(StatusCode a, StatusCode b) => a.Code != b.Code;
        public override bool Equals(object obj) => obj is StatusCode other && other.Code == Code;
        public override int GetHashCode() => Code.GetHashCode();
        public override string ToString() => "0x" + Code.ToString("X8");
    }

    /// <summary>Status codes of the OPC UA specification that the service uses.</summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint GoodCompletesAsynchronously = 0x002E0000;
        public const uint UncertainNoCommunicationLastUsableValue = 0x408F0000;
        public const uint Bad = 0x80000000;
        public const uint BadCertificateUseNotAllowed = 0x80180000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadIdentityTokenRejected = 0x80210000;
        public const uint BadTypeMismatch = 0x80740000;
    }

    /// <summary>Node ids of the standard address space (namespace 0) that the service names.</summary>
    public static class DataTypeIds
    {
        public static readonly NodeId Boolean = new NodeId(1), Int32 = new NodeId(6), UInt32 = new NodeId(7), Int64 = new NodeId(8),
            UInt64 = new NodeId(9), Float = new NodeId(10), Double = new NodeId(11), String = new NodeId(12), DateTime = new NodeId(13),
            EUInformation = new NodeId(887);
    }

    public static class ObjectIds
    {
        public static readonly NodeId ObjectsFolder = new NodeId(85);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId FolderType = new NodeId(61);
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId Organizes = new NodeId(35), HasProperty = new NodeId(46), HasComponent = new NodeId(47);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId BaseDataVariableType = new NodeId(63), PropertyType = new NodeId(68);
    }

    public static class BrowseNames
    {
        public const string EngineeringUnits = "EngineeringUnits";
    }

    public static class Attributes
    {
        public const uint Value = 13;
    }

    public static class AccessLevels
    {
        public const byte CurrentRead = 1, CurrentWrite = 2, CurrentReadOrWrite = 3;
    }

    public static class ValueRanks
    {
        public const int Scalar = -1;
    }

    public enum MonitoringMode { Disabled, Sampling, Reporting }

    public sealed class QualifiedName
    {
        public QualifiedName(string name, ushort namespaceIndex = 0)
        {
            Name = name;
            NamespaceIndex = namespaceIndex;
        }

        public string Name { get; }
        public ushort NamespaceIndex { get; }

        public static implicit operator QualifiedName(string name) => new QualifiedName(name);
        public override string ToString() => Name;
    }

    public sealed class TranslationInfo
    {
        public TranslationInfo(string key, string locale, string format, params object[] args)
        {
            Key = key;
            Locale = locale;
            Text = string.Format(format, args);
        }

        public string Key { get; }
        public string Locale { get; }
        public string Text { get; }
    }

    public sealed class LocalizedText
    {
        public LocalizedText(string text) => Text = text;
        public LocalizedText(TranslationInfo info) : this(info.Text) => Locale = info.Locale;

        public string Text { get; }
        public string Locale { get; }

        public static implicit operator LocalizedText(string text) => new LocalizedText(text);
        public override string ToString() => Text;
    }

    /// <summary>
    /// This stub carries no range at all. The SDK's NumericRange holds begin and end indexes, and
    /// can be parsed from text such as "1:3".
    /// </summary>
    public struct NumericRange
    {
    }

    public sealed class EUInformation
    {
        public EUInformation(string displayName, string namespaceUri)
        {
            DisplayName = displayName;
            NamespaceUri = namespaceUri;
        }

        public string DisplayName { get; }
        public string NamespaceUri { get; }
        public int UnitId { get; set; }
    }

    public class ServiceResult
    {
        public static readonly ServiceResult Good = new ServiceResult(StatusCodes.Good);

        public ServiceResult(StatusCode code) => StatusCode = code;

        public ServiceResult(StatusCode code, string symbolicId, string namespaceUri, LocalizedText localizedText) : this(code)
        {
            SymbolicId = symbolicId;
            NamespaceUri = namespaceUri;
            LocalizedText = localizedText;
        }

        public StatusCode StatusCode { get; }
        public string SymbolicId { get; }
        public string NamespaceUri { get; }
        public LocalizedText LocalizedText { get; }

        public static implicit operator ServiceResult(uint code) => new ServiceResult(code);
        public override string ToString() => LocalizedText?.Text ?? StatusCode.ToString();
    }

    public class ServiceResultException : Exception
    {
        public ServiceResultException(ServiceResult result) : base(result.ToString()) => Result = result;

        public ServiceResult Result { get; }
        public uint StatusCode => Result.StatusCode.Code;
    }

    /// <summary>Namespace URIs of a server; a node id refers to one by its index.</summary>
    public sealed class NamespaceTable
    {
        private readonly List<string> uris = new List<string> { "http://opcfoundation.org/UA/" };

        public ushort GetIndexOrAppend(string uri)
        {
            lock (uris)
            {
                var index = uris.IndexOf(uri);
                if (index < 0)
                {
                    uris.Add(uri);
                    index = uris.Count - 1;
                }
                return (ushort)index;
            }
        }
    }

    public static class Utils
    {
        public static long IncrementIdentifier(ref long identifier) => Interlocked.Increment(ref identifier);

        public static string GetAssemblySoftwareVersion() => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "";

        public static string GetAssemblyBuildNumber() => Assembly.GetEntryAssembly()?.GetName().Version?.Build.ToString() ?? "";

        public static DateTime GetAssemblyTimestamp() => System.IO.File.GetLastWriteTimeUtc(Assembly.GetEntryAssembly()?.Location ?? typeof(Utils).Assembly.Location);

        /// <summary>
        /// The message goes to System.Diagnostics.Trace. The SDK's Utils.Trace writes through its
        /// own logging instead.
        /// </summary>
        public static void Trace(string format, params object[] args) => System.Diagnostics.Trace.WriteLine(string.Format(format, args));
    }
}
