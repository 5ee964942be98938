namespace ObvaTo.Services
{
    /// <summary>
    /// Класс состояния объекта базы данных
    /// </summary>
    public class ObjectStatusSourse
    {
        /// <summary>
        /// Список контролируемых объектов системой АСУ ТП (db.DbSystemNode)
        /// </summary>
        public System.Collections.Generic.HashSet<int> SystemNodeIds { get; private set; }
        /// <summary>
        /// Список контролируемых объектов систем связей (db.DbGroupConnection)
        /// </summary>
        public System.Collections.Generic.HashSet<int> GroupConnectionIds { get; private set; }
        /// <summary>
        /// Список контролируемых приборов (db.DbEquip)
        /// </summary>
        public System.Collections.Generic.HashSet<int> EquipIds { get; private set; }
        /// <summary>
        /// All three sets start empty, so an object counts as monitored only once its Id is added.
        /// </summary>
        public ObjectStatusSourse()
        {
            this.SystemNodeIds = new System.Collections.Generic.HashSet<int>();
            this.GroupConnectionIds = new System.Collections.Generic.HashSet<int>();
            this.EquipIds = new System.Collections.Generic.HashSet<int>();
        }
    }
}
