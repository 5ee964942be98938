/*
 * Adapts an EquipEventGroup to IBitNumberGroup by pairing it with a BitNumberArray. Name and Style
 * are read from the group on each access, while the bit numbers are held here. FilterWith returns
 * a new instance over the same group, whereas And and Or replace BitNumbers on this instance
 * itself. ToBitNumberGroup produces a plain BitNumberGroup that holds a clone of the array.
 */
using System;

namespace ObvaTo.Data
{
    public class EquipEventBitNumberGroup : IBitNumberGroup
    {
        public EquipEventGroup EquipEventGroup { get; set; }

        #region IBitNumberGroup Members

        public BitNumberArray BitNumbers
        {
            get;
            set;
        }

        public string Name
        {
            // Throws if EquipEventGroup is unset, as it is after the parameterless constructor
            // until the property is assigned.
            get { return EquipEventGroup.Name; }
        }

        public BitNumberStyleEnum Style
        {
            get { return EquipEventGroup.NumberStyle; }
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Leaves both properties null; they must be set before Name, Style or any method is used.
        /// </summary>
        public EquipEventBitNumberGroup()
        {
        }

        public EquipEventBitNumberGroup(EquipEventGroup equipEventGroup, BitNumberArray bitNumbers)
        {
            EquipEventGroup = equipEventGroup ?? throw new ArgumentNullException(nameof(equipEventGroup));
            BitNumbers = bitNumbers ?? throw new ArgumentNullException(nameof(bitNumbers));
        }
        #endregion

        #region Methods

        public BitNumberGroup ToBitNumberGroup()
        {
            return new BitNumberGroup(this.Name, this.Style, (BitNumberArray)this.BitNumbers.Clone());
        }

        public EquipEventBitNumberGroup FilterWith(BitNumberArray bitNumbers)
        {
            return new EquipEventBitNumberGroup(this.EquipEventGroup, this.BitNumbers.FilterWith(bitNumbers));
        }

        public EquipEventBitNumberGroup FilterWith(IBitNumberGroup another)
        {
            // A null other group is passed on as null to BitNumberArray.FilterWith instead of
            // throwing here.
            return new EquipEventBitNumberGroup(this.EquipEventGroup, this.BitNumbers.FilterWith(another != null ? another.BitNumbers : null));
        }

        public override string ToString()
        {
            // A null format goes through NormalizeFormat with the group's style, so the number
            // style decides how the bits are rendered.
            return this.BitNumbers.ToString(BitNumberArray.NormalizeFormat(null, Style), null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this.BitNumbers.ToString(BitNumberArray.NormalizeFormat(format, Style), formatProvider);
        }

        public void And(IBitNumberGroup another)
        {
            this.BitNumbers = this.BitNumbers.And(another.BitNumbers);
        }

        public void Or(IBitNumberGroup another)
        {
            this.BitNumbers = this.BitNumbers.Or(another.BitNumbers);
        }
        #endregion Methods
    }
}
