/*
 * Names a group of electronic-journal events for an equipment type and builds its event table
 * lazily. EquipEvents reads a shared cache keyed by the equipment type code and the group name. On
 * a miss it asks EquipTypeInfo to define the events through DefineEquipEventGroupEventArgs, then
 * caches the read-only result. Only Name and NumberStyle are serialized to JSON, in camel case,
 * with the style written as a string.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Runtime.Caching;
using Newtonsoft.Json;

namespace ObvaTo.Data
{
    /// <summary>
    /// Группа событий Электронного журнала
    /// </summary>
    [JsonObject(MemberSerialization.OptIn, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class EquipEventGroup
    {
        public EquipTypeInfo EquipTypeInfo { get; internal set; }

        /// <summary>
        /// Имя (max - 20 выводится на дисплей (в режиме мигания никакие разделители не видны))
        /// </summary>
        [JsonProperty]
        public string Name { get; private set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty]
        public BitNumberStyleEnum NumberStyle { get; private set; }

        /// <summary>
        /// Основные события в Электронного журнала
        /// </summary>
        public ReadOnlyDictionary<int, EquipEvent> EquipEvents
        {
            get
            {
                // Locking on the instance stops two concurrent readers of this group from both
                // running the definition handler on a cache miss. EquipTypeInfo must be set before
                // the first read, because it supplies both the cache key and the handler.
                lock (this)
                {
                    // The key has the form EquipEvents.{type code}.{group name}, so groups of
                    // different equipment types never share an entry.
                    string cacheKey = string.Format("EquipEvents.{0}.{1}", EquipTypeInfo.Code, Name);

                    var res = EquipTypeHelper.Cache.Get(cacheKey) as ReadOnlyDictionary<int, EquipEvent>;

                    if (res == null)
                    {
                        DefineEquipEventGroupEventArgs eEventArgs = new DefineEquipEventGroupEventArgs(this);
                        EquipTypeInfo.OnGetEquipEvents(eEventArgs);

                        res = new ReadOnlyDictionary<int, EquipEvent>(eEventArgs.EquipEvents);

                        // Entries follow EquipTypeHelper.CachePolicy; once one is evicted, the
                        // next read runs the handler again and creates new EquipEvent objects.
                        EquipTypeHelper.Cache.Set(cacheKey, res, EquipTypeHelper.CachePolicy);
                    }

                    return res;
                }
            }
        }

        #region Ctors

        public EquipEventGroup()
        {
        }

        public EquipEventGroup(string name, BitNumberStyleEnum numberStyle = BitNumberStyleEnum.BitNumber)
        {
            // Names longer than 20 characters are rejected, and a null name throws
            // NullReferenceException here.
            if (name.Length > 20)
                throw new ArgumentOutOfRangeException("Name.Length");

            Name = name;
            NumberStyle = numberStyle;
        }
        #endregion Ctors

        public override string ToString()
        {
            return Name;
        }
    }
}
