/*
 * Holds one equipment definition paired with an archive table, plus an optional settable group
 * connection.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
    public class ArchiveEquipTable {
        public EquipDef Equip { get; private set; }

        public ArchiveTable Table { get; private set; }

        public GroupConnectionDef GroupConnection { get; set; }

        public ArchiveEquipTable(EquipDef equip, ArchiveTable table) {
            Equip = equip;
            Table = table;
        }
    }
}
