/*
 * Works out, for each equipment event, how a measurement scheme uses it and which meanings (notes)
 * attach to it, and writes these definitions to XML. LoadFromDb reads the scheme's stored event
 * rows and their meanings through the scheme's session. It then walks every event of each used
 * event group and merges the stored settings with default meanings from SchemeHelper. It returns a
 * dictionary keyed by EquipEvent, whose values the static ToXml can serialize as a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class SchemeEventDef
    {
        public EquipEvent EquipEvent { get; private set; }
        public EventUsingEnum Using { get; private set; }
        public List<SchemeEventMeaning> Events { get; private set; }

        public SchemeEventDef(EquipEvent equipEvent)
        {
            EquipEvent = equipEvent;

            // Events starts empty and is filled by LoadFromDb. Using stays at the enum's default
            // value unless a stored row sets it.
            Events = new List<SchemeEventMeaning>();
        }

        public XElement ToXml(bool includeEvents)
        {
            var xEquipEvent = new XElement("SchemeEvent");

            // The group is written by name and Using as its byte value, so reading the XML back
            // relies on the same numbering of EventUsingEnum.
            xEquipEvent.Add(new XElement("EquipEvent",
                new XAttribute("Group", EquipEvent.Group.Name),
                new XAttribute("Number", EquipEvent.Number),
                new XAttribute("Using", (byte)Using)));
                

            // Without includeEvents only the event identity and usage are written, with no Events
            // element.
            if (includeEvents)
            {
                xEquipEvent.Add(new XElement("Events",
                    Events.Select((it) => it.ToXml("Event"))));
            }

            return xEquipEvent;
        }

        public static XElement ToXml(IEnumerable<SchemeEventDef> schemeEvents, bool includeEvents)
        {
            var xSchemeEvents = new XElement("SchemeEvents");

            // Ordering uses EquipEvent's default comparer, so element order follows EquipEvent
            // ordering rather than the order of the input sequence.
            foreach (var it in schemeEvents.OrderBy((it) => it.EquipEvent))
            {
                xSchemeEvents.Add(it.ToXml(includeEvents));
            }

            return xSchemeEvents;
        }

        public static Dictionary<EquipEvent, SchemeEventDef> LoadFromDb(DbMeasureScheme measureScheme,
            HashSet<EquipEventGroup> usedEquipEventGroups, List<MeasureSchemeParamInfo> measureSchemeParams)
        {
            var rs = new Dictionary<EquipEvent, SchemeEventDef>();

            var dbMeasureSchemeEvents = measureScheme.Session.Query<DbMeasureSchemeEvent>()
                .Where((it) => it.MeasureSchemeId == measureScheme)
                .ToArray();

            //Существующие в БД состояния и примечания к измерениям
            Dictionary<DbMeasureSchemeEvent, DbMeasureSchemeEventMeaning[]> existsSchemeEventMeanings = null;

            // Meanings are loaded only for rows flagged HasMeaning, in one query for all of them,
            // and then grouped by their event row. With no such rows the map stays null, which the
            // later lookup checks for.
            var dbHasMeaningMeasureSchemeEvents = dbMeasureSchemeEvents.Where((it) => it.HasMeaning).ToArray();
            if (dbHasMeaningMeasureSchemeEvents.Length > 0)
            {
                existsSchemeEventMeanings = measureScheme.Session.Query<DbMeasureSchemeEventMeaning>()
                    .Where((it) => dbHasMeaningMeasureSchemeEvents.Contains(it.MeasureSchemeEventId))
                    .ToArray()
                    .GroupBy((it) => it.MeasureSchemeEventId)
                    .ToDictionary((it) => it.Key, (it) => it.ToArray());
            }

            // For each group, the stored rows of that group are keyed by Code, so two rows with
            // the same Code in one group make ToDictionary throw.
            foreach (var equipEventGroup in usedEquipEventGroups)
            {
                // словарь с состояниями базовой схемы
                var baseMeasureScheme = dbMeasureSchemeEvents
                    .Where((it) => it.EventGroup == equipEventGroup.Name)
                    .ToDictionary((it) => it.Code);

                foreach (EquipEvent ee in equipEventGroup.EquipEvents.Values)
                {
                    var schemeEvent = new SchemeEventDef(ee);

                    // если в базовой схеме такое состояние отсутсвует 
                    // то используем состояние по умолчанию (Configurable = false)
                    DbMeasureSchemeEvent dbEvent;
                    // Code is a short, so the event number is narrowed to match the key. An event
                    // without a stored row keeps the default Using.
                    if (baseMeasureScheme.TryGetValue((short)ee.Number, out dbEvent))
                    {
                        // An event stored as NotUse is skipped entirely, so it is absent from the
                        // returned dictionary.
                        schemeEvent.Using = (EventUsingEnum)dbEvent.Using;
                        // если состояние базовой схемы помечено как не исп. отключаем данное состояние
                        if (schemeEvent.Using == EventUsingEnum.NotUse)
                            continue;

                        // если разрешено создание примечания (Meaning)
                        // и в схеме существует состояние и примечание для его измерения
                        // то подставляем свое примечание 
                        DbMeasureSchemeEventMeaning[] dbEventMeanings;
                        // Stored meanings are used only for customizable events that have stored
                        // meaning rows. A customizable event without such rows ends up with an
                        // empty Events list.
                        if (ee.IsCustomMeanings && existsSchemeEventMeanings != null 
                            && existsSchemeEventMeanings.TryGetValue(dbEvent, out dbEventMeanings))
                        {
                            foreach (var nextDbEventMeaning in dbEventMeanings)
                            {
                                // такое примечание отсутствует в схеме если 
                                // у состояния не включен хотя бы один базовый примечание
                                var meaning = SchemeEventMeaning.FromDb(nextDbEventMeaning);

                                // FromDb can yield null for a row, and such rows are not added.
                                if (meaning != null)
                                    schemeEvent.Events.Add(meaning);

                            }
                        }
                    }
                    
                    // если данное состояние не настраивается, то добавляем примечания по-умолчанию
                    if (!ee.IsCustomMeanings)
                        schemeEvent.Events.AddRange(SchemeHelper.GetBaseSchemeEventMeanings(ee, measureSchemeParams));                    

                    // Before this point, events that are not customizable receive the base
                    // meanings computed from the scheme parameters, whether or not a stored row
                    // exists.
                    rs[ee] = schemeEvent;
                }
            }

            return rs;
        }
    }
}
