/*
 * Declares the shared lookup state of a static partial helper: read-only dictionaries and
 * collections keyed by equipment type code, default equipment-type makers, two constants, and an
 * in-memory cache with its policy. All properties have private setters, so only EquipTypeHelper
 * itself, in any of its partial parts, can assign or replace them.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Caching;

#pragma warning disable CA1303 // Do not pass literals as localized parameters


namespace ObvaTo.Data {
    public static partial class EquipTypeHelper {
        #region Static members
        /// <summary>
        /// As a public const, this value is compiled into calling assemblies, so changing it
        /// requires recompiling them.
        /// </summary>
        public const int Sp3ToSp4ErrorDiff = 40000;

        /// <summary>
        /// ReadOnlyDictionary blocks callers from adding or removing entries through this view;
        /// reassignment stays inside the class.
        /// </summary>
        public static ReadOnlyDictionary<EquipTypeCodeEnum, EquipTypeInfoMaker> EquipTypeMakers { get; private set; }
        public static ReadOnlyDictionary<EquipSearchGroupEnum, EquipSearchGroupInfo> EquipSearchGroups { get; private set; }
        /// <summary>
        /// Tuple keys compare by value, so a lookup built with a new Tuple of the same ushort,
        /// device type code and byte finds the stored entry; all three parts must match.
        /// </summary>
        public static ReadOnlyDictionary<Tuple<ushort, Project_WMBus.wMBusModule.DeviceTypeCode, byte>, WMBusEquipTypeInfo> WMBusEquipTypes { get; private set; }
        /// <summary>
        /// ReadOnlyCollection checks membership with Contains by linear scan over the listed codes.
        /// </summary>
        public static ReadOnlyCollection<EquipTypeCodeEnum> FreeEquipTypesV1 { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> FreeEquipTypesV2 { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> ApartmentEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> GallezaEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> LogikaGatewayEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> Aspd051AEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> PulsarIoTEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> ExtendedVersionEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> VersionCaptionInExtendedVersionEquipTypes { get; private set; }

        /// <summary>
        /// Each equipment type code maps to its own read-only list of names.
        /// </summary>
        public static ReadOnlyDictionary<EquipTypeCodeEnum, ReadOnlyCollection<string>> EquipTypeOldNames { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> LongArchiveRecordReadEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> DisabledBusAddressEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> UnavailableBusAddressEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> UnavailableSerialNumberEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> BusAddressEqualsSerialNumberEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> UnreadableSerialNumberEquipTypes { get; private set; }
        public static ReadOnlyCollection<EquipTypeCodeEnum> EquipWithChanel { get; private set; }

        /// <summary>
        /// Like the constant above, this string is copied into callers at compile time.
        /// </summary>
        public const string ArchiveTablePrefix = "Table";
        /// <summary>
        /// Static reference properties stay null until the class assigns them.
        /// </summary>
        public static EquipTypeInfoMaker DefaultEquipType { get; private set; }
        public static EquipTypeInfoMaker DefaultLogikaGateWayEquipType { get; private set; }
        public static EquipTypeInfoMaker DefaultAspd051AEquipType { get; private set; }
        public static EquipTypeInfoMaker DefaultPulsarIoTEquipType { get; private set; }
        public static EquipTypeInfoMaker DefaultExtendedVersionEquipTypes { get; private set; }
        public static EquipTypeInfoMaker DefaultAspd050xpEquipType { get; private set; }
        /// <summary>
        /// Internal, so code anywhere in this assembly can reach the cache, but consumers of the
        /// library cannot.
        /// </summary>
        internal static MemoryCache Cache { get; private set; }
        internal static CacheItemPolicy CachePolicy { get; private set; }
        #endregion
    }
}
