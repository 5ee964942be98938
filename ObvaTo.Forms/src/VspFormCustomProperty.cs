/*
 * Dialog for creating or editing one custom property: its name, code, data type, the object types
 * it applies to, and where it is displayed. OnLoadData opens a unit of work, takes a passed-in
 * DbCustomProperty into it (or creates a new one there), and fills the editors from it.
 * butOk_Click validates the editors, writes them back with the object types and display places
 * packed as integer flag masks, and commits the session. Data events for the property class close
 * the form when its record is deleted or its row version changes. User rights are checked on load,
 * on save and on every rights change.
 */
using ObvaTo.Forms.Properties;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public partial class VspFormCustomProperty : VspForm, ISubscriberToObject
	{
		#region Support

		/// <summary>
		/// The record being edited. It lives in this form's Session, so Session.CommitChanges in
		/// butOk_Click saves it. DataEventToObject may replace it with a reloaded instance.
		/// </summary>
		DbCustomProperty CustomProperty;

		public VspFormCustomProperty()
		{
			InitializeComponent();
			// Maximum lengths come from the mapped column sizes, so typed text cannot exceed the
			// database field.
			this.textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbCustomProperty.FindMember(nameof(DbCustomProperty.Name)).MappingFieldSize;
			this.textCode.Properties.MaxLength = VspDataHelper.XpoClasses.DbCustomProperty.FindMember(nameof(DbCustomProperty.Code)).MappingFieldSize;
			// Items are the enum values, captioned by their descriptions, so EditValue holds a
			// CustomPropertyTypeEnum value, as the casts on load and save expect.
			this.comboDataType.Properties.Items.AddEnum<CustomPropertyTypeEnum>(it => it.GetDescription());
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.USettingsRead);

			this.Session = VspClient.Default.CreateUnitOfWork(true);

			// Only objects of exactly type DbCustomProperty match, so derived types are skipped.
			// If several match, the last one wins.
			foreach (var obj in Params.Objects.Where(obj => obj != null))
			{
				if (obj.GetType() == typeof(DbCustomProperty))
					this.CustomProperty = VspDataHelper.CloneObject<DbCustomProperty>(this.Session, (DbCustomProperty)obj);
            }

			// Modify requires an existing object. Any other reason type starts a new record in
			// this session.
			if (this.CustomProperty == null)
			{
				if (this.Params.ReasonType == VspFormReasonTypeEnum.Modify)
					throw new ArgumentNullException(nameof(CustomProperty));

                this.CustomProperty = new DbCustomProperty(this.Session);
            }

			this.textName.Text = this.CustomProperty.Name;
			this.textCode.Text = this.CustomProperty.Code;
			this.comboDataType.EditValue = (CustomPropertyTypeEnum)this.CustomProperty.DataType;
			// ObjectTypes and DisplayIn are int bitmasks. For example, ObjectTypes holding
			// Equipment|MeasureScheme ticks both boxes.
			this.checkEquip.Checked = ((CustomPropertyObjectTypeEnum)this.CustomProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equipment);
			this.checkMeasureScheme.Checked = ((CustomPropertyObjectTypeEnum)this.CustomProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme);
			this.checkList.Checked = ((CustomPropertyDisplayInEnum)this.CustomProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.List);
			this.checkCounter.Checked = ((CustomPropertyDisplayInEnum)this.CustomProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.Counter);

			// The TGA display option applies only to measure schemes. Otherwise its box is
			// disabled and cleared.
			if (this.checkMeasureScheme.Checked)
            {
				this.checkTGA.Enabled = true;
				this.checkTGA.Checked = ((CustomPropertyDisplayInEnum)this.CustomProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.TGA);
			}
			else
            {
				this.checkTGA.Enabled = false;
				this.checkTGA.Checked = false;
			}

			VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.DataObject, new DevExpress.Xpo.Metadata.XPClassInfo[] { VspDataHelper.XpoClasses.DbCustomProperty });
			// Rights are applied once now, then again whenever they change.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();

			this.IsDataLoaded = true;
		}

		protected override void OnUserRightsChanged()
		{
			// Without the read right the form closes. Without the write right the listed editors
			// and the save button become read-only.
			if (VspClient.Default.UserRights.Deny(UserRightEnum.USettingsRead))
				this.Close();

			VspClient.Default.UserRights.SetReadOnly(UserRightEnum.USettingsWrite,
				this.butOk,
				this.textName,
				this.textCode,
				this.comboDataType,
				this.checkEquip,
				this.checkMeasureScheme);
		}

		bool ValidateData()
        {
			if (this.textName.Text.IsNullOrWhiteSpace())
			{
				this.textName.Focus();
				XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			// Every stored property is loaded and compared against the entered name. The record
			// being edited is excluded, so keeping its own name passes.
			if (Session.Query<DbCustomProperty>().ToArray().Any(it => it.Name.EqualCompareICTrimEnd(this.textName.Text) && it != this.CustomProperty))
			{
				this.textName.Focus();
				XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
            if (this.textCode.Text.IsNullOrWhiteSpace())
			{
				this.textCode.Focus();
				XtraMessageBox.Show(this, "Код не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			if (Session.Query<DbCustomProperty>().ToArray().Any(it => it.Code.EqualCompareICTrimEnd(this.textCode.Text) && it != this.CustomProperty))
			{
				this.textCode.Focus();
				XtraMessageBox.Show(this, "Код должен быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			// At least one object type is required, so a saved ObjectTypes is never None.
			if (!this.checkEquip.Checked && !this.checkMeasureScheme.Checked)
			{
				this.checkEquip.Focus();
				XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один тип объекта.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		private void butOk_Click(object sender, EventArgs e)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.USettingsWrite);

			if (!this.ValidateData())
				return;

			this.CustomProperty.Name = this.textName.Text;
			this.CustomProperty.Code = this.textCode.Text;
			this.CustomProperty.DataType = (int)(CustomPropertyTypeEnum)this.comboDataType.EditValue;

			var objectTypes = CustomPropertyObjectTypeEnum.None;
            if (checkEquip.Checked)
				objectTypes |= CustomPropertyObjectTypeEnum.Equipment;
			if (this.checkMeasureScheme.Checked)
				objectTypes |= CustomPropertyObjectTypeEnum.MeasureScheme;
			this.CustomProperty.ObjectTypes = (int)objectTypes;

			CustomPropertyDisplayInEnum displayIn = CustomPropertyDisplayInEnum.None;
			if (this.checkList.Checked)
				displayIn |= CustomPropertyDisplayInEnum.List;
			if (this.checkCounter.Checked)
				displayIn |= CustomPropertyDisplayInEnum.Counter;
			// checkTGA can stay ticked while disabled, because checkMeasureScheme_CheckedChanged
			// does not clear it. The flag is therefore stored only together with MeasureScheme:
			// untick MeasureScheme after ticking TGA, and TGA is dropped.
			if(this.checkMeasureScheme.Checked && this.checkTGA.Checked)
				displayIn |= CustomPropertyDisplayInEnum.TGA;
			this.CustomProperty.DisplayIn = (int)displayIn;

			Session.CommitChanges();
			this.Close();
		}

		private void butCancel_Click(object sender, EventArgs e)
		{
            this.Close();
        }

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Data events can arrive off the UI thread, so the call is re-posted to the form's
			// thread before touching controls.
			if (InvokeRequired)
			{
				BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
				return;
			}

			if (this.CustomProperty.ClassInfo == args.ClassInfo && this.CustomProperty.Id == args.Id)
			{
				if (args.EventType == DataEventTypeEnum.Deleted)
				{
					this.Close();
					return;
				}
				else
				{
					// The row version is captured before the record is reloaded from the database.
					// If the version differs afterwards, another change was stored, and the form
					// closes instead of editing over it.
					var modifiedCounter = this.CustomProperty.GetRowVersion();
					this.CustomProperty = this.Session.GetObjectByKey<DbCustomProperty>(args.Id, true);
					if (this.CustomProperty.GetRowVersion() != modifiedCounter)
					{
						this.Close();
						return;
					}
				}
			}
		}

		private void UpdateFormText()
        {
			// A name such as "Pressure" gives "Пользовательский параметр - Pressure". A blank name
			// leaves only the base title.
			this.Text = "Пользовательский параметр" + (!this.textName.Text.IsNullOrWhiteSpace() ? $" - {this.textName.Text}" : string.Empty);
		}

        #endregion

        private void textName_EditValueChanged(object sender, EventArgs e)
        {
			this.UpdateFormText();
        }

        private void checkMeasureScheme_CheckedChanged(object sender, EventArgs e)
        {
			// This only enables or disables the box and never clears its tick. Saving ignores a
			// TGA tick whenever MeasureScheme is unchecked.
			this.checkTGA.Enabled = this.checkMeasureScheme.Checked;
		}
    }
}
