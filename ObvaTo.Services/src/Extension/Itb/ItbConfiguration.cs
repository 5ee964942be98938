/*
 * Holds the names of the data properties used for the house code, factory number, MU and contract
 * values, plus two port numbers. Default is a single shared instance with public mutable fields,
 * so any change to it is seen by every user of Default.
 */
namespace ObvaTo.Services.Extension.Itb
{
    public class ItbConfiguration
    {
        public ItbConfiguration()
        {
            HouseCodeProperty = "HouseCode";
            // Each instance builds its own arrays, so editing one instance's lists leaves Default
            // unchanged.
            MUProperty = new string[]
            {
                "LoadHeat", "LoadHotwaterAvg", "LoadHotwaterMax", "LoadTechHotwater", "GHotwaterAvg","GHotwaterMax"
            };
            ContractProperty = new string[]
            {
                "DELTA_T", "Gmax", "Gmin", "MAX_LOAD_HS", "MAX_LOAD_HWS", "TCALC_HWS_IN", "TCALC_HWS_OUT", "TCALC_IN", "TCALC_OUT"
            };
            FactoryNumberProperty = "EquipSN";
            Port = 5005;
            HttpPort = 5006;
        }
        [System.ComponentModel.Description("Код дома")]
        public string HouseCodeProperty;

        public string[] MUProperty;
        public string[] ContractProperty;
        public string FactoryNumberProperty;
        public int Port;
        public int HttpPort;
        public static readonly ItbConfiguration Default = new ItbConfiguration();
    }
}
