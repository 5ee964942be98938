/*
 * Holds a numbered, named group of MeasureChannel items with flags. Every constructor goes through
 * Init, which fills in the defaults and wraps the internal channel list in a read-only view.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class MeasureChannelGroup
    {
        public string Name { get; private set; }
        public int Number { get; private set; }
        public MeasureChannelGroupFlagsEnum Flags { get; private set; }

        /// <summary>
        /// This is a read-only view over channels. Items that code in the same assembly adds to the
        /// list appear here at once, while outside callers cannot change the collection.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<MeasureChannel> Channels { get; private set; }
        internal List<MeasureChannel> channels = new List<MeasureChannel>();

        /// <summary>
        /// Without arguments, the group gets number 1 and no flags.
        /// </summary>
        public MeasureChannelGroup()
        {
            Init(1, null, MeasureChannelGroupFlagsEnum.None);
        }

        public MeasureChannelGroup(int number)
        {
            Init(number, null, MeasureChannelGroupFlagsEnum.None);
        }

        public MeasureChannelGroup(int number, string name)
        {
            Init(number, name, MeasureChannelGroupFlagsEnum.None);
        }

        public MeasureChannelGroup(int number, MeasureChannelGroupFlagsEnum flags)
        {
            Init(number, null, flags);
        }

        public MeasureChannelGroup(int number, string name, MeasureChannelGroupFlagsEnum flags)
        {
            Init(number, name, flags);
        }

        private void Init(int number, string name, MeasureChannelGroupFlagsEnum flags)
        {
            Number = number;
            // A null name is replaced with a default text built from the number, so Name is never
            // null after Init.
            Name = name ?? string.Format(@"Группа каналов {0}", number);
            Flags = flags;
            Channels = new System.Collections.ObjectModel.ReadOnlyCollection<MeasureChannel>(channels);
        }
    }
}
