/*
 * Collects the journal events of one EquipEventGroup while a handler defines them.
 * DefineEquipEvent creates each EquipEvent bound to the group and stores it by number, and
 * EquipEventGroup.EquipEvents wraps and caches the result.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Параметры для обработчика события, создающего типы событий электронного журнала.
    /// </summary>
    class DefineEquipEventGroupEventArgs : EventArgs
    {
        internal EquipEventGroup EquipEventGroup { get; private set; }

        internal Dictionary<int, EquipEvent> EquipEvents { get; private set; }

        internal DefineEquipEventGroupEventArgs(EquipEventGroup equipEventGroup)
        {
            this.EquipEventGroup = equipEventGroup;

            EquipEvents = new Dictionary<int, EquipEvent>();
        }

        internal EquipEvent DefineEquipEvent(int number, string name)
        {
            EquipEvent res = new EquipEvent(EquipEventGroup, number, name);

            // Dictionary.Add throws if the same number is defined twice for a group.
            EquipEvents.Add(number, res);

            return res;
        }
    }
}
