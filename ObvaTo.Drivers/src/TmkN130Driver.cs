/*
 * Variant of TmkN30Driver that changes nothing except the fixed default software version text it
 * reports.
 */
using ObvaTo.Data;



namespace ObvaTo.Drivers

{

    public class TmkN130Driver : TmkN30Driver

    {

        public TmkN130Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)

        {

        }



        /// <inheritdoc />

        protected override string GetDefaultSoftwareVersion()

        {

            return "TMK130 1.0 Ver 1.0";

        }

    }

}
