/*
 * A dialog for editing one ReportItemInfo. It shows either an equipment model with its events or a
 * metering-point system with its channels, depending on the report object type passed in.
 * OnLoadData takes the item and type from Params.Objects, sets which sections are visible, and
 * fills each editor from the item. Changing the model reloads the events editor, and changing the
 * system updates the branch selector and the channels control. On save, only the visible sections
 * are checked and written back, and the edited item is returned in Params.Result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Xpo;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    public class VspFormReportItem : VspForm
    {
        #region Values

        /// <summary>
        /// The item being edited. It comes from the parameters, or is created empty when a new item
        /// is opened; butOk_Click changes it in place.
        /// </summary>
        ReportItemInfo ReportItem;
        /// <summary>
        /// Chooses which sections UpdateVisible shows. If no such parameter is passed, it keeps its
        /// default value.
        /// </summary>
        ReportObjectTypeEnum ReportObjectType;

        #endregion

        #region Construct

        /// <summary>
        /// Fills the system checklist with every used flag of SchemeSystemTypeEnum.All, each with
        /// its description as the display text.
        /// </summary>
        public VspFormReportItem()
        {
            InitializeComponent();

            VspCommonHelper.ForEach(
                VspCommonHelper.GetEnumUsedFlagValues(SchemeSystemTypeEnum.All),
                (systemType) =>
                {
                    comboSystem.Properties.Items.Add(systemType,
                        VspCommonHelper.GetDescription(systemType));
                });
        }

        #endregion

        #region Control

        /// <summary>
        /// Order matters here. Visibility and layout come first, then the model popup must exist
        /// before its value is set, and the model must be set before UpdateEvents can find the
        /// equipment type for parsing.
        /// </summary>
        protected override void OnLoadData()
        {
            // Параметры
            foreach (object param in Params.Objects)
            {
                switch (param)
                {
                    // If a parameter of the same type appears more than once, the last one wins.
                    case ReportItemInfo paramReportItem: ReportItem = paramReportItem; break;
                    case ReportObjectTypeEnum paramReportObjectType: ReportObjectType = paramReportObjectType; break;
                }
            }

            // Если не указан элемент отчета, проверяем тип сообщения
            if (ReportItem == null)
            {
                // A missing item is only allowed when creating a new one; any other reason is
                // treated as an error.
                if (Params.ReasonType != VspFormReasonTypeEnum.New)
                    throw new NullReferenceException(nameof(ReportItem));

                ReportItem = new ReportItemInfo();
            }

            // Видимость
            UpdateVisible();

            // Типы приборов
            VspControlEquipTypes equipTypes = new VspControlEquipTypes()
            {
                GettingMode = VspDataControlGettingModeEnum.Single,
                Filter = new EquipTypeFilter() { IsExistArchive = true },
                Name = "equipTypeControl"
            };
            equipTypes.LoadData();

            equipTypeEdit.Properties.PopupControl = (PopupContainerControl)CreateDataControlPopupContainer(equipTypes);
            equipTypeEdit.Properties.PopupFormSize = new Size(equipTypeEdit.Width, 240);
            equipTypeEdit.Properties.CloseOnLostFocus = true;
            equipTypeEdit.Properties.CloseOnOuterMouseClick = true;

            DbEquipType dbEquipType = null;
            // Looks up the stored numeric code among the equipment types in the popup control's
            // session.
            if (ReportItem.EquipTypeCode != null)
                dbEquipType = equipTypes.Session.Query<DbEquipType>().FirstOrDefault(it => it.Code == (int)ReportItem.EquipTypeCode);

            // If no code is stored, or the code is not found, the first visible model in the list
            // is preselected.
            equipTypeEdit.EditValue = dbEquipType ?? equipTypes.GetVisibleObjects().FirstOrDefault();

            // События
            UpdateEvents(ReportItem.Events);

            // Система
            SetSystemType(ReportItem.SystemType ?? 0);

            comboIsOpen.EditValue = ReportItem.IsOpenScheme;

            // Каналы
            сhannelsControl.SystemType = ReportItem.SystemType ?? 0;
            сhannelsControl.Channels = ReportItem.Channels;
            сhannelsControl.LoadData();
        }

        #endregion

        #region Events

        /// <summary>
        /// Builds the events editor for the selected model. Parsing runs only when a model is
        /// selected, its type is known, and events text is given. When called with no argument
        /// after a model change, the editor gets the new type with no groups, which clears earlier
        /// selections. A parse failure shows a message and also loads empty groups.
        /// </summary>
        void UpdateEvents(string events = null)
        {
            EquipTypeInfo equipTypeInfo = null;
            BitNumberGroupCollection eventGroups = null;

            // Оборудование
            if (equipTypeEdit.EditValue is DbEquipType dbEquipType &&
                EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbEquipType.Code, out equipTypeInfo) &&
                events != null)
            {
                try
                {
                    eventGroups = BitNumberGroupCollection.Parse(events, equipTypeInfo);
                }
                catch
                {
                    XtraMessageBox.Show(this, "Не удалось разобрать события прибора", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // События
            eventsControl.LoadData(equipTypeInfo, eventGroups);
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Fields in hidden sections stay null. Validation returns early and leaves the dialog
        /// open, without changing ReportItem.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            EquipTypeCodeEnum? equipTypeCode = null;
            string events = null;
            SchemeSystemTypeEnum? systemType = null;
            bool? isOpenScheme = null;
            List<SchemeChannelKey> channels = null;

            // Оборудование
            if (panelEquipType.Visible)
            {
                DbEquipType dbEquipType = equipTypeEdit.EditValue as DbEquipType;
                equipTypeCode = dbEquipType != null ? (EquipTypeCodeEnum?)dbEquipType.Code : null;

                if (equipTypeCode == null)
                {
                    equipTypeEdit.Focus();
                    XtraMessageBox.Show(this, "Необходимо выбрать модель прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // События
            if (groupEvents.Visible)
            {
                // Serializes the checked events with the "E" format. UpdateEvents later parses
                // this text back with BitNumberGroupCollection.Parse.
                events = eventsControl.SaveData().ToString("E", null);
            }

            // Система
            if (panelSystemType.Visible)
            {
                systemType = GetSystemType();

                // Zero means no system flag is checked in the combo.
                if (systemType == 0)
                {
                    comboSystem.Focus();
                    XtraMessageBox.Show(this, "Требуется выбрать систему.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The open/closed choice is kept only when Branch is among the checked flags;
                // otherwise it is stored as null.
                if (systemType.Value.HasFlag(SchemeSystemTypeEnum.Branch))
                    isOpenScheme = (bool?)comboIsOpen.EditValue;
            }

            // Каналы
            if (groupChannels.Visible)
            {
                // Commits edits in the channels control before its Channels list is read.
                сhannelsControl.Save();
                channels = сhannelsControl.Channels;
            }

            // Свойства
            ReportItem.EquipTypeCode = equipTypeCode;
            ReportItem.Events = events;
            ReportItem.SystemType = systemType;
            ReportItem.IsOpenScheme = isOpenScheme;
            // Channels is never left null; a hidden channels section stores an empty list.
            ReportItem.Channels = channels ?? new List<SchemeChannelKey>();

            Params.Result = ReportItem;
            Close();
        }

        /// <summary>
        /// Closes without setting Params.Result.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region System

        /// <summary>
        /// The checked combo holds a list of flags (its EditValueType is List). So a combined value
        /// such as A|B is split into the list [A, B].
        /// </summary>
        void SetSystemType(SchemeSystemTypeEnum systemType)
        {
            comboSystem.SetEditValue(VspCommonHelper.GetEnumUsedFlagValues(systemType).OfType<object>().ToList());
        }

        /// <summary>
        /// Reverse of SetSystemType: ORs the checked flags together, so [A, B] gives A|B. If
        /// nothing is checked, or the value is not a list, the result is 0.
        /// </summary>
        SchemeSystemTypeEnum GetSystemType()
        {
            SchemeSystemTypeEnum result = 0;

            if (comboSystem.EditValue is List<object> list)
            {
                foreach (SchemeSystemTypeEnum flagItem in list)
                    result |= flagItem;
            }

            return result;
        }

        #endregion

        #region Update

        /// <summary>
        /// Event and ReflectedWave show model and events. The Scm types show system and channels.
        /// Any other type shows no section. Each section gets a vertical level from 0 to 3. The
        /// form height is set to the bottom of the relocated block, plus one 12-pixel step, plus
        /// the bottom panel.
        /// </summary>
        void UpdateVisible()
        {
            bool visibleEquipType = false;
            bool visibleEvents = false;
            bool visibleSystemType = false;
            bool visibleChannels = false;
            switch (ReportObjectType)
            {
                case ReportObjectTypeEnum.Event:
                case ReportObjectTypeEnum.ReflectedWave:
                    visibleEquipType = true;
                    visibleEvents = true;
                    break;
                case ReportObjectTypeEnum.ScmHarmonic:
                case ReportObjectTypeEnum.ScmMinMax:
                case ReportObjectTypeEnum.ScmSeconds:
                case ReportObjectTypeEnum.ScmSettings:
                    visibleSystemType = true;
                    visibleChannels = true;
                    break;
            }

            ControlLevelMap layoutMap = new ControlLevelMap() { StepOfHeight = 12 };
            layoutMap.Set(panelEquipType, visibleEquipType, 0);
            layoutMap.Set(groupEvents, visibleEvents, 1);
            layoutMap.Set(panelSystemType, visibleSystemType, 2);
            layoutMap.Set(groupChannels, visibleChannels, 3);

            Rectangle position = layoutMap.Relocate();
            ClientSize = new Size(ClientSize.Width,
                position.Bottom + layoutMap.StepOfHeight + panelBottom.Height);
        }

        #endregion

        #region Change Value

        /// <summary>
        /// Keeps the branch open/closed selector shown only while Branch is checked, and keeps the
        /// channels control's system type matching the checklist.
        /// </summary>
        private void comboSystem_EditValueChanged(object sender, EventArgs e)
        {
            SchemeSystemTypeEnum systemType = GetSystemType();
            comboIsOpen.Visible = systemType.HasFlag(SchemeSystemTypeEnum.Branch);

            сhannelsControl.SystemType = systemType;
        }

        /// <summary>
        /// The IsDataLoaded check skips reloading while the form is still filling in. OnLoadData
        /// calls UpdateEvents itself with the stored events.
        /// </summary>
        private void equipTypeEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                UpdateEvents();
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspFormReportItem));
            this.panelBottom = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.comboSystem = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.сhannelsControl = new ObvaTo.Forms.Forms.Report.ReportItem.VspDataControlReportChannels();
            this.comboIsOpen = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.equipTypeEdit = new ObvaTo.Forms.VspPopupContainerEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelSystemType = new DevExpress.XtraEditors.PanelControl();
            this.panelEquipType = new DevExpress.XtraEditors.PanelControl();
            this.groupChannels = new DevExpress.XtraEditors.GroupControl();
            this.groupEvents = new DevExpress.XtraEditors.GroupControl();
            this.eventsControl = new ObvaTo.Forms.VspReportEventsControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboIsOpen.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.equipTypeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelSystemType)).BeginInit();
            this.panelSystemType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelEquipType)).BeginInit();
            this.panelEquipType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupChannels)).BeginInit();
            this.groupChannels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupEvents)).BeginInit();
            this.groupEvents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.butOk);
            this.panelBottom.Controls.Add(this.butCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 468);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(591, 45);
            this.panelBottom.TabIndex = 4;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(373, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(479, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(16, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(112, 13);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "Система точки учета:";
            // 
            // comboSystem
            // 
            this.comboSystem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboSystem.EditValue = resources.GetObject("comboSystem.EditValue");
            this.comboSystem.Location = new System.Drawing.Point(134, 0);
            this.comboSystem.Name = "comboSystem";
            this.comboSystem.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboSystem.Properties.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            this.comboSystem.Properties.SelectAllItemVisible = false;
            this.comboSystem.Properties.SeparatorChar = '+';
            this.comboSystem.Size = new System.Drawing.Size(334, 20);
            this.comboSystem.TabIndex = 1;
            this.comboSystem.EditValueChanged += new System.EventHandler(this.comboSystem_EditValueChanged);
            // 
            // сhannelsControl
            // 
            this.сhannelsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.сhannelsControl.ExportFileName = "Document";
            this.сhannelsControl.Location = new System.Drawing.Point(4, 19);
            this.сhannelsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.сhannelsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.сhannelsControl.Name = "сhannelsControl";
            this.сhannelsControl.Size = new System.Drawing.Size(559, 176);
            this.сhannelsControl.TabIndex = 6;
            // 
            // comboIsOpen
            // 
            this.comboIsOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboIsOpen.Location = new System.Drawing.Point(474, 0);
            this.comboIsOpen.Name = "comboIsOpen";
            this.comboIsOpen.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboIsOpen.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", null, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО закрытая", false, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО открытая", true, -1)});
            this.comboIsOpen.Size = new System.Drawing.Size(101, 20);
            this.comboIsOpen.TabIndex = 2;
            this.comboIsOpen.Visible = false;
            // 
            // equipTypeEdit
            // 
            this.equipTypeEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.equipTypeEdit.Location = new System.Drawing.Point(134, 0);
            this.equipTypeEdit.Name = "equipTypeEdit";
            this.equipTypeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.equipTypeEdit.Size = new System.Drawing.Size(441, 20);
            this.equipTypeEdit.TabIndex = 1;
            this.equipTypeEdit.EditValueChanged += new System.EventHandler(this.equipTypeEdit_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 3);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(88, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Модель прибора:";
            // 
            // panelSystemType
            // 
            this.panelSystemType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSystemType.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelSystemType.Controls.Add(this.labelControl3);
            this.panelSystemType.Controls.Add(this.comboSystem);
            this.panelSystemType.Controls.Add(this.comboIsOpen);
            this.panelSystemType.Location = new System.Drawing.Point(0, 240);
            this.panelSystemType.Name = "panelSystemType";
            this.panelSystemType.Size = new System.Drawing.Size(591, 20);
            this.panelSystemType.TabIndex = 2;
            // 
            // panelEquipType
            // 
            this.panelEquipType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEquipType.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelEquipType.Controls.Add(this.labelControl1);
            this.panelEquipType.Controls.Add(this.equipTypeEdit);
            this.panelEquipType.Location = new System.Drawing.Point(0, 12);
            this.panelEquipType.Name = "panelEquipType";
            this.panelEquipType.Size = new System.Drawing.Size(591, 20);
            this.panelEquipType.TabIndex = 0;
            // 
            // groupChannels
            // 
            this.groupChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupChannels.Controls.Add(this.сhannelsControl);
            this.groupChannels.Location = new System.Drawing.Point(12, 266);
            this.groupChannels.Name = "groupChannels";
            this.groupChannels.Size = new System.Drawing.Size(567, 200);
            this.groupChannels.TabIndex = 3;
            this.groupChannels.Text = "Каналы точки учета";
            // 
            // groupEvents
            // 
            this.groupEvents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupEvents.Controls.Add(this.eventsControl);
            this.groupEvents.Location = new System.Drawing.Point(12, 34);
            this.groupEvents.Name = "groupEvents";
            this.groupEvents.Size = new System.Drawing.Size(567, 200);
            this.groupEvents.TabIndex = 1;
            this.groupEvents.Text = "События прибора";
            // 
            // eventsControl
            // 
            this.eventsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventsControl.Location = new System.Drawing.Point(4, 19);
            this.eventsControl.Name = "eventsControl";
            this.eventsControl.Size = new System.Drawing.Size(559, 176);
            this.eventsControl.TabIndex = 0;
            // 
            // VspFormReportItem
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(591, 513);
            this.Controls.Add(this.groupEvents);
            this.Controls.Add(this.groupChannels);
            this.Controls.Add(this.panelEquipType);
            this.Controls.Add(this.panelSystemType);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormReportItem";
            this.Text = "Объект отчета";
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboIsOpen.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.equipTypeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelSystemType)).EndInit();
            this.panelSystemType.ResumeLayout(false);
            this.panelSystemType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelEquipType)).EndInit();
            this.panelEquipType.ResumeLayout(false);
            this.panelEquipType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupChannels)).EndInit();
            this.groupChannels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupEvents)).EndInit();
            this.groupEvents.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Control Definitions

        /// <summary>
        /// Holds designer components; it is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private PanelControl panelBottom;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private LabelControl labelControl3;
        private CheckedComboBoxEdit comboSystem;
        private Forms.Report.ReportItem.VspDataControlReportChannels сhannelsControl;
        private ImageComboBoxEdit comboIsOpen;
        private VspPopupContainerEdit equipTypeEdit;
        private LabelControl labelControl1;
        private PanelControl panelSystemType;
        private PanelControl panelEquipType;
        private GroupControl groupChannels;
        private GroupControl groupEvents;
        private VspReportEventsControl eventsControl;

        #endregion
    }
}
