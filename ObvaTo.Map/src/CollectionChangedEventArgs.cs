/*
 * Carries a list of item operations, created empty, and a Handled flag that starts false and that
 * a handler may set.
 */
using System.Collections.Generic;
using System;

namespace ObvaTo.Map
{
    public class CollectionChangedEventArgs : EventArgs
    {
        public List<ItemOperation> Operations { get; private set; }

        public bool Handled { get; set; }

        public CollectionChangedEventArgs() : base()
        {
            Operations = new List<ItemOperation>();
            Handled = false;
        }
    }
}
