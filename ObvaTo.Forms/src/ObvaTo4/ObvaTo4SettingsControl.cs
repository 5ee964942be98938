/*
 * Lets the user pick a data source type for an external connection and edit its settings in the
 * matching editor control. The constructor registers the settings items (here only a file source),
 * hosts each editor hidden inside the scroll area and fills the combo. LoadData selects the item
 * whose type matches the loaded settings, and a selection change shows that item's editor loaded
 * with the current settings. ValidateData and SaveData hand over to the selected editor, which
 * must implement IExternalConnectionSettingsObvaTo4.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using ObvaTo.External.ObvaTo4;

namespace ObvaTo.Forms.ObvaTo4
{
    public partial class ObvaTo4SettingsControl : VspUserControl, IExternalConnectionSettings
    {
        /// <summary>
        /// Соединение
        /// </summary>
        private ExternalConnectionSettingsObvaTo4 ConnectionSettings;

        /// <summary>
        /// Параметры
        /// </summary>
        private List<ObvaTo4SettingsItem> EditorItems;

        public ObvaTo4SettingsControl()
        {
            InitializeComponent();
            this.EditorItems = new List<ObvaTo4SettingsItem>();

            // Image index 0 picks the first icon of the designer's image list.
            this.EditorItems.Add(new ObvaTo4SettingsItem(ObvaTo4SourceTypeEnum.File, 0, new ObvaTo4SettingsControlFile(), "Настройки источника данных"));

            foreach (var item in EditorItems)
            {
                if (item.Editor != null)
                {
                    // Editors start hidden and fill the scroll area, so only the one UpdateEditor
                    // shows becomes visible.
                    item.Editor.Visible = false;
                    ((DevExpress.XtraEditors.XtraUserControl)item.Editor).Appearance.BackColor = Color.Transparent;
                    ((DevExpress.XtraEditors.XtraUserControl)item.Editor).Appearance.Options.UseBackColor = true;
                    item.Editor.Dock = DockStyle.Fill;
                    this.scrollableControl.Controls.Add(item.Editor);
                }
            }

            comboDataSources.Properties.Items.AddRange(this.EditorItems.Select(c => c.ComboItem).ToArray());
            this.openFileDialog.Filter = "Экспортные данные|*." + VspGlobal.FileExtentions.Zip;
            // With no selection and no settings loaded yet, this only hides the scroll area.
            UpdateEditor(null);
        }

        public void LoadData(External.ExternalConnectionSettings connectionSettings)
        {
            if (connectionSettings is External.ObvaTo4.ExternalConnectionSettingsObvaTo4 settings)
            {
                this.ConnectionSettings = settings;
            }
            else
            {
                // Settings of another type, or null, are replaced by defaults, so
                // ConnectionSettings is non-null from here on.
                this.ConnectionSettings = new External.ObvaTo4.ExternalConnectionSettingsObvaTo4();
            }

            var dataSource = this.EditorItems.FirstOrDefault(c => c.Type == this.ConnectionSettings.SourceType);
            // Setting SelectedItem may raise SelectedIndexChanged, which already updates the
            // editor; the explicit call below covers a selection that does not change.
            this.comboDataSources.SelectedItem = this.comboDataSources.Properties.Items.GetItem(dataSource);

            // Рассчитываем размер контролов
            UpdateEditor(GetSelectedEditorItem());
        }

        public bool ValidateData()
        {
            var selectedEditorItem = GetSelectedEditorItem();
            if (selectedEditorItem == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Необходимо выбрать хранилище данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The selected editor must implement IExternalConnectionSettingsObvaTo4 or the cast
            // throws.
            return ((IExternalConnectionSettingsObvaTo4)selectedEditorItem.Editor).ValidateData();
        }

        public External.ExternalConnectionSettings SaveData()
        {
            // Returns null when validation fails; a missing selection has already been reported to
            // the user by ValidateData.
            if (!ValidateData())
            {
                return null;
            }

            // The editor fills a fresh settings object, so any value it does not write stays at
            // its default instead of coming from the loaded settings.
            var res = new External.ObvaTo4.ExternalConnectionSettingsObvaTo4();
            ((IExternalConnectionSettingsObvaTo4)GetSelectedEditorItem().Editor).SaveData(res);
            return res;
        }

        private void UpdateEditor(ObvaTo4SettingsItem settingsItem)
        {
            var selectedEditorItem = GetSelectedEditorItem();

            // Without loaded settings, as in the constructor, or without an item or editor,
            // nothing is loaded and the scroll area is hidden.
            if (ConnectionSettings != null && settingsItem != null && settingsItem.Editor != null)
            {
                // Прячем всех
                foreach (var item in this.EditorItems)
                {
                    if (item != settingsItem)
                    {
                        if (item.Editor != null)
                        {
                            item.Editor.Visible = false;
                        }
                    }
                }

                ((IExternalConnectionSettingsObvaTo4)settingsItem.Editor).LoadData(this.ConnectionSettings);

                // For an item of Unknown type the editor is loaded but the whole scroll area is
                // hidden instead of showing it.
                if (settingsItem.Type != ObvaTo4SourceTypeEnum.Unknown)
                {
                    settingsItem.Editor.Visible = true;
                    scrollableControl.Visible = true;
                }
                else
                {
                    scrollableControl.Visible = false;
                }
            }
            else
            {
                scrollableControl.Visible = false;
            }
        }

        private ObvaTo4SettingsItem GetSelectedEditorItem()
        {
            // A missing selection gives null, which ValidateData reports and UpdateEditor answers
            // by hiding the scroll area.
            if (this.comboDataSources.SelectedItem == null)
            {
                return null;
            }

            // Each combo item holds its ObvaTo4SettingsItem as Value, set in the item's
            // constructor.
            return (ObvaTo4SettingsItem)((ImageComboBoxItem)this.comboDataSources.SelectedItem).Value;
        }

        private void comboDataSources_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedEditorItem = GetSelectedEditorItem();
            UpdateEditor(selectedEditorItem);
        }
    }

    /// <summary>
    /// Ties a source type to its editor control, combo entry and title.
    /// </summary>
    internal class ObvaTo4SettingsItem
    {
        internal ObvaTo4SourceTypeEnum Type { get; set; }
        internal string Name { get; set; }
        internal ImageComboBoxItem ComboItem { get; set; }
        internal Control Editor { get; set; }
        internal string Title { get; set; }
        internal ObvaTo4SettingsItem(ObvaTo4SourceTypeEnum sourceType, int imageIndex, Control control, string title)
        {
            Type = sourceType;
            // The display name comes from the enum value's description.
            Name = ObvaTo.VspCommonHelper.GetDescription(sourceType);
            ComboItem = new ImageComboBoxItem(Name, this, imageIndex);
            Editor = control;
            Title = title;
        }
    }
}
