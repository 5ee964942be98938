/*
 * Defines a metering point whose fields are stored as named values through the base class, and
 * which can be read from XML or built from a MeteringPointKey.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class MeteringPointItb : MeteringPointBase, IMeteringPointKey
    {
        /// <summary>
        /// The int properties return 0 when no value is stored, through GetValueOrDefault, while
        /// the int? properties return null.
        /// </summary>
        public int MeteringPointCode { get => GetIntValue(nameof(MeteringPointCode)).GetValueOrDefault(); set => SetIntValue(nameof(MeteringPointCode), value); }
        public string FactoryNumber { get => this[nameof(FactoryNumber)]; set => this[nameof(FactoryNumber)] = value; }
        public int HouseCode { get => GetIntValue(nameof(HouseCode)).GetValueOrDefault(); set => SetIntValue(nameof(HouseCode), value); }
        public string Name { get => this[nameof(Name)]; set => this[nameof(Name)] = value; }
        public string Adress { get => this[nameof(Adress)]; set => this[nameof(Adress)] = value; }
        public int? EquipType { get => GetIntValue(nameof(EquipType)); set => SetIntValue(nameof(EquipType), value); }
        public int? SchemeId { get => GetIntValue(nameof(SchemeId)); set => SetIntValue(nameof(SchemeId), value); }
        public int? SystemType { get => GetIntValue(nameof(SystemType)); set => SetIntValue(nameof(SystemType), value); }
        public int? EquipSystemNumber { get => GetIntValue(nameof(EquipSystemNumber)); set => SetIntValue(nameof(EquipSystemNumber), value); }

        public MeteringPointItb() { }

        public MeteringPointItb(XElement xElement)
        {
            OnFromXml(xElement);
        }

        /// <summary>
        /// Id is the house code, so two points with the same HouseCode but different
        /// MeteringPointCode have the same Id.
        /// </summary>
        public override int Id => HouseCode;

		/// <summary>
		/// Copies only the three key fields; the other properties have no stored value until they
		/// are set.
		/// </summary>
		public MeteringPointItb(MeteringPointKey key)
		{
			MeteringPointCode = key.MeteringPointCode;
			FactoryNumber = key.FactoryNumber;
			HouseCode = key.HouseCode;
		}
	}
}
