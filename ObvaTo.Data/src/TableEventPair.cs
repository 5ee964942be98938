/*
 * Pairs a table's data field and text field with the event group they belong to; all three are
 * required.
 */
using System;

namespace ObvaTo.Data
{
    public class TableEventPair
    {
        public TableFieldInfo DataField { get; private set; }
        public TableFieldInfo TextField { get; private set; }
        public EquipEventGroup EventGroup { get; private set; }

        public TableEventPair(TableFieldInfo dataField, TableFieldInfo textField, EquipEventGroup eventGroup) 
        {
            this.DataField = dataField ?? throw new ArgumentNullException(nameof(dataField));
            this.TextField = textField ?? throw new ArgumentNullException(nameof(textField));
            this.EventGroup = eventGroup ?? throw new ArgumentNullException(nameof(eventGroup));
        }

        public override string ToString()
        {
            // Gives the two field names joined by a plus sign.
            return $"{DataField.Name} + {TextField.Name}";
        }
    }
}
