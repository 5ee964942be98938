/*
 * Lets the user create or edit one season entry, made of a start date and a heating or non-heating
 * mode. OnLoadData takes the equipment type, the optional season being edited and the list of
 * existing seasons from Params.Objects, then fills the controls. butOk_Click checks the input,
 * updates or creates the WrapEquipSeason and returns it through Params.Result before closing. The
 * cancel handler only closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.EquipSeason;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Форма сезона.
	/// </summary>
	public class VspFormEquipSeason : VspForm
	{
		#region Construction and destruction
		/// <summary>
		/// Создает экземпляр VspFormEquipSeason.
		/// </summary>
		public VspFormEquipSeason()
		{
			InitializeComponent();
			// The date limits and format can only be set after InitializeComponent has created
			// dateTimeStart; millisecond precision matters because duplicate start dates are found
			// by exact equality.
			VspFormCommonHelper.SetArchiveTimeStampLimits(dateTimeStart.Properties);
			VspFormCommonHelper.SetDateTimeFormat(dateTimeStart.Properties, DateTimeAccuracyLevelEnum.Millisecond);
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Вызывает в потоке пользовательского интерфейса.
		/// </summary>
		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			// Objects are matched by their runtime type and null entries are skipped; if several
			// objects of one type are passed, the last one wins.
			foreach (var obj in Params.Objects.Where(t => t != null))
			{
				if (obj is EquipTypeInfo)
					equipTypeInfo = (EquipTypeInfo)obj;
				else if (obj is WrapEquipSeason)
					wrapEquipSeason = (WrapEquipSeason)obj;
				else if (obj is List<WrapEquipSeason>)
					equipSeasons = (List<WrapEquipSeason>)obj;
			}
			// The season list and the equipment type are both required and a missing one throws,
			// whereas a missing season only means a new one will be created.
			if (equipSeasons == null)
				throw new ArgumentNullException(@"EquipSeasons");
			if (equipTypeInfo == null)
				throw new ArgumentNullException(@"EquipTypeInfo");
			if (wrapEquipSeason != null)
			{
				dateTimeStart.DateTime = wrapEquipSeason.TimeStart;
				if (wrapEquipSeason.SeasonType == SeasonTypeEnum.Summer)
					checkSummer.Checked = true;
				else
					checkWinter.Checked = true;
			}
			else
			{
				// A new season defaults to today at midnight and to the heating mode.
				dateTimeStart.DateTime = DateTime.Today;
				checkWinter.Checked = true;
			}
			IsDataLoaded = true;
		}
		/// <summary>
		/// Освобождает ресурсы формы.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Handlers
		void butCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		void butOk_Click(object sender, EventArgs e)
		{
			if (!checkWinter.Checked && !checkSummer.Checked)
			{
				XtraMessageBox.Show(this, @"Необходимо выбрать режим работы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Rejects a start date exactly equal, tick for tick, to that of any other season not
			// marked removed. The edited season is excluded by reference, so saving it with its
			// date unchanged passes, while a new season with that same instant is refused.
			if (equipSeasons.Any(c => !c.IsRemoved && c != wrapEquipSeason && c.TimeStart == dateTimeStart.DateTime))
			{
				XtraMessageBox.Show(this, @"Режим работы с такой датой начала уже существует.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (wrapEquipSeason == null)
			{
				// A new season gets a null source, the operator source type and the Processing
				// confirm state; it is not added to equipSeasons here.
				wrapEquipSeason = new WrapEquipSeason(null);
				wrapEquipSeason.SourceType = ReportDataSourceEnum.Operator;
				wrapEquipSeason.ConfirmType = SeasonConfirmEnum.Processing;
			}
			wrapEquipSeason.TimeStart = dateTimeStart.DateTime;
			// The two radios share one group, so exactly one is checked here; winter maps to the
			// heating mode.
			wrapEquipSeason.SeasonType = checkWinter.Checked ? SeasonTypeEnum.Winter : SeasonTypeEnum.Summer;
			Params.Result = wrapEquipSeason;
			Close();
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormEquipSeason));
			this.labelControl1 = new LabelControl();
			this.panelControl2 = new PanelControl();
			this.butOk = new SimpleButton();
			this.butCancel = new SimpleButton();
			this.labelControl3 = new LabelControl();
			this.checkSummer = new CheckEdit();
			this.checkWinter = new CheckEdit();
			this.dateTimeStart = new VspDateEdit();
			((ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			((ISupportInitialize)(this.checkSummer.Properties)).BeginInit();
			((ISupportInitialize)(this.checkWinter.Properties)).BeginInit();
			((ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).BeginInit();
			((ISupportInitialize)(this.dateTimeStart.Properties)).BeginInit();
			this.SuspendLayout();
			//
			// labelControl1
			//
			this.labelControl1.Location = new Point(12, 12);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new Size(69, 13);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Дата начала:";
			//
			// panelControl2
			//
			this.panelControl2.Controls.Add(this.butOk);
			this.panelControl2.Controls.Add(this.butCancel);
			this.panelControl2.Dock = DockStyle.Bottom;
			this.panelControl2.Location = new Point(0, 101);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new Size(284, 45);
			this.panelControl2.TabIndex = 5;
			//
			// butOk
			//
			this.butOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.butOk.Image = Resources.Action_Save;
			this.butOk.Location = new Point(66, 10);
			this.butOk.Name = "butOk";
			this.butOk.Size = new Size(100, 23);
			this.butOk.TabIndex = 0;
			this.butOk.Text = "Сохранить";
			this.butOk.Click += new EventHandler(this.butOk_Click);
			//
			// butCancel
			//
			this.butCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.butCancel.DialogResult = DialogResult.Cancel;
			this.butCancel.Image = Resources.Action_Cancel;
			this.butCancel.Location = new Point(172, 10);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new Size(100, 23);
			this.butCancel.TabIndex = 1;
			this.butCancel.Text = "Отмена";
			this.butCancel.Click += new EventHandler(this.butCancel_Click);
			//
			// labelControl3
			//
			this.labelControl3.Location = new Point(12, 46);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new Size(36, 13);
			this.labelControl3.TabIndex = 2;
			this.labelControl3.Tag = "pollDataProperties";
			this.labelControl3.Text = "Режим:";
			//
			// checkSummer
			//
			this.checkSummer.Location = new Point(98, 67);
			this.checkSummer.Name = "checkSummer";
			this.checkSummer.Properties.AutoWidth = true;
			this.checkSummer.Properties.Caption = "межотопительный";
			this.checkSummer.Properties.CheckStyle = CheckStyles.Radio;
			this.checkSummer.Properties.RadioGroupIndex = 0;
			this.checkSummer.Size = new Size(114, 17);
			this.checkSummer.TabIndex = 4;
			this.checkSummer.TabStop = false;
			this.checkSummer.Tag = "pollDataProperties";
			//
			// checkWinter
			//
			this.checkWinter.Location = new Point(98, 44);
			this.checkWinter.Name = "checkWinter";
			this.checkWinter.Properties.AutoWidth = true;
			this.checkWinter.Properties.Caption = "отопительный";
			this.checkWinter.Properties.CheckStyle = CheckStyles.Radio;
			this.checkWinter.Properties.RadioGroupIndex = 0;
			this.checkWinter.Size = new Size(94, 17);
			this.checkWinter.TabIndex = 3;
			this.checkWinter.TabStop = false;
			this.checkWinter.Tag = "pollDataProperties";
			//
			// dateTimeStart
			//
			this.dateTimeStart.EditValue = null;
			this.dateTimeStart.Location = new Point(98, 9);
			this.dateTimeStart.Name = "dateTimeStart";
			this.dateTimeStart.Properties.AllowNullInput = DefaultBoolean.False;
			this.dateTimeStart.Properties.Buttons.AddRange(new EditorButton[] {
			new EditorButton(ButtonPredefines.Combo)});
			this.dateTimeStart.Properties.CalendarTimeEditing = DefaultBoolean.False;
			this.dateTimeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new EditorButton[] {
			new EditorButton(ButtonPredefines.Combo)});
			this.dateTimeStart.Size = new Size(174, 20);
			this.dateTimeStart.TabIndex = 1;
			//
			// VspFormEquipSeason
			//
			this.AcceptButton = this.butOk;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.butCancel;
			this.ClientSize = new Size(284, 146);
			this.Controls.Add(this.dateTimeStart);
			this.Controls.Add(this.checkWinter);
			this.Controls.Add(this.checkSummer);
			this.Controls.Add(this.labelControl3);
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.labelControl1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.LookAndFeel.Style = LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.MinimumSize = new Size(300, 100);
			this.Name = "VspFormEquipSeason";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Режим работы";
			((ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			((ISupportInitialize)(this.checkSummer.Properties)).EndInit();
			((ISupportInitialize)(this.checkWinter.Properties)).EndInit();
			((ISupportInitialize)(this.dateTimeStart.Properties.CalendarTimeProperties)).EndInit();
			((ISupportInitialize)(this.dateTimeStart.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Members
		/// <summary>
		/// Тип оборудования, из которого конфигурации и списка.
		/// </summary>
		private EquipTypeInfo equipTypeInfo;
		/// <summary>
		/// Режим работы.
		/// </summary>
		private WrapEquipSeason wrapEquipSeason;
		/// <summary>
		/// Список режимов работы.
		/// </summary>
		private List<WrapEquipSeason> equipSeasons;
		private IContainer components = null;
		private LabelControl labelControl1;
		private PanelControl panelControl2;
		private SimpleButton butOk;
		private SimpleButton butCancel;
		private LabelControl labelControl3;
		private CheckEdit checkSummer;
		private CheckEdit checkWinter;
		private VspDateEdit dateTimeStart;
		#endregion
	}
}
