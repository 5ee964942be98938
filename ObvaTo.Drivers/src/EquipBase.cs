using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Оборудование (ограничитель, модуль). <para></para>
    /// (Equip (limiter, module))
    /// </summary>
    public class EquipBase
    {
        public int MaxTaskPriority;
        /// <summary>
        /// Родительское оборудование
        /// </summary>
        public EquipBase Parent { get; private set; }
        /// <summary>
        /// Драйвер
        /// </summary>
        public Driver Driver { get; private set; }
        /// <summary>
        /// Описание оборудования <para></para>
        /// Description of limiter, module
        /// </summary>
        public EquipDef EquipDef { get; private set; }
        /// <summary>
        /// Описание группы оборудования, к которой принадлежит ограничитель
        /// </summary>
        public GroupConnectionDef GroupConnectionDef { get; private set; }
        /// <summary>
        /// Pending tasks for this device; Complete finishes every one of them and then empties the
        /// list.
        /// </summary>
        public List<EquipTask> EquipTasks { get; private set; }
        public virtual AssvSysInfo AssvSysInfo => null;
        /// <summary>
        /// Пароль (интерфейсный адаптер GT600)<para></para>
        /// (password (GT600 interface adapter))
        /// </summary>
        public string AdapterPassword = "";
        /// <summary>
        /// Временные данные
        /// </summary>
        public Dictionary<string, object> TempData { get; private set; } = new Dictionary<string, object>();

        protected EquipBase(Driver driver, EquipDef equipDef, GroupConnectionDef groupConnectionDef)
        {
            EquipTasks = new List<EquipTask>();

            // A null driver is allowed here and leaves Driver unset until SetDriver is called.
            if (driver != null)
            {
                Driver = driver;
                Driver.Equip = this;
            }

            EquipDef = equipDef;
            GroupConnectionDef = groupConnectionDef;
        }

        /// <summary>
        /// Задает текущий драйвер
        /// </summary>
        public void SetDriver(Driver driver)
        {
            // Unlike the constructor, this has no null check, so a null driver throws when Equip
            // is assigned.
            Driver = driver;
            Driver.Equip = this;
            // The device definition takes its type code from the driver only when the driver has
            // type info; otherwise the old code stays.
            if (driver.EquipTypeInfo != null)
            {
                EquipDef.EquipTypeCode = driver.EquipTypeInfo.Code;
            }
        }

        public void SetParent(EquipBase parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Every pending task gets the same error, so a device-level failure finishes all of its
        /// tasks at once.
        /// </summary>
        public void Complete(ErrorEnum error)
        {
            EquipTasks.ForEach(c => c.Complete(error));
            EquipTasks.Clear();
            // Runs after the list is cleared, so an override sees no pending tasks.
            OnComplete(error);
        }

        protected virtual void OnComplete(ErrorEnum error)
        {
        }
    }
}
