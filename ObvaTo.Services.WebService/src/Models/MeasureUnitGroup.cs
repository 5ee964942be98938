/*
 * Read-only description of a group of measure units: its group type, caption, default unit type,
 * and a list of unit type/name pairs. The properties can only be set by the internal constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class MeasureUnitGroup
    {
        public MeasureUnitGroupTypeEnum Type { get; }

        public List<KeyValuePair<MeasureUnitTypeEnum, string>> MeasureUnits { get; }
        
        public string Caption { get; }

        public MeasureUnitTypeEnum DefaultType { get; }

        /// <summary>
        /// Leaves all four properties at their defaults, so MeasureUnits is null here.
        /// </summary>
        internal MeasureUnitGroup()
        {
            
        }

        internal MeasureUnitGroup(MeasureUnitGroupTypeEnum type, string caption,
            IEnumerable<MeasureUnitInfo> measureUnits, MeasureUnitTypeEnum baseMeasure)
        {
            Type = type;
            Caption = caption;

            DefaultType = baseMeasure;

            // Projects each unit info to a (Type, Name) pair, keeping input order and any
            // duplicates.
            MeasureUnits = measureUnits.Select(r => new KeyValuePair<MeasureUnitTypeEnum, string>(r.Type, r.Name)).ToList();
        }
    }
}
