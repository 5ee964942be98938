/*
 * Event arguments that group record ids into added, updated and removed sets, each keyed by XPO
 * class metadata, along with two flags. The three dictionaries start empty and cannot be replaced
 * from outside.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Services {
    public class StatusInfoEventArgs : EventArgs {
        /// <summary>
        /// A HashSet keeps each id once per class, so adding a duplicate id has no effect.
        /// </summary>
        public Dictionary<XPClassInfo, HashSet<int>> ItemsToAdded { get; private set; }

        public Dictionary<XPClassInfo, HashSet<int>> ItemsToUpdated { get; private set; }

        public Dictionary<XPClassInfo, HashSet<int>> ItemsToRemoved { get; private set; }

        public bool AllCountNotConfirmUpdated { get; set; }

        public bool ExistSuggestSeasonsUpdated { get; set; }

        public StatusInfoEventArgs() {
            ItemsToAdded = new Dictionary<XPClassInfo, HashSet<int>>();
            ItemsToUpdated = new Dictionary<XPClassInfo, HashSet<int>>();
            ItemsToRemoved = new Dictionary<XPClassInfo, HashSet<int>>();
        }
    }
}
