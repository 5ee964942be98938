/*
 * Delegate types for data events; all four take the sender as object and differ only in the
 * argument class passed with it.
 */
namespace ObvaTo.Data
{
    public delegate void DataEventEventHandler(object sender, DataEventArgs args);

    public delegate void DataEventToCollectionEventHandler(object sender, DataEventToCollectionEventArgs e);

    public delegate void DataEventToCollectionsEventHandler(object sender, DataEventToCollectionsEventArgs e);

    public delegate void DataEventToObjectEventHandler(object sender, DataEventToObjectEventArgs e);
}
