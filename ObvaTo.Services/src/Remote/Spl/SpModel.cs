/*
 * Data shapes for the license service: an activation request with licensee contact details, an
 * activation code or license file, the reply with an error message or license text, and the
 * instance description sent when registering or unregistering. Nullable members let a field be
 * left unset; Json.NET's default settings still write such fields as JSON null.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.Remote.Spl
{
    /// <summary>
    /// Request body for ActivateLicense.
    /// </summary>
    public class SpActivateRequestModel
    {
        public ActivateRequestTypeEnum Type { get; set; }
        public string MachineId { get; set; }
        public string LicenseeName { get; set; }
        public string LicenseeEmail { get; set; }
        public string LicenseePhone { get; set; }
        public string LicenseeAddress { get; set; }
        public Guid? ActivateCode { get; set; }
        public string LicenseFile { get; set; }
    }
    /// <summary>
    /// Reply to ActivateLicense; either field may be null.
    /// </summary>
    public class SpActivateResponseModel
    {
        public string ErrorMessage { get; set; }
        public string License { get; set; }
    }

    /// <summary>
    /// Instance description posted by RegInstance and UnregInstance.
    /// </summary>
    public class SpInstanceModel
    {
        public Guid InstanceId { get; set; }
        public int? Number { get; set; }
        public int? UpdateNumber { get; set; }
        public Guid? DatabaseIdent { get; set; }
        public string DatabaseVersion { get; set; }
        public AppTypeEnum AppType { get; set; }
        public PlatformTypeEnum ProductBit { get; set; }
        public string ProductVersion { get; set; }
        public SetupComponent InstanceComponents { get; set; }
        /// <summary>
        /// Nullable, unlike InstanceComponents, so it may be left unset.
        /// </summary>
        public SetupComponent? SystemComponents { get; set; }
        public Dictionary<int, SetupComponent> SystemNodeComponents { get; set; }
        public LicenseStorageTypeEnum StorageType { get; set; }
        public DongleTypeEnum? DongleType { get; set; }
        public uint? DongleSerialNumber { get; set; }
        public int? LicenseVersion { get; set; }
        public int? EquipCount { get; set; }
        public DateTime? TimeEndOfSubscription { get; set; }
        public int? SubscriptionEquipCount { get; set; }
        public bool? IsDemoMode { get; set; }
        public bool? IsInternalUse { get; set; }
        public bool? IsArchiveReader { get; set; }
        public string MachineName { get; set; }
        public OsTypeEnum? OsType { get; set; }
        public string OsVersion { get; set; }
        public string OsVersionString { get; set; }
        public PlatformTypeEnum? OsBit { get; set; }
        /// <summary>
        /// Json.NET writes the integer keys as JSON property-name strings.
        /// </summary>
        public Dictionary<int, int> EquipTypes { get; set; }
        public bool? IsCalcGalleza { get; set; }
        public int? TotalEquipCount { get; set; }
        public int? TotalEquipCountFree { get; set; }
        public int? TotalEquipCountApartment { get; set; }
        public int? TotalEquipCountGalleza { get; set; }
        public int? TotalEquipCountOther { get; set; }
        public int? UsedEquipCount { get; set; }
    }
}
