namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора "СПГ761.1(2)". Like the other SP3 gas correctors it is polled over
    /// ASDV; its parameter map is not in the sources, so it declares no parameters or tables.
    /// </summary>
    public sealed class EquipTypeInfo_SPG761_1_2 : EquipTypeInfoSpData3
    {
        internal EquipTypeInfo_SPG761_1_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
        }
    }
}
