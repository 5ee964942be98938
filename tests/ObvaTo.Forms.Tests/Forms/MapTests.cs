using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Map;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>
    /// The colours the maps paint the states of their objects in, and the links of the objects placed on a map.
    /// </summary>
    [Collection("Client")]
    public class MapTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// A steady and a blink colour the user sets for a state are the colours the maps paint the state in: the raster
        /// map reads them by the state, the street maps by the level.
        /// </summary>
        [Fact]
        public void StateColoursSetAreTheColoursPainted()
        {
            var steady = Color.FromArgb(255, 0x10, 0x80, 0xF0);
            var blink = Color.FromArgb(255, 0xE0, 0x20, 0x30);
            try
            {
                MyColor.SetColor(steady, StatusEnum.Alarm, false);
                MyColor.SetColor(blink, StatusEnum.Alarm, true);
                Assert.Equal(new[] { steady.ToArgb(), blink.ToArgb() }, new[] { MyColor.GetColor(StatusEnum.Alarm, false).ToArgb(), MyColor.GetColor(StatusEnum.Alarm, true).ToArgb() });
                Assert.Equal(new[] { steady.ToArgb(), blink.ToArgb() }, new[] { Color.FromArgb(MyColor.GetColor((int)StatusEnum.Alarm, false)).ToArgb(), Color.FromArgb(MyColor.GetColor((int)StatusEnum.Alarm, true)).ToArgb() });
            }
            finally
            {
                MyColor.SetDef();
            }
        }

        /// <summary>
        /// A street map opened by the maps screen links a node that has a position under the layer the street map puts
        /// nodes on ("Объекты учета"), as the map's key of a placed node reads: the node's link is not taken for a measure
        /// point's link of the same Id.
        /// </summary>
        [Fact]
        public void StreetMapLinksANodeUnderTheNodeLayer()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var node = new DbNode(uow) { Name = "Объект", Type = (int)NodeTypeEnum.Ordinary, Latitude = 55.75, Longitude = 37.62 };
                var map = new DbMap(uow) { Name = "OpenStreetMap", GISType = (int)TypeMapEnum.OpenStreetMap, ConnectParams = new OpenStreetConnectParams().ToString(), StreetDefines = string.Empty, MapObjectParams = new MapObjectParams().ToString() };
                uow.CommitChanges();
                MapsHelper.SincMapObjects(map);
                uow.CommitChanges();
                var link = uow.Query<DbMapNode>().Single(it => it.MapId.Id == map.Id && it.NodeId.Id == node.Id);
                Assert.Equal(new LevelItem(uow) { TypeLevel = TypeLevelEnum.Node }.GetDefLevelName() + "_" + node.Id, link.MapObjectId);
            }
        }
    }
}
