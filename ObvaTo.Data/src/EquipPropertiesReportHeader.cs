/*
 * Keeps one equipment item's report header fields as strings, stored under keys of the form
 * "ReportProperties.Header." plus the property name. Instances come only from FromDb or FromScope.
 * Each factory constructs a header with every field blank and then calls the base Load overload
 * for its source. OnLoad and OnSave map between these properties and a flat key-value dictionary,
 * so a key's spelling must match on both sides.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class EquipPropertiesReportHeader : EquipPropertiesScope
    {
        public const string Prefix = "ReportProperties.Header";

        /// <summary>
        ///     Потребитель.
        /// </summary>
        public string Consumer { get; set; }

        /// <summary>
        ///     Адрес.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        ///     Договор.
        /// </summary>
        public string Contract { get; set; }

        /// <summary>
        ///     Доп.1.
        /// </summary>
        public string Add1 { get; set; }

        /// <summary>
        ///     Доп.2.
        /// </summary>
        public string Add2 { get; set; }

        /// <summary>
        ///     На улице, температура, `С.
        /// </summary>
        public string Temperature { get; set; }

        /// <summary>
        ///     На улице, давление барометрич., кПа.
        /// </summary>
        public string Pressure { get; set; }

        /// <summary>
        /// Private, so instances are made only by the factories. Every field starts as an empty
        /// string, so a key missing at load time leaves "" rather than null.
        /// </summary>
        private EquipPropertiesReportHeader(DbEquip equip)
            : base(equip, Prefix, true)
        {
            Consumer = "";
            Address = "";
            Contract = "";
            Add1 = "";
            Add2 = "";
            Temperature = "";
            Pressure = "";
        }

        /// <summary>
        /// Only keys that are present overwrite a field, and a missing key keeps the constructor's
        /// empty string. For example, the key "ReportProperties.Header.Consumer" fills Consumer.
        /// </summary>
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue(Prefix + ".Consumer", out string value))
                Consumer = value;

            if (properties.TryGetValue(Prefix + ".Address", out value))
                Address = value;

            if (properties.TryGetValue(Prefix + ".Contract", out value))
                Contract = value;

            if (properties.TryGetValue(Prefix + ".Add1", out value))
                Add1 = value;

            if (properties.TryGetValue(Prefix + ".Add2", out value))
                Add2 = value;

            if (properties.TryGetValue(Prefix + ".Temperature", out value))
                Temperature = value;

            if (properties.TryGetValue(Prefix + ".Pressure", out value))
                Pressure = value;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so a field that is now blank loses its old key
            // instead of keeping a stale value. A field that IsNullOrWhiteSpace rejects is not
            // written at all, so after loading it reads back as "".
            properties.Clear();
            if (!Consumer.IsNullOrWhiteSpace())
                properties[Prefix + ".Consumer"] = Consumer;

            if (!Address.IsNullOrWhiteSpace())
                properties[Prefix + ".Address"] = Address;

            if (!Contract.IsNullOrWhiteSpace())
                properties[Prefix + ".Contract"] = Contract;

            if (!Add1.IsNullOrWhiteSpace())
                properties[Prefix + ".Add1"] = Add1;

            if (!Add2.IsNullOrWhiteSpace())
                properties[Prefix + ".Add2"] = Add2;

            if (!Temperature.IsNullOrWhiteSpace())
                properties[Prefix + ".Temperature"] = Temperature;

            if (!Pressure.IsNullOrWhiteSpace())
                properties[Prefix + ".Pressure"] = Pressure;

            // Always reports success; no field is validated.
            return true;
        }

        /// <summary>
        /// Creates a blank header for the equipment and fills it through the base Load that takes
        /// the XPO session.
        /// </summary>
        public static EquipPropertiesReportHeader FromDb(Session session, DbEquip equip)
        {
            var properties = new EquipPropertiesReportHeader(equip);
            properties.Load(session);
            return properties;
        }

        /// <summary>
        /// Creates a blank header for the scope's Equip and fills it through the base Load overload
        /// that takes the existing scope.
        /// </summary>
        public static EquipPropertiesReportHeader FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            EquipPropertiesReportHeader properties = new EquipPropertiesReportHeader(equipPropertiesScope.Equip);
            properties.Load(equipPropertiesScope);
            return properties;
        }
    }
}
