/*
 * Request shapes for analysis: Analyze selects a DateTime range, a poll data type, an event type,
 * a scheme event scope and a list of measure arrays, while Export names an export type and an
 * analysis type for a range.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Data.Analysis;
using ObvaTo.Services.WebService.Enums;

namespace ObvaTo.Services.WebService.Models.Analyze
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class Analyze
    {
        public int Id { get; set; }

        public DateTime TimeStart { get; set; }

        public DateTime TimeEnd { get; set; }

        public PollDataTypeEnum PollDataType { get; set; }

        public CommonEventTypeEnum CommonEventType { get; set; }

        public SchemeEventScope Scope { get; set; }

        public List<int[]> Measures { get; set; }
    }

    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class Export
    {
        public int Id { get; set; }

        /// <summary>
        /// Unlike Analyze, the export bounds are doubles, not DateTime values.
        /// </summary>
        public double TimeStart { get; set; }

        public double TimeEnd { get; set; }

        public ExportType Type { get; set; }

        public AnalyseTypeEnum AnalyzeType { get; set; }
    }
}
