/*
 * Links a total field and a delta field of a table under an integrator type and an optional
 * maximum value.
 */
using System;

namespace ObvaTo.Data {
    public class TableIntegrator {
        
        public TableIntegratorTypeEnum Type { get; private set; }
        public TableFieldInfo TotalField { get; private set; }
        public TableFieldInfo DeltaField { get; private set; }
        public TableIntegratorMaxValue MaxValue { get; private set; }

        /// <summary>
        /// Both fields are required and throw ArgumentNullException when null; maxValue defaults to
        /// default(TableIntegratorMaxValue).
        /// </summary>
        internal TableIntegrator(TableIntegratorTypeEnum type, TableFieldInfo totalField, TableFieldInfo deltaField, TableIntegratorMaxValue maxValue = default) {
            Type = type;
            TotalField = totalField ?? throw new ArgumentNullException("totalField");
            DeltaField = deltaField ?? throw new ArgumentNullException("deltaField");
            MaxValue = maxValue;
        }

        /// <summary>
        /// Prints delta, total, type and maximum, joined by " + ".
        /// </summary>
        public override string ToString() {
            return string.Format("{0} + {1} + {2} + {3}", DeltaField.Name, TotalField.Name, Type, MaxValue);
        }
    }
}
