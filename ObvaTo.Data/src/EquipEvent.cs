/*
 * Represents one numbered entry in an equipment's electronic-journal event group, together with
 * the general events it stands for. Meanings are added only through the internal DefineMeaning
 * overloads. Each overload looks up the shared CommonEvent by type and pairs it with a scope built
 * from channels, from a measure parameter, or supplied ready-made. Outside code sees the same list
 * through a read-only wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public class EquipEvent : IComparable
    {
        public EquipEventGroup Group { get; private set; }

        public int Number { get; private set; }

        public string Name { get; private set; }

        List<EquipEventMeaning> meanings = new List<EquipEventMeaning>();
        public ReadOnlyCollection<EquipEventMeaning> Meanings { get; private set; }

        /// <summary>
        /// True exactly when no meaning has been defined for this event.
        /// </summary>
        public bool IsCustomMeanings { get { return Meanings.Count == 0; } }

        public EquipEvent(EquipEventGroup group, int number, string name)
        {
            Group = group ?? throw new ArgumentNullException(nameof(group));
            Number = number;
            Name = name;

            Meanings = new ReadOnlyCollection<EquipEventMeaning>(meanings);
        }

        internal void DefineMeaning(CommonEventTypeEnum commonEventType, params MeasureChannelBase[] channels)
        {
            // The indexer throws KeyNotFoundException for a type missing from Events, that is, one
            // without a CommonEventAttribute. The scope's Type is taken from the event's
            // SourceType.
            var commonEvent = CommonEventHelper.Events[commonEventType];

            meanings.Add(new EquipEventMeaning(commonEvent, new EquipEventScope(commonEvent.SourceType, channels)));
        }

        internal void DefineMeaning(CommonEventTypeEnum commonEventType, MeasureParam measureParam)
        {
            var commonEvent = CommonEventHelper.Events[commonEventType];

            meanings.Add(new EquipEventMeaning(commonEvent, new EquipEventScope(commonEvent.SourceType, measureParam)));
        }

        internal void DefineMeaning(CommonEventTypeEnum commonEventType, EquipEventScope equipEventScope)
        {
            var commonEvent = CommonEventHelper.Events[commonEventType];

            meanings.Add(new EquipEventMeaning(commonEvent, equipEventScope));
        }

        public override string ToString()
        {
            return string.Format("{0}:{1} - {2}", Group.Name, BitNumberArray.NumToString(Number, Group.NumberStyle), Name);
        }

        public int CompareTo(object obj)
        {
            var other = obj as EquipEvent;
            // A null argument or one that is not an EquipEvent makes this instance sort first.
            if (other == null)
                return -1;

            int res;

            // Orders by group name, then by number within a group, so events of one group stay
            // together in numeric order.
            res = string.Compare(Group.Name, other.Group.Name);
            if (res != 0) return res;

            return Number.CompareTo(other.Number);
        }
    }
}
