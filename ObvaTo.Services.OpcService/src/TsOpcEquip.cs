/*
 * Holds one device polled in a session, with its definition, type info and pending tasks, and
 * finishes all of those tasks at once.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    internal class TsOpcEquip
    {
        internal TsOpcSession Session { get; private set; }
        internal EquipDef EquipDef { get; private set; }
        internal EquipTypeInfoMaker EquipTypeInfoMaker { get; private set; }
        public List<TsOpcEquipTask> Tasks { get; private set; }
        internal TsOpcEquip(TsOpcSession session, EquipDef equipDef, EquipTypeInfoMaker equipTypeInfoMaker)
        {
            Tasks = new List<TsOpcEquipTask>();
            Session = session;
            EquipDef = equipDef;
            EquipTypeInfoMaker = equipTypeInfoMaker;
        }
        public void Complete(ErrorEnum error)
        {
            foreach (TsOpcEquipTask task in Tasks)
            {
                task.Complete(error);
            }
            // Clearing after completing means a later Complete call finds no tasks; tasks that
            // were already complete keep their first result.
            Tasks.Clear();
        }
    }
}
