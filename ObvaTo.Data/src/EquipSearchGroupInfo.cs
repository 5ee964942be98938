/*
 * Describes a named group of equipment types that are searched together, with a default type,
 * version and serial number parameters, and a retry count; groups sort by their Type value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipSearchGroupInfo : IComparable<EquipSearchGroupInfo>
    {
        public EquipSearchGroupEnum Type { get; private set; }
        public string Name { get; private set; }
        public EquipTypeInfoMaker DefaultEquipType { get; private set; }
        public ParamDef VersionParam { get; internal set; }
        public ParamDef SerialNumberParam { get; internal set; }
        public ReadOnlyDictionary<EquipTypeCodeEnum, EquipTypeInfoMaker> EquipTypes { get; private set; }
        public int Retry { get; private set; } 

        internal EquipSearchGroupInfo(string name, EquipSearchGroupEnum type, EquipTypeInfoMaker equipTypeCode, IEnumerable<EquipTypeInfoMaker> equipTypeMakers)
        {
            this.Name = name;
            this.Type = type;
            this.DefaultEquipType = equipTypeCode;
            // Keys each maker by its Code; two makers with the same code make ToDictionary throw.
            this.EquipTypes = new ReadOnlyDictionary<EquipTypeCodeEnum, EquipTypeInfoMaker>(equipTypeMakers.ToDictionary(c => c.Code));
            Retry = 1;
        }
        /// <summary>
        /// Returns the same instance so the call can be chained after the constructor; Retry stays
        /// at 1 until this is called.
        /// </summary>
        internal EquipSearchGroupInfo SetRetry(int value)
        {
            Retry = value;
            return this;
        }

        public int CompareTo(EquipSearchGroupInfo other)
        {
            return this.Type.CompareTo(other.Type);
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
