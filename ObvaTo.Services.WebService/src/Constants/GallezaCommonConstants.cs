/*
 * Gathers equipment-type groups and several enums into name-keyed dictionaries of integers, so
 * that enum values travel as plain numbers. Each instance builds both dictionary properties when
 * it is constructed, by calling the two static helpers. The keys come from nameof, so renaming a
 * helper member or an enum changes the key that readers of these dictionaries see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Constants
{
    public class GallezaCommonConstants
    {
	    /// <summary>
	    /// Each key is an EquipTypeHelper member name, and each value lists that set's enum members
	    /// as ints in the order in which the collection enumerates them.
	    /// </summary>
	    public Dictionary<string, int[]> Collections { get; set; } = new Dictionary<string, int[]>
	    {
		    { nameof(EquipTypeHelper.FreeEquipTypesV1), ToArray(EquipTypeHelper.FreeEquipTypesV1) },
		    { nameof(EquipTypeHelper.FreeEquipTypesV2), ToArray(EquipTypeHelper.FreeEquipTypesV2) },
		    { nameof(EquipTypeHelper.ApartmentEquipTypes), ToArray(EquipTypeHelper.ApartmentEquipTypes) },
		    { nameof(EquipTypeHelper.GallezaEquipTypes), ToArray(EquipTypeHelper.GallezaEquipTypes) },
		    { nameof(EquipTypeHelper.LogikaGatewayEquipTypes), ToArray(EquipTypeHelper.LogikaGatewayEquipTypes) },
		    { nameof(EquipTypeHelper.Aspd051AEquipTypes), ToArray(EquipTypeHelper.Aspd051AEquipTypes) },
		    { nameof(EquipTypeHelper.PulsarIoTEquipTypes), ToArray(EquipTypeHelper.PulsarIoTEquipTypes) },
		    { nameof(EquipTypeHelper.ExtendedVersionEquipTypes), ToArray(EquipTypeHelper.ExtendedVersionEquipTypes) },
		    { nameof(EquipTypeHelper.VersionCaptionInExtendedVersionEquipTypes), ToArray(EquipTypeHelper.VersionCaptionInExtendedVersionEquipTypes) },
		    { nameof(EquipTypeHelper.LongArchiveRecordReadEquipTypes), ToArray(EquipTypeHelper.LongArchiveRecordReadEquipTypes) },

		    { nameof(EquipTypeHelper.DisabledBusAddressEquipTypes), ToArray(EquipTypeHelper.DisabledBusAddressEquipTypes) },
		    { nameof(EquipTypeHelper.UnavailableBusAddressEquipTypes), ToArray(EquipTypeHelper.UnavailableBusAddressEquipTypes) },
		    { nameof(EquipTypeHelper.UnavailableSerialNumberEquipTypes), ToArray(EquipTypeHelper.UnavailableSerialNumberEquipTypes) },
		    { nameof(EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes), ToArray(EquipTypeHelper.UnavailableBusAddressEqualsSerialNumberEquipTypes) },
	    };

	    /// <summary>
	    /// Converts each enum member to its underlying number with Convert.ToInt32. Duplicates in
	    /// the collection stay duplicated, an empty collection yields an empty array, and a null
	    /// collection throws from Select.
	    /// </summary>
	    public static int[] ToArray<T>(ICollection<T> collection) where T : struct, Enum
	    {
		    return collection.Select(x => Convert.ToInt32(x)).ToArray();
	    }

	    /// <summary>
	    /// Every member name with its int; members that share one value give distinct names with equal ints.
	    /// </summary>
	    public static Dictionary<string, int> ToDictionary<TEnum>() where TEnum : struct, Enum
	    {
		    // Enum.Parse maps each name back to its value before the int conversion.
		    // Convert.ToInt32 throws OverflowException for an underlying value outside the int
		    // range, such as a ulong member above int.MaxValue.
		    return Enum.GetNames(typeof(TEnum)).ToDictionary(name => name, name => Convert.ToInt32(Enum.Parse<TEnum>(name)));
	    }

	    /// <summary>
	    /// Keyed by enum type name; each inner dictionary maps member names to ints as ToDictionary
	    /// builds them, so a client can look up codes by name.
	    /// </summary>
	    public Dictionary<string, Dictionary<string, int>> Enums { get; set; } = new Dictionary<string, Dictionary<string, int>>
	    {
	        { nameof(EquipTypeCodeEnum), ToDictionary<EquipTypeCodeEnum>() },
	        { nameof(ConnectionGroupTypeEnum), ToDictionary<ConnectionGroupTypeEnum>() },
	        { nameof(ConnectionTypeEnum), ToDictionary<ConnectionTypeEnum>() },
	        { nameof(ItemType), ToDictionary<ItemType>() },
	        { nameof(BusAddressTypeEnum), ToDictionary<BusAddressTypeEnum>() },
	        { nameof(EquipSerialNumberTypeEnum), ToDictionary<EquipSerialNumberTypeEnum>() },
        };
    }
}
