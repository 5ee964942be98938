/*
 * Row and cell holders for displayed poll data: each row keeps a string-keyed dictionary of cells,
 * and each cell carries its column, value, error, measure unit and warning.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    class PollDataViewRowCell
    {
        internal DataColumn Column { get; set; }
        internal ErrorEnum Error { get; set; }
        internal string Value { get; set; }
        internal MeasureUnitInfo MeasureUnit { get; set; }
        internal bool Warning { get; set; }
        internal string WarningText { get; set; }
    }

    class PollDataViewRow
    {
        internal Dictionary<string, PollDataViewRowCell> Cells { get; set; }

        internal PollDataViewRow()
        {
            // Created here so a new row's Cells can be filled without a null check.
            Cells = new Dictionary<string, PollDataViewRowCell>();
        }
    }
}
