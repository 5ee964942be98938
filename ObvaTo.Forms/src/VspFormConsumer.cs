/*
 * Edits a single consumer: its name, legal-entity-or-person type and tax number. OnLoadData loads
 * the passed consumer into the form's own unit of work, or creates one unless the form was opened
 * to modify, fills the editors, then subscribes to object events and rights changes. butOk_Click
 * validates, writes the editors back, commits and returns the Id through Params.Result.
 * DataEventToObject closes the form when the record is removed or changed elsewhere, and the type
 * combo sets the allowed tax number length.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms 
{
	public class VspFormConsumer : VspForm, ISubscriberToObject
	{
		private DbConsumer Consumer;

		private IContainer components;
		private LabelControl labName;
		private LabelControl labTaxNumber;
		private PanelControl panelControl2;
		private SimpleButton butOk;
		private SimpleButton butCancel;
		private TextEdit textName;
		private TextEdit textTaxNumber;
		private LabelControl labelControl2;
		private ImageComboBoxEdit comboIsPerson;

		public VspFormConsumer()
		{
			this.InitializeComponent();

			// Editor lengths come from the mapped database field sizes, so typed text cannot
			// exceed the column.
			this.textName.Properties.MaxLength = (int)VspDataHelper.XpoClasses.DbConsumer.FindMember("Name").MappingFieldSize;
			this.textTaxNumber.Properties.MaxLength = (int)VspDataHelper.XpoClasses.DbConsumer.FindMember("TaxNumber").MappingFieldSize;
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ConsumerRead);

			this.Session = VspClient.Default.CreateUnitOfWork(true);

			// Only objects of exactly DbConsumer type are taken; if several are passed, the last
			// wins. The form edits the copy cloned into its own session.
			foreach (object obj in this.Params.Objects.Where(it => it != null))
			{
				if (obj.GetType() == typeof(DbConsumer))
					this.Consumer = VspDataHelper.CloneObject<DbConsumer>(this.Session, (DbConsumer)obj);
			}

			if (this.Consumer == null)
			{
				if (this.Params.ReasonType == VspFormReasonTypeEnum.Modify)
					throw new ArgumentNullException("Consumer");

				this.Consumer = new DbConsumer(this.Session);
			}

			this.textName.Text = this.Consumer.Name;
			this.comboIsPerson.EditValue = Consumer.IsPerson;
            this.textTaxNumber.Text = this.Consumer.TaxNumber;

            VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Object, VspDataHelper.XpoClasses.DbConsumer);

			this.OnUserRightsChanged();
			this.SubscribeToUserRightsChanged();

			this.IsDataLoaded = true;
		}

		protected override void OnUserRightsChanged()
		{
			// Losing read access closes the form, though the read-only step below still runs.
			// Without the write right the save button and all three editors become read-only.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.ConsumerRead))
				this.Close();

			VspClient.Default.UserRights.SetReadOnly(UserRightEnum.ConsumerWrite, this.butOk, this.textName, this.comboIsPerson, this.textTaxNumber);
		}

		private bool ValidateData()
		{
			if (this.textName.Text.IsNullOrWhiteSpace())
			{
				this.textName.Focus();
				XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// Uniqueness is checked in memory against every consumer, skipping the edited record
			// itself, so saving an unchanged name passes.
			if (this.Session.Query<DbConsumer>().ToArray().Any(it => it.Name.EqualCompareICTrimEnd(this.textName.Text) && it != this.Consumer))
			{
				this.textName.Focus();
				XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// An empty tax number is accepted; otherwise its length must match the type, e.g. 12
			// digits are rejected for a legal entity, which needs 10.
			if (!this.textTaxNumber.Text.IsNullOrWhiteSpace() && this.textTaxNumber.Text.Length != this.GetTaxNumberLength())
            {
				this.textTaxNumber.Focus();
				XtraMessageBox.Show(this, "Значение ИНН некорректно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

            return true;
		}

		private void butOk_Click(object sender, EventArgs e)
		{
			// The write right is checked again at save time because it can change while the form
			// is open.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ConsumerWrite);

			if (!this.ValidateData())
				return;

			this.Consumer.Name = this.textName.Text;
			this.Consumer.IsPerson = (bool)this.comboIsPerson.EditValue;
            this.Consumer.TaxNumber = this.textTaxNumber.Text; 

			this.Session.CommitChanges();

			this.Params.Result = this.Consumer.Id;

			this.Close();
		}

		private void butCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Events arriving off the UI thread are re-posted with BeginInvoke and handled there.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new DataEventToObjectEventHandler(this.DataEventToObject), sender, args);
				return;
			}

			if (this.Consumer.ClassInfo == args.ClassInfo && this.Consumer.Id == args.Id)
			{
				if (args.EventType == DataEventTypeEnum.Remove)
				{
					this.Close();
					return;
				}

				// The object is refetched by key and its row version compared with the earlier
				// one; any difference means another change was saved, and the form closes.
				int oldVersion = this.Consumer.GetRowVersion();

				this.Consumer = this.Session.GetObjectByKey<DbConsumer>(args.Id, true);
				
				if (this.Consumer.GetRowVersion() != oldVersion)
				{
					this.Close();
					return;
				}
			}
        }

		private void UpdateFormText()
		{
			this.Text = "Потребитель" + (!this.textName.Text.IsNullOrWhiteSpace() ? $" - {this.textName.Text}" : String.Empty);
		}
		
		private void textName_EditValueChanged(object sender, EventArgs e)
		{
			this.UpdateFormText();
		}

		private void comboIsPerson_EditValueChanged(object sender, EventArgs e)
		{
			// The mask follows the type: up to 10 digits for a legal entity, up to 12 for a
			// person, matching GetTaxNumberLength.
			this.textTaxNumber.Properties.Mask.EditMask = $"\\d{{0,{this.GetTaxNumberLength()}}}";
        }

		private int GetTaxNumberLength()
        {
			// EditValue false is the legal-entity item in the combo, giving 10; true gives 12.
			return (bool)this.comboIsPerson.EditValue == false ? 
				10 :
				12;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormConsumer));
			this.labName = new LabelControl();
			this.labTaxNumber = new LabelControl();
			this.panelControl2 = new PanelControl();
			this.butOk = new SimpleButton();
			this.butCancel = new SimpleButton();
			this.textName = new TextEdit();
			this.textTaxNumber = new TextEdit();
			this.labelControl2 = new LabelControl();
			this.comboIsPerson = new ImageComboBoxEdit();
			((ISupportInitialize)this.panelControl2).BeginInit();
			this.panelControl2.SuspendLayout();
			((ISupportInitialize)this.textName.Properties).BeginInit();
			((ISupportInitialize)this.textTaxNumber.Properties).BeginInit();
			((ISupportInitialize)this.comboIsPerson.Properties).BeginInit();
			this.SuspendLayout();
			// 
			// labName
			// 
			this.labName.Location = new Point(19, 13);
			this.labName.Name = "labName";
			this.labName.Size = new Size(77, 13);
			this.labName.TabIndex = 0;
			this.labName.Text = "Наименование:";
			// 
			// labTaxNumber
			// 
			this.labTaxNumber.Location = new Point(19, 65);
			this.labTaxNumber.Name = "labTaxNumber";
			this.labTaxNumber.Size = new Size(25, 13);
			this.labTaxNumber.TabIndex = 0;
			this.labTaxNumber.Text = "ИНН:";
			// 
			// panelControl2
			// 
			this.panelControl2.Controls.Add(this.butOk);
			this.panelControl2.Controls.Add(this.butCancel);
			this.panelControl2.Dock = DockStyle.Bottom;
			this.panelControl2.Location = new Point(0, 102);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new Size(493, 45);
			this.panelControl2.TabIndex = 5;
			// 
			// butOk
			// 
			this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.butOk.Image = Resources.Action_Save;
			this.butOk.Location = new Point(275, 10);
			this.butOk.Name = "butOk";
			this.butOk.Size = new Size(100, 23);
			this.butOk.TabIndex = 0;
			this.butOk.Text = "Сохранить";
			this.butOk.Click += new EventHandler(this.butOk_Click);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.butCancel.DialogResult = DialogResult.Cancel;
			this.butCancel.Image = Resources.Action_Cancel;
			this.butCancel.Location = new Point(381, 10);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new Size(100, 23);
			this.butCancel.TabIndex = 1;
			this.butCancel.Text = "Отмена";
			this.butCancel.Click += new EventHandler(this.butCancel_Click);
			// 
			// textName
			// 
			this.textName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textName.Location = new Point(116, 10);
			this.textName.Name = "textName";
			this.textName.Size = new Size(365, 20);
			this.textName.TabIndex = 0;
			this.textName.EditValueChanged += new EventHandler(this.textName_EditValueChanged);
			// 
			// textTaxNumber
			// 
			this.textTaxNumber.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textTaxNumber.Location = new Point(116, 62);
			this.textTaxNumber.Name = "textTaxNumber";
			this.textTaxNumber.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
			this.textTaxNumber.Properties.Mask.EditMask = "\\d{0,12}";
			this.textTaxNumber.Properties.Mask.IgnoreMaskBlank = false;
			this.textTaxNumber.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.textTaxNumber.Size = new Size(152, 20);
			this.textTaxNumber.TabIndex = 1;
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new Point(19, 39);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new Size(91, 13);
			this.labelControl2.TabIndex = 0;
			this.labelControl2.Text = "Тип потребителя:";
			// 
			// comboIsPerson
			// 
			this.comboIsPerson.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboIsPerson.Location = new Point(116, 36);
			this.comboIsPerson.Name = "comboIsPerson";
			this.comboIsPerson.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.comboIsPerson.Properties.Items.AddRange(new ImageComboBoxItem[] {
				new ImageComboBoxItem("Юридическое лицо", false, -1),
				new ImageComboBoxItem("Физическое лицо", true, -1)});
			this.comboIsPerson.Size = new Size(152, 20);
			this.comboIsPerson.TabIndex = 6;
			this.comboIsPerson.EditValueChanged += new EventHandler(this.comboIsPerson_EditValueChanged);
			// 
			// VspFormConsumer
			// 
			this.AcceptButton = this.butOk;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.butCancel;
			this.ClientSize = new Size(493, 147);
			this.Controls.Add(this.comboIsPerson);
			this.Controls.Add(this.textTaxNumber);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.labTaxNumber);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.labName);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.Name = "VspFormConsumer";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Потребитель";
			((ISupportInitialize)this.panelControl2).EndInit();
			this.panelControl2.ResumeLayout(false);
			((ISupportInitialize)this.textName.Properties).EndInit();
			((ISupportInitialize)this.textTaxNumber.Properties).EndInit();
			((ISupportInitialize)this.comboIsPerson.Properties).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
