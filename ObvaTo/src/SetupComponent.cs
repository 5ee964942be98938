/*
 * Installation components as bit flags, so any set of them combines with bitwise OR into one
 * number; HasAnyService and HasAnyClient test such a set against fixed subsets.
 */
using System;

namespace ObvaTo
{
    /// <summary>
    /// Компоненты установки (флаги); в RegistrySettings.cfg и в узле системы хранятся числом.
    /// </summary>
    [Flags]
    public enum SetupComponent
    {
        /// <summary>
        /// Zero sets no bit, so GetEnumUsedFlagValues never returns None.
        /// </summary>
        None = 0,
        Server = 1 << 0,
        Client = 1 << 1,
        DataReader = 1 << 2,
        Adapters = 1 << 3,
        OpcService = 1 << 4,
        OpcServiceProxy = 1 << 5,
        ExtensionService = 1 << 6,
        MainWeb = 1 << 7,
        CommonSiteIIS = 1 << 8,
        MobileSiteIIS = 1 << 9,
        MobileClient = 1 << 10,
        MobileClient1C = 1 << 11,
        SpServices = 1 << 12,
        ObvaToSyncClient = 1 << 13,
        AspNetCore = 1 << 14,
        ConfigurationTool = 1 << 15,
        IIS = 1 << 16,
        ServiceOpcClassic = 1 << 17,
        Guardant = 1 << 18,
        Assv2Driver = 1 << 19,
        /// <summary>
        /// (1 &lt;&lt; 20) - 1 = 1048575 sets bits 0 to 19, which are the bits of all 20 members
        /// from Server to Assv2Driver.
        /// </summary>
        All = (1 << 20) - 1
    }
}
