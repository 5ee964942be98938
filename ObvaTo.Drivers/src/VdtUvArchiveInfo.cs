/*
 * Holds a result string together with a first-in, first-out queue of field settings.
 */
using ObvaTo.Data;

#nullable disable

namespace ObvaTo.Drivers
{
    class VdtUvArchiveInfo
    {
        public string Result { get; set; }
        public System.Collections.Generic.Queue<EquipTypeInfo_VTD_UV.FieldSettings> Queue { get; set; }
    }
}
