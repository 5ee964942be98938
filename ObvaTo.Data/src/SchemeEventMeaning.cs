/*
 * Identifies an event by a common event and the scope it applies to: the whole scheme, a system
 * type or a channel. It can be built directly, from XML, from a system message code or from a
 * database record. It is written back to XML, and to a database record through the same nullable
 * fields. Equality, hashing and the Name text all combine the common event with the scope, and
 * ordering compares the display text.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class SchemeEventMeaning : IComparable
    {
        public CommonEvent CommonEvent { get; private set; }
        public SchemeEventScope Scope { get; private set; }
        public string Name => ToString();

        public SchemeEventMeaning(CommonEvent commonEvent, SchemeEventScope scope)
        {
            // Both parts are required, since GetHashCode dereferences both without checks.
            CommonEvent = commonEvent ?? throw new ArgumentNullException("commonEvent");
            Scope = scope ?? throw new ArgumentNullException("scope");
        }

        /// <summary>
        /// These shortcuts look the event up by type and wrap the chosen scope: none for the whole
        /// scheme, a system type, or a channel.
        /// </summary>
        public SchemeEventMeaning(CommonEventTypeEnum commonEvent)
            : this(CommonEventHelper.Events[commonEvent], new SchemeEventScope()) { }

        public SchemeEventMeaning(CommonEventTypeEnum commonEvent, SchemeSystemTypeEnum systemType)
            : this(CommonEventHelper.Events[commonEvent], new SchemeEventScope(systemType)) { }

        public SchemeEventMeaning(CommonEventTypeEnum commonEvent, SchemeChannelKey channel)
            : this(CommonEventHelper.Events[commonEvent], new SchemeEventScope(channel)) { }

        #region Equals and hash methods

        public override string ToString()
        {
            // Scope comes first, so sorting by this text groups events by scope before event.
            return string.Format("{0}: {1}",
                Scope,
                CommonEvent);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            return object.Equals(CommonEvent, ((SchemeEventMeaning)obj).CommonEvent) && object.Equals(Scope, ((SchemeEventMeaning)obj).Scope);
        }

        public override int GetHashCode()
        {
            return CommonEvent.GetHashCode() ^ Scope.GetHashCode();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Сериализует экземпляр класса SchemeEventMeaning
        /// </summary>
        /// <returns></returns>
        public XElement ToXml(string xName)
        {
            XElement xObject = new XElement(xName);

            xObject.Add(CommonEvent.ToXml("CommonEvent"));
            xObject.Add(Scope.ToXml("Scope"));

            return xObject;
        }

        /// <summary>
        /// Десериализует экземпляр класса SchemeEventMeaning
        /// </summary>
        /// <param name="xObject"></param>
        /// <returns></returns>
        public static SchemeEventMeaning FromXml(XElement xObject)
        {
            var commonEvent = CommonEvent.FromXml(xObject.Element("CommonEvent"));
            // A null common event yields null, which the collection loader skips.
            if (commonEvent == null) return null;

            return new SchemeEventMeaning(commonEvent, SchemeEventScope.FromXml(xObject.Element("Scope")));
        }

        #endregion

        public static SchemeEventMeaning FromCode(ISystemMessageCode code)
        {
            // Codes without a known common event give null rather than an exception.
            if (!CommonEventHelper.Events.TryGetValue((CommonEventTypeEnum)code.Code, out var commonEvent))
            {
                return null;
            }

            var scope = new SchemeEventScope();
            // A missing system type becomes the enum value for zero. A channel with no number
            // defaults to number 1 and to not excluded.
            scope.SystemType = (SchemeSystemTypeEnum)code.ScopeSystemType.GetValueOrDefault();
            if (code.ScopeChannelType.HasValue)
            {
                scope.Channel = new SchemeChannelKey((SchemeChannelTypeEnum)code.ScopeChannelType.Value, code.ScopeChannelNumber.GetValueOrDefault(1), code.ScopeChannelIsExclude.GetValueOrDefault());
            }

            return new SchemeEventMeaning(commonEvent, scope);
        }

        public static SchemeEventMeaning FromDb(ISchemeEventMeaning db)
        {
            if (!CommonEventHelper.Events.TryGetValue(db.CommonEvent, out var commonEvent))
            {
                return null;
            }

            var scope = new SchemeEventScope();
            // Same mapping as FromCode: an absent system type is cast from zero, the channel
            // number defaults to 1, and exclusion defaults to false.
            scope.SystemType = (SchemeSystemTypeEnum)db.ScopeSystemType.GetValueOrDefault();
            if (db.ScopeChannelType.HasValue)
            {
                scope.Channel = new SchemeChannelKey((SchemeChannelTypeEnum)db.ScopeChannelType.Value, db.ScopeChannelNumber.GetValueOrDefault(1), db.ScopeChannelIsExclude.GetValueOrDefault());
            }

            return new SchemeEventMeaning(commonEvent, scope);
        }

        public void ToDb(ISchemeEventMeaning db)
        {
            db.CommonEvent = CommonEvent.Type;
            // None is stored as null, and all three channel fields are null when there is no
            // channel, so a scheme-wide scope leaves only CommonEvent set.
            db.ScopeSystemType = (Scope.SystemType == SchemeSystemTypeEnum.None) ? null : (short?)Scope.SystemType;
            db.ScopeChannelType = (Scope.Channel != null) ? (byte?)Scope.Channel.ChannelType : null;
            db.ScopeChannelNumber = (Scope.Channel != null) ? (byte?)Scope.Channel.Number : null;
            db.ScopeChannelIsExclude = Scope.Channel?.IsExclude;
        }

        public int CompareTo(object obj)
        {
            // Null or any object that is not an event meaning compares as greater than this
            // instance.
            if (!(obj is SchemeEventMeaning that)) return -1;

            // Orders by a culture-sensitive comparison of the "scope: event" texts, not by event
            // codes.
            return string.Compare(ToString(), that.ToString());
        }
    }
}
