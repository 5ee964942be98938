/*
 * Holds per-node keep-alive timeouts read from "KeepAlive" properties, as overrides by connection
 * type and by keep-alive group. OnLoad fills both maps from the stored strings, and OnSave writes
 * them back. GetKeepAliveTime resolves a timeout by trying the type map, then the group map, then
 * the group's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class SystemNodePropertiesKeepAlive : SystemNodePropertiesScope
    {
        public const string Prefix = "KeepAlive";
        /// <summary>
        /// Таймауты, переопределенные в соответствии с SystemNodeId
        /// </summary>
        public Dictionary<ConnectionTypeEnum, uint> TimeOutsByType { get; private set; }
        /// <summary>
        /// Таймауты, переопределенные в соответствии с ConnectionGroupId
        /// </summary>
        public Dictionary<ConnectionKeepAliveGroupEnum, uint> TimeOutsByGroup { get; private set; }

        private SystemNodePropertiesKeepAlive(DbSystemNode systemNode)
            : base(systemNode, Prefix, true)
        {
            TimeOutsByType = new Dictionary<ConnectionTypeEnum, uint>();
            TimeOutsByGroup = new Dictionary<ConnectionKeepAliveGroupEnum, uint>();
        }

        /// <summary>
        /// A type override wins first. Otherwise, the group that GetKeepAliveGroup picks for this
        /// type and power-saving flag is looked up in the group map. If that also fails, the
        /// group's default is returned.
        /// </summary>
        public uint GetKeepAliveTime(ConnectionTypeEnum connectionType, bool isPowerSavingMode)
        {
            uint timeOut;
            if (TimeOutsByType.TryGetValue(connectionType, out timeOut))
                return timeOut;
            if (TimeOutsByGroup.TryGetValue(connectionType.GetKeepAliveGroup(isPowerSavingMode), out timeOut))
                return timeOut;
            return connectionType.GetKeepAliveGroup(isPowerSavingMode).GetDefaultKeepAliveTimeOut();
        }

        /// <summary>
        /// Works like the other overload but skips the type map, since only a group is given.
        /// </summary>
        public uint GetKeepAliveTime(ConnectionKeepAliveGroupEnum keepAliveGroup)
        {
            uint timeOut;
            if (TimeOutsByGroup.TryGetValue(keepAliveGroup, out timeOut))
                return timeOut;
            return keepAliveGroup.GetDefaultKeepAliveTimeOut();
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Both maps are cleared so that a reload keeps no entries from an earlier load.
            TimeOutsByType.Clear();
            TimeOutsByGroup.Clear();

            uint timeOutValue;
            string timeOutStr;

            // Only the types listed in ConnectionTypeHelper.ConnectionTypes are read; keys for
            // other numbers are ignored.
            foreach (var connectionType in ConnectionTypeHelper.ConnectionTypes.Keys)
                if (properties.TryGetValue(string.Format(@"{0}.Connection.Type.{1}", Prefix, (int)connectionType), out timeOutStr)
                    && !StringHelper.IsNullOrWhiteSpace(timeOutStr) && uint.TryParse(timeOutStr, out timeOutValue))
                {
                    // The key is "KeepAlive.Connection.Type.{n}", where n is the enum's numeric
                    // value. Blank or non-numeric text falls through to the second key form.
                    TimeOutsByType[connectionType] = timeOutValue;
                }
                else if (properties.TryGetValue(string.Format(@"{0}.ConnectionType.Id{1}", Prefix, (int)connectionType), out timeOutStr)
                    && !StringHelper.IsNullOrWhiteSpace(timeOutStr) && uint.TryParse(timeOutStr, out timeOutValue))
                {
                    // The second form, "KeepAlive.ConnectionType.Id{n}", is used only when the
                    // first is absent or unparsable, and its value is multiplied by 1000. For
                    // example, a stored "30" becomes 30000.
                    TimeOutsByType[connectionType] = timeOutValue * 1000;
                }

            // The group whose numeric value is zero is skipped. Every other group reads
            // "KeepAlive.Connection.Group.{n}", and an unparsable value leaves the group out so
            // that its default applies.
            foreach (var connectionGroup in Enum.GetValues(typeof(ConnectionKeepAliveGroupEnum)).Cast<ConnectionKeepAliveGroupEnum>().Where(c => (uint)c != 0))
                if (properties.TryGetValue(string.Format(@"{0}.Connection.Group.{1}", Prefix, (int)connectionGroup), out timeOutStr)
                    && !StringHelper.IsNullOrWhiteSpace(timeOutStr) && uint.TryParse(timeOutStr, out timeOutValue))
                {
                    TimeOutsByGroup[connectionGroup] = timeOutValue;
                }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Only the first key form is written. A value loaded from the second form is therefore
            // saved already multiplied, under the first form's key.
            properties.Clear();
            foreach (var timeOutItem in TimeOutsByType)
                properties[string.Format(@"{0}.Connection.Type.{1}", Prefix, (int)timeOutItem.Key)] = timeOutItem.Value.ToString();
            foreach (var timeOutItem in TimeOutsByGroup)
                properties[string.Format(@"{0}.Connection.Group.{1}", Prefix, (int)timeOutItem.Key)] = timeOutItem.Value.ToString();

            return true;
        }

        public static SystemNodePropertiesKeepAlive FromDb(Session session, DbSystemNode systemNode)
        {
            var props = new SystemNodePropertiesKeepAlive(systemNode);
            props.Load(session);
            return props;
        }

        /// <summary>
        /// Загружает свойства из похожего объекта
        /// </summary>
        /// <param name="systemNodePropertiesScope">Объект, из которого будут загружаться свойства</param>
        /// <returns>Новый объект со свойствами, для KeepAlive</returns>
        public static SystemNodePropertiesKeepAlive FromScope(SystemNodePropertiesScope systemNodePropertiesScope)
        {
            var props = new SystemNodePropertiesKeepAlive(systemNodePropertiesScope.SystemNode);
            props.Load(systemNodePropertiesScope);
            return props;
        }
    }
}
