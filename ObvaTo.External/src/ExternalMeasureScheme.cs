/*
 * Holds one measure scheme record that ties a node, a scheme and optional node equipment to a time
 * range, season flags, notes and analysis settings. OnFromObject fills it from a database row and
 * needs the analysis-settings dictionary as the first cache argument. OnFromXml fills it from XML,
 * and OnToXml writes it back with the same attribute names and date format. Both loaders resolve
 * node, scheme and equipment by id through the shared Data collections, so those must already hold
 * the referenced objects. FullName builds the display label that ToString returns.
 */
namespace ObvaTo.External
{

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services;

    [VspContentIdent("MeasureScheme")]
    public class ExternalMeasureScheme : ExternalDataObject
    {
        public int Id { get; set; }
        public ExternalNode Node { get; set; }
        public ExternalScheme Scheme { get; set; }
        public ExternalNodeEquip NodeEquip { get; set; }
        /// <summary>
        /// Derived from NodeEquip, so it is null whenever no node equipment is set, and FullName
        /// then takes its no-equipment branch.
        /// </summary>
        public ExternalEquip Equip => NodeEquip?.Equip;
        public string Name { get; set; }
        public DateTime TimeStart { get; set; }
        public DateTime? TimeEnd { get; set; }
        public bool IsExclude { get; set; }
        public bool IsWorkInSummer { get; set; }
        public bool IsWorkInWinter { get; set; }
        public int? EquipSystemNumber { get; set; }
        public string Note { get; set; }
        public string Events { get; set; }
        public DateTime? TimeCreateUtc { get; set; }
        public DateTime? TimeLastEditUtc { get; set; }
        public int? UserIdLastEdit { get; set; }

        /// <summary>
        /// Created once in the constructor and, with a private setter, the list reference is never
        /// replaced from outside; callers add to it instead.
        /// </summary>
        public List<ExternalMeasureSchemeParam> Params { get; private set; }
        public AnalysisSettingsTuple AnalysisSettingsTuple { get; set; }

        public ExternalMeasureScheme()
        {
            Params = new List<ExternalMeasureSchemeParam>();
            // Both season flags start true, so XML lacking the IsWorkInSummer or IsWorkInWinter
            // attribute leaves them true.
            IsWorkInSummer = true;
            IsWorkInWinter = true;
        }

        public string FullName
        {
            get
            {
                // For example, Name "Pump", type "T1", system 2 named "Hot" and serial "123" give
                // "Pump, T1 (Hot), 123"; with a null Name the result starts at "T1 (Hot), 123"
                // because the comma is added only after non-blank text.
                string result = Name ?? string.Empty;

                if (Equip != null)
                {
                    // The type name and measuring system are added only when type info exists,
                    // while the serial number below is added whenever it is non-blank.
                    if (Equip.EquipType != null && Equip.EquipType.Info != null)
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(result))
                        {
                            result += ", ";
                        }

                        result += Equip.EquipType.Name;

                        if (EquipSystemNumber.HasValue)
                        {
                            // If no measuring system has the matching number, nothing is appended
                            // and the label ends at the type name.
                            var measureSystem = Equip.EquipType.Info.MeasureSystems.FirstOrDefault(c => c.Number == EquipSystemNumber.Value);

                            if (measureSystem != null)
                            {
                                result = result + " (" + measureSystem.Name + ")";
                            }
                        }
                    }

                    if (!StringHelper.IsNullOrWhiteSpace(Equip.SerialNumber))
                    {
                        if (!StringHelper.IsNullOrWhiteSpace(result))
                        {
                            result += ", ";
                        }

                        result += Equip.SerialNumber;
                    }
                }
                else
                {
                    // Without equipment the raw number is shown, so Name "A" with number 3 gives
                    // "A (ИС3)", and an empty Name gives " (ИС3)" with a leading space.
                    if (EquipSystemNumber.HasValue)
                    {
                        result = result + " (ИС" + EquipSystemNumber.Value.ToString() + ")";
                    }
                }

                return result;
            }
        }
        public override string ToString()
        {
            return FullName;
        }


        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // Node and Scheme are dereferenced unconditionally, so both must be set before
            // serializing or this throws NullReferenceException.
            xObject.Add(new XAttribute("NodeId", Node.Id.ToString()));
            xObject.Add(new XAttribute("SchemeId", Scheme.Id.ToString()));

            if (NodeEquip != null)
            {
                xObject.Add(new XAttribute("NodeEquipId", NodeEquip.Id.ToString()));
            }

            if (Name != null)
            {
                xObject.Add(new XAttribute("Name", Name));
            }

            if (Note != null)
            {
                xObject.Add(new XAttribute("Note", Note));
            }

            // The fixed invariant format matches the ParseExact calls in OnFromXml; it keeps whole
            // seconds only, so milliseconds and DateTime.Kind do not survive a round trip.
            xObject.Add(new XAttribute("TimeStart", TimeStart.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));

            if (TimeEnd != null)
            {
                xObject.Add(new XAttribute("TimeEnd", TimeEnd.Value.ToString("dd.MM.yyyy HH:mm:ss",
                    System.Globalization.CultureInfo.InvariantCulture)));
            }

            // bool.ToString yields "True" or "False", which bool.Parse in OnFromXml reads back.
            xObject.Add(new XAttribute("IsExclude", IsExclude.ToString()));
            xObject.Add(new XAttribute("IsWorkInSummer", IsWorkInSummer.ToString()));
            xObject.Add(new XAttribute("IsWorkInWinter", IsWorkInWinter.ToString()));

            if (EquipSystemNumber != null)
            {
                xObject.Add(new XAttribute("EquipSystemNumber", EquipSystemNumber.Value.ToString()));
            }

            if (Events != null)
            {
                xObject.Add(new XAttribute("Events", Events));
            }

            if (AnalysisSettingsTuple != null)
            {
                xObject.Add(AnalysisSettingsTuple.ToXml("AnalysisSettingsTuple"));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttribute;

            if ((xAttribute = xObject.Attribute("Id")) != null)
            {
                Id = int.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("NodeId")) != null)
            {
                // Node and Scheme use the collection indexer with no fallback, unlike NodeEquipId
                // below.
                Node = Data.Nodes[int.Parse(xAttribute.Value)];
            }

            if ((xAttribute = xObject.Attribute("SchemeId")) != null)
            {
                Scheme = Data.Schemes[int.Parse(xAttribute.Value)];
            }

            if ((xAttribute = xObject.Attribute("NodeEquipId")) != null)
            {
                // An equipment id that is not in Data.NodeEquips leaves NodeEquip null instead of
                // failing, so FullName falls back to the no-equipment form.
                NodeEquip = Data.NodeEquips.TryGetValue(int.Parse(xAttribute.Value), out var value) ? value : null;
            }

            if ((xAttribute = xObject.Attribute("Name")) != null)
            {
                Name = xAttribute.Value;
            }

            if ((xAttribute = xObject.Attribute("Note")) != null)
            {
                Note = xAttribute.Value;
            }

            // TimeStart is the only required attribute; if it is absent, Attribute returns null
            // and reading Value throws NullReferenceException.
            TimeStart = DateTime.ParseExact(xObject.Attribute("TimeStart").Value, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            if ((xAttribute = xObject.Attribute("TimeEnd")) != null)
            {
                TimeEnd = DateTime.ParseExact(xAttribute.Value, "dd.MM.yyyy HH:mm:ss",
                    System.Globalization.CultureInfo.InvariantCulture);
            }

            if ((xAttribute = xObject.Attribute("IsExclude")) != null)
            {
                IsExclude = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("IsWorkInSummer")) != null)
            {
                IsWorkInSummer = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("IsWorkInWinter")) != null)
            {
                IsWorkInWinter = bool.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("EquipSystemNumber")) != null)
            {
                EquipSystemNumber = int.Parse(xAttribute.Value);
            }

            if ((xAttribute = xObject.Attribute("Events")) != null)
            {
                Events = xAttribute.Value;
            }

            // This must stay after the SchemeId step because it reads Scheme.SchemeInfo; an
            // element without SchemeId leaves Scheme null here.
            if (xObject.TryGetElement("AnalysisSettingsTuple", out var xAnalysisSettingsTuple))
            {
                AnalysisSettingsTuple = AnalysisSettingsTuple.FromXml(Scheme.SchemeInfo, xAnalysisSettingsTuple);
            }
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            // Callers must pass this dictionary as the first cache element; any other type throws
            // InvalidCastException and an empty caches array throws IndexOutOfRangeException.
            Dictionary<DbMeasureScheme, DbMeasureSchemeAnalysisSetting[]> analysisSettingsDictionary = (Dictionary<DbMeasureScheme, DbMeasureSchemeAnalysisSetting[]>)caches[0];

            DbMeasureScheme dbObject = (DbMeasureScheme)obj;

            Id = dbObject.Id;
            Node = (ExternalNode)Data.UpdateObject(dbObject.NodeId);

            if (dbObject.NodeEquipId != null)
            {
                // A row with no equipment reference leaves NodeEquip at whatever it held before,
                // null for a new object.
                NodeEquip = Data.NodeEquips[dbObject.NodeEquipId.Id];
            }

            if (dbObject.SchemeId != null)
            {
                Scheme = Data.Schemes[dbObject.SchemeId.Id];
            }

            Name = dbObject.Name;
            TimeStart = dbObject.TimeStart;
            TimeEnd = dbObject.TimeEnd;
            IsExclude = dbObject.IsExclude;
            IsWorkInSummer = dbObject.IsWorkInSummer;
            IsWorkInWinter = dbObject.IsWorkInWinter;
            EquipSystemNumber = dbObject.EquipSystemNumber;
            Note = dbObject.Note;
            Events = dbObject.Events;

            // A missing scheme sets Error and skips the settings entirely, so
            // AnalysisSettingsTuple keeps its previous value.
            if (Scheme == null)
            {
                Error = ErrorEnum.MeasureSchemeNotFound;
            }
            else if (analysisSettingsDictionary.TryGetValue(dbObject, out var analysisSettings))
            {
                // Scheme.SchemeInfo is read only when Scheme was found.
                AnalysisSettingsTuple = AnalysisSettingsTuple.FromDb(Scheme.SchemeInfo, analysisSettings);
            }
            else
            {
                // A row with no entry in the settings dictionary still gets a tuple, built by
                // FromDb from the scheme info with null settings.
                AnalysisSettingsTuple = AnalysisSettingsTuple.FromDb(Scheme.SchemeInfo, null);
            }
        }
    }
}
