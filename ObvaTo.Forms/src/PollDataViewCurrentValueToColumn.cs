/*
 * Pairs one current-value row with the grid column it belongs to, holding both references as
 * settable properties with no logic of its own.
 */
using ObvaTo.Data.SpData;

namespace ObvaTo.Forms
{
    internal class PollDataViewCurrentValueToColumn
    {
        internal DbTable_CurVal_ParamsBase CurrentValueRow { get; set; }

        internal PollDataViewColumnCurrent Column { get; set; }

        internal PollDataViewCurrentValueToColumn(DbTable_CurVal_ParamsBase currentValueRow, PollDataViewColumnCurrent column)
        {
            this.CurrentValueRow = currentValueRow;
            this.Column = column;
        }
    }
}
