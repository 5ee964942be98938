/*
 * Holds the parameters of an archive chart request (archive type, period bounds, optional measure
 * group, measures, object name and sort settings) behind IArchiveParams, with Type fixed to Point.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Models.Interfaces;

namespace ObvaTo.Services.WebService.Models.Archive
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class ArchiveChart : IArchiveParams
    {
        public int Id { get; set; }

        public ArchiveTypeEnum ArchiveType { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        /// <summary>
        /// A null Group leaves the chart unrestricted to any single measure group.
        /// </summary>
        public MeasureUnitGroupTypeEnum? Group { get; set; }

        /// <summary>
        /// Each pair links a measure group to one unit type, and several pairs may share a group.
        /// </summary>
        public IEnumerable<KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>> Measures { get; set; }

        public string ObjectName { get; set; }

        public SortType Sort { get; set; }

        public int SortIndex { get; set; }

        /// <summary>
        /// With no setter, every instance reports Point.
        /// </summary>
        public ArchiveType Type { get; } = Enums.ArchiveType.Point;
    }
}
