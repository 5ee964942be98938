/*
 * Describes where a general event applies: its source type plus either a measure parameter or a
 * list of channels. Equality compares the type, the measure parameter with ==, and the channels in
 * order. The hash XORs the type, the parameter and each channel.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipEventScope
    {
        public CommonEventSourceTypeEnum Type { get; set; }

        public List<MeasureChannelBase> Channels { get; private set; } = new List<MeasureChannelBase>();

        public MeasureParam MeasureParam { get; set; }

        public EquipEventScope(CommonEventSourceTypeEnum type, MeasureParam measureParam)
        {
            Type = type;
            MeasureParam = measureParam;
        }

        public EquipEventScope(CommonEventSourceTypeEnum type, params MeasureChannelBase[] channels)
        {
            Type = type;

            if (channels == null || channels.Length == 0) return;
            // Channels are added only when none of them is null, so a single null entry leaves the
            // list empty.
            if (channels.All(it => it != null)) Channels.AddRange(channels);
        }

        public override string ToString()
        {
            switch (Type)
            {
                case CommonEventSourceTypeEnum.Equip: return "Прибор";
                case CommonEventSourceTypeEnum.System:
                case CommonEventSourceTypeEnum.SubSystem:
                case CommonEventSourceTypeEnum.Channel:
                    // A measure parameter takes precedence; otherwise the channel texts are passed
                    // to a Concat helper with "; ".
                    if (MeasureParam != null) return MeasureParam.Name;
                    return Channels.Select(it => it.ToString()).ToList().Concat("; ");
            }
            return "не известное значение";
        }

        public override bool Equals(object obj)
        {
            var other = obj as EquipEventScope;
            return other != null && Type == other.Type && MeasureParam == other.MeasureParam && Channels.SequenceEqual(other.Channels);
        }

        public override int GetHashCode()
        {
            int hashCode = Type.GetHashCode();
            if (MeasureParam != null) hashCode ^= MeasureParam.GetHashCode();
            // XOR makes the hash independent of channel order while Equals requires the same
            // order, which still gives equal scopes equal hashes.
            foreach (var channel in Channels) hashCode ^= channel.GetHashCode();
            return hashCode;
        }
    }
}
