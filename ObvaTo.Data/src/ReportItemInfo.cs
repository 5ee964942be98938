/*
 * Holds one report item: an optional equipment type, event text, scheme system type, open/closed
 * flag and a list of channel keys. It converts between database rows (FromDb), XML (ToXml/FromXml)
 * and a display string (ToString). Channels come from a SchemeInfo or are appended with automatic
 * numbering per channel type. Instances sort by creation order through a shared static counter,
 * not by content.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class ReportItemInfo : IComparable
    {
        public EquipTypeCodeEnum? EquipTypeCode { get; set; }
        public string Events { get; set; }
        public SchemeSystemTypeEnum? SystemType { get; set; }
        public bool? IsOpenScheme { get; set; }

        public bool NeedEqualChannels { get; set; } = true;

        /// <summary>
        /// True when neither EquipTypeCode nor SystemType is set. Events, IsOpenScheme and Channels
        /// are ignored, so an item with only channels still counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return
                    !EquipTypeCode.HasValue &&
                    !SystemType.HasValue;
            }
        }
        public List<SchemeChannelKey> Channels { get; set; } = new List<SchemeChannelKey>();

        public ReportItemInfo()
        {

        }
        public ReportItemInfo(EquipTypeCodeEnum equipTypeCode)
        {
            EquipTypeCode = equipTypeCode;
        }
        public ReportItemInfo(EquipTypeCodeEnum equipTypeCode, string events)
        {
            EquipTypeCode = equipTypeCode;
            Events = events;
        }
        public ReportItemInfo(SchemeSystemTypeEnum systemType, params SchemeChannelTypeEnum[] schemeChannelTypes)
        {
            SystemType = systemType;
            DefineChannels(schemeChannelTypes);
        }
        /// <summary>
        /// A null schemeInfo leaves SystemType and IsOpenScheme null and Channels empty. Otherwise
        /// only the keys of the scheme's channels are kept.
        /// </summary>
        public ReportItemInfo(EquipTypeCodeEnum? equipTypeCode, SchemeInfo schemeInfo)
        {
            EquipTypeCode = equipTypeCode;
            if (schemeInfo != null)
            {
                SystemType = schemeInfo.SystemType;
                IsOpenScheme = schemeInfo.IsOpen;
                Channels = schemeInfo.Channels.Select(it => it.Key).ToList();
            }
        }
        public void DefineChannel(SchemeChannelTypeEnum channelType, int number, bool isExclude)
        {
            var channel = new SchemeChannelKey(channelType, number, isExclude);
            Channels.Add(channel);
        }
        public void DefineChannel(SchemeChannelTypeEnum channelType, int number)
        {
            var channel = new SchemeChannelKey(channelType, number, false);
            Channels.Add(channel);
        }
        /// <summary>
        /// Appends count channels of one type, each numbered after the current highest. For
        /// example, a type with no channels and count 3 gets 1, 2, 3. A count of zero or less adds
        /// nothing.
        /// </summary>
        public void DefineChannels(SchemeChannelTypeEnum channelType, int count)
        {
            for (int i = 1; i <= count; i++)
                DefineChannels(channelType);
        }
        /// <summary>
        /// добавляет каналы с номерами по порядку
        /// </summary>
        /// <param name="channelTypes"></param>
        public void DefineChannels(params SchemeChannelTypeEnum[] channelTypes)
        {
            foreach (var channelType in channelTypes)
            {
                // Numbering starts at 1 for a new type and otherwise continues past the highest
                // existing number, excluded channels included, without filling gaps: numbers 1 and
                // 3 yield 4. Channels is re-read on each pass, so a type repeated in channelTypes
                // gets increasing numbers.
                int number = 1;
                var channelsExist = Channels.Where(it => it.ChannelType == channelType).ToArray();
                if (channelsExist.Length != 0)
                    number = channelsExist.Max(it => it.Number) + 1;

                var channel = new SchemeChannelKey(channelType, number, false);
                Channels.Add(channel);
            }
        }
        /// <summary>
        /// A null EquipTypeId gives a null EquipTypeCode. Channels are found by querying the item's
        /// own session for DbReportChannel rows that reference this item.
        /// </summary>
        public static ReportItemInfo FromDb(DbReportItem reportItem)
        {
            var ri = new ReportItemInfo()
            {
                EquipTypeCode = (EquipTypeCodeEnum?)reportItem.EquipTypeId?.Code,
                Events = reportItem.Events,
                SystemType = (SchemeSystemTypeEnum?)reportItem.SystemType,
                IsOpenScheme = reportItem.IsOpenScheme,
                Channels = reportItem.Session.Query<DbReportChannel>().Where(it => it.ReportItemId == reportItem).ToArray().Select(it => SchemeChannelKey.FormOther(it)).ToList(),
            };
            return ri;
        }
        /// <summary>
        /// Writes only values that are set, with enums as integers and each channel as a Channel
        /// child. Blank Events are omitted, so reading the XML back yields null Events.
        /// </summary>
        public XElement ToXml(string name)
        {
            var xRi = new XElement(name);
            if (EquipTypeCode.HasValue)
                xRi.Add(new XElement(nameof(EquipTypeCode), (int)EquipTypeCode));
            if (!string.IsNullOrWhiteSpace(Events))
                xRi.Add(new XElement(nameof(Events), Events));
            if (SystemType.HasValue)
                xRi.Add(new XElement(nameof(SystemType), (int)SystemType));
            if (IsOpenScheme.HasValue)
                xRi.Add(new XElement(nameof(IsOpenScheme), IsOpenScheme));
            if (Channels.Count > 0)
            {
                xRi.Add(new XElement(nameof(Channels), Channels.Select(channel => channel.ToXml("Channel"))));
            }

            return xRi;
        }

        public static ReportItemInfo FromXml(XElement xElement)
        {
            var p = new ReportItemInfo();

            // EquipTypeId is accepted as an alternative element name. int.Parse and bool.Parse
            // throw on malformed text rather than skipping the value.
            if (xElement.TryGetElement("EquipTypeCode", out var el) ||
                xElement.TryGetElement("EquipTypeId", out el))
                p.EquipTypeCode = (EquipTypeCodeEnum)int.Parse(el.Value);
            if (xElement.TryGetElement("Events", out el))
                p.Events = el.Value;
            if (xElement.TryGetElement("SystemType", out el))
                p.SystemType = (SchemeSystemTypeEnum)int.Parse(el.Value);
            if (xElement.TryGetElement("IsOpenScheme", out el))
                p.IsOpenScheme = bool.Parse(el.Value);
            if (xElement.TryGetElement("Channels", out el))
                el.Elements("Channel").ForEach(xChannel =>
                    p.Channels.Add(SchemeChannelKey.FromXml(xChannel)));
            return p;
        }

        /// <summary>
        /// Each new instance takes the next value of this shared counter, which CompareTo uses.
        /// </summary>
        private static int _counter = 0;
        private int counter = _counter++;

        /// <summary>
        /// Joins with commas the equipment type name (if a maker is found), the system type name,
        /// and an open/closed label when the type has the SO flag and IsOpenScheme is set. The
        /// channel names follow, sorted by the channel key's own ordering.
        /// </summary>
        public override string ToString()
        {
            var items = new List<string>();
            if (EquipTypeCode.HasValue)
            {
                var equipType = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)EquipTypeCode);
                if (equipType != null)
                    items.Add(equipType.Name);
            }
            if (!VspCommonHelper.IsNullOrDefaultValue(SystemType))
            {
                items.Add(SchemeHelper.GetSystemTypeName((SchemeSystemTypeEnum)SystemType));
                if (((SchemeSystemTypeEnum)SystemType).HasFlag(SchemeSystemTypeEnum.SO))
                    if (IsOpenScheme.HasValue)
                        items.Add(IsOpenScheme.Value ? "СО открытая" : "СО закрытая");
            }
            foreach (var ch in Channels.OrderBy(it => it))
                items.Add(ch.Name);
            return string.Join(", ", items);
        }

        /// <summary>
        /// Compares by creation sequence only. Anything that is not a ReportItemInfo, null
        /// included, yields -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as ReportItemInfo;
            if (other == null) return -1;
            return counter.CompareTo(other.counter);
        }
    }
}
