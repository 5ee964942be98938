/*
 * Serves as the base for API services and holds the VspClient and StatusInfo given at
 * construction. It converts between DateTime and Unix-epoch milliseconds, and provides an equality
 * comparer that compares JObjects by one named property.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Services
{
    public class BaseService
    {
        private static readonly DateTime StartDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Subtraction ignores DateTimeKind, so the value is treated as UTC. For example,
        /// 1970-01-01 00:00:01 gives 1000.
        /// </summary>
        protected double GetUnixDateTick(DateTime value)
        {
            return (value - StartDateTime).TotalMilliseconds;
        }

        protected DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            // The result is converted to local time, so 1000 yields 00:00:01 UTC expressed in the
            // machine's zone.
            return StartDateTime.AddMilliseconds(unixTimeStamp).ToLocalTime();
        }

        protected class JObjectComparer : IEqualityComparer<JObject>
        {
            public string Prop { get; set; }

            public JObjectComparer(string prop)
            {
                Prop = prop;
            }

            /// <summary>
            /// Only the named property is compared. Hashing uses the same property, so equal
            /// objects hash alike, as Distinct and similar methods require.
            /// </summary>
            public bool Equals(JObject x, JObject y)
            {
                return x[Prop].Equals(y[Prop]);
            }

            public int GetHashCode(JObject obj)
            {
                return obj[Prop].GetHashCode();
            }
        }

        protected VspClient VspClient { get; }
        protected StatusInfo StatusInfo { get; }

        public BaseService(VspClient client, StatusInfo statusInfo)
        {
            VspClient = client;
            StatusInfo = statusInfo;
        }
    }
}
