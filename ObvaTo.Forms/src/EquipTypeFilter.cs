/*
 * Decides whether an object passes as a DbEquipType: non-DbEquipType objects are rejected, and
 * then each criterion that is set rejects items that fail it. An item passes only if no check
 * rejects it. Criteria left unset (false flags, a null code set, a zero SystemType) impose
 * nothing.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

// ReSharper disable once CheckNamespace
namespace ObvaTo.Forms
{
    public class EquipTypeFilter : ObjectFilter
    {
        public bool IsEquipTypeCode { get; set; }

        public HashSet<EquipTypeCodeEnum> AllowEquipTypeCodes { get; set; }

        public SchemeSystemTypeEnum SystemType { get; set; }

        public bool IsTemperatureSensor { get; set; }

        public bool IsPressureSensor { get; set; }

        public bool IsExpenseVolumeSensor { get; set; }

        public bool IsExpenseWeightSensor { get; set; }


        public override bool AllowObject(object obj)
        {
            if (!(obj is DbEquipType item))
                return false;

            // When IsEquipTypeCode is set, items with code 0 are rejected.
            if (IsEquipTypeCode && item.Code == 0)
                return false;

            if (AllowEquipTypeCodes != null && !AllowEquipTypeCodes.Contains((EquipTypeCodeEnum) item.Code))
                return false;

            // Zero skips the check. Because of HasFlag, the item's scheme type must contain every
            // bit of SystemType. Codes that FindEquipType cannot resolve are rejected.
            if (SystemType != 0)
            {
                var info = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) item.Code);
                if (info == null)
                    return false;

                if (!info.SchemeSystemType.HasFlag(SystemType))
                    return false;
            }

            // Each sensor flag only narrows the result, so several true flags require the item to
            // be every one of those sensor kinds.
            if (IsTemperatureSensor && !item.IsTemperatureSensor)
                return false;

            if (IsPressureSensor && !item.IsPressureSensor)
                return false;

            if (IsExpenseVolumeSensor && !item.IsExpenseVolumeSensor)
                return false;

            if (IsExpenseWeightSensor && !item.IsExpenseWeightSensor)
                return false;

            return true;
        }
    }
}
