/*
 * Builds a license from the dongle when that is allowed and readable, otherwise from the license
 * file in the database, and then evaluates it against equipment counts. LoadFromStore picks the
 * source and marks the store type. ApplyUsing fills the counters and sets State, StateMessage and
 * StateAddLines. It must run after StoreType is final, because only system-stored licenses are
 * evaluated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Guardant
{
    public sealed partial class VspLicense : VspContent
    {
        /// <summary>
        /// Загрузка сведений о лицензии из хранилища: ключ защиты (если разрешено), иначе файл лицензии
        /// из базы данных; затем сверка с использованием оборудования.
        /// </summary>
        public static VspLicense LoadFromStore(Session dbSession, VspLicenseUsing licenseUsing, bool useDongle, CancellationToken cancellationToken)
        {
            var license = new VspLicense();
            // If the dongle is skipped or yields no license, the flags on this object are copied
            // onto the database license below. They are left by the dongle read attempt, or keep
            // their defaults when the dongle is skipped.
            if (useDongle && LoadFromStoreKey(license, cancellationToken))
                license.StoreType = LicenseStorageTypeEnum.SystemData;
            else
            {
                var fileLicense = LoadFromStoreDb(dbSession, licenseUsing);
                fileLicense.ExistAnyDongle = license.ExistAnyDongle;
                fileLicense.ExistLogin = license.ExistLogin;
                fileLicense.ExistSp3Level = license.ExistSp3Level;
                fileLicense.ExistSp4Level = license.ExistSp4Level;
                license = fileLicense;
                // A plain file license becomes SystemFile, one of the two store types ApplyUsing
                // evaluates. Other store types are kept and end with State None.
                if (license.StoreType == LicenseStorageTypeEnum.File)
                    license.StoreType = LicenseStorageTypeEnum.SystemFile;
            }
            license.ApplyUsing(licenseUsing);
            return license;
        }

        /// <summary>
        /// Подсчёт оборудования по лицензии и определение состояния лицензии.
        /// Лицензия в силе, если она прочитана, не истёк срок её активации и используемого оборудования не больше лицензионного.
        /// </summary>
        private void ApplyUsing(VspLicenseUsing licenseUsing)
        {
            // A null usage counts as no equipment, so every counter becomes 0.
            Using = licenseUsing ?? new VspLicenseUsing();
            // IsCalcGalleza picks which list of free types applies. Free types do not count toward
            // the licensed amount.
            var freeEquipTypes = IsCalcGalleza ? EquipTypeHelper.FreeEquipTypesV2 : EquipTypeHelper.FreeEquipTypesV1;
            TotalEquipCount = Using.Count(c => true);
            TotalEquipCountFree = Using.Count(freeEquipTypes.Contains);
            TotalEquipCountApartment = Using.Count(EquipTypeHelper.ApartmentEquipTypes.Contains);
            TotalEquipCountGalleza = Using.Count(EquipTypeHelper.GallezaEquipTypes.Contains);
            // Everything outside the Galleza types, including free and apartment ones.
            TotalEquipCountOther = TotalEquipCount - TotalEquipCountGalleza;
            // Example: 12 devices, 2 of them of free types, give UsedEquipCount 10, which is
            // compared with EquipCount below.
            UsedEquipCount = TotalEquipCount - TotalEquipCountFree;

            State = VspLicenseStateEnum.None;
            // Licenses from any other store stay in State None, and no message is set here.
            if (StoreType != LicenseStorageTypeEnum.SystemData && StoreType != LicenseStorageTypeEnum.SystemFile)
                return;

            var now = DateTime.Now;
            var lines = new List<string>();
            IsActiveSubscription = SubscriptionEndTime != null && SubscriptionEndTime.Value >= now;
            // A null ActivateEndTime means no activation limit. Expired activation is checked
            // first, so it hides any excess of equipment; State becomes Protected only when both
            // checks pass. An expired subscription never blocks the license and only adds a
            // warning line.
            if (ActivateEndTime != null && ActivateEndTime.Value < now)
                StateMessage = $"Срок активации лицензии № {Number} истёк {ActivateEndTime.Value:dd.MM.yyyy}";
            else if (UsedEquipCount > EquipCount)
                StateMessage = $"Количество используемого оборудования ({UsedEquipCount}) превышает количество по лицензии № {Number} ({EquipCount})";
            else
            {
                State = VspLicenseStateEnum.Protected;
                StateMessage = $"Лицензия № {Number}";
            }
            if (SubscriptionEndTime != null && !IsActiveSubscription)
                lines.Add($"Внимание: подписка на обновления истекла {SubscriptionEndTime.Value:dd.MM.yyyy}");
            StateAddLines = new ReadOnlyCollection<string>(lines);
        }
    }
}
