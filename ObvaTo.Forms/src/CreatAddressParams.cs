/*
 * Bundles a parent address with an address type, both set by the constructor and still settable
 * afterwards, with no checks.
 */
using System;
using ObvaTo.Data;
using DbAddress = ObvaTo.Data.SpDef.DbAddress;

namespace ObvaTo.Forms
{
    public class CreatAddressParams
    {
        public DbAddress ParentAddress { get; set; }
        public AddressTypeEnum Type { get; set; }

        public CreatAddressParams(DbAddress parentAddress, AddressTypeEnum type)
        {
            ParentAddress = parentAddress;
            Type = type;
        }
    }
}
