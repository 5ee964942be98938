/*
 * Describes a measurement channel that always belongs to a MeasureChannelGroup and passes its
 * number and name to the base class. Each constructor overload sets a different subset of three
 * optional parts: a MeasureSystem, a read-only list of scheme channel types and the IsNotDefault
 * flag. Any part an overload does not take stays null or false. ToString uses the system, when one
 * is present, to qualify the channel name.
 */
using DevExpress.Xpo;
using System.Collections.ObjectModel;

namespace ObvaTo.Data {
    public class MeasureChannel : MeasureChannelBase {

        public MeasureSystem System { get; private set; }
        public MeasureChannelGroup Group { get; private set; }
        /// <summary>
        /// Null when built by an overload without the params array; an empty collection when such
        /// an overload is called with no scheme types.
        /// </summary>
        public ReadOnlyCollection<SchemeChannelTypeEnum> SchemeMeasureChannels { get; private set; }
        /// <summary>
        /// False unless one of the two overloads taking isNotDefault is used.
        /// </summary>
        public bool IsNotDefault { get; private set; }

        public MeasureChannel(MeasureChannelGroup group, int number, string name)
            : base(number, name) {
            Group = group;
        }
        public MeasureChannel(MeasureChannelGroup group, int number, string name, MeasureSystem system)
            : base(number, name) {
            this.System = system;
            Group = group;
        }
        public MeasureChannel(MeasureChannelGroup group, int number, string name, MeasureSystem system, params SchemeChannelTypeEnum[] schemeMeasureChannels)
            : base(number, name) {
            this.System = system;
            // ReadOnlyCollection wraps the array without copying it, so a caller passing its own
            // array instead of separate arguments still shares that array; a null array makes this
            // throw.
            this.SchemeMeasureChannels = new ReadOnlyCollection<SchemeChannelTypeEnum>(schemeMeasureChannels);
            Group = group;
        }
        public MeasureChannel(MeasureChannelGroup group, int number, string name, MeasureSystem system, bool isNotDefault, params SchemeChannelTypeEnum[] schemeMeasureChannels)
            : base(number, name) {
            this.System = system;
            this.SchemeMeasureChannels = new ReadOnlyCollection<SchemeChannelTypeEnum>(schemeMeasureChannels);
            Group = group;
            IsNotDefault = isNotDefault;
        }
        public MeasureChannel(MeasureChannelGroup group, int number, string name, params SchemeChannelTypeEnum[] schemeMeasureChannels)
            : base(number, name) {
            this.SchemeMeasureChannels = new ReadOnlyCollection<SchemeChannelTypeEnum>(schemeMeasureChannels);
            Group = group;
        }
        public MeasureChannel(MeasureChannelGroup group, int number, string name, bool isNotDefault, params SchemeChannelTypeEnum[] schemeMeasureChannels)
            : base(number, name) {
            this.SchemeMeasureChannels = new ReadOnlyCollection<SchemeChannelTypeEnum>(schemeMeasureChannels);
            Group = group;
            IsNotDefault = isNotDefault;
        }
        /// <summary>
        /// Example: a channel named Flow whose system prints as S1 gives "S1 - Flow"; without a
        /// system only the name is returned.
        /// </summary>
        public override string ToString() {
            if (System != null)
                return string.Format("{0} - {1}", System.ToString(), Name);
            return Name;
        }
    }
}
