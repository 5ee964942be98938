/*
 * A modal editor for a single equipment-type modification. OnLoadData takes the sensor info, the
 * edited modification and the modification list from Params.Objects, fills the editors, and lays
 * out only the field groups that suit the sensor kind. It then resizes the form to fit those
 * groups. On save, the name must not be blank; the editor values are then written back into the
 * same modification object, which becomes Params.Result before the form closes. Cancel closes
 * without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма для редактирования информации об исполнениях.
    /// </summary>
    public class VspFormEquipTypeModification : VspForm
    {
        /// <summary>
        /// Типовая информация о датчике.
        /// </summary>
        private EquipTypeSensorInfo sensorInfo;

        /// <summary>
        /// Данные исполнения прибора.
        /// </summary>
        private WrapEquipTypeModification modification;

        /// <summary>
        /// Список всех исполнений.
        /// </summary>
        private List<WrapEquipTypeModification> modifications;

        #region Конструкторы

        /// <summary>
        /// Инициализация нового экземпляра <see cref="VspFormEquipTypeModification"/>.
        /// </summary>
        public VspFormEquipTypeModification()
        {
            // Must run first, because the lines below read properties of controls that it creates.
            InitializeComponent();

            // Text length limits come from the XPO mapping size of the Name and AccuracyClass
            // members, so typed text cannot be longer than the mapped field allows.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbEquipTypeModification.FindMember("Name").MappingFieldSize;
            textAccuracyClass.Properties.MaxLength = VspDataHelper.XpoClasses.DbEquipTypeModification.FindMember("AccuracyClass").MappingFieldSize;
            // The system flag is shown only when VspGlobal.IsDebug is set. butOk_Click writes
            // IsSystem only while the box is visible, so otherwise the loaded value is kept.
            checkIsSystem.Visible = VspGlobal.IsDebug;
        }

        #endregion

        #region Вызов формы

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Загружает данные для формы.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // Null entries are filtered out and unrecognised types are ignored. If two objects
                // of the same type are passed, the later one wins.
                if (obj is EquipTypeSensorInfo)
                {
                    sensorInfo = (EquipTypeSensorInfo)obj;
                    continue;
                }
                if (obj is WrapEquipTypeModification)
                {
                    modification = (WrapEquipTypeModification)obj;
                    continue;
                }
                if (obj is List<WrapEquipTypeModification>)
                {
                    modifications = (List<WrapEquipTypeModification>)obj;
                    continue;
                }
            }

            // The list and the sensor info are required in every mode. A missing one throws
            // ArgumentNullException with the field name.
            if (this.modifications == null)
            {
                throw new ArgumentNullException("modifications");
            }
            if (this.sensorInfo == null)
            {
                throw new ArgumentNullException("sensorInfo");
            }
            // For a new record, any modification passed in is replaced by a fresh one. So the
            // check below can only fail when editing without a modification.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                this.modification = new WrapEquipTypeModification(null);
            }
            if (this.modification == null)
            {
                throw new ArgumentNullException("modification");
            }

            // Nullable values go straight into EditValue. The spin editors are built with
            // AllowNullInput, so an empty value stays empty.
            checkIsSystem.Checked = modification.IsSystem;

            textName.Text = modification.Name;
            spinNominalDiameter.EditValue = modification.NominalDiameter;
            textAccuracyClass.Text = modification.AccuracyClass;
            spinRelativeAccuracy.EditValue = modification.RelativeAccuracy;
            spinTmin.EditValue = modification.Tmin;
            spinTmax.EditValue = modification.Tmax;
            spinPmin.EditValue = modification.Pmin;
            spinPmax.EditValue = modification.Pmax;
            spinGvmin.EditValue = modification.Gvmin;
            spinGvmax.EditValue = modification.Gvmax;
            spinGmmin.EditValue = modification.Gmmin;
            spinGmmax.EditValue = modification.Gmmax;

            // Each group gets a show flag and an order index from 0 to 7. Name, accuracy class and
            // relative accuracy are always flagged. Nominal diameter is flagged for either flow
            // sensor kind, and T, P, Gv and Gm each for their own sensor kind. For a
            // temperature-only sensor, groups 0, 2, 3 and 4 are flagged.
            var map = new ControlLevelMap { StepOfHeight = 6 };
            map.Set(groupName, true, 0);
            map.Set(groupNominalDiameter, sensorInfo.IsExpenseVolumeSensor || sensorInfo.IsExpenseWeightSensor, 1);
            map.Set(groupAccuracyClass, true, 2);
            map.Set(groupRelativeAccuracy, true, 3);
            map.Set(groupT, sensorInfo.IsTemperatureSensor, 4);
            map.Set(groupP, sensorInfo.IsPressureSensor, 5);
            map.Set(groupGv, sensorInfo.IsExpenseVolumeSensor, 6);
            map.Set(groupGm, sensorInfo.IsExpenseWeightSensor, 7);
            var bounds = map.Relocate();
            // Only the height changes: the bottom of the laid-out groups, plus the button panel,
            // plus 10. For example, a bottom of 137 with the 45-pixel panel gives 192.
            ClientSize = new System.Drawing.Size(ClientSize.Width, bounds.Bottom + panelControl2.Height + 10);

            // Set only after every step above succeeds. A thrown exception leaves it unset.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Событие нажатия кнопки "Ok".
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name stops saving before any field is written. Focus
            // moves to the name box and a warning is shown.
            if (StringHelper.IsNullOrWhiteSpace(textName.Text))
            {
                textName.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            modification.Name = textName.Text;
            // A spin editor that is not Visible stores null. WinForms also reports a child as not
            // visible when its parent group is hidden. EditValue holds a boxed decimal or null, so
            // it is unboxed to decimal? first; unboxing it straight to double? would throw
            // InvalidCastException.
            modification.NominalDiameter = !spinNominalDiameter.Visible ? new double?() : (double?)(decimal?)spinNominalDiameter.EditValue;
            // A blank accuracy class is stored as null, not as an empty or whitespace string.
            modification.AccuracyClass = !StringHelper.IsNullOrWhiteSpace(textAccuracyClass.Text) ? textAccuracyClass.Text : null;
            // The designer caps this editor at 100.
            modification.RelativeAccuracy = !spinRelativeAccuracy.Visible ? new double?() : (double?)(decimal?)spinRelativeAccuracy.EditValue;
            modification.Tmin = !spinTmin.Visible ? new double?() : (double?)(decimal?)spinTmin.EditValue;
            modification.Tmax = !spinTmax.Visible ? new double?() : (double?)(decimal?)spinTmax.EditValue;
            modification.Pmin = !spinPmin.Visible ? new double?() : (double?)(decimal?)spinPmin.EditValue;
            modification.Pmax = !spinPmax.Visible ? new double?() : (double?)(decimal?)spinPmax.EditValue;
            modification.Gvmin = !spinGvmin.Visible ? new double?() : (double?)(decimal?)spinGvmin.EditValue;
            modification.Gvmax = !spinGvmax.Visible ? new double?() : (double?)(decimal?)spinGvmax.EditValue;
            modification.Gmmin = !spinGmmin.Visible ? new double?() : (double?)(decimal?)spinGmmin.EditValue;
            modification.Gmmax = !spinGmmax.Visible ? new double?() : (double?)(decimal?)spinGmmax.EditValue;
            if (checkIsSystem.Visible) modification.IsSystem = checkIsSystem.Checked;
            // The fields were written into the object received in OnLoadData (or the fresh one),
            // so when editing, the caller's instance is already changed. Params.Result points to
            // that same object.
            Params.Result = modification;
            Close();
        }

        /// <summary>
        /// Событие нажатия кнопки "Cancel".
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            // Leaves both the modification and Params.Result untouched. The button is also the
            // form's CancelButton with DialogResult.Cancel, so Esc triggers it too.
            Close();
        }

        /// <summary>
        /// При изменении наименования.
        /// </summary>
        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            // The caption is rebuilt on every name change. A blank name gives just the prefix, and
            // a name such as "A" gives "Модификация - A".
            var defaultFormCaption = "Модификация";
            if (!StringHelper.IsNullOrWhiteSpace(textName.Text))
            {
                defaultFormCaption = $"{defaultFormCaption} - {textName.Text}";
            }
            Text = defaultFormCaption;
        }
        #endregion
        #region Windows Forms Designer generated code

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on an explicit dispose, then lets the base form
            // release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Требуемый метод для поддержки конструктора - не изменяйте
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(VspFormEquipTypeModification));
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.checkIsSystem = new DevExpress.XtraEditors.CheckEdit();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textAccuracyClass = new DevExpress.XtraEditors.TextEdit();
            this.spinRelativeAccuracy = new DevExpress.XtraEditors.SpinEdit();
            this.spinTmin = new DevExpress.XtraEditors.SpinEdit();
            this.spinTmax = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.spinNominalDiameter = new DevExpress.XtraEditors.SpinEdit();
            this.groupNominalDiameter = new DevExpress.XtraEditors.GroupControl();
            this.groupAccuracyClass = new DevExpress.XtraEditors.GroupControl();
            this.groupRelativeAccuracy = new DevExpress.XtraEditors.GroupControl();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.groupT = new DevExpress.XtraEditors.GroupControl();
            this.labelControl20 = new DevExpress.XtraEditors.LabelControl();
            this.groupP = new DevExpress.XtraEditors.GroupControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl21 = new DevExpress.XtraEditors.LabelControl();
            this.spinPmin = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl22 = new DevExpress.XtraEditors.LabelControl();
            this.spinPmax = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl23 = new DevExpress.XtraEditors.LabelControl();
            this.groupGv = new DevExpress.XtraEditors.GroupControl();
            this.labelControl24 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.spinGvmin = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl26 = new DevExpress.XtraEditors.LabelControl();
            this.spinGvmax = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl27 = new DevExpress.XtraEditors.LabelControl();
            this.groupGm = new DevExpress.XtraEditors.GroupControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl28 = new DevExpress.XtraEditors.LabelControl();
            this.spinGmmin = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl29 = new DevExpress.XtraEditors.LabelControl();
            this.spinGmmax = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl30 = new DevExpress.XtraEditors.LabelControl();
            this.groupName = new DevExpress.XtraEditors.GroupControl();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkIsSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAccuracyClass.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinRelativeAccuracy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTmin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTmax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinNominalDiameter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNominalDiameter)).BeginInit();
            this.groupNominalDiameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupAccuracyClass)).BeginInit();
            this.groupAccuracyClass.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupRelativeAccuracy)).BeginInit();
            this.groupRelativeAccuracy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupT)).BeginInit();
            this.groupT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupP)).BeginInit();
            this.groupP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinPmin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinPmax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupGv)).BeginInit();
            this.groupGv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinGvmin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGvmax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupGm)).BeginInit();
            this.groupGm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinGmmin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGmmax.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupName)).BeginInit();
            this.groupName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.checkIsSystem);
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 224);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(494, 45);
            this.panelControl2.TabIndex = 8;
            // 
            // checkIsSystem
            // 
            this.checkIsSystem.Location = new System.Drawing.Point(12, 13);
            this.checkIsSystem.Name = "checkIsSystem";
            this.checkIsSystem.Properties.Caption = "Системное";
            this.checkIsSystem.Size = new System.Drawing.Size(75, 17);
            this.checkIsSystem.TabIndex = 2;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(276, 10);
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
            this.butCancel.Location = new System.Drawing.Point(382, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(0, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(83, 13);
            this.labelControl2.TabIndex = 12;
            this.labelControl2.Text = "Класс точности:";
            // 
            // textAccuracyClass
            // 
            this.textAccuracyClass.Location = new System.Drawing.Point(178, 0);
            this.textAccuracyClass.Name = "textAccuracyClass";
            this.textAccuracyClass.Size = new System.Drawing.Size(80, 20);
            this.textAccuracyClass.TabIndex = 0;
            // 
            // spinRelativeAccuracy
            // 
            this.spinRelativeAccuracy.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinRelativeAccuracy.Location = new System.Drawing.Point(178, 0);
            this.spinRelativeAccuracy.Name = "spinRelativeAccuracy";
            this.spinRelativeAccuracy.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinRelativeAccuracy.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinRelativeAccuracy.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spinRelativeAccuracy.Size = new System.Drawing.Size(80, 20);
            this.spinRelativeAccuracy.TabIndex = 0;
            // 
            // spinTmin
            // 
            this.spinTmin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinTmin.Location = new System.Drawing.Point(178, 0);
            this.spinTmin.Name = "spinTmin";
            this.spinTmin.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinTmin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTmin.Size = new System.Drawing.Size(80, 20);
            this.spinTmin.TabIndex = 0;
            // 
            // spinTmax
            // 
            this.spinTmax.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinTmax.Location = new System.Drawing.Point(294, 0);
            this.spinTmax.Name = "spinTmax";
            this.spinTmax.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinTmax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTmax.Size = new System.Drawing.Size(80, 20);
            this.spinTmax.TabIndex = 1;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(152, 3);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(20, 13);
            this.labelControl7.TabIndex = 12;
            this.labelControl7.Text = "Min:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(242, 3);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(0, 13);
            this.labelControl8.TabIndex = 12;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(264, 3);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(24, 13);
            this.labelControl6.TabIndex = 12;
            this.labelControl6.Text = "Max:";
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(0, 3);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(119, 13);
            this.labelControl13.TabIndex = 12;
            this.labelControl13.Text = "Номинальный диаметр:";
            // 
            // spinNominalDiameter
            // 
            this.spinNominalDiameter.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinNominalDiameter.Location = new System.Drawing.Point(178, 0);
            this.spinNominalDiameter.Name = "spinNominalDiameter";
            this.spinNominalDiameter.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinNominalDiameter.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinNominalDiameter.Size = new System.Drawing.Size(80, 20);
            this.spinNominalDiameter.TabIndex = 0;
            // 
            // groupNominalDiameter
            // 
            this.groupNominalDiameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupNominalDiameter.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupNominalDiameter.Controls.Add(this.spinNominalDiameter);
            this.groupNominalDiameter.Controls.Add(this.labelControl13);
            this.groupNominalDiameter.Location = new System.Drawing.Point(12, 39);
            this.groupNominalDiameter.Name = "groupNominalDiameter";
            this.groupNominalDiameter.Size = new System.Drawing.Size(470, 20);
            this.groupNominalDiameter.TabIndex = 1;
            // 
            // groupAccuracyClass
            // 
            this.groupAccuracyClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupAccuracyClass.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupAccuracyClass.Controls.Add(this.textAccuracyClass);
            this.groupAccuracyClass.Controls.Add(this.labelControl2);
            this.groupAccuracyClass.Location = new System.Drawing.Point(12, 65);
            this.groupAccuracyClass.Name = "groupAccuracyClass";
            this.groupAccuracyClass.Size = new System.Drawing.Size(470, 20);
            this.groupAccuracyClass.TabIndex = 2;
            // 
            // groupRelativeAccuracy
            // 
            this.groupRelativeAccuracy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupRelativeAccuracy.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupRelativeAccuracy.Controls.Add(this.labelControl14);
            this.groupRelativeAccuracy.Controls.Add(this.spinRelativeAccuracy);
            this.groupRelativeAccuracy.Location = new System.Drawing.Point(12, 91);
            this.groupRelativeAccuracy.Name = "groupRelativeAccuracy";
            this.groupRelativeAccuracy.Size = new System.Drawing.Size(470, 20);
            this.groupRelativeAccuracy.TabIndex = 3;
            this.groupRelativeAccuracy.Text = "groupControl3";
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(0, 3);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(89, 13);
            this.labelControl14.TabIndex = 12;
            this.labelControl14.Text = "Погрешность, %:";
            // 
            // groupT
            // 
            this.groupT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupT.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupT.Controls.Add(this.labelControl6);
            this.groupT.Controls.Add(this.labelControl20);
            this.groupT.Controls.Add(this.spinTmin);
            this.groupT.Controls.Add(this.labelControl8);
            this.groupT.Controls.Add(this.spinTmax);
            this.groupT.Controls.Add(this.labelControl7);
            this.groupT.Location = new System.Drawing.Point(12, 117);
            this.groupT.Name = "groupT";
            this.groupT.Size = new System.Drawing.Size(470, 20);
            this.groupT.TabIndex = 4;
            this.groupT.Text = "groupControl4";
            // 
            // labelControl20
            // 
            this.labelControl20.Location = new System.Drawing.Point(0, 3);
            this.labelControl20.Name = "labelControl20";
            this.labelControl20.Size = new System.Drawing.Size(89, 13);
            this.labelControl20.TabIndex = 12;
            this.labelControl20.Text = "Температура, °С:";
            // 
            // groupP
            // 
            this.groupP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupP.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupP.Controls.Add(this.labelControl9);
            this.groupP.Controls.Add(this.labelControl21);
            this.groupP.Controls.Add(this.spinPmin);
            this.groupP.Controls.Add(this.labelControl22);
            this.groupP.Controls.Add(this.spinPmax);
            this.groupP.Controls.Add(this.labelControl23);
            this.groupP.Location = new System.Drawing.Point(12, 143);
            this.groupP.Name = "groupP";
            this.groupP.Size = new System.Drawing.Size(470, 20);
            this.groupP.TabIndex = 5;
            this.groupP.Text = "groupControl5";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(264, 3);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(24, 13);
            this.labelControl9.TabIndex = 12;
            this.labelControl9.Text = "Max:";
            // 
            // labelControl21
            // 
            this.labelControl21.Location = new System.Drawing.Point(0, 3);
            this.labelControl21.Name = "labelControl21";
            this.labelControl21.Size = new System.Drawing.Size(82, 13);
            this.labelControl21.TabIndex = 12;
            this.labelControl21.Text = "Давление, МПа:";
            // 
            // spinPmin
            // 
            this.spinPmin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinPmin.Location = new System.Drawing.Point(178, 0);
            this.spinPmin.Name = "spinPmin";
            this.spinPmin.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinPmin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinPmin.Size = new System.Drawing.Size(80, 20);
            this.spinPmin.TabIndex = 0;
            // 
            // labelControl22
            // 
            this.labelControl22.Location = new System.Drawing.Point(242, 3);
            this.labelControl22.Name = "labelControl22";
            this.labelControl22.Size = new System.Drawing.Size(0, 13);
            this.labelControl22.TabIndex = 12;
            // 
            // spinPmax
            // 
            this.spinPmax.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinPmax.Location = new System.Drawing.Point(294, 0);
            this.spinPmax.Name = "spinPmax";
            this.spinPmax.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinPmax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinPmax.Size = new System.Drawing.Size(80, 20);
            this.spinPmax.TabIndex = 1;
            // 
            // labelControl23
            // 
            this.labelControl23.Location = new System.Drawing.Point(152, 3);
            this.labelControl23.Name = "labelControl23";
            this.labelControl23.Size = new System.Drawing.Size(20, 13);
            this.labelControl23.TabIndex = 12;
            this.labelControl23.Text = "Min:";
            // 
            // groupGv
            // 
            this.groupGv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupGv.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupGv.Controls.Add(this.labelControl24);
            this.groupGv.Controls.Add(this.labelControl25);
            this.groupGv.Controls.Add(this.spinGvmin);
            this.groupGv.Controls.Add(this.labelControl26);
            this.groupGv.Controls.Add(this.spinGvmax);
            this.groupGv.Controls.Add(this.labelControl27);
            this.groupGv.Location = new System.Drawing.Point(12, 169);
            this.groupGv.Name = "groupGv";
            this.groupGv.Size = new System.Drawing.Size(470, 20);
            this.groupGv.TabIndex = 6;
            this.groupGv.Text = "groupControl6";
            // 
            // labelControl24
            // 
            this.labelControl24.Location = new System.Drawing.Point(264, 3);
            this.labelControl24.Name = "labelControl24";
            this.labelControl24.Size = new System.Drawing.Size(24, 13);
            this.labelControl24.TabIndex = 12;
            this.labelControl24.Text = "Max:";
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(0, 3);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(123, 13);
            this.labelControl25.TabIndex = 12;
            this.labelControl25.Text = "Расход объемный, м3/ч:";
            // 
            // spinGvmin
            // 
            this.spinGvmin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinGvmin.Location = new System.Drawing.Point(178, 0);
            this.spinGvmin.Name = "spinGvmin";
            this.spinGvmin.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinGvmin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinGvmin.Size = new System.Drawing.Size(80, 20);
            this.spinGvmin.TabIndex = 0;
            // 
            // labelControl26
            // 
            this.labelControl26.Location = new System.Drawing.Point(242, 3);
            this.labelControl26.Name = "labelControl26";
            this.labelControl26.Size = new System.Drawing.Size(0, 13);
            this.labelControl26.TabIndex = 12;
            // 
            // spinGvmax
            // 
            this.spinGvmax.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinGvmax.Location = new System.Drawing.Point(294, 0);
            this.spinGvmax.Name = "spinGvmax";
            this.spinGvmax.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinGvmax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinGvmax.Size = new System.Drawing.Size(80, 20);
            this.spinGvmax.TabIndex = 1;
            // 
            // labelControl27
            // 
            this.labelControl27.Location = new System.Drawing.Point(152, 3);
            this.labelControl27.Name = "labelControl27";
            this.labelControl27.Size = new System.Drawing.Size(20, 13);
            this.labelControl27.TabIndex = 12;
            this.labelControl27.Text = "Min:";
            // 
            // groupGm
            // 
            this.groupGm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupGm.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupGm.Controls.Add(this.labelControl3);
            this.groupGm.Controls.Add(this.labelControl28);
            this.groupGm.Controls.Add(this.spinGmmin);
            this.groupGm.Controls.Add(this.labelControl29);
            this.groupGm.Controls.Add(this.spinGmmax);
            this.groupGm.Controls.Add(this.labelControl30);
            this.groupGm.Location = new System.Drawing.Point(12, 195);
            this.groupGm.Name = "groupGm";
            this.groupGm.Size = new System.Drawing.Size(470, 20);
            this.groupGm.TabIndex = 7;
            this.groupGm.Text = "groupControl2";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(264, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(24, 13);
            this.labelControl3.TabIndex = 12;
            this.labelControl3.Text = "Max:";
            // 
            // labelControl28
            // 
            this.labelControl28.Location = new System.Drawing.Point(0, 3);
            this.labelControl28.Name = "labelControl28";
            this.labelControl28.Size = new System.Drawing.Size(114, 13);
            this.labelControl28.TabIndex = 12;
            this.labelControl28.Text = "Расход массовый, т/ч:";
            // 
            // spinGmmin
            // 
            this.spinGmmin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinGmmin.Location = new System.Drawing.Point(178, 0);
            this.spinGmmin.Name = "spinGmmin";
            this.spinGmmin.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinGmmin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinGmmin.Size = new System.Drawing.Size(80, 20);
            this.spinGmmin.TabIndex = 0;
            // 
            // labelControl29
            // 
            this.labelControl29.Location = new System.Drawing.Point(242, 3);
            this.labelControl29.Name = "labelControl29";
            this.labelControl29.Size = new System.Drawing.Size(0, 13);
            this.labelControl29.TabIndex = 12;
            // 
            // spinGmmax
            // 
            this.spinGmmax.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinGmmax.Location = new System.Drawing.Point(294, 0);
            this.spinGmmax.Name = "spinGmmax";
            this.spinGmmax.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.spinGmmax.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinGmmax.Size = new System.Drawing.Size(80, 20);
            this.spinGmmax.TabIndex = 1;
            // 
            // labelControl30
            // 
            this.labelControl30.Location = new System.Drawing.Point(152, 3);
            this.labelControl30.Name = "labelControl30";
            this.labelControl30.Size = new System.Drawing.Size(20, 13);
            this.labelControl30.TabIndex = 12;
            this.labelControl30.Text = "Min:";
            // 
            // groupName
            // 
            this.groupName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupName.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupName.Controls.Add(this.textName);
            this.groupName.Controls.Add(this.labelControl4);
            this.groupName.Location = new System.Drawing.Point(12, 12);
            this.groupName.Name = "groupName";
            this.groupName.Size = new System.Drawing.Size(470, 20);
            this.groupName.TabIndex = 0;
            // 
            // textName
            // 
            this.textName.Location = new System.Drawing.Point(178, 0);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(292, 20);
            this.textName.TabIndex = 0;
            this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(0, 3);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(77, 13);
            this.labelControl4.TabIndex = 12;
            this.labelControl4.Text = "Наименование:";
            // 
            // VspFormEquipTypeModification
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(494, 269);
            this.Controls.Add(this.groupName);
            this.Controls.Add(this.groupGm);
            this.Controls.Add(this.groupGv);
            this.Controls.Add(this.groupP);
            this.Controls.Add(this.groupT);
            this.Controls.Add(this.groupRelativeAccuracy);
            this.Controls.Add(this.groupAccuracyClass);
            this.Controls.Add(this.groupNominalDiameter);
            this.Controls.Add(this.panelControl2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 150);
            this.Name = "VspFormEquipTypeModification";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Исполнение";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkIsSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAccuracyClass.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinRelativeAccuracy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTmin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinTmax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinNominalDiameter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupNominalDiameter)).EndInit();
            this.groupNominalDiameter.ResumeLayout(false);
            this.groupNominalDiameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupAccuracyClass)).EndInit();
            this.groupAccuracyClass.ResumeLayout(false);
            this.groupAccuracyClass.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupRelativeAccuracy)).EndInit();
            this.groupRelativeAccuracy.ResumeLayout(false);
            this.groupRelativeAccuracy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupT)).EndInit();
            this.groupT.ResumeLayout(false);
            this.groupT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupP)).EndInit();
            this.groupP.ResumeLayout(false);
            this.groupP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinPmin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinPmax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupGv)).EndInit();
            this.groupGv.ResumeLayout(false);
            this.groupGv.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinGvmin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGvmax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupGm)).EndInit();
            this.groupGm.ResumeLayout(false);
            this.groupGm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinGmmin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinGmmax.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupName)).EndInit();
            this.groupName.ResumeLayout(false);
            this.groupName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer container, released in Dispose. InitializeComponent as shown never assigns it,
        /// so the null check there matters.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Bottom-docked strip with the save and cancel buttons and the system flag. Its height
        /// enters the form height computed in OnLoadData.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textAccuracyClass;
        private DevExpress.XtraEditors.SpinEdit spinRelativeAccuracy;
        private DevExpress.XtraEditors.SpinEdit spinTmin;
        private DevExpress.XtraEditors.SpinEdit spinTmax;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.SpinEdit spinNominalDiameter;
        private DevExpress.XtraEditors.GroupControl groupNominalDiameter;
        private DevExpress.XtraEditors.GroupControl groupAccuracyClass;
        private DevExpress.XtraEditors.GroupControl groupRelativeAccuracy;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.GroupControl groupT;
        private DevExpress.XtraEditors.LabelControl labelControl20;
        private DevExpress.XtraEditors.GroupControl groupP;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl21;
        private DevExpress.XtraEditors.SpinEdit spinPmin;
        private DevExpress.XtraEditors.LabelControl labelControl22;
        private DevExpress.XtraEditors.SpinEdit spinPmax;
        private DevExpress.XtraEditors.LabelControl labelControl23;
        private DevExpress.XtraEditors.GroupControl groupGv;
        private DevExpress.XtraEditors.LabelControl labelControl24;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.SpinEdit spinGvmin;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.SpinEdit spinGvmax;
        private DevExpress.XtraEditors.LabelControl labelControl27;
        private DevExpress.XtraEditors.GroupControl groupGm;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl28;
        private DevExpress.XtraEditors.SpinEdit spinGmmin;
        private DevExpress.XtraEditors.LabelControl labelControl29;
        private DevExpress.XtraEditors.SpinEdit spinGmmax;
        private DevExpress.XtraEditors.LabelControl labelControl30;
        private DevExpress.XtraEditors.GroupControl groupName;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        /// <summary>
        /// Visible only in debug mode. Its visibility decides whether butOk_Click copies the flag
        /// back.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit checkIsSystem;
    }
}
