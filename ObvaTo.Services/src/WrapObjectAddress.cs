/*
 * Wraps an object linked to an address. It copies the address id at construction when an object is
 * given and orders wrappers by that id.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services
{
    public class WrapObjectAddress : WrapObject, IComparable
    {
        public new IObjectAddress Object { get => (IObjectAddress)base.Object; set => base.Object = value; }

        public int AddressId { get; set; }

        public WrapObjectAddress(IObjectAddress obj) : base(obj)
        {
            if (Object != null)
            {
                AddressId = Object.AddressId.Id;
            }
        }

        public int CompareTo(object obj)
        {
            // A null or other-type argument gives -1.
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var woa = (WrapObjectAddress)obj;
            return AddressId.CompareTo(woa.AddressId);
        }
    }
}
