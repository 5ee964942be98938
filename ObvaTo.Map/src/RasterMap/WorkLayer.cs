using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Рабочий слой карты
    /// </summary>
    public class WorkLayer : IMapLevel
    {
        /// <summary>
        /// Слой растровой карты
        /// </summary>
        public RasterMapLayer MapLayer;

        /// <summary>
        /// Уровень карты в базе данных
        /// </summary>
        public DbMapLevel itemMapLevel { get; set; }

        /// <summary>
        /// Ключ слоя
        /// </summary>
        public string Key
        {
            // Throws if MapLayer is null. A layer not yet saved to the database has ID 0, so its
            // key is "0".
            get { return MapLayer.ID.ToString(); }
        }
    }
}
