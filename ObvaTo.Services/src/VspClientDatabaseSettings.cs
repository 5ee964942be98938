/*
 * Holds a data source, a collection of cached tables and a data-layer type; all three are set once
 * by the constructor.
 */
using ObvaTo.Data;

namespace ObvaTo.Services;

internal class VspClientDatabaseSettings
{
    internal string DataSource { get; private set; }
    internal CachedTableCollection CachedTables { get; private set; }
    internal DataLayerTypeEnum DataLayerType { get; private set; }

    internal VspClientDatabaseSettings(string dataSource, CachedTableCollection cachedTables, DataLayerTypeEnum dataLayerType)
    {
        DataSource = dataSource;
        CachedTables = cachedTables;
        DataLayerType = dataLayerType;
    }
}
