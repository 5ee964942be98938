namespace ObvaTo.Map.RasterMap
{
    /// <summary>
    /// Событие обновления объекта
    /// </summary>
    public delegate void UpdateRasterMapObjectHandler(object sender, UpdateRasterMapObjectEventArgs e);

    /// <summary>
    /// Carries the database ID of the object that was updated.
    /// </summary>
    public class UpdateRasterMapObjectEventArgs : System.EventArgs
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int ID;
    }
}
