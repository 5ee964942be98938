/*
 * Maps a meter model and a pressure flag to a fixed, ordered list of report field names, then
 * filters a caller's field descriptions against that list so they come back in the model's order.
 * GetIntersectionOfFieldsByModel depends on GetFieldsByModel for both the set and the order of
 * names. GetСoef stands apart and picks the larger of two unit settings. The class also holds two
 * public numeric tables, and no method here reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public static class SKU01Helper
    {
        /// <summary>
        /// Sixteen entries: four 1s, four 10s, five 100s and three 1000s.
        /// </summary>
        public static float[] daugDiam = new float[] { 1, 1, 1, 1, 10, 10, 10, 10, 100, 100, 100, 100, 100, 1000, 1000, 1000 };

        /// <summary>
        /// A 2-by-3 table addressed as daug[row, column].
        /// </summary>
        public static float[,] daug = new float[,] { { 0.001f, 0.000859845f, 0.0036f }, { 1, 0.001f, 0.001f } };

        /// <summary>
        /// Returns the report field names for a meter model. The pressure variant adds p1/p2 before
        /// "Код_НС" where the model has them; unknown models get the full field list.
        /// </summary>
        public static string[] GetFieldsByModel(ModelCodeEnumSKU model, bool isPressureSt)
        {
            // Each pressure list is the matching non-pressure list with p1, and p2 where present,
            // inserted just before Код_НС; U5 gets only p1, so its pressure list has one field
            // more rather than two.
            if (isPressureSt)
            {
                switch (model)
                {
                    // Paired models share the same names, but every call builds a new array, so a
                    // caller that edits the result does not affect later calls.
                    case ModelCodeEnumSKU.A1:
                    case ModelCodeEnumSKU.A2:
                        return new string[] { "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "p1", "p2", "Код_НС" };
                    case ModelCodeEnumSKU.U1:
                    case ModelCodeEnumSKU.U2:
                        return new string[] { "E", "VM1", "H", "T1", "T2", "Tхв", "p1", "p2", "Код_НС" };
                    case ModelCodeEnumSKU.U3:
                    case ModelCodeEnumSKU.U4:
                        return new string[] { "E", "VM1", "VM2", "H", "T1", "T2", "Tхв", "p1", "p2", "Код_НС" };
                    case ModelCodeEnumSKU.U5:
                        return new string[] { "E", "VM1", "H", "T1", "Tхв", "p1", "Код_НС" };
                    case ModelCodeEnumSKU.K1:
                    case ModelCodeEnumSKU.K2:
                        return new string[] { "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "Tхв", "p1", "p2", "Код_НС" };
                    case ModelCodeEnumSKU.F1:
                        return new string[] { "VM1", "H", "Tхв", "p1", "p2", "Код_НС" };
                    case ModelCodeEnumSKU.F2:
                        return new string[] { "VM1", "VM2", "H", "Tхв", "p1", "p2", "Код_НС" };
                    // Any model without its own case falls here, including a value outside the
                    // enum, and gets every field name in this branch.
                    default:
                        return new string[] { "E", "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "Tхв", "p1", "p2", "Код_НС" };
                }
            }
            else
            {
                switch (model)
                {
                    case ModelCodeEnumSKU.A1:
                    case ModelCodeEnumSKU.A2:
                        return new string[] { "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "Код_НС" };
                    case ModelCodeEnumSKU.U1:
                    case ModelCodeEnumSKU.U2:
                        return new string[] { "E", "VM1", "H", "T1", "T2", "Tхв", "Код_НС" };
                    case ModelCodeEnumSKU.U3:
                    case ModelCodeEnumSKU.U4:
                        return new string[] { "E", "VM1", "VM2", "H", "T1", "T2", "Tхв", "Код_НС" };
                    case ModelCodeEnumSKU.U5:
                        return new string[] { "E", "VM1", "H", "T1", "Tхв", "Код_НС" };
                    case ModelCodeEnumSKU.K1:
                    case ModelCodeEnumSKU.K2:
                        return new string[] { "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "Tхв", "Код_НС" };
                    case ModelCodeEnumSKU.F1:
                        return new string[] { "VM1", "H", "Tхв", "Код_НС" };
                    case ModelCodeEnumSKU.F2:
                        return new string[] { "VM1", "VM2", "H", "Tхв", "Код_НС" };
                    default:
                        return new string[] { "E", "E1", "E2", "VM1", "VM2", "H", "T1", "T2", "T3", "Tхв", "Код_НС" };
                }
            }
        }


        /// <summary>
        /// Keeps the order of the model's field list and takes the first matching field per name;
        /// names missing from fields are dropped.
        /// </summary>
        public static IEnumerable<TableFieldInfo> GetIntersectionOfFieldsByModel(IEnumerable<TableFieldInfo> fields, ModelCodeEnumSKU model, bool isPressureSt)
        {
            var result = new List<TableFieldInfo>();
            var listforModel = GetFieldsByModel(model, isPressureSt);

            // GetFieldsByModel always returns an array, so this branch is never taken.
            if (listforModel == null)
                return null;

            foreach (string curField in listforModel)
            {
                // Each name triggers a scan over all of fields, so the cost grows with names times
                // fields. Example: F1 without pressure gives VM1, H, Tхв, Код_НС; if fields holds
                // only Код_НС and H, the result is [H, Код_НС].
                var check = fields.Where(f => f.Name == curField).ToList();

                if (check.Count() > 0)
                    result.Add(check[0]);
            }

            // The result is a filled List, so it does not track later changes to fields.
            return result;
        }

        /// <summary>
        /// Returns the larger of Units7 and Units8.
        /// </summary>
        public static int GetСoef(EquipSettingsInfo equipSettings)
        {
            // Example: Units7 = 3 and Units8 = 5 give 5; when both are equal, that shared value is
            // returned.
            int a = equipSettings.Units7;
            int b = equipSettings.Units8;
            return a > b ? a : b;
        }
    }
}
