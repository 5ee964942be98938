/*
 * Groups measure channels under a numbered, named system, exposing them read-only while
 * same-assembly code fills the internal list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public class MeasureSystem : MeasureChannelBase
    {
        public ReadOnlyCollection<MeasureChannel> Channels { get; private set; }

        internal List<MeasureChannel> channels = new List<MeasureChannel>();

        public MeasureSystem(int number, string name) : base(number, name)
        {
            // The wrapper reads the list live, so channels added later appear here without
            // rebuilding it.
            Channels = new ReadOnlyCollection<MeasureChannel>(channels);
        }
    }
}
