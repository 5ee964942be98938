/*
 * Namespace URI constants for the OPC server: two for its own types and data, and two for measure
 * unit sets.
 */
namespace ObvaTo.Services.OpcService
{
    internal static class VspOpcServerNamespaces
    {
        public const string Types = "http://meters-vendor.example/ObvaTo/Opc/Types/";
        public const string Data = "http://meters-vendor.example/ObvaTo/Opc/Data/";
        public const string UnitsByGalleza = "http://meters-vendor.example/ObvaTo/Opc/MeasureUnits";
        public const string UnitsByUnece = "http://www.opcfoundation.org/UA/units/un/cefact";
    }
}
