/*
 * Maps a measure scheme's contract data between typed properties and "Contract."-prefixed string
 * properties. OnLoad parses every key that is present and leaves absent ones at their current
 * values. OnSave rebuilds the dictionary from scratch, so only non-null numbers, a non-null Number
 * and non-blank formulas are written. Because the scope is built to remove keys it no longer
 * writes, setting a property to null and saving deletes its stored value.
 */
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemePropertiesContract : MeasureSchemePropertiesScope
    {
        public const string Prefix = "Contract";

        public string Number { get; set; }

        public double? ThermalPowerSO { get; set; }
        public double? ThermalPowerSV { get; set; }
        public double? ThermalPowerGVS { get; set; }
        public double? ThermalPowerLosses { get; set; }
        public double? ThermalPowerLossesGVS { get; set; }
        public double? ExpenseVolumeGVS { get; set; }
        public double? TemperatureIndoor { get; set; }

        public string Formula { get; set; }
        public string FormulaSummer { get; set; }

        /// <summary>
        /// Unlike its sibling scopes, this constructor is public, so callers can build an empty
        /// contract and fill it before saving.
        /// </summary>
        public MeasureSchemePropertiesContract(DbMeasureScheme measureScheme)
            : base(measureScheme, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string s;
            if (properties.TryGetValue("Contract.Number", out s))
            {
                // Number is taken exactly as stored, even if empty, whereas the formulas are
                // written back only when they are not blank.
                Number = s;
            }
            if (properties.TryGetValue("Contract.ThermalPowerSO", out s))
            {
                // Numbers are parsed with the invariant culture to match OnSave, so "12.5" reads
                // as 12.5 whatever the machine's locale. An empty or malformed value throws
                // FormatException.
                ThermalPowerSO = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.ThermalPowerSV", out s))
            {
                ThermalPowerSV = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.ThermalPowerGVS", out s))
            {
                ThermalPowerGVS = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.ThermalPowerLosses", out s))
            {
                ThermalPowerLosses = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.ThermalPowerLossesGVS", out s))
            {
                ThermalPowerLossesGVS = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.ExpenseVolumeGVS", out s))
            {
                ExpenseVolumeGVS = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.TemperatureIndoor", out s))
            {
                TemperatureIndoor = double.Parse(s, CultureInfo.InvariantCulture);
            }
            if (properties.TryGetValue("Contract.Formula", out s))
            {
                Formula = s;
            }
            if (properties.TryGetValue("Contract.FormulaSummer", out s))
            {
                FormulaSummer = s;
            }
            // The same dictionary is still passed on to the base handler after the contract fields
            // are filled.
            base.OnLoad(properties);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing the copy drops every key the base Save handed in, so the result holds
            // exactly the contract fields that are set now.
            properties.Clear();
            if (Number != null)
                properties["Contract.Number"] = Number;
            if (ThermalPowerSO != null)
                properties["Contract.ThermalPowerSO"] = ThermalPowerSO.Value.ToString(CultureInfo.InvariantCulture);
            if (ThermalPowerSV != null)
                properties["Contract.ThermalPowerSV"] = ThermalPowerSV.Value.ToString(CultureInfo.InvariantCulture);
            if (ThermalPowerGVS != null)
                properties["Contract.ThermalPowerGVS"] = ThermalPowerGVS.Value.ToString(CultureInfo.InvariantCulture);
            if (ThermalPowerLosses != null)
                properties["Contract.ThermalPowerLosses"] = ThermalPowerLosses.Value.ToString(CultureInfo.InvariantCulture);
            if (ThermalPowerLossesGVS != null)
                properties["Contract.ThermalPowerLossesGVS"] = ThermalPowerLossesGVS.Value.ToString(CultureInfo.InvariantCulture);
            if (ExpenseVolumeGVS != null)
                properties["Contract.ExpenseVolumeGVS"] = ExpenseVolumeGVS.Value.ToString(CultureInfo.InvariantCulture);
            if (TemperatureIndoor != null)
                properties["Contract.TemperatureIndoor"] = TemperatureIndoor.Value.ToString(CultureInfo.InvariantCulture);
            // Blank formulas are left out, so a formula set to whitespace is removed from storage
            // on save rather than kept.
            if (!StringHelper.IsNullOrWhiteSpace(Formula))
                properties["Contract.Formula"] = Formula;
            if (!StringHelper.IsNullOrWhiteSpace(FormulaSummer))
                properties["Contract.FormulaSummer"] = FormulaSummer;

            return true;
        }

        public static MeasureSchemePropertiesContract FromDb(Session session, DbMeasureScheme MeasureScheme)
        {
            // Loading fills only the keys that exist, so any field without a stored row keeps its
            // initial null.
            var obj = new MeasureSchemePropertiesContract(MeasureScheme);
            obj.Load(session);
            return obj;
        }
    }
}
