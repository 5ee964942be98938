using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Client;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Map;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests.Client
{
    /// <summary>The desktop client (008) signed in to the application service: its main window and the map (015) it opens.</summary>
    [Collection("Client")]
    public class ClientTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>Creates the main window as Program.Main does after the sign-in, shows it and clicks one of its menu items.</summary>
        private static void OpenFromMainWindow<T>(string menuItem, Action<T> check) where T : Form
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            var main = VspFormManager.CreateForm<FormMain>();
            VspFormManager.MainForm = main.Form;
            try
            {
                main.Form.Show();
                Application.DoEvents();
                main.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == menuItem).PerformClick();
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();
                Assert.Null(error);
                var form = main.Form.MdiChildren.OfType<T>().Single();
                Assert.True(form.Visible);
                check(form);
            }
            finally
            {
                main.Form.Close();
                VspFormManager.CatchError -= handler;
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>Program.Main repeats the sign-in while the main window closes with NeedNewSystemEnter set.</summary>
        [Fact]
        public void MainWindowChangeOfUserLeadsBackToSignIn()
        {
            var main = VspFormManager.CreateForm<FormMain>();
            VspFormManager.MainForm = main.Form;
            try
            {
                main.Form.Show();
                Application.DoEvents();
                Assert.True(main.Form.IsMdiContainer);
                main.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())
                    .Single(i => i.Text == "Сменить пользователя").PerformClick();
                Application.DoEvents();
                Assert.True(VspFormManager.NeedNewSystemEnter);
                Assert.False(main.Form.Visible);
            }
            finally
            {
                VspFormManager.NeedNewSystemEnter = false;
                main.Form.Dispose();
                VspFormManager.MainForm = null;
            }
        }

        [Fact]
        public void MapOpensWithItsLevelAndObject()
        {
            // The user's map as the GIS settings store it: an OpenStreetMap with one named connection, a level of
            // nodes and one node with coordinates.
            int nodeId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var map = new DbMap(uow)
                {
                    Name = "Карта",
                    GISType = (int)TypeMapEnum.OpenStreetMap,
                    MapObjectParams = new MapObjectParams().ToString(),
                    StreetDefines = string.Empty,
                };
                var connection = new MapConnectParams();
                connection.Params.Add(new MapConnectParam { Name = "Подключение", Data = new OpenStreetConnectParams().ToString() });
                map.ConnectParams = connection.ToString();
                new DbMapLevel(uow) { MapId = map, TypeLevel = (int)TypeLevelEnum.Node, MapObjectId = "Узлы" };
                var node = new DbNode(uow) { Name = "Котельная " + Guid.NewGuid().ToString("N"), Latitude = 55.75, Longitude = 37.62 };
                uow.CommitChanges();
                nodeId = node.Id;
                var gis = UserPropertiesDefaultGis.FromDb(uow, uow.GetObjectByKey<DbUser>(VspClient.Default.UserId));
                gis.MapId = map.Id;
                gis.ConnectionName = "Подключение";
                gis.Save(uow);
                uow.CommitChanges();
            }

            OpenFromMainWindow<VspFormMaps>("Карта", form =>
            {
                var map = FindControl<ObvaTo.Map.MapControl>(form).Map;
                Assert.IsType<OpenStreetMap>(map);
                Assert.Equal(MapState.Init, map.MapState);
                Assert.Equal("Узлы", map.WorkLevels.Single().MapObjectId);
                var layers = ((DevExpress.XtraMap.MapControl)map.Control).Layers;
                var nodes = layers.OfType<DevExpress.XtraMap.VectorItemsLayer>().Single(l => l.Name == "Узлы");
                var dot = nodes.Data.Items.OfType<DevExpress.XtraMap.MapDot>().Single();
                Assert.Equal(55.75, ((DevExpress.XtraMap.GeoPoint)dot.Location).Latitude);
                Assert.Equal(37.62, ((DevExpress.XtraMap.GeoPoint)dot.Location).Longitude);
            });
        }

        private static T FindControl<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t) return t;
                var found = FindControl<T>(c);
                if (found != null) return found;
            }
            return null;
        }
    }
}
