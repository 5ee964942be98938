/*
 * Identifies a connection adapter so keys can be hashed and compared. The constructor stores the
 * group, id and optional port, then derives from the group's connection types how the id is
 * interpreted. FromDb builds a key from a database row. GetHashCode and Equals both branch on the
 * group: Gprs keys compare only by network port, and other keys compare the adapter id according
 * to that derived identificator type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ObvaTo.Data
{
    public class ConnectionAdapterKey
    {
        public ConnectionAdapterGroupEnum ConnectionAdapterGroup { get; private set; }
        public string AdapterId { get; private set; }
        public int? NetworkPort { get; private set; }
        /// <summary>
        /// Stays at the enum default when the group has no registered connection types, or when the
        /// first one has no ConnectionTypeInfo.
        /// </summary>
        AdapterIdentificatorTypeEnum AdapterIdentificatorType;

        public ConnectionAdapterKey(ConnectionAdapterGroupEnum connectionAdapterGroup, string adapterId, int? networkPort = default(int?))
        {
            ConnectionAdapterGroup = connectionAdapterGroup;
            AdapterId = adapterId;
            NetworkPort = networkPort;

            // Create AdapterIdentificatorType
            HashSet<ConnectionTypeEnum> connectionTypes;
            if (ConnectionTypeHelper.AdapterConnectionTypes.TryGetValue(connectionAdapterGroup, out connectionTypes)
                && connectionTypes.Count > 0)
            {
                ConnectionTypeInfo connectionTypeInfo;
                // Only the first type enumerated from the group's set decides how ids are parsed.
                if (ConnectionTypeHelper.ConnectionTypes.TryGetValue(connectionTypes.First(), out connectionTypeInfo))
                {
                    AdapterIdentificatorType = connectionTypeInfo.AdapterIdentificatorType;
                }
            }
        }

        public static ConnectionAdapterKey FromDb(SpDef.DbGroupConnection dbGroupConnection)
        {
            ConnectionTypeInfo connectionTypeInfo;
            if (ConnectionTypeHelper.ConnectionTypes.TryGetValue((ConnectionTypeEnum)dbGroupConnection.Type, out connectionTypeInfo)
                && connectionTypeInfo.AdapterGroup != ConnectionAdapterGroupEnum.None)
            {
                return new ConnectionAdapterKey(connectionTypeInfo.AdapterGroup, dbGroupConnection.AdapterId, dbGroupConnection.NetworkPort);
            }
            // Null for an unknown connection type or for one not attached to any adapter group.
            return null;
        }

        public override int GetHashCode()
        {
            decimal adapterIdDecimal;

            if (ConnectionAdapterGroup == ConnectionAdapterGroupEnum.Gprs)
            {
                // A missing port hashes as 0, so a Gprs key with no port and one with port 0 get
                // the same hash.
                return ConnectionAdapterGroup.GetHashCode() ^ NetworkPort.GetValueOrDefault().GetHashCode();
            }
            else if (AdapterIdentificatorType == AdapterIdentificatorTypeEnum.Number &&
                decimal.TryParse(AdapterId, NumberStyles.Integer, CultureInfo.InvariantCulture, out adapterIdDecimal))
            {
                // Numeric ids hash by their parsed value, so "007" and "7" hash alike.
                return ConnectionAdapterGroup.GetHashCode() ^ adapterIdDecimal.GetHashCode();
            }
            else if (AdapterIdentificatorType == AdapterIdentificatorTypeEnum.Hex)
            {
                string adapterId = AdapterId;
                // An odd-length hex id gets a leading zero, e.g. "ABC" becomes "0ABC", so it
                // splits into whole bytes.
                if (!StringHelper.IsNullOrEmpty(adapterId) && adapterId.Length % 2 == 1)
                    adapterId = "0" + adapterId;
                byte[] address;
                address = HexString.ToBytes(adapterId, false);
                if (address != null && address.Length > 0)
                {
                    // Each byte is XORed into the group hash in turn, so the result does not
                    // depend on byte order.
                    return address.Aggregate(ConnectionAdapterGroup.GetHashCode(), delegate (int res, byte b) { return res = res ^ b.GetHashCode(); });
                }
            }
            // Fallback for Number ids that fail to parse, hex ids that yield no bytes and any
            // other identificator type; a null id contributes 0.
            return ConnectionAdapterGroup.GetHashCode() ^ (AdapterId == null ? 0 : AdapterId.GetHashCode());

        }

        public override bool Equals(object obj)
        {
            ConnectionAdapterKey key = obj as ConnectionAdapterKey;

            if (key != null && ConnectionAdapterGroup == key.ConnectionAdapterGroup)
            {
                if (ConnectionAdapterGroup == ConnectionAdapterGroupEnum.Gprs)
                {
                    // Gprs keys ignore AdapterId entirely.
                    return NetworkPort == key.NetworkPort;
                }
                else
                {
                    return AdaptersHelper.EqualAdaptersId(AdapterIdentificatorType, AdapterId, key.AdapterId);
                }
            }
            return false;
        }
    }
}
