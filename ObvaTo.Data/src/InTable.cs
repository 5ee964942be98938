/*
 * Holds a name, an XPO column type and a list of values of any kind. The constructor fixes the
 * name and type. The Values list reference cannot be replaced from outside, but callers change its
 * contents directly.
 */
namespace ObvaTo.Data
{
    using DevExpress.Xpo.DB;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class InTable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InTable(string name, DBColumnType type)
        {
            // Values starts empty rather than null, so callers can add to it at once.
            this.Values = new List<object>();
            this.Name = name;
            this.Type = type;
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.name = value;
            }
        }

        public DBColumnType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Nothing here checks that added values fit Type; the list takes any object, null
        /// included.
        /// </summary>
        public List<object> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.values;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.values = value;
            }
        }

        private string name;
        private DBColumnType type;
        private List<object> values;
    }
}
