/*
 * Keeps per-equipment analysis settings as name/value pairs whose names all start with
 * "Analysis.Customizing.". The settings are two optional set ids and a decimal margin of error.
 * OnLoad parses them from a dictionary, and OnSave writes them back in the same text form.
 * Instances come only from the static factories. One factory batch-queries the stored rows for
 * many equipments at once and feeds each group to OnLoad. The others load a single equipment from
 * the session or from an already loaded scope.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// EquipProperties.Analysis.Customizing
    /// </summary>
    public class EquipPropertiesAnalysisCustomizing : EquipPropertiesScope
    {
        #region ==================== Constants

        public const string Prefix = "Analysis.Customizing";

        /// <summary>
        /// Погрешность оборудования (по умолчанию)
        /// </summary>
        public const Decimal MarginOfErrorDefault = 0.1m;
        /// <summary>
        /// Погрешность оборудования (максимальное значение)
        /// </summary>
        public const Decimal MarginOfErrorMax = 5.0m;

        /// <summary>
        /// Full keys are prefix-qualified, for example "Analysis.Customizing.SetIdStandart".
        /// </summary>
        private const string NameSetIdStandart = Prefix + "." + nameof(SetIdStandart);
        private const string NameSetIdProject = Prefix + "." + nameof(SetIdProject);
        private const string NameMarginOfError = Prefix + "." + nameof(MarginOfError);

        #endregion

        #region ==================== Properties

        public Int32? SetIdStandart { get; set; }

        public Int32? SetIdProject { get; set; }

        /// <summary>
        /// Starts at the default, so a stored set with no margin key loads as 0.1.
        /// </summary>
        public Decimal MarginOfError { get; set; } = MarginOfErrorDefault;

        #endregion

        #region ==================== Constructors

        /// <summary>
        /// Private: instances are built only through FromDb and FromScope.
        /// </summary>
        private EquipPropertiesAnalysisCustomizing(DbEquip equip)

            : base (equip, Prefix, true)
        {
        }

        #endregion

        #region ==================== Methods

        /// <summary>
        /// A key that is absent or whitespace leaves its property unchanged, so the ids stay null
        /// and the margin stays 0.1. A present but non-numeric value makes Parse throw
        /// FormatException.
        /// </summary>
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string sValue;

            /*
             * SetIdStandart
             */
            if (properties.TryGetValue(NameSetIdStandart, out sValue) && !StringHelper.IsNullOrWhiteSpace(sValue))
            {
                SetIdStandart = Int32.Parse(sValue);
            }

            /*
             * SetIdProject
             */
            if (properties.TryGetValue(NameSetIdProject, out sValue) && !StringHelper.IsNullOrWhiteSpace(sValue))
            {
                SetIdProject = Int32.Parse(sValue);
            }

            /*
             * MarginOfError
             */
            if (properties.TryGetValue(NameMarginOfError, out sValue) && !StringHelper.IsNullOrWhiteSpace(sValue))
            {
                // Parsed with the invariant culture so a text such as "0.5" reads the same on
                // every locale, matching how OnSave writes it.
                MarginOfError = Decimal.Parse(sValue, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Clears the dictionary first so that no stale key survives. Nothing is written unless at
        /// least one set id has a value, so a margin set without any id is not stored. The margin
        /// is also omitted when it equals 0.1, since OnLoad restores that default. Example:
        /// SetIdProject 7 with margin 0.1 yields the single key "Analysis.Customizing.SetIdProject"
        /// = "7". Always returns true.
        /// </summary>
        protected override Boolean OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();
            if (SetIdStandart.HasValue || SetIdProject.HasValue)
            {
                /*
                 * SetIdStandart
                 */
                if (SetIdStandart.HasValue)
                {
                    properties[NameSetIdStandart] = SetIdStandart.Value.ToString();
                }

                /*
                 * SetIdProject
                 */
                if (SetIdProject.HasValue)
                {
                    properties[NameSetIdProject] = SetIdProject.Value.ToString();
                }

                /*
                 * MarginOfError
                 */
                if (MarginOfError != MarginOfErrorDefault)
                {
                    properties[NameMarginOfError] = MarginOfError.ToString(CultureInfo.InvariantCulture);
                }
            }

            return true;
        }

        #endregion

        #region ==================== Static Methods

        /// <summary>
        /// Loads many equipments with one query: rows whose name starts with the prefix and whose
        /// EquipId is among equips, grouped per equipment and then keyed by name. An equipment
        /// without matching rows gets no entry, so callers must expect missing keys. Results are
        /// keyed by equip.Id. Two rows with the same name for one equipment make the inner
        /// ToDictionary throw ArgumentException.
        /// </summary>
        public static Dictionary<Int32, EquipPropertiesAnalysisCustomizing> FromDb(Session session, IEnumerable<DbEquip> equips)
        {
            var result = new Dictionary<Int32, EquipPropertiesAnalysisCustomizing>();
            // ToArray materialises the filtered rows, so the grouping and the dictionaries are
            // built in memory, not in the query.
            var propertyValuesDict = session.Query<DbEquipProperty>().
                Where(it => it.Name.StartsWith(Prefix) && equips.Contains(it.EquipId)).ToArray().
                    GroupBy(it => it.EquipId).
                    ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name, it2 => it2.Value));
            foreach (var equip in equips)
            {
                if (propertyValuesDict.TryGetValue(equip, out var propertyValues))
                {
                    var item = new EquipPropertiesAnalysisCustomizing(equip);
                    item.OnLoad(propertyValues);
                    result[equip.Id] = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Single-equipment path: loads this equipment's settings through the session.
        /// </summary>
        public static EquipPropertiesAnalysisCustomizing FromDb(Session session, DbEquip equip)
        {
            var result = new EquipPropertiesAnalysisCustomizing(equip);
            result.Load(session);
            return result;
        }

        /// <summary>
        /// Builds settings for the scope's equipment from an already loaded scope instead of
        /// querying the database again.
        /// </summary>
        public static EquipPropertiesAnalysisCustomizing FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            var result = new EquipPropertiesAnalysisCustomizing(equipPropertiesScope.Equip);
            result.Load(equipPropertiesScope);
            return result;
        }


        #endregion
    }
}
