/*
 * Describes how one database table is copied: its name, its copy mode, key and IsSystem options,
 * an optional custom field name and, for the selected modes, the chosen rows. New instances start
 * in mode No with both flags off and an empty row list.
 */
using System.Collections.Generic;

namespace ObvaTo.Update
{
    public class DefTable
    {
        public string Name { get; set; }
        public bool DynamicKey { get; set; }
        /// <summary>
        /// Выбрать только данные с флагом IsSystem.
        /// </summary>
        public bool OnlyIsSystem { get; set; }
        public DataCopyModeEnum CopyMode { get; set; }
        public string CustomFieldName { get; set; }
        public List<DefTableRow> Rows { get; private set; }

        public DefTable()
        {
            CopyMode = DataCopyModeEnum.No;
            DynamicKey = false;
            OnlyIsSystem = false;
            Rows = new List<DefTableRow>();
        }
    }
}
