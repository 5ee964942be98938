/*
 * Describes a shutdown period as a TimePeriod with two extra string attributes, EventType and
 * EventKind, which are stored in XML exactly as held. The OnOffType and OnOffKind properties
 * translate those strings to and from enums. The constructor taking an on/off record lets the base
 * copy the period and then uses those properties to fill the strings. OnFromXml and ToXml call the
 * base first and then handle the two attributes.
 */
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Информация о периоде отключения/включения
    /// </summary>
    /// <remarks>
    /// Период выключения
    /// </remarks>
    public class ShutdownPeriod : TimePeriod
    {
        public ShutdownPeriod() : base()
        {
        }

        public ShutdownPeriod(XElement xElement)
        {
            OnFromXml(xElement);
        }

        public ShutdownPeriod(MeasureSchemeOnOffRecord onOffRecord) : base(onOffRecord)
        {
            OnOffType = onOffRecord.OnOffType;
            OnOffKind = onOffRecord.OnOffKind;
        }

        #region tPERIOD
        /// <summary>
        /// The wrappers match only the lowercase strings emergency, plan, requested, part and full.
        /// Matching is case-sensitive, so any other spelling reads as NotDefined.
        /// </summary>
        public string EventType; // Plan Emergency Requested
        public string EventKind; // Part Full
        #endregion

        #region Convertion
        public override void OnFromXml(XElement xElement)
        {
            base.OnFromXml(xElement);

            // A missing attribute resets the field to null rather than keeping an earlier value.
            EventType = xElement.TryGetAttributeValue("EventType", out string str) ? str : null;
            EventKind = xElement.TryGetAttributeValue("EventKind", out str) ? str : null;
        }

        public override XElement ToXml(XElement xElement)
        {
            base.ToXml(xElement);
            // Only null fields are omitted. An empty string, which the setters store for
            // NotDefined, is still written as an empty attribute.
            if (EventType != null)
            {
                xElement.Add(new XAttribute("EventType", EventType));
            }
            if (EventKind != null)
            {
                xElement.Add(new XAttribute("EventKind", EventKind));
            }
            return xElement;
        }

        /// <summary>
        /// Uses the same mapping as the OnOffType getter.
        /// </summary>
        public OnOffTypeEnum GetOnOffType()
        {
            return EventType switch
            {
                "emergency" => OnOffTypeEnum.Emergency,
                "plan" => OnOffTypeEnum.Plan,
                "requested" => OnOffTypeEnum.Requested,
                _ => OnOffTypeEnum.NotDefined,
            };
        }

        #region Wrap

        public OnOffKindEnum OnOffKind
        {
            get
            {
                return EventKind switch
                {
                    "part" => OnOffKindEnum.Partial,
                    "full" => OnOffKindEnum.Full,
                    _ => OnOffKindEnum.NotDefined,
                };
            }
            set
            {
                switch (value)
                {
                    case OnOffKindEnum.Partial:
                        EventKind = "part";
                        break;
                    case OnOffKindEnum.Full:
                        EventKind = "full";
                        break;
                    // Any other kind, NotDefined included, stores an empty string, which the
                    // getter maps back to NotDefined. Setting Partial stores "part", and reading
                    // it gives Partial again.
                    default:
                        EventKind = string.Empty;
                        break;
                }
            }
        }

        public OnOffTypeEnum OnOffType
        {
            get
            {
                return EventType switch
                {
                    "emergency" => OnOffTypeEnum.Emergency,
                    "plan" => OnOffTypeEnum.Plan,
                    "requested" => OnOffTypeEnum.Requested,
                    _ => OnOffTypeEnum.NotDefined,
                };
            }
            set
            {
                switch (value)
                {
                    case OnOffTypeEnum.Emergency:
                        EventType = "emergency";
                        break;
                    case OnOffTypeEnum.Plan:
                        EventType = "plan";
                        break;
                    case OnOffTypeEnum.Requested:
                        EventType = "requested";
                        break;
                    // Unmatched values store an empty string, which reads back as NotDefined.
                    default:
                        EventType = string.Empty;
                        break;
                }
            }
        }

        #endregion
        #endregion
    }
}
