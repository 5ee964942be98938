using System;
using System.Drawing;


namespace ObvaTo.Map.RasterMap
{
    // обработчик обновления данных объекта карты
#if RASTER_MAP_OLD_ENUMS // repeat of UpdateRasterMapObjectEvent.cs
    public delegate void UpdateRasterMapObjectHandler(object sender, UpdateRasterMapObjectEventArgs e);
#endif

    /// <summary>
    /// Numbering starts at 1, so default(RasterMapObjectTypeEnum) is 0, which is not a defined
    /// shape.
    /// </summary>
    public enum RasterMapObjectTypeEnum
    {
        Elipse = 1,
        Rectangle = 2,
        Polygon = 3,
        Symbol = 4,
    }

#if RASTER_MAP_OLD_ENUMS // repeat of StatusEnumDevExpress (IMap.cs) that nothing uses; it hid ObvaTo.Map.StatusEnum from RasterIMap
    /// <summary>
    /// Internal to this namespace. It has the same name as the public ObvaTo.Map.StatusEnum, so a
    /// file that imports both namespaces must qualify the name.
    /// </summary>
    enum StatusEnum
    {
        None = 0,
        Moved = 1,
    }
#endif

    #region Enum
    /// <summary>
    /// Result of testing a point against a shape: None means no hit. A hit is a vertex, an edge
    /// line or the filled interior.
    /// </summary>
    public enum HitTestEnum
    {
        None = 0,
        Vertex = 1,
        Line = 2,
        Fill = 3
    }
    #endregion
}
