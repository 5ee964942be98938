/*
 * Lets the user pick a source type in an image combo box and edits the ObvaTo3 connection settings
 * through a separate child editor for each type. The constructor builds the entries, puts each
 * entry's control hidden into the scrollable panel and fills the combo box from the same list.
 * LoadData stores the settings, or a new default object, and selects the matching entry, after
 * which SelectSourceControl loads those settings into that entry's editor and shows it.
 * ValidateData and SaveData both defer to the editor of the selected entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using ObvaTo.Forms;

using SettingsContracts;

namespace ObvaTo.External.ObvaTo3
{
    public partial class ObvaTo3SettingsControl : XtraUserControl, IExternalSettingsEditor
    {
        /// <summary>
        /// Settings from LoadData; null until then, and while null SelectSourceControl keeps the
        /// panel hidden.
        /// </summary>
        private ExternalConnectionSettingsObvaTo3 _SourceObvaTo3;
        /// <summary>
        /// Order here is the combo box order; the numbers 0, 1, 2 match the positions of the Auto,
        /// MsSql and MsAccess images in the designer's image collection.
        /// </summary>
        private List<SourceEntry> _SourceTypeList;

        public ObvaTo3SettingsControl()
        {
            InitializeComponent();

            _SourceTypeList = new List<SourceEntry>();
            _SourceTypeList.Add(new SourceEntry(ObvaTo3SourceTypeEnum.Auto, 0, new ObvaTo3SettingsAutoControl(), "Авто"));
            _SourceTypeList.Add(new SourceEntry(ObvaTo3SourceTypeEnum.MsSql, 1, new ObvaTo3SettingsMsSqlControl(), "SQL Server"));
            _SourceTypeList.Add(new SourceEntry(ObvaTo3SourceTypeEnum.MsAccess, 2, new ObvaTo3SettingsMsAccessControl(), "Microsoft Access"));

            foreach (var entry in _SourceTypeList)
            {
                var control = entry.GetControl();
                if (control != null)
                {
                    // All controls fill the same panel area, so only the one made visible by
                    // SelectSourceControl shows.
                    control.Visible = false;
                    ((XtraUserControl)control).Appearance.BackColor = Color.Transparent;
                    ((XtraUserControl)control).Appearance.Options.UseBackColor = true;
                    control.Dock = DockStyle.Fill;
                    this.panelControlContainer.Controls.Add(control);
                }
            }

            // GUI
            comboBoxEditSourceType.Properties.Items.AddRange(_SourceTypeList.Select(k => k.CreateImageItem()).ToArray());
            // _SourceObvaTo3 is still null here, so this only hides the container until LoadData
            // runs.
            SelectSourceControl(null);
        }

        /// <summary>
        /// Null with no selection; otherwise the entry is read back from the Value of the selected
        /// ImageComboBoxItem.
        /// </summary>
        private SourceEntry CurrentSourceEntry
        {
            get
            {
                if (comboBoxEditSourceType.SelectedItem == null) return null;
                return (SourceEntry)((ImageComboBoxItem)comboBoxEditSourceType.SelectedItem).Value;
            }
        }

        public void LoadData(ExternalConnectionSettings connectionSettings)
        {
            // Null or any other settings type falls to the else branch, so the child editors
            // always receive an ObvaTo3 settings object.
            if (connectionSettings is ExternalConnectionSettingsObvaTo3)
            {
                _SourceObvaTo3 = (ExternalConnectionSettingsObvaTo3)connectionSettings;
            }
            else
            {
                _SourceObvaTo3 = new ExternalConnectionSettingsObvaTo3();
            }

            // Null when no entry has the stored SourceType.
            var sourceType = _SourceTypeList.FirstOrDefault(k => k.Type == _SourceObvaTo3.SourceType);
            this.comboBoxEditSourceType.SelectedItem = this.comboBoxEditSourceType.Properties.Items.GetItem(sourceType);

            SelectSourceControl(CurrentSourceEntry);
        }

        public bool ValidateData()
        {
            var entry = CurrentSourceEntry;
            if (entry == null)
            {
                XtraMessageBox.Show(
                    this.ParentForm,
                    ObvaToMessages.MESSAGE_SELECT_EXT_CONN_TYPE,
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                return false;
            }
            // The cast requires every entry's control to implement IConnectionSettingsEditor.
            return ((IConnectionSettingsEditor)entry.GetControl()).ValidateData();
        }

        public ExternalConnectionSettings SaveData()
        {
            // Failed validation, including the no-selection message box, yields null.
            if (!this.ValidateData()) return null;

            // A new object is filled, so the instance given to LoadData is left unchanged here.
            var settings = new ExternalConnectionSettingsObvaTo3();
            ((IConnectionSettingsEditor)CurrentSourceEntry.GetControl()).SaveData(settings);
            return settings;
        }

        private void SelectSourceControl(SourceEntry item)
        {
            // Needs loaded settings and an entry with a control; any missing piece hides the whole
            // panel.
            if (_SourceObvaTo3 != null
                && item != null && item.GetControl() != null)
            {
                // hide other
                foreach (var x in _SourceTypeList)
                    if (x != item && x.GetControl() != null)
                        x.GetControl().Visible = false;

                // show necessary
                ((IConnectionSettingsEditor)item.GetControl()).LoadData(_SourceObvaTo3);
                // For type None the editor is still loaded but the panel stays hidden.
                if (item.Type != ObvaTo3SourceTypeEnum.None)
                {
                    item.GetControl().Visible = true;
                    panelControlContainer.Visible = true;
                }
                else
                {
                    panelControlContainer.Visible = false;
                }
            }
            else
            {
                panelControlContainer.Visible = false;
            }
        }

        /// <summary>
        /// Switching the type reloads the chosen editor from _SourceObvaTo3, so edits made in
        /// another type's editor are not carried over.
        /// </summary>
        private void comboBoxEditSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var entry = CurrentSourceEntry;
            SelectSourceControl(entry);
        }
    }
}
