/*
 * One parameter value in a Poll or Write request: equipment and type parameter ids, unit, optional
 * data type and channel, the value as text, and read and write codes.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Set
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class SetParameter
    {
        public Int32 EquipId { get; set; }

        public Int32 EquipTypeParamId { get; set; }

        public MeasureUnitTypeEnum Unit { get; set; }

        public TypeCode? DataType { get; set; }

        public String Value { get; set; }

        public Int32? ChannelNumber { get; set; }

        public Int32? ReadCode { get; set; }

        public Int32? WriteCode { get; set; }
    }
}
