/*
 * Holds the settings of one equipment type and builds its EquipTypeInfo lazily through a supplied
 * factory delegate. Each descriptive property reads the matching EquipTypeInfoSettings value, so
 * callers can list types by code, name, state or purpose without building the full description.
 * The delegate runs only when EquipTypeInfo is first read, and it runs under a lock so that
 * concurrent readers share one instance.
 */
#region using

using System;

#endregion

namespace ObvaTo.Data
{
    /// <summary>
    /// Описатель нового типа оборудования
    /// </summary>
    public class EquipTypeInfoMaker
    {
        #region private

        /// <summary>
        /// Делегат для делания
        /// </summary>
        private Func<EquipTypeInfoSettings, EquipTypeInfo> MakeFunc;

        /// <summary>
        /// describeEquipType
        /// </summary>
        private EquipTypeInfo equipTypeInfo;

        #endregion

        #region Свойства

        /// <summary>
        /// Настройки
        /// </summary>
        internal EquipTypeInfoSettings Settings { get; private set; }

        /// <summary>
        /// Код типа прибора
        /// </summary>
        public EquipTypeCodeEnum Code
        {
            get
            {
                // These forwarders need no null check, because the constructor refuses a null
                // Settings and Settings has a private setter.
                return this.Settings.EquipTypeCode;
            }
        }

        /// <summary>
        /// Код перекрестной совместимости
        /// </summary>
        public ReprealCodeEnum ReprealCode
        {
            get
            {
                return this.Settings.ReprealCode;
            }
        }

        /// <summary>
        /// Название
        /// </summary>
        public string Name
        {
            get
            {
                return this.Settings.Name;
            }
        }

        /// <summary>
        /// Статус доступности
        /// </summary>
        public UsageStateEnum State
        {
            get
            {
                return this.Settings.State;
            }
        }

        /// <summary>
        /// Группа для поиска
        /// </summary>
        public EquipSearchGroupEnum SearchGroup
        {
            get
            {
                return this.Settings.SearchGroup;
            }
        }

        /// <summary>
        /// Назначение
        /// </summary>
        public EquipTypePurposeEnum Purpose
        {
            get
            {
                return this.Settings.Purpose;
            }
        }

        /// <summary>
        /// Тип заводского номера
        /// </summary>
        public EquipSerialNumberTypeEnum SerialNumberType
        {
            get
            {
                return this.Settings.SerialNumberType;
            }
        }

        /// <summary>
        /// Описание прибора
        /// </summary>
        public EquipTypeInfo EquipTypeInfo
        {
            get
            {
                // This is double-checked lazy creation. The unlocked test skips locking once the
                // instance exists. The second test inside the lock stops a thread that waited on
                // the lock from calling MakeFunc again after another thread has already filled the
                // field.
                if (this.equipTypeInfo == null)
                {
                    // The lock is taken on the maker itself, so any outside code that locks the
                    // same object also blocks this first build.
                    lock (this)
                    {
                        // If MakeFunc returns null, the field stays null, so the next read enters
                        // the lock and calls MakeFunc again.
                        if (this.equipTypeInfo == null)
                        {
                            // Делаем
                            this.equipTypeInfo = MakeFunc(Settings);
                        }
                    }
                }

                // Every later read returns the cached instance, so all callers share the object
                // built by the first successful call.
                return this.equipTypeInfo;
            }
        }

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings"></param>
        internal EquipTypeInfoMaker(EquipTypeInfoSettings settings, Func<EquipTypeInfoSettings, EquipTypeInfo> makeFunc)
        {
            // Only settings is checked; makeFunc is stored as given and must be non-null by the
            // time EquipTypeInfo is first read, since that read invokes it.
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.Settings = settings;
            this.MakeFunc = makeFunc;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="equipTypeCode"></param>
        /// <param name="reprealCode"></param>
        /// <param name="name"></param>
        /// <param name="state"></param>
        /// <param name="searchGroup"></param>
        /// <param name="purpose"></param>
        /// <param name="serialNumberType"></param>
        /// <param name="makeFunc"></param>
        internal EquipTypeInfoMaker(EquipTypeCodeEnum equipTypeCode, ReprealCodeEnum reprealCode, string name, UsageStateEnum state, EquipSearchGroupEnum searchGroup,
            EquipTypePurposeEnum purpose, EquipSerialNumberTypeEnum serialNumberType, Func<EquipTypeInfoSettings, EquipTypeInfo> makeFunc)
            : this(new Data.EquipTypeInfoSettings(equipTypeCode, reprealCode, name, state, searchGroup, purpose, serialNumberType), makeFunc)
        {
        }

        #endregion

    }
}
