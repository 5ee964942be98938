using System.Collections.Generic;

namespace ObvaTo.Forms
{
    /// <summary>
    /// The parameters a symbol scheme can show for one device (or device type): the parameter
    /// groups read by SymbolSchemeHelper.GetEquipSchemes and how reading them ended.
    /// </summary>
    public class EquipSchemes
    {
        public enum ErrorEnum
        {
            NoError,
            DisplayError,
            ReadError,
            ConnectionError,
        }

        public int EquipID = -1;
        public int EquipIdAsoi = -1;
        public int EquipTypeID = -1;
        public int GroupID = -1;
        /// <summary>
        /// Key the devices are grouped by while their parameters are read.
        /// </summary>
        public int IDObvaTo;
        public string EquipExtraFullName = "";
        public List<PAMelvizaParam> Itemlist;
        public ErrorEnum Error = ErrorEnum.NoError;
    }

    /// <summary>
    /// An archive field of a device.
    /// </summary>
    public class EquipArchFieldsInfo
    {
        public int IDArchiveField = -1;
    }

    /// <summary>
    /// Exchange settings of the symbol scheme viewer edited in ViewerSettingEditor: pause between
    /// polls (seconds), display in system units, alarm sound pause (hours) and the kind of values
    /// the scheme shows.
    /// </summary>
    public class SettingSymbolSchemeExchange
    {
        public int ServerPause;
        public bool UseSystemUnit;
        public double SoundPause;
        public ObvaTo.Data.TypeParameterViewSymbolSchemeEnum TypeParameter;
    }
}
