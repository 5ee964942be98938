/*
 * Seeds and maintains map links in the database. When no DbMap exists but some measure scheme or
 * node has both coordinates, AddDefaultMap creates an OpenStreetMap map, links those objects to it
 * and points every user's default GIS properties at it. For the three supported map types,
 * SincMapObjects creates or updates one link record per coordinated measure scheme and node, and
 * deletes links whose object no longer qualifies. It leaves the commit to the caller.
 */
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    public class MapsHelper
    {
        /// <summary>
        /// Returns true only when there are zero maps and at least one scheme or node has both
        /// Longitude and Latitude.
        /// </summary>
        public static bool IsNeedAddDefaultMap(DevExpress.Xpo.UnitOfWork session)
        {
            if (!session.Query<DbMap>().Any())
            {
                if (session.Query<DbMeasureScheme>().Any(c => c.Longitude != null && c.Latitude != null)) return true;
                if (session.Query<DbNode>().Any(c => c.Longitude != null && c.Latitude != null)) return true;
            }

            return false;
        }

        public static void AddDefaultMap(DevExpress.Xpo.UnitOfWork session)
        {
            var measureSchemes = session.Query<DbMeasureScheme>().Where(c => c.Longitude != null && c.Latitude != null).ToArray();
            var nodes = session.Query<DbNode>().Where(c => c.Longitude != null && c.Latitude != null).ToArray();

            // If nothing has coordinates, no map is created.
            if (measureSchemes.Length == 0 && nodes.Length == 0) return;

            var map = new DbMap(session) { Name = "OpenStreetMap" };
            map.GISType = (int)TypeMapEnum.OpenStreetMap;
            map.ConnectParams = new OpenStreetConnectParams().ToString();
            map.StreetDefines = string.Empty;
            map.MapObjectParams = new MapObjectParams().ToString();

            // Links are built before the first commit, so the map and its links are saved together
            // before users are pointed at map.Id.
            SincMapObjects(map);

            session.CommitChanges();

            foreach (var user in session.Query<DbUser>())
            {
                var userProps = UserPropertiesDefaultGis.FromDb(session, user);
                userProps.ConnectionName = "Подключение";
                userProps.MapId = map.Id;
                userProps.Save(session);

            }
            session.CommitChanges();
        }

        public static bool AllowSincMapObjects(TypeMapEnum typeMap)
        {
            switch (typeMap)
            {
                case TypeMapEnum.OpenStreetMap:
                case TypeMapEnum.MapQuest:
                case TypeMapEnum.BingMap:
                    return true;
            }

            return false;
        }


        public static void SincMapObjects(DbMap map)
        {
            if (!AllowSincMapObjects((TypeMapEnum)map.GISType))
                return;

            var session = map.Session;

            // Hash sets make the Contains checks in the removal loops constant time.
            var ms = VspCommonHelper.ToHashSet(session.Query<DbMeasureScheme>()
                .Where(c => c.Longitude != null && c.Latitude != null));
            var node = VspCommonHelper.ToHashSet(session.Query<DbNode>().Where(c => c.Longitude != null && c.Latitude != null));

            // Keyed by the linked scheme; two links from this map to the same scheme would make
            // ToDictionary throw ArgumentException.
            var msMapObjects = session.Query <DbMapMeasureScheme>()
                .Where(it => it.MapId == map)
                .ToDictionary(it => it.MeasureSchemeId);

            var nodeMapObjects = session.Query<DbMapNode>()
                .Where(it => it.MapId == map)
                .ToDictionary(it => it.NodeId);


            foreach (var it in ms)
            {

                // Existing links are reused and all their fields are rewritten; for example,
                // scheme Id 42 gets the fixed prefix followed by 42.
                if (!msMapObjects.TryGetValue(it, out var mapObject))
                {
                    mapObject = new DbMapMeasureScheme(session);
                }

                mapObject.MapId = map;
                mapObject.MeasureSchemeId = it;
                mapObject.MapObjectId = string.Format("Точки учета#ВЗЛЕТСП_{0}", it.Id);
            }

            // Links for schemes that lost a coordinate or no longer exist are deleted.
            foreach (var it in msMapObjects.Values)
            {
                if (!ms.Contains(it.MeasureSchemeId))
                {
                    it.Delete();
                }
            }

            foreach (var it in node)
            {

                if (!nodeMapObjects.TryGetValue(it, out var mapObject))
                {
                    mapObject = new DbMapNode(session);
                }

                mapObject.MapId = map;
                mapObject.NodeId = it;
                mapObject.MapObjectId = string.Format("Объекты учета#ВЗЛЕТСП_{0}", it.Id);
            }

            // The same removal rule as for schemes is applied to node links.
            foreach (var it in nodeMapObjects.Values)
            {
                if (!node.Contains(it.NodeId))
                {
                    it.Delete();
                }
            }
        }
    }
}
