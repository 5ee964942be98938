/*
 * Edits a user's default map and connection name. LoadData fills the map list from the database,
 * shows the stored values, and then binds the properties object so that later edits write straight
 * back into it. The change handlers wired in the constructor do nothing while userProperties is
 * null, so LoadData's own filling cannot overwrite the stored values.
 */
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Choice of the user's default map (page "Используемый сервер ГИС" of VspFormUser): the map
    /// and the name of its connection. The choice is kept in <see cref="userProperties"/>.
    /// </summary>
    public class VspUserDefaultGisControl : VspUserControl
    {
        private readonly ImageComboBoxEdit comboMap = new ImageComboBoxEdit();
        private readonly TextEdit textConnectionName = new TextEdit();

        internal UserPropertiesDefaultGis userProperties;

        public VspUserDefaultGisControl()
        {
            Controls.Add(new LabelControl { Text = "Карта:", Location = new System.Drawing.Point(8, 11) });
            comboMap.Location = new System.Drawing.Point(120, 8);
            comboMap.Width = 300;
            Controls.Add(comboMap);
            Controls.Add(new LabelControl { Text = "Подключение:", Location = new System.Drawing.Point(8, 39) });
            textConnectionName.Location = new System.Drawing.Point(120, 36);
            textConnectionName.Width = 300;
            Controls.Add(textConnectionName);
            // An EditValue that is not an int, such as null after the items are cleared, is stored
            // as 0, the same value as the "Не выбрана" item.
            comboMap.EditValueChanged += (s, e) => { if (userProperties != null) userProperties.MapId = comboMap.EditValue as int? ?? 0; };
            textConnectionName.EditValueChanged += (s, e) => { if (userProperties != null) userProperties.ConnectionName = textConnectionName.Text; };
        }

        public void LoadData(Session session, UserPropertiesDefaultGis properties)
        {
            // Unbinding first makes the handlers ignore the EditValueChanged events raised while
            // items and values are reset below. Assigning it again at the end turns write-back
            // back on.
            userProperties = null;
            comboMap.Properties.Items.Clear();
            // Value 0 is the no-map choice, matching the 0 the handler stores when nothing is
            // selected. Real maps follow, sorted by name.
            comboMap.Properties.Items.Add(new ImageComboBoxItem("Не выбрана", 0));
            foreach (var map in session.Query<DbMap>().OrderBy(it => it.Name).ToList())
                comboMap.Properties.Items.Add(new ImageComboBoxItem(map.Name, map.Id));
            comboMap.EditValue = properties.MapId;
            textConnectionName.Text = properties.ConnectionName;
            userProperties = properties;
            IsDataLoaded = true;
        }
    }
}
