namespace ObvaTo.Data
{
    /// <summary>
    /// Предоставляет коллекцию групп входов с указанием битовых номеров.
    /// </summary>
    public class EquipEventBitNumberGroupCollection : BitNumberGroupCollectionBase<EquipEventBitNumberGroup>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public EquipEventBitNumberGroupCollection()
        {
            // With a single group its name is hidden.
            this.ShowNameOfSingleGroup = false;
        }

        /// <summary>
        /// Преобразовать группы с входами в обычный класс, 
        /// который не редактируется в PropertyGrid 
        /// и используется в этапах 2 и 3.
        /// </summary>
        public BitNumberGroupCollection ToBitNumberGroupCollection()
        {
            var ret = new BitNumberGroupCollection();
            // Bit arrays are cloned so the result does not share them with the editable groups.
            foreach (var item in this.Groups) ret.Groups.Add(new BitNumberGroup( item.Name, item.Style, (BitNumberArray)item.BitNumbers.Clone()));
            return ret;
        }

        /// <summary>
        /// Преобразовать группы с входами в класс, 
        /// типа которых определился после загрузки конфигурации, когда появился IDomain
        /// </summary>
        public static EquipEventBitNumberGroupCollection FromBitNumberGroupCollection(BitNumberGroupCollection bitNumberGroupCollection, EquipTypeInfo equipTypeInfo)
        {
            var ret = new EquipEventBitNumberGroupCollection();
            // Each group is looked up by name in equipTypeInfo.EquipEventGroups, so every name
            // must exist there; bit arrays are cloned.
            foreach (var item in bitNumberGroupCollection.Groups) ret.Groups.Add(new EquipEventBitNumberGroup(equipTypeInfo.EquipEventGroups[item.Name], (BitNumberArray)item.BitNumbers.Clone()));
            return ret;
        }
    }
}
