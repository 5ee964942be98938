/*
 * Small web helpers that format connection endpoints as "address:port" and turn enum types into
 * JSON lookups. Each enum value is written through a caller-supplied converter that must output a
 * JSON object.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace ObvaTo.Services.WebService.Helpers
{
    static class Utils
    {
        public static string GetLocal(ConnectionInfo connectionInfo)
        {
            return $"{connectionInfo.LocalIpAddress}:{connectionInfo.LocalPort}";
        }

        public static string GetRemote(ConnectionInfo connectionInfo)
        {
            return $"{connectionInfo.RemoteIpAddress}:{connectionInfo.RemotePort}";
        }

        public static JObject GetEnumObject<T>(JsonConverter<T> converter) where T : struct
        {
            return GetEnumObject(converter, new T[] { });
        }

        /// <summary>
        /// Keys the result by each value's integer as a string, mapping to the converter's JSON for
        /// that value. A null exclude array yields an empty object, an empty one keeps every value,
        /// and otherwise listed values are dropped.
        /// </summary>
        public static JObject GetEnumObject<T>(JsonConverter<T> converter, params T[] exclude) where T : struct
        {
            var result = new JObject();
            Type enumType = typeof(T);
            foreach (T value in Enum.GetValues(enumType).ToHashSet<T>().Where(r => exclude != null && (!exclude.Any() || (exclude.Any() && !exclude.Contains(r)))))
            {
                // Unboxing to int requires an int-based enum; any other underlying type throws
                // InvalidCastException here. JObject.Parse throws if the converter writes anything
                // but an object.
                result[((int)Enum.Parse(enumType, value.ToString())).ToString()] = JObject.Parse(JsonConvert.SerializeObject(value, converter));
            }
            return result;
        }

        public static JArray GetEnumArray<T>(JsonConverter<T> converter) where T : struct
        {
            return GetEnumArray(converter, new T[] { });
        }

        /// <summary>
        /// Same filtering as GetEnumObject, returned as a plain array in enum order without the
        /// integer keys.
        /// </summary>
        public static JArray GetEnumArray<T>(JsonConverter<T> converter, params T[] exclude) where T : struct
        {
            Type enumType = typeof(T);
            var values = Enum.GetValues(enumType).ToHashSet<T>().Where(r => exclude != null && (!exclude.Any() || (exclude.Any() && !exclude.Contains(r))));
            return new JArray(values.Select(value => JObject.Parse(JsonConvert.SerializeObject(value, converter))));
        }
    }
}
