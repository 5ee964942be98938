/*
 * Describes one connection group as an enum type plus the connection types that belong to it. Code
 * in this assembly adds to the internal list, while outside callers see the same items only
 * through a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public class ConnectionGroupTypeInfo
    {
        public ConnectionGroupTypeEnum Type { get; private set; }

        internal List<ConnectionTypeInfo> connectionTypes { get; private set; }
        public ReadOnlyCollection<ConnectionTypeInfo> ConnectionTypes { get; private set; }

        internal ConnectionGroupTypeInfo(ConnectionGroupTypeEnum type)
        {
            // The read-only wrapper is built around the very list assigned in the same expression,
            // so anything added to connectionTypes later shows up in ConnectionTypes at once.
            this.ConnectionTypes = new ReadOnlyCollection<ConnectionTypeInfo>(this.connectionTypes = new List<ConnectionTypeInfo>());

            this.Type = type;
        }

        public override string ToString()
        {
            return this.Type.ToString();
        }
    }
}
