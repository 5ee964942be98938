/*
 * Event data pairing an updated object with its former parent item; the constructor sets both, and
 * neither can change afterward.
 */
using System;
using ObvaTo.Services.WebService.Models;

namespace ObvaTo.Services.WebService.AppEventArgs
{
    public class ObjectUpdateEventArgs : EventArgs
    {
        public object Object { get; private set; }

        public Item<Type> OldParent { get; private set; }

        public ObjectUpdateEventArgs(object obj, Item<Type> oldParent)
        {
            Object = obj;
            OldParent = oldParent;
        }
    }
}
