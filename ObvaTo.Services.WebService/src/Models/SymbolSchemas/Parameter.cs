/*
 * One value shown on a symbol schema: parameter, equipment and channel numbers, the schema item
 * type, a ParamFormat, and the value as text.
 */
using System;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Services.WebService.Models.SymbolSchemas
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Parameter
    {
        public Int32 ParamId { get; set; }

        public Int32 EquipId { get; set; }

        public Int32 ChannelNumber { get; set; }

        public  SchemaItemType Type { get; set; }

        public ParamFormat Format { get; set; }

        public  String Value { get; set; }

    }
}
