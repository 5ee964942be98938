/*
 * Carries one device request and its answer, and serializes it to and from a Request XML element.
 * ToXml always writes EquipId, ParamId, RequestType and Result, and writes the other fields only
 * when they differ from their defaults. FromXml starts from a fresh object, whose Result is
 * NotServedClientTask, so every omitted field comes back at its default. The service-state fields
 * are never serialized, so they start over after a round trip. Row holds one answer record with
 * its own XML form, nested under a Rows element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Data.Transport
{
    /// <summary>Запрос к прибору (параметр, команда) и ответ на него: значение и строки архива</summary>
    public class RequestDef
    {
        public int EquipId;
        public int ParamId;
        public RequestTypeEnum RequestType;
        public RequestPropertiesEnum Properties;
        public int ChannelNumber;
        /// <summary>Значение (для записи - записываемое, в ответе - прочитанное)</summary>
        public string Value;
        /// <summary>Результат (новый запрос еще не обслужен: отрицательный результат - ответа нет)</summary>
        public ErrorEnum Result = ErrorEnum.NotServedClientTask;
        /// <summary>Диапазон строк (для чтения архивов и настроечных параметров)</summary>
        public RangeDef Range;
        /// <summary>Строки ответа (архивные записи)</summary>
        public List<Row> Rows { get; private set; } = new List<Row>();
        /// <summary>Записываемое значение (запрос на запись)</summary>
        public string ValueWrite;
        /// <summary>Единица записываемого значения (null - единица параметра)</summary>
        public MeasureUnitTypeEnum? MeasureUnitType;
        /// <summary>Коды чтения и записи канала (-1 - не заданы, берутся из описания параметра)</summary>
        public int ReadCode = -1;
        /// <summary>
        /// ToXml treats any negative value as unset, so the value is not written and comes back as
        /// -1.
        /// </summary>
        public int WriteCode = -1;
        /// <summary>Групповое соединение, через которое выполняется запрос (0 - не задано)</summary>
        public int GroupConnectionId;
        /// <summary>Задание на чтение архива (RequestTypeEnum.ArchiveJob)</summary>
        public ArchJob ArchiveJob;
        /// <summary>Время отправки запроса и получения ответа прибором/сервисом</summary>
        public DateTimeOffset? RequestTime;
        public DateTimeOffset? ResponseTime;
        /// <summary>Исходные данные ответа</summary>
        public byte[] RawData;
        /// <summary>Строки списков (сессии транспортного сервиса)</summary>
        public List<ListRow> ListRows { get; private set; } = new List<ListRow>();

        // Состояние обслуживания запроса в транспортном сервисе (в XML не передается)
        public int Priority;
        public TimeSpan? BreakConnectionTimeout;
        /// <summary>Запрос взят в работу</summary>
        public bool IsServed;
        /// <summary>Время постановки запроса в работу</summary>
        public DateTime intervalTime;
        /// <summary>Сессия, обслуживающая запрос</summary>
        public int? SessionId;
        /// <summary>
        /// Like the other service-state fields, this is at its default on every object that FromXml
        /// builds.
        /// </summary>
        public ArchiveTimeSpan Span;

        /// <summary>Запрос завершается с этим результатом.</summary>
        public void SetError(ErrorEnum error)
        {
            // Only Result changes; IsServed, SessionId and the other service fields are left as
            // they are.
            Result = error;
        }

        /// <summary>
        /// Один и тот же параметр: прибор, параметр, тип запроса, канал и коды чтения/записи совпадают.
        /// </summary>
        public static bool EqualsParam(RequestDef left, RequestDef right)
        {
            // Two null arguments are equal through ReferenceEquals; a single null is not.
            if (ReferenceEquals(left, right))
                return true;
            if (left == null || right == null)
                return false;
            // Value, ValueWrite, Properties, Range, GroupConnectionId and Result are ignored, so
            // two requests for the same channel compare equal whatever their answers.
            return left.EquipId == right.EquipId && left.ParamId == right.ParamId && left.RequestType == right.RequestType
                && left.ChannelNumber == right.ChannelNumber && left.ReadCode == right.ReadCode && left.WriteCode == right.WriteCode;
        }

        public XElement ToXml()
        {
            var xObject = new XElement("Request");
            xObject.Add(new XAttribute(nameof(EquipId), EquipId));
            xObject.Add(new XAttribute(nameof(ParamId), ParamId));
            // EquipId, ParamId and RequestType are written even when they are zero.
            xObject.Add(new XAttribute(nameof(RequestType), (int)RequestType));
            // Omitted when None; FromXml then leaves Properties at the enum's default value.
            if (Properties != RequestPropertiesEnum.None)
                xObject.Add(new XAttribute(nameof(Properties), (int)Properties));
            // Channel 0 is omitted, and FromXml restores it as 0.
            if (ChannelNumber != 0)
                xObject.Add(new XAttribute(nameof(ChannelNumber), ChannelNumber));
            // Always written, because a missing attribute would be read back as
            // NotServedClientTask.
            xObject.Add(new XAttribute(nameof(Result), (int)Result));
            // Value and ValueWrite go into child elements rather than attributes; a null value is
            // left out and reads back as null.
            if (Value != null)
                xObject.Add(new XElement(nameof(Value), Value));
            if (ValueWrite != null)
                xObject.Add(new XElement(nameof(ValueWrite), ValueWrite));
            // Written as the enum's integer and omitted when null.
            if (MeasureUnitType != null)
                xObject.Add(new XAttribute(nameof(MeasureUnitType), (int)MeasureUnitType.Value));
            // For example, a ReadCode of -5 is not written and is read back as -1.
            if (ReadCode >= 0)
                xObject.Add(new XAttribute(nameof(ReadCode), ReadCode));
            if (WriteCode >= 0)
                xObject.Add(new XAttribute(nameof(WriteCode), WriteCode));
            if (GroupConnectionId != 0)
                xObject.Add(new XAttribute(nameof(GroupConnectionId), GroupConnectionId));
            // The round-trip "o" format keeps the offset and the fractional seconds, which matches
            // the RoundtripKind parse in FromXml.
            if (RequestTime != null)
                xObject.Add(new XAttribute(nameof(RequestTime), RequestTime.Value.ToString("o", CultureInfo.InvariantCulture)));
            if (ResponseTime != null)
                xObject.Add(new XAttribute(nameof(ResponseTime), ResponseTime.Value.ToString("o", CultureInfo.InvariantCulture)));
            // The bytes are stored as Base64 text.
            if (RawData != null)
                xObject.Add(new XElement(nameof(RawData), Convert.ToBase64String(RawData)));
            // FromXml looks for this only under the element name ArchiveJob, so ArchJob.ToXml has
            // to produce that name.
            if (ArchiveJob != null)
                xObject.Add(ArchiveJob.ToXml());
            if (Range != null)
                xObject.Add(Range.ToXml());
            // Empty lists are not written; FromXml reads only children named Row, which is the
            // name Row.ToXml produces.
            if (Rows.Count > 0)
            {
                var xRows = new XElement(nameof(Rows));
                foreach (var row in Rows)
                    xRows.Add(row.ToXml());
                xObject.Add(xRows);
            }
            if (ListRows.Count > 0)
            {
                // FromXml reads only the ListRow children of this element.
                var xRows = new XElement(nameof(ListRows));
                foreach (var row in ListRows)
                    xRows.Add(row.ToXml());
                xObject.Add(xRows);
            }
            return xObject;
        }

        public static RequestDef FromXml(XElement xObject)
        {
            var result = new RequestDef();
            XAttribute xAttribute;
            // Each attribute is optional on read, and the field keeps its default when the
            // attribute is absent; a present value that is not an integer makes int.Parse throw.
            if ((xAttribute = xObject.Attribute(nameof(EquipId))) != null) result.EquipId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(ParamId))) != null) result.ParamId = int.Parse(xAttribute.Value);
            // Enum values are cast from the integer with no check, so an unknown number gives an
            // undefined enum value rather than an error.
            if ((xAttribute = xObject.Attribute(nameof(RequestType))) != null) result.RequestType = (RequestTypeEnum)int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(Properties))) != null) result.Properties = (RequestPropertiesEnum)int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(ChannelNumber))) != null) result.ChannelNumber = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(Result))) != null) result.Result = (ErrorEnum)int.Parse(xAttribute.Value);
            result.Value = xObject.Element(nameof(Value))?.Value;
            result.ValueWrite = xObject.Element(nameof(ValueWrite))?.Value;
            if ((xAttribute = xObject.Attribute(nameof(MeasureUnitType))) != null) result.MeasureUnitType = (MeasureUnitTypeEnum)int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(ReadCode))) != null) result.ReadCode = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(WriteCode))) != null) result.WriteCode = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(GroupConnectionId))) != null) result.GroupConnectionId = int.Parse(xAttribute.Value);
            // RoundtripKind keeps the written offset, so a time written as 10:00+03:00 reads back
            // with the same offset.
            if ((xAttribute = xObject.Attribute(nameof(RequestTime))) != null) result.RequestTime = DateTimeOffset.Parse(xAttribute.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if ((xAttribute = xObject.Attribute(nameof(ResponseTime))) != null) result.ResponseTime = DateTimeOffset.Parse(xAttribute.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            var xRawData = xObject.Element(nameof(RawData));
            if (xRawData != null) result.RawData = Convert.FromBase64String(xRawData.Value);
            var xArchiveJob = xObject.Element("ArchiveJob");
            if (xArchiveJob != null) result.ArchiveJob = ArchJob.FromXml(xArchiveJob);
            var xRange = xObject.Element(nameof(Range));
            if (xRange != null)
                result.Range = RangeDef.FromXml(xRange);
            // Rows and ListRows are added to the lists that the new object already holds, because
            // both properties have private setters.
            var xRows = xObject.Element(nameof(Rows));
            if (xRows != null)
                foreach (var xRow in xRows.Elements("Row"))
                    result.Rows.Add(Row.FromXml(xRow));
            var xListRows = xObject.Element(nameof(ListRows));
            if (xListRows != null)
                foreach (var xRow in xListRows.Elements("ListRow"))
                    result.ListRows.Add(ListRow.FromXml(xRow));
            return result;
        }
    }

    /// <summary>Строка ответа: ключ (время или индекс), значение, исходные данные, результат</summary>
    public class Row
    {
        public TableKey Key;
        public string Value;
        public byte[] RawData;
        public ErrorEnum Result;

        public Row() { }

        public Row(TableKey key)
        {
            Key = key;
        }

        /// <summary>
        /// A shallow copy: Key and the RawData array are shared with the source row, so changing
        /// bytes in one row changes them in both.
        /// </summary>
        public Row(Row other)
        {
            Key = other.Key;
            Value = other.Value;
            RawData = other.RawData;
            Result = other.Result;
        }

        public XElement ToXml()
        {
            var xObject = new XElement("Row");
            // A null Key writes neither KeyType nor Key, and FromXml then leaves the key null.
            if (Key != null)
            {
                xObject.Add(new XAttribute("KeyType", (int)Key.Type));
                xObject.Add(new XAttribute(nameof(Key), Key.ToString()));
            }
            // Always written; when the attribute is absent, FromXml leaves the enum's default
            // value.
            xObject.Add(new XAttribute(nameof(Result), (int)Result));
            if (Value != null)
                xObject.Add(new XElement(nameof(Value), Value));
            if (RawData != null)
                xObject.Add(new XElement(nameof(RawData), Convert.ToBase64String(RawData)));
            return xObject;
        }

        public static Row FromXml(XElement xObject)
        {
            TableKey key = null;
            var xKey = xObject.Attribute(nameof(Key));
            if (xKey != null)
                key = TableKey.Parse((TableKeyTypeEnum)int.Parse(xObject.Attribute("KeyType").Value), xKey.Value);
            var result = new Row(key);
            var xAttribute = xObject.Attribute(nameof(Result));
            if (xAttribute != null) result.Result = (ErrorEnum)int.Parse(xAttribute.Value);
            result.Value = xObject.Element(nameof(Value))?.Value;
            var xRawData = xObject.Element(nameof(RawData));
            if (xRawData != null) result.RawData = Convert.FromBase64String(xRawData.Value);
            return result;
        }
    }
}
