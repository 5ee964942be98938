/*
 * Holds five boolean switches for presenting measure-scheme values: three about using refill in
 * thermal energy, weight and volume, and two about replacing temperature with an average. The same
 * set is stored as prefixed string properties through Load and Save, as an XML element through
 * ToXml and FromXml, and compared switch by switch in Equals. LoadFromDb picks which stored set
 * applies to a scheme, and Filter narrows a set to the switches a given scheme can use.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MsPresentHandlerProperies
    {
        public const string Prefix = "MsPresentHandler";
        /// <summary>
        /// ТС Тепловая энергия
        /// </summary>
        public bool UseRefillInTsThermalEnergy { get; set; }
        /// <summary>
        /// ТС Масса
        /// </summary>
        public bool UseRefillInTsWeight { get; set; }
        /// <summary>
        /// ТС Объем
        /// </summary>
        public bool UseRefillInTsVolume { get; set; }
        /// <summary>
        /// Заменять нулевую температуру (Подача/Обратка в ТВ) на среднюю
        /// </summary>
        public bool ReplaceWithAverageTemperature { get; set; }
        /// <summary>
        /// ТВ Не заменять нулевую температуру (Подача/Обратка) на среднюю
        /// </summary>
        public bool NotReplaceWithZeroAverageTemperature { get; set; }

        /// <summary>
        /// Each key is the prefix, a dot and the property name; a missing key keeps the current
        /// value, and text other than True or False in any letter case makes bool.Parse throw.
        /// </summary>
        internal void Load(Dictionary<string, string> properties, string prefix)
        {
            if (properties.TryGetValue(prefix + ".UseRefillInTsThermalEnergy", out string res))
            {
                UseRefillInTsThermalEnergy = bool.Parse(res);
            }

            if (properties.TryGetValue(prefix + ".UseRefillInTsWeight", out res))
            {
                UseRefillInTsWeight = bool.Parse(res);
            }

            if (properties.TryGetValue(prefix + ".UseRefillInTsVolume", out res))
            {
                UseRefillInTsVolume = bool.Parse(res);
            }

            if (properties.TryGetValue(prefix + ".ReplaceWithAverageTemperature", out res))
            {
                ReplaceWithAverageTemperature = bool.Parse(res);
            }

            if (properties.TryGetValue(prefix + ".NotReplaceWithZeroAverageTemperature", out res))
            {
                NotReplaceWithZeroAverageTemperature = bool.Parse(res);
            }
        }

        internal void Save(Dictionary<string, string> properties, string prefix)
        {
            // All five keys are written every time, as True or False from bool.ToString, which
            // Load parses back.
            properties[prefix + ".UseRefillInTsThermalEnergy"] = UseRefillInTsThermalEnergy.ToString();
            properties[prefix + ".UseRefillInTsWeight"] = UseRefillInTsWeight.ToString();
            properties[prefix + ".UseRefillInTsVolume"] = UseRefillInTsVolume.ToString();
            properties[prefix + ".ReplaceWithAverageTemperature"] = ReplaceWithAverageTemperature.ToString();
            properties[prefix + ".NotReplaceWithZeroAverageTemperature"] = NotReplaceWithZeroAverageTemperature.ToString();
        }

        /// <summary>
        /// Resolves the set in order: the scheme's own stored value, then the systemProperties
        /// argument, then the system-wide stored value; the ?? chain reads the system-wide value
        /// from the database only when both earlier ones are null.
        /// </summary>
        public static MsPresentHandlerProperies LoadFromDb(DbMeasureScheme dbMeasureScheme, MsPresentHandlerProperies systemProperties = null)
        {
            return MeasureSchemePropertiesMsPresentHandler.FromDb(dbMeasureScheme.Session, dbMeasureScheme).Value
                ?? systemProperties
                ?? SystemPropertiesMsPresentHandler.FromDb(dbMeasureScheme.Session).Value;
        }

        /// <summary>
        /// Returns a new set in which a switch keeps its value only if the scheme can use it; every
        /// other switch stays false.
        /// </summary>
        public MsPresentHandlerProperies Filter(SchemeInfo scheme)
        {
            var result = new MsPresentHandlerProperies();

            // Refill switches pass through only when the scheme's system type includes the Refill
            // flag, so a scheme without it gets all three as false.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.Refill))
            {
                result.UseRefillInTsThermalEnergy = UseRefillInTsThermalEnergy;
                result.UseRefillInTsWeight = UseRefillInTsWeight;
                result.UseRefillInTsVolume = UseRefillInTsVolume;
            }

            // The two temperature switches need the scheme to have both a temperature and an
            // average temperature, as SchemeHelper decides.
            if (SchemeHelper.HasTemperatureAndTemperatureAverage(scheme))
            {
                result.ReplaceWithAverageTemperature = ReplaceWithAverageTemperature;
                result.NotReplaceWithZeroAverageTemperature = NotReplaceWithZeroAverageTemperature;
            }

            return result;
        }

        public XElement ToXml()
        {
            // XAttribute writes booleans in lower case, which Boolean.Parse in FromXml accepts
            // because it ignores case.
            return new XElement(Prefix, 
                new XAttribute(nameof(UseRefillInTsThermalEnergy), UseRefillInTsThermalEnergy),
                new XAttribute(nameof(UseRefillInTsWeight), UseRefillInTsWeight),
                new XAttribute(nameof(UseRefillInTsVolume), UseRefillInTsVolume),
                new XAttribute(nameof(ReplaceWithAverageTemperature), ReplaceWithAverageTemperature),
                new XAttribute(nameof(NotReplaceWithZeroAverageTemperature), NotReplaceWithZeroAverageTemperature)
                );
        }

        public static MsPresentHandlerProperies FromXml(XElement xObject)
        {
            // Absent attributes leave their switch false, while a present attribute whose text is
            // not true or false throws from Boolean.Parse.
            var obj = new MsPresentHandlerProperies();

            if (xObject.TryGetAttributeValue(nameof(UseRefillInTsThermalEnergy), out string value))
            {
                obj.UseRefillInTsThermalEnergy = Boolean.Parse(value);
            }

            if (xObject.TryGetAttributeValue(nameof(UseRefillInTsWeight), out value))
            {
                obj.UseRefillInTsWeight = Boolean.Parse(value);
            }

            if (xObject.TryGetAttributeValue(nameof(UseRefillInTsVolume), out value))
            {
                obj.UseRefillInTsVolume = Boolean.Parse(value);
            }

            if (xObject.TryGetAttributeValue(nameof(ReplaceWithAverageTemperature), out value))
            {
                obj.ReplaceWithAverageTemperature = Boolean.Parse(value);
            }

            if (xObject.TryGetAttributeValue(nameof(NotReplaceWithZeroAverageTemperature), out value))
            {
                obj.NotReplaceWithZeroAverageTemperature = Boolean.Parse(value);
            }

            return obj;
        }

        public override bool Equals(object? obj)
        {
            // Any argument that is not MsPresentHandlerProperies, including null, compares
            // unequal; otherwise all five switches must match.
            MsPresentHandlerProperies? properties = obj as MsPresentHandlerProperies;

            if (properties == null)
            {
                return false;
            }

            return UseRefillInTsThermalEnergy == properties.UseRefillInTsThermalEnergy
                && UseRefillInTsWeight == properties.UseRefillInTsWeight
                && UseRefillInTsVolume == properties.UseRefillInTsVolume
                && ReplaceWithAverageTemperature == properties.ReplaceWithAverageTemperature
                && NotReplaceWithZeroAverageTemperature == properties.NotReplaceWithZeroAverageTemperature;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
