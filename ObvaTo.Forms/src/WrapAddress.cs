/*
 * Wraps a DbAddress for display and sorting: the typed Object property casts the base object, and
 * CompareTo orders wrappers by the address Id.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms {
    public class WrapAddress : WrapObjectEx, IComparable {
        public new DbAddress Object {
            get { return (DbAddress)base.Object; }
            protected set { base.Object = value; }
        }

        public WrapAddress(DbAddress node) : base(node) { }

        public int CompareTo(object obj) {
            // Null or any other runtime type, subclasses included, returns -1.
            if (obj == null || obj.GetType() != this.GetType()) {
                return -1;
            }

            WrapAddress other = (WrapAddress)obj;
            return this.Object.Id.CompareTo(other.Object.Id);
        }

        public override string ToString() {
            return "Все связанные объекты учета и точки учета";
        }
    }
}
