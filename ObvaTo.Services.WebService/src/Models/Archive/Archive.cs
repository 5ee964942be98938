/*
 * Parameters for an archive view or export, exposed through IArchiveParams: the archive type and
 * period, flags that hide empty, delta or total fields, an optional export type, paging info, the
 * measure unit chosen per unit group, and sorting.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Models.Interfaces;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.Archive
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class Archive : IArchiveParams
    {
        public int Id { get; set; }

        public ArchiveTypeEnum ArchiveType { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public bool HideEmptyFields { get; set; }

        public bool HideDeltaFields { get; set; }

        public bool HideTotalFields { get; set; }

        /// <summary>
        /// Nullable, so a request can leave the export type unset.
        /// </summary>
        public ExportType? ExportType { get; set; }

        public PageInfo PageInfo { get; set; }

        public IEnumerable<KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>> Measures { get; set; }

        public ArchiveType Type { get; set; }

        public SortType Sort { get; set; }

        public int SortIndex { get; set; }
    }
}
