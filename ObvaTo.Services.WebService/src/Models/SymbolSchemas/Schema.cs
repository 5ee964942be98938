using System;
using System.Collections.Generic;

namespace ObvaTo.Services.WebService.Models.SymbolSchemas
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Schema
    {
        /// <summary>
        /// id схемы
        /// </summary>
        public Int32? Id { get; set; }

        /// <summary>
        /// Тип схемы
        /// </summary>
        public Int32 Type { get; set; }

        /// <summary>
        /// Тип оборудования (абстрактного)
        /// </summary>
        public Int32? EquipTypeId { get; set; }

        /// <summary>
        /// Наименование схемы
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Разрешить загружать параметры только из определенных схем
        /// </summary>
        public Boolean AvailableForAll { get; set; }

        /// <summary>
        /// Привязанное оборудование
        /// </summary>
        public IEnumerable<Int32> Equips { get; set; }
    }
}
