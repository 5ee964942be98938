/*
 * Defines the data shapes for a piece of equipment. Equip gathers its identity and parent, type
 * codes, connection settings (bus address, password, protocol, group, network id, stop bit,
 * parity, retries), poll data, analysis thresholds, cold-water options and custom property values.
 * Analyze and ColdWater are its nested option blocks, and EquipSet links one equipment id to one
 * set id.
 */
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.CustomProp;
using ObvaTo.Services.WebService.Models.Systems;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [Obfuscation]
    public class Analyze
    {
        public bool Checked { get; set; }

        public int? Standard { get; set; }

        public int? Project { get; set; }

        /// <summary>
        /// Nullable decimal, so a margin can stay unset regardless of the Checked flag.
        /// </summary>
        public decimal? Margin { get; set; }
    }

    [Obfuscation]
    public class ColdWater
    {
        public bool CheckedTemperature { get; set; }

        public bool CheckedPressure { get; set; }

        public int? Source { get; set; }
    }

    [Obfuscation]
    public class Equip
    {
        public int? Id { get; set; }

        public int? ParentId { get; set; }

        public ItemType? Type { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public int EquipTypeId { get; set; }

        public EquipTypeCodeEnum EquipTypeCode { get; set; }

        public ConnectionGroupTypeEnum GroupType { get; set; }

        public string SerialNumber { get; set; }

        public int? BusAddress { get; set; }

        public string Password { get; set; }

        public int Protocol { get; set; }

        public GroupConnectionProps Group { get; set; }

        public string NetworkId { get; set; }

        public int? StopBit { get; set; }

        public int? Parity { get; set; }

        public int? Retry { get; set; }

        public PollData PollData { get; set; }

        public Analyze Analyze { get; set; }

        /// <summary>
        /// Each entry is a CustomProp, whose ValueToString parses the string Value by its Type.
        /// </summary>
        public IEnumerable<CustomProp.CustomProp> CustomProps { get; set; }

        /// <summary>
        /// Kept as nullable doubles rather than DateTime values, so null means no time is given.
        /// </summary>
        public double? TimeLastChecking { get; set; }

        public double? TimeNextChecking { get; set; }

        public int? EquipTypeModificationId { get; set; }

        public ColdWater ColdWater { get; set; }

        public int TimeZonesType { get; set; }
    }

    [Obfuscation]
    public class EquipSet
    {
        /// <summary>
        /// One instance links one equipment to one set; membership in several sets takes several
        /// instances.
        /// </summary>
        public int EquipId { get; set; }

        public int SetId { get; set; }
    }
}
