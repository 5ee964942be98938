namespace ObvaTo.Data
{
    /// <summary>
    /// Immutable outside the assembly: instances are built only through the internal constructor.
    /// </summary>
    public class ModemEquipInfo
    {
        public int DriverTypeId { get; private set; }
        public int InterfaceType { get; private set; }
        public string Name { get; private set; }

        internal ModemEquipInfo(int driverTypeId, int interfaceType, string name)
        {
            DriverTypeId = driverTypeId;
            InterfaceType = interfaceType;
            Name = name;
        }
    }
}
