/*
 * Describes one equipment driver: its names, numeric settings, speeds, event map and flags, all
 * settable only from inside the assembly. It also picks which driver file name applies to a given
 * adapter type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public class AssvDriverInfo
    {
        public string sEqName { get; internal set; }

        public string sDriverName { get; internal set; }

        public string sDriverNameAspd { get; internal set; }

        public string sDriverNameAssv2 { get; internal set; }

        public int AssvEquipTypeId { get; internal set; }

        public int iEqNumMaskBytes { get; internal set; }

        public int iEqNumAbnLines { get; internal set; }

        public int iRetry { get; internal set; }

        public int iPollPeriod { get; internal set; }

        public int iDriverID { get; internal set; }

        public ReadOnlyCollection<AssvEquipSpeed> Speeds { get; internal set; }

        public int ViewOrder { get; internal set; }

        /// <summary>
        /// События прибора по номеру бита в слове событий адаптера.
        /// </summary>
        public ReadOnlyDictionary<int, AssvEquipEvent> SwValues { get; private set; }

        /// <summary>
        /// SwValues wraps this dictionary, so items added here appear through SwValues.
        /// </summary>
        internal Dictionary<int, AssvEquipEvent> swValues = new Dictionary<int, AssvEquipEvent>();

        public EquipTypeInfoMaker EquipTypeInfoMaker { get; internal set; }

        public bool DriverUseBusAddress { get; internal set; }

        public bool DriverUsePassword { get; internal set; }

        /// <summary>
        /// Defaults to true, while the other Driver flags start false.
        /// </summary>
        public bool DriverUseRetryPeriod { get; internal set; } = true;

        public string[] Protocols { get; internal set; }

        public AssvDriverInfo()
        {
            // Built in the constructor because a field initializer cannot refer to the instance
            // field swValues.
            SwValues = new ReadOnlyDictionary<int, AssvEquipEvent>(this.swValues);
        }

        public override string ToString()
        {
            // Returns null when sEqName was never set.
            return this.sEqName;
        }

        public string GetFileName(AssvDeviceTypeEnum adapterType)
        {
            // Flags are checked in priority order, so a value carrying several flags gets the
            // first match. Assv2 together with Assv returns sDriverNameAssv2, and Aspd050 wins
            // over Assv and Asev.
            if (adapterType.HasFlag(AssvDeviceTypeEnum.Assv2))
            {
                return this.sDriverNameAssv2;
            }
            if (adapterType.HasFlag(AssvDeviceTypeEnum.Aspd050))
            {
                return this.sDriverNameAspd;
            }
            if (adapterType.HasFlag(AssvDeviceTypeEnum.Assv) || adapterType.HasFlag(AssvDeviceTypeEnum.Asev))
            {
                return this.sDriverName;
            }
            // Adapter types with none of these flags get an empty string, not null.
            return string.Empty;
        }
    }
}
