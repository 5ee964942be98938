/*
 * Three small map dialogs. The street search filters the rows of the map's table on every change
 * of the text and hands the chosen row's joined IDs back to the map. The field dialog reads the
 * saved street settings from the map as XML, fills the table list from the chosen layer and the
 * field lists from the chosen table, and writes the settings back on OK. The progress form is
 * driven by the code running the long operation, which must read its cancel flag.
 */
using System;
using ObvaTo.Data;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Map
{
    /// <summary>
    /// Street search of a Zulu map: lists the rows of the map's street table that contain the
    /// entered text; a double click shows the row's objects (the IDs joined with '_').
    /// </summary>
    public class FormFindStreet : Form
    {
        private readonly ZuluMap map;
        private readonly TextBox textStreet = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox listRows = new ListBox { Dock = DockStyle.Fill };

        public FormFindStreet(ZuluMap map)
        {
            this.map = map;
            Text = "Поиск улицы";
            // The list is added before the text box, so the text box, added last, takes the top
            // strip and the filled list takes the space under it.
            Controls.Add(listRows);
            Controls.Add(textStreet);
            // Every keystroke, and every change made through Street, rebuilds the list from the
            // whole table.
            textStreet.TextChanged += (s, e) => Fill();
            listRows.DoubleClick += (s, e) =>
            {
                // The first column holds the IDs joined with '_', so "12_15" is passed on as
                // {"12", "15"}.
                if (listRows.SelectedItem is DataRow row)
                    this.map.ShowObject(row[0].ToString().Split('_'), true);
            };
            // The list holds DataRow objects, and the shown text is every column after the first:
            // a row ("12_15", "Lenina", "Center") reads "Lenina, Center".
            listRows.Format += (s, e) => e.Value = string.Join(", ", ((DataRow)e.ListItem).ItemArray.Skip(1));
        }

        public string Street
        {
            get { return textStreet.Text; }
            // Null becomes an empty string; a changed text raises TextChanged and so refills the
            // list.
            set { textStreet.Text = value ?? ""; }
        }

        private void Fill()
        {
            listRows.Items.Clear();
            foreach (DataRow row in map.Table.Rows)
            {
                // This is a case-insensitive substring match in the current culture. An empty text
                // matches every row, and a DBNull cell reads as an empty string.
                if (row["Улица"].ToString().IndexOf(textStreet.Text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    listRows.Items.Add(row);
            }
        }
    }

    /// <summary>
    /// Choice of the layer, table and fields that hold a Zulu map's streets (StreetDefines).
    /// </summary>
    public class FormFieldsStreet : Form
    {
        private readonly ZuluMap map;
        private readonly StreetDefines defines;
        private readonly ComboBox comboLayer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox comboTable = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox[] comboFields = new ComboBox[5];
        private static readonly string[] Captions = { "Слой", "Таблица", "ID", "Улица", "Район", "Населенный пункт", "Регион" };

        public FormFieldsStreet(ZuluMap map)
        {
            this.map = map;
            // If XML.Deserialize gives null, a default StreetDefines is edited instead.
            defines = XML.Deserialize<StreetDefines>(map.XmlStreetDefines) ?? new StreetDefines();
            Text = "Таблица адресов";
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            var combos = new ComboBox[7];
            combos[0] = comboLayer;
            combos[1] = comboTable;
            // Field boxes use DropDown, so a field name can be typed even when it is not listed;
            // the layer and table boxes accept only listed items.
            for (int i = 0; i < comboFields.Length; i++)
                combos[i + 2] = comboFields[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            for (int i = 0; i < combos.Length; i++)
            {
                table.Controls.Add(new Label { Text = Captions[i], AutoSize = true }, 0, i);
                combos[i].Width = 250;
                table.Controls.Add(combos[i], 1, i);
            }
            var butOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            table.Controls.Add(butOk, 1, combos.Length);
            AcceptButton = butOk;
            Controls.Add(table);

            var layers = map.GetLayersName();
            for (int i = 0; i < layers.GetLength(0); i++)
                comboLayer.Items.Add(layers[i, 0]);
            comboLayer.SelectedIndexChanged += (s, e) =>
            {
                comboTable.Items.Clear();
                comboTable.Items.AddRange(this.map.GetTables((string)comboLayer.SelectedItem));
            };
            comboTable.SelectedIndexChanged += (s, e) =>
            {
                var fields = this.map.GetFilds((string)comboLayer.SelectedItem, (string)comboTable.SelectedItem);
                foreach (var combo in comboFields)
                {
                    combo.Items.Clear();
                    combo.Items.AddRange(fields);
                }
            };
            // Order matters: selecting the layer fills the table list, and selecting the table
            // fills the field lists, so the saved table can be found and the field lists are ready
            // before their texts are set.
            comboLayer.SelectedItem = defines.Layer[0];
            comboTable.SelectedItem = defines.TableName;
            // The values follow the order of comboFields and of Captions[2..6]: ID, street, area,
            // town, region.
            string[] values = { defines.FieldID, defines.FieldStreet, defines.FieldArea, defines.FieldToun, defines.FieldRegion };
            for (int i = 0; i < comboFields.Length; i++)
                comboFields[i].Text = values[i];
            butOk.Click += (s, e) =>
            {
                defines.Layer[0] = (string)comboLayer.SelectedItem;
                // An unselected table is stored as an empty string, while the layer is stored as
                // whatever SelectedItem holds, null included.
                defines.TableName = (string)comboTable.SelectedItem ?? "";
                defines.FieldID = comboFields[0].Text;
                defines.FieldStreet = comboFields[1].Text;
                defines.FieldArea = comboFields[2].Text;
                defines.FieldToun = comboFields[3].Text;
                defines.FieldRegion = comboFields[4].Text;
                // The whole settings object goes back to the map as XML; the button's DialogResult
                // closes a modally shown form.
                this.map.XmlStreetDefines = XML.Serialize(defines);
            };
        }
    }

    /// <summary>
    /// Progress of a long map operation (the square grid); the user may cancel it.
    /// </summary>
    public class FormPrBar : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        /// <summary>
        /// The Cancel button sets this flag; the form stops nothing itself, so the running
        /// operation must check it between steps.
        /// </summary>
        public bool cancel;

        public FormPrBar()
        {
            var butCancel = new Button { Text = "Отмена", Dock = DockStyle.Bottom };
            butCancel.Click += (s, e) => cancel = true;
            Controls.Add(butCancel);
            Controls.Add(progressBar);
            Height = 100;
        }

        public int MinValue { get { return progressBar.Minimum; } set { progressBar.Minimum = value; } }
        public int MaxValue { get { return progressBar.Maximum; } set { progressBar.Maximum = value; } }

        public int Value
        {
            get { return progressBar.Value; }
            set
            {
                // The value is clamped to the range: with 0..100, 150 shows as 100 and -5 as 0.
                // DoEvents then lets the form repaint and handle a Cancel click while the calling
                // thread is busy with the operation.
                progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value));
                Application.DoEvents();
            }
        }

        public void CloseNow()
        {
            Close();
        }
    }
}
