/*
 * Translates between parameter names, system types and resource codes. GetCommonParam resolves a
 * name first through the group table, where CommonParamHelper narrows the group's entry by system
 * type, and then through the table of direct parameters. The other helpers give the default
 * parameter list to request for a system type, the channel types belonging to it, the first basic
 * type a flag combination contains, and a numeric resource code with its inverse.
 */
using System.Collections.Generic;using ObvaTo.Data;namespace ObvaTo.Services.Extension{public static class ExtensionHelper{public static readonly Dictionary<string, CommonParamGroupEnum> CommonParamGroups=new() {["VNR"]=CommonParamGroupEnum.Volume,["VOS"]=CommonParamGroupEnum.VolumeSet,["MU"]=CommonParamGroupEnum.EpCalculated,["W"]=CommonParamGroupEnum.Energy,["Top"]=CommonParamGroupEnum.Volume,["Tes"]=CommonParamGroupEnum.VolumeSet,};
/// <summary>
/// Direct names map to one parameter regardless of system type. Lookups here and in the group table
/// are case-sensitive, so "m" is not found.
/// </summary>
public static readonly Dictionary<string, CommonParamEnum> CommonParams=new() {["M"]=CommonParamEnum.Mass,["V"]=CommonParamEnum.Volume,["T"]=CommonParamEnum.Temperatura,["PA"]=CommonParamEnum.Pressure,["Q"]=CommonParamEnum.Power,["PHV"]=CommonParamEnum.PressureHV,["THV"]=CommonParamEnum.TemperaturaHV,["TN"]=CommonParamEnum.TemperaturaIntake,["Vfor"]=CommonParamEnum.VolumeForward,["Vrev"]=CommonParamEnum.VolumeReverse,["Vref"]=CommonParamEnum.VolumeReverse,["Vgen"]=CommonParamEnum.Volume,["El_A"]=CommonParamEnum.EpEICalculated,["El_Afor"]=CommonParamEnum.EpEIForward,["El_Arev"]=CommonParamEnum.EpEIReverse,["El_Asum"]=CommonParamEnum.EpEICalculatedCalc,["El_Aforsum"]=CommonParamEnum.EpEIForwardCalc,["El_Arevsum"]=CommonParamEnum.EpEIReverseCalc,["El_R"]=CommonParamEnum.EpERCalculated,["El_Rfor"]=CommonParamEnum.EpERForward,["El_Rrev"]=CommonParamEnum.EpERReverse,["El_Rsum"]=CommonParamEnum.EpERCalculatedCalc,["El_Rforsum"]=CommonParamEnum.EpERForwardCalc,["El_Rrevsum"]=CommonParamEnum.EpERReverseCalc,["El_P"]=CommonParamEnum.P,["El_Psum"]=CommonParamEnum.PCalc,["El_Pmaxforsum"]=CommonParamEnum.PCalcForwardMax,["El_Pmaxrevsum"]=CommonParamEnum.PCalcReverseMax,["El_Q"]=CommonParamEnum.Q,["El_Qsum"]=CommonParamEnum.QCalc,["El_Qmaxforsum"]=CommonParamEnum.QCalcForwardMax,["El_Qmaxrevsum"]=CommonParamEnum.QCalcReverseMax,};
/// <summary>
/// For the EpCalculated and Energy groups, an Elf_RM system that is open or not dependent is looked
/// up under NotDefined instead. For example, Energy with Elf_RM, isOpen false and isDependent false
/// searches under NotDefined.
/// </summary>
static CommonParamEnum GetCommonParamByGroup(CommonParamGroupEnum group,SchemeSystemTypeEnum systemType,bool isOpen,bool isDependent){if(group==CommonParamGroupEnum.EpCalculated||group==CommonParamGroupEnum.Energy) {if(systemType==SchemeSystemTypeEnum.Elf_RM) {if(isOpen||!isDependent) {systemType=SchemeSystemTypeEnum.NotDefined;}}}
// A null result from FindParam becomes Undefined.
return CommonParamHelper.CommonParamGroups[group].FindParam(systemType)?.Type??CommonParamEnum.Undefined;}
/// <summary>
/// Group names are tried before direct names, so a name in the group table never reaches the direct
/// table.
/// </summary>
public static CommonParamEnum GetCommonParam(string paramName,SchemeSystemTypeEnum systemType,bool isOpen,bool isDependent){if(CommonParamGroups.TryGetValue(paramName,out var paramGroup)) {return GetCommonParamByGroup(paramGroup,systemType,isOpen,isDependent);}
if(CommonParams.TryGetValue(paramName,out var param)) {return param;}
// A name found in neither table gives Undefined.
return CommonParamEnum.Undefined;}
/// <summary>
/// The order matters because GetSimlpeSystemType returns the first entry contained in its argument.
/// </summary>
public static readonly SchemeSystemTypeEnum[] SystemTypes={SchemeSystemTypeEnum.Elf_RM,SchemeSystemTypeEnum.TV,SchemeSystemTypeEnum.Counter,SchemeSystemTypeEnum.CounterForward,SchemeSystemTypeEnum.ELF_EIU,SchemeSystemTypeEnum.Manual};
/// <summary>
/// Each list is a comma-separated string of names. TV and Manual share one list, as do Counter and
/// CounterForward, and any other type gets an empty string.
/// </summary>
public static string GetDefaultParamsForRequest(SchemeSystemTypeEnum systemType){switch(systemType) {case SchemeSystemTypeEnum.Elf_RM:
return "VNR,VOS,MU,W,M,V,T,PA,Q,PHV,THV,TN,Events,Tnv,InvalidData,Shutdown,Unserviceability";case SchemeSystemTypeEnum.TV:
case SchemeSystemTypeEnum.Manual:
return "VNR,VOS,MU,W,M,V,T,PA,Q,PHV,THV,TN,Events,InvalidData,Shutdown,Unserviceability";case SchemeSystemTypeEnum.Counter:
case SchemeSystemTypeEnum.CounterForward:
return "VNR,VOS,V,Vfor,Vrev,Events,InvalidData,Shutdown,Unserviceability";case SchemeSystemTypeEnum.ELF_EIU:
return "El_Psum,El_Pmaxforsum,El_Pmaxrevsum,El_Qsum,El_Qmaxforsum,El_Qmaxrevsum,El_Asum,El_Aforsum,El_Arevsum,El_A,El_Afor,El_Arev,El_Rsum,El_Rforsum,El_Rrevsum,El_R,El_Rfor,El_Rrev,Events,InvalidData,Shutdown,Unserviceability";default:
return string.Empty;}}
/// <summary>
/// Collects every channel type whose system type equals the argument exactly; Elf_RM and TV then
/// also receive IntestRes85.
/// </summary>
public static HashSet<SchemeChannelTypeEnum> GetSchemeChannelTypes(SchemeSystemTypeEnum systemType){HashSet<SchemeChannelTypeEnum> schemeChannelTypes=new();foreach(var channelType in SchemeHelper.SchemeChannelTypes.Values) {if(channelType.SystemType==systemType) {schemeChannelTypes.Add(channelType.Type);}}
switch(systemType) {case SchemeSystemTypeEnum.Elf_RM:
case SchemeSystemTypeEnum.TV:
schemeChannelTypes.Add(SchemeChannelTypeEnum.IntestRes85);
break;}
return schemeChannelTypes;}
/// <summary>
/// Uses HasFlag, so for a combined value the earliest matching entry in SystemTypes wins; with no
/// match the result is NotDefined.
/// </summary>
public static SchemeSystemTypeEnum GetSimlpeSystemType(SchemeSystemTypeEnum systemType){foreach(var st in SystemTypes) {if(systemType.HasFlag(st)) {return st;}}
return SchemeSystemTypeEnum.NotDefined;}
/// <summary>
/// Each basic type has a fixed code, and GetRequestSystemType reverses it: TV gives 2, and 2 gives
/// TV back. Types not listed, combinations included, give 0.
/// </summary>
public static int GetResourceCode(SchemeSystemTypeEnum simpleSystemTypes){switch(simpleSystemTypes) {case SchemeSystemTypeEnum.TV:
return 2;case SchemeSystemTypeEnum.Elf_RM:
return 3;case SchemeSystemTypeEnum.Counter:
return 5;case SchemeSystemTypeEnum.CounterForward:
return 6;case SchemeSystemTypeEnum.ELF_EIU:
return 7;case SchemeSystemTypeEnum.Manual:
return 31;}
return 0;}
/// <summary>
/// Codes not listed, 0 included, map to NotDefined.
/// </summary>
public static SchemeSystemTypeEnum GetRequestSystemType(int ResourceCode){switch(ResourceCode) {case 2:
return SchemeSystemTypeEnum.TV;case 3:
return SchemeSystemTypeEnum.Elf_RM;case 5:
return SchemeSystemTypeEnum.Counter;case 6:
return SchemeSystemTypeEnum.CounterForward;case 7:
return SchemeSystemTypeEnum.ELF_EIU;case 31:
return SchemeSystemTypeEnum.Manual;default:
return SchemeSystemTypeEnum.NotDefined;}}}}
