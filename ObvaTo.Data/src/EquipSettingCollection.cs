using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Коллекция параметров настроек
    /// </summary>
    /// <remarks>setOrder - должен быть уникальным в каждой группе запросов, начинаться должен с 0, должен идти подрят.</remarks>
    public class EquipSettingCollection:ReadOnlyCollection<EquipSettingParam>
    {
        /// <summary>
        /// Kept so the version and serial number positions can be read from the equipment
        /// specification first.
        /// </summary>
        private readonly EquipTypeInfo EquipTypeInfo;

        /// <summary>
        /// The same list that backs the read-only base, so adding here shows through the public
        /// view at once.
        /// </summary>
        internal List<EquipSettingParam> InnerList { get; private set; }

        internal EquipSettingCollection(EquipTypeInfo equipTypeInfo):base(new List<EquipSettingParam>())
        {
            EquipTypeInfo = equipTypeInfo;
            // Items is the list passed to the base constructor, so this cast holds and gives a
            // writable handle to it.
            InnerList = (List<EquipSettingParam>)Items;
        }

        /// <summary>
        /// Returns the smallest read order not yet taken, counting from 0. Parameters without a
        /// read order are ignored. Example: with orders 0, 1, 3 in use the result is 2, and an
        /// empty collection gives 0.
        /// </summary>
        internal int GetNextReadOrder()
        {
            int res = 0;
            HashSet<int> existsReadOrders = InnerList.Where(c => c.ReadOrder.HasValue).Select(c => c.ReadOrder.Value).ToHashSet();

            while (existsReadOrders.Contains(res))
                res++;
            return res;
        }

        public EquipSettingParam FindByName(string name)
        {
            return InnerList.FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// When no parameter has this read order, the Version parameter is returned instead, or
        /// null when there is none.
        /// </summary>
        public EquipSettingParam FindByReadOrder(int readOrder)
        {
            var versionParam = FindByName("Version");

            return InnerList.FirstOrDefault(c => c.ReadOrder.HasValue && c.ReadOrder.Value == readOrder)??versionParam;
        }

        /// <summary>
        /// Получить позицию в которой распологается значение Version в данной спецификации оборудования
        /// </summary>
        /// <returns><para>-1: если не удалось определить позицию</para></returns>
        public int GetReadOrderOfVersion()
        {
            // A VersionPositions array needs at least two entries, and only the element at index 1
            // is used as the position.
            if (EquipTypeInfo.VersionPositions != null && EquipTypeInfo.VersionPositions.Length > 1)
                return EquipTypeInfo.VersionPositions[1];

            //Старый способ определения позиции
            var equipSettingParam = FindByName("Version");

            // -1 means the position is unknown, either because there is no Version parameter or
            // because it has no read order.
            if (equipSettingParam == null || equipSettingParam.ReadOrder == null) return -1;

            return equipSettingParam.ReadOrder.Value;
        }

        /// <summary>
        /// Получить позицию в которой распологается значение SerialNumber в данной спецификации оборудования
        /// </summary>
        /// <returns><para>-1: если не удалось определить позицию</para></returns>
        public int GetReadOrderOfSerialNumber()
        {
            // As for the version, only index 1 is used, and an array of length 0 or 1 falls back
            // to a lookup by name.
            if (EquipTypeInfo.SerialNumberPositions != null && EquipTypeInfo.SerialNumberPositions.Length > 1)
                return EquipTypeInfo.SerialNumberPositions[1];

            //Старый способ определения позиции
            var equipSettingParam = FindByName("SerialNumber");

            if (equipSettingParam == null || equipSettingParam.ReadOrder == null) return -1;

            return equipSettingParam.ReadOrder.Value;
        }
    }
}
