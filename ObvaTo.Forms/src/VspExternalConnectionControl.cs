/*
 * Hosts one settings editor per external connection type in a scrollable group and lets the user
 * choose the type from an image combo. The constructor builds every item, adds each editor hidden
 * and docked, then fills the combo through UpdateTypeConnection with the allowed types only.
 * Assigning ConnectionSettings selects the matching combo item and loads the settings into that
 * type's editor, and picking another type in the combo loads the same settings object into the
 * newly chosen editor. ValidateData and SaveData both pass the work to the selected editor through
 * IExternalConnectionSettings.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ObvaTo.External;
using ObvaTo.Forms.GallezaDispatcher;
using ObvaTo.Forms.ObvaTo3;
using ObvaTo.Forms.ObvaTo4;

namespace ObvaTo.Forms
{
    public partial class VspExternalConnectionControl : VspUserControl
    {
        /// <summary>
        /// One settings object shared by all editors: whichever editor is shown gets LoadData with
        /// this same instance. While it is null the combo is disabled and the settings group stays
        /// hidden.
        /// </summary>
        private ExternalConnectionSettings externalConnection;

        /// <summary>
        /// Starts false, so the constructor's first UpdateTypeConnection leaves the AlritroExcel
        /// editor out of the combo even though it is already created and added to the scrollable
        /// control.
        /// </summary>
        private bool allowAlritroExcel = false;

        /// <summary>
        /// Types currently offered in the combo, keyed by type, so that ConnectionSettings.Type can
        /// be mapped to a combo item. Two items of the same type in connectionsAll would make Add
        /// throw.
        /// </summary>
        private Dictionary<ExternalConnectionTypeEnum, ExternalConnectionItem> connectionsAllow;

        /// <summary>
        /// Every item built in the constructor, whatever AllowAlritroExcel says; the editors of all
        /// of them stay children of scrollableControl.
        /// </summary>
        private List<ExternalConnectionItem> connectionsAll;

        #region Свойства

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExternalConnectionSettings ConnectionSettings
        {
            get => this.externalConnection;
            // Change is detected by reference, so assigning the same object again after editing it
            // neither reselects the combo nor reloads the editor.
            set
            {
                if (!ReferenceEquals(this.externalConnection, value))
                {
                    this.externalConnection = value;

                    this.OnConnectionSettingsChanged();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowAlritroExcel
        {
            get => this.allowAlritroExcel;
            set
            {
                if (this.allowAlritroExcel != value)
                {
                    this.allowAlritroExcel = value;
                    this.UpdateTypeConnection();
                }
            }
        }

        #endregion Свойства

        public VspExternalConnectionControl()
        {
            this.InitializeComponent();

            this.connectionsAll = new List<ExternalConnectionItem>();

            // connectionsAllow is filled from this list in the order of these Add calls.
            this.connectionsAll.Add(new ExternalConnectionItem(
                ExternalConnectionTypeEnum.ObvaTo4, 0, new ObvaTo4SettingsControl(), "Настройки источника данных"));

            this.connectionsAll.Add(new ExternalConnectionItem(
                ExternalConnectionTypeEnum.ObvaTo3, 0, new ObvaTo3SettingsControl(), "Настройки источника данных"));

            this.connectionsAll.Add(new ExternalConnectionItem(
                ExternalConnectionTypeEnum.GallezaDispatcher, 0, new GallezaDispatcherSettingsControl(), "Настройки источника данных"));
            
            this.connectionsAll.Add(new ExternalConnectionItem(
                ExternalConnectionTypeEnum.AlritroExcel, 0, new AlritroExcel.AlritroExcelSettingsControl(), "Настройки источника данных"));

            this.connectionsAll.Add(new ExternalConnectionItem(
                ExternalConnectionTypeEnum.GenericExcel, 0, new ObvaTo.Forms.Forms.External.ExcelImport.GenericExcelSettingsControl(), "Настройки источника данных"));
            
            // Each editor is hidden and docked to fill the same area, so UpdateEditor can show
            // exactly one at a time in one place.
            foreach (var i in this.connectionsAll)
            {
                if (i.Editor != null)
                {
                    i.Editor.Visible = false;

                    i.Editor.Appearance.BackColor = Color.Transparent;
                    i.Editor.Appearance.Options.UseBackColor = true;
                    i.Editor.Dock = System.Windows.Forms.DockStyle.Fill;

                    this.scrollableControl.Controls.Add(i.Editor);
                }
            }

            // Sized to all five items, AlritroExcel included, even while that type is left out of
            // the combo.
            this.comboConnectionTypes.Properties.DropDownRows = this.connectionsAll.Count;

            // Must exist before UpdateTypeConnection runs, because that method clears it first.
            this.connectionsAllow = new Dictionary<ExternalConnectionTypeEnum, ExternalConnectionItem>();

            this.UpdateTypeConnection();

            // externalConnection is still null here, so the combo starts disabled and
            // UpdateEditor(null) hides the settings group.
            this.UpdateEnables();

            this.UpdateEditor(null);
        }

        public void UpdateTypeConnection()
        {
            // Both collections are cleared before the refill, so repeated calls never duplicate
            // entries; the ComboItem objects themselves are reused from the items.
            this.connectionsAllow.Clear();
            this.comboConnectionTypes.Properties.Items.Clear();

            foreach (var item in this.connectionsAll)
            {
                // AlritroExcel is offered only while AllowAlritroExcel is true; every other type
                // is always offered. Toggling the flag rebuilds the combo, but the current
                // selection and the settings loaded into it are not restored here.
                if (item.Type != ExternalConnectionTypeEnum.AlritroExcel || this.AllowAlritroExcel)
                {
                    this.connectionsAllow.Add(item.Type, item);
                }
            }            

            // Each entry is the item's own ComboItem, whose Value GetSelectedItem casts back to
            // ExternalConnectionItem.
            this.comboConnectionTypes.Properties.Items.AddRange(
                this.connectionsAllow.Select(c => c.Value.ComboItem).ToArray());
        }

        #region События

        private void OnConnectionSettingsChanged()
        {
            // A type that is not in connectionsAllow, such as AlritroExcel while it is disabled,
            // falls through to hiding the settings group, and the combo keeps whatever it had
            // selected before.
            if (this.externalConnection != null && this.connectionsAllow.TryGetValue(this.externalConnection.Type, out ExternalConnectionItem connectionItem))
            {
                // If this item was already selected, the explicit UpdateEditor call below still
                // loads the new settings object into its editor.
                this.comboConnectionTypes.SelectedItem = connectionItem.ComboItem;

                this.UpdateEditor(this.GetSelectedItem());
            }
            else
            {
                this.UpdateEditor(null);
            }

            this.UpdateEnables();
        }

        /// <summary>
        /// Returns null when nothing is selected; otherwise unwraps the ExternalConnectionItem
        /// stored as the combo item's Value.
        /// </summary>
        private ExternalConnectionItem GetSelectedItem()
        {
            if (this.comboConnectionTypes.SelectedItem == null)
            {
                return null;
            }
            else
            {
                return (ExternalConnectionItem)((ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;
            }
        }

        #endregion События

        #region Обработчики событий

        /// <summary>
        /// The settings object is not replaced here, so the new editor receives the current
        /// externalConnection even when its Type differs from the chosen type.
        /// </summary>
        private void comboConnectionTypes_SelectedValueChanged(object sender, EventArgs e)
        {
            var selectedItem = this.GetSelectedItem();
            this.UpdateEditor(selectedItem);
        }

        #endregion Обработчики событий

        #region Обновление

        private void UpdateEnables()
        {
            this.comboConnectionTypes.Enabled =
                this.externalConnection != null;
        }

        /// <summary>
        /// When the settings, the item or its editor is null, only the group is hidden and each
        /// editor keeps its current Visible state.
        /// </summary>
        private void UpdateEditor(ExternalConnectionItem ExternalConnectionItem)
        {
            if (this.externalConnection != null && ExternalConnectionItem != null && ExternalConnectionItem.Editor != null)
            {
                foreach (var item in this.connectionsAll)
                {
                    // Every editor except the selected one is hidden, including editors of types
                    // that are not currently allowed.
                    if (ReferenceEquals(item, ExternalConnectionItem) == false && item.Editor != null)
                    {
                        item.Editor.Visible = false;
                    }
                }                

                ((IExternalConnectionSettings)ExternalConnectionItem.Editor).LoadData(this.externalConnection);

                // For type None the editor has still received LoadData, but the whole group is
                // hidden rather than shown.
                if (ExternalConnectionItem.Type != ExternalConnectionTypeEnum.None)
                {
                    ExternalConnectionItem.Editor.Visible = true;

                    this.groupSettings.Text = ExternalConnectionItem.Title;
                    this.groupSettings.Visible = true;
                }
                else
                {
                    this.groupSettings.Visible = false;
                }                
            }
            else
            {
                this.groupSettings.Visible = false;
            }
        }

        #endregion Обновление

        #region Методы

        /// <summary>
        /// With no type chosen it warns and focuses the combo; missing settings or editor return
        /// false with no message; otherwise the result is the selected editor's own validation.
        /// </summary>
        internal bool ValidateData()
        {
            if (this.comboConnectionTypes.SelectedItem == null)
            {
                XtraMessageBox.Show(this,
                    "Не указан тип подключения.", VspFormManager.AppCaptionName,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                this.comboConnectionTypes.Focus();

                return false;
            }

            ExternalConnectionItem item = (ExternalConnectionItem)((ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;

            return this.externalConnection != null && item != null && item.Editor != null &&
                ((IExternalConnectionSettings)item.Editor).ValidateData();
        }

        /// <summary>
        /// Expects a selected combo item, which ValidateData checks; returns the editor's result,
        /// or null when the settings or the editor are missing.
        /// </summary>
        internal ExternalConnectionSettings SaveData()
        {
            ExternalConnectionItem item = (ExternalConnectionItem)((ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;

            return this.externalConnection != null && item != null && item.Editor != null ?
                ((IExternalConnectionSettings)item.Editor).SaveData() : (ExternalConnectionSettings)null;
        }

        #endregion Методы
    }
}
