/*
 * Describes the KM_9 heat meter device type. It has the params and archives capability, debug
 * state, default bus address 1, six connection groups each for all connection cases, and five
 * scheme system types. Its one equipment setting is a list-typed parameter with a single choice.
 */
namespace ObvaTo.Data
{
    using System.Runtime.CompilerServices;
    using ObvaTo.Data.Transport;

    public sealed class EquipTypeInfo_KM_9 : EquipTypeInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_KM_9() : base(EquipTypeCodeEnum.KM_9, EquipTypeCategoryEnum.Custom, ReprealCodeEnum.KM_9, EquipSearchGroupEnum.Km5)
        {
            base.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            base.State = UsageStateEnum.Debug;
            base.Name = StringTable.Get(0x1f24);
            base.Purpose = EquipTypePurposeEnum.HeatMeter;
            base.DefaultBusAddress = 1;
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            // The settings are defined inside the constructor, so they exist before any caller
            // gets the type description.
            this.DefineEquipSettings();
            base.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DefineEquipSettings()
        {
            // DefineSettings returns the added setting, so the call chains on to add its only list
            // item. The item's key and shown text are the same string, and no TableKey is given.
            base.DefineSettings(new EquipSettingParam(0x1c520, EquipSettingParamPurposeEnum.All, (TableKey) null, StringTable.Get(0x156a), StringTable.Get(0x157c), EquipSettingParamValueTypeEnum.List)).ListItems.Add(StringTable.Get(0x1f30), StringTable.Get(0x1f30));
        }
    }
}
