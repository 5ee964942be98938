/*
 * Builds, stores and compares fingerprints of one archive table's rows for one piece of equipment,
 * so a caller can tell from which time the data has changed. CollectFromDbTable reads the
 * timestamp and row version for the equipment and groups the rows into month, year or single
 * buckets according to ScopeSize. It stores one hash string per bucket in Data. ToXml and FromXml
 * persist that dictionary, and the Equals overloads compare a fresh set against a stored one,
 * reporting through lookTime the earliest bucket key where they diverge.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using System.Security.Cryptography;
    using System.IO;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.Metadata;
    using DevExpress.Data.Filtering;
    using ObvaTo.Data.SpData;

    public class PollDataTableScopeHash
    {
        public int TableParamId { get; private set; }
        public ArchiveTypeEnum ScopeSize { get; private set; }
        /// <summary>
        /// Maps each bucket's start date to the hash of its rows. For Hour and Day scopes the keys
        /// carry no time of day, because they are built as the first of a month or of a year.
        /// </summary>
        public Dictionary<DateTime, string> Data { get; private set; }

        private PollDataTableScopeHash(int tableParamId, ArchiveTypeEnum scopeSize)
            : base()
        {
            TableParamId = tableParamId;
            ScopeSize = scopeSize;
            Data = new Dictionary<DateTime, string>();
        }

        #region Xml
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }
        public XElement ToXml(XElement xElement)
        {
            xElement.Add(
                new XAttribute("TableParamId", TableParamId),
                new XAttribute("ScopeSize", (int)ScopeSize));

            // Entries are written in date order, with keys formatted as dd.MM.yyyy in the
            // invariant culture, so the output is stable for the same data and any time of day in
            // a key is dropped.
            foreach (var it in Data.OrderBy(c => c.Key))
            {
                xElement.Add(new XElement(
                    "ScopeHash",
                    new XAttribute("Key", it.Key.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture)),
                    new XAttribute("Value", it.Value)));
            }

            return xElement;
        }

        /// <summary>
        /// Reads the format written by ToXml. A missing TableParamId or ScopeSize attribute makes
        /// Attribute return null, so the .Value access throws, and a repeated Key simply overwrites
        /// the earlier entry.
        /// </summary>
        public static PollDataTableScopeHash FromXml(XElement xElement)
        {
            var result = new PollDataTableScopeHash(
                int.Parse(xElement.Attribute("TableParamId").Value),
                (ArchiveTypeEnum)int.Parse(xElement.Attribute("ScopeSize").Value));
            foreach (var xe in xElement.Elements("ScopeHash"))
            {
                result.Data[DateTime.ParseExact(xe.Attribute("Key").Value, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture)] = xe.Attribute("Value").Value;
            }

            return result;
        }
        #endregion Xml

        #region Factory
        public static PollDataTableScopeHash CollectFromDbTable(VspDataSessionBase session, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType, int equipId, ArchiveTypeEnum scopeSize)
        {
            var result = new PollDataTableScopeHash(tableInfo.ParamId, scopeSize);

            var classInfo = tableInfo.GetXPClassInfo(session, archiveTableType);
            // If the archive table does not exist yet, the result is returned with an empty Data
            // dictionary instead of querying a missing table.
            var updateSchemaResult = session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, classInfo.Table);
            if (updateSchemaResult == UpdateSchemaResult.FirstTableNotExists)
            {
                return result;
            }

            var selectProperty = new CriteriaOperatorCollection();
            selectProperty.Add(DbBaseArchive.Fields.TimeStamp);
            selectProperty.Add(DbBaseArchive.Fields.RowVersion);

            var selectCriteria = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId));

            // Ascending timestamp order matters because GroupBy keeps source order inside each
            // group, so the bytes fed to the hash come in the same order on every run.
            var sortProperty = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));

            var dataArray = session.SessionSpData.SelectData(classInfo, selectProperty, selectCriteria, null, null, false, 0, 0, sortProperty);

            Func<object[], DateTime> groupKeySelector = null;

            switch (scopeSize)
            {
                case ArchiveTypeEnum.Hour:
                    groupKeySelector = (it) =>
                    {
                        // The timestamp is decoded with a fixed calendar of 12 months of 31 days,
                        // counted from year 2000. Example: ts = 168739300 gives year 168739300 /
                        // 32140800 = 5, so 2005, and month (8035300 / 2678400) + 1 = 4, so the
                        // bucket key is 1 April 2005.
                        var ts = (int)it[0];
                        var year = ts / (12 * 31 * 24 * 60 * 60) + 2000;
                        var month = ((ts % (12 * 31 * 24 * 60 * 60)) / (31 * 24 * 60 * 60)) + 1;
                        return new DateTime(year, month, 1);
                    };
                    break;
                case ArchiveTypeEnum.Day:
                    groupKeySelector = (it) =>
                    {
                        var ts = (int)it[0];
                        var year = ts / (12 * 31 * 24 * 60 * 60) + 2000;
                        return new DateTime(year, 1, 1);
                    };
                    break;
                default:
                    groupKeySelector = (it) =>
                    {
                        return ArchiveTimeStamp.MinTimeValue;
                    };
                    break;
            }

            foreach (var vb in dataArray.GroupBy(groupKeySelector).ToArray())
            {
                // Each row contributes exactly 8 bytes, the timestamp then the row version as ints
                // in BitConverter's platform byte order, so the buffer is filled completely. A
                // changed, added or removed row changes that bucket's hash.
                var dataBuffer = new byte[vb.Count() * 8];
                using (var ms = new MemoryStream(dataBuffer))
                {
                    foreach (var it in vb)
                    {
                        ms.Write(BitConverter.GetBytes((int)it[0]), 0, 4);
                        ms.Write(BitConverter.GetBytes((int)it[1]), 0, 4);
                    }
                }

                result.Data[vb.Key] = dataBuffer.GetHashFromBytes();
            }

            return result;
        }
        #endregion Factory

        #region Equals
        /// <summary>
        /// Returns true only when both objects describe the same table and scope and have identical
        /// keys and hashes in date order. A null old object, or a mismatch in TableParamId or
        /// ScopeSize, sets lookTime to ArchiveTimeStamp.MinTimeValue.
        /// </summary>
        public static bool Equals(PollDataTableScopeHash tableScopeHash, PollDataTableScopeHash oldTableScopeHash, out DateTime? lookTime)
        {
            lookTime = null;
            if (oldTableScopeHash != null && tableScopeHash.TableParamId == oldTableScopeHash.TableParamId && tableScopeHash.ScopeSize == oldTableScopeHash.ScopeSize)
            {
                var ordTableScopeHash = tableScopeHash.Data.OrderBy(c => c.Key).ToArray();
                var ordOldTableScopeHash = oldTableScopeHash.Data.OrderBy(c => c.Key).ToArray();
                for (int i = 0; i < Math.Max(ordTableScopeHash.Length, ordOldTableScopeHash.Length); i++)
                {
                    if (i < ordTableScopeHash.Length && i < ordOldTableScopeHash.Length)
                    {
                        if (ordTableScopeHash[i].Key == ordOldTableScopeHash[i].Key && ordTableScopeHash[i].Value == ordOldTableScopeHash[i].Value)
                        {
                            continue;
                        }
                        else
                        {
                            // At the first differing pair, the earlier of the two keys is
                            // reported. Example: new {Jan, Feb=h2} against old {Jan, Feb=h1} gives
                            // Feb, and new {Jan, Mar} against old {Jan, Feb} also gives Feb.
                            lookTime = VspCommonHelper.Min(ordTableScopeHash[i].Key, ordOldTableScopeHash[i].Key);
                            break;
                        }
                    }
                    else
                    {
                        // Here one side has extra buckets past the common prefix, so its first
                        // extra key marks the start of the difference.
                        lookTime = i < ordTableScopeHash.Length ? ordTableScopeHash[i].Key : ordOldTableScopeHash[i].Key;
                        break;
                    }
                }
            }
            else
            {
                lookTime = ArchiveTimeStamp.MinTimeValue;
            }

            return lookTime == null;
        }

        /// <summary>
        /// Sorts both sides by TableParamId and pairs the hashes by position. A differing count
        /// sets lookTime to MinTimeValue. Otherwise lookTime becomes the smallest lookTime of all
        /// unequal pairs, and the result is true only if every pair matched.
        /// </summary>
        public static bool Equals(IEnumerable<PollDataTableScopeHash> tableScopeHashes, IEnumerable<PollDataTableScopeHash> oldTableScopeHashes, out DateTime? lookTime)
        {
            lookTime = null;

            var ordTableScopeHashes = tableScopeHashes.OrderBy(it => it.TableParamId).ToArray();
            var ordOldTableScopeHashes = oldTableScopeHashes.OrderBy(it => it.TableParamId).ToArray();
            if (ordTableScopeHashes.Length == ordOldTableScopeHashes.Length)
            {
                for (int i = 0; i < ordTableScopeHashes.Length; i++)
                {
                    var isEqualTimeMin = Equals(ordTableScopeHashes[i], ordOldTableScopeHashes[i], out var loolTimeMin);
                    if (!isEqualTimeMin)
                    {
                        if (lookTime == null || loolTimeMin < lookTime)
                        {
                            lookTime = loolTimeMin;
                        }
                    }
                }
            }
            else
            {
                lookTime = ArchiveTimeStamp.MinTimeValue;
            }

            return lookTime == null;
        }
        #endregion Equals
    }
}
