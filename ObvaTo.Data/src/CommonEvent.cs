/*
 * Describes one general event kind, identified by its CommonEventTypeEnum value. From its group
 * type it works out which archive data to poll, whether the electronic journal is worth analysing,
 * and which measure-unit groups bound the chart. Instances are created through the internal
 * constructor, as CommonEventHelper does once per attributed enum value, and are linked
 * parent-to-child through Childs and Parent. Equality and hashing use Type alone, so two instances
 * with the same Type are equal whatever their other fields hold. ToXml stores only the numeric
 * Type, and FromXml maps it back to the shared instance in CommonEventHelper.Events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Событие
    /// </summary>
    public class CommonEvent
    {
        /// <summary>
        /// Тип события
        /// </summary>
        public CommonEventTypeEnum Type { get; private set; }

        /// <summary>
        /// Тип группы событий
        /// </summary>
        public CommonEventGroupTypeEnum EventGroupType { get; private set; }

        /// <summary>
        /// Тип источника событий
        /// </summary>
        public CommonEventSourceTypeEnum SourceType { get; private set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Children that name this event as their parent, appended by CommonEventHelper while it
        /// builds the event table; the constructor always allocates the list, so it is never null.
        /// </summary>
        public List<CommonEvent> Childs { get; private set; }

        /// <summary>
        /// Осносное если событие является дочерним, иначе пусто
        /// </summary>
        public CommonEvent Parent { get; internal set; }

        /// <summary>
        /// Тип выхода за границу, только для крайних событий (Hi, Lo).
        /// </summary>
        public CommonEventOutOfRangeTypeEnum OutOfRangeType { get; internal set; }

        /// <summary>
        /// Тип параметра измерения
        /// </summary>
        public CommonEventMeasureParamTypeEnum MeasureParamType { get; internal set; }

        /// <summary>
        /// Тип датчика (Galleza может определять этот тип автоматически в зависимости от типа оборудования и номера канала)
        /// </summary>
        public SensorTypeEnum SensorType { get; internal set; }

        #region Event Groups
        /// <summary>
        /// First child whose OutOfRangeType is Hi, or null when there is none; Lo does the same for
        /// Lo, and if several children share a range type only the first in Childs is returned.
        /// </summary>
        public CommonEvent Hi { get { return Childs.FirstOrDefault(it => it.OutOfRangeType == CommonEventOutOfRangeTypeEnum.Hi); } }
        public CommonEvent Lo { get { return Childs.FirstOrDefault(it => it.OutOfRangeType == CommonEventOutOfRangeTypeEnum.Lo); } }
        #endregion

        #region Virtual Properties

        /// <summary>
        /// Архивные данные, эти данные нужно запросить в первую очередь перед анализом электронного журнала на основании известных нам событий 
        /// </summary>
        public PollDataTypeEnum PollDataForAnalyse
        {
            get
            {
                // Set-point and leak groups need hour archives, daily groups need day archives,
                // and balance, sign, bad-data and season groups need all archives; any group not
                // listed gets None and so triggers no archive request.
                switch (EventGroupType)
                {
                    case CommonEventGroupTypeEnum.OutOfSetPoint:
                    case CommonEventGroupTypeEnum.Leak:
                    case CommonEventGroupTypeEnum.InSetPoint:
                        return PollDataTypeEnum.ArchiveHour;

                    case CommonEventGroupTypeEnum.OutOfSetPointDay:
                    case CommonEventGroupTypeEnum.OutOfTemperatureGraph:
                    case CommonEventGroupTypeEnum.OutOfAvgDay:
                    case CommonEventGroupTypeEnum.Discharge:
                    case CommonEventGroupTypeEnum.InSetPointDay:
                    case CommonEventGroupTypeEnum.NullMass:
                        return PollDataTypeEnum.ArchiveDay;

                    case CommonEventGroupTypeEnum.ReverseMoreDirect:
                    case CommonEventGroupTypeEnum.NotBalance:
                    case CommonEventGroupTypeEnum.MinusAnyChannel:
                    case CommonEventGroupTypeEnum.Minus:
                    case CommonEventGroupTypeEnum.BadData:
                    case CommonEventGroupTypeEnum.Season:
                        return PollDataTypeEnum.All_Archives;

                    default:
                        return PollDataTypeEnum.None;
                }
            }
        }

        /// <summary>
        /// Имеет ли смысл анализировать электронный журнал по данному событию
        /// </summary>
        public bool IsForAnalyze
        {
            get
            {
                // This list is not the same as the one in PollDataForAnalyse:
                // OutOfTemperatureGraph and Season have an archive kind there but return false
                // here.
                switch (EventGroupType)
                {
                    case CommonEventGroupTypeEnum.OutOfSetPoint:
                    case CommonEventGroupTypeEnum.OutOfSetPointDay:
                    case CommonEventGroupTypeEnum.ReverseMoreDirect:
                    case CommonEventGroupTypeEnum.NotBalance:
                    case CommonEventGroupTypeEnum.MinusAnyChannel:
                    case CommonEventGroupTypeEnum.Minus:
                    case CommonEventGroupTypeEnum.BadData:
                    case CommonEventGroupTypeEnum.OutOfAvgDay:
                    case CommonEventGroupTypeEnum.Leak:
                    case CommonEventGroupTypeEnum.Discharge:
                    case CommonEventGroupTypeEnum.InSetPoint:
                    case CommonEventGroupTypeEnum.InSetPointDay:
                    case CommonEventGroupTypeEnum.NullMass:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Группы единиц исчисления, для которых нужно ограничить график при анализе
        /// </summary>
        public HashSet<MeasureUnitGroupTypeEnum> MeasureUnitGroupsForAnalyse
        {
            get
            {
                // A new set is built on every read, so a caller can change the result without
                // affecting the event or later reads.
                HashSet<MeasureUnitGroupTypeEnum> res = new HashSet<MeasureUnitGroupTypeEnum>();

                switch (EventGroupType)
                {
                    case CommonEventGroupTypeEnum.BadData:
                        // BadData covers every unit group that MeasureUnitHelper has as a key.
                        res.AddRange(MeasureUnitHelper.MeasureUnitGroups.Keys);
                        break;
                    case CommonEventGroupTypeEnum.Leak:
                    case CommonEventGroupTypeEnum.Discharge:
                        res.Add(MeasureUnitGroupTypeEnum.Weight);
                        res.Add(MeasureUnitGroupTypeEnum.Volume);
                        break;
                    case CommonEventGroupTypeEnum.NullMass:
                        res.Add(MeasureUnitGroupTypeEnum.Temperature);
                        res.Add(MeasureUnitGroupTypeEnum.Weight);
                        break;
                    default:
                        // Other groups take the single unit group that matches MeasureParamType.
                        // When the parameter has no mapping the helper returns None and the set
                        // stays empty. Example: MeasureParamType Volume or VolumeStandart both
                        // give the set {Volume}.
                        var muGroupType = CommonEventHelper.GetMeasureUnitGroupType(MeasureParamType);
                        if (muGroupType != MeasureUnitGroupTypeEnum.None) res.Add(muGroupType);
                        break;
                }

                return res;
            }
        }
        #endregion

        /// <summary>
        /// Sets group and source and allocates Childs; Type is set by the internal overload, and
        /// Name and the remaining fields are filled in afterwards by CommonEventHelper.
        /// </summary>
        private CommonEvent(CommonEventGroupTypeEnum eventGroupType, CommonEventSourceTypeEnum sourceType)
        {
            EventGroupType = eventGroupType;
            SourceType = sourceType;

            Childs = new List<CommonEvent>();
        }

        /// <summary>
        /// Internal, so events are created only within this assembly; despite its name, the
        /// eventType parameter carries the group type.
        /// </summary>
        internal CommonEvent(CommonEventTypeEnum type, CommonEventGroupTypeEnum eventType, CommonEventSourceTypeEnum sourceType) : this (eventType, sourceType)
        {
            Type = type;
        }

        public override string ToString()
        {
            // Returns Name, which stays null for an event whose Name was never assigned.
            return Name;
        }

        public override int GetHashCode()
        {
            // Hashes by Type only, which matches Equals, so events behave consistently as keys in
            // hash sets and dictionaries.
            return Type.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Requires exactly the same runtime type, not just any object derived from
            // CommonEvent.
            if (obj == null || GetType() != obj.GetType()) { return false; }

            CommonEvent other = ((CommonEvent)obj);

            return object.Equals(Type, other.Type);
        }

        public XElement ToXml(string xName)
        {
            XElement res = new XElement(xName);

            // Only the integer value of Type is written; every other field is recovered from
            // CommonEventHelper.Events when the element is read back.
            res.Add(new XAttribute("Type", (int)Type));

            return res;
        }

        public static CommonEvent FromXml(XElement xObject)
        {
            CommonEvent res;

            // Parses the Type attribute as an int and looks up the shared instance. A value with
            // no entry leaves res null, while a missing attribute or non-numeric text throws.
            CommonEventHelper.Events.TryGetValue((CommonEventTypeEnum)int.Parse(xObject.Attribute("Type").Value), out res);

            return res;
        }
    }
}
