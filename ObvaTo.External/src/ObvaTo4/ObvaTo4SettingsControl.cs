/*
 * Hosts a set of source editors behind a type selector. The constructor builds the source list,
 * docks each editor hidden inside the scrollable panel and fills the combo with one item per
 * source. LoadData stores the incoming settings and selects the matching source. ChangeLayer then
 * hides the other editors, passes the stored settings to the chosen one and shows it. ValidateData
 * and SaveData delegate to whichever editor the combo currently selects, casting its control to
 * ISettingsEditor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using SettingsContracts;
using ObvaTo.Forms;

namespace ObvaTo.External.ObvaTo4
{
    public class ObvaTo4SettingsControl : VspUserControl, IExternalSettingsEditor
    {
        #region ** fields **

        /// <summary>
        /// Null until LoadData runs; ChangeLayer keeps the panel hidden while it is null, so a
        /// selection made before LoadData shows no editor.
        /// </summary>
        private ExternalConnectionSettingsObvaTo4 _connectionSettings = null;
        /// <summary>
        /// Список слоев
        /// </summary>
        List<SourceEntry> _layers;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.XtraScrollableControl xtraScrollableControl;
        private DevExpress.XtraEditors.ImageComboBoxEdit cbType;
        private DevExpress.XtraEditors.LabelControl lcInputType;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private System.Windows.Forms.OpenFileDialog ofd_xml;

        #endregion
        #region ** constructor **

        public ObvaTo4SettingsControl()
        {
            InitializeComponent();

            // Each entry pairs a source type with its combo item and editor control, and only the
            // file source is listed here, so the combo offers one choice. A new source needs a
            // control that implements ISettingsEditor, because ValidateData, SaveData and
            // ChangeLayer all cast to it.
            _layers = new List<SourceEntry>()
            {
                new SourceEntry(ObvaTo4SourceTypeEnum.File    , 0, new ObvaTo4SettingsControlFile(), "Файл"),
            };

            foreach (SourceEntry layer in _layers)
            {
                // Entries without a control are skipped here, and ChangeLayer hides the panel when
                // such an entry is chosen.
                if (layer.GetControl() != null)
                {
                    layer.GetControl().Visible = false;
                    layer.GetControl().Appearance.BackColor = Color.Transparent;
                    layer.GetControl().Appearance.Options.UseBackColor = true;
                    // Every editor fills the whole panel, and ChangeLayer keeps only one of them
                    // visible at a time.
                    layer.GetControl().Dock = DockStyle.Fill;
                    xtraScrollableControl.Controls.Add(layer.GetControl());
                }
            }



            //заполнение комбобокса
            cbType.Properties.Items.AddRange(_layers.Select(c => c.SelectionImage()).ToArray());
            //ofd_xml
            ofd_xml.Filter = "Файлы конфигурации(*" + VspGlobal.FileExtentions.Zip + ")|*" + VspGlobal.FileExtentions.Zip;

            // No source is selected and no settings are loaded yet, so this call only hides the
            // panel.
            ChangeLayer(null);
        }
        #endregion

        #region ** methods **

        public void LoadData(ExternalConnectionSettings connectionSettings)
        {
            // Settings of any other type are replaced with a fresh object, so the editors always
            // receive the type they expect.
            if (connectionSettings is ExternalConnectionSettingsObvaTo4)
                _connectionSettings = (ExternalConnectionSettingsObvaTo4)connectionSettings;
            else
                _connectionSettings = new ExternalConnectionSettingsObvaTo4();

            // The entry whose type matches the stored SourceType picks the combo item; for fresh
            // settings this is whatever SourceType defaults to.
            var layer = _layers.FirstOrDefault(c => c.Type == _connectionSettings.SourceType);
            cbType.SelectedItem = cbType.Properties.Items.GetItem(layer);
            // Called directly so the editor shows the stored settings whether or not setting
            // SelectedItem raised SelectedIndexChanged.
            ChangeLayer(GetCurrentLayer());
        }

        public bool ValidateData()
        {
            SourceEntry curLayer = GetCurrentLayer();
            if (curLayer == null)
            {
                XtraMessageBox.Show(ParentForm, @"Не выбран источник конфигурации!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The current editor's own checks decide the result; for the file editor that means a
            // non-blank path to an existing file.
            return ((ISettingsEditor)curLayer.GetControl()).ValidateData();
        }

        public ExternalConnectionSettings SaveData()
        {
            // Callers get null when validation fails and must check for it.
            if (!ValidateData()) return null;

            // A fresh object is filled instead of _connectionSettings, so only what the current
            // editor writes is returned and the loaded settings stay unchanged.
            var connectionSettings = new ExternalConnectionSettingsObvaTo4();

            ((ISettingsEditor)GetCurrentLayer().GetControl()).SaveData(connectionSettings);

            return connectionSettings;
        }

        void ChangeLayer(SourceEntry layer)
        {
            GetCurrentLayer();
            if (_connectionSettings != null && layer != null && layer.GetControl() != null)
            {
                foreach (SourceEntry curLayer in _layers)
                {
                    if (curLayer != layer && curLayer.GetControl() != null)
                        curLayer.GetControl().Visible = false;
                }

                ((ISettingsEditor)layer.GetControl()).LoadData(_connectionSettings);

                // An entry typed None is still loaded, but the panel is hidden instead of showing
                // its control.
                if (layer.Type != ObvaTo4SourceTypeEnum.None)
                {
                    layer.GetControl().Visible = true;
                    xtraScrollableControl.Visible = true;
                }
                else
                {

                    xtraScrollableControl.Visible = false;
                }
            }
            else
            {
                xtraScrollableControl.Visible = false;
            }


        }

        SourceEntry GetCurrentLayer()
        {
            // Null when nothing is selected, which makes ValidateData warn and ChangeLayer hide
            // the panel.
            if (cbType.SelectedItem == null)
                return null;
            else
                return (SourceEntry)((ImageComboBoxItem)cbType.SelectedItem).Value;
        }

        #endregion
        #region ** eventHandlers **

        /// <summary>
        /// Every selection change re-runs ChangeLayer for the new entry, including a change made
        /// from code.
        /// </summary>
        private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SourceEntry newLayer = GetCurrentLayer();
            ChangeLayer(newLayer);
        }
        #endregion

        #region ** DISPOSE **
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ** generated code **

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo4SettingsControl));
            this.xtraScrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
            this.cbType = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection();
            this.lcInputType = new DevExpress.XtraEditors.LabelControl();
            this.ofd_xml = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.cbType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraScrollableControl
            // 
            this.xtraScrollableControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.xtraScrollableControl.Location = new System.Drawing.Point(12, 35);
            this.xtraScrollableControl.Name = "xtraScrollableControl";
            this.xtraScrollableControl.Size = new System.Drawing.Size(507, 265);
            this.xtraScrollableControl.TabIndex = 1;
            // 
            // cbType
            // 
            this.cbType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbType.Location = new System.Drawing.Point(121, 9);
            this.cbType.Name = "cbType";
            this.cbType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbType.Properties.SmallImages = this.imageCollection1;
            this.cbType.Size = new System.Drawing.Size(398, 20);
            this.cbType.TabIndex = 1;
            this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.RegisterAssemblies(new string[] {
        "DevExpress.Images.v16.1"});
            this.imageCollection1.InsertImage(global::ObvaTo.Graphics.Properties.Resources.xsn16x16, "xsn16x16", "DevExpress.Images.v16.1", 0);
            this.imageCollection1.Images.SetKeyName(0, "xsn16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Graphics.Properties.Resources.addfunction_16x161, "addfunction_16x161", "DevExpress.Images.v16.1", 1);
            this.imageCollection1.Images.SetKeyName(1, "addfunction_16x161");
            // 
            // lcInputType
            // 
            this.lcInputType.Location = new System.Drawing.Point(12, 12);
            this.lcInputType.Name = "lcInputType";
            this.lcInputType.Size = new System.Drawing.Size(103, 13);
            this.lcInputType.TabIndex = 0;
            this.lcInputType.Text = "Тип входных данных";
            // 
            // ObvaTo4SettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lcInputType);
            this.Controls.Add(this.cbType);
            this.Controls.Add(this.xtraScrollableControl);
            this.Name = "ObvaTo4SettingsControl";
            this.Size = new System.Drawing.Size(530, 315);
            ((System.ComponentModel.ISupportInitialize)(this.cbType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
