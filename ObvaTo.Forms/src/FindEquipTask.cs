using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    /// <summary>
    /// What the user asked to search for (VspFormStartFindEquip): the connection to search on,
    /// the device search group and the device parameters to try. VspFormFindEquip runs it.
    /// </summary>
    public class FindEquipTask
    {
        public GroupConnectionDef GroupConnection { get; set; }
        public EquipSearchGroupInfo EquipSearchGroup { get; set; }
        public int EquipBusAddress { get; set; }
        /// <summary>Device protocol number; -1 searches every protocol of the group.</summary>
        public int Protocol { get; set; }
        public string Password { get; set; }
        public int? StopBits { get; set; }
        public int? Parity { get; set; }
        /// <summary>Text of the call (dial string) for modem connections.</summary>
        public string CallText { get; set; }

        /// <summary>Copy to edit (the connection is copied too).</summary>
        public FindEquipTask Clone()
        {
            var result = (FindEquipTask)MemberwiseClone();
            result.GroupConnection = (ObvaTo.Data.Transport.GroupConnectionDef)GroupConnection?.Clone();
            return result;
        }
    }

    /// <summary>What VspFormFindEquip found: the device type and its serial number.</summary>
    public class FindEquipResult
    {
        public FindEquipResult(EquipTypeInfoMaker equipTypeInfoMaker, string serialNumber)
        {
            EquipTypeInfoMaker = equipTypeInfoMaker;
            SerialNumber = serialNumber;
        }

        public EquipTypeInfoMaker EquipTypeInfoMaker { get; }
        public string SerialNumber { get; set; }
        /// <summary>Port speed the device answered at (null: not found out).</summary>
        public int? ComSpeed { get; set; }
    }
}
