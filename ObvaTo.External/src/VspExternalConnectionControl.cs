/*
 * Lets the user pick an external connection type and edit its settings in a matching editor panel.
 * The constructor creates one editor control per connection type, stacks them hidden inside the
 * scrollable group, and fills the combo box from a type-keyed dictionary. Assigning
 * ConnectionSettings selects the matching combo entry and loads the settings into that editor.
 * Changing the combo selection hides the other editors and reloads the chosen one. The owner calls
 * ValidateInput and then BuildSettings, which hand off to the selected editor through
 * IExternalSettingsEditor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.External.ObvaTo4;
using ObvaTo.External.ObvaTo3;
using ObvaTo.External.GallezaDispatcher;
using SettingsContracts;

namespace ObvaTo.External
{
    /// <summary>
    /// Control для settings (type connection)
    /// </summary>
    public class VspExternalConnectionControl : VspUserControl
    {
        /// <summary>
        /// Holds the editor entries in construction order; items_dictionary indexes the same
        /// entries by type and is rebuilt by UpdateTypeConnection.
        /// </summary>
        private List<ConnectionItem> items;
        private Dictionary<ExternalConnectionTypeEnum, ConnectionItem> items_dictionary;

        private IContainer components = null;
        private ImageCollection imageCollection;
        private GroupControl groupControl;
        private XtraScrollableControl xtraScrollableControl;
        private ImageComboBoxEdit imageComboBoxEditTypeConnection;
        private LabelControl labelControl;

        /// <summary>
        /// Текущние Settings
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExternalConnectionSettings ConnectionSettings
        {
            get { return connectionSettings; }
            set
            {
                // The refresh runs only when a different reference is assigned, so re-assigning
                // the same instance does not reload the editor.
                if(this.connectionSettings != value)
                {
                    this.connectionSettings = value;
                    UpdateConnectionSettings();
                }
            }
        }
        private ExternalConnectionSettings connectionSettings = null;
        /// <summary>
        /// ctor
        /// </summary>
        public VspExternalConnectionControl()
        {
            InitializeComponent();

            //формируем List всех возможных UserControl
            items = new List<ConnectionItem>();
            // Each editor control is created once here and reused for every later selection and
            // load.
            items.Add(new ConnectionItem(ExternalConnectionTypeEnum.ObvaTo4, 0, new ObvaTo4SettingsControl(), lang._Empty));
            items.Add(new ConnectionItem(ExternalConnectionTypeEnum.ObvaTo3, 0, new ObvaTo3SettingsControl(), lang._Empty));
            items.Add(new ConnectionItem(ExternalConnectionTypeEnum.GallezaDispatcher, 0, new GallezaDispatcherSettingsControl(), lang._Empty));

            // All editors fill the same container and overlap, so only visibility decides which
            // one is shown.
            foreach(ConnectionItem item in items)
            {
                if (item.Control != null)
                {
                    item.Control.Visible = false;
                    item.Control.Appearance.BackColor = Color.Transparent;
                    item.Control.Appearance.Options.UseBackColor = true;
                    item.Control.Dock=DockStyle.Fill;
                    xtraScrollableControl.Controls.Add(item.Control);
                }
            }

            // With three entries the drop-down shows three rows, replacing the designer value of
            // 10.
            imageComboBoxEditTypeConnection.Properties.DropDownRows = items.Count;
            //забиваем комбобокс
            items_dictionary=new Dictionary<ExternalConnectionTypeEnum,ConnectionItem>();
            // The dictionary must exist before this call. Because connectionSettings is still
            // null, the combo ends up disabled and the group hidden.
            UpdateTypeConnection();
            UpdateControls();
            UpdateGroupVisibleEnabled(null);
        }

        /// <summary>
        /// Заполняет комбобокс типами подключения.
        /// </summary>
        public void UpdateTypeConnection()
        {
            // Clearing both collections first lets this method run more than once without Add
            // failing on a type that is already present.
            items_dictionary.Clear();
            imageComboBoxEditTypeConnection.Properties.Items.Clear();
            foreach (ConnectionItem item in items)
            {
                // Dictionary.Add throws ArgumentException if two entries share the same type.
                items_dictionary.Add(item.Type,item);
            }
            imageComboBoxEditTypeConnection.Properties.Items.AddRange(items_dictionary.Select(w => w.Value.GetComboItem()).ToArray());
        }

        /// <summary>
        /// Если connectionSettings null, то форма будет неактивна, иначе выбирается тип из настроек.
        /// </summary>
        private void UpdateConnectionSettings()
        {
            ConnectionItem item;
            if (connectionSettings != null)
            {
                // An unknown type hides the group and leaves the combo selection as it was.
                if (items_dictionary.TryGetValue(connectionSettings.Type, out item))
                {
                    imageComboBoxEditTypeConnection.SelectedItem = item.GetComboItem();
                    // Called explicitly so the editor is loaded even when setting SelectedItem
                    // raises no change event, for example when that entry is already selected.
                    UpdateGroupVisibleEnabled(GetSelectedItem());
                }
                else UpdateGroupVisibleEnabled(null);
            }
            else
            {
                UpdateGroupVisibleEnabled(null);
            }
            UpdateControls();

        }

        /// <summary>
        /// Возвращает выбранный в комбобоксе item
        /// </summary>
        /// <returns></returns>
        private ConnectionItem GetSelectedItem()
        {
            if (imageComboBoxEditTypeConnection.SelectedItem == null)
            {
                return null;
            }

            // The 'as' cast yields null when the item's Value is not a ConnectionItem.
            return ((ImageComboBoxItem)imageComboBoxEditTypeConnection.SelectedItem).Value as ConnectionItem;
        }

        /// <summary>
        /// Wired to the combo's SelectedValueChanged event in InitializeComponent.
        /// </summary>
        private void imageComboBoxEditTypeConnection_SelectedValueChanged(object sender, EventArgs e)
        {
            ConnectionItem selectedItem = GetSelectedItem();
            UpdateGroupVisibleEnabled(selectedItem);
        }

        /// <summary>
        /// Делает контролы активными, если есть настройки
        /// </summary>
        private void UpdateControls()
        {
            // Editing the type is blocked until settings have been assigned.
            imageComboBoxEditTypeConnection.Enabled = connectionSettings != null;
        }

        /// <summary>
        /// Прячет все Control, кроме item.Control
        /// </summary>
        /// <param name="item"></param>
        private void UpdateGroupVisibleEnabled(ConnectionItem item)
        {
            // The group is shown only when settings, an item and that item's editor all exist.
            // Otherwise it is hidden.
            if (connectionSettings != null && item != null && item.Control != null)
            {
                foreach (var dictionary_item in items_dictionary)
                {
                    if (dictionary_item.Value != item && dictionary_item.Value.Control != null)
                    {
                        dictionary_item.Value.Control.Visible = false;
                    }
                }
                ((IExternalSettingsEditor)item.Control).LoadData(connectionSettings);
                // An entry of type Empty still has its data loaded, but the group stays hidden.
                if (item.Type != ExternalConnectionTypeEnum.Empty)
                {
                    item.Control.Visible = true; 
                    groupControl.Text = item.Name;
                    groupControl.Visible = true;
                }
                else
                {
                    groupControl.Visible = false;
                }
            }
            else
            {
                groupControl.Visible = false;
            }
        }

        /// <summary>
        /// Валидация
        /// </summary>
        /// <returns></returns>
        internal bool ValidateInput()
        {
            // With nothing selected, the user gets a warning, focus moves to the combo, and
            // validation fails.
            if (imageComboBoxEditTypeConnection.SelectedItem==null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, lang.iwRwa4WyrgqKkKvYh4i, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                imageComboBoxEditTypeConnection.Focus();
                return false;
            }
            ConnectionItem item = ((ImageComboBoxItem)imageComboBoxEditTypeConnection.SelectedItem).Value as ConnectionItem;

            // Otherwise the result comes from the selected editor's ValidateData. This method
            // shows no message of its own when it returns false here.
            return connectionSettings != null && item != null && item.Control != null && ((IExternalSettingsEditor)item.Control).ValidateData();
        }

        /// <summary>
        /// Сохранение
        /// </summary>
        /// <returns></returns>
        internal ExternalConnectionSettings BuildSettings()
        {
            // Expects a selected combo entry, which ValidateInput checks first.
            ConnectionItem item = ((ImageComboBoxItem)imageComboBoxEditTypeConnection.SelectedItem).Value as ConnectionItem;
            if (connectionSettings != null && item != null && item.Control != null)
            {
                // The returned settings come from the selected editor's SaveData. Null is returned
                // when there are no settings or no editor.
                return ((IExternalSettingsEditor)item.Control).SaveData();
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the type combo and its label at the top, with the group below it anchored on all
        /// sides so it grows with the control.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspExternalConnectionControl));
            this.imageCollection = new ImageCollection();
            this.groupControl = new GroupControl();
            this.xtraScrollableControl = new XtraScrollableControl();
            this.imageComboBoxEditTypeConnection = new ImageComboBoxEdit();
            this.labelControl = new LabelControl();
            ((ISupportInitialize)(this.imageCollection)).BeginInit();
            ((ISupportInitialize)(this.groupControl)).BeginInit();
            this.groupControl.SuspendLayout();
            ((ISupportInitialize)(this.imageComboBoxEditTypeConnection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((ImageCollectionStreamer)(resources.GetObject(StringTable.LkLDsFplfc(13358))));
            this.imageCollection.RegisterAssemblies(new string[] { StringTable.LkLDsFplfc(3786) });
            this.imageCollection.InsertImage(1, StringTable.LkLDsFplfc(15758), StringTable.LkLDsFplfc(15782), 0);
            this.imageCollection.Images.SetKeyName(0, StringTable.LkLDsFplfc(15758));
            // 
            // groupControl
            // 
            this.groupControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupControl.Controls.Add(this.xtraScrollableControl);
            this.groupControl.Location = new Point(12, 33);
            this.groupControl.Name = StringTable.LkLDsFplfc(15884);
            this.groupControl.Size = new Size(393, 208);
            this.groupControl.TabIndex = 4;
            this.groupControl.Text = StringTable.LkLDsFplfc(15646);
            // 
            // xtraScrollableControl
            // 
            this.xtraScrollableControl.Appearance.BackColor = Color.Transparent;
            this.xtraScrollableControl.Appearance.Options.UseBackColor = true;
            this.xtraScrollableControl.Dock = DockStyle.Fill;
            this.xtraScrollableControl.Location = new Point(4, 19);
            this.xtraScrollableControl.Name = StringTable.LkLDsFplfc(15914);
            this.xtraScrollableControl.Size = new Size(385, 184);
            this.xtraScrollableControl.TabIndex = 0;
            this.xtraScrollableControl.TabStop = false;
            // 
            // imageComboBoxEditTypeConnection
            // 
            this.imageComboBoxEditTypeConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.imageComboBoxEditTypeConnection.Location = new Point(112, 7);
            this.imageComboBoxEditTypeConnection.Name = StringTable.LkLDsFplfc(15952);
            this.imageComboBoxEditTypeConnection.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.imageComboBoxEditTypeConnection.Properties.DropDownRows = 10;
            this.imageComboBoxEditTypeConnection.Properties.SmallImages = this.imageCollection;
            this.imageComboBoxEditTypeConnection.Size = new Size(293, 20);
            this.imageComboBoxEditTypeConnection.TabIndex = 3;
            this.imageComboBoxEditTypeConnection.SelectedValueChanged += new EventHandler(this.imageComboBoxEditTypeConnection_SelectedValueChanged);
            // 
            // labelControl
            // 
            this.labelControl.Location = new Point(10, 10);
            this.labelControl.Name = StringTable.LkLDsFplfc(15996);
            this.labelControl.Size = new Size(94, 13);
            this.labelControl.TabIndex = 2;
            this.labelControl.Text = StringTable.LkLDsFplfc(16040);
            // 
            // VspExternalConnectionControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.labelControl);
            this.Controls.Add(this.groupControl);
            this.Controls.Add(this.imageComboBoxEditTypeConnection);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = StringTable.LkLDsFplfc(16076);
            this.Size = new Size(415, 253);
            ((ISupportInitialize)(this.imageCollection)).EndInit();
            ((ISupportInitialize)(this.groupControl)).EndInit();
            this.groupControl.ResumeLayout(false);
            ((ISupportInitialize)(this.imageComboBoxEditTypeConnection.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
