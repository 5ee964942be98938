/*
 * Builds ITB parameter records for one common parameter from its scheme field sources, and finds
 * or creates a boolean custom property by code. For each source pair, GetItbParameterDatas calls
 * GetMeasureChannelNumber only when the scheme parameter has a channel key. It calls
 * GetMeasureSystemNumber only when no system number is passed in. Both lookups map every field to
 * its measure scheme parameter, then to a table field through the equipment type info. They return
 * a number only when all fields resolve to the same object.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension.Itb;
using System.Collections.Concurrent;
using System.Linq;
using ObvaTo.Services;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {
        private static List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>> GetSourcesByCommon(
            Dictionary<CommonParamEnum, KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>[]> sources,
            CommonParamEnum commonParam)
        {
            // A missing key gives a new empty list rather than null, and ToList copies the stored
            // array, so callers can change the result without touching the dictionary.
            if (!sources.TryGetValue(commonParam, out var sourceArray))
                return new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
            return sourceArray.ToList();
        }
        
        private static DbCustomProperty LoadCustomProperty(Session session, string propertyName)
        {
            var customProperty = session.Query<DbCustomProperty>()
                .Where(it => it.Code == propertyName)
                .FirstOrDefault();
            // With no property of this code, a new one is built in the session with name and code
            // both set to propertyName, boolean type, equipment objects and no value list.
            if (customProperty.IsNullOrDefaultValue())
            {
                customProperty = new DbCustomProperty(session);
                customProperty.Name = propertyName;
                customProperty.Code = propertyName;
                customProperty.DataType = (int)CustomPropertyTypeEnum.Boolean;
                customProperty.ObjectTypes = (int)CustomPropertyObjectTypeEnum.Equip;
                customProperty.UseValues = false;
            }

            return customProperty;
        }
        
        private static List<ItbParameterData> GetItbParameterDatas(
            TableInfoBag tableInfoBag,
            Dictionary<CommonParamEnum, KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>[]> sources,
            List<MeasureSchemeParamInfo> msParams, 
            CommonParamEnum commonParam,
            string name,
            int? systemNumber)
        {
            var list = new List<ItbParameterData>();
            KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>[] paramSources = null; 
            // A common parameter with no sources returns an empty list.
            if (sources.TryGetValue(commonParam, out paramSources))
            {
                foreach (var pair in paramSources)
                {
                    // HeatInputNumber takes the passed systemNumber first, then the shared measure
                    // system number, then 0. For example, a null systemNumber with all fields on
                    // system 2 gives 2, and fields on two different systems give 0. PipeLineNumber
                    // can stay null even with a channel key when the fields disagree.
                    var itbParameterData = new ItbParameterData()
                    {
                        PipeLineNumber = pair.Key.ChannelKey != null
                            ? GetMeasureChannelNumber(tableInfoBag.TableInfo, pair.Value, msParams)
                            : null,
                        PipeLinePurpose = pair.Key.ChannelKey != null
                            ? pair.Key.ChannelKey.Name
                            : null,
                        HeatInputNumber = systemNumber
                                          ?? GetMeasureSystemNumber(tableInfoBag.TableInfo, pair.Value, msParams)
                                          ?? 0,
                        Name = name,
                        SchemeFieldPair = pair.Value
                    };
                    list.Add(itbParameterData);
                }
            }

            return list;
        }

        private static int? GetMeasureChannelNumber(TableInfo tableInfo, 
            SchemeFieldPairInfo schemeFieldPair, 
            List<MeasureSchemeParamInfo> msParams)
        {
            MeasureChannel resultChannel = null;
            foreach (var field in schemeFieldPair.GetFields())
            {
                MeasureSchemeParamInfo msParam = msParams != null ? msParams.FirstOrDefault(c => c.SchemeParam == field.SchemeParam) : null;
                // A table field is found only when a measure scheme parameter matches the field,
                // it has an archive parameter and tableInfo is set. IsTotal picks the total or
                // plain variant.
                var param = msParam != null && msParam.ArchiveMeasureParam != null && tableInfo != null 
                    ? tableInfo.EquipTypeInfo.FindField(msParam.ArchiveMeasureParam, tableInfo, field.IsTotal)  
                    : null;
                // An unresolved field, or a channel that differs from the earlier fields, clears
                // the result and ends the loop. So fields on channels A and A give A's number,
                // while A and B give null.
                if (param == null 
                    || param.MeasureParam == null 
                    || param.MeasureParam.MeasureChannel == null 
                    || (resultChannel != null && param.MeasureParam.MeasureChannel != resultChannel))
                {
                    resultChannel = null;
                    break;
                }
                resultChannel = param.MeasureParam.MeasureChannel;
            }
            // With no fields the loop never runs, so the result is null.
            return resultChannel != null ? resultChannel.Number : (int?)null;
        }

        private static int? GetMeasureSystemNumber(TableInfo tableInfo,
            SchemeFieldPairInfo schemeFieldPair,
            List<MeasureSchemeParamInfo> msParams)
        {
            // The variable holds a measure system, not a channel. The loop follows the same
            // all-fields-must-agree rule as the channel lookup.
            MeasureSystem resultChannel = null;
            foreach (var field in schemeFieldPair.GetFields())
            {
                MeasureSchemeParamInfo msParam = msParams != null ? msParams.FirstOrDefault(c => c.SchemeParam == field.SchemeParam) : null;
                var param = msParam != null && msParam.ArchiveMeasureParam != null && tableInfo != null 
                    ? tableInfo.EquipTypeInfo.FindField(msParam.ArchiveMeasureParam, tableInfo, field.IsTotal)  
                    : null;
                if (param == null 
                    || param.MeasureParam == null
                    || param.MeasureParam.MeasureSystem == null 
                    || (resultChannel != null && param.MeasureParam.MeasureSystem != resultChannel))
                {
                    resultChannel = null;
                    break;
                }

                resultChannel = param.MeasureParam.MeasureSystem;
            }
            // Null means some field was unresolved, the systems differed, or there were no fields.
            return resultChannel != null ? resultChannel.Number : (int?)null;
        }
    }
}
