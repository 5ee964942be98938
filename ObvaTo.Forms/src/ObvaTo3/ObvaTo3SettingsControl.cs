/*
 * Hosts one settings editor per ObvaTo3 source type in a scrollable panel and shows the one picked
 * in the image combo. LoadData keeps the given settings, or fresh defaults if they are another
 * kind, selects the combo entry whose type matches, and hands those settings to that entry's
 * editor. ValidateData and SaveData delegate to the selected editor through
 * IExternalConnectionSettingsObvaTo3. Until LoadData has set ConnectionSettings, UpdateEditor only
 * hides the panel, so LoadData must run before any editor can appear.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.External;
using ObvaTo.External.ObvaTo3;

namespace ObvaTo.Forms.ObvaTo3 {
    public partial class ObvaTo3SettingsControl : XtraUserControl, IExternalConnectionSettings {
        /// <summary>
        /// Set only by LoadData and passed to whichever editor UpdateEditor shows; while null, no
        /// editor is made visible.
        /// </summary>
        private ExternalConnectionSettingsObvaTo3 ConnectionSettings;
        private List<ObvaTo3SettingsItem> EditorItems;

        public ObvaTo3SettingsControl() {
            InitializeComponent();

            EditorItems = new List<ObvaTo3SettingsItem>();
            // The image indices 0, 1 and 2 pick the SystemNode, MSSql and MSAccess images in the
            // order the designer adds them to imagesDataSources.
            EditorItems.Add(new ObvaTo3SettingsItem(ObvaTo3SourceTypeEnum.Auto, 0, new ObvaTo3SettingsAutoControl(), "Настройки источника данных"));
            EditorItems.Add(new ObvaTo3SettingsItem(ObvaTo3SourceTypeEnum.MsSql, 1, new ObvaTo3SettingsMsSqlControl(), "Настройки источника данных"));
            EditorItems.Add(new ObvaTo3SettingsItem(ObvaTo3SourceTypeEnum.MsAccess, 2, new ObvaTo3SettingsMsAccessControl(), "Настройки источника данных"));

            foreach(var item in EditorItems) {
                if (item.Editor == null) continue;
                // Editors start hidden and are docked to the top, so only the one UpdateEditor
                // turns visible takes up room in the panel.
                item.Editor.Visible = false;
                ((XtraUserControl)item.Editor).Appearance.BackColor = Color.Transparent;
                ((XtraUserControl)item.Editor).Appearance.Options.UseBackColor = true;
                item.Editor.Dock = DockStyle.Top;
                scrollableControl.Controls.Add(item.Editor);
            }
            // Each combo entry carries its ObvaTo3SettingsItem as Value, and
            // GetSelectedEditorItem casts it back from there.
            comboDataSources.Properties.Items.AddRange(EditorItems.Select(c => c.ComboItem).ToArray());

            // With null, UpdateEditor just hides the panel, so nothing shows before LoadData.
            UpdateEditor(null);
        }

        public void LoadData(ExternalConnectionSettings connectionSettings) {
            if (connectionSettings is ExternalConnectionSettingsObvaTo3)
                ConnectionSettings = (ExternalConnectionSettingsObvaTo3)connectionSettings;
            else
                ConnectionSettings = new ExternalConnectionSettingsObvaTo3();

            // Matched by SourceType; if no item has that type, selectedDataSource is null.
            var selectedDataSource = EditorItems.FirstOrDefault(c => c.Type == ConnectionSettings.SourceType);
            comboDataSources.SelectedItem = comboDataSources.Properties.Items.GetItem(selectedDataSource);

            // Setting SelectedItem may already raise SelectedIndexChanged, but when the selection
            // is unchanged it does not, so this call makes sure the editor gets the newly loaded
            // settings.
            UpdateEditor(GetSelectedEditorItem());
        }

        public bool ValidateData() {
            var settingsItem = GetSelectedEditorItem();
            if (settingsItem == null) {
                XtraMessageBox.Show(ParentForm, "Необходимо выбрать хранилище данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Each Editor must implement IExternalConnectionSettingsObvaTo3, or this cast
            // throws.
            var isValid = ((IExternalConnectionSettingsObvaTo3)settingsItem.Editor).ValidateData();
            return isValid;
        }

        public ExternalConnectionSettings SaveData() {
            // On failed validation, including no selection, null is returned and no settings
            // object is built.
            if (!ValidateData()) return null;

            // The editor fills a new object rather than ConnectionSettings.
            var item = new ExternalConnectionSettingsObvaTo3();
            var settingsItem = GetSelectedEditorItem();
            ((IExternalConnectionSettingsObvaTo3)settingsItem.Editor).SaveData(item);
            return item;
        }

        private void UpdateEditor(ObvaTo3SettingsItem settingsItem) {
            GetSelectedEditorItem();
            if (ConnectionSettings != null && settingsItem != null && settingsItem.Editor != null) {
                foreach (var editorItem in EditorItems) {
                    if (editorItem == settingsItem) continue;
                    if (editorItem.Editor == null) continue;
                    editorItem.Editor.Visible = false;
                }
                ((IExternalConnectionSettingsObvaTo3)settingsItem.Editor).LoadData(ConnectionSettings);
                // A None item still gets its editor loaded, but the panel stays hidden.
                if (settingsItem.Type != ObvaTo3SourceTypeEnum.None) {
                    settingsItem.Editor.Visible = true;
                    scrollableControl.Visible = true;
                } else {
                    scrollableControl.Visible = false;
                }
            } else {
                scrollableControl.Visible = false;
            }
        }

        private ObvaTo3SettingsItem GetSelectedEditorItem() {
            if (comboDataSources.SelectedItem == null) return null;
            return (ObvaTo3SettingsItem)((ImageComboBoxItem)comboDataSources.SelectedItem).Value;
        }

        private void comboDataSources_SelectedIndexChanged(object sender, EventArgs e) {
            var item = GetSelectedEditorItem();
            UpdateEditor(item);
        }
    }

    /// <summary>
    /// Links a source type to its combo entry and editor; the entry's Value is this item, which is
    /// how GetSelectedEditorItem gets from a selection back to its editor.
    /// </summary>
    class ObvaTo3SettingsItem {
        internal ObvaTo3SourceTypeEnum Type { get; set; }
        internal String Name { get; set; }

        internal ImageComboBoxItem ComboItem { get; set; }
        internal Control Editor { get; set; }
        internal string Title { get; set; }

        internal ObvaTo3SettingsItem(ObvaTo3SourceTypeEnum sourceType, Int32 imageIndex, Control control, String title) {
            Type = sourceType;
            Name = VspCommonHelper.GetDescription(sourceType);

            ComboItem = new ImageComboBoxItem(Name, this, imageIndex);
            Editor = control;
            Title = title;
        }
    }
}
