/*
 * Two map dialogs. One lists the layers of the map from the MapData passed in the form parameters,
 * saves the chosen layer as a level of the chosen type, adds it to the map and returns its key as
 * the result. The other edits the map's scale within the range of its number box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;

namespace ObvaTo.Map
{
    /// <summary>
    /// Links a layer of the map (Params.Objects: MapData) as a work level of the chosen type: the
    /// level is saved (LevelItem.Save) and added to the map, whose AddWorkLevelEvent updates the
    /// level tree.
    /// </summary>
    public class FormLinkLayer : VspForm
    {
        private readonly ListBox listLayers = new ListBox { Dock = DockStyle.Fill };
        private readonly ComboBox comboType = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private MapData mapData;

        public FormLinkLayer()
        {
            Text = "Привязать слой";
            var butOk = new Button { Text = "OK", Dock = DockStyle.Bottom };
            butOk.Click += butOk_Click;
            Controls.Add(listLayers);
            Controls.Add(comboType);
            Controls.Add(butOk);
            foreach (TypeLevelEnum type in Enum.GetValues(typeof(TypeLevelEnum)))
                comboType.Items.Add(type);
            comboType.SelectedItem = TypeLevelEnum.Node;
        }

        protected override void OnLoadData()
        {
            mapData = Params.Objects.OfType<MapData>().FirstOrDefault();
            // Without a MapData or its map the list stays empty, and OK then does nothing and
            // leaves the form open.
            if (mapData?.Map == null) return;
            var layers = mapData.Map.GetLayersName();
            for (int i = 0; i < layers.GetLength(0); i++)
                listLayers.Items.Add(layers[i, 0]);
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (mapData?.Map == null || listLayers.SelectedItem == null) return;
            // The new level and the DbMapLevel fetched back by key below share the session of the
            // map's item.
            var session = (UnitOfWork)mapData.itemMap.Session;
            var item = new LevelItem(session) { MapData = mapData, TypeLevel = (TypeLevelEnum)comboType.SelectedItem };
            int id = item.Save((string)listLayers.SelectedItem);
            // Save returns -1 when the level was not stored. Then nothing is added and no result
            // is set, but the form still closes.
            if (id != -1)
            {
                mapData.Map.AddWorkLevel(session.GetObjectByKey<DbMapLevel>(id));
                Params.Result = id;
            }
            Close();
        }
    }

    /// <summary>
    /// Sets the scale of the map (IMap.Scale).
    /// </summary>
    public class FormScale : Form
    {
        private readonly NumericUpDown numScale = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 4, Maximum = 100000000, Minimum = 0.0001M };
        private IMap map;

        public FormScale()
        {
            Text = "Масштаб";
            var butOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            butOk.Click += (s, e) => map.Scale = (double)numScale.Value;
            Controls.Add(numScale);
            Controls.Add(butOk);
            AcceptButton = butOk;
            Height = 100;
        }

        public IMap Map
        {
            get { return map; }
            set
            {
                map = value;
                // Value must lie within Minimum..Maximum, so the map's scale is clamped first: a
                // scale of 0 shows as 0.0001. Map must be set before OK, because the click writes
                // the scale to it.
                numScale.Value = Math.Max(numScale.Minimum, Math.Min(numScale.Maximum, (decimal)map.Scale));
            }
        }
    }
}
