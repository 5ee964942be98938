/*
 * View settings: optional use-system flags, a time type with an optional depth and optional from
 * and to values, display switches for node names in addresses, info, points, equipment, extras and
 * map, and two id lists for equipment and measuring schemes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class ViewData
    {
        public bool? UseSystem { get; set; }

        public PollDataTimeTypeEnum TimeType { get; set; }
        public int? TimeDepth { get; set; }
        public double? TimeFrom { get; set; }
        public double? TimeTo { get; set; }
        public bool HideNodeNameInAddress { get; set; }
        public bool? UseWebSystem { get; set; }
        public bool Info { get; set; }
        public bool Points { get; set; }
        public bool Equips { get; set; }
        public bool Extra { get; set; }
        public bool Map { get; set; }

        /// <summary>
        /// Both id lists stay null when a payload omits them, so readers must check before
        /// iterating.
        /// </summary>
        public List<int> InfoEquipListIds { get; set; }

        public List<int> InfoMeasureSchemeListIds { get; set; }
    }
}
