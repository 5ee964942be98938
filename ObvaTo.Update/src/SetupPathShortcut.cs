/*
 * Describes a shortcut to create for an installed file: its link kinds, a link path that becomes
 * empty when null, and a default name; each matched file gets a clone of it.
 */
using System;

namespace ObvaTo.Update {
    public class SetupPathShortcut : ICloneable {
        public CreateLinkEnum CreateLink { get; private set; }
        public String CreateLinkPath { get; private set; }
        public String DefaultLinkName { get; private set; }

        internal SetupPathShortcut(CreateLinkEnum createLink, String createLinkPath, String defaultLinkName) {
            this.CreateLink = createLink;
            this.CreateLinkPath = createLinkPath ?? String.Empty;
            this.DefaultLinkName = defaultLinkName;
        }

        public Object Clone() {
            return this.MemberwiseClone();
        }
    }
}
