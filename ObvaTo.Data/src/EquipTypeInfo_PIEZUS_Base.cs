/*
 * Base for PIEZUS devices over Modbus: it limits capability to parameters and accepts bus
 * addresses 1 through 247, the string overload parsing first so "0", "248" or "abc" all fail.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Базовый класс для информации о типах приборов PIEZUS
    /// </summary>
    public abstract class EquipTypeInfo_PIEZUS_Base : EquipTypeInfoModbus
    {
        #region Constructors
        protected EquipTypeInfo_PIEZUS_Base(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;
        }
        #endregion

        public override bool ValidateBusAddress(int busAddress)
        {
            return 1 <= busAddress && busAddress <= 247;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            return int.TryParse(busAddress, out var x) && ValidateBusAddress(x);
        }
    }
}
