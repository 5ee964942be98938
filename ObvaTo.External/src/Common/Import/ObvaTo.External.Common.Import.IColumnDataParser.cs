/*
 * Declares a try-pattern parse of one NPOI spreadsheet cell into a dictionary of named values.
 */
using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace ObvaTo.External.Common.Import
{
    public interface IColumnDataParser
    {
        bool TryParseCell(ICell cell, out Dictionary<string, Object> result);
    }
}
