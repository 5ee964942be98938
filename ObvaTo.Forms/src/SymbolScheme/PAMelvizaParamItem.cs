using System.Collections.Generic;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    /// <summary>
    /// One parameter of a device that a symbol scheme item can be bound to: a current parameter of
    /// the device type (ParamID) or a field of an archive table (ParamName), with the values an
    /// enumeration or event parameter may take.
    /// </summary>
    public class PAMelvizaParamItem
    {
        /// <summary>
        /// Id of the device type parameter (DbEquipTypeParam); -1 for archive fields, which are
        /// matched by ParamName.
        /// </summary>
        public int ParamID = -1;
        public string ParamName = "";
        public string DefaultName = "";
        public string Description = "";
        public int Channel;
        public ParamMelvizaTypeEnum ParamType = ParamMelvizaTypeEnum.None;
        /// <summary>
        /// Display format code (ParamFormat); UnDefine leaves the item's own format.
        /// </summary>
        public int FormatCode = (int)ParamFormat.UnDefine;
        public bool? ReversDescBits;
        public string FullEquipName = "";
        /// <summary>
        /// Set for an array parameter (a parameter with an array code).
        /// </summary>
        public PAMelvizaArray Array;
        /// <summary>
        /// Code and name of each value the parameter may take (events of an event group, bits,
        /// list entries).
        /// </summary>
        public List<PAMelvizaItemValue> ItemValues = new List<PAMelvizaItemValue>();

        public override string ToString()
        {
            return StringHelper.IsNullOrWhiteSpace(DefaultName) ? ParamName : DefaultName;
        }
    }

    /// <summary>
    /// Marks a parameter that the device keeps as an array of values.
    /// </summary>
    public class PAMelvizaArray
    {
    }
}

namespace ObvaTo.Data.SymbolSchema
{
    /// <summary>
    /// One value of a list or bit parameter: its code (value or bit number) and its text.
    /// </summary>
    public class PAMelvizaItemValue
    {
        public int Code;
        public string Value;

        public PAMelvizaItemValue(int code, string value)
        {
            Code = code;
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
