/*
 * Query parameters for equipment data over a period, with paging, sorting by type and column
 * index, measure selection, poll data type and an optional export type and file name. The
 * JsonObject attribute makes Json.NET read and write the properties under camelCase names, e.g.
 * PeriodStart as periodStart.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class EquipSetParams
    {
        [Obfuscation] 
        public int Id { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public PageInfo PageInfo { get; set; }

        public IEnumerable<MeasureUnitTypeEnum> Measures { get; set; }

        public ExportType? ExportType { get; set; }

        public string FileName { get; set; }

        public SortType Sort { get; set; }

        public int SortIndex { get; set; }
        
        public PollDataTypeEnum PollDataType { get; set; }
    }
}
