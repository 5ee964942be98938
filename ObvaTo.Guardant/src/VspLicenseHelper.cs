using DevExpress.Xpo;
using System.Linq;

using ObvaTo.Data;

namespace ObvaTo.Guardant
{
    public static class VspLicenseHelper
    {
        /// <summary>
        /// Разрешено ли использование механизмов цифровой подписи
        /// </summary>
        public static bool IsAllowedCryptSign(this VspLicense license) =>
            VspGlobal.AllowCryptSign || (license?.IsActiveSubscription ?? false);

        /// <summary>
        /// Разрешается ли использование функционала в зависимости от типа устройства
        /// </summary>
        public static bool IsAllowedEquipType(this VspLicense license, EquipTypeCodeEnum equipType, ConnectionTypeEnum connectionType)
        {
            //Если лицензия валидная (точнее не блокированная), то проверяем разрешённое устройство по типу ПУ и по типу использования
            //В противном случае только, если ПО расчёта производителя для любого типа ПУ
            var result = false;
            // A protected licence allows all device types, or for an archive-reader licence only
            // archive-reader connection types.
            if (license != null && license.State == VspLicenseStateEnum.Protected)
            {
                if (license.IsArchiveReader)
                    result = ConnectionTypeHelper.IsArchiveReaderType(connectionType);
                else
                    result = true;
            }
            // Free device types are a fallback. Which free list applies depends on the
            // CalcGalleza flag, and a null licence gets neither list.
            if (!result)
            {
                // A non-protected licence with the flag set gets the V2 free list. One with the
                // flag cleared gets the V1 free list.
                if (license?.IsCalcGalleza == true)
                    result = EquipTypeHelper.FreeEquipTypesV2.Contains(equipType);
                else
                    if (license?.IsCalcGalleza == false)
                    result = EquipTypeHelper.FreeEquipTypesV1.Contains(equipType);
            }
            return result;
        }

        /// <summary>
        /// Проверяет допустим ли учёт объекта без указания прибора (только при действующей лицензии)
        /// </summary>
        public static bool IsAllowedReportObject(this VspLicense license) =>
            IsAllowedReportObject(license, (Data.SpDef.DbEquip)null);

        /// <summary>
        /// Проверяет допустим ли учёт объекта при работе с указанной лицензией или её отсутствием
        /// </summary>
        public static bool IsAllowedReportObject(this VspLicense license, ReportObject reportObject) =>
            IsAllowedReportObject(license, reportObject.GetEquip());

        /// <summary>
        /// Проверяет допустим ли учёт объекта при работе с указанной лицензией или её отсутствием
        /// </summary>
        public static bool IsAllowedReportObject(this VspLicense license, Data.SpDef.DbMeasureScheme dbMeasureScheme) =>
            IsAllowedReportObject(license, dbMeasureScheme?.NodeEquipId?.EquipId);

        /// <summary>
        /// Проверяет допустим ли учёт объекта при работе с указанной лицензией или её отсутствием
        /// </summary>
        public static bool IsAllowedReportObject(this VspLicense license, Data.SpDef.DbEquip dbEquip)
        {
            // Free device types are allowed whatever the licence state, as long as a licence
            // object exists to choose the list.
            if (dbEquip != null && license?.IsCalcGalleza == true && EquipTypeHelper.FreeEquipTypesV2.Contains((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code))
                return true;
            if (dbEquip != null && license?.IsCalcGalleza == false && EquipTypeHelper.FreeEquipTypesV1.Contains((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code))
                return true;
            // An archive-reader licence is otherwise limited to V1 free device types, and a null
            // device is refused. Any other protected licence allows every object.
            return license != null && license.State == VspLicenseStateEnum.Protected &&
                (!license.IsArchiveReader || dbEquip != null && EquipTypeHelper.FreeEquipTypesV1.Contains((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code));
        }

    }
}
