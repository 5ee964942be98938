/*
 * Holds a metering scheme: header fields, its channels and the scheme parameters, where the
 * inherited SchemeParams dictionary gets the system-level common parameters from
 * OnFillSchemeParams and each channel adds its own. AllSchemeParams merges both sets and feeds the
 * measure type, the archive field pairs and the unit groups. Load and Save pick a storage path
 * from FileStore.Type: an XML file with root VspSchemeBag, or a DbScheme record with
 * DbSchemeChannel children. The Header and Channels layout written by SaveToXml is the one
 * LoadFromXml reads back, and SaveToDb sets Crc from that same XML text before copying the header
 * to the record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Схема узла учета: системы, каналы и их параметры. Хранится в файле (*.sch) или в базе
    /// данных (DbScheme с каналами DbSchemeChannel); по схеме строится класс архива узла учета.
    /// </summary>
    public class SchemeInfo : SchemeParamСontainer
    {
        /// <summary>
        /// Each new instance gets a fresh random Guid, which loading then overwrites with the
        /// stored one; it is always stored in "D" format.
        /// </summary>
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSystem { get; set; }
        public SchemeSystemTypeEnum SystemType { get; set; }
        public bool IsOpen { get; set; }
        public bool IsDependent { get; set; }
        public bool LimitReports { get; set; }
        /// <summary>
        /// Null on a newly built scheme. It is set by LoadFromFile, LoadFromDb and SaveToDb.
        /// </summary>
        public int? Crc { get; set; }

        /// <summary>
        /// The setter is private, so the list itself stays the same and callers change it in place.
        /// </summary>
        public List<SchemeChannelInfo> Channels { get; private set; }

        public SchemeInfo()
        {
            Guid = Guid.NewGuid();
            Channels = new List<SchemeChannelInfo>();
        }

        /// <summary>
        /// A null channels sequence leaves the scheme without channels. Each key is wrapped in a
        /// SchemeChannelInfo whose owner is this scheme.
        /// </summary>
        public SchemeInfo(SchemeSystemTypeEnum systemType, IEnumerable<SchemeChannelKey> channels) : this()
        {
            SystemType = systemType;
            if (channels != null)
                Channels.AddRange(channels.Select(it => new SchemeChannelInfo(this, it)));
        }

        #region Параметры

        public MeasureTypeEnum MeasureType
        {
            // Bitwise OR of the measure type of every scheme and channel parameter, so it is None
            // when there are no parameters.
            get { return AllSchemeParams.Aggregate(MeasureTypeEnum.None, (result, it) => result | it.MeasureType); }
        }

        /// <summary>
        /// Параметры схемы (систем) и всех ее каналов.
        /// </summary>
        public List<SchemeParamInfo> AllSchemeParams
        {
            get
            {
                // Builds a new list on every access, so callers may change it without touching the
                // dictionaries, but repeated use in loops rebuilds it each time.
                var result = new List<SchemeParamInfo>(SchemeParams.Values);
                foreach (var channel in Channels)
                    result.AddRange(channel.SchemeParams.Values);
                return result;
            }
        }

        /// <summary>
        /// Области событий схемы: вся схема, каждая ее система и каждый канал.
        /// </summary>
        public IEnumerable<SchemeEventScope> AllScopes
        {
            get
            {
                // The parameterless scope covers the whole scheme and comes first. One scope
                // follows for each flag set in SystemType, then one per channel; for example, two
                // system flags and three channels yield six scopes.
                yield return new SchemeEventScope();
                foreach (var systemType in VspCommonHelper.GetEnumUsedFlagValues<SchemeSystemTypeEnum>(SystemType))
                    yield return new SchemeEventScope(systemType);
                foreach (var channel in Channels)
                    yield return new SchemeEventScope(channel.Key);
            }
        }

        /// <summary>
        /// Параметры системы, заданные в группах общих параметров для этой системы.
        /// </summary>
        public static CommonParamEnum[] GetMainSystemParams(SchemeSystemTypeEnum systemType)
        {
            // Groups with no entry for systemType are skipped. Each remaining group contributes
            // the type of its parameter for that system.
            return CommonParamHelper.CommonParamGroups.Values
                .Where(it => it.SystemParams.ContainsKey(systemType))
                .Select(it => it.SystemParams[systemType].Type)
                .ToArray();
        }

        protected override void OnFillSchemeParams(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams)
        {
            // Общие параметры систем схемы: из каждой группы - параметр всей схемы и параметры
            // каждой системы, входящей в схему
            foreach (var group in CommonParamHelper.CommonParamGroups.Values)
            {
                foreach (var it in group.SystemParams)
                {
                    // A None key marks a whole-scheme parameter and is always added. Any other key
                    // is added only when all of its bits are set in SystemType, so a key combining
                    // two system flags needs both flags in the scheme.
                    if (it.Key == SchemeSystemTypeEnum.None || (SystemType & it.Key) == it.Key)
                        AddParam(tempSchemeParams, it.Value.Type);
                }
            }
        }

        /// <summary>
        /// Параметр канала схемы с указанным ключом (null - нет такого канала или параметра).
        /// </summary>
        public SchemeParamInfo FindParam(CommonParamEnum commonParam, SchemeChannelKey channelKey)
        {
            // The ?. makes the result null both when no channel has an equal key and when that
            // channel lacks the parameter.
            return Channels.FirstOrDefault(it => it.Key.Equals(channelKey))?.FindParam(commonParam);
        }

        /// <summary>
        /// Параметр схемы из группы общих параметров для указанной системы.
        /// </summary>
        public SchemeParamInfo FindParam(CommonParamGroupEnum commonParamGroup, SchemeSystemTypeEnum systemType)
        {
            // The dictionary indexer throws if the group is not registered. A group without a
            // parameter for systemType gives null.
            var commonParam = CommonParamHelper.CommonParamGroups[commonParamGroup].FindParam(systemType);
            return commonParam == null ? null : FindParam(commonParam.Type);
        }

        public override string GetName()
        {
            return Name;
        }

        public override string GetFullName()
        {
            return Name;
        }

        public override string ToString()
        {
            return GetFullName();
        }

        #endregion

        #region Поля архива

        /// <summary>
        /// Пары полей (приращение, интегральное значение) по каждому параметру схемы.
        /// </summary>
        public IEnumerable<SchemeFieldPairInfo> GetFieldPairs(string prefix = null, XPClassInfo xpClassInfo = null)
        {
            foreach (var schemeParam in AllSchemeParams)
            {
                // Either field may be null: the parameter may not define it, or MakeField may find
                // no matching member in xpClassInfo.
                var delta = schemeParam.CommonParam.ExistDelta ? MakeField(schemeParam, prefix, false, xpClassInfo) : null;
                var total = schemeParam.CommonParam.ExistTotal ? MakeField(schemeParam, prefix, true, xpClassInfo) : null;
                // A parameter yields a pair only when at least one of its two fields exists.
                if (delta != null || total != null)
                    yield return new SchemeFieldPairInfo(delta, total);
            }
        }

        public List<SchemeFieldInfo> GetFields(string prefix = null, XPClassInfo xpClassInfo = null)
        {
            // Flattens the pairs into one list, keeping parameter order, with each pair's fields
            // in the order its GetFields returns them.
            return GetFieldPairs(prefix, xpClassInfo).SelectMany(it => it.GetFields()).ToList();
        }

        private static SchemeFieldInfo MakeField(SchemeParamInfo schemeParam, string prefix, bool isTotal, XPClassInfo xpClassInfo)
        {
            // The returned field name carries the prefix, but the class member is looked up under
            // the unprefixed name.
            string name = schemeParam.GetFieldName(prefix, isTotal);
            XPMemberInfo member = null;
            if (xpClassInfo != null)
            {
                member = xpClassInfo.FindMember(schemeParam.GetFieldName(string.Empty, isTotal));
                // With a class given, a field whose member is missing is dropped rather than
                // returned without a member.
                if (member == null)
                    return null;
            }
            return new SchemeFieldInfo(name, schemeParam, isTotal, member);
        }

        /// <summary>
        /// Класс архива узла учета по этой схеме (создается в словаре сессии при первом обращении).
        /// </summary>
        public XPClassInfo GetXPClassInfo(Session session, ArchiveTypeEnum archiveType)
        {
            // The session dictionary builds the archive class for this scheme and archive type.
            return session.Dictionary.CreateSpDataSchemeInfoClass(this, archiveType);
        }

        public XPClassInfo GetXPClassInfo(VspDataSessionBase dataSession, ArchiveTypeEnum archiveType)
        {
            return GetXPClassInfo(dataSession.SessionSpData, archiveType);
        }

        /// <summary>
        /// Группы единиц параметров схемы данного вида измерения; для отчета к накопительной группе
        /// добавляется группа ее расхода (как TableInfo.GetUsedMeasureUnitGroups).
        /// </summary>
        public HashSet<MeasureUnitGroupInfo> GetUsedMeasureUnitGroups(MeasureTypeEnum measureType = MeasureTypeEnum.All, bool forReport = false)
        {
            // Keeps only parameters whose measure type overlaps the mask and that have a unit
            // group; the set removes duplicate groups.
            var groups = AllSchemeParams.Where(it => (it.MeasureType & measureType) != 0 && it.CommonParam.UnitGroup != null).Select(it => it.CommonParam.UnitGroup).ToHashSet();
            if (forReport)
            {
                // Iterates over a snapshot because the loop adds to the set, and changing a
                // HashSet while enumerating it throws. Rate groups added here are not expanded
                // again.
                foreach (var group in groups.ToArray())
                {
                    // ThermalEnergy maps to ThermalPower, Volume to VolumeExpense, and Weight to
                    // WeightExpense; any other group adds nothing.
                    var rateGroup = group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy ? MeasureUnitGroupTypeEnum.ThermalPower
                        : group.Type == MeasureUnitGroupTypeEnum.Volume ? MeasureUnitGroupTypeEnum.VolumeExpense
                        : group.Type == MeasureUnitGroupTypeEnum.Weight ? MeasureUnitGroupTypeEnum.WeightExpense : MeasureUnitGroupTypeEnum.None;
                    if (rateGroup != MeasureUnitGroupTypeEnum.None)
                        groups.Add(MeasureUnitHelper.FindMeasureUnitGroup(rateGroup));
                }
            }
            return groups;
        }

        #endregion

        #region Загрузка и сохранение

        public static SchemeInfo Load(FileStore store)
        {
            switch (store.Type)
            {
                case FileStoreTypeEnum.File:
                    return LoadFromFile((string)store.Source);
                case FileStoreTypeEnum.Database:
                    // A database store without a record yields null instead of throwing.
                    return store.Source == null ? null : LoadFromDb((DbScheme)store.Source);
                default:
                    throw new Exception(string.Format("Неизвестный FileStoreTypeEnum - {0}", store.Type.ToString()));
            }
        }

        public void Save(FileStore store)
        {
            switch (store.Type)
            {
                case FileStoreTypeEnum.File:
                    SaveToFile((string)store.Source);
                    break;
                case FileStoreTypeEnum.Database:
                    SaveToDb((DbScheme)store.Source);
                    break;
            }
        }

        private static SchemeInfo LoadFromDb(DbScheme dbScheme)
        {
            // Guid.ParseExact with "D" requires the hyphenated 36-character form and throws
            // FormatException otherwise.
            var result = new SchemeInfo()
            {
                Guid = Guid.ParseExact(dbScheme.Guid, "D"),
                Name = dbScheme.Name,
                Description = dbScheme.Description,
                IsSystem = dbScheme.IsSystem,
                SystemType = (SchemeSystemTypeEnum)dbScheme.SystemType,
                IsOpen = dbScheme.IsOpen,
                IsDependent = dbScheme.IsDependent,
                LimitReports = dbScheme.LimitReports,
                Crc = dbScheme.Crc,
            };
            // Channels are added in ascending Id order. Each keeps its Id, and its key is rebuilt
            // from the record's fields.
            foreach (var dbChannel in dbScheme.SchemeChannels.OrderBy(it => it.Id))
            {
                result.Channels.Add(new SchemeChannelInfo(result, SchemeChannelKey.FormOther(dbChannel))
                {
                    Id = dbChannel.Id,
                    IsIn = dbChannel.IsIn,
                    IsOut = dbChannel.IsOut,
                });
            }
            return result;
        }

        private void SaveToDb(DbScheme dbScheme)
        {
            // The CRC is computed from the UTF-8 bytes of the same XML text that SaveToFile
            // writes. Flush pushes the writer's buffer into the memory stream before hashing.
            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms, System.Text.Encoding.UTF8))
                {
                    sw.Write(ToXml().ToString());
                    sw.Flush();
                    Crc = ZipHelper.GetCrc32(ms);
                }
            }

            dbScheme.Guid = Guid.ToString("D");
            dbScheme.Name = Name;
            dbScheme.Description = Description;
            dbScheme.IsSystem = IsSystem;
            dbScheme.SystemType = (int)SystemType;
            dbScheme.IsOpen = IsOpen;
            dbScheme.IsDependent = IsDependent;
            dbScheme.LimitReports = LimitReports;
            // Crc was assigned just above, so Value cannot be null here.
            dbScheme.Crc = Crc.Value;

            // Каналы: существующие обновляются по ключу, лишние удаляются, новые создаются
            var dbChannels = dbScheme.SchemeChannels.ToList();
            foreach (var channel in Channels)
            {
                // Channels are matched to records by key equality, not by Id.
                var dbChannel = dbChannels.FirstOrDefault(it => SchemeChannelKey.FormOther(it).Equals(channel.Key));
                if (dbChannel == null)
                {
                    // A new record is created in the record's own session, and the key fields are
                    // copied once; only IsIn and IsOut are updated on later saves.
                    dbChannel = new DbSchemeChannel(dbScheme.Session)
                    {
                        ChannelType = (int)channel.Key.ChannelType,
                        Number = channel.Key.Number,
                        IsExclude = channel.Key.IsExclude,
                    };
                    dbScheme.SchemeChannels.Add(dbChannel);
                }
                else
                    dbChannels.Remove(dbChannel);
                dbChannel.IsIn = channel.IsIn;
                dbChannel.IsOut = channel.IsOut;
            }
            // Records that matched no current channel are deleted.
            foreach (var dbChannel in dbChannels)
                dbChannel.Delete();
        }

        private static SchemeInfo LoadFromFile(string filePath)
        {
            SchemeInfo result;
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                result = FromXml(XElement.Load(fs));
                // The CRC is taken from the same open stream after the XML has been parsed from
                // it.
                result.Crc = ZipHelper.GetCrc32(fs);
            }

            // A blank stored name falls back to the file name, e.g. "Boiler.sch" becomes "Boiler".
            if (result.Name.IsNullOrWhiteSpace())
                result.Name = Path.GetFileNameWithoutExtension(filePath);
            return result;
        }

        private void SaveToFile(string filePath)
        {
            // FileMode.Create truncates an existing file.
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            using (var sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                sw.Write(ToXml().ToString());
        }

        private XElement ToXml()
        {
            var xResult = new XElement("VspSchemeBag");
            // FromXml checks only the root name, not this version attribute.
            xResult.Add(new XAttribute("Version", "1.0"));
            SaveToXml(xResult);
            return xResult;
        }

        private static SchemeInfo FromXml(XElement xObject)
        {
            // Any other root element is rejected with a UserException.
            if (xObject.Name != "VspSchemeBag")
                throw new UserException("Не верный формат файла");
            return LoadFromXml(xObject);
        }

        /// <summary>
        /// Записывает схему (заголовок и каналы) в указанный элемент.
        /// </summary>
        public void SaveToXml(XElement xObject)
        {
            var xHeader = new XElement("Header");
            xHeader.Add(new XElement("Guid", Guid.ToString("D")));
            // A null name is written as empty text, so it reads back as an empty string.
            xHeader.Add(new XElement("Name", Name ?? string.Empty));
            // Description is omitted when null, and LoadFromXml then reads it back as null.
            if (Description != null)
                xHeader.Add(new XElement("Description", Description));
            // XElement writes bools as lowercase "true" or "false", and bool.Parse accepts either
            // case.
            xHeader.Add(new XElement("IsSystem", IsSystem));
            // The system type flags are written as their combined integer value.
            xHeader.Add(new XElement("SystemType", (int)SystemType));
            xHeader.Add(new XElement("IsOpen", IsOpen));
            xHeader.Add(new XElement("IsDependent", IsDependent));
            xHeader.Add(new XElement("LimitReports", LimitReports));
            xObject.Add(xHeader);

            var xChannels = new XElement("Channels");
            // Channel Ids are not written, so a scheme read from XML has no database Ids.
            foreach (var channel in Channels)
            {
                var xChannel = channel.Key.ToXml("Channel");
                // IsIn and IsOut are stored as attributes on the element the key writes.
                xChannel.Add(new XAttribute("IsIn", channel.IsIn), new XAttribute("IsOut", channel.IsOut));
                xChannels.Add(xChannel);
            }
            xObject.Add(xChannels);
        }

        /// <summary>
        /// Читает схему из элемента, записанного SaveToXml (null - схемы нет).
        /// </summary>
        public static SchemeInfo LoadFromXml(XElement xObject)
        {
            // A missing element gives null rather than an exception.
            if (xObject == null)
                return null;

            // Header and its Guid, Name, IsSystem, SystemType, IsOpen and IsDependent elements are
            // required, and a missing one throws. Description and LimitReports are optional, and
            // LimitReports defaults to false.
            var xHeader = xObject.Element("Header");
            var result = new SchemeInfo()
            {
                Guid = Guid.ParseExact(xHeader.Element("Guid").Value, "D"),
                Name = xHeader.Element("Name").Value,
                Description = xHeader.Element("Description")?.Value,
                IsSystem = bool.Parse(xHeader.Element("IsSystem").Value),
                SystemType = (SchemeSystemTypeEnum)int.Parse(xHeader.Element("SystemType").Value),
                IsOpen = bool.Parse(xHeader.Element("IsOpen").Value),
                IsDependent = bool.Parse(xHeader.Element("IsDependent").Value),
                LimitReports = bool.Parse(xHeader.Element("LimitReports")?.Value ?? bool.FalseString),
            };

            // The Channels element is optional, and a channel without IsIn or IsOut reads that
            // flag as false.
            var xChannels = xObject.Element("Channels");
            if (xChannels != null)
            {
                foreach (var xChannel in xChannels.Elements("Channel"))
                {
                    result.Channels.Add(new SchemeChannelInfo(result, SchemeChannelKey.FromXml(xChannel))
                    {
                        IsIn = bool.Parse(xChannel.Attribute("IsIn")?.Value ?? bool.FalseString),
                        IsOut = bool.Parse(xChannel.Attribute("IsOut")?.Value ?? bool.FalseString),
                    });
                }
            }
            // Crc is left null here; LoadFromFile sets it afterwards.
            return result;
        }

        #endregion
    }
}
