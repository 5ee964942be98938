using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Describes a device type on its class (key, names, code, connection, category, capability).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EquipTypeInfoAttribute : Attribute
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public EquipTypeCodeEnum Type { get; set; }
        public string FullName { get; set; }
        public ConnectionTypeEnum ConnectionType { get; set; }
        public EquipCategoryEnum Category { get; set; }
        public EquipTypeCapabilityEnum Capability { get; set; }
    }

    /// <summary>
    /// Measuring category of a device type.
    /// </summary>
    public enum EquipCategoryEnum
    {
        Flow
    }
}
