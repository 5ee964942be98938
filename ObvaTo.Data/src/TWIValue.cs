/*
 * Holds a temperature threshold and a mass-flow threshold, each optional, together with their
 * measure units. ToString and Parse store the value as one XML element whose attributes appear
 * only for set values, with numbers in invariant culture and units as the integer of their Type.
 * ConvertToMeasureUnit produces a copy expressed in other units.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class TWIValue
    {
        public const string XName = "TWIValue";

        public TWIValue()
        {
        }

        /// <summary>
        /// The enum units are resolved to MeasureUnitInfo objects through
        /// MeasureUnitHelper.FindMeasureUnit.
        /// </summary>
        public TWIValue(double? temperature, double? weight, MeasureUnitTypeEnum temperatureMeasureUnit, MeasureUnitTypeEnum weightMeasureUnit)
        {
            this.Temperature = temperature;
            this.Weight = weight;
            this.TemperatureMeasureUnit = MeasureUnitHelper.FindMeasureUnit(temperatureMeasureUnit, false);
            this.WeightMeasureUnit = MeasureUnitHelper.FindMeasureUnit(weightMeasureUnit, false);
        }

        public double? Temperature { get; set; }
        public double? Weight { get; set; }

        public MeasureUnitInfo TemperatureMeasureUnit { get; set; }
        public MeasureUnitInfo WeightMeasureUnit { get; set; }

        public TWIValue ConvertToMeasureUnit(MeasureUnitInfo temperatureMeasureUnit, MeasureUnitInfo weightMeasureUnit)
        {
            // Null is returned when either source unit is missing, even if the matching value is
            // null and needs no conversion.
            if (TemperatureMeasureUnit == null)
            {
                return null;
            }

            if (WeightMeasureUnit == null)
            {
                return null;
            }

            var ret = new TWIValue()
            {
                TemperatureMeasureUnit = temperatureMeasureUnit,
                WeightMeasureUnit = weightMeasureUnit,
            };

            // Only set values are converted. An unset value stays null in the copy, which still
            // carries both target units.
            if (this.Temperature != null)
            {
                ret.Temperature = MeasureUnitHelper.Convert(this.Temperature.Value, this.TemperatureMeasureUnit, temperatureMeasureUnit);
            }

            if (this.Weight != null)
            {
                ret.Weight = MeasureUnitHelper.Convert(this.Weight.Value, this.WeightMeasureUnit, weightMeasureUnit);
            }

            return ret;
        }

        public override string ToString()
        {
            XElement xValue = new XElement(XName);

            if (this.Temperature != null)
            {
                // Invariant culture keeps the decimal point fixed, so 70.5 is written as "70.5"
                // under any locale and Parse reads it back the same way.
                xValue.Add(new XAttribute(nameof(this.Temperature), this.Temperature.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (this.Weight != null)
            {
                xValue.Add(new XAttribute(nameof(this.Weight), this.Weight.Value.ToString(CultureInfo.InvariantCulture)));
            }

            if (this.TemperatureMeasureUnit != null)
            {
                // Units are stored as the integer value of their Type. For a Temperature of 70
                // alone with a unit, the element holds just the Temperature and
                // TemperatureMeasureUnit attributes.
                xValue.Add(new XAttribute(nameof(this.TemperatureMeasureUnit), ((int)this.TemperatureMeasureUnit.Type).ToString(CultureInfo.InvariantCulture)));
            }

            if (this.WeightMeasureUnit != null)
            {
                xValue.Add(new XAttribute(nameof(this.WeightMeasureUnit), ((int)this.WeightMeasureUnit.Type).ToString(CultureInfo.InvariantCulture)));
            }

            return xValue.ToString();
        }

        public static TWIValue Parse(string value)
        {
            XElement xValue = XElement.Parse(value);

            // A root other than XName throws ArgumentException; malformed XML or malformed numbers
            // throw from XElement.Parse, double.Parse or int.Parse.
            if (xValue.Name != XName)
            {
                throw new ArgumentException(xValue.Name.LocalName);
            }

            TWIValue twiValue = new TWIValue();

            // Each attribute is read only when TryGetAttributeValue reports it, so a missing
            // attribute leaves its property null.
            if (xValue.TryGetAttributeValue(nameof(twiValue.Temperature), out string str))
            {
                twiValue.Temperature = double.Parse(str, CultureInfo.InvariantCulture);
            }

            if (xValue.TryGetAttributeValue(nameof(twiValue.Weight), out str))
            {
                twiValue.Weight = double.Parse(str, CultureInfo.InvariantCulture);
            }

            if (xValue.TryGetAttributeValue(nameof(twiValue.TemperatureMeasureUnit), out str))
            {
                twiValue.TemperatureMeasureUnit = MeasureUnitHelper.FindMeasureUnit(int.Parse(str, CultureInfo.InvariantCulture), false);
            }

            if (xValue.TryGetAttributeValue(nameof(twiValue.WeightMeasureUnit), out str))
            {
                twiValue.WeightMeasureUnit = MeasureUnitHelper.FindMeasureUnit(int.Parse(str, CultureInfo.InvariantCulture), false);
            }

            return twiValue;
        }
    }
}
