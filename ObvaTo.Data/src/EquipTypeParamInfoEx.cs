/*
 * Fluent helpers that apply one setting to every EquipTypeParamInfo in a sequence: a value map, a
 * forward conversion function or a reverse one. Each method calls the matching member on every
 * item through ForEach and then returns the same sequence, so calls can be chained. This fits the
 * result of DefineEquipTypeParamInfosEventArgs.Define(params int[]), which is already materialised
 * as an array.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public static class EquipTypeParamInfoEx
    {
        internal static IEnumerable<EquipTypeParamInfo> DefineValues(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, Dictionary<string, string> values)
        {
            equipTypeParamInfos.ForEach(it => it.DefineValues(values));
            return equipTypeParamInfos;
        }

        /// <summary>
        /// Converts the plain strings into a dictionary with EquipTypeParamInfo.GetValues and
        /// delegates to the dictionary overload, so every item receives the same map.
        /// </summary>
        internal static IEnumerable<EquipTypeParamInfo> DefineValues(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, params string[] values)
        {
            return equipTypeParamInfos.DefineValues(EquipTypeParamInfo.GetValues(values));
        }

        /// <summary>
        /// Works like the string overload above, but builds the map from pairs of number and text.
        /// </summary>
        internal static IEnumerable<EquipTypeParamInfo> DefineValues(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, params (int, string)[] values)
        {
            return equipTypeParamInfos.DefineValues(EquipTypeParamInfo.GetValues(values));
        }

        internal static IEnumerable<EquipTypeParamInfo> DefineFunc(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, Func<string,string> func)
        {
            equipTypeParamInfos.ForEach(it => it.DefineFunc(func));
            return equipTypeParamInfos;
        }

        /// <summary>
        /// This overload passes a function that also receives an EquipSettingsInfo argument.
        /// </summary>
        internal static IEnumerable<EquipTypeParamInfo> DefineFunc(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, Func<string, EquipSettingsInfo, string> func)
        {
            equipTypeParamInfos.ForEach(it => it.DefineFunc(func));
            return equipTypeParamInfos;
        }

        /// <summary>
        /// Sets the reverse conversion on every item; the two overloads mirror those of DefineFunc.
        /// </summary>
        internal static IEnumerable<EquipTypeParamInfo> DefineReverceFunc(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, Func<string, string> reverceFunc)
        {
            equipTypeParamInfos.ForEach(it => it.DefineReverceFunc(reverceFunc));
            return equipTypeParamInfos;
        }

        internal static IEnumerable<EquipTypeParamInfo> DefineReverceFunc(this IEnumerable<EquipTypeParamInfo> equipTypeParamInfos, Func<string, EquipSettingsInfo, string> reverceFunc)
        {
            equipTypeParamInfos.ForEach(it => it.DefineReverceFunc(reverceFunc));
            return equipTypeParamInfos;
        }
    }
}
