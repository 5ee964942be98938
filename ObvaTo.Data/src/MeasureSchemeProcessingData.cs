/*
 * Keeps the processing state of one measure scheme for one archive type, and moves it between
 * memory, an XML element and a database property row. That state is a creation time, several
 * hashes and settings, and lists of presence records. ToXml and FromXml mirror each other with the
 * same attribute and element names, so what one writes the other reads back. Optional parts are
 * left out when empty and fall back to defaults on reading. ToDb stores the ToXml text under the
 * name from GetPropertyName. FromDb finds that row by scheme id and the same name and parses it
 * with FromXml, or returns a fresh empty object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class MeasureSchemeProcessingData
    {
        /// <summary>
        /// Prefix starts the database property name and XName is the XML root name; both hold the
        /// same text, and FromXml accepts only roots with this name.
        /// </summary>
        public const string Prefix = "Processing.Data";
        public const string XName = "Processing.Data";
        public DateTimeOffset CreatedTime { get; private set; }
        public string SourceTableStatisticHash { get; set; }
        public List<PollDataPresentEa> EquipAssigns { get; private set; }
        public List<PollDataPresentEs> EquipSettings { get; private set; }
        public List<PollDataPresentMsP> MeasureSchemeParams { get; private set; }
        public List<PollDataPresentMsS> MeasureSchemeSeasons { get; private set; }
        public string EquipEventFilterHash { get; set; }
        public string EquipToSchemeEventHash { get; set; }
        public List<ObjectVersion> MeasureSchemeAnalysisSettings { get; private set; }
        public int TemperatureGraphAnalysisType { get; set; }
        public string TemperatureGraphHash { get; set; }
        public DateTime? TemperatureOutsideLastTime { get; set; }
        public string TemperatureOutsideHash { get; set; }
        public string TemperatureGraphAnalysisProperties { get; set; }
        public bool IsActiveSubscription { get; set; }
        public int? FirstNotActiveSubscription { get; set; }
        /// <summary>
        /// хэш всех объектов, использованных при определении сезона. Используется для 
        /// авто постановки сезона
        /// </summary>
        public string SeasonAutoSetHash { get; set; }
        /// <summary>
        /// Unlike the other parts, the constructor does not create this; null means it is left out
        /// of the XML, and it stays null on reading when its element is absent.
        /// </summary>
        public MsPresentTracking MsPresentTracking { get; set; }
        public List<PollDataTableScopeHash> TableScopeHashes { get; set; }
        public MsPresentHandlerProperies MsPresentHandlerProperies { get; set; }

        /// <summary>
        /// Creates every list empty and a default handler properties object. ToXml counts and walks
        /// the lists and calls MsPresentHandlerProperies.ToXml without null checks, so these must
        /// stay non-null.
        /// </summary>
        public MeasureSchemeProcessingData(DateTimeOffset createdTime)
        {
            CreatedTime = createdTime;
            EquipAssigns = new List<PollDataPresentEa>();
            EquipSettings = new List<PollDataPresentEs>();
            MeasureSchemeParams = new List<PollDataPresentMsP>();
            MeasureSchemeSeasons = new List<PollDataPresentMsS>();
            MeasureSchemeAnalysisSettings = new List<ObjectVersion>();
            TableScopeHashes = new List<PollDataTableScopeHash>();
            
            MsPresentHandlerProperies = new MsPresentHandlerProperies();
        }
        public XElement ToXml()
        {
            var processingData = new XElement(XName);
            // FromXml does not read or check this version value.
            processingData.Add(new XAttribute("Version", "1.1"));
            // Stored to the second, followed by the literal UTC and the offset, so offset +03:00
            // ends in "UTC+03:00". Fractions of a second are dropped, so a value read back can
            // differ from the original by under a second.
            processingData.Add(new XAttribute("CreatedTime", CreatedTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture)));
            // Hash attributes are written only when they hold non-whitespace text; on reading, a
            // missing attribute leaves the property null.
            if (!SourceTableStatisticHash.IsNullOrWhiteSpace())
            {
                processingData.Add(new XAttribute("SourceTableStatisticHash", SourceTableStatisticHash));
            }

            if (!EquipEventFilterHash.IsNullOrWhiteSpace())
            {
                processingData.Add(new XAttribute("EquipEventFilterHash", EquipEventFilterHash));
            }

            if (!EquipToSchemeEventHash.IsNullOrWhiteSpace())
            {
                processingData.Add(new XAttribute("EquipToSchemeEventHash", EquipToSchemeEventHash));
            }

            // Always written, even when zero, as an invariant-culture integer.
            processingData.Add(new XAttribute("TemperatureGraphAnalysisType",
                TemperatureGraphAnalysisType.ToString(CultureInfo.InvariantCulture)));

            if (!StringHelper.IsNullOrWhiteSpace(TemperatureGraphHash))
                processingData.Add(new XAttribute("TemperatureGraphHash",
                    TemperatureGraphHash.ToString(CultureInfo.InvariantCulture)));
            // Written without offset or kind; FromXml parses it back to the second as a DateTime
            // of unspecified kind.
            if (TemperatureOutsideLastTime.HasValue)
                processingData.Add(new XAttribute("TemperatureOutsideLastTime",
                    TemperatureOutsideLastTime.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (!StringHelper.IsNullOrWhiteSpace(TemperatureOutsideHash))
                processingData.Add(new XAttribute("TemperatureOutsideHash",
                    TemperatureOutsideHash.ToString(CultureInfo.InvariantCulture)));

            if (TemperatureGraphAnalysisProperties.IsNullOrWhiteSpace() == false)
            {
                processingData.Add(new XAttribute("TemperatureGraphAnalysisProperties",
                    TemperatureGraphAnalysisProperties.ToString(CultureInfo.InvariantCulture)));
            }
            
            // Always written; XAttribute renders a bool as "true" or "false", which Boolean.Parse
            // reads back.
            processingData.Add(new XAttribute("IsActiveSubscription", IsActiveSubscription));

            if (FirstNotActiveSubscription.HasValue)
            {
                processingData.Add(new XAttribute("FirstNotActiveSubscription", FirstNotActiveSubscription.Value));
            }

            // Unlike the other hashes, an empty or whitespace string is still written here, so it
            // reads back as that string rather than null.
            if (SeasonAutoSetHash != null)
            {
                processingData.Add(new XAttribute("SeasonAutoSetHash", SeasonAutoSetHash));
            }

            // Each list gets a wrapper element only when it has items. An absent wrapper reads
            // back as an empty list, so the round trip gives the same result either way.
            if (EquipAssigns.Count > 0)
            {
                var MsPresent = new XElement("EquipAssigns");
                foreach (var item in EquipAssigns)
                {
                    MsPresent.Add(item.ToXml());
                }

                processingData.Add(MsPresent);
            }

            if (EquipSettings.Count > 0)
            {
                var MsPresent = new XElement("EquipSettings");
                foreach (var item in EquipSettings)
                {
                    MsPresent.Add(item.ToXml());
                }

                processingData.Add(MsPresent);
            }

            if (MeasureSchemeParams.Count > 0)
            {
                var MsParams = new XElement("MsParams");
                foreach (var item in MeasureSchemeParams)
                {
                    MsParams.Add(item.ToXml());
                }

                processingData.Add(MsParams);
            }

            if (MeasureSchemeSeasons.Count > 0)
            {
                var MsSeasons = new XElement("MsSeasons");
                foreach (var item in MeasureSchemeSeasons)
                {
                    MsSeasons.Add(item.ToXml());
                }

                processingData.Add(MsSeasons);
            }

            if (MeasureSchemeAnalysisSettings.Count > 0)
            {
                var msAnalysisSettings = new XElement("MsAnalysisSettings");
                foreach (var item in MeasureSchemeAnalysisSettings)
                {
                    // Each setting is written with a fixed child name that FromXml passes back to
                    // ObjectVersion.FromXml.
                    msAnalysisSettings.Add(item.ToXml("MsAnalysisSetting"));
                }
                processingData.Add(msAnalysisSettings);
            }

            if (MsPresentTracking != null)
            {
                processingData.Add(MsPresentTracking.ToXml());
            }

            // Each hash is written under the child name TableScopeHash, the only child name
            // FromXml collects from this wrapper.
            if (TableScopeHashes.Count > 0)
            {
                var tableScopeHashes = new XElement("TableScopeHashes");
                foreach (var item in TableScopeHashes)
                {
                    tableScopeHashes.Add(item.ToXml("TableScopeHash"));
                }

                processingData.Add(tableScopeHashes);
            }

            // Written unconditionally, so MsPresentHandlerProperies must not be null when ToXml
            // runs.
            processingData.Add(MsPresentHandlerProperies.ToXml());
            return processingData;
        }

        public static MeasureSchemeProcessingData FromXml(XElement xObject)
        {
            // Any other root name is rejected, with the element's local name as the exception
            // message.
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);

            // CreatedTime is the one required attribute. If it is missing, .Value is read from
            // null and throws; text in any other format makes ParseExact throw FormatException.
            var createdTime = DateTimeOffset.ParseExact(xObject.Attribute("CreatedTime").Value,
                "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture);
            var processingData = new MeasureSchemeProcessingData(createdTime);
            if (xObject.Attribute("SourceTableStatisticHash") is XAttribute xAttr)
            {
                processingData.SourceTableStatisticHash = xAttr.Value;
            }

            if (xObject.Attribute("EquipEventFilterHash") is XAttribute xAttr0)
            {
                processingData.EquipEventFilterHash = xAttr0.Value;
            }

            if (xObject.Attribute("EquipToSchemeEventHash") is XAttribute xAttr1)
            {
                processingData.EquipToSchemeEventHash = xAttr1.Value;
            }
            // A missing optional attribute keeps the constructor default: null for strings and
            // nullable values, zero for the analysis type, false for the subscription flag.
            if (xObject.Attribute("TemperatureGraphAnalysisType") is XAttribute xAttr2)
                processingData.TemperatureGraphAnalysisType = int.Parse(xAttr2.Value, CultureInfo.InvariantCulture);
            
            if (xObject.Attribute("TemperatureGraphHash") is XAttribute xAttr3)
                processingData.TemperatureGraphHash = xAttr3.Value;
            if (xObject.Attribute("TemperatureOutsideLastTime") is XAttribute xAttr4)
                processingData.TemperatureOutsideLastTime = DateTime.ParseExact(xAttr4.Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            if (xObject.Attribute("TemperatureOutsideHash") is XAttribute xAttr5)
                processingData.TemperatureOutsideHash = xAttr5.Value;
            if (xObject.Attribute("TemperatureGraphAnalysisProperties") is XAttribute xAttr6)
                processingData.TemperatureGraphAnalysisProperties = xAttr6.Value;

            if (xObject.Attribute("IsActiveSubscription") is XAttribute xAttr7)
            {
                processingData.IsActiveSubscription = System.Boolean.Parse(xAttr7.Value);
            }

            if (xObject.Attribute("FirstNotActiveSubscription") is XAttribute xAttr8)
            {
                processingData.FirstNotActiveSubscription = Int32.Parse(xAttr8.Value);
            }

            if (xObject.Attribute("SeasonAutoSetHash") is XAttribute xAttr9)
            {
                processingData.SeasonAutoSetHash = xAttr9.Value;
            }

            // Every child of a wrapper is parsed as one item and appended, in document order, to
            // the list the constructor created.
            if (xObject.Element("EquipAssigns") is XElement xe1)
            {
                foreach (var MsPresentEle in xe1.Elements())
                {
                    processingData.EquipAssigns.Add(PollDataPresentEa.FromXml(MsPresentEle));
                }
            }

            if (xObject.Element("EquipSettings") is XElement xe2)
            {
                foreach (var MsPresentEle in xe2.Elements())
                {
                    processingData.EquipSettings.Add(PollDataPresentEs.FromXml(MsPresentEle));
                }
            }

            if (xObject.Element("MsParams") is XElement xe3)
            {
                foreach (var MsPresentEle in xe3.Elements())
                {
                    processingData.MeasureSchemeParams.Add(PollDataPresentMsP.FromXml(MsPresentEle));
                }
            }

            if (xObject.Element("MsSeasons") is XElement xe4)
            {
                foreach (var MsPresentEle in xe4.Elements())
                {
                    processingData.MeasureSchemeSeasons.Add(PollDataPresentMsS.FromXml(MsPresentEle));
                }
            }

            if (xObject.Element("MsAnalysisSettings") is XElement xe5)
            {
                foreach (var MsAnalysisSettings in xe5.Elements())
                {
                    processingData.MeasureSchemeAnalysisSettings.Add(ObjectVersion.FromXml(MsAnalysisSettings, "MsAnalysisSetting"));
                }
            }

            if (xObject.Element("MsPresentTracking") is XElement xe6)
            {
                processingData.MsPresentTracking = MsPresentTracking.FromXml(xe6);
            }

            // Only children named TableScopeHash are taken; any other children of this wrapper are
            // ignored.
            if (xObject.TryGetElement("TableScopeHashes", out var xe7))
            {
                foreach (var scpFiltrEle in xe7.Elements("TableScopeHash"))
                {
                    processingData.TableScopeHashes.Add(PollDataTableScopeHash.FromXml(scpFiltrEle));
                }
            }
            // When there is no MsPresentHandler child, the default object from the constructor
            // stays in place.
            if (xObject.TryGetElement("MsPresentHandler", out var xe8))
            {
                processingData.MsPresentHandlerProperies = MsPresentHandlerProperies.FromXml(xe8);
            }

            return processingData;

        }

        /// <summary>
        /// Joins Prefix and the enum value's name with a dot, giving one distinct property name per
        /// archive type, for example Processing.Data followed by a dot and the member name.
        /// </summary>
        public static string GetPropertyName(ArchiveTypeEnum archiveType)
        {
            return $"{Prefix}.{archiveType}";
        }

        /// <summary>
        /// Updates the existing property row for this scheme and archive type, or creates one in
        /// the session, then sets its scheme reference, name and XML text. No call here commits or
        /// saves the session, so the write reaches the database only through the caller's handling
        /// of the session. If several rows match, only the first one found is updated.
        /// </summary>
        public void ToDb(Session session, int measureSchemeId, ArchiveTypeEnum archiveType)
        {
            var dbObject = session.Query<Data.SpDef.DbMeasureSchemeProperty>()
                .FirstOrDefault(c =>
                    c.MeasureSchemeId.Id == measureSchemeId && c.Name == GetPropertyName(archiveType));
            if (dbObject == null)
                dbObject = new Data.SpDef.DbMeasureSchemeProperty(session);
            dbObject.MeasureSchemeId = session.GetObjectByKey<Data.SpDef.DbMeasureScheme>(measureSchemeId);
            dbObject.Name = GetPropertyName(archiveType);
            dbObject.Value = ToXml().ToString();
        }

        /// <summary>
        /// Reads the row that ToDb writes, matched by the same scheme id and name. createdTime is
        /// used only when no row exists; a stored row keeps the CreatedTime in its XML. Malformed
        /// XML or a wrong root name throws instead of falling back to a new object.
        /// </summary>
        public static MeasureSchemeProcessingData FromDb(Session session, int measureSchemeId, ArchiveTypeEnum archiveType, DateTimeOffset createdTime)
        {
            var dbObject = session.Query<Data.SpDef.DbMeasureSchemeProperty>()
                .FirstOrDefault(c =>
                    c.MeasureSchemeId.Id == measureSchemeId && c.Name == GetPropertyName(archiveType));
            if (dbObject != null)
            {
                return FromXml(XElement.Parse(dbObject.Value));
            }

            return new MeasureSchemeProcessingData(createdTime);
        }
    }
}
