/*
 * Base for a measurement channel with a number and a name that exposes its measurement parameters
 * read-only and derives its measure type from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    public abstract class MeasureChannelBase
    {
        internal List<MeasureParam> measureParams = new List<MeasureParam>();

        /// <summary>
        /// Wraps measureParams without copying, so items added to that list later show up here.
        /// </summary>
        public ReadOnlyCollection<MeasureParam> MeasureParams { get; private set; }

        public MeasureTypeEnum Type
        {
            get
            {
                if (measureParams.Count <= 0)
                    return MeasureTypeEnum.None;

                // ORs the types of all parameters together, so parameters of types A and B give A
                // | B.
                return measureParams.Select(it => it.Type).Aggregate((it1, it2) => it1 | it2);
            }
        }
        public int Number { get; private set; }
        public string Name { get; private set; }

        protected MeasureChannelBase(int number, string name)
        {
            this.MeasureParams = new ReadOnlyCollection<MeasureParam>(measureParams);
            this.Number = number;
            this.Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
