/*
 * Keeps an editable in-memory copy of a set record and writes it back through an XPO session. The
 * constructor copies the record's scalar fields, and LoadData fills the params and linked
 * equipment once. SaveData writes the set first and then its children, because each child is
 * linked to the set's database object. With saveAs every kept item goes to a new database object,
 * and removed items are skipped rather than deleted.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Обертка класса уставки
    /// </summary>
    public class WrapSet : WrapObjectEx, IWrapCommon
    {
        /// <summary>
        /// Объект БД
        /// </summary>
        public new DbSet Object
        {
            get => (DbSet)base.Object;
            // SaveData swaps in a new database object through this setter when saving as new or
            // saving for the first time.
            protected set => base.Object = value;
        }

        #region WrapCommon

        /// <summary>
        /// Входной параметр набора уставок
        /// </summary>
        public HashSet<WrapSetParam> WrapSetParams { get; private set; } = new HashSet<WrapSetParam>();

        /// <summary>
        /// Объекты
        /// </summary>
        public Dictionary<int, WrapObjectEquip> ObjectEquips { get; private set; } = new Dictionary<int, WrapObjectEquip>();

        #endregion

        #region WrapSet

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип
        /// </summary>
        public SetTypeEnum Type { get; set; }

        /// <summary>
        /// Разрешить передачу уставки в OPC-сервер
        /// </summary>
        public bool IsOpcAllowed { get; set; }

        /// <summary>
        /// Формат отображения идентификатора узла OPC-сервера, внутреннего адреса
        /// </summary>
        public SetOpcNodeIdStyleEnum OpcNodeIdStyle { get; set; }

        /// <summary>
        /// Поллинг
        /// </summary>
        public PollDataPeriod OpcPollPeriod { get; set; }

        /// <summary>
        /// Значения полученные между опросами
        /// </summary>
        public SetOpcQualityBetweenPollEnum OpcQualityBetweenPoll { get; set; }

        /// <summary>
        /// Привязка к типу оборудования
        /// </summary>
        public EquipTypeDef EquipType { get; set; }

        /// <summary>
        /// Опрос разрешен
        /// </summary>
        public bool IsPollAllowed { get; set; }

        /// <summary>
        /// Доступен для всех типов объектов
        /// </summary>
        public bool AvailableForAll { get; set; }

        /// <summary>
        /// Устройства можно добавлять из клиента
        /// </summary>
        public bool IsCustomizing { get; set; }

        #endregion

        /// <summary>
        /// Конструктор из базы данных или объекта в памяти
        /// </summary>
        /// <param name="obj">объект БД</param>
        public WrapSet(DbSet obj = null) : base(obj)
        {
            if (obj != null)
            {
                Name = obj.Name;
                // Stored integers are cast straight to enums and SaveData casts them back, so the
                // numeric values must match on both sides.
                Type = (SetTypeEnum)obj.Type;
                IsOpcAllowed = obj.IsOpcAllowed;
                OpcNodeIdStyle = (SetOpcNodeIdStyleEnum)obj.OpcNodeIdStyle;
                // A null stored period stays null; SaveData writes null back, and otherwise writes
                // the ToString text form.
                OpcPollPeriod = obj.OpcPollPeriod != null ? PollDataPeriod.Parse(obj.OpcPollPeriod) : null;
                OpcQualityBetweenPoll = (SetOpcQualityBetweenPollEnum)(obj.OpcQualityBetweenPoll);
                if (obj.EquipTypeId != null)
                {
                    EquipType = EquipTypeDef.FromDb(obj.EquipTypeId);
                }
                IsPollAllowed = obj.IsPollAllowed;
                AvailableForAll = obj.AvailableForAll;
                IsCustomizing = obj.IsCustomizing;
            }
        }

        public override void LoadData(Session session)
        {
            // Children are loaded only once. A new set with no database object loads nothing and
            // is not marked loaded.
            if (!IsDataLoaded && Object != null)
            {
                // WrapSetParams: Входной параметр набора уставок
                foreach (var obj in session.Query<DbSetParam>().Where(it => it.SetId == Object))
                {
                    WrapSetParams.Add(new WrapSetParam(this, obj));
                }

                // ObjectEquips: Объекты
                foreach (var obj in session.Query<DbSetEquip>().Where(it => it.SetId == Object))
                {
                    // Keyed by equipment id, so when two links point to the same equipment, only
                    // the last one is kept.
                    ObjectEquips[obj.EquipId.Id] = new WrapObjectEquip(obj);
                }

                IsDataLoaded = true;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // DbSet
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    // A removed set is deleted only on a normal save; with saveAs it is simply not
                    // copied. In both cases its params and equipment are not saved.
                    Delete();
                }
                return;
            }
            else
            {
                if (saveAs || Object == null)
                {
                    // saveAs always builds a new DbSet, so the loaded record keeps its old values.
                    Object = new DbSet(session);
                }

                Object.Name = Name;
                Object.Type = (int)Type;
                Object.IsOpcAllowed = IsOpcAllowed;
                Object.OpcNodeIdStyle = (int)OpcNodeIdStyle;
                Object.OpcPollPeriod = OpcPollPeriod != null ? OpcPollPeriod.ToString() : null;
                Object.OpcQualityBetweenPoll = (int)OpcQualityBetweenPoll;
                Object.IsPollAllowed = IsPollAllowed;
                Object.AvailableForAll = AvailableForAll;
                Object.IsCustomizing = IsCustomizing;

                if (EquipType != null)
                {
                    // The equipment type is looked up by id in the given session.
                    Object.EquipTypeId = session.GetObjectByKey<DbEquipType>(EquipType.Id);
                }
                else
                {
                    Object.EquipTypeId = null;
                }

                session.Save(Object);
            }

            // WrapSetParams
            foreach (var wrapObj in WrapSetParams.ToArray())
            {
                // The loop runs over a copy, because saving a removed param takes that param out
                // of WrapSetParams.
                wrapObj.SaveData(session, saveAs);
            }

            // ObjectEquips
            foreach (var wrapObj in ObjectEquips.Values.ToArray())
            {
                // Removed links are deleted unless saving as new, and they leave the dictionary in
                // both cases.
                if (wrapObj.IsRemoved)
                {
                    if (!saveAs)
                    {
                        wrapObj.Delete();
                    }
                    ObjectEquips.Remove(wrapObj.EquipId);
                    continue;
                }

                // A new link is created when saving as new or when the link was never saved; it is
                // then pointed at this set's current object and at the equipment with the stored
                // id.
                if (saveAs || wrapObj.Object == null)
                {
                    wrapObj.Object = new DbSetEquip(session);
                }

                ((DbSetEquip)wrapObj.Object).SetId = Object;
                ((DbSetEquip)wrapObj.Object).EquipId = session.GetObjectByKey<DbEquip>(wrapObj.EquipId);
            }
        }

        public DbEquipType GetDbEquipType(Session session)
        {
            if (EquipType == null)
            {
                return null;
            }
            else
            {
                // Returns null when no type is bound; the true argument makes XPO read the object
                // from the database instead of reusing a cached one.
                return session.GetObjectByKey<DbEquipType>(EquipType.Id, true);
            }
        }
    }
}
