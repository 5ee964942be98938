namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    /// <summary>
    /// Decimal places shown by the meter for each unit of a CCC code; null where the unit is not shown.
    /// </summary>
    public class SeparatorOffsets
    {
        public int? kWh { get; }
        public int? MWh_Gcal { get; }
        public int? Gj { get; }
        public int? m3 { get; }
        public int? lhour { get; }
        public int? m3hour { get; }
        public int? kW { get; }
        public int? MW { get; }

        public SeparatorOffsets(int? kWh, int? MWh_Gcal, int? Gj, int? m3, int? lhour, int? m3hour, int? kW, int? MW = null)
        {
            this.kWh = kWh;
            this.MWh_Gcal = MWh_Gcal;
            this.Gj = Gj;
            this.m3 = m3;
            this.lhour = lhour;
            this.m3hour = m3hour;
            this.kW = kW;
            this.MW = MW;
        }
    }
}
