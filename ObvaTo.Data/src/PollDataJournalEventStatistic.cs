/*
 * Reads a device's journal event poll statistics from a device property whose value is an XML
 * element named JournalEventStatistic. FromEquipProperty parses that element into a statistic
 * keyed by JournalEventKey, which pairs the device with the poll type and supplies the hash and
 * ordering that VspObjectKey uses.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Статистика опроса журнала событий прибора: свойство прибора "PollDataJournalEventStatistic.&lt;тип&gt;"
    /// в том же виде, что PollDataCurrentStatistic.
    /// </summary>
    public class PollDataJournalEventStatistic : IVspObjectKeySupport
    {
        public const string Prefix = nameof(PollDataJournalEventStatistic);
        public const string XName = "JournalEventStatistic";

        public JournalEventKey ObjectKey { get; private set; }

        VspObjectKey IVspObjectKeySupport.ObjectKey { get { return ObjectKey; } }

        public int? Id { get; set; }

        public DateTimeOffset CreatedTime { get; private set; }

        public TimeRange ExistRange { get; private set; }

        public PollDataJournalEventStatistic(JournalEventKey key, DateTimeOffset createdTime)
        {
            ObjectKey = key;
            CreatedTime = createdTime;
        }

        public static PollDataJournalEventStatistic FromEquipProperty(DbEquipProperty dbEquipProperty)
        {
            XElement xObject = XElement.Parse(dbEquipProperty.Value);
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);

            // The device id comes from the property record, not the XML. Only the poll type is
            // read from the XML, from an attribute named after the PollDataType property, so
            // renaming that property changes what is read.
            JournalEventKey key = new JournalEventKey(dbEquipProperty.EquipId.Id, (PollDataTypeEnum)int.Parse(xObject.Attribute(nameof(JournalEventKey.PollDataType)).Value));
            // CreatedTime must match exactly: two-digit day and month, a four-digit year, 24-hour
            // time, the literal text UTC, then an offset such as +03:00. Any other text throws
            // FormatException.
            PollDataJournalEventStatistic result = new PollDataJournalEventStatistic(key,
                DateTimeOffset.ParseExact(xObject.Attribute(nameof(CreatedTime)).Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));
            XElement xExistRange;
            // ExistRange is optional and stays null when the element is missing.
            if ((xExistRange = xObject.Element(nameof(ExistRange))) != null)
            {
                result.ExistRange = TimeRange.FromXml(xExistRange, nameof(ExistRange));
            }
            return result;
        }
    }

    /// <summary>
    /// Ключ статистики журнала событий: прибор и тип опроса.
    /// </summary>
    public class JournalEventKey : VspObjectKey
    {
        public int EquipId { get; private set; }

        public PollDataTypeEnum PollDataType { get; private set; }

        public JournalEventKey(int equipId, PollDataTypeEnum pollDataType)
        {
            EquipId = equipId;
            PollDataType = pollDataType;
        }

        protected override int OnGetHashCode()
        {
            // For example, EquipId 5 and poll type value 3 give 5 ^ 3 = 6. Equal keys always hash
            // equally, but distinct keys may collide.
            return EquipId ^ (int)PollDataType;
        }

        protected override int OnCompare(VspObjectKey other)
        {
            // The cast throws InvalidCastException when other is a different key type. Keys sort
            // by EquipId first, then by poll type.
            JournalEventKey key = (JournalEventKey)other;
            return EquipId != key.EquipId ? EquipId.CompareTo(key.EquipId) : PollDataType.CompareTo(key.PollDataType);
        }
    }
}
