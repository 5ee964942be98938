/*
 * JSON reply of an update check: a result code, the packages on offer and a list of changes.
 * Json.NET cannot assign the private list setters by default, but it fills the pre-created lists
 * in place, so Packages and Changes are never null after construction.
 */
using Newtonsoft.Json;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ObvaTo.Services.Remote.Soft
{
    public class CheckUpdateResponseModel
    {
        #region CheckUpdateResponseResultEnum
        /// <summary>
        /// Enums are written as numbers by default, so these numeric values are what the reply
        /// carries.
        /// </summary>
        public enum CheckUpdateResponseResultEnum
        {
            Unknown = 0,
            NotAvailable = 1,
            ActualVersion = 2,
            IsAvailable = 3,
            UnknownProduct = 4,
            UnknownProductBranch = 5,
            NotSupportedOs = 6,
        }
        #endregion
        #region Package
        /// <summary>
        /// Every member may be absent in the reply and then stays null.
        /// </summary>
        public class Package
        {
            public string Platforms { get; set; } = null;
            public int? Components { get; set; } = null;
            public string Options { get; set; } = null;
            public string Locales { get; set; } = null;
            public string FilePath { get; set; } = null;
            public string SetupFile { get; set; } = null;
            public string SetupArgs { get; set; } = null;
        }
        #endregion
        #region Change
        public class Change
        {
            [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
            public Version Version { get; set; } = null;
            /// <summary>
            /// DateTime.MinValue stands in for a time the reply did not give.
            /// </summary>
            public DateTime Time { get; set; } = DateTime.MinValue;
            public string ChangeLog { get; set; } = null;
            public int AvailabilityLevel { get; set; } = 0;
            public string DownloadPage { get; set; } = null;
        }
        #endregion
        public CheckUpdateResponseResultEnum Error { get; set; }
        public System.Collections.Generic.List<Package> Packages { get; private set; } = new System.Collections.Generic.List<Package>();
        public System.Collections.Generic.List<Change> Changes { get; private set; } = new System.Collections.Generic.List<Change>();
        /// <summary>
        /// Used by deserialization; Error reads Unknown when the reply leaves it out.
        /// </summary>
        public CheckUpdateResponseModel()
        {
            this.Error = CheckUpdateResponseResultEnum.Unknown;
        }
        public CheckUpdateResponseModel(CheckUpdateResponseResultEnum error)
        {
            this.Error = error;
        }
    }
}
