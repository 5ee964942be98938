/*
 * Base for Krohne Modbus devices: parameters only, no archives, with bus addresses 1 to 247 and
 * text addresses parsed first.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public abstract class EquipTypeInfo_Krohne_Base : EquipTypeInfoModbus
    {
        #region .ctor

        protected EquipTypeInfo_Krohne_Base(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;
        }

        #endregion

        #region Check Methods

        public override bool ValidateBusAddress(int busAddress)
        {
            return 1 <= busAddress && busAddress <= 247;
        }

        /// <summary>
        /// Non-numeric text yields false before the range check.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            return int.TryParse(busAddress, out var i) && ValidateBusAddress(i);
        }

        #endregion
    }
}
