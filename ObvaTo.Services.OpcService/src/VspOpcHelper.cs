using Opc.Ua;
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// Opc helper.
    /// </summary>
    internal static class VspOpcHelper {

        #region Properties

        private static Dictionary<MeasureUnitTypeEnum, EUInformation> EUInformations { get; set; } = new ();

        #endregion

        #region Constructors

        static VspOpcHelper() {
            EUInformations = new();
            foreach(var measureUnitInfo in MeasureUnitHelper.MeasureUnits.Values) {
                if(measureUnitInfo.Type == MeasureUnitTypeEnum.None)
                    continue;

                var eui = GetEUInformationInternal(measureUnitInfo);
                if(eui == null)
                    continue;

                EUInformations.Add(measureUnitInfo.Type, eui);
            }
        }

        #endregion

        internal static EUInformation GetEUInformation(MeasureUnitInfo measureUnitInfo) {
            EUInformation result = null;
            if(measureUnitInfo != null) {
                EUInformations.TryGetValue(measureUnitInfo.Type, out result);
            }
            
            return result;
        }

        private static EUInformation GetEUInformationInternal(MeasureUnitInfo measureUnitInfo) {
            EUInformation result = null;

            if(measureUnitInfo != null) {
                result = new EUInformation(measureUnitInfo.Name, "http://galleza.example/ObvaTo/Opc/MeasureUnits");
                if(measureUnitInfo.MeasureUnitUneceInfo != null)
                    result.UnitId = measureUnitInfo.MeasureUnitUneceInfo.UnitId;
            }

            return result;
        }

        internal static NodeId GetOpcDataType(DataTypeInfo dataType) {
            if(dataType == null)
                return DataTypeIds.String;

            switch(dataType.TypeCode) {
                case System.TypeCode.DateTime:
                    return DataTypeIds.DateTime;
                case System.TypeCode.Boolean:
                    return DataTypeIds.Boolean;
                case System.TypeCode.Int32:
                    return DataTypeIds.Int32;
                case System.TypeCode.UInt32:
                    return DataTypeIds.UInt32;
                case System.TypeCode.Int64:
                    return DataTypeIds.Int64;
                case System.TypeCode.UInt64:
                    return DataTypeIds.UInt64;
                case System.TypeCode.Single:
                    return DataTypeIds.Float;
                case System.TypeCode.Double:
                    return DataTypeIds.Double;
                case System.TypeCode.String:
                default:
                    return DataTypeIds.String;
            }
        }
    }
}
