/*
 * Pairs a DevExpress map layer with its database map level and uses the layer's name as the key.
 */
using DevExpress.XtraMap;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map.OpenStreet
{
    public class WorkLayer : IMapLevel
    {
        public LayerBase MapLayer;

        public DbMapLevel itemMapLevel { get; set; }

        public string Key { get { return MapLayer.Name; } }
    }
}
